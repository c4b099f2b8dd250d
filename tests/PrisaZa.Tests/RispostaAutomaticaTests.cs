/*
 * Feeds knob changes to the running program as lines on its standard input and checks whether
 * connected clients are told of them.
 */
using Xunit;

namespace PrisaZa.Tests
{
    /// <summary>The stand-in radio's knobs, turned on PrisaZa's standard input, post to its window.</summary>
    public class RispostaAutomaticaTests
    {
        [Fact]
        public void LeManopoleArrivanoAlClientEExitChiude()
        {
            using (var p = new Avvio("Associa", "True", "Port", "52113").Avvia("7300"))
            {
                var s = Avvio.Connetti(52113);
                // 7074000 Hz comes back in kHz with a thousands comma: 7,074.000.
                p.Processo.StandardInput.WriteLine("freq 7074000");
                Avvio.Ricevi(s, "<CmdFreq:9>7,074.000");
                p.Processo.StandardInput.WriteLine("mode 3");
                Avvio.Ricevi(s, "<CmdMode:2>AM");
                p.Processo.StandardInput.WriteLine("exit");
                // exit ends the process, and the 20 s limit leaves time for shutdown.
                Assert.True(p.Processo.WaitForExit(20000));
            }
        }

        [Fact]
        public void SenzaRispostaAutomaticaIlClientNonRiceveNulla()
        {
            using (var p = new Avvio("Port", "52114").Avvia("7300"))
            {
                var s = Avvio.Connetti(52114);
                p.Processo.StandardInput.WriteLine("freq 7074000");
                p.Processo.StandardInput.WriteLine("exit");
                // Without Associa no reply is sent, so the first Receive returns 0 when the
                // exiting program closes the connection.
                Assert.Equal(0, s.Receive(new byte[100]));
            }
        }
    }
}
