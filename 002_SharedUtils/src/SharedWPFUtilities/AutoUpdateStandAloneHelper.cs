/*
 * Keeps a standalone WPF application current by driving an external updater executable in the
 * application's base directory, always launched elevated. A single lazily created instance owns a
 * one-shot timer that StartTimerAutoUpdate arms, first for one second. Each tick skips the check
 * if an updater process already runs. Otherwise it asks the updater whether an update exists and,
 * if so, launches it and shuts the application down, then re-arms the timer for two hours.
 * CheckNewVersion offers the same check interactively through message boxes.
 */
using LogServiceLibrary;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace SharedWPFUtilities
{
    internal sealed class AutoUpdateStandAloneHelper
    {
        #region [ Construtor ]
        private AutoUpdateStandAloneHelper()
        {
            timer = new System.Timers.Timer();
            // AutoReset false makes each arming fire once; Timer_Elapsed re-arms the timer itself,
            // so a slow check can't overlap the next tick.
            timer.AutoReset = false;
            timer.Interval = 1000;
            timer.Elapsed += Timer_Elapsed;
        }
        #endregion
        #region [ Private Fields ]
        private System.Timers.Timer timer;
        #endregion
        #region [ Public Methods ]
        public void StartTimerAutoUpdate()
        {
            timer.Start();
        }

        public bool UpdateAvailable()
        {
            int iResultado = 0;
            // The check runs synchronously and treats only exit code 2 as an available update; a
            // failed launch leaves the code at -1, which counts as no update.
            ExecutaWyUpdate("/quickcheck /justcheck", true, out iResultado);
            return iResultado == 2;
        }

        public void ApplyNewVersion()
        {
            int iResultado = 0;
            ExecutaWyUpdate("", false, out iResultado);
            // Elapsed runs on a thread-pool thread, so the shutdown is marshalled to the UI thread
            // through the application dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                                                    {
                                                                        System.Windows.Application.Current.Shutdown();
                                                                    });
        }

        public bool UpdateIsRunning()
        {
            return ProgramIsRunning("wyUpdate.exe");
        }
        #endregion
        #region [ Private Methods ]
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timer.Stop();
            LogHelper.Log(LogHelper.LogTarget.FileOnly, "Verificando existência de novas versões.", LogHelper.LogType.Information);
            if (!UpdateIsRunning())
            {
                if (UpdateAvailable())
                {
                    LogHelper.Log(LogHelper.LogTarget.FileOnly, "Nova Versão do Aplicativo Disponível.", LogHelper.LogType.Information);
                    ApplyNewVersion();
                }
            }
            else
            {
                LogHelper.Log(LogHelper.LogTarget.FileOnly, "Verificação da existência de novas versões abortada devido ao processo de Atualização já estar em andamento.", LogHelper.LogType.Warning);
            }
            LogHelper.Log(LogHelper.LogTarget.FileOnly, "Fim do Processo de Verificação de Novas Versões do Aplicativo.", LogHelper.LogType.Information);
            timer.Interval = 2 * (60 * 60 * 1000); //Horas * MinutoPorHora * SegundosPorMinuto * MilisegundosPorSegundo.
            // From the second tick on, checks repeat 7,200,000 ms after the previous check
            // finished.
            timer.Start();
        }

        /// <summary>
        /// Both branches pass the base directory and ask for elevation. Retorno is the exit code
        /// only in synchronous mode and stays 0 after an asynchronous launch.
        /// </summary>
        private bool ExecutaWyUpdate(String Args, bool sincrono, out int Retorno)
        {
            int iResultado = 0;
            bool Resultado = false;
            if (sincrono)
            {
                Resultado = SharedUtils.RunExternalProcessesHelper.SyncExecute(out iResultado, "wyUpdate.exe", AppDomain.CurrentDomain.BaseDirectory, Args, true);
            }
            else
            {
                Resultado = SharedUtils.RunExternalProcessesHelper.AsyncExecute("wyUpdate.exe", AppDomain.CurrentDomain.BaseDirectory, Args, true);
            }
            Retorno = iResultado;
            return Resultado;
        }

        public void CheckNewVersion()
        {
            if (UpdateAvailable())
            {
                if (MessageBox.Show("Atualização Disponível, clique em OK para atualizar", "Atualização de Versão", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    ApplyNewVersion();
                }
            }
            else
            {
                MessageBox.Show("A Versão Utilizada é a mais Recente Disponível.", "Atenção");
            }
        }

        /// <summary>
        /// Matches running processes by lowercased file name without extension. A process counts as
        /// running when its main-module path starts with the directory part of FullPath, or when
        /// that path can't be read.
        /// </summary>
        private bool ProgramIsRunning(String FullPath)
        {
            string FilePath = Path.GetDirectoryName(FullPath);
            string FileName = Path.GetFileNameWithoutExtension(FullPath).ToLower();

            bool IsRunning = false;
            foreach (Process process in Process.GetProcessesByName(FileName))
            {
                using (process)
                {
                    try
                    {
                        if (process.MainModule.FileName.StartsWith(FilePath, StringComparison.InvariantCultureIgnoreCase))
                        {
                            IsRunning = true;
                        }
                    }
                    catch (Win32Exception)
                    {
                        // An elevated process (such as the updater itself) denies reading its
                        // main module; a process of this name is running all the same.
                        IsRunning = true;
                    }
                }
            }
            return IsRunning;
        }
        #endregion
        #region [ Singleton ]
        private class Nested
        {
            /// <summary>
            /// The empty static constructor keeps the instance from being built before Nested is
            /// first touched. So the helper and its timer are created on the first Instance access,
            /// once, by the runtime's type initialization.
            /// </summary>
            static Nested()
            {
            }
            internal static readonly AutoUpdateStandAloneHelper instance = new AutoUpdateStandAloneHelper();
        }
        public static AutoUpdateStandAloneHelper Instance
        {
            get
            {
                return Nested.instance;
            }
        }
        #endregion
    }
}
