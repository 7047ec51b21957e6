using Launcher.Share;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Launcher.Core.Services
{
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// Each game's settings live in one JSON file under DirectoryBase. Values missing from the
        /// file keep their defaults.
        /// </summary>
        public SettingsViewModel GetSettings(Games game)
        {
            SettingsViewModel settings = game switch
            {
                Games.Launcher => new LauncherSettingsViewModel(),
                _ => new Diablo2SettingsViewModel { Diretorio = PathConstants.GetDirectoryGame(game) }
            };

            var arquivo = GetArquivo(game);
            if (File.Exists(arquivo))
            {
                JsonConvert.PopulateObject(File.ReadAllText(arquivo), settings);
            }
            return settings;
        }

        public void SetSettings<T>(Games game, T model)
        {
            File.WriteAllText(GetArquivo(game), JsonConvert.SerializeObject(model, Formatting.Indented));
        }

        private static string GetArquivo(Games game) => $"{PathConstants.DirectoryBase}{Path.DirectorySeparatorChar}{game}.json";

        public void Configure(Diablo2SettingsViewModel settings)
        {
            Maphack(settings);
            AjusteAudio(settings);
            Linguagem(settings);
            CompatibilidadeXP(settings);
        }

        /// <summary>
        /// Simples and Avancado copy their preset over the config file, Personalizado writes the
        /// loot filter. Nothing is written while the game folder is not installed.
        /// </summary>
        public void Maphack(Diablo2SettingsViewModel settings)
        {
            if (!Directory.Exists(settings.Diretorio))
            {
                return;
            }

            var arquivo = settings.Diretorio + PathConstants.FileNameMaphack;
            if (settings.ModoMaphack == ModoMaphack.Personalizado)
            {
                File.WriteAllText(arquivo, settings.LootFilter ?? string.Empty);
                return;
            }

            var preset = $"{settings.Diretorio}{PathConstants.DirectoryMaphack}{settings.ModoMaphack}.cfg";
            if (File.Exists(preset))
            {
                File.Copy(preset, arquivo, true);
            }
        }

        /// <summary>
        /// Current Windows has no hardware 3D sound, so the game's 3D sound and environmental
        /// effects (EAX) are turned off.
        /// </summary>
        public void AjusteAudio(Diablo2SettingsViewModel settings)
        {
            using var key = Registry.CurrentUser.CreateSubKey(@"Software\Blizzard Entertainment\Diablo II", true);
            key.SetValue("3D Sound", 0, RegistryValueKind.DWord);
            key.SetValue("EAX", 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Copies the chosen language's folder over the game folder; None or no Idioma keeps the
        /// game's own files.
        /// </summary>
        public void Linguagem(Diablo2SettingsViewModel settings)
        {
            if (!Enum.TryParse<Share.Linguagem>(settings.Idioma, true, out var linguagem) || linguagem == Share.Linguagem.None)
            {
                return;
            }

            var origem = new DirectoryInfo($"{settings.Diretorio}{PathConstants.DirectoryLinguagem}{linguagem}");
            if (!origem.Exists)
            {
                return;
            }

            foreach (var arquivo in origem.GetFiles("*", SearchOption.AllDirectories))
            {
                var destino = settings.Diretorio + arquivo.FullName.Substring(origem.FullName.Length + 1);
                Directory.CreateDirectory(Path.GetDirectoryName(destino));
                arquivo.CopyTo(destino, true);
            }
        }

        public void CompatibilidadeXP(Diablo2SettingsViewModel settings)
        {
            using var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers", true);
            key.SetValue(Path.GetFullPath(settings.Diretorio + "Game.exe"), "~ WINXPSP3");
        }
    }
}
