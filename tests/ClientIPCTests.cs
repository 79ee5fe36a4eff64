using System.Collections.Generic;
using WCF_IPC_Library;
using WindowsUI_WindowsService_SharedServer.IPC.DTO;
using Xunit;

namespace WindowsUIServer.Tests
{
    public class ClientIPCTests
    {
        [Fact]
        public void Initialize_TentativaQueFalhaDeixaDesconectado()
        {
            // Aqui o Mono não consulta o gerenciador de serviços (ServiceController lança NotImplementedException),
            // então a primeira tentativa de conexão falha.
            var cliente = WindowsUIServerRetaguardaClientIPC.Instance;
            var nomes = new List<string>();
            cliente.PropertyChanged += (s, e) => nomes.Add(e.PropertyName);

            cliente.Initialize("WindowsUIServer.Tests");
            Assert.Equal(IPCClientConnectionState.Desconectado, cliente.WindowsServiceIPCConnection_CurrentState);
            Assert.Equal(HubState.Desconhecido, cliente.HubState_Current);
            Assert.Equal(new[] { "WindowsServiceIPCConnection_CurrentState" }, nomes);
        }
    }
}
