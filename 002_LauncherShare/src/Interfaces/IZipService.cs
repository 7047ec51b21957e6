/*
 * Declares unzipping any number of named files into a folder, returning a bool.
 */
using System.Threading.Tasks;
using Launcher.Share.ViewModels;

namespace Launcher.Share.Interfaces;
public interface IZipService
{
    Task<bool> Unzip(string pasta, GamesUpdate games, params string[] arquivos);
}
