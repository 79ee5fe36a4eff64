/*
 * Installer class that the setup runtime discovers through RunInstaller(true). Commit acts only
 * when a file exists at the AssemblyPath context parameter. It then registers that file to start
 * for every user at logon through the LocalMachine Run key, and puts a shortcut to it on the
 * desktop of the account running setup. Uninstall removes both, and Install only defers to the
 * base class.
 */
using IWshRuntimeLibrary;
using SharedUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;

namespace WindowsUIServer
{
    [RunInstaller(true)]
    public class WindowsUIServerInstaller : Installer
    {
        private const string AppName = "Selnerel Synchronization Server";
        private IContainer components;
        public WindowsUIServerInstaller()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Method override to add functionality
        /// </summary>
        /// <param name="savedState"></param>
        public override void Commit(IDictionary savedState)
        {
            // A missing parameter gives null, and File.Exists returns false for null, so Commit
            // then changes nothing.
            String AssemblyPath = this.Context.Parameters["AssemblyPath"];
            bool Resultado = System.IO.File.Exists(AssemblyPath);
            if(Resultado)
                SystemStartupHelper.AddStartup(AppName, AssemblyPath, SystemStartupHelper.TipoInicializacao.LocalMachine);
            if (Resultado)
            {
                // Create shortcuts at desktop
                String Destino = System.IO.Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), AppName) + ".lnk";
                // The shortcut is written through the Windows Script Host COM object to the
                // desktop path built above, named after AppName with a .lnk extension.
                IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(Destino);
                shortcut.Description = AppName;
                shortcut.TargetPath = AssemblyPath;
                shortcut.Save();
            }
        }
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }

        public override void Uninstall(IDictionary savedState)
        {
            // Removes what Commit created: the startup entry and the desktop shortcut.
            SystemStartupHelper.RemoveStartup(AppName, SystemStartupHelper.TipoInicializacao.LocalMachine);
            // File.Delete doesn't throw when the shortcut is already gone, so uninstalling still
            // completes.
            System.IO.File.Delete(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), AppName) + ".lnk");
            base.Uninstall(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
