/*
 * Checks two program-wide helpers without the Ambiente setup. LocaleHelper.SetLocaleCulture
 * switches the Language resource strings, and None keeps the current culture. AsyncCommand
 * delivers a failed task's exception to the IErrorHandler it was given, which is this test class.
 */
using Launcher.Core.Resources;
using Launcher.Helper;
using Launcher.Share;
using Launcher.Share.Commands;
using log4net;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xunit;

namespace Launcher.Tests
{
    public class ProgramaTests : IErrorHandler
    {
        [Fact]
        public void IdiomaEscolheAsStringsENoneMantem()
        {
            var log = LogManager.GetLogger(typeof(ProgramaTests));
            try
            {
                LocaleHelper.SetLocaleCulture(Linguagem.EN, log);
                Assert.Equal("Back", Language.voltar);
                // None leaves the EN culture from the previous call in force.
                LocaleHelper.SetLocaleCulture(Linguagem.None, log);
                Assert.Equal("Back", Language.voltar);
                LocaleHelper.SetLocaleCulture(Linguagem.PT, log);
                Assert.Equal("Voltar", Language.voltar);
            }
            finally
            {
                // Resetting Culture keeps this test's language out of the other tests that read
                // Language strings.
                Language.Culture = null;
            }
        }

        private Exception erro;

        /// <summary>
        /// Explicit implementation: the command reports the error here, and the test reads it back
        /// from the field.
        /// </summary>
        void IErrorHandler.HandleError(Exception ex) => erro = ex;

        [Fact]
        public void ComandoEntregaOErroAoHandler()
        {
            ICommand comando = new AsyncCommand<string>(x => Task.FromException(new InvalidOperationException(x)), this);

            // The assertion runs straight after Execute, so the test expects the handler to have
            // been called by then.
            comando.Execute("falhou");

            Assert.Equal("falhou", erro?.Message);
        }
    }
}
