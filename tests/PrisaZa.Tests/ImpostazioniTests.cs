/*
 * Seeds every setting, starts the program, and checks that the settings take effect and keep their
 * values after the program rewrites its registry.
 */
using System.Net.Sockets;
using Xunit;

namespace PrisaZa.Tests
{
    public class ImpostazioniTests
    {
        [Fact]
        public void LeImpostazioniSalvateRestanoEValgonoAllAvvio()
        {
            var impostazioni = new object[] { "CAT", 3, "IP", "127.0.0.1", "Port", "52112", "AutoStart", "True", "Associa", "True", "Debug", "True" };
            using (var p = new Avvio(impostazioni).Avvia())
            {
                Avvio.Connetti(52112).Close();
                p.AttendiRiga("PridaniaExtension71k: ExtInit");
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.2", 52112));
                // The compared values only prove they were kept once this rewrite has happened.
                p.AttendiScrittura();
                for (int i = 0; i < impostazioni.Length; i += 2)
                    Assert.Equal(impostazioni[i + 1].ToString(), p.Registro((string)impostazioni[i]));
            }
        }
    }
}
