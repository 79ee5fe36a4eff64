using System.Reflection;
using System.Windows;
using SharedUtils;
using SharedWPFUtilities;

namespace WindowsUIServer
{
    /// <summary>
    /// Início do aplicativo de bandeja: registra a origem de eventos, faz a primeira tentativa de conexão IPC com o serviço,
    /// liga a verificação de atualizações e abre a janela principal.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Log de eventos do Windows aberto pelos visualizadores de eventos; o serviço registra no mesmo log com o seu próprio nome.
        /// </summary>
        public const string LogName = "Application";

        /// <summary>
        /// Nome deste executável, origem dos eventos que ele registra.
        /// </summary>
        public static readonly string NomeExecutavel = Assembly.GetExecutingAssembly().GetName().Name;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Criar a origem de eventos exige permissão de administrador.
            if (ElevatedPermissionsHelper.IsAdmin)
                EventLogHelper.CreateEventLogSource(NomeExecutavel, LogName);

            WindowsUIServerRetaguardaClientIPC.Instance.Initialize(NomeExecutavel);
            AutoUpdateStandAloneHelper.Instance.StartTimerAutoUpdate();

            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
