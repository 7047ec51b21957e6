/*
 * Lists the games not yet added, adds the selected one to the launcher's settings and saves them,
 * then has the main window show its menu again. DataContext must be a LauncherSettingsViewModel
 * with SettingsService set, because vm casts it and the add button saves through it.
 */
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Launcher.View.Pages;

/// <summary>
/// Lists the games not yet in the launcher; adding one shows it in the menu.
/// </summary>
public partial class Novo : Page
{
    private LauncherSettingsViewModel vm
    {
        get => (LauncherSettingsViewModel)DataContext;
    }

    public Novo()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The list is built again whenever DataContext changes, since it depends on vm.Games.
    /// </summary>
    private void NovoContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        CarregarJogos();
    }

    private void CarregarJogos()
    {
        ListBoxJogos.ItemsSource = Enum.GetValues(typeof(Games)).Cast<Games>()
            .Where(x => x != Games.Launcher)
            .Select(x => x.GetEnumDescription())
            .Where(x => !vm.Games.Contains(x))
            .ToList();
    }

    private void ButtonAdicionarClick(object sender, RoutedEventArgs e)
    {
        // With nothing selected, nothing is added or saved.
        if (ListBoxJogos.SelectedItem is not string jogo)
        {
            return;
        }

        vm.Games.Add(jogo);
        vm.SettingsService.SetSettings(Games.Launcher, vm);
        ((IMainWindow)Application.Current.MainWindow).ShowMenu();
        // Built again so that the added game leaves the list.
        CarregarJogos();
    }
}
