/*
 * Tests three SharedUtils helpers: the one-way Initialize/Terminate life cycle of
 * InitializableLifeCycleObject, the exit code and failure result of
 * RunExternalProcessesHelper.SyncExecute, and SystemStartupHelper's values under the current
 * user's Run registry key.
 */
using System;
using System.IO;
using Microsoft.Win32;
using SharedUtils;
using Xunit;

namespace WindowsUIServer.Tests
{
    public class SharedUtilsTests
    {
        /// <summary>
        /// Wraps Initialize and Terminate so the test can call them from outside the object.
        /// </summary>
        private class ObjetoCicloDeVida : InitializableLifeCycleObject
        {
            public void Inicializar() { Initialize(); }
            public void Terminar() { Terminate(); }
        }

        [Fact]
        public void InitializableLifeCycleObject_SegueInicializarTerminarSemRepetir()
        {
            var objeto = new ObjetoCicloDeVida();
            // Terminate before Initialize is rejected, and after Terminate neither call is
            // accepted again.
            Assert.Throws<InvalidOperationException>(() => objeto.Terminar());

            objeto.Inicializar();
            Assert.True(objeto.Initialized);
            Assert.Throws<InvalidOperationException>(() => objeto.Inicializar());

            objeto.Terminar();
            Assert.True(objeto.Terminated);
            Assert.Throws<InvalidOperationException>(() => objeto.Terminar());
            Assert.Throws<InvalidOperationException>(() => objeto.Inicializar());
        }

        [Fact]
        public void SyncExecute_RetornaCodigoDeSaidaOuFalsoParaProgramaAusente()
        {
            // sh runs in /bin with -c "exit 3", so the returned code must be 3; a program that
            // does not exist gives false and -1.
            Assert.True(RunExternalProcessesHelper.SyncExecute(out int resultado, "sh", "/bin", "-c \"exit 3\""));
            Assert.Equal(3, resultado);

            Assert.False(RunExternalProcessesHelper.SyncExecute(out resultado, "inexistente.sh", Path.GetTempPath()));
            Assert.Equal(-1, resultado);
        }

        [Fact]
        public void SystemStartupHelper_GravaCaminhoEntreAspasMantemExistenteERemove()
        {
            const string RunKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
            // The GUID suffix keeps the value name unique, so separate runs do not clash over the
            // same entry.
            string nomeApp = "Teste" + Guid.NewGuid().ToString("N");
            Registry.CurrentUser.CreateSubKey(RunKey).Close();

            // The second AddStartup must leave the first path in place, stored between double
            // quotes.
            SystemStartupHelper.AddStartup(nomeApp, "/opt/app/primeiro.exe");
            SystemStartupHelper.AddStartup(nomeApp, "/opt/app/segundo.exe");
            using (var rk = Registry.CurrentUser.OpenSubKey(RunKey))
                Assert.Equal("\"/opt/app/primeiro.exe\"", rk.GetValue(nomeApp));

            SystemStartupHelper.RemoveStartup(nomeApp);
            using (var rk = Registry.CurrentUser.OpenSubKey(RunKey))
                Assert.Null(rk.GetValue(nomeApp));
        }
    }
}
