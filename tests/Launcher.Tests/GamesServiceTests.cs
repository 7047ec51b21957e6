/*
 * Exercises GamesService and GameViewModel against JSON lists served under "Diablo2/". update.json
 * has a base file and two patches, beta.json marks version 2.0 as beta with code "abc", and
 * noticias.json holds one news item. The tests cover downloading a patch and saving its version
 * and the beta-code prompt. They also cover the fallback to cached lists once the server is
 * stopped, the fallback to local patch folders once the caches are gone, and the view model's
 * loading. The game status, the gateway registry values and deleting the game are covered too,
 * using the scripted answers of JanelaTeste.
 */
using Launcher.Core.Resources;
using Launcher.Share;
using Launcher.Share.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Wpf.Ui.Controls;
using Xunit;

namespace Launcher.Tests
{
    public class GamesServiceTests : Ambiente
    {
        private void ServirListas()
        {
            // "Padrao" 1.0 brings patch.txt; "Teste" 2.0 has no files of its own but matches the
            // beta entry.
            var lista = new FilesUpdateViewModel
            {
                Arquivos = new[] { Servir("base.txt", "base") },
                Patchs = new[]
                {
                    new PatchViewModel { Nome = "Padrao", Versao = "1.0", Arquivos = new[] { Servir("patch.txt", "patch") } },
                    new PatchViewModel { Nome = "Teste", Versao = "2.0", Arquivos = new FilesViewModel[0] }
                }
            };
            servidor.Arquivos["Diablo2/update.json"] = JsonConvert.SerializeObject(lista);
            servidor.Arquivos["Diablo2/beta.json"] = JsonConvert.SerializeObject(new[] { new BetaViewModel { Versao = "2.0", Code = "abc" } });
            servidor.Arquivos["Diablo2/noticias.json"] = JsonConvert.SerializeObject(new[] { new GamesNoticias { Titulo = "Novidade" } });
        }

        private Diablo2SettingsViewModel Settings => (Diablo2SettingsViewModel)settingsService.GetSettings(Games.Diablo2);

        [Fact]
        public async Task ChecarUpdateBaixaOPatchEGuardaVersao()
        {
            ServirListas();

            // Arguments are game, patch name, progress holder, whether to download, and the code
            // dialog page.
            Assert.True(await gamesService.ChecarUpdate(Games.Diablo2, "Padrao", new GamesUpdate(), true, new CodigoDigitado()));

            Assert.Equal(new[] { "base", "patch" }, new[] { Ler("base.txt"), Ler("patch.txt") });
            // A successful update stores both the version and the patch name in the game settings.
            Assert.Equal(("1.0", "Padrao"), (Settings.Versao, Settings.Patch));
            // A non-beta version shows no dialog.
            Assert.Empty(janela.Dialogos);
        }

        [Fact]
        public async Task VersaoBetaPedeCodigoAteAceitar()
        {
            ServirListas();

            // JanelaTeste answers None both times, so the wrong code is never replaced. The test
            // expects two prompts, no download (base.txt absent), version 2.0 already saved and no
            // code stored.
            Assert.False(await gamesService.ChecarUpdate(Games.Diablo2, "Teste", new GamesUpdate(), true, new CodigoDigitado { DataContext = "errado" }));
            Assert.Equal(new[] { Language.codigo_avaliacao, Language.codigo_avaliacao }, janela.Dialogos);
            Assert.Null(Ler("base.txt"));
            Assert.Equal(("2.0", null), (Settings.Versao, Settings.CodigoBeta));

            Assert.True(await gamesService.ChecarUpdate(Games.Diablo2, "Teste", new GamesUpdate(), true, new CodigoDigitado { DataContext = "abc" }));
            // The accepted code is saved, and the later check at 538 asks for nothing.
            Assert.Equal("abc", Settings.CodigoBeta);
            Assert.Equal("base", Ler("base.txt"));

            janela.Dialogos.Clear();
            Assert.True(await gamesService.ChecarUpdate(Games.Diablo2, "Teste", new GamesUpdate(), false, new CodigoDigitado()));
            Assert.Empty(janela.Dialogos);
        }

        [Fact]
        public async Task SemServidorChecarUpdateUsaOsCaches()
        {
            ServirListas();
            Assert.True(await gamesService.ChecarUpdate(Games.Diablo2, "Padrao", new GamesUpdate(), true, new CodigoDigitado()));

            // Stopping the server forces the following calls onto the lists cached by the first
            // download.
            servidor.Dispose();
            Assert.True(await gamesService.ChecarUpdate(Games.Diablo2, "Padrao", new GamesUpdate(), false, new CodigoDigitado()));
            // The beta list is cached too, so a wrong code still prompts twice and fails offline.
            Assert.False(await gamesService.ChecarUpdate(Games.Diablo2, "Teste", new GamesUpdate(), false, new CodigoDigitado { DataContext = "errado" }));
            Assert.Equal(new[] { Language.codigo_avaliacao, Language.codigo_avaliacao }, janela.Dialogos);
        }

