/*
 * Serves a version file matching PrisaZa.exe's own file version from a local Python HTTP server,
 * points the program's http_proxy at that server, and expects today's date to appear in the
 * LastUpd registry value.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PrisaZa.Tests
{
    public class AggiornamentiTests
    {
        [Fact]
        public void VersioneUgualeAllAvvioSalvaLastUpd()
        {
            string cartella = Path.Combine(Path.GetTempPath(), "prisaza-upd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(cartella, "Versions"));
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrisaZa.exe");
            File.WriteAllText(Path.Combine(cartella, "Versions", "PrisaZa.txt"), FileVersionInfo.GetVersionInfo(exe).FileVersion);
            var server = Process.Start(new ProcessStartInfo("python3", Path.Combine(Avvio.Radice, "stubs", "updates", "server.py") + " 52116 " + cartella) { UseShellExecute = false });
            try
            {
                // Blocks until the server accepts connections, so the program never starts before
                // the server can answer it.
                Avvio.Connetti(52116).Close();
                using (var p = new Avvio().Avvia("", "http://127.0.0.1:52116"))
                    p.AttendiRegistro("LastUpd", DateTime.Now.Date.ToString());
            }
            finally
            {
                // Killing the server in finally frees port 52116 even when the registry wait times
                // out.
                server.Kill();
                Directory.Delete(cartella, true);
            }
        }
    }
}
