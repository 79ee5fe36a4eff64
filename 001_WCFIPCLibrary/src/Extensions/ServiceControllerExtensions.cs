using System;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace WCF_IPC_Library.Extensions
{


    // Métodos de extensão estática que são usados de forma Sincrona na Classe ConfigWCFHostService.
    public static class ServiceControllerExtensions
    {
        /// <summary>
        /// Stops first and only then starts, so a service that is already stopped just gets
        /// started. Each step may wait up to 30 seconds, so the whole call can take about 60.
        /// </summary>
        public static void ReIniciar(this ServiceController service)
        {
            Parar(service);
            Iniciar(service);
        }



        /// <summary>
        /// The service parameter is only refreshed. The lookup goes by the ServiceName argument
        /// against every installed service, with an ordinal, case-sensitive match.
        /// </summary>
        public static bool Instalado(this ServiceController service, string ServiceName)
        {
            service.Refresh();
            return ServiceController.GetServices().Where(s => s.ServiceName == ServiceName).FirstOrDefault() != null;
        }


        // Verifica o StartMode do serviço.
        public static ServiceStartMode StartMode(this ServiceController service)
        {
            string valorStartMode = "";

            ServiceStartMode sm = ServiceStartMode.Disabled;

            // A null service or a null ServiceName returns Disabled without querying anything.
            if ((service != null) && (service.ServiceName != null))
            {
                if (Instalado(service, service.ServiceName))
                {
                    // Backslashes are doubled before quotes are escaped, so the backslash added in
                    // front of a quote is not doubled again. For example, a'b becomes a\'b in the
                    // WQL string literal.
                    string nomeEscapado = service.ServiceName.Replace("\\", "\\\\").Replace("'", "\\'");
                    using (var searcher = new ManagementObjectSearcher(string.Format("SELECT StartMode FROM Win32_Service WHERE Name = '{0}'", nomeEscapado)))
                    {
                        if (searcher == null)
                            throw new ArgumentException("Nenhum serviço foi encontrado com esse nome", "ServiceName");

                        // Only the first returned row is read. If WMI returns no row, sm stays
                        // Disabled.
                        using (ManagementObjectCollection resultados = searcher.Get())
                        {
                            foreach (ManagementObject queryObj in resultados)
                            {
                                valorStartMode = queryObj.GetPropertyValue("StartMode").ToString();
                                // Any StartMode other than "Auto" or "Manual" maps to Disabled.
                                switch (valorStartMode)
                                {
                                    case "Auto":
                                        sm = ServiceStartMode.Automatic;
                                        break;
                                    case "Manual":
                                        sm = ServiceStartMode.Manual;
                                        break;
                                    default:
                                        sm = ServiceStartMode.Disabled;
                                        break;
                                }
                                break;
                            }
                        }
                    }
                }
                else
                    throw new InvalidCastException("Serviço não Instalado.");
            }

            return sm;


        }


        /// <summary>
        ///  Se o serviço estiver ou ActiveAllowingPauseAndContinue, PausedPending, ContinuePending ou Running, irá Parar, e aguardar até (StopPending/Stopped) por até 30 segundos 
        ///  Caso contrário, termina sem alterar o Status do Serviço
        /// </summary>
        /// <param name="service"></param>
        public static void Parar(this ServiceController service)
        {
            // The status is refreshed first, because the Status held by the controller can be out
            // of date and the switch would take the wrong branch.
            switch (RefreshedStatus(service))
            {
                case ServiceControllerStatus.StopPending:
                    // A stop is already under way, so it only waits. WaitForStatus throws
                    // System.ServiceProcess.TimeoutException once the 30 seconds pass.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                    break;

                case ServiceControllerStatus.Stopped:    // o serviço já está parado...nada a fazer
                    break;

                default:
                    // Paused, pending and running states all reach Stop(), which throws if the
                    // service cannot accept a stop.
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                    break;
            }

        }


        /// <summary>
        ///  Se o serviço estiver StartPending Aguarda até (Running) por até 30 segundos 
        ///  Caso o serviço esteja Running ou já esteja em processo de Iniciar, termina sem alterar o Status do Serviço
        /// </summary>
        /// <param name="service"></param>
        public static void Iniciar(this ServiceController service)
        {
            switch (RefreshedStatus(service))
            {
                case ServiceControllerStatus.StartPending:
                    // A start is already under way, so it only waits, with the same 30-second
                    // limit as the default branch.
                    service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
                    break;              // o serviço está  em processo de Iniciar, nada a fazer..

                case ServiceControllerStatus.Running: // o serviço já está Executando, nada a fazer..
                    break;

                case ServiceControllerStatus.Paused:
                    // Start() refuses a paused service, so it is continued instead.
                    service.Continue();
                    service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
                    break;

                default:
                    // Start() refuses a service that is still stopping, so the stop is awaited
                    // first, with the same 30-second limit.
                    if (service.Status == ServiceControllerStatus.StopPending)
                        service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
                    break;
            }
        }


        public static ServiceControllerStatus RefreshedStatus(this ServiceController service)
        {
            service.Refresh();
            return service.Status;
        }

        #region Métodos de extensão estáticos e assíncronos:

        /// <summary>
        ///  Se o serviço estiver StartPending Aguarda até (Running) por até 30 segundos 
        ///  Caso o serviço esteja Running ou já esteja em processo de Iniciar, termina sem alterar o Status do Serviço
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public static Task IniciarAsync(this ServiceController service)
        {
            // This runs the synchronous method on a thread-pool thread, and its exceptions surface
            // when the returned Task is awaited.
            return Task.Run(() => Iniciar(service));
        }



        /// <summary>
        ///  Se o serviço estiver ou ActiveAllowingPauseAndContinue, PausedPending, ContinuePending ou Running, irá Parar, e aguardar até (StopPending/Stopped) por até 30 segundos 
        ///  Caso contrário, termina sem alterar o Status do Serviço
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public static Task PararAsync(this ServiceController service)
        {
            return Task.Run(() => Parar(service));
        }



        /// <summary>
        ///  Para o Serviço correspondente ao IPCServiceHost atual e Inicia Novamente
        ///  Caso o servico esteja parado, pausado, tente continuar os processos em atraso, ou esteja rodando, para e inicia novamente (caso ele não esteja parando ou iniciando no momento)
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public static Task ReIniciarAsync(this ServiceController service)
        {
            return Task.Run(() => ReIniciar(service));
        }

        #endregion

    }
}
