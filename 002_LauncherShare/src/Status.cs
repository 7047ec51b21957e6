/*
 * The seven states a game page's Status takes, as GetStatus reports them.
 */
namespace Launcher.Share;

public enum Status
{
    Baixar,
    Jogar,
    Atualizado,
    Desatualizado,
    AtualizadoOff,
    AtualizadoSkip,
    Restaurando
}
