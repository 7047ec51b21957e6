// Stand-in for the WPF-UI control library (not served here): a dialog shown inside a presenter
// of the window, which completes with the button pressed.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Wpf.Ui.Controls
{
    public class ContentDialog : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(object), typeof(ContentDialog));

        public static readonly DependencyProperty CloseButtonTextProperty =
            DependencyProperty.Register(nameof(CloseButtonText), typeof(string), typeof(ContentDialog));

        private readonly ContentPresenter presenter;

        public ContentDialog(ContentPresenter presenter)
        {
            this.presenter = presenter;
        }

        public object Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string CloseButtonText { get => (string)GetValue(CloseButtonTextProperty); set => SetValue(CloseButtonTextProperty, value); }
        public bool IsSecondaryButtonEnabled { get; set; }
        public string SecondaryButtonText { get; set; }
        /// <summary>
        /// Stored but never applied in this stub, whereas WPF-UI styles the secondary button with
        /// it.
        /// </summary>
        public ControlAppearance SecondaryButtonAppearance { get; set; }

        /// <summary>
        /// Shows title, content and buttons over the window until a button is pressed.
        /// </summary>
        public Task<ContentDialogResult> ShowAsync()
        {
            var resultado = new TaskCompletionSource<ContentDialogResult>();
            var botoes = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var corpo = new StackPanel { Margin = new Thickness(24) };
            corpo.Children.Add(new TextBlock { Text = Title?.ToString(), FontSize = 20, Margin = new Thickness(0, 0, 0, 12) });
            corpo.Children.Add(new ContentPresenter { Content = Content });
            corpo.Children.Add(botoes);

            void Botao(string texto, ContentDialogResult valor)
            {
                var botao = new Button { Content = texto, Margin = new Thickness(8, 12, 0, 0), MinWidth = 80 };
                botao.Click += (s, e) =>
                {
                    presenter.Content = null;
                    resultado.TrySetResult(valor);
                };
                botoes.Children.Add(botao);
            }

            // Only the secondary and close buttons are built, so this stub never returns Primary,
            // unlike WPF-UI, which also offers a primary button.
            if (IsSecondaryButtonEnabled)
            {
                Botao(SecondaryButtonText, ContentDialogResult.Secondary);
            }
            Botao(CloseButtonText, ContentDialogResult.None);

            presenter.Content = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(160, 0, 0, 0)),
                Child = new Border { Background = SystemColors.WindowBrush, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Child = corpo }
            };
            return resultado.Task;
        }
    }
}
