/*
 * An unchangeable link on a game page: its name, its address and its Wpf.Ui symbol icon.
 */
using Wpf.Ui.Controls;

namespace Launcher.Share.ViewModels;

public class GamesLinks
{
    public GamesLinks(string nome, string url, SymbolRegular icone)
    {
        Nome = nome;
        Url = url;
        Icone = icone;
    }

    public string Nome { get; }
    public string Url { get; }
    public SymbolRegular Icone { get; }
}
