/*
 * Holds what a game's page shows and the services its buttons call, and LoadData fills it. Every
 * setter goes through ViewModelBase.Set, so the page is notified on each assignment, even of an
 * equal value. LoadData takes status, description and links at once, then awaits the news and the
 * patch list in turn, and last picks Patch from the game's saved settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Launcher.Share.Interfaces;
using log4net;

namespace Launcher.Share.ViewModels;

/// <summary>
/// What a game's page shows, and the services its buttons use.
/// </summary>
public class GameViewModel : ViewModelBase
{
    public readonly Games game;
    public readonly IGamesService gamesService;
    public readonly ISettingsService settingsService;
    public readonly IMainWindow mainWindow;
    public readonly ILog log;

    private Status status;
    private bool isCorrupted;
    private (string Nome, string Versao) patch;
    private (string Nome, string Versao)[] patchs;
    private string descricao;
    private IEnumerable<GamesNoticias> noticias;
    private IEnumerable<GamesLinks> links;

    public GameViewModel(Games game, IGamesService gamesService, ISettingsService settingsService, IMainWindow mainWindow, ILog log)
    {
        this.game = game;
        this.gamesService = gamesService;
        this.settingsService = settingsService;
        this.mainWindow = mainWindow;
        this.log = log;
    }

    /// <summary>
    /// Created once and never replaced, so the page binds to its own change notices instead of to
    /// this property.
    /// </summary>
    public GamesUpdate Update { get; } = new();
    public Status Status { get => status; set => Set(ref status, value); }
    public bool IsCorrupted { get => isCorrupted; set => Set(ref isCorrupted, value); }
    public (string Nome, string Versao) Patch { get => patch; set => Set(ref patch, value); }
    public (string Nome, string Versao)[] Patchs { get => patchs; set => Set(ref patchs, value); }
    public string Descricao { get => descricao; set => Set(ref descricao, value); }
    public IEnumerable<GamesNoticias> Noticias { get => noticias; set => Set(ref noticias, value); }
    public IEnumerable<GamesLinks> Links { get => links; set => Set(ref links, value); }

    public void ToogleBlock() => mainWindow.ToogleBlock();

    /// <summary>
    /// Fills the page: the saved patch is chosen when it is listed, else the first.
    /// </summary>
    public async Task LoadData()
    {
        Status = gamesService.GetStatus(game);
        Descricao = gamesService.GetDescricao(game);
        Links = gamesService.GetLinks(game);
        Noticias = await gamesService.GetNoticias(game);
        Patchs = await gamesService.GetPatchs(game);

        // The cast gives null when the game's settings are not Diablo2SettingsViewModel, so salvo
        // is null and only a patch with a null Nome can match.
        var salvo = (settingsService.GetSettings(game) as Diablo2SettingsViewModel)?.Patch;
        // Patchs must not be null here. For [("Base","1.0"),("LoD","1.1")], a saved "LoD" picks
        // ("LoD","1.1"), and an unlisted name picks ("Base","1.0"). An empty list gives the
        // default tuple (null, null).
        Patch = Patchs.Any(x => x.Nome == salvo) ? Patchs.First(x => x.Nome == salvo) : Patchs.FirstOrDefault();
    }
}
