using System.Collections.Generic;
using System.Threading.Tasks;
using Launcher.Share.ViewModels;

namespace Launcher.Share.Interfaces;
public interface IGamesService
{
    Task<IEnumerable<GamesNoticias>> GetNoticias(Games game);
    IEnumerable<GamesLinks> GetLinks(Games game);
    /// <summary>
    /// ucBlock is typed object, so the signature accepts any value.
    /// </summary>
    Task<bool> ChecarUpdate(Games game, string patchName, GamesUpdate games, bool download, object ucBlock, bool install = false, bool recovery = false);
    Status GetStatus(Games game);
    string GetDescricao(Games game);
    bool VerificarJogoAberto(Games game);
    void RegistrarGateway(Games game);
    Task<bool> DeletarJogo(Games game);
    /// <summary>
    /// Each patch is a named tuple, so callers read Nome and Versao rather than Item1 and Item2.
    /// </summary>
    Task<(string Nome, string Versao)[]> GetPatchs(Games game);
}
