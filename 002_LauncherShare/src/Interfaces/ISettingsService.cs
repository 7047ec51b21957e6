/*
 * Declares reading and writing per-game settings, where SetSettings accepts any model type, plus
 * operations that each take a Diablo2SettingsViewModel.
 */
using Launcher.Share.ViewModels;

namespace Launcher.Share.Interfaces;
public interface ISettingsService
{
    SettingsViewModel GetSettings(Games game);
    void SetSettings<T>(Games game, T model);
    void Configure(Diablo2SettingsViewModel settings);
    void Maphack(Diablo2SettingsViewModel settings);
    void AjusteAudio(Diablo2SettingsViewModel settings);
    void Linguagem(Diablo2SettingsViewModel settings);
    void CompatibilidadeXP(Diablo2SettingsViewModel settings);
}