        [Fact]
        public async Task NoticiasEPatchsVemDoCacheSemServidor()
        {
            ServirListas();
            Assert.Equal("Novidade", (await gamesService.GetNoticias(Games.Diablo2)).Single().Titulo);
            // Patches come back as (name, version) pairs.
            Assert.Equal(new[] { ("Padrao", "1.0"), ("Teste", "2.0") }, await gamesService.GetPatchs(Games.Diablo2));

            servidor.Dispose();
            Assert.Equal("Novidade", (await gamesService.GetNoticias(Games.Diablo2)).Single().Titulo);
            Assert.Equal(2, (await gamesService.GetPatchs(Games.Diablo2)).Length);

            // With the caches gone, news comes back empty rather than failing, and patches come
            // from game-folder subfolders patch/name/version.
            Directory.Delete(PathConstants.DirectoryUpdate, true);
            Directory.Delete(PathConstants.DirectoryNews, true);
            Directory.CreateDirectory(pastaJogo + Path.Combine("patch", "Local", "3.0"));
            // "Vazio" has no version subfolder, so it is left out of the list.
            Directory.CreateDirectory(pastaJogo + Path.Combine("patch", "Vazio"));
            Assert.Empty(await gamesService.GetNoticias(Games.Diablo2));
            Assert.Equal(new[] { ("Local", "3.0") }, await gamesService.GetPatchs(Games.Diablo2));
        }

        [Fact]
        public async Task GameViewModelCarregaAPaginaDoJogo()
        {
            ServirListas();
            var settings = Settings;
            settings.Patch = "Teste";
            settingsService.SetSettings(Games.Diablo2, settings);
            var vm = new GameViewModel(Games.Diablo2, gamesService, settingsService, janela, log);

            await vm.LoadData();

            // The game folder was never created, so the status is Baixar (download).
            Assert.Equal(Status.Baixar, vm.Status);
            Assert.Equal(("Teste", "2.0"), vm.Patch);
            Assert.Equal(2, vm.Patchs.Length);
            Assert.Equal("Novidade", vm.Noticias.Single().Titulo);
            Assert.Equal(5, vm.Links.Count());
            Assert.Equal(Language.descricao_diablo2, vm.Descricao);

            // A saved patch name that is not in the list is expected to yield Padrao 1.0.
            settings.Patch = "Antigo";
            settingsService.SetSettings(Games.Diablo2, settings);
            await vm.LoadData();
            Assert.Equal(("Padrao", "1.0"), vm.Patch);
        }

        [Fact]
        public void StatusSegueAPastaDoJogo()
        {
            // Status depends only on whether the game folder exists: Baixar without it, Jogar with
            // it.
            Assert.Equal(Status.Baixar, gamesService.GetStatus(Games.Diablo2));
            Directory.CreateDirectory(pastaJogo);
            Assert.Equal(Status.Jogar, gamesService.GetStatus(Games.Diablo2));
        }

        [Fact]
        public void RegistrarGatewayGravaOGatewayETiraOsOverrides()
        {
            Directory.CreateDirectory(pastaJogo);
            // The bytes of gateway.bin are expected verbatim in both Battle.net gateway values.
            File.WriteAllBytes(pastaJogo + "gateway.bin", new byte[] { 1, 2, 3 });
            using (var d2 = Registry.CurrentUser.CreateSubKey(@"Software\Blizzard Entertainment\Diablo II"))
                d2.SetValue("BNETIP", "10.0.0.1");
            using (var config = Registry.CurrentUser.CreateSubKey(@"Software\Battle.net\Configuration"))
                config.SetValue("Override Battle.net gateways", "x");

            gamesService.RegistrarGateway(Games.Diablo2);

            using var chave = Registry.CurrentUser.OpenSubKey(@"Software\Battle.net\Configuration");
            Assert.Equal(new byte[] { 1, 2, 3 }, chave.GetValue("Battle.net Gateways"));
            Assert.Equal(new byte[] { 1, 2, 3 }, chave.GetValue("Diablo II Battle.net Gateways"));
            Assert.Null(chave.GetValue("Override Battle.net gateways"));
            using var d2Chave = Registry.CurrentUser.OpenSubKey(@"Software\Blizzard Entertainment\Diablo II");
            Assert.Null(d2Chave.GetValue("BNETIP"));
        }

        [Fact]
        public async Task DeletarJogoPerguntaEEsvaziaAPasta()
        {
            Directory.CreateDirectory(pastaJogo + "Data");
            File.WriteAllText(pastaJogo + Path.Combine("Data", "a.mpq"), "a");

            // No queued answer means None, so nothing is deleted and the window is never blocked.
            Assert.False(await gamesService.DeletarJogo(Games.Diablo2));
            Assert.Equal("a", Ler(Path.Combine("Data", "a.mpq")));
            Assert.Equal(0, janela.Bloqueios);

            janela.Respostas.Enqueue(ContentDialogResult.Secondary);
            Assert.True(await gamesService.DeletarJogo(Games.Diablo2));
            // The folder is emptied but kept; GetFileSystemEntries would fail if it were gone.
            Assert.Empty(Directory.GetFileSystemEntries(pastaJogo));
            // Two block toggles bracket the deletion. Each DeletarJogo call showed one
            // deletar_jogo dialog.
            Assert.Equal(2, janela.Bloqueios);
            Assert.Equal(new[] { Language.deletar_jogo, Language.deletar_jogo }, janela.Dialogos);
        }
    }
}
