namespace WindowsUI_WindowsService_SharedServer.IPC.DTO
{
    /// <summary>
    /// Representa o estado do Hub.
    /// </summary>
    public enum HubState
    {
        /// <summary>
        /// First member, so it is the default value of an unset HubState.
        /// </summary>
        Desconhecido,
        Online,
        Offline
    }
}
