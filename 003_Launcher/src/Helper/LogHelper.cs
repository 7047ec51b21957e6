/*
 * Sets up log4net for the launcher. Configure attaches a file appender that rolls by size to the
 * root, and GetLog then sets the root's level and returns the logger named after App. Configure
 * comes first, so the root already has the file appender when that logger writes.
 */
using Launcher.Share;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System.IO;

namespace Launcher.Helper
{
    public static class LogHelper
    {
        /// <summary>
        /// Logs to Logs\Launcher.log under DirectoryBase.
        /// </summary>
        public static void Configure()
        {
            var layout = new PatternLayout("%date [%thread] %-5level %message%newline");
            layout.ActivateOptions();
            // Rolls at 5MB and keeps 3 backups, so at most four files of about 5MB each exist.
            var arquivo = new RollingFileAppender
            {
                File = Path.Combine(PathConstants.DirectoryBase, "Logs", "Launcher.log"),
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaximumFileSize = "5MB",
                MaxSizeRollBackups = 3,
                Layout = layout
            };
            arquivo.ActivateOptions();
            BasicConfigurator.Configure(arquivo);
        }

        /// <summary>
        /// Debug messages are written only in debug mode.
        /// </summary>
        public static ILog GetLog(bool modoDebug)
        {
            var hierarquia = (Hierarchy)LogManager.GetRepository();
            // The level is set on the root, so it holds for every logger that sets no level of its
            // own.
            hierarquia.Root.Level = modoDebug ? Level.Debug : Level.Info;
            hierarquia.RaiseConfigurationChanged(System.EventArgs.Empty);
            return LogManager.GetLogger(typeof(App));
        }
    }
}
