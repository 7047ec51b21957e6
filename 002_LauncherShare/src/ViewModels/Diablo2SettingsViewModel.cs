namespace Launcher.Share.ViewModels;

public class Diablo2SettingsViewModel : SettingsViewModel
{
    /// <summary>
    /// A Linguagem name.
    /// </summary>
    public string Idioma { get; set; }
    public ModoMaphack ModoMaphack { get; set; }
    public bool MelhoresGraficos { get; set; }
    public string Versao { get; set; }
    public string Patch { get; set; }
    public string CodigoBeta { get; set; }
    /// <summary>
    /// The maphack's filter text for ModoMaphack.Personalizado, edited in LootFilterEditor.
    /// </summary>
    public string LootFilter { get; set; }
}
