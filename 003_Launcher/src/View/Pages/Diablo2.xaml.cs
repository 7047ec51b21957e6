/*
 * Code-behind for the Diablo II page, which wires the play, settings and restore buttons of the
 * shared game control to handlers that read and change the bound GameViewModel. The play handler
 * blocks the view, then uses Status to choose between restoring and checking for updates, checking
 * then starting, or starting at once. Starting the game registers the gateway, applies settings,
 * moves the registry save folder into the launcher's game folder, runs Game.exe, then watches for
 * error windows. Both restore paths set Status to AtualizadoSkip, so the next play click runs the
 * check in skip mode.
 */
using AutoUpdaterDotNET;
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.ViewModels;
using Launcher.View.UC;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Process = System.Diagnostics.Process;
using Launcher.Core.Resources;
using Wpf.Ui.Controls;

namespace Launcher.View.Pages;

public partial class Diablo2 : Page
{
    /// <summary>
    /// The cast runs on every read, so a DataContext of another type throws InvalidCastException.
    /// With no DataContext, vm is null and the catch blocks' own vm.log call throws as well.
    /// </summary>
    private GameViewModel vm
    {
        get => (GameViewModel)DataContext;
    }

    public Diablo2()
    {
        InitializeComponent();
        // The handlers are attached once, to buttons inside the UcGame control.
        UcGame.BtnJogar.Click += BtnJogarClickAsync;
        UcGame.BtnSetting.Click += BtnSettingClick;
        UcGame.BtnRestaurar.Click += BtnRestaurar_Click;
    }

