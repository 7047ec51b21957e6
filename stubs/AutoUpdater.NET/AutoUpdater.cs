// Stand-in for the Autoupdater.NET.Official package (not served here): reads the update XML
// (<item><version>…</version><url>…</url></item>) and, when its version is newer than the running
// program's, downloads the installer, starts it and closes the program.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Starts the installer elevated.
        /// </summary>
        public static bool RunUpdateAsAdmin { get; set; }

        /// <summary>
        /// Checks in the background; a failed check is traced and leaves the program running.
        /// </summary>
        public static void Start(string appCast)
        {
            Task.Run(async () =>
            {
                try
                {
                    var item = XDocument.Parse(await client.GetStringAsync(appCast)).Root;
                    var versao = new Version(item.Element("version").Value);
                    if (versao <= Assembly.GetEntryAssembly().GetName().Version)
                    {
                        return;
                    }

                    var url = item.Element("url").Value;
                    var instalador = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
                    File.WriteAllBytes(instalador, await client.GetByteArrayAsync(url));
                    Process.Start(new ProcessStartInfo(instalador) { UseShellExecute = true, Verb = RunUpdateAsAdmin ? "runas" : string.Empty });
                    Environment.Exit(0);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.ToString());
                }
            });
        }
    }
}
