/*
 * Checks that SettingsService.Configure applies the Diablo II settings. It copies the chosen
 * maphack config and the chosen language's text table into the game folder, and it writes the
 * audio values and the Windows XP compatibility flag to the current user's registry. With no game
 * folder, Configure creates nothing. Running it twice with the same settings leaves the files and
 * the registry unchanged.
 */
using Launcher.Share;
using Launcher.Share.ViewModels;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using Xunit;

namespace Launcher.Tests
{
    public class ConfigureTests : Ambiente
    {
        /// <summary>
        /// Snapshot of every file under the game folder (sorted path=content) plus the three
        /// registry values. Equal snapshots mean a call changed nothing. The keys must already
        /// exist, or GetValue is called on null.
        /// </summary>
        private string Estado()
        {
            using var audio = Registry.CurrentUser.OpenSubKey(@"Software\Blizzard Entertainment\Diablo II");
            using var xp = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers");
            var arquivos = Directory.GetFiles(pastaJogo, "*", SearchOption.AllDirectories).OrderBy(x => x).Select(x => x + "=" + File.ReadAllText(x));
            return string.Join("|", arquivos) + audio.GetValue("3D Sound") + audio.GetValue("EAX") + xp.GetValue(Path.GetFullPath(pastaJogo + "Game.exe"));
        }

        [Fact]
        public void ConfigureSegueModoEIdioma()
        {
            // Starts without earlier registry values; false avoids an error when the key is
            // absent.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Blizzard Entertainment\Diablo II", false);
            var settings = (Diablo2SettingsViewModel)settingsService.GetSettings(Games.Diablo2);
            settingsService.Configure(settings);
            Assert.False(Directory.Exists(pastaJogo));

            var texto = Path.Combine("Data", "texto.tbl");
            // Each source config holds its own name, so reading the copied file shows which mode
            // was applied.
            foreach (var nome in new[] { "Simples", "Avancado" })
            {
                Directory.CreateDirectory(pastaJogo + PathConstants.DirectoryMaphack);
                File.WriteAllText($"{pastaJogo}{PathConstants.DirectoryMaphack}{nome}.cfg", nome);
            }
            // Each language's Data/texto.tbl holds its language code, which identifies the copy in
            // the same way.
            foreach (var idioma in new[] { "EN", "PT" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(pastaJogo + PathConstants.DirectoryLinguagem + Path.Combine(idioma, texto)));
                File.WriteAllText(pastaJogo + PathConstants.DirectoryLinguagem + Path.Combine(idioma, texto), idioma);
            }

            settings.Idioma = "EN";
            settingsService.Configure(settings);
            // ModoMaphack is still at its default here, and the Simples config is expected.
            Assert.Equal(("Simples", "EN"), (Ler(PathConstants.FileNameMaphack), Ler(texto)));
            using (var audio = Registry.CurrentUser.OpenSubKey(@"Software\Blizzard Entertainment\Diablo II"))
                Assert.Equal((0, 0), ((int)audio.GetValue("3D Sound"), (int)audio.GetValue("EAX")));
            using (var xp = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers"))
                Assert.Equal("~ WINXPSP3", xp.GetValue(Path.GetFullPath(pastaJogo + "Game.exe")));

            settings.ModoMaphack = ModoMaphack.Avancado;
            settings.Idioma = "PT";
            settingsService.Configure(settings);
            Assert.Equal(("Avancado", "PT"), (Ler(PathConstants.FileNameMaphack), Ler(texto)));

            // Personalizado writes LootFilter itself as the maphack file. Idioma "None" leaves the
            // earlier PT table in place rather than copying or removing one.
            settings.ModoMaphack = ModoMaphack.Personalizado;
            settings.LootFilter = "filtro";
            settings.Idioma = "None";
            settingsService.Configure(settings);
            Assert.Equal(("filtro", "PT"), (Ler(PathConstants.FileNameMaphack), Ler(texto)));

            var antes = Estado();
            settingsService.Configure(settings);
            Assert.Equal(antes, Estado());
        }
    }
}
