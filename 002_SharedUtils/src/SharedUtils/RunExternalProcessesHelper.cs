/*
 * Starts an executable through the shell, optionally with the runas verb, which asks Windows for
 * elevation. SyncExecute waits for the process and hands back its exit code through Resultado,
 * while AsyncExecute returns as soon as the process is launched. Both return false instead of
 * throwing when Process.Start raises Win32Exception, for example when the file is missing or the
 * elevation prompt is refused.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace SharedUtils
{
    internal class RunExternalProcessesHelper
    {

        internal static bool SyncExecute(out int Resultado
                                        , string nomeExecutavel
                                        , string PastaExecutavel = ""
                                        ,String argumentos = ""
                                        ,bool RunAsAdm = false)
        {
            // Resultado stays -1 when the start fails, so a failed launch can't be mistaken for
            // exit code 0.
            Resultado = -1;
            // Only an empty string selects the current directory, and the working directory below
            // is the current directory whatever folder is passed.
            if (PastaExecutavel == "")
                PastaExecutavel = Environment.CurrentDirectory;
            try
            {
                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                // The runas verb only takes effect with shell execute, which is why
                // UseShellExecute is true.
                procStartInfo.UseShellExecute = true;
                procStartInfo.WorkingDirectory = Environment.CurrentDirectory;
                // Folder and name are joined with a backslash, so C:\App and tool.exe give
                // C:\App\tool.exe.
                procStartInfo.FileName = PastaExecutavel + @"\" + nomeExecutavel;
                procStartInfo.Arguments = argumentos;
                if (RunAsAdm)
                {
                    procStartInfo.Verb = "runas";
                }
                var prc = Process.Start(procStartInfo);
                using (prc)
                {
                    prc.WaitForExit();
                    Resultado = prc.ExitCode;
                }
            }
            catch (Win32Exception)
            {
                return false;
            }
            return true;
        }

        internal static bool AsyncExecute(string nomeExecutavel
                                        , string PastaExecutavel = ""
                                        , String argumentos = ""
                                        , bool RunAsAdm = false)
        {
            if (PastaExecutavel == "")
                PastaExecutavel = Environment.CurrentDirectory;
            try
            {
                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                procStartInfo.UseShellExecute = true;
                procStartInfo.WorkingDirectory = Environment.CurrentDirectory;
                procStartInfo.FileName = PastaExecutavel + @"\" + nomeExecutavel;
                procStartInfo.Arguments = argumentos;
                if (RunAsAdm)
                {
                    procStartInfo.Verb = "runas";
                }
                Process.Start(procStartInfo);
            }
            catch (Win32Exception)
            {
                return false;
            }
            return true;
        }
    }
}
