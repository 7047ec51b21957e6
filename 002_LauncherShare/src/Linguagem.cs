namespace Launcher.Share;

/// <summary>
/// None comes first, so it is the default when Idioma does not parse.
/// </summary>
public enum Linguagem
{
    None,
    EN,
    PT
}
