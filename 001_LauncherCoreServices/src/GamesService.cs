/*
 * Backs the launcher's game pages. It fetches per-game update, beta and news JSON through a local
 * cache, supplies links, descriptions and install status, and handles removal and registry setup.
 * ChecarUpdate drives the update path: it loads the cached update list, merges the chosen patch's
 * files with the shared files, records the patch version in the game's settings, runs the
 * beta-code gate and only then hands the file list to the download service. DownloadCache serves
 * the update, beta and news reads, so each can work from the last good copy. The main window is
 * blocked while a delete runs.
 */
using Launcher.Core.Resources;
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Wpf.Ui.Controls;

namespace Launcher.Core.Services
{
    public class GamesService : IGamesService
    {
        private readonly IDownloadService downloadService;
        private readonly IMainWindow mainWindow;
        private readonly ISettingsService settingsService;
        private readonly ILog log;

        /// <summary>
        /// One client per service instance, reused for every cached download.
        /// </summary>
        private HttpClient httpClient = new HttpClient();

        public GamesService(IMainWindow mainWindow, IDownloadService downloadService, ISettingsService settingsService,ILog log)
        {
            this.downloadService = downloadService;
            this.mainWindow = mainWindow;
            this.settingsService = settingsService;
            this.log = log;
        }

        /// <summary>
        /// Returns true without any check when no update list was ever cached, and false when the
        /// beta gate blocks the patch's version. Otherwise it returns whatever the download service
        /// reports for the merged file list. ucBlock is the dialog content used to ask for a beta
        /// code.
        /// </summary>
        public async Task<bool> ChecarUpdate(Share.Games game, string patchName, GamesUpdate games, bool download, dynamic ucBlock, bool install = false, bool recovery = false)
        {
            var updateFile = await DownloadUpdateFile(game);

            if (updateFile is null)
            {
                return true;
            }

            // First throws when no patch in the list is named patchName.
            var patch = updateFile.Patchs.First(x => x.Nome == patchName);

            List<FilesViewModel> files = patch.Arquivos.ToList();
            // The patch's files come first, then the files shared by all patches.
            files.AddRange(updateFile.Arquivos);

            if (patch.Arquivos.Any())
            {
                // Entries are keyed by the text after the last backslash, and each group keeps
                // only the entry with the longest URL. For example, data\a.mpq from the patch and
                // a.mpq from the shared list both key to a.mpq, so only one is downloaded. When
                // the patch has no files, the shared files pass unchanged.
                files = files.GroupBy(x => x.Arquivo.Split('\\').Last())
                    .Select(x => x.OrderByDescending(s => s.URL.Length).First()).ToList();
            }

            dynamic settings = settingsService.GetSettings(game);

            // Version and patch are set before the beta check so the check reads the new version.
            // They are saved even when the gate then blocks.
            settings.Versao = patch.Versao;
            settings.Patch = patch.Nome;

            var resultadoBeta = await BloquearVersaoBeta(game, settings.Versao, settings.CodigoBeta, ucBlock);
            // The returned code is either the accepted one or the unchanged stored one, so a code
            // entered once is persisted and not asked for again.
            settings.CodigoBeta = resultadoBeta.Item1;

            settingsService.SetSettings(game, settings);

            if (resultadoBeta.Item2)
            {
                return false;
            }

            return await downloadService.ChecarUpdate(files, game, games, download, install, recovery);
        }

        private async Task<FilesUpdateViewModel> DownloadUpdateFile(Share.Games game)
        {
            var data = await DownloadCache(LinkConstants.FileNameUpdate(game), PathConstants.DirectoryUpdate, game.ToString());
            // Deserialized only when a cached copy exists; otherwise null goes back to callers,
            // which treat it as having no update list.
            return data is null ? null : JsonConvert.DeserializeObject<FilesUpdateViewModel>(data);
        }

