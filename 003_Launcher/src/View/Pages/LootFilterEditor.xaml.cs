using Launcher.Share.ViewModels;
using System.Windows;
using Wpf.Ui.Controls;

namespace Launcher.View.Pages;

/// <summary>
/// Edits the loot filter of the settings it is given; the settings window saves it.
/// </summary>
public partial class LootFilterEditor : FluentWindow
{
    private readonly Diablo2SettingsViewModel vm;

    public LootFilterEditor(Diablo2SettingsViewModel vm)
    {
        InitializeComponent();
        this.vm = vm;
        TextBoxFiltro.Text = vm.LootFilter;
    }

    private void ButtonSalvarClick(object sender, RoutedEventArgs e)
    {
        vm.LootFilter = TextBoxFiltro.Text;
        Close();
    }

    private void ButtonVoltarClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
