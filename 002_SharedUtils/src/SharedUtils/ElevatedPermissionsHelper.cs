/*
 * Reports whether the Windows identity running the process is in the built-in Administrators role;
 * an unelevated administrator token under UAC reports false.
 */
using System.Security.Principal;

namespace SharedUtils
{
    internal class ElevatedPermissionsHelper
    {
        internal static bool IsAdmin
        {
            get
            {
                WindowsIdentity id = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(id);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
