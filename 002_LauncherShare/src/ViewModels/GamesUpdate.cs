namespace Launcher.Share.ViewModels;

/// <summary>
/// The running download, as the game page shows it.
/// </summary>
public class GamesUpdate : ViewModelBase
{
    private bool isDownload;
    private int completo;
    private string download;
    private string file;

    public bool IsDownload { get => isDownload; set => Set(ref isDownload, value); }

    /// <summary>
    /// Percent of the current file.
    /// </summary>
    public int Completo { get => completo; set => Set(ref completo, value); }

    /// <summary>
    /// The speed text.
    /// </summary>
    public string Download { get => download; set => Set(ref download, value); }

    public string File { get => file; set => Set(ref file, value); }
}