    private void BtnRestaurar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Nothing is started here; only the next play click is steered into the skip-mode
            // check.
            vm.Status = Share.Status.AtualizadoSkip;
            vm.IsCorrupted = false;
        }
        catch (Exception ex)
        {
            vm.log.Error(ex);
        }
    }

    #region Metodos
    /// <summary>
    /// Holds the most recently opened settings dialog so its restore handler can close it; it is
    /// null until the settings button has been used.
    /// </summary>
    Diablo2Settings popupSettings;
    #endregion

    #region Jogar Jogo
    private void BtnConfigRestaurar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The same state change as BtnRestaurar_Click, followed by closing the dialog whose
            // restore button raised it.
            vm.Status = Share.Status.AtualizadoSkip;
            vm.IsCorrupted = false;
            popupSettings.Close();
        }
        catch (Exception ex)
        {
            vm.log.Error(ex);
        }

    }

    private void BtnSettingClick(object sender, RoutedEventArgs e)
    {
        try
        {
            var jogoAberto = vm.gamesService.VerificarJogoAberto(Games.Diablo2);

            // Settings cannot be changed while the game runs; the dialog is not awaited and the
            // handler returns at once.
            if (jogoAberto)
            {
                vm.mainWindow.ShowDialogAsync(Launcher.Core.Resources.Language.editar_configuracoes, Launcher.Core.Resources.Language.editar_configuracoes_erro, Launcher.Core.Resources.Language.voltar, null);
                return;
            }

            var settings = vm.settingsService.GetSettings(Games.Diablo2);

            // A new dialog is built for each click, and ShowDialog blocks until it closes.
            popupSettings = new Diablo2Settings(vm.settingsService, (Diablo2SettingsViewModel)settings);
            popupSettings.BtnRestaurar.Click += BtnConfigRestaurar_Click;
            popupSettings.ShowDialog();
        }
        catch (Exception ex)
        {
            vm.log.Error(ex);
        }
    }

    private async void BtnJogarClickAsync(object sender, RoutedEventArgs e)
    {
        try
        {
            // ToogleBlock runs once here and once in finally, so the pair stays balanced after an
            // early return or an exception.
            vm.ToogleBlock();

            var jogoAberto = vm.gamesService.VerificarJogoAberto(Games.Diablo2);

            if (jogoAberto)
            {
                // A running game skips every check, and IniciarJogo then also skips settings and
                // the save folder move.
                ExecutarJogo();
                return;
            }

            // In this branch the game is never started, even after a successful check. Status
            // becomes Atualizado, so the next click takes the path below and launches.
            if (vm.Status == Share.Status.Desatualizado || vm.Status == Share.Status.AtualizadoOff || vm.Status == Share.Status.AtualizadoSkip)
            {
                // An offline status first triggers a restore from the old install, and the status
                // is set to Restaurando before the copy starts, so modoOffline is read before it.
                var modoOffline = vm.Status == Share.Status.AtualizadoOff;
                if (modoOffline)
                {
                    vm.Status = Share.Status.Restaurando;
                    await TryRecovery();
                }

                // This is read after the recovery step, so it is true only when Status was
                // AtualizadoSkip on entry; an offline start has already changed Status to
                // Restaurando.
                var modoSkip = vm.Status == Share.Status.AtualizadoSkip;

                if (await vm.gamesService.ChecarUpdate(Games.Diablo2, vm.Patch.Nome, vm.Update, true, new Bloqueio(), modoOffline, modoSkip))
                {
                    vm.Status = Share.Status.Atualizado;
                    vm.IsCorrupted = false;
                }
                return;
            }

            // Any other status is checked with both mode flags off, and the game starts only if it
            // is found up to date.
            var atualizado = await vm.gamesService.ChecarUpdate(Games.Diablo2, vm.Patch.Nome, vm.Update, false, new Bloqueio(), false, false);
            vm.Status = atualizado ? Share.Status.Atualizado : Share.Status.Desatualizado;

            if (atualizado)
            {
                ExecutarJogo();
            }
        }
        catch (Exception ex)
        {
            vm.log.Error(ex);
        }
        finally
        {
            vm.ToogleBlock();
        }
    }

    private void ExecutarJogo()
    {
        vm.gamesService.RegistrarGateway(Games.Diablo2);

        var settings = (Diablo2SettingsViewModel)vm.settingsService.GetSettings(Games.Diablo2);
        IniciarJogo(settings);
        VerificarErroDEP();
    }

    /// <summary>
    /// Fire-and-forget polling: it waits one second before each of three checks, so error windows
    /// that appear after about three seconds are not caught. The first match ends the loop.
    /// </summary>
    private async void VerificarErroDEP()
    {
        for (int i = 0; i < 3; i++)
        {
            await Task.Delay(1000);
            var exe = Process.GetProcesses().Find("Game", "Diablo II Exception", false).FirstOrDefault();

            if (exe != null)
            {
                exe.CloseMainWindow();
                await vm.mainWindow.ShowDialogAsync(Launcher.Core.Resources.Language.erro_dep, Launcher.Core.Resources.Language.erro_dep_mensagem, Launcher.Core.Resources.Language.voltar, null);
                break;
            }

            exe = Process.GetProcesses().Find("Game", "Diablo II Error", false).FirstOrDefault();

            if (exe != null)
            {

                exe.CloseMainWindow();
                var result = await vm.mainWindow.ShowDialogAsync(Launcher.Core.Resources.Language.erro_corrupted, Launcher.Core.Resources.Language.erro_corrupted_mensagem, Launcher.Core.Resources.Language.voltar, Launcher.Core.Resources.Language.restaurar);

                // Secondary is the restore button. It sets skip mode and reruns the play handler
                // with null arguments, which that handler never reads.
                if (result == ContentDialogResult.Secondary)
                {
                    vm.Status = Share.Status.AtualizadoSkip;
                    BtnJogarClickAsync(null, null);
                }

                // IsCorrupted is set on both dialog choices.
                vm.IsCorrupted = true;
                break;
            }
        }
    }

    private void IniciarJogo(Diablo2SettingsViewModel settings)
    {
        // Diretorio is joined with no separator, so it must end with one; for example
        // "C:\Games\D2\" gives "C:\Games\D2\Game.exe".
        var path = $"{settings.Diretorio}Game.exe";
        string paramGame = " -skiptobnet";
        // With MelhoresGraficos the arguments are " -skiptobnet -3dfx"; without it they are "
        // -skiptobnet -nofixaspect -w".
        if (settings.MelhoresGraficos)
        {
            paramGame += " -3dfx";
        }
        else
        {
            paramGame += " -nofixaspect -w";
        }

        var jogoAberto = vm.gamesService.VerificarJogoAberto(Games.Diablo2);

        // Settings and the save folder are only touched when no instance is running.
        if (!jogoAberto)
        {
            vm.settingsService.Configure(settings);
            SetPastaSave();
        }

        ProcessStartInfo start = new ProcessStartInfo(path, paramGame);
        start.UseShellExecute = false;
        // Game.exe is started directly with the game folder as its working directory.
        start.WorkingDirectory = settings.Diretorio;
        Process.Start(start);
        vm.IsCorrupted = false;
    }

    private void SetPastaSave()
    {
        // The trailing separator matters because copied file names are appended to this path
        // directly.
        var pathGame = $"{PathConstants.GetDirectoryGame(Games.Diablo2)}Save\\";

        using RegistryKey? key = Registry.CurrentUser.OpenSubKey(@"Software\Blizzard Entertainment\Diablo II", true);
        if (key != null)
        {
            var pathRegistry = key.GetValue("Save Path");
            // The comparison is an exact string match, so a path that differs only in case or a
            // trailing separator still triggers the move.
            if (pathRegistry != null && pathRegistry.ToString() != pathGame)
            {
                if (!Directory.Exists(pathGame))
                {
                    Directory.CreateDirectory(pathGame);
                }

                var oldPathString = pathRegistry.ToString();

                var copiado = true;
                if (Directory.Exists(oldPathString))
                {
                    // Only top-level files are copied; subfolders of the old save folder are left
                    // behind.
                    var files = Directory.GetFiles(oldPathString);

                    foreach (var file in files)
                    {
                        try
                        {
                            // Each copy overwrites files of the same name. A failure on one file
                            // is logged and the loop goes on with the other files.
                            string newFilePath = pathGame + file.Split('\\').LastOrDefault();
                            File.Copy(file, newFilePath, true);
                        }
                        catch (Exception ex)
                        {
                            copiado = false;
                            vm.log.Error(ex);
                        }
                    }
                }

                // The registry is pointed at the new folder only when every save was copied, so the
                // game never loses sight of a save; a failed copy is tried again on the next launch.
                if (copiado)
                {
                    key.SetValue("Save Path", pathGame);
                }
            }
        }
    }
    /// <summary>
    /// Copies the top-level .mpq files from the folder above the registered save path into the game
    /// folder, without changing the registry. Each copy overwrites files of the same name, and a
    /// failure is logged and skipped.
    /// </summary>
    private async Task TryRecovery()
    {
        var pathGame = PathConstants.GetDirectoryGame(Games.Diablo2);

        using RegistryKey? key = Registry.CurrentUser.OpenSubKey(@"Software\Blizzard Entertainment\Diablo II", true);
        if (key != null)
        {
            var pathRegistry = key.GetValue("Save Path");
            if (pathRegistry != null)
            {
                // The last "Save" folder is removed from the registry path to get back to the old
                // game folder. For example, "C:\Saved Games\D2\Save\" becomes "C:\Saved Games\D2\".
                var oldPathString = Regex.Replace(pathRegistry.ToString(), @"Save\\?$", string.Empty);

                // If the old folder no longer exists, nothing is copied and no error is raised.
                if (Directory.Exists(oldPathString))
                {
                    if (!Directory.Exists(pathGame))
                    {
                        Directory.CreateDirectory(pathGame);
                    }

                    var files = Directory.GetFiles(oldPathString, "*.mpq", SearchOption.TopDirectoryOnly);

                    foreach (var file in files)
                    {
                        try
                        {
                            // The old folder prefix is stripped to leave the file name, so
                            // "C:\Saved Games\D2\x.mpq" becomes pathGame + "x.mpq".
                            string newFile = pathGame + file.Replace(oldPathString, string.Empty);
                            // Each copy runs on a pool thread and is awaited, so the files are
                            // copied one at a time without blocking the UI thread.
                            await Task.Run(() =>
                            {
                                File.Copy(file, newFile, true);
                            });
                        }
                        catch (Exception ex)
                        {
                            vm.log.Error(ex);
                        }
                    }
                }
            }
        }
    }
    #endregion

}
