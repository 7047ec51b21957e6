namespace Launcher.Share.ViewModels;

/// <summary>
/// One file of the game server's update list.
/// </summary>
public class FilesViewModel
{
    /// <summary>
    /// Path under the game folder.
    /// </summary>
    public string Arquivo { get; set; }
    public string URL { get; set; }
    /// <summary>
    /// MD5 as CalculateMD5 writes it; compared only when Size is 0.
    /// </summary>
    public string Checksum { get; set; }
    public long Size { get; set; }
    public bool OnlyInInstall { get; set; }
    public bool IgnoreUpdateFile { get; set; }
}
