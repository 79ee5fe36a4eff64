/*
 * Checks that LogHelper.Log appends one line per call, in call order, to Log.txt in the
 * application base folder, with the type in brackets before the message.
 */
using System;
using System.IO;
using System.Linq;
using LogServiceLibrary;
using Xunit;

namespace WindowsUIServer.Tests
{
    public class LogHelperTests
    {
        [Fact]
        public void Log_AcrescentaUmaLinhaPorChamadaEmOrdem()
        {
            string arquivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt");
            // Lines left by earlier runs are counted and skipped, so only the two new lines are
            // checked.
            int linhasAntes = File.Exists(arquivo) ? File.ReadAllLines(arquivo).Length : 0;

            LogHelper.Log(LogHelper.LogTarget.FileOnly, "Verificando novas versões.", LogHelper.LogType.Information);
            LogHelper.Log(LogHelper.LogTarget.FileOnly, "Atualização já em andamento.", LogHelper.LogType.Warning);

            var novas = File.ReadAllLines(arquivo).Skip(linhasAntes).ToArray();
            Assert.Equal(2, novas.Length);
            Assert.EndsWith("[Information] Verificando novas versões.", novas[0]);
            Assert.EndsWith("[Warning] Atualização já em andamento.", novas[1]);
        }
    }
}
