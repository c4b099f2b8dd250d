using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrisaZa.Tests
{
    /// <summary>
    /// PrisaZa.exe started under Mono as a user starts it, with a HOME of its own (so a registry of
    /// its own, kept by Mono in values.xml) and the stand-in radio of stubs/pridania.
    /// </summary>
    sealed class Avvio : IDisposable
    {
        public static readonly string Radice = TrovaRadice(AppDomain.CurrentDomain.BaseDirectory);
        readonly string home = Path.Combine(Path.GetTempPath(), "prisaza-" + Guid.NewGuid().ToString("N"));
        readonly StringBuilder errori = new StringBuilder();
        readonly DateTime salvato;
        public Process Processo;

        string Valori => Path.Combine(home, ".mono/registry/CurrentUser/software/torvolia/prisaza/values.xml");

        /// <summary>Saves the settings (name, value) in the program's registry before it starts.</summary>
        public Avvio(params object[] parametri)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Valori));
            var valori = new XElement("values");
            for (int i = 0; i < parametri.Length; i += 2)
                valori.Add(new XElement("value", new XAttribute("name", parametri[i]),
                    new XAttribute("type", parametri[i + 1] is int ? "int" : "string"), parametri[i + 1].ToString()));
            valori.Save(Valori);
            salvato = File.GetLastWriteTimeUtc(Valori);
        }

        public Avvio Avvia(string argomenti = "", string proxy = null)
        {
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrisaZa.exe") + " " + argomenti)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.Combine(Radice, "stubs", "pridania");
            psi.EnvironmentVariables["http_proxy"] = proxy ?? "http://127.0.0.1:9";
            Processo = new Process { StartInfo = psi };
            Processo.ErrorDataReceived += (s, e) => { lock (errori) errori.AppendLine(e.Data); };
            Processo.Start();
            Processo.BeginErrorReadLine();
            return this;
        }

        /// <summary>Waits for a line of the stand-in radio on standard error.</summary>
        public void AttendiRiga(string riga)
        {
            Attendi(() => { lock (errori) return errori.ToString().Contains(riga + Environment.NewLine); }, "stderr: " + riga);
        }

        /// <summary>The saved value, once Mono has written it (it writes a few seconds after a change).</summary>
        public string Registro(string nome)
        {
            try
            {
                return XElement.Load(Valori).Elements("value").Where(v => (string)v.Attribute("name") == nome).Select(v => v.Value).FirstOrDefault();
            }
            catch (IOException) { return null; }
            catch (System.Xml.XmlException) { return null; }
        }

        /// <summary>Waits until the program has written its registry over the settings saved before it started.</summary>
        public void AttendiScrittura()
        {
            Attendi(() => File.GetLastWriteTimeUtc(Valori) != salvato && Registro("CAT") != null, "registry written");
        }

        public void AttendiRegistro(string nome, string valore)
        {
            Attendi(() => Registro(nome) == valore, "registry " + nome + "=" + valore);
        }

        /// <summary>Clicks the window at a point of its client area, as a user does.</summary>
        public void Clicca(int x, int y)
        {
            Process.Start("xdotool", "search --sync --onlyvisible --name \"PrisaZa - Ver\" mousemove --window %1 " + x + " " + y + " click 1").WaitForExit();
        }

        public static Socket Connetti(int porta)
        {
            Socket s = null;
            Attendi(() =>
            {
                try { s = new TcpClient("127.0.0.1", porta).Client; return true; }
                catch (SocketException) { return false; }
            }, "listening on " + porta);
            s.ReceiveTimeout = 10000;
            return s;
        }

        public static void Invia(Socket s, string comandi)
        {
            s.Send(Encoding.ASCII.GetBytes(comandi));
        }

        /// <summary>Reads what the program sends until it ends with the expected replies.</summary>
        public static void Ricevi(Socket s, string atteso)
        {
            string letto = "";
            var buffer = new byte[1000];
            while (letto.Length < atteso.Length)
            {
                int n = s.Receive(buffer);
                Assert.True(n > 0, "closed after: " + letto);
                letto += Encoding.ASCII.GetString(buffer, 0, n);
            }
            Assert.Equal(atteso, letto);
        }

        static void Attendi(Func<bool> condizione, string cosa)
        {
            for (int i = 0; i < 300; i++)
            {
                if (condizione())
                    return;
                Thread.Sleep(100);
            }
            throw new TimeoutException("not seen in 30 s: " + cosa);
        }

        static string TrovaRadice(string cartella)
        {
            while (!Directory.Exists(Path.Combine(cartella, "stubs")))
                cartella = Path.GetDirectoryName(cartella.TrimEnd(Path.DirectorySeparatorChar));
            return cartella;
        }

        public void Dispose()
        {
            if (Processo != null && !Processo.HasExited)
                Processo.Kill();
            Directory.Delete(home, true);
        }
    }
}
