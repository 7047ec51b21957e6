/*
 * Builds the shared test setup. ServidorTeste serves in-memory files over HTTP on a loopback port,
 * and JanelaTeste plays the main window with scripted dialog answers. Ambiente points the static
 * PathConstants.DirectoryBase and LinkConstants.UrlBase at a fresh temporary folder and at that
 * server, then builds DownloadService and GamesService over them. xUnit makes a new test-class
 * instance for each test, so each test gets its own folder and server, and Dispose removes both.
 * Those settings are static and the tests also write the current user's registry, so the assembly
 * runs its tests one at a time.
 */
using Launcher.Core.Services;
using Launcher.Share;
using Launcher.Share.Interfaces;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Wpf.Ui.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// The game server's files, served on 127.0.0.1 until Dispose.
    /// </summary>
    public sealed class ServidorTeste : IDisposable
    {
        /// <summary>
        /// Keys are request paths without the leading slash, such as "arquivos/novo.txt"; each
        /// value is sent as the UTF-8 body.
        /// </summary>
        private readonly HttpListener listener = new HttpListener();
        public Dictionary<string, string> Arquivos { get; } = new Dictionary<string, string>();
        public string Url { get; }

        public ServidorTeste()
        {
            // Binding to port 0 makes the system pick a free port. The port is read and released,
            // then the HttpListener prefix is built from it.
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)porta.LocalEndpoint).Port}/";
            porta.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            // The serving loop runs in the background for the whole life of the object.
            Task.Run(Atender);
        }

        private async Task Atender()
        {
            while (listener.IsListening)
            {
                HttpListenerContext contexto;
                // GetContextAsync fails once the listener is closed. Returning here is how Dispose
                // ends the loop.
                try { contexto = await listener.GetContextAsync(); }
                catch { return; }
                // "/arquivos/a.txt" becomes "arquivos/a.txt", which matches the keys written by
                // Servir and by the tests directly.
                if (Arquivos.TryGetValue(contexto.Request.Url.AbsolutePath.TrimStart('/'), out var conteudo))
                {
                    var bytes = Encoding.UTF8.GetBytes(conteudo);
                    // Content length counts UTF-8 bytes, not characters.
                    contexto.Response.ContentLength64 = bytes.Length;
                    await contexto.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                }
                else
                {
                    // An unknown path gets a 404 with an empty body. The download tests rely on
                    // this to provoke an HttpRequestException.
                    contexto.Response.StatusCode = 404;
                }
                contexto.Response.Close();
            }
        }

        public void Dispose()
        {
            // The check makes a second Dispose harmless. This happens when a test stops the server
            // early and Ambiente.Dispose then stops it again.
            if (listener.IsListening) listener.Close();
        }
    }

    /// <summary>
    /// Answers each dialog with the next of Respostas (None when empty) and records its title.
    /// </summary>
    public class JanelaTeste : IMainWindow
    {
        public Queue<ContentDialogResult> Respostas { get; } = new Queue<ContentDialogResult>();
        public List<string> Dialogos { get; } = new List<string>();
        /// <summary>
        /// Counts ToogleBlock calls, so an on/off pair around a long task adds 2.
        /// </summary>
        public int Bloqueios { get; private set; }

        public void NavigateMenu(string page, object viewModel) { }
        public void ToogleBlock() => Bloqueios++;
        public void ShowMenu() { }

        public Task<ContentDialogResult> ShowDialogAsync(string title, object page, string closeButton, string secondButton = null)
        {
            Dialogos.Add(title);
            // An empty queue answers None, which callers treat as a refusal or a cancel.
            return Task.FromResult(Respostas.Count > 0 ? Respostas.Dequeue() : ContentDialogResult.None);
        }
    }

    /// <summary>
    /// Stands for the code box of the beta dialog: DataContext holds the typed code.
    /// </summary>
    public class CodigoDigitado
    {
        /// <summary>
        /// Passed to GamesService.ChecarUpdate as the dialog page. Tests set DataContext to the
        /// code they want entered.
        /// </summary>
        public object DataContext { get; set; }
    }

    /// <summary>
    /// The services joined as the program joins them, on a temporary launcher folder and the test server.
    /// </summary>
    public abstract class Ambiente : IDisposable
    {
        protected readonly ServidorTeste servidor = new ServidorTeste();
        protected readonly JanelaTeste janela = new JanelaTeste();
        protected readonly ILog log = LogManager.GetLogger(typeof(Ambiente));
        protected readonly SettingsService settingsService = new SettingsService();
        protected readonly DownloadService downloadService;
        protected readonly GamesService gamesService;
        protected readonly string pastaJogo;

        protected Ambiente()
        {
            // Format "N" gives 32 hex digits without hyphens, so parallel or repeated runs never
            // share a folder.
            PathConstants.DirectoryBase = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PathConstants.DirectoryBase);
            LinkConstants.UrlBase = servidor.Url;
            downloadService = new DownloadService(log);
            gamesService = new GamesService(janela, downloadService, settingsService, log);
            // Read only after DirectoryBase is set, so it lies inside this test's folder. Tests
            // append file names to it by plain concatenation.
            pastaJogo = PathConstants.GetDirectoryGame(Games.Diablo2);
        }

        /// <summary>
        /// Serves conteudo and returns its entry in the update list, with its size.
        /// </summary>
        protected Launcher.Share.ViewModels.FilesViewModel Servir(string arquivo, string conteudo)
        {
            // Served under "arquivos/" so the files cannot clash with the JSON lists that tests
            // put at "Diablo2/...".
            servidor.Arquivos["arquivos/" + arquivo] = conteudo;
            // Size is the character count, which equals the byte count only for ASCII contents;
            // for example, "novo" gives Size 4.
            return new Launcher.Share.ViewModels.FilesViewModel { Arquivo = arquivo, URL = servidor.Url + "arquivos/" + arquivo, Size = conteudo.Length };
        }

        /// <summary>
        /// Returns null for a missing file, which the tests use to mean "not downloaded".
        /// </summary>
        protected string Ler(string arquivo) => File.Exists(pastaJogo + arquivo) ? File.ReadAllText(pastaJogo + arquivo) : null;

        public void Dispose()
        {
            servidor.Dispose();
            // Recursive delete removes everything the services wrote during the test.
            Directory.Delete(PathConstants.DirectoryBase, true);
        }
    }
}
