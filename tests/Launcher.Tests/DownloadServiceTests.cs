/*
 * Exercises DownloadService.ChecarUpdate over one list of served files, each set up to hit one
 * rule. A missing file and a size mismatch get downloaded, an MD5 mismatch gets downloaded, a
 * same-size file without checksum is kept, and IgnoreUpdateFile keeps the local copy.
 * OnlyInInstall files count only in install mode, and a path leading out of the game folder is not
 * written. With download false the call only checks, and it returns true only when nothing is left
 * to fetch. A file the server lacks makes the call throw.
 */
using Launcher.Share;
using Launcher.Share.Extensions;
using Launcher.Share.ViewModels;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Launcher.Tests
{
    public class DownloadServiceTests : Ambiente
    {
        [Fact]
        public async Task ChecarUpdateBaixaSoOQueFaltaOuMudou()
        {
            Directory.CreateDirectory(pastaJogo);
            File.WriteAllText(pastaJogo + "igual.txt", "local");
            // One character locally against seven on the server, so the size alone forces a
            // download.
            File.WriteAllText(pastaJogo + "tamanho.txt", "x");
            File.WriteAllText(pastaJogo + "md5.txt", "velho");
            File.WriteAllText(pastaJogo + "ignorado.txt", "local");
            // The MD5 of "md5 novo" is taken from a scratch file. The file is then deleted so it
            // is not part of the game folder.
            File.WriteAllText(pastaJogo + "md5novo.txt", "md5 novo");
            var md5 = new FileInfo(pastaJogo + "md5novo.txt").CalculateMD5();
            File.Delete(pastaJogo + "md5novo.txt");

            var md5Arquivo = Servir("md5.txt", "md5 novo");
            // Size 0 with a Checksum: the local "velho" differs only by hash.
            md5Arquivo.Size = 0;
            md5Arquivo.Checksum = md5;
            var ignorado = Servir("ignorado.txt", "servidor");
            ignorado.IgnoreUpdateFile = true;
            var instalacao = Servir("instalacao.txt", "instalacao");
            instalacao.OnlyInInstall = true;
            var fora = Servir("fora.txt", "fora");
            // "../fora.txt" would land beside the game folder, not inside it.
            fora.Arquivo = Path.Combine("..", "fora.txt");
            // "igual.txt" has the same five-character size as the local copy and no checksum, so
            // the test expects it to be kept.
            var arquivos = new[] { Servir("novo.txt", "novo"), Servir("igual.txt", "REMOT"), Servir("tamanho.txt", "tamanho"), md5Arquivo, ignorado, instalacao, fora };

            var update = new GamesUpdate();
            var progresso = new List<(string, int)>();
            // Records (file, percent) only while IsDownload is set, to prove that progress reached
            // 100 for a downloaded file.
            update.PropertyChanged += (s, e) => { if (update.IsDownload) progresso.Add((update.File, update.Completo)); };

            Assert.False(await downloadService.ChecarUpdate(arquivos, Games.Diablo2, update, false));
            Assert.True(await downloadService.ChecarUpdate(arquivos, Games.Diablo2, update, true));

            Assert.Equal(new[] { "novo", "local", "tamanho", "md5 novo", "local", null },
                new[] { "novo.txt", "igual.txt", "tamanho.txt", "md5.txt", "ignorado.txt", "instalacao.txt" }.Select(Ler));
            Assert.False(File.Exists(Path.GetFullPath(pastaJogo + fora.Arquivo)));
            Assert.Contains(progresso, x => x.Item1 != null && x.Item1.EndsWith("novo.txt") && x.Item2 == 100);
            Assert.False(update.IsDownload);

            Assert.True(await downloadService.ChecarUpdate(arquivos, Games.Diablo2, update, false));
            // In install mode, instalacao.txt is still missing, so the check-only call reports
            // work left.
            Assert.False(await downloadService.ChecarUpdate(arquivos, Games.Diablo2, update, false, install: true));
            await downloadService.ChecarUpdate(arquivos, Games.Diablo2, update, true, install: true);
            Assert.Equal("instalacao", Ler("instalacao.txt"));

            var faltando = new FilesViewModel { Arquivo = "faltando.txt", URL = servidor.Url + "arquivos/faltando.txt" };
            // "faltando.txt" is not served, so the 404 surfaces as HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => downloadService.ChecarUpdate(new[] { faltando }, Games.Diablo2, update, true));
        }
    }
}
