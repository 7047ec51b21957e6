// Stand-in for the Downloader package (not served here): the members the launcher calls, doing a
// real HTTP download into the file in one stream, with the started, progress and completed events.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Downloader
{
    public class DownloadConfiguration
    {
        public int BufferBlockSize { get; set; } = 8192;
        /// <summary>
        /// This stub ignores ChunkCount, ParallelDownload, ParallelCount, MaximumBytesPerSecond,
        /// MaxTryAgainOnFailover and Timeout. It reads the whole file in one stream, with no retry
        /// or speed limit. The Downloader library splits, throttles and retries by these settings.
        /// </summary>
        public int ChunkCount { get; set; }
        public bool ParallelDownload { get; set; }
        public int ParallelCount { get; set; }
        public long MaximumBytesPerSecond { get; set; }
        public int MaxTryAgainOnFailover { get; set; }
        public int Timeout { get; set; }
        public long MaximumMemoryBufferBytes { get; set; }
        public bool ClearPackageOnCompletionWithFailure { get; set; }
        public long MinimumSizeOfChunking { get; set; }
        public bool ReserveStorageSpaceBeforeStartingDownload { get; set; }
    }

    public class DownloadStartedEventArgs : EventArgs
    {
        public string FileName { get; set; }
    }

    public class DownloadProgressChangedEventArgs : EventArgs
    {
        public double ProgressPercentage { get; set; }
        public double AverageBytesPerSecondSpeed { get; set; }
    }

    public class DownloadService
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly DownloadConfiguration configuration;

        public event EventHandler<DownloadStartedEventArgs> DownloadStarted;
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;
        public event EventHandler<AsyncCompletedEventArgs> DownloadFileCompleted;

        public DownloadService(DownloadConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Downloads address into fileName, creating its folder. A failure is not thrown: it is
        /// reported through DownloadFileCompleted, in the event's Error.
        /// </summary>
        public async Task DownloadFileTaskAsync(string address, string fileName)
        {
            Exception error = null;
            try
            {
                using (var response = await client.GetAsync(address, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    var total = response.Content.Headers.ContentLength ?? 0;
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                    DownloadStarted?.Invoke(this, new DownloadStartedEventArgs { FileName = fileName });

                    var clock = Stopwatch.StartNew();
                    var buffer = new byte[Math.Max(configuration.BufferBlockSize, 1024)];
                    long received = 0;
                    using (var source = await response.Content.ReadAsStreamAsync())
                    using (var target = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read);
                            received += read;
                            DownloadProgressChanged?.Invoke(this, new DownloadProgressChangedEventArgs
                            {
                                ProgressPercentage = total > 0 ? received * 100.0 / total : 0,
                                AverageBytesPerSecondSpeed = received / Math.Max(clock.Elapsed.TotalSeconds, 0.001)
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            DownloadFileCompleted?.Invoke(this, new AsyncCompletedEventArgs(error, false, null));
        }
    }
}
