using System.Collections.Generic;

namespace Launcher.Share.ViewModels;

/// <summary>
/// The game server's update list: the base files and the patches.
/// </summary>
public class FilesUpdateViewModel
{
    public IEnumerable<FilesViewModel> Arquivos { get; set; }
    public IEnumerable<PatchViewModel> Patchs { get; set; }
}

public class PatchViewModel
{
    public string Nome { get; set; }
    public string Versao { get; set; }
    public IEnumerable<FilesViewModel> Arquivos { get; set; }
}
