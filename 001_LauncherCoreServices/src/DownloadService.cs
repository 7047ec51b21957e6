/*
 * Downloads game files through one Downloader.DownloadService configured in the constructor, and
 * decides which files need fetching. ChecarUpdate builds each target path under the game directory
 * and skips paths that resolve outside it. It then either downloads files that are missing or
 * differ by MD5 or size, or, when not downloading, only reports whether all files are present and
 * current. Download awaits the library call and rethrows any error the completion handler
 * captured. The handlers write progress into the GamesUpdate given to the latest Download call,
 * and the shared fields hold the state of one download at a time.
 */
using Downloader;
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.Interfaces;
using Launcher.Share.ViewModels;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Launcher.Core.Services
{
    public class DownloadService : IDownloadService
    {
        private readonly Downloader.DownloadService downloader;

        private readonly ILog log;

        /// <summary>
        /// The event handlers write to this object, so Download assigns it before starting the
        /// library call.
        /// </summary>
        private GamesUpdate games;

        /// <summary>
        /// Set by OnDownloadFileCompleted and read by Download once the awaited call returns.
        /// </summary>
        private Exception erroDownload;

        public DownloadService(ILog log)
        {
            this.log = log;
            // Each file is split into 8 chunks with 4 fetched at once, throttled to 10,485,760
            // bytes per second (1024 * 1024 * 10).
            var config = new DownloadConfiguration()
            {
                BufferBlockSize = 10240,
                ChunkCount = 8,
                ParallelDownload = true,
                ParallelCount = 4,
                MaximumBytesPerSecond = 1024 * 1024 * 10,
                MaxTryAgainOnFailover = 10,
                Timeout = 5000,
                MaximumMemoryBufferBytes = 1024 * 1024 * 50,
                ClearPackageOnCompletionWithFailure = false,
                MinimumSizeOfChunking = 1024,
                ReserveStorageSpaceBeforeStartingDownload = true
            };
            downloader = new Downloader.DownloadService(config);
            // The handlers are subscribed once and serve every later download.
            downloader.DownloadStarted += OnDownloadStarted;
            downloader.DownloadProgressChanged += OnDownloadProgressChanged;
            downloader.DownloadFileCompleted += OnDownloadFileCompleted;
        }

        public async Task Download(string Arquivo, string URL, GamesUpdate games)
        {
            log.Debug($"Download do arquivo {Arquivo} via {URL}");
            this.games = games;
            // Cleared so that a failure from an earlier file is not rethrown for this one.
            erroDownload = null;
            await downloader.DownloadFileTaskAsync(URL, Arquivo);
            // A failed or cancelled download is only reported to OnDownloadFileCompleted, so it is thrown here.
            if (erroDownload != null) throw erroDownload;
        }

        private void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            log.Debug($"Download Evento: {JsonConvert.SerializeObject(e)}");
            log.Debug($"Download completo: {JsonConvert.SerializeObject(sender)}");
            // A cancellation without an error becomes an OperationCanceledException. Otherwise
            // e.Error is kept, which is null on success.
            erroDownload = e.Cancelled ? e.Error ?? new OperationCanceledException() : e.Error;
            games.IsDownload = false;
            games.Completo = 0;
            games.Download = games.File = string.Empty;
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // The double percentage is truncated, so 42.9 is shown as 42.
            games.Completo = (int)e.ProgressPercentage;
            games.Download = $"Download {e.AverageBytesPerSecondSpeed.ToSizeBySecond(DoubleExtension.SizeUnits.KB)}";
        }

        private void OnDownloadStarted(object sender, DownloadStartedEventArgs e)
        {
            log.Debug($"Download iniciado: {JsonConvert.SerializeObject(e)}");
            games.IsDownload = true;
            games.Completo = 0;
            games.Download = string.Empty;
            // Keeps the text after the last backslash, so "C:\Games\x\data.pak" gives "data.pak".
            games.File = e.FileName.Split('\\').LastOrDefault();
        }

        public async Task<bool> ChecarUpdate(IEnumerable<FilesViewModel> arquivos, Games game, GamesUpdate games, bool baixar, bool install = false, bool recovery = false)
        {
            log.Debug($"Checando atualização do jogo {game}");
            var pathGame = PathConstants.GetDirectoryGame(game);
            if (!Directory.Exists(pathGame))
            {
                Directory.CreateDirectory(pathGame);
            }
            if (!install)
            {
                log.Debug($"Obtendo arquivos somente de atualização");
                // Only the update check drops install-only files. With install set, every file is
                // considered.
                arquivos = arquivos.Where(x => !x.OnlyInInstall);
            }
            if (baixar)
            {
                foreach (var item in arquivos)
                {
                    // Plain string concatenation with no separator added between the directory and
                    // the file name.
                    var file = pathGame + item.Arquivo;
                    if (!IsInsideDirectory(pathGame, file))
                    {
                        log.Debug($"Arquivo ignorado, fora do diretório do jogo: {item.Arquivo}");
                        continue;
                    }
                    if (File.Exists(file))
                    {
                        // An existing file is fetched again only in recovery mode or when
                        // RulesCheckFile reports a difference.
                        if (recovery || RulesCheckFile(item, pathGame))
                        {
                            await Download(file, item.URL, games);
                        }
                    }
                    else
                    {
                        await Download(file, item.URL, games);
                    }
                }
                return true;
            }
            // In check-only mode, the method returns false at the first in-directory file that is
            // missing, or that exists and either differs or is checked in recovery mode. It
            // returns true only if every such file matches.
            foreach (var item in arquivos)
            {
                var file = pathGame + item.Arquivo;
                if (!IsInsideDirectory(pathGame, file))
                {
                    log.Debug($"Arquivo ignorado, fora do diretório do jogo: {item.Arquivo}");
                    continue;
                }
                if (File.Exists(file))
                {
                    if (!recovery && !RulesCheckFile(item, pathGame)) continue;
                    else return false;
                }
                return false;
            }
            return true;
        }

        private static bool IsInsideDirectory(string baseDirectory, string file)
        {
            // A trailing separator is appended so that "C:\game" does not match "C:\game2\x". The
            // comparison ignores case.
            var root = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(file);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private bool RulesCheckFile(FilesViewModel file, string pathGame)
        {
            log.Debug($"Verificando diferença no arquivo {JsonConvert.SerializeObject(file)}");
            // Such files never count as changed here, so they are refreshed only in recovery mode.
            if (file.IgnoreUpdateFile) return false;
            FileInfo fi = new FileInfo(pathGame + file.Arquivo);
            // MD5 is compared only when a checksum is present and Size is 0. Otherwise the length
            // is compared, so with Size 0 and no checksum any non-empty file counts as changed.
            if (!string.IsNullOrWhiteSpace(file.Checksum) && file.Size == 0)
            {
                var result = fi.CalculateMD5() != file.Checksum;
                if (result)
                    log.Debug($"Arquivo que precisa ser atualizado {JsonConvert.SerializeObject(file)}");
                return result;
            }
            var res = fi.Length != file.Size;
            if (res)
                log.Debug($"Arquivo que precisa ser atualizado {JsonConvert.SerializeObject(file)}");
            return res;
        }

    }
}
