/*
 * Drives the main window's menu. NavigationMenuCommand sends each clicked item to its page, and
 * this class is also that command's error handler, logging whatever a navigation throws. A game
 * item is saved as the launcher's last game before its page opens with a new GameViewModel. Any
 * other item gets the shared launcher settings.
 */
using Launcher.Share;
using Launcher.Share.Commands;
using Launcher.Share.Extensions;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using log4net;
using System;
using System.Linq;
using System.Threading.Tasks;
using Wpf.Ui.Controls;

namespace Launcher
{
    public class MainWindowViewModel : IErrorHandler
    {
        private readonly IMainWindow mainWindow;
        private readonly IGamesService gamesService;
        private readonly ISettingsService settingsService;
        private readonly ILog log;
        private readonly LauncherSettingsViewModel launcherSettingsViewModel;

        public MainWindowViewModel(IMainWindow mainWindow, IGamesService gamesService, ISettingsService settingsService, ILog log, LauncherSettingsViewModel launcherSettingsViewModel)
        {
            this.mainWindow = mainWindow;
            this.gamesService = gamesService;
            this.settingsService = settingsService;
            this.log = log;
            this.launcherSettingsViewModel = launcherSettingsViewModel;
            // With this as handler, an exception from NavigationMenu run through ICommand.Execute
            // is logged instead of escaping the async void method.
            NavigationMenuCommand = new AsyncCommand<NavigationViewItem>(NavigationMenu, this);
        }

        public IAsyncCommand<NavigationViewItem> NavigationMenuCommand { get; }

        /// <summary>
        /// A game item opens its page with a new GameViewModel and is remembered as the launcher's
        /// Game; any other item opens with the launcher's settings.
        /// </summary>
        private Task NavigationMenu(NavigationViewItem item)
        {
            var page = (item.Tag ?? item.Content).ToString();
            log.Debug($"Navegando para {page}");

            // Matched by description, so "Diablo II" gives Diablo2. Launcher has no Description,
            // so it describes itself as "Launcher". It is left out, so an item named "Launcher"
            // takes the settings route.
            var games = Enum.GetValues(typeof(Games)).Cast<Games>().Where(x => x != Games.Launcher && x.GetEnumDescription() == page).ToList();
            if (!games.Any())
            {
                mainWindow.NavigateMenu(page, launcherSettingsViewModel);
                return Task.CompletedTask;
            }

            launcherSettingsViewModel.Game = page;
            settingsService.SetSettings(Games.Launcher, launcherSettingsViewModel);
            mainWindow.NavigateMenu(page, new GameViewModel(games.First(), gamesService, settingsService, mainWindow, log));
            return Task.CompletedTask;
        }

        public void HandleError(Exception ex)
        {
            log.Error(ex);
        }
    }
}
