using Launcher.Core.Resources;
using Launcher.Share;
using log4net;
using System.Globalization;

namespace Launcher.Helper
{
    public static class LocaleHelper
    {
        /// <summary>
        /// EN and PT choose the culture of the Language strings; None keeps the system's.
        /// </summary>
        public static void SetLocaleCulture(Linguagem linguagem, ILog log)
        {
            if (linguagem == Linguagem.None)
            {
                return;
            }

            var cultura = CultureInfo.GetCultureInfo(linguagem == Linguagem.EN ? "en-US" : "pt-BR");
            log.Debug($"Idioma {cultura.Name}");
            Language.Culture = cultura;
        }
    }
}
