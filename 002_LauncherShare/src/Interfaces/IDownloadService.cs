/*
 * Declares an update check over a game's files, controlled by three boolean flags, and a download
 * of one file from a URL.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Launcher.Share.ViewModels;

namespace Launcher.Share.Interfaces;
public interface IDownloadService
{
    Task<bool> ChecarUpdate(IEnumerable<FilesViewModel> arquivos, Games game, GamesUpdate games, bool baixar, bool install = false, bool recovery = false);
    Task Download(string Arquivo, string URL, GamesUpdate games);
}
