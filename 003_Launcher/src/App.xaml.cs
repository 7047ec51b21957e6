using AutoUpdaterDotNET;
using Launcher.Core.Services;
using Launcher.Helper;
using Launcher.Share;
using Launcher.Share.Helper;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using log4net;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Launcher
{
    /// <summary>
    /// Lógica interna para App.xaml
    /// </summary>
    public partial class App : Application
    {
        private ILog log;

        public App()
        {
            LogHelper.Configure();

            // Set before OnStartup so that it already applies to the update check started there.
            AutoUpdater.RunUpdateAsAdmin = true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                SettingsService settingsService = new();
                var settingsViewModel = (LauncherSettingsViewModel)settingsService.GetSettings(Games.Launcher);
                log = LogHelper.GetLog(settingsViewModel.ModoDebug);

                // Only one copy may run: when another launcher process exists, this one logs its
                // start time and shuts down without showing a window.
                var processo = GetExistingAppProcess();
                if (processo == null)
                {
                    // Not awaited. The method returns at its first await, so startup goes on and
                    // the check runs about three seconds later.
                    VerificarUpdate();

                    // This runs synchronously. When DEP.bat exists, WaitForExit holds startup
                    // until the batch ends, so the window appears only after it.
                    DesativarDEP();

                    base.OnStartup(e);

                    log.Debug($"Iniciando aplicação com os argumentos {JsonConvert.SerializeObject(e)}");

                    MainWindow mainWindow = new(settingsService, log, settingsViewModel);
                    this.MainWindow = mainWindow;
                    this.MainWindow.Show();
                }
                else
                {
                    log.Debug($"O Launcher já está sendo executado desde {processo.StartTime}");
                    this.Shutdown();
                }
            }
            catch (Exception ex)
            {
                (log ?? LogHelper.GetLog(false)).Error(ex);
                this.Shutdown();
            }
        }

        private Process GetExistingAppProcess()
        {
            Process proc = Process.GetCurrentProcess();
            // The ".vshost" suffix is stripped and also tried, so a copy running under the Visual
            // Studio host and a plain copy still match each other.
            string processName = proc.ProcessName.Replace(".vshost", "");

            // The current process is excluded by Id, so it never matches itself.
            return Process.GetProcesses().FirstOrDefault(x => (x.ProcessName == processName || x.ProcessName == proc.ProcessName || x.ProcessName == proc.ProcessName + ".vshost") && x.Id != proc.Id);
        }

        private async void VerificarUpdate()
        {
            try
            {
                await Task.Delay(3000);

                // The file-time query value changes on every run, so each request uses a distinct
                // URL.
                string UrlUpdate = $"{LinkConstants.UrlUpdateLauncher}?v={DateTime.Now.ToFileTime()}";
                log.Debug($"Verificando update em {UrlUpdate}");
                AutoUpdater.Start(UrlUpdate);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void DesativarDEP()
        {
            try
            {
                var cmd = "/c bcdedit /set nx OptIn";
                log.Debug($"Executando {cmd}");
                CmdHelper.RunCMD(cmd, true);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            string file = $"{PathConstants.DirectoryBase}\\DEP.bat";
            if (File.Exists(file))
            {
                log.Debug($"Executando {file}");
                var proc = new Process();
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo.FileName = file;
                // "runas" asks for elevation through the shell. Declining the prompt throws, and
                // the exception is logged here.
                proc.StartInfo.Verb = "runas";
                try
                {
                    proc.Start();
                    proc.WaitForExit();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }
    }
}
