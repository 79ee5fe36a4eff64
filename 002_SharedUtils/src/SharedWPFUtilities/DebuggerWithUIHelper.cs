/*
 * In DEBUG builds only, shows the current process ID in a message box and blocks until OK, leaving
 * time to attach a debugger.
 */
using System.Diagnostics;
using System.Windows;

namespace SharedWPFUtilities
{
    internal class DebuggerWithUIHelper
    {
        [Conditional("DEBUG")]
        public static void WaitAtachDebugger()
        {
            int iProcessID = System.Diagnostics.Process.GetCurrentProcess().Id;
            MessageBox.Show(string.Format("Favor Anexar o VS Debugger (rodando como Administrador) ao processo com ID [{0}].Após isso clique em OK.", iProcessID));
        }
    }
}
