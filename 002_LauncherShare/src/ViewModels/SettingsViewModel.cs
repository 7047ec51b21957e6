namespace Launcher.Share.ViewModels;

/// <summary>
/// What every game's settings hold; GetSettings returns the game's own type.
/// </summary>
public class SettingsViewModel
{
    /// <summary>
    /// The game folder, ending with a separator.
    /// </summary>
    public string Diretorio { get; set; }
}
