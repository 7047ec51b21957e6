using Launcher.Share;
using Launcher.Share.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Launcher.View.Pages;

/// <summary>
/// The launcher's language and debug mode, used from the next start on.
/// </summary>
public partial class Opcoes : Page
{
    public Opcoes()
    {
        InitializeComponent();
        ComboBoxIdioma.ItemsSource = Enum.GetNames(typeof(Linguagem));
    }

    private void ButtonSalvarClick(object sender, RoutedEventArgs e)
    {
        var vm = (LauncherSettingsViewModel)DataContext;
        vm.SettingsService.SetSettings(Games.Launcher, vm);
    }
}
