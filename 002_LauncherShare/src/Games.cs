using System.ComponentModel;

namespace Launcher.Share;

/// <summary>
/// The description is the game's name as the menu Tag and the launcher's game list hold it.
/// </summary>
public enum Games
{
    Launcher,
    [Description("Diablo II")]
    Diablo2
}
