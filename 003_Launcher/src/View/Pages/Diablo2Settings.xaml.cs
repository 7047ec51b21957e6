using Launcher.Core.Services;
using Launcher.Share;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Wpf.Ui.Controls;
using Color = System.Windows.Media.Color;

namespace Launcher.View.Pages
{
    /// <summary>
    /// Interaction logic for Diablo2Settings.xaml
    /// </summary>
    public partial class Diablo2Settings : FluentWindow
    {
        ISettingsService settingsService;

        public Diablo2Settings(ISettingsService settingsService, Diablo2SettingsViewModel vm)
        {
            InitializeComponent();

            // The items wrap enum values, so the combo Text is the enum name. LoadData sets it and
            // saving stores it in that same form.
            ComboBoxIdioma.ItemsSource = new[]
            {
                    Linguagem.None,
                    Linguagem.EN,
                    Linguagem.PT,
                }.Select(x => new ComboBoxItem() { Content = x }).ToList();

            this.settingsService = settingsService;

            this.DataContext = vm;

            LoadData();
        }

        public void LoadData()
        {
            Diablo2SettingsViewModel d2vm = (Diablo2SettingsViewModel)this.DataContext;

            // Any other mode leaves all three radio buttons unchecked.
            switch (d2vm.ModoMaphack)
            {
                case ModoMaphack.Simples:
                    RadioButtonSimples.IsChecked = true;
                    break;
                case ModoMaphack.Avancado:
                    RadioButtonAvancado.IsChecked = true;
                    break;
                case ModoMaphack.Personalizado:
                    RadioButtonPersonalizado.IsChecked = true;
                    break;
            }

            // A null Idioma is shown as "None".
            this.ComboBoxIdioma.Text = d2vm.Idioma ?? Linguagem.None.ToString() ;

            // This runs after the radio buttons are set, so the button reflects the loaded mode.
            UpdateLootFilterButtonState();
        }

        private void ButtonSavarClick(object sender, RoutedEventArgs e)
        {
            Diablo2SettingsViewModel d2vm = (Diablo2SettingsViewModel)this.DataContext;

            // The enum name is stored as text, not as a Linguagem value.
            d2vm.Idioma = this.ComboBoxIdioma.Text;

            // When no radio button is checked, ModoMaphack keeps its previous value.
            if (RadioButtonSimples.IsChecked.Value)
            {
                d2vm.ModoMaphack = ModoMaphack.Simples;
            }
            if (RadioButtonAvancado.IsChecked.Value)
            {
                d2vm.ModoMaphack = ModoMaphack.Avancado;

            }
            if (RadioButtonPersonalizado.IsChecked.Value)
            {
                d2vm.ModoMaphack = ModoMaphack.Personalizado;

            }

            // The settings are saved first and then applied through Configure.
            this.settingsService.SetSettings<Diablo2SettingsViewModel>(Games.Diablo2, d2vm);
            this.settingsService.Configure(d2vm);

            this.Close();
        }

        private void ButtonVoltarClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonLootFilterClick(object sender, RoutedEventArgs e)
        {
            var viewModel = (Diablo2SettingsViewModel)DataContext;
            // The editor receives this same view model instance, the one that Salvar saves.
            var editor = new LootFilterEditor(viewModel)
            {
                Owner = this
            };
            editor.ShowDialog();
        }

        private void ModoMaphackCheckedChanged(object sender, RoutedEventArgs e)
        {
            UpdateLootFilterButtonState();
        }

        private void UpdateLootFilterButtonState()
        {
            // Checked handlers can fire while the XAML is still loading, before ButtonLootFilter
            // is assigned.
            if (ButtonLootFilter == null)
                return;
            ButtonLootFilter.IsEnabled = RadioButtonPersonalizado?.IsChecked == true;
        }
    }
}
