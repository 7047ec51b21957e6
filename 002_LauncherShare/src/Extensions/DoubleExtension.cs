namespace Launcher.Share.Extensions;

public static class DoubleExtension
{
    public enum SizeUnits
    {
        Byte,
        KB,
        MB,
        GB
    }

    /// <summary>
    /// A speed in bytes per second, written in the given unit, as "12.34 KB/s".
    /// </summary>
    public static string ToSizeBySecond(this double bytes, SizeUnits unit)
    {
        var valor = bytes;
        for (var i = 0; i < (int)unit; i++)
        {
            valor /= 1024;
        }
        return $"{valor:0.00} {unit}/s";
    }
}
