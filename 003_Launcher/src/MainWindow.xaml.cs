using AutoUpdaterDotNET;
using Launcher.Core.Services;
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using log4net;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using Launcher.View.Pages;
using System.Threading.Tasks;
using System.Windows.Markup;
using Wpf.Ui.Controls;
using Launcher.Helper;
using System.Windows.Controls;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace Launcher
{
    public partial class MainWindow : FluentWindow, IMainWindow
    {
        private MainWindowViewModel vm
        {
            get
            {
                return (MainWindowViewModel)this.DataContext;
            }
        }

        private readonly ISettingsService settingsService;
        private readonly ILog log;
        private LauncherSettingsViewModel launcherSettingsViewModel;

        public MainWindow(ISettingsService settingsService, ILog log, LauncherSettingsViewModel launcherSettingsViewModel)
        {
            try
            {
                this.log = log;
                this.settingsService = settingsService;
                this.launcherSettingsViewModel = launcherSettingsViewModel;

                Linguagem linguagem;
                // The parse result is ignored. A null or unknown Idioma leaves linguagem at
                // default(Linguagem).
                Enum.TryParse<Linguagem>(launcherSettingsViewModel.Idioma, true, out linguagem);
                LocaleHelper.SetLocaleCulture(linguagem, log);

                log.Debug("Inicializando componentes");

                InitializeComponent();

                DownloadService downloadService = new(log);

                GamesService gamesService = new(this, downloadService, settingsService, log);

                // This writes the file version into the settings and saves them before the view
                // model is built from the same instance.
                GetVersion();

                this.DataContext = new MainWindowViewModel(this, gamesService, settingsService, log, launcherSettingsViewModel);

                ShowMenu();
            }
            catch (Exception ex)
            {
                this.log.Error(ex);
            }
        }

        public void NavigateMenu(string page, object viewModel)
        {
            // The keys are menu texts in both Portuguese and English, so either localized label
            // navigates. Any other text clears the menu and navigates nowhere.
            this.Menu.CleanMenu();
            switch (page)
            {
                case "Diablo II":
                    this.Menu.Navigate(typeof(Diablo2), viewModel);
                    break;
                case "Novo":
                case "New":
                    this.Menu.Navigate(typeof(Novo), viewModel);
                    break;
                case "Opções":
                case "Options":
                    this.Menu.Navigate(typeof(Opcoes), viewModel);
                    break;
            }
        }

        public void ToogleBlock()
        {
            this.Menu.ToogleBlock();
        }

        public async Task<ContentDialogResult> ShowDialogAsync(string title, object page, string closeButton, string secondButton = null)
        {
            var dialog = new ContentDialog(RootContentDialogPresenter);
            dialog.SetCurrentValue(ContentDialog.TitleProperty, title);
            dialog.SetCurrentValue(ContentControl.ContentProperty, page);
            dialog.SetCurrentValue(ContentDialog.CloseButtonTextProperty, closeButton);

            // Without secondButton text, the dialog offers only the close button.
            if (secondButton != null)
            {
                dialog.IsSecondaryButtonEnabled = true;
                dialog.SecondaryButtonText = secondButton;
                dialog.SecondaryButtonAppearance = ControlAppearance.Info;
            }

            return await dialog.ShowAsync();
        }

        public void ShowMenu()
        {
            // The settings are read again on each call, so visibility follows the latest saved
            // game list. Items without a Tag keep their visibility. Tagged items show only when
            // their tag is listed in Games.
            var settings = (LauncherSettingsViewModel)settingsService.GetSettings(Games.Launcher);

            foreach (NavigationViewItem item in this.Menu.MenuItems)
            {
                if (item.Tag != null)
                {
                    item.Visibility = settings.Games.Contains(item.Tag.ToString()) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private void WhenContentRendered(object sender, EventArgs e)
        {
            NavigationViewItem navigationViewItem = null;

            // With no saved game, the first listed game is chosen and stored back into the
            // settings view model.
            if (string.IsNullOrEmpty(this.launcherSettingsViewModel.Game))
            {
                this.launcherSettingsViewModel.Game = this.launcherSettingsViewModel.Games?.FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(this.launcherSettingsViewModel.Game))
            {
                navigationViewItem = this.Menu.MenuItems.Cast<NavigationViewItem>().FirstOrDefault(x => x.Tag?.ToString() == this.launcherSettingsViewModel.Game);
            }

            // The fallback is the last menu item ("Opções" in the XAML). This covers an empty game
            // list or a tag that matches no item.
            if (navigationViewItem == null)
            {
                navigationViewItem = (NavigationViewItem)this.Menu.MenuItems[this.Menu.MenuItems.Count - 1];
            }

            // This runs on ContentRendered, after the first render, so the initial navigation
            // happens once the menu exists.
            vm.NavigationMenuCommand.Execute(navigationViewItem);
        }

        private void GetVersion()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.launcherSettingsViewModel.Versao = fileVersionInfo.FileVersion;
            this.launcherSettingsViewModel.SettingsService = this.settingsService;

            this.settingsService.SetSettings<LauncherSettingsViewModel>(Games.Launcher, this.launcherSettingsViewModel);
        }
    }
}
