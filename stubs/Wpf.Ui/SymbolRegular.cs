// Stand-in for the WPF-UI control library (not served here): the symbols that the launcher's links use.
namespace Wpf.Ui.Controls
{
    public enum SymbolRegular
    {
        Home24,
        PersonAdd24,
        Storefront24,
        Group24,
        Document24
    }
}
