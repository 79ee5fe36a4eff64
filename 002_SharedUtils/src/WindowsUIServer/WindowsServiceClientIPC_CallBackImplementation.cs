/*
 * Implements the service callback interface by re-raising each callback as a .NET event carrying
 * the new hub state or the client name; with no subscriber, a callback is ignored.
 */
using System;
using WindowsUI_WindowsService_SharedServer.IPC.DTO;

namespace WindowsUIServer
{
    public class WindowsServiceClientIPC_CallBackImplementation : WindowsUI_WindowsService_SharedServer.IPC.IServiceRetaguardaIPC_CallBack
    {
        public event EventHandler<HubState> OnHubStateChanged;
        public event EventHandler<string> OnHubClientConnectionStateChanged;

        public void HubStateChanged(HubState newState)
        {
            OnHubStateChanged?.Invoke(this, newState);
        }

        public void ClientConnectionStateChanged(string NomeClient)
        {
            OnHubClientConnectionStateChanged?.Invoke(this, NomeClient);
        }
    }
}
