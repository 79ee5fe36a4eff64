/*
 * Single, lazily created client that keeps a callback connection to the Windows service through
 * the base IPC client and mirrors the service's hub state locally. Initialize builds the callback
 * object, forwards its two events, and passes it with the service and named-pipe constants to the
 * base Initialize. Every state change moves HubState_Current into HubState_Old before storing the
 * new value. It raises PropertyChanged for each property that changed, then raises
 * OnHubStateChanged with the pair (old, current). The public async methods run blocking proxy
 * calls on the thread pool and return their Task.
 */
using System;
using System.Threading.Tasks;
using WCF_IPC_Library;
using System.ServiceModel;
using WindowsUI_WindowsService_SharedServer.IPC;
using WindowsUI_WindowsService_SharedServer.IPC.DTO;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SharedUtils;

namespace WindowsUIServer
{
    public sealed class WindowsUIServerRetaguardaClientIPC : ClientIPCWindowsServiceBase<WindowsUI_WindowsService_SharedServer.IPC.IServiceRetaguardaIPC, WindowsUI_WindowsService_SharedServer.IPC.IServiceRetaguardaIPC_CallBack>
    {
        /// <summary>
        /// The base class's connection events are wired only here, and this constructor runs only
        /// when Nested builds the single instance.
        /// </summary>
        private WindowsUIServerRetaguardaClientIPC()
        {
            Falta += WindowsServiceClientIPC_Falta;
            Aberto += WindowsServiceClientIPC_Aberto;
            Abrindo += WindowsServiceClientIPC_Abrindo;
            Fechado += WindowsServiceClientIPC_Fechado;
            Fechando += WindowsServiceClientIPC_Fechando;
        }

        public static WindowsUIServerRetaguardaClientIPC Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// Inicializa o objeto caso ele não esteja inicializado e faz a primeira tentativa de conexão com o servidor.
        /// </summary>
        public void Initialize(String NomeExecutavelCorrente)
        {
            var CallbackImplementations = new WindowsServiceClientIPC_CallBackImplementation();
            CallbackImplementations.OnHubStateChanged += CallbackImplementation_OnHubStateChanged;
            CallbackImplementations.OnHubClientConnectionStateChanged += CallbackImplementation_OnHubClientConnectionStateChanged;

            base.Initialize(ConstantesIPC.NomeWindowsService, NomeExecutavelCorrente, CallbackImplementations, ConstantesIPC.NomeNamedPipe);
        }

        private void CallbackImplementation_OnHubClientConnectionStateChanged(object sender, string e)
        {
            OnClientConnectionStateChangeOnServer?.Invoke(sender, e);
        }

        private void CallbackImplementation_OnHubStateChanged(object sender, HubState e)
        {
            // With Current at A and the service reporting B, Old becomes A, Current becomes B, and
            // subscribers receive (A, B).
            HubState_Old = HubState_Current;
            HubState_Current = e;
            RaiseOnHubStateChanged();
        }

        private void WindowsServiceClientIPC_Fechando(object sender, EventArgs e)
        {
          
        }

        private void WindowsServiceClientIPC_Fechado(object sender, EventArgs e)
        {
            // A closed channel sets the state to Desconhecido, so from B subscribers receive (B,
            // Desconhecido).
            HubState_Old = HubState_Current;
            HubState_Current = HubState.Desconhecido;
            RaiseOnHubStateChanged();
        }

        private void WindowsServiceClientIPC_Abrindo(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// This handler is async void, so every exception must be caught here; a failed state query
        /// goes to the base PipeProxyFaulted handler instead.
        /// </summary>
        private async void WindowsServiceClientIPC_Aberto(object sender, EventArgs e)
        {
            try
            {
                var CurrentHubState = await GetCurrentHubStateAsync();
                HubState_Old = HubState_Current;
                HubState_Current = CurrentHubState;
            }
            catch (Exception)
            {
                PipeProxyFaulted(null, null);
            }
            finally
            {
                // The event is raised even when the query failed, so subscribers always hear of an
                // opened channel, possibly with unchanged values.
                RaiseOnHubStateChanged();
            }

        }

        /// <summary>
        /// The tuple is raised even when both values are equal; two faults in a row yield
        /// (Desconhecido, Desconhecido).
        /// </summary>
        private void RaiseOnHubStateChanged()
        {
            var param = new Tuple<HubState, HubState>(HubState_Old, HubState_Current);
            OnHubStateChanged?.Invoke(param);// Subscribers can subscribe to this event to handle it themselves.
        }

        /// <summary>
        /// This is the same reset as for a closed channel: a fault leaves the hub state
        /// Desconhecido.
        /// </summary>
        private void WindowsServiceClientIPC_Falta(object sender, EventArgs e)
        {
            HubState_Old = HubState_Current;
            HubState_Current = HubState.Desconhecido;
            RaiseOnHubStateChanged();
        }

        #region [ Fields ]
        private HubState hubState_Current;

        private HubState hubState_Old;
        #endregion
        #region [ Properties ]
        public HubState HubState_Current
        {
            get { return hubState_Current; }
            // Setting an equal value raises no PropertyChanged. The name comes from the lambda, so
            // renaming the property keeps it in step.
            internal set
            {
                if (hubState_Current != value)
                {
                    hubState_Current = value;

                    var propertyName = ReflectionHelpers.GetPropertyName(() => HubState_Current);
                    OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        public HubState HubState_Old
        {
            get { return hubState_Old; }
            internal set
            {
                if (hubState_Old != value)
                {
                    hubState_Old = value;
                    var propertyName = ReflectionHelpers.GetPropertyName(() => HubState_Old);
                    OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion
        #region [ Public Methods ]
        /// <summary>
        /// Testa assincronamente, através do serviço do Hub, a conexão com a Base de Dados.
        /// </summary>
        public Task<Tuple<bool, string>> TestDataBaseConnectionAsync(string InstanceName,
                                                                     bool WindowsAuthentication,
                                                                     string User,
                                                                     string Password,
                                                                     string Catalog)
        {
            // StartNew runs the blocking proxy call on a thread-pool thread, and a proxy exception
            // surfaces only when the returned task is awaited or read.
            return Task.Factory.StartNew(() => PipeProxy.TestDataBaseConnection(InstanceName, WindowsAuthentication, User, Password, Catalog));
        }

        /// <summary>
        /// Obtém Asincronamente a porta TCP corrente do Hub.
        /// </summary>
        /// <returns></returns>
        public Task<int> GetCurrentPortTCPAsync()
        {
            return Task.Factory.StartNew(() => PipeProxy.GetCurrentPortTCP());
        }

        private Task<HubState> GetCurrentHubStateAsync()
        {
            return Task.Factory.StartNew(() => PipeProxy.GetCurrentHubState());
        }
        #endregion
        #region [ Events ]
        /// <summary>
        /// Ocorre quando o estado do Hub é alterado.
        /// </summary>
        public event Action<Tuple<HubState, HubState>> OnHubStateChanged;
        #endregion
        #region [ Events ]
        /// <summary>
        /// Ocorre quando o estado de conexão de um cliente é alterado no servidor.
        /// </summary>
        public event EventHandler<String> OnClientConnectionStateChangeOnServer;
        #endregion


        #region [ Singleton ]
        /// <summary>
        /// Instanciador desta classe no singleton.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }
            /// <summary>
            /// The empty static constructor delays creating the instance, and so wiring its events,
            /// until Instance is first read; the runtime does this once.
            /// </summary>
            internal static readonly WindowsUIServerRetaguardaClientIPC instance = new WindowsUIServerRetaguardaClientIPC();
        }
        #endregion
        
    }
}
