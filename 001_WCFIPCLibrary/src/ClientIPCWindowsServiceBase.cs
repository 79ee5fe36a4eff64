using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceProcess;
using WCF_IPC_Library.Extensions;

namespace WCF_IPC_Library
{
    /// <summary>
    /// Base dos clientes IPC de um Windows Service: conecta via NamedPipe (WCF Duplex) ao serviço,
    /// registra o cliente e, enquanto não estiver Conectado, tenta novamente a cada intervalo do timer.
    /// </summary>
    public abstract class ClientIPCWindowsServiceBase<TService, TCallback> : INotifyPropertyChanged
        where TService : class, IServiceIPCRegistravel
    {
        #region [ Private Fields ]
        // Intervalo entre as tentativas de reconexão com o serviço.
        private const double IntervaloReconexao = 10000;

        private bool inicializado = false;
        private string nomeServico;
        private string nomeExecutavelCorrente;
        private TCallback callback;
        private string nomeNamedPipe;
        private DuplexChannelFactory<TService> fabricaCanal;
        private System.Timers.Timer timerReconexao;
        private IPCClientConnectionState windowsServiceIPCConnection_CurrentState = IPCClientConnectionState.Indefinido;
        #endregion
        #region [ Construtor ]
        protected ClientIPCWindowsServiceBase()
        {
            timerReconexao = new System.Timers.Timer(IntervaloReconexao);
            // Sem AutoReset uma tentativa lenta não se sobrepõe à próxima; o handler rearma o timer ao terminar.
            timerReconexao.AutoReset = false;
            timerReconexao.Elapsed += TimerReconexao_Elapsed;
        }
        #endregion
        #region [ Properties ]
        /// <summary>
        /// Canal com o serviço, usado pela classe derivada para as chamadas IPC.
        /// </summary>
        protected TService PipeProxy { get; private set; }

        /// <summary>
        /// Estado atual da conexão IPC com o Windows Service.
        /// </summary>
        public IPCClientConnectionState WindowsServiceIPCConnection_CurrentState
        {
            get { return windowsServiceIPCConnection_CurrentState; }
            private set
            {
                if (windowsServiceIPCConnection_CurrentState != value)
                {
                    windowsServiceIPCConnection_CurrentState = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("WindowsServiceIPCConnection_CurrentState"));
                }
            }
        }
        #endregion
        #region [ Protected Methods ]
        /// <summary>
        /// Inicializa o objeto caso ele não esteja inicializado e faz a primeira tentativa de conexão com o servidor.
        /// As tentativas seguintes ficam a cargo do timer de reconexão.
        /// </summary>
        protected void Initialize(string nomeServico, string nomeExecutavelCorrente, TCallback callback, string nomeNamedPipe)
        {
            if (inicializado)
                return;
            inicializado = true;

            this.nomeServico = nomeServico;
            this.nomeExecutavelCorrente = nomeExecutavelCorrente;
            this.callback = callback;
            this.nomeNamedPipe = nomeNamedPipe;

            TentarConectar();
            timerReconexao.Start();
        }

        /// <summary>
        /// Caminho de falha do canal: aborta o canal, marca Desconectado e dispara Falta, liberando a próxima tentativa de conexão.
        /// </summary>
        protected void PipeProxyFaulted(object sender, EventArgs e)
        {
            AbortarCanal();
            WindowsServiceIPCConnection_CurrentState = IPCClientConnectionState.Desconectado;
            Falta?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        #region [ Private Methods ]
        private void TimerReconexao_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (WindowsServiceIPCConnection_CurrentState != IPCClientConnectionState.Conectado)
                TentarConectar();
            timerReconexao.Start();
        }

        private void TentarConectar()
        {
            var estadoAnterior = WindowsServiceIPCConnection_CurrentState;
            try
            {
                using (var servico = new ServiceController(nomeServico))
                {
                    if (!servico.Instalado(nomeServico))
                    {
                        WindowsServiceIPCConnection_CurrentState = IPCClientConnectionState.ServicoNaoInstalado;
                        return;
                    }
                    if (servico.RefreshedStatus() != ServiceControllerStatus.Running)
                    {
                        WindowsServiceIPCConnection_CurrentState = IPCClientConnectionState.ServicoNaoExecutando;
                        return;
                    }
                }

                WindowsServiceIPCConnection_CurrentState = IPCClientConnectionState.Conectando;
                AbortarCanal();
                fabricaCanal = new DuplexChannelFactory<TService>(new InstanceContext(callback),
                                                                  new NetNamedPipeBinding(),
                                                                  new EndpointAddress("net.pipe://localhost/" + nomeNamedPipe));
                PipeProxy = fabricaCanal.CreateChannel();

                var canal = (ICommunicationObject)PipeProxy;
                canal.Opening += Canal_Opening;
                canal.Opened += Canal_Opened;
                canal.Closing += Canal_Closing;
                canal.Closed += Canal_Closed;
                canal.Faulted += PipeProxyFaulted;
                canal.Open();

                PipeProxy.RegistrarClient();
                WindowsServiceIPCConnection_CurrentState = IPCClientConnectionState.Conectado;
            }
            catch (Exception ex)
            {
                AbortarCanal();
                WindowsServiceIPCConnection_CurrentState = IPCClientConnectionState.Desconectado;
                // Registra apenas a primeira falha de uma sequência, para não repetir a mesma entrada a cada tentativa do timer.
                if (estadoAnterior != IPCClientConnectionState.Desconectado)
                    RegistrarFalha("Falha na conexão IPC com o serviço " + nomeServico + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Desliga os eventos e aborta o canal e a fábrica atuais, sem disparar Fechando e Fechado.
        /// </summary>
        private void AbortarCanal()
        {
            var canal = PipeProxy as ICommunicationObject;
            if (canal != null)
            {
                canal.Opening -= Canal_Opening;
                canal.Opened -= Canal_Opened;
                canal.Closing -= Canal_Closing;
                canal.Closed -= Canal_Closed;
                canal.Faulted -= PipeProxyFaulted;
                canal.Abort();
            }
            if (fabricaCanal != null)
            {
                fabricaCanal.Abort();
                fabricaCanal = null;
            }
        }

        private void RegistrarFalha(string mensagem)
        {
            try
            {
                EventLog.WriteEntry(nomeExecutavelCorrente, mensagem, EventLogEntryType.Warning);
            }
            catch (Exception)
            {
                // Sem a origem de eventos registrada (criada apenas com permissão de administrador), a falha não é registrada.
            }
        }

        private void Canal_Opening(object sender, EventArgs e)
        {
            Abrindo?.Invoke(this, e);
        }

        private void Canal_Opened(object sender, EventArgs e)
        {
            Aberto?.Invoke(this, e);
        }

        private void Canal_Closing(object sender, EventArgs e)
        {
            Fechando?.Invoke(this, e);
        }

        private void Canal_Closed(object sender, EventArgs e)
        {
            WindowsServiceIPCConnection_CurrentState = IPCClientConnectionState.Desconectado;
            Fechado?.Invoke(this, e);
        }
        #endregion
        #region [ Events ]
        public event EventHandler Abrindo;
        public event EventHandler Aberto;
        public event EventHandler Fechando;
        public event EventHandler Fechado;
        public event EventHandler Falta;
        #endregion
        #region [ INotifyPropertyChanged ]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
        #endregion
    }
}
