// Stand-in for the WPF-UI control library (not served here): the controls the launcher's XAML and
// code use, as plain WPF controls with no theming.
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]
[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Markup")]

namespace Wpf.Ui.Controls
{
    public enum ControlAppearance
    {
        Info
    }

    public class FluentWindow : Window
    {
    }

    public class Button : System.Windows.Controls.Button
    {
    }

    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    /// <summary>
    /// A button that opens NavigateUri, when it has one, on click.
    /// </summary>
    public class Hyperlink : Button
    {
        public static readonly DependencyProperty NavigateUriProperty =
            DependencyProperty.Register(nameof(NavigateUri), typeof(string), typeof(Hyperlink));

        public string NavigateUri
        {
            get => (string)GetValue(NavigateUriProperty);
            set => SetValue(NavigateUriProperty, value);
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (!string.IsNullOrEmpty(NavigateUri))
            {
                Process.Start(new ProcessStartInfo(NavigateUri) { UseShellExecute = true });
            }
        }
    }
}

namespace Wpf.Ui.Markup
{
    /// <summary>
    /// The theme's resources; this stand-in has none, so every theme looks like plain WPF.
    /// </summary>
    public class ThemesDictionary : ResourceDictionary
    {
        public string Theme { get; set; }
    }

    public class ControlsDictionary : ResourceDictionary
    {
    }
}
