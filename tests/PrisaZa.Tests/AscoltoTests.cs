/*
 * Checks that the program listens as soon as it starts, and that the window's stop button closes
 * both the listener and every connected client.
 */
using System.Net.Sockets;
using Xunit;

namespace PrisaZa.Tests
{
    public class AscoltoTests
    {
        [Fact]
        public void AvvioConModelloSalvaCatEAscoltaSubito()
        {
            using (var p = new Avvio().Avvia("7300"))
            {
                Avvio.Connetti(52002).Close();
                p.AttendiRiga("PridaniaExtension73k: ExtInit");
                p.AttendiRegistro("CAT", "4");
                p.AttendiRegistro("AutoStart", "True");
            }
        }

        [Fact]
        public void StopChiudeIlListenerEOgniClient()
        {
            using (var p = new Avvio("CAT", 4, "Port", "52105").Avvia())
            {
                // The point (47, 39) of the client area starts listening, and (162, 39) stops it.
                p.Clicca(47, 39);
                var client = Avvio.Connetti(52105);
                p.Clicca(162, 39);
                // Receive returns 0 only on an orderly close, and the 10 s ReceiveTimeout makes a
                // socket that stays open throw instead.
                Assert.Equal(0, client.Receive(new byte[10]));
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 52105));
            }
        }
    }
}
