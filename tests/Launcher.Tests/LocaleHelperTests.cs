using Launcher.Core.Resources;
using Launcher.Helper;
using Launcher.Share;
using log4net;
using Xunit;

namespace Launcher.Tests
{
    public class LocaleHelperTests
    {
        [Fact]
        public void IdiomaEscolheAsStringsENoneMantem()
        {
            var log = LogManager.GetLogger(typeof(LocaleHelperTests));
            try
            {
                LocaleHelper.SetLocaleCulture(Linguagem.EN, log);
                Assert.Equal("Back", Language.voltar);
                LocaleHelper.SetLocaleCulture(Linguagem.None, log);
                Assert.Equal("Back", Language.voltar);
                LocaleHelper.SetLocaleCulture(Linguagem.PT, log);
                Assert.Equal("Voltar", Language.voltar);
            }
            finally
            {
                Language.Culture = null;
            }
        }
    }
}
