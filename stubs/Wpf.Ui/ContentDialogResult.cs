// Stand-in for the WPF-UI control library (not served here): the dialog results.
namespace Wpf.Ui.Controls
{
    public enum ContentDialogResult
    {
        None,
        Primary,
        Secondary
    }
}
