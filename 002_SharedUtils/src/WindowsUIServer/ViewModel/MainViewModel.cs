/*
 * Serves as the view model for a tray-resident WPF window whose commands open config windows,
 * check for updates and open Event Viewer. Server connection-state messages from the IPC singleton
 * become desktop notifications, marshaled to the UI thread. Closing the main window only hides it
 * until ExitApp sets the exit flag, unsubscribes from the IPC event and shuts the application
 * down.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using SharedWPFUtilities;
using WindowsUI_WindowsService_SharedServer.IPC;
using WindowsUIServer.Windows;

namespace WindowsUIServer.ViewModel
{
    [POCOViewModel]
    public class MainViewModel
    {      
        #region Control

        /// <summary>
        /// While false, ClosingMainWindow cancels every close and hides the window instead; only
        /// ExitApp sets it to true.
        /// </summary>
        bool SaidadoAplicativoSolicitada = false;


        /// <summary>
        /// Protected, so instances come from ViewModelSource, which builds the POCO proxy that
        /// supplies the services below.
        /// </summary>
        protected MainViewModel()
        {

            // The subscription lives until ExitApp removes it.
            WindowsUIServerRetaguardaClientIPC.Instance.OnClientConnectionStateChangeOnServer += WindowsUIServerRetaguardaClientIPC_OnClientConnectionStateChangeOnServer;

        }

        private void WindowsUIServerRetaguardaClientIPC_OnClientConnectionStateChangeOnServer(object sender, string e)
        {
           

                // The event may be raised off the UI thread, so the notification is created and
                // shown through the dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
            {
                NotificationService.CreatePredefinedNotification("Selnerel Synchronization Server", e, "").ShowAsync();
            });
        }

        public MainViewModel Create()
        {
            // Returns a new proxy and does not reuse this instance.
            return ViewModelSource.Create(() => new MainViewModel());
        }

        /// <summary>
        /// The POCO proxy overrides this virtual getter to resolve the registered service.
        /// </summary>
        protected virtual INotificationService NotificationService { get { return null; } }
        protected ICurrentWindowService CurrentWindowService { get { return this.GetService<ICurrentWindowService>(); } }
        protected INotifyIconService NotifyIconService { get { return this.GetService<INotifyIconService>(); } }


        #endregion

        #region Button




        public void ShowServiceConfigWindow()
        {
            // SingleOrDefault throws if more than one such window is open.
            Window wind = Application.Current.Windows.Cast<Window>().SingleOrDefault((w) => w.GetType() ==typeof( ServerServiceConfigWindows));

            if (wind != null)
            {
                // An existing window is restored and brought forward without blocking.
                wind.WindowState = WindowState.Normal;
                wind.Show();
                wind.Activate();
            }
            else
            {
                ServerServiceConfigWindows serviceWind = new ServerServiceConfigWindows();               
                // A new window opens modally, so this call blocks until it closes.
                serviceWind.ShowDialog();
                
            }
        }

        public void ClosingMainWindow(object parameter)
        {
            // Anything other than CancelEventArgs is ignored and the close proceeds.
            var eargs = parameter as CancelEventArgs;

            if (eargs != null && SaidadoAplicativoSolicitada == false)
            {
                eargs.Cancel = true;

                //Minimiza para icon de bandeja.
                CurrentWindowService.Hide();
            }
        }

        public void ExitApp()
        {
            // Set before Shutdown so that closes from this point on are not cancelled.
            SaidadoAplicativoSolicitada = true;
            //Desregistra do Evento de Mudaça de Status do servidor, caso aconteça.
            WindowsUIServerRetaguardaClientIPC.Instance.OnClientConnectionStateChangeOnServer -= WindowsUIServerRetaguardaClientIPC_OnClientConnectionStateChangeOnServer;
            Application.Current.Shutdown();

        }

        public void ActivateMainWindow()
        {
            CurrentWindowService.SetWindowState(WindowState.Normal);
            Application.Current.MainWindow.Show();
            CurrentWindowService.Activate();
        }

        #endregion

        public Task CheckUpdates()
        {

            // The update check runs on a pool thread, and the returned task completes when
            // CheckUpdatesCore returns.
            return Task.Factory.StartNew(() => this.CheckUpdatesCore());

        }
        private void CheckUpdatesCore()
        {
            var updateHelper = AutoUpdateStandAloneHelper.Instance;
            //Verifica se alguma Atualização Está Sendo Executada
            if (updateHelper.UpdateIsRunning() == true)
            {
                // A pool thread can't touch UI services directly, so each notification goes
                // through Dispatcher.Invoke.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationService.CreatePredefinedNotification("Selnerel Synchronization Server", "Atualização ja em Andamento.", "").ShowAsync();
                });
                return;
            }


            if (updateHelper.UpdateAvailable() == true)
            {
                // No notification is shown on this path.
                updateHelper.ApplyNewVersion();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationService.CreatePredefinedNotification("Selnerel Synchronization Server", "A Versão Utilizada é a mais Recente Disponível.", "").ShowAsync();
                });
           
            }

        }
        //Abre o Visualizador de Logs.
        public void ShowEventViewer()
        {
            // Builds the Event Viewer arguments from the log name and an XPath filter on the
            // provider. With log "Application" and provider "X", it gives "/c:Application
            // /f:*[System[Provider[@Name='X']]]".
            string strCommandParameters = @"/c:" + App.LogName + @" /f:*[System[Provider[@Name='" + App.NomeExecutavel + @"']]]";

            Process.Start("eventvwr", strCommandParameters);
        }

        public void ShowEventServiceViewer()
        {
            // Same as ShowEventViewer, but it filters on the Windows service's provider name.
            string strCommandParameters = @"/c:" + App.LogName + @" /f:*[System[Provider[@Name='" + ConstantesIPC.NomeWindowsService + @"']]]";

            Process.Start("eventvwr", strCommandParameters);
        }
    }
}
