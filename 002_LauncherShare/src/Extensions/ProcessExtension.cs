using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Launcher.Share.Extensions;

public static class ProcessExtension
{
    /// <summary>
    /// The processes named processo whose main window title is titulo (exato) or contains it.
    /// </summary>
    public static IEnumerable<Process> Find(this IEnumerable<Process> processes, string processo, string titulo, bool exato)
    {
        return processes
            .Where(x => string.Equals(x.ProcessName, processo, StringComparison.OrdinalIgnoreCase))
            .Where(x => exato ? x.MainWindowTitle == titulo : x.MainWindowTitle.Contains(titulo));
    }
}
