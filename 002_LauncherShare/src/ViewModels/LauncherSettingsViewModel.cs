using System.Collections.Generic;
using Launcher.Share.Interfaces;
using Newtonsoft.Json;

namespace Launcher.Share.ViewModels;

public class LauncherSettingsViewModel : SettingsViewModel
{
    public bool ModoDebug { get; set; }
    public string Idioma { get; set; }
    /// <summary>
    /// The descriptions of the games added to the launcher.
    /// </summary>
    public List<string> Games { get; set; } = new();
    /// <summary>
    /// The last game opened.
    /// </summary>
    public string Game { get; set; }
    public string Versao { get; set; }

    [JsonIgnore]
    public ISettingsService SettingsService { get; set; }
}
