namespace Launcher.Share.ViewModels;

/// <summary>
/// A version of the game server's beta list and the code that unlocks it.
/// </summary>
public class BetaViewModel
{
    public string Versao { get; set; }
    public string Code { get; set; }
}
