/*
 * Checks that SettingsService gives defaults on a fresh folder: no launcher games, and a Diablo II
 * folder equal to PathConstants.GetDirectoryGame. Values saved with SetSettings are then read back
 * through a new SettingsService instance, which shows they were persisted and not just held in
 * memory.
 */
using Launcher.Core.Services;
using Launcher.Share;
using Launcher.Share.ViewModels;
using Xunit;

namespace Launcher.Tests
{
    public class SettingsServiceTests : Ambiente
    {
        [Fact]
        public void PadroesEDepoisOQueFoiSalvo()
        {
            var launcher = (LauncherSettingsViewModel)settingsService.GetSettings(Games.Launcher);
            var d2 = (Diablo2SettingsViewModel)settingsService.GetSettings(Games.Diablo2);
            Assert.Empty(launcher.Games);
            Assert.Equal(PathConstants.GetDirectoryGame(Games.Diablo2), d2.Diretorio);

            launcher.Games.Add("Diablo II");
            launcher.ModoDebug = true;
            launcher.SettingsService = settingsService;
            settingsService.SetSettings(Games.Launcher, launcher);
            d2.ModoMaphack = ModoMaphack.Personalizado;
            d2.LootFilter = "filtro";
            settingsService.SetSettings(Games.Diablo2, d2);

            // A second instance cannot share in-memory state with the first, so these reads come
            // from what was saved.
            var depois = new SettingsService();
            launcher = (LauncherSettingsViewModel)depois.GetSettings(Games.Launcher);
            d2 = (Diablo2SettingsViewModel)depois.GetSettings(Games.Diablo2);
            Assert.Equal(new[] { "Diablo II" }, launcher.Games);
            Assert.True(launcher.ModoDebug);
            Assert.Equal((ModoMaphack.Personalizado, "filtro"), (d2.ModoMaphack, d2.LootFilter));
        }
    }
}
