using System;
using System.IO;

namespace LogServiceLibrary
{
    /// <summary>
    /// Log em arquivo texto na pasta do aplicativo em execução, uma linha por registro (data e hora, tipo e mensagem).
    /// </summary>
    public static class LogHelper
    {
        public enum LogTarget
        {
            FileOnly
        }

        public enum LogType
        {
            Information,
            Warning
        }

        #region [ Private Fields ]
        private const String NomeArquivoLog = "Log.txt";
        // O timer de atualização e a thread da interface podem registrar ao mesmo tempo.
        private static readonly object sincronizador = new object();
        #endregion
        #region [ Public Methods ]
        public static void Log(LogTarget target, String mensagem, LogType tipo)
        {
            String linha = String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, tipo, mensagem, Environment.NewLine);
            lock (sincronizador)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NomeArquivoLog), linha);
            }
        }
        #endregion
    }
}