        /// <summary>
        /// Downloads url into the cache file and returns the cached text, or null when nothing has
        /// ever been cached. An empty or failed download never overwrites the cache, so the
        /// previous copy stays usable offline.
        /// </summary>
        private async Task<string> DownloadCache(string url, string directory, string fileName)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Plain concatenation, so directory must already end with a path separator.
            var path = directory + fileName;
            var data = "";
            try
            {
                data = await httpClient.GetStringAsync(url);
            }
            catch
            {
                //ignored
            }

            if (!string.IsNullOrEmpty(data))
            {
                File.WriteAllText(path, data);
            }

            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public async Task<IEnumerable<GamesNoticias>> GetNoticias(Share.Games game)
        {
            log.Debug($"Obtendo notícias do jogo {game}");

            // The news cache file name comes from a format string filled in with the game.
            var fileName = string.Format(PathConstants.FileNameNews, game);
            var data = await DownloadCache(LinkConstants.FileNameNoticias(game), PathConstants.DirectoryNews, fileName);

            // When no news was ever cached, the result is an empty sequence rather than null.
            return data is null ? Enumerable.Empty<GamesNoticias>() : JsonConvert.DeserializeObject<IEnumerable<GamesNoticias>>(data);
        }

        public IEnumerable<GamesLinks> GetLinks(Share.Games game)
        {
            log.Debug($"Obtendo links do jogo {game}");

            // Only Diablo2 has links; every other game gets an empty sequence.
            if (game == Share.Games.Diablo2)
            {
                return new GamesLinks[]
                {
                    new GamesLinks(Language.site, "https://portal.example", Wpf.Ui.Controls.SymbolRegular.Home24),
                    new GamesLinks(Language.registrar_conta, "https://portal.example/register", Wpf.Ui.Controls.SymbolRegular.PersonAdd24),
                    new GamesLinks(Language.item_shop, "https://portal.example/item-shop", Wpf.Ui.Controls.SymbolRegular.Storefront24),
                    new GamesLinks(Language.foruns, "https://portal.example/boards", Wpf.Ui.Controls.SymbolRegular.Group24),
                    new GamesLinks(Language.notas_patch, "https://portal.example/updatenote", Wpf.Ui.Controls.SymbolRegular.Document24),
                };
            }
            return Enumerable.Empty<GamesLinks>();
        }

        public string GetDescricao(Share.Games game)
        {
            log.Debug($"Obtendo a descrição do jogo {game}");

            switch (game)
            {
                case Share.Games.Diablo2:
                    return Language.descricao_diablo2;
                default:
                    return string.Empty;
            }
        }

        public Status GetStatus(Share.Games game)
        {
            log.Debug($"Verificando status do jogo {game}");

            // Status depends only on whether the game directory exists, not on what it contains.
            if (!Directory.Exists(PathConstants.GetDirectoryGame(game)))
            {
                return Status.Baixar;
            }

            return Status.Jogar;
        }

        public bool VerificarJogoAberto(Share.Games game)
        {
            log.Debug($"Verificando se o jogo {game} está aberto");

            // For games without a case, both names stay empty strings and are still passed to
            // Find.
            string processo = string.Empty, nomeProcesso = string.Empty;
            switch (game)
            {
                case Share.Games.Diablo2:
                    processo = "Game";
                    nomeProcesso = "Diablo II";
                    break;
                default:
                    break;
            }

            return Process.GetProcesses().Find(processo, nomeProcesso, false).Any();
        }

