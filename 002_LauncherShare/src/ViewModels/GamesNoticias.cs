/*
 * One news item of a game page: its title, text and link.
 */
namespace Launcher.Share.ViewModels;

public class GamesNoticias
{
    public string Titulo { get; set; }
    public string Descricao { get; set; }
    public string Link { get; set; }
}
