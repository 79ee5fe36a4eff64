namespace WCF_IPC_Library
{
    /// <summary>
    /// The numeric values are fixed explicitly, so anything stored or compared as a number keeps
    /// its meaning if members are reordered.
    /// </summary>
    public enum IPCClientConnectionState
    {
        /// <summary>
        /// O estado do client para o próximo método que for executado é indefinido.
        /// </summary>
        Indefinido = 0,  
        ServicoNaoInstalado = 1,
        ServicoNaoExecutando = 2,
        Conectando = 3,
        Conectado = 4,
        Desconectando = 5,
        Desconectado = 6

    }
}
