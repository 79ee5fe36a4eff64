namespace WindowsUI_WindowsService_SharedServer.IPC
{
    using System;
    using System.ServiceModel;
    using WCF_IPC_Library;
    using DTO;

    /// <summary>
    /// Comunicação WCF via NamedPipe
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IServiceRetaguardaIPC_CallBack))]
    public interface IServiceRetaguardaIPC : IServiceIPCRegistravel
    {
        /// <summary>
        /// Para o Windows Service.
        /// </summary>
        [OperationContract]
        void StopWindowsService();

        /// <summary>
        /// Reinicia o Windows Service.
        /// </summary>
        [OperationContract]
        void RestartWindowsService();

        /// <summary>
        /// Obtém configuração atual em vigor.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        ServiceRetaguardaConfig GetCurrentConfig();

        /// <summary>
        /// Define uma nova configuração.
        /// </summary>
        /// <param name="NewConfig">Nova configuração.</param>
        [OperationContract]
        bool SetCurrentConfig(ServiceRetaguardaConfig NewConfig, out string Result);

        /// <summary>
        /// Obtém o estado do Hub.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        HubState GetCurrentHubState();

        /// <summary>
        /// Porta TCP da comexão em execução no momento.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        int GetCurrentPortTCP();

        /// <summary>
        /// Testa conexão com banco na interface.
        /// </summary>
        /// <param name="InstanceName">Instância.</param>
        /// <param name="WindowsAuthentication">Autenticação Windows.</param>
        /// <param name="User">Usuário.</param>
        /// <param name="Password">Senha.</param>
        /// <param name="Catalog">Banco de dados.</param>
        [OperationContract]
        Tuple<bool, string> TestDataBaseConnection(string InstanceName, bool WindowsAuthentication, string User, string Password, string Catalog);
    }

    /// <summary>
    /// Callbacks are one-way, so the service never blocks waiting for the console, and exceptions
    /// thrown here never reach the service.
    /// </summary>
    public interface IServiceRetaguardaIPC_CallBack
    {
        [OperationContract(IsOneWay = true)]
        void HubStateChanged(HubState newState);

        /// <summary>
        /// Carries only the client name, so the console cannot tell a connect from a disconnect.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ClientConnectionStateChanged(string NomeClient);
    }
}
