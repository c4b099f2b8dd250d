/*
 * Drives PrisaZa through a TCP client that sends tagged fields of the form <name:length>value.
 * Each test then checks the radio calls echoed on standard error and the exact replies on the
 * socket. Every test seeds its own Port setting, so no two tests share a listener.
 */
using Xunit;

namespace PrisaZa.Tests
{
    /// <summary>The commands of a logging program, sent to PrisaZa started as "PrisaZa.exe 7300".</summary>
    public class ComandiTests
    {
        [Fact]
        public void FrequenzaNeiDueFormatiERispostaInKHz()
        {
            using (var p = new Avvio("Port", "52106").Avvia("7300"))
            {
                var s = Avvio.Connetti(52106);
                // The parameters length counts the whole nested field: <xcvrfreq:5> is 12
                // characters, plus 5 digits, gives 17. The value 14074 kHz reaches the radio as
                // 14074000 Hz.
                Avvio.Invia(s, "<command:10>CmdSetFreq<parameters:17><xcvrfreq:5>14074");
                p.AttendiRiga("ExtSetFrequency 14074000");
                // A comma-grouped, fractional kHz value is accepted, so 7,074.500 becomes 7074500
                // Hz, and CmdGetFreq returns it in that same format.
                Avvio.Invia(s, "<command:10>CmdSetFreq<parameters:21><xcvrfreq:9>7,074.500<command:10>CmdGetFreq<parameters:0>");
                Avvio.Ricevi(s, "<CmdFreq:9>7,074.500");
                p.AttendiRiga("ExtSetFrequency 7074500");
            }
        }

        [Fact]
        public void ModoEDataUSul7300()
        {
            using (var p = new Avvio("Port", "52107").Avvia("7300"))
            {
                var s = Avvio.Connetti(52107);
                Avvio.Invia(s, "<command:10>CmdSetMode<parameters:14><xcvrmode:3>LSB");
                p.AttendiRiga("ExtSetMode 1");
                Avvio.Invia(s, "<command:11>CmdSendMode<parameters:0>");
                Avvio.Ricevi(s, "<CmdMode:3>LSB");
                // DATA-U turns data mode on, and the mode reported afterwards is plain USB.
                Avvio.Invia(s, "<command:14>CmdSetFreqMode<parameters:34><xcvrfreq:5>14074<xcvrmode:6>DATA-U");
                p.AttendiRiga("ExtSetDataMode 1");
                Avvio.Invia(s, "<command:11>CmdSendMode<parameters:0>");
                Avvio.Ricevi(s, "<CmdMode:3>USB");
                // Sending USB afterwards turns data mode back off.
                Avvio.Invia(s, "<command:14>CmdSetFreqMode<parameters:32><xcvrfreq:5>14074<xcvrmode:3>USB");
                p.AttendiRiga("ExtSetDataMode 0");
            }
        }

        [Fact]
        public void SplitEVfo()
        {
            using (var p = new Avvio("Port", "52108").Avvia("7300"))
            {
                var s = Avvio.Connetti(52108);
                Avvio.Invia(s, "<command:8>CmdSplit<parameters:11><split:2>ON<command:12>CmdSendSplit<parameters:0>");
                Avvio.Ricevi(s, "<CmdSplit:3>ON");
                Avvio.Invia(s, "<command:8>CmdSplit<parameters:12><split:3>OFF<command:12>CmdSendSplit<parameters:0>");
                Avvio.Ricevi(s, "<CmdSplit:2>OFF");
                // VFO 1 selects B and VFO 0 selects A.
                Avvio.Invia(s, "<command:12>CmdSelectVFO<parameters:7><vfo:1>1");
                p.AttendiRiga("ExtSelectVFOB");
                Avvio.Invia(s, "<command:12>CmdSelectVFO<parameters:7><vfo:1>0");
                p.AttendiRiga("ExtSelectVFOA");
            }
        }

        [Fact]
        public void PttERispostaAOgniClient()
        {
            using (var p = new Avvio("Port", "52109").Avvia("7300"))
            {
                var s = Avvio.Connetti(52109);
                // This second connection sends nothing, yet it must still get the TX reply,
                // because replies go to every client.
                var altro = Avvio.Connetti(52109);
                Avvio.Invia(s, "<command:5>CmdTX<parameters:0><command:9>CmdSendTX<parameters:0>");
                p.AttendiRiga("ExtPTT 1");
                Avvio.Ricevi(s, "<CmdTX:2>ON");
                Avvio.Ricevi(altro, "<CmdTX:2>ON");
                Avvio.Invia(s, "<command:5>CmdRx<parameters:0><command:9>CmdSendTX<parameters:0>");
                p.AttendiRiga("ExtPTT 0");
                Avvio.Ricevi(s, "<CmdTX:3>OFF");
            }
        }
    }
}
