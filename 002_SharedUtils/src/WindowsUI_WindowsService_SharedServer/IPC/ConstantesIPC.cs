namespace WindowsUI_WindowsService_SharedServer.IPC
{
    /// <summary>
    /// Constantes usadas na comunicação IPC.
    /// </summary>
    public static class ConstantesIPC
    {
        /// <summary>
        /// Must match the installed service name, or stopping and restarting it fails.
        /// </summary>
        public const string NomeWindowsService = "SelnerelSyncServerService";

        public const string NomeNamedPipe = "SelnerelSyncWCFServiceRetaguardaIPC";

        /// <summary>
        /// Relative path, resolved against the program's folder (AppDomain BaseDirectory).
        /// </summary>
        public const string NomeArquivoConfiguracaoServico = @"..\Service\ServerSynchService.config";

    }
}