        public void RegistrarGateway(Share.Games game)
        {
            // Opened writable, and created when missing, so the gateway values can be written.
            var Battlenet_config = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Battle.net\\Configuration", true);

            if (Battlenet_config == null)
            {
                Battlenet_config = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Battle.net\\Configuration", true);
            }

            var gatewayPath = PathConstants.GetDirectoryGame(game) + "gateway.bin";

            // Without gateway.bin in the game directory nothing is written, but the removals below
            // still run. When the file exists, the same bytes go into both values.
            if (File.Exists(gatewayPath))
            {
                var gateway = File.ReadAllBytes(gatewayPath);
                Battlenet_config.SetValue("Battle.net Gateways", gateway, Microsoft.Win32.RegistryValueKind.Binary);
                Battlenet_config.SetValue("Diablo II Battle.net Gateways", gateway, Microsoft.Win32.RegistryValueKind.Binary);
            }
            // Disposed here because the loop below opens its own keys.
            Battlenet_config.Dispose();

            // Override and BNETIP values are removed from both the 32-bit view under HKLM and
            // HKCU. The HKLM entries need write access to that hive: without it they are logged
            // and left, and the other entries are still removed.
            var keysToDelete = new (Microsoft.Win32.RegistryKey rootKey, string subKey, string valueName)[]
            {
                (Microsoft.Win32.Registry.LocalMachine, "Software\\Wow6432Node\\Blizzard Entertainment\\Diablo II", "BNETIP"),
                (Microsoft.Win32.Registry.CurrentUser, "Software\\Blizzard Entertainment\\Diablo II", "BNETIP"),
                (Microsoft.Win32.Registry.LocalMachine, "Software\\Wow6432Node\\Battle.net\\Configuration", "Override Battle.net gateways"),
                (Microsoft.Win32.Registry.CurrentUser, "Software\\Battle.net\\Configuration", "Override Battle.net gateways")
            };

            foreach (var (rootKey, subKey, valueName) in keysToDelete)
            {
                try
                {
                    DeleteRegistryValueIfExists(rootKey, subKey, valueName);
                }
                catch (System.Security.SecurityException ex)
                {
                    // Only SecurityException is caught; any other exception from a delete ends the
                    // loop.
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Opens the key writable. A missing key or a missing value leaves the registry unchanged.
        /// </summary>
        private static void DeleteRegistryValueIfExists(Microsoft.Win32.RegistryKey rootKey, string subKey, string valueName)
        {
            using var regKey = rootKey.OpenSubKey(subKey, true);
            if (regKey != null)
            {
                if (regKey.GetValue(valueName) != null)
                {
                    regKey.DeleteValue(valueName);
                }
            }
        }

        /// <summary>
        /// Returns the code to store and whether the version is blocked. Versions absent from the
        /// beta list are never blocked and keep their code. Example: version 2.0 is listed with
        /// code K and the stored code is old, so the ucBlock dialog opens. If the control's
        /// DataContext then holds K, the result is (K, false). Otherwise a second notice dialog
        /// follows and the result is (old, true).
        /// </summary>
        private async Task<(string CodigoBeta, bool BetaBloqueado)> BloquearVersaoBeta(Share.Games game, string versao, string codigoBeta, dynamic ucBlock)
        {
            var betaBloqueado = false;

            var urlBeta = LinkConstants.FileNameBeta(game);
            // Cached like the update list; with nothing ever cached, an unreachable beta list
            // makes ChecarUpdate throw.
            var data = await DownloadCache(urlBeta, PathConstants.DirectoryUpdate, $"{game}.beta");

            var list = JsonConvert.DeserializeObject<List<BetaViewModel>>(data);

            if (list.Any(x => x.Versao == versao))
            {
                var beta = list.FirstOrDefault(x => x.Versao == versao);
                // A stored code that matches the listed one skips the dialog entirely.
                if (codigoBeta != beta.Code)
                {
                    await mainWindow.ShowDialogAsync(Language.codigo_avaliacao, ucBlock, Language.voltar, Language.ativar);
                    // The dialog result is ignored; only what the control's DataContext holds
                    // afterwards decides.
                    betaBloqueado = ucBlock.DataContext != beta.Code;
                }

                if (betaBloqueado)
                {
                    await mainWindow.ShowDialogAsync(Language.codigo_avaliacao, Language.codigo_avaliacao_texto, Language.voltar);
                }
                else
                {
                    codigoBeta = beta.Code;
                }
            }
            log.Debug($"Verificando versão beta {(codigoBeta, betaBloqueado)}");
            return (codigoBeta, betaBloqueado);
        }

        public async Task<bool> DeletarJogo(Share.Games game)
        {
            log.Debug($"Deletando jogo {game}");

            // A running game is not deleted: the user is told and false is returned.
            if (VerificarJogoAberto(game))
            {
                await mainWindow.ShowDialogAsync(Language.deletar_jogo, Language.deletar_jogo_erro, Language.voltar);
                return false;
            }

            var settings = settingsService.GetSettings(game);

            // When the settings directory does not exist, nothing is shown or deleted and true is
            // returned.
            if (Directory.Exists(settings.Diretorio))
            {
                var message = string.Format(Language.deletar_jogo_mensagem, game.GetEnumDescription());
                var resultDialog = await mainWindow.ShowDialogAsync(Language.deletar_jogo, message, Language.voltar, Language.remover);

                // Any result other than Secondary returns false without deleting anything.
                if (resultDialog != ContentDialogResult.Secondary)
                {
                    return false;
                }

                // The window is blocked during the delete and unblocked after it, also when an
                // exception outside the per-item catches ends the delete.
                mainWindow.ToogleBlock();

                // Runs on a pool thread, so the UI keeps rendering while the window is blocked.
                var exclusao = Task.Run(() =>
                {
                    var di = new DirectoryInfo(settings.Diretorio);

                    // Files go first so each directory is empty by the time it is deleted. A file
                    // that fails is logged and skipped.
                    foreach (var file in di.GetFiles("*", SearchOption.AllDirectories))
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    }

                    // Deleting the longest paths first removes a\b before a, since the
                    // non-recursive Delete fails on a non-empty folder. The root folder is not in
                    // this list and is kept.
                    foreach (var pasta in di.GetDirectories("*", SearchOption.AllDirectories).OrderByDescending(x => x.FullName.Length))
                    {
                        try
                        {
                            pasta.Delete();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    }
                });

                try
                {
                    await exclusao;
                }
                finally
                {
                    mainWindow.ToogleBlock();
                }
            }

            // Also true when some items could not be deleted; those failures are only logged.
            return true;
        }
        public async Task<(string Nome, string Versao)[]> GetPatchs(Share.Games game)
        {
            FilesUpdateViewModel updateFile = await DownloadUpdateFile(game);

            // Falls back to scanning the installed patch folders when no update list was ever
            // cached or the list has no patches.
            if (updateFile?.Patchs is null)
                return GetPatchsLocal(game);

            return updateFile
                .Patchs
                .Select(x => (x.Nome, x.Versao))
                .ToArray();
        }

        /// <summary>
        /// Reads the patch folder under Diretorio. Each top-level folder is a patch name, and its
        /// most recently created subfolder is the version. For example, patch\X with subfolders 1.0
        /// and 1.1, where 1.1 was created later, yields (X, 1.1). Folders with no subfolder are
        /// left out, and a missing patch folder gives an empty array.
        /// </summary>
        private (string Nome, string Versao)[] GetPatchsLocal(Share.Games game)
        {
            List<(string Nome, string Versao)> dirs = new List<(string Nome, string Versao)>();
            var settings = settingsService.GetSettings(game);
            var diretorio = Path.Combine(settings.Diretorio, "patch");

            if (Directory.Exists(diretorio))
            {
                var dir_info = new DirectoryInfo(diretorio);
                foreach (var item in dir_info.GetDirectories("*", SearchOption.TopDirectoryOnly))
                {
                    var nome = item.Name;
                    var versao = item.GetDirectories("*", SearchOption.TopDirectoryOnly)
                        .OrderByDescending(x => x.CreationTime)
                        .FirstOrDefault()?.Name;

                    if (versao != null)
                        dirs.Add((nome, versao));
                }
            }

            return dirs.ToArray();
        }
    }
}
