/*
 * Registers or unregisters a program under the Windows Run registry key of either the current user
 * or the local machine, so Windows launches it at logon. AddStartup writes a value named AppName
 * only when none exists, and RemoveStartup deletes it only when it is present. When the Run key
 * doesn't exist, both methods do nothing.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace SharedUtils
{
    internal static class SystemStartupHelper
    {
        public enum TipoInicializacao
        {
            CurrentUser = 0
            , LocalMachine = 1
        }
        #region [ Private Fields ]
        private const String PathRegisterSubKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
        #endregion
        #region [ Methods ]
        public static void AddStartup(String AppName, String Path, TipoInicializacao tipoInicializacao = TipoInicializacao.CurrentUser)
        {
            RegistryKey rk = null;
            switch (tipoInicializacao)
            {
                case TipoInicializacao.CurrentUser:
                    rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(PathRegisterSubKey, true);
                    break;
                case TipoInicializacao.LocalMachine:
                    rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(PathRegisterSubKey, true);
                    break;
            }

            // An existing value is left untouched even if it points at another path, so changing
            // the path needs RemoveStartup first.
            if (rk != null &&
                rk.GetValueNames().Where(k => k == AppName).Count() == 0)
            {
                // The path is stored in quotes, so C:\Program Files\App\app.exe is written with
                // surrounding quotes and the space doesn't split the command.
                rk.SetValue(AppName, "\"" + Path + "\"");
            }
            rk?.Close();

        }

        public static void RemoveStartup(String AppName, TipoInicializacao tipoInicializacao = TipoInicializacao.CurrentUser)
        {
            RegistryKey rk = null;
            switch (tipoInicializacao)
            {
                case TipoInicializacao.CurrentUser:
                    rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(PathRegisterSubKey, true);
                    break;
                case TipoInicializacao.LocalMachine:
                    rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(PathRegisterSubKey, true);
                    break;
            }

            // The presence check keeps DeleteValue from throwing when there is no value with that
            // name.
            if (rk != null &&
                rk.GetValueNames().Where(k => k == AppName).Count() > 0)
            {
                rk.DeleteValue(AppName);
            }
            rk?.Close();
        }
        #endregion
    }
}
