using System.ServiceModel;

namespace WCF_IPC_Library
{
    /// <summary>
    /// SessionMode.Required means a binding without session support is rejected when the host
    /// opens, so every client call belongs to one session.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]

    // Define a interface de Comunicação de Serviço, para a classe de IPCService
    // Em outros projetos, comumente será utilizado uma interface que herde de IServiceIPCRegistravel, com Métodos e propriedades claras e definidas, para cada tipo serviço usado de Forma IPC...
    
    // Esta Interface, é considerada o Serviço de Registro, onde os clientes serão registrados no Service Host do tipo IPCServiceHost...
                                                           // Sendo implementados, em IPCServiceHost, para que os clientes saibam se tentar se conectar ao IPCServiceHost de Forma IPC...
    
    public interface IServiceIPCRegistravel
    {
        /// <summary>
        ///  Metodo de registro de Clients, ou seja os IPCClients tentam se registrar no IPCServiceHost, para estabelecer comunicação
        /// </summary>
         [OperationContract]
        void RegistrarClient();
        /// <summary>
        ///  Metodos de Saída dos Clients, para desconexão Forçada dos Clients
        /// </summary>
         [OperationContract]
        bool CancelarRegistroClient();
      
    }
}
