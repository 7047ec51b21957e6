using System.Windows;
using System.Windows.Controls;
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.ViewModels;

namespace Launcher.View.UC
{
    /// <summary>
    /// Interaction logic for Bloqueio.xaml
    /// </summary>
    public partial class Bloqueio : UserControl
    {

        public Bloqueio()
        {
            InitializeComponent();
        }

        private void TextBoxCodigoTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // The typed text replaces the DataContext on every change, so the entered code is
                // read back from DataContext as a string.
                this.DataContext = textBox.Text;
            }
        }
    }
}
