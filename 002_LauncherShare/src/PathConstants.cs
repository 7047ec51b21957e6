using System;
using System.IO;

namespace Launcher.Share;

public static class PathConstants
{
    private static readonly char separador = Path.DirectorySeparatorChar;

    /// <summary>
    /// The launcher's folder, without a trailing separator; everything the launcher writes goes under it.
    /// </summary>
    public static string DirectoryBase { get; set; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

    public static string DirectoryUpdate => $"{DirectoryBase}{separador}Update{separador}";

    public static string DirectoryNews => $"{DirectoryBase}{separador}News{separador}";

    public static string FileNameNews => "{0}.json";

    /// <summary>
    /// The maphack's config file in the game folder. The update delivers one preset per ModoMaphack,
    /// named "{mode}.cfg", in DirectoryMaphack under the game folder.
    /// </summary>
    public static string FileNameMaphack => "Maphack.cfg";

    public static string DirectoryMaphack => $"Maphack{separador}";

    /// <summary>
    /// Under the game folder, one folder per Linguagem holding the files that replace the game's own.
    /// </summary>
    public static string DirectoryLinguagem => $"Linguagem{separador}";

    public static string GetDirectoryGame(Games game) => $"{DirectoryBase}{separador}Games{separador}{game}{separador}";
}
