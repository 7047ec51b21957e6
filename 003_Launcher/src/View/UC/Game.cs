using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.Helper;
using Launcher.Share.ViewModels;

namespace Launcher.View.UC
{
    /// <summary>
    /// Interaction logic for Game.xaml
    /// </summary>
    public partial class Game : UserControl
    {
        GameViewModel gameViewModel;

        public Game()
        {
            InitializeComponent();
        }

        private void GameContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            gameViewModel = (GameViewModel)this.DataContext;

            // This runs on every DataContext change and expects a GameViewModel. The load is
            // started without being awaited.
            gameViewModel.LoadData().ConfigureAwait(false);
        }

        private async void BtnDeletarClick(object sender, RoutedEventArgs e)
        {
            try
            {
                await gameViewModel.gamesService.DeletarJogo(gameViewModel.game);
                await gameViewModel.LoadData();
            }
            catch (System.Exception ex)
            {
                gameViewModel.log.Error(ex);
            }
        }
    }
}
