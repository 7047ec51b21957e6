using System;
using System.IO;
using System.Security.Cryptography;

namespace Launcher.Share.Extensions;

public static class FileInfoExtension
{
    /// <summary>
    /// The file's MD5 in lowercase hexadecimal, the form of FilesViewModel.Checksum.
    /// </summary>
    public static string CalculateMD5(this FileInfo file)
    {
        using var md5 = MD5.Create();
        using var stream = file.OpenRead();
        return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
    }
}
