/*
 * Tells whether any local TCP listener, on any address, already uses the given port. It scans the
 * system's active listeners and stops at the first match; established connections and UDP don't
 * count.
 */
namespace WindowsUI_WindowsService_SharedServer
{
    public class Utilitarios
    {
        #region [ PortInUse ]
        public static bool PortInUse(int port)
        {
            bool inUse = false;
            System.Net.NetworkInformation.IPGlobalProperties ipGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
            System.Net.IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
            foreach (System.Net.IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    inUse = true;
                    break;
                }
            }
            return inUse;
        }
        #endregion
    }
}
