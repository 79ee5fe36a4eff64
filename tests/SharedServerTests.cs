/*
 * Tests Utilitarios.PortInUse against a live loopback listener, and checks that
 * ServiceRetaguardaConfig raises PropertyChanged only when a value changes.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using WindowsUI_WindowsService_SharedServer;
using WindowsUI_WindowsService_SharedServer.IPC.DTO;
using Xunit;

namespace WindowsUIServer.Tests
{
    public class SharedServerTests
    {
        [Fact]
        public void PortInUse_VerdadeiroEnquantoHaListenerNaPorta()
        {
            // Port 0 lets the OS pick a free port, so the test does not clash with a port already
            // in use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.True(Utilitarios.PortInUse(porta));
            listener.Stop();
            Assert.False(Utilitarios.PortInUse(porta));
        }

        [Fact]
        public void ServiceRetaguardaConfig_NotificaSomenteNaMudanca()
        {
            var config = new ServiceRetaguardaConfig();
            var nomes = new List<string>();
            config.PropertyChanged += (s, e) => nomes.Add(e.PropertyName);

            config.InstanciaDataBaseNome = "SERVIDOR\\SQL";
            config.InstanciaDataBaseNome = "SERVIDOR\\SQL";
            // No name is expected for this assignment, so false must already be this property's
            // value in a new config.
            config.InstanciaDataBaseAutenticacaoWindows = false;

            Assert.Equal(new[] { "InstanciaDataBaseNome" }, nomes);
        }
    }
}
