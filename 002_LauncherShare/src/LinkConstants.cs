using System.Configuration;

namespace Launcher.Share;

public static class LinkConstants
{
    /// <summary>
    /// The game server's base address, ending with "/": the appSetting "UrlBase" when given.
    /// </summary>
    public static string UrlBase { get; set; } = ConfigurationManager.AppSettings["UrlBase"] ?? "https://portal.example/launcher/";

    public static string UrlUpdateLauncher => $"{UrlBase}update.xml";

    public static string FileNameUpdate(Games game) => $"{UrlBase}{game}/update.json";

    public static string FileNameNoticias(Games game) => $"{UrlBase}{game}/noticias.json";

    public static string FileNameBeta(Games game) => $"{UrlBase}{game}/beta.json";
}
