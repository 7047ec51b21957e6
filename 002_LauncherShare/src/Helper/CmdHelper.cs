using System.Diagnostics;

namespace Launcher.Share.Helper;

public static class CmdHelper
{
    /// <summary>
    /// Runs cmd.exe with argumentos in a hidden window, waiting for it to end when esperar.
    /// </summary>
    public static void RunCMD(string argumentos, bool esperar)
    {
        var processo = Process.Start(new ProcessStartInfo("cmd.exe", argumentos)
        {
            CreateNoWindow = true,
            UseShellExecute = false,
            WindowStyle = ProcessWindowStyle.Hidden
        });
        if (esperar)
        {
            processo.WaitForExit();
        }
    }
}
