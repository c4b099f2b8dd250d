/*
 * Bridges TCP clients to a radio control (CAT) extension picked from a combo box: Avvia checks the
 * IP and port, starts the selected native extension, hands it this window's handle and starts a
 * listener thread that gives each client its own reader thread. Each reader passes received text
 * to ElaboraMessaggio, which parses tag-style commands of the form "<name:length>value", calls the
 * extension and answers every client through Invia. When automatic reply is on, reports that
 * arrive as window messages go out to the clients in the same format. Settings live in a per-user
 * registry key: they are loaded when the form is built and saved whenever a control changes. Ferma
 * stops the listener and closes all connections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text;
using System.Diagnostics;
using System.Security.Permissions;
using System.IO;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;

namespace PrisaZa
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Full registry path passed to Registry.GetValue and SetValue for every setting. It names
        /// the same key that subkey names relative to HKEY_CURRENT_USER.
        /// </summary>
        private const string keyName = @"HKEY_CURRENT_USER\Software\TORVOLIA\PrisaZa";

        /// <summary>
        /// Stop flag read by the listener loop and by every reader loop. Ferma sets it, and Avvia
        /// clears it before a new listener starts.
        /// </summary>
        private bool ferma = false;
        private bool debug = false;
        /// <summary>
        /// When true, WndProc forwards the frequency, mode and split reports it receives to the
        /// clients. It mirrors the automatic-reply check box.
        /// </summary>
        private bool autorisposta = false;
        /// <summary>
        /// Last PTT state commanded by CmdTX or CmdRX. CmdSendTX reports this flag, not a value
        /// read back from the radio.
        /// </summary>
        private bool tx = false;
        /// <summary>
        /// True while data mode has been switched on through the 7100 or 7300 extension. The mode
        /// handlers read it together with modoatt to skip repeated mode changes and to switch data
        /// mode off when a plain mode is set.
        /// </summary>
        private bool dataatt = false;
        /// <summary>
        /// Set during CaricaParametri so that the change events fired while controls are filled do
        /// not make SalvaParametri write back half-loaded values.
        /// </summary>
        private bool caricamento = false;
        private const string userRoot = "HKEY_CURRENT_USER";
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER. CaricaParametri creates it, so on a first run the
        /// later GetValue calls return their defaults instead of null.
        /// </summary>
        private const string subkey = "Software\\TORVOLIA\\PrisaZa";

        public bool bConnesso;

        /// <summary>
        /// The Win32 CS_NOCLOSE class style, OR-ed into the window class in CreateParams to disable
        /// the close button.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 0x200;

        /// <summary>
        /// Last mode code sent to or read from the radio, from 1 to 9 for a known mode. It stays -1
        /// until the first one, so the first set-mode request is never skipped as a repeat.
        /// </summary>
        private int modoatt= -1;
        /// <summary>
        /// Last frequency read from or written to the radio, in the extension's raw units (before
        /// the division by 1000 used for replies). It stays -1 until then.
        /// </summary>
        private double fratt = -1;


        /// <summary>
        /// Name/value pairs that TornaTuttiPar parses out of the current command. The list is
        /// cleared on each parse and shared by all reader threads, which is why ElaboraMessaggio
        /// locks it.
        /// </summary>
        private List<Parametri> ListaPar = new List<Parametri>();

        /// <summary>
        /// Private window message number, 900 above the Win32 WM_USER base. The WM_GET* and WM_EXIT
        /// constants below are not message numbers but wParam values carried inside this one
        /// message.
        /// </summary>
        const int WM_USER = 0x0400 + 900;
        const int WM_GETFREQUENCY = 0;
        const int WM_GETMODE = 2;
        const int WM_GETFILTER = 4;
        const int WM_GETSPLIT = 6;
        const int WM_EXIT = 12;
        const int WM_GETSIGNAL = 19;
        const int WM_GETSQL = 20;

        /// <summary>
        /// Chooses which native extension each call goes to. It holds a CatArray entry set by
        /// Avvia; a value matching none of the cases makes every switch do nothing.
        /// </summary>
        public int Cat = 0;

        /// <summary>
        /// Maps cmbCAT.SelectedIndex to Cat, so the combo items and this array must stay in the
        /// same order. For example, index 0 maps to 0 and index 4 to 7300.
        /// </summary>
        int[] CatArray = new int[] { 0, 706, 7000, 7100, 7300 };

        /// <summary>
        /// Mode code n (1 to 9) is mode[n - 1]. ConvertiModo does the reverse, so "USB" is 2 and an
        /// unknown name is 0.
        /// </summary>
        string[] mode = new string[] { "LSB", "USB", "AM", "CW", "RTTY", "FM", "WFM", "CW-R", "RTTY-R" };

        //WINSOCK

        int MaxConnected = 400;
        static Dictionary<string, string> clients = new Dictionary<string, string>();
        /// <summary>
        /// Static counter for connection ids, shared across threads. WaitingForClient wraps it back
        /// to 1 after 10000.
        /// </summary>
        static long connectId = 0;

        /// <summary>
        /// Builds the controls, puts the file version in the title, then loads settings. Loading
        /// must come after InitializeComponent because CaricaParametri writes into the controls.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            Text = "PrisaZa - Ver " + GetVersion();
            CaricaParametri();
        }


        public string GetKeyName()
        {
            return keyName;
        }

        /// <summary>
        /// Adds the no-close class style whenever the window handle is created. The form can then
        /// only be left through the Exit buttons or hidden to the tray.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= CP_NOCLOSE_BUTTON;
                return cp;
            }
        }


        /// <summary>
        /// Minimizing hides the form and shows the tray icon with a 500 ms balloon. Returning to
        /// Normal hides the icon again, so this handler shows either the form or the icon, not
        /// both.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            notifyIcon1.BalloonTipTitle = "PrisaZa.";
            notifyIcon1.BalloonTipText = "PrisaZa started.\nDouble click to open.";

            if (WindowState == FormWindowState.Minimized)
            {
                notifyIcon1.Visible = true;
                notifyIcon1.ShowBalloonTip(500);
                this.Hide();
            }
            else if (WindowState == FormWindowState.Normal)
            {
                notifyIcon1.Visible = false;
            }
        }

        /// <summary>
        /// A double-click on the tray icon brings the form back. Setting Normal fires Form1_Resize,
        /// which hides the tray icon.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// With auto-start checked, the form hides at its first showing and starts listening at
        /// once, using the settings the constructor loaded.
        /// </summary>
        private void Form1_Show(object sender, EventArgs e)
        {
            if (ckAutoStart.Checked)
            {
                Hide();
                Avvia();
            }
        }

        /// <summary>
        /// Calls ExtInit on the extension chosen by the Cat field, which Avvia sets before calling
        /// here. A false result or an exception shows a message box and returns false, and Avvia
        /// then stops before touching the listener.
        /// </summary>
        public bool Inizializza(int dll)
        {
            try
            {
                bool ok = false;

                switch (Cat)
                {
                    case 0:
                        ok = CatPridaniaExtensionNative.ExtInit();
                        break;
                    case 706:
                        ok = PridaniaExtension706Native.ExtInit();
                        break;
                    case 7000:
                        ok = PridaniaExtension7kNative.ExtInit();
                        break;
                    case 7100:
                        ok = PridaniaExtension71kNative.ExtInit();
                        break;
                    case 7300:
                        ok = PridaniaExtension73kNative.ExtInit();
                        break;
                }

                if (ok == false)
                {
                    MessageBox.Show("Error starting CAT.", "PrisaZa", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                return ok;
            }
            catch
            {
                MessageBox.Show("Error starting CAT", "PrisaZa", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

        }

        /// <summary>
        /// Handles the private WM_USER message: wParam picks the report and lParam carries its
        /// value. SettahWnd gives this window's handle to the extension. Every message, handled or
        /// not, still reaches base.WndProc.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_USER)
            {
                int wParam = m.WParam.ToInt32();
                string s, res;
                double f;
                switch (wParam)
                {
                    case WM_GETFREQUENCY:
                        if (autorisposta)
                        {
                            // The value is divided by 1000 and formatted with en-US grouping. For
                            // example, 14074000 becomes 14074, formatted "14,074.000" and sent as
                            // "<CmdFreq:10>14,074.000", where 10 is the character count. Zero or
                            // negative values are sent without the division.
                            f = m.LParam.ToInt32();
                            if (f > 0)
                                f /= 1000;
                            res = "<CmdFreq:";
                            s = f.ToString("####,###.000", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            res += s.Length.ToString() + ">" + s;
                            Invia(res);
                        }
                        break;
                    case WM_GETMODE:
                        if (autorisposta)
                        {
                            // Codes outside 1 to 9 are dropped without a reply, since mode has
                            // nine entries. Code 2 is sent as "<CmdMode:3>USB".
                            int mo = m.LParam.ToInt32();
                            if (mo < 1 || mo > 9)
                                break;

                            res = "<CmdMode:";
                            s = mode[mo - 1];
                            res += s.Length.ToString() + ">" + s;


                            Invia(res);
                        }
                        break;
                    // Exit report: stops listening and quits whether or not automatic reply is on.
                    case WM_EXIT:
                        Ferma();
                        Application.Exit();
                        break;
                    case WM_GETSPLIT:
                        if (autorisposta)
                        {
                            // Any positive lParam reports ON and zero or below reports OFF; the
                            // length 3 or 2 matches the value text.
                            int split = m.LParam.ToInt32();
                            s = "<CmdSplit:";
                            if (split > 0)
                            {
                                s = s + "3>ON";
                            }
                            else
                            {
                                s = s + "2>OFF";
                            }


                            Invia(s);
                        }
                        break;
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Sends one reply to every connected client, then logs it when debug is on. It is called
        /// from reader threads as well as from the UI thread.
        /// </summary>
        public void Invia(string s)
        {
            SendDataToAllClient(s);

            if (debug)
            {
                writeLog("Out -> " + s);
            }
        }

        delegate void StringArgReturningVoidDelegate(string text);

        /// <summary>
        /// Reader threads reach here through ElaboraMessaggio, so InvokeRequired routes the call
        /// back onto the UI thread, and Invoke waits until the text is appended. Moving the caret
        /// to the end scrolls the box to the newest line.
        /// </summary>
        private void writeLog(string text)
        {
            if (tbLog.InvokeRequired)
            {
                StringArgReturningVoidDelegate d = new StringArgReturningVoidDelegate(writeLog);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                tbLog.Text += text;
                tbLog.Text += Environment.NewLine;

                tbLog.SelectionStart = tbLog.Text.Length;
                tbLog.ScrollToCaret();
            }
        }

        /// <summary>
        /// Parses the "&lt;parameters:n&gt;" header, then each following "&lt;name:len&gt;value"
        /// tag, into ListaPar. For "&lt;parameters:23&gt;&lt;xcvrfreq:10&gt;14,074.000", the count
        /// 23 is read only to check that it is nonzero. The loop then cuts past each tag at the
        /// index TornaParametro returns, and stops when that index is 0 or reaches the end of the
        /// text.
        /// </summary>
        private void TornaTuttiPar(string msg)
        {
            ListaPar.Clear();

            if (!msg.Contains("<parameters:"))
                return;

            // 12 is the length of "<parameters:", so the header's number starts at this index.
            int idxStart = msg.IndexOf("<parameters:") + 12;
            string msgRed = msg.Substring(idxStart);
            int idxEnd = msgRed.IndexOf(">");

            if (idxEnd < 1)
                return;

            int.TryParse(msgRed.Substring(0, idxEnd), out idxStart);

            // A missing, unparsable or zero count leaves ListaPar empty.
            if (idxStart == 0)
                return;

            do
            {
                // On the first pass this skips past the header's '>'; on later passes it skips
                // past the last value character returned by the previous TornaParametro call.
                msgRed = msgRed.Substring(idxEnd + 1);
                idxEnd = TornaParametro(msgRed);
                if (idxEnd >= msgRed.Length)
                    idxEnd = 0;
            } while (idxEnd > 0);
        }

        /// <summary>
        /// Reads one tag at the start of msg and adds it to ListaPar. It returns the index of the
        /// value's last character, or 0 when no tag can be read. For
        /// "&lt;xcvrfreq:10&gt;14,074.000" it adds ("xcvrfreq", "14,074.000") and returns 12 + 10 =
        /// 22.
        /// </summary>
        private int TornaParametro(string msg)
        {
            int start = msg.IndexOf("<");

            if (start < 0)
                return 0;

            int end1 = msg.IndexOf(":");
            if (end1 < 1)
                return 0;

           // The name runs from after '<' up to the first ':'. The length end1 - 1 assumes the tag
           // starts at index 0, which TornaTuttiPar's cutting provides.
           string par = msg.Substring(start + 1, end1 - 1);

            string val = "";

            start = end1 + 1;
            end1 = msg.IndexOf(">");
            if (end1 <= start)
                return 0;

            int end2 = 0;
            // A missing or zero length gives an empty value, and the tag is still added. If the
            // length runs past the end of msg, Substring throws, and the exception ends up in
            // ReadSocket's catch.
            int.TryParse(msg.Substring(start, end1 - start), out end2);
            if (end2 != 0)
            {
                val = msg.Substring(end1 + 1, end2);
            }

            ListaPar.Add(new Parametri(par, val));

            // end1 is the index of '>', so adding the length gives the index of the value's last
            // character.
            end1 = end1 + end2;
            return end1;
        }

        /// <summary>
        /// Runs on each client's reader thread. The text is split on "&lt;command:" so that one
        /// read can carry several commands, and each piece gets its prefix back. The name is then
        /// read by its declared length, so anything after it (parameters, or NUL characters from
        /// the read buffer) is not part of the name. Unknown command names are ignored.
        /// </summary>
        public void ElaboraMessaggio(string msgori)
        {
            if (debug)
            {
                writeLog("In -> " + msgori);
            }

            string command;
            string res, sres;
            int parlun = 0;
            int idxEnd;
            string[] s = (new String[] { "<command:" });
            string[] stringheMultiple = msgori.Split(s, StringSplitOptions.RemoveEmptyEntries);
            // The lock is held for the whole loop because TornaTuttiPar overwrites ListaPar and
            // the handlers then read it, while other reader threads may do the same at once.
            lock (ListaPar)
            foreach (string msg in stringheMultiple)
            {
                string mso = "<command:" + msg;
                if ((mso.Substring(0, 9) == "<command:") && (mso.Length > 9))
                {
                    parlun = 0;
                    // In "<command:10>CmdGetFreq" the '>' is at index 11, so idxEnd is 2, the
                    // digit count; 9 is the length of "<command:". A malformed header returns from
                    // the method, so any later commands in the same read are dropped as well.
                    idxEnd = mso.IndexOf(">") - 9;
                    if (idxEnd < 1)
                        return;

                    int.TryParse(mso.Substring(9, idxEnd), out parlun);
                    if (parlun == 0)
                        return;

                    // The name starts after the '>' (9 + digit count + 1, which is 12 in the
                    // example) and is parlun characters long.
                    command = mso.Substring(9 + idxEnd + 1, parlun);

                    double f = 0;
                    int m = 0;
                    string s2;

                    switch (command)
                    {
                        case "CmdGetFreq":
                        case "CmdGetTXFreq":
                        // All three read the frequency from the radio and reply
                        // "<CmdFreq:len>value" in the same format as the WM_GETFREQUENCY report.
                        case "CmdSendFreq":

                            switch (Cat)
                            {
                                case 0:
                                    f = CatPridaniaExtensionNative.ExtGetFrequency();
                                    break;
                                case 706:
                                    f = PridaniaExtension706Native.ExtGetFrequency();
                                    break;
                                case 7000:
                                    f = PridaniaExtension7kNative.ExtGetFrequency();
                                    break;
                                case 7100:
                                    f = PridaniaExtension71kNative.ExtGetFrequency();
                                    break;
                                case 7300:
                                    f = PridaniaExtension73kNative.ExtGetFrequency();
                                    break;
                            }

                            fratt = f;

                            if (f > 0)
                                f /= 1000;
                            res = "<CmdFreq:";
                            sres = f.ToString("####,###.000", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            res += sres.Length.ToString() + ">" + sres;

                            Invia(res);

                            break;

                        case "CmdSetFreq":
                        case "CmdSetTxFreq":
                        // These only hand their parameters to ElaboraParametri, which acts on
                        // xcvrfreq, xcvrmode and preservesplitanddual and ignores other names.
                        case "CmdSetFreqMode":
                            TornaTuttiPar(mso);
                            if (ListaPar.Count > 0)
                                ElaboraParametri(command);
                            break;

                        case "CmdSetMode":

                            TornaTuttiPar(mso);

                            if (ListaPar.Count <= 0)
                                break;

                            // Only the first parameter is used, whatever its name. A repeat of the
                            // current mode is skipped unless data mode is on; in that case the
                            // mode is set again so the 7100 and 7300 branches can turn data mode
                            // off.
                            m = ConvertiModo(ListaPar[0].Valore.ToUpper());

                            if (m == modoatt && dataatt == false)
                                break;

                            modoatt = m;

                            switch (Cat)
                            {
                                case 0:
                                    CatPridaniaExtensionNative.ExtSetMode(m);
                                    break;
                                case 706:
                                    PridaniaExtension706Native.ExtSetMode(m);
                                    break;
                                case 7000:
                                    PridaniaExtension7kNative.ExtSetMode(m);
                                    break;
                                case 7100:
                                    PridaniaExtension71kNative.ExtSetMode(m);
                                    if (dataatt == true)
                                    {
                                        PridaniaExtension71kNative.ExtSetDataMode(false);
                                        dataatt = false;
                                    }
                                    break;
                                case 7300:
                                    PridaniaExtension73kNative.ExtSetMode(m);
                                    if (dataatt == true)
                                    {
                                        PridaniaExtension73kNative.ExtSetDataMode(false);
                                        dataatt = false;
                                    }
                                    break;
                            }
                            break;

                        case "CmdSplit":
                            TornaTuttiPar(mso);

                            if (ListaPar.Count <= 0)
                                break;

                            int s1 = 0;
                            // Only "ON", in any letter case, turns split on; any other value turns
                            // it off.
                            if (ListaPar[0].Valore.ToUpper() == "ON")
                                s1 = 1;

                            switch (Cat)
                            {
                                case 0:
                                    CatPridaniaExtensionNative.ExtSetSplit(s1);
                                    break;
                                case 706:
                                    PridaniaExtension706Native.ExtSetSplit(s1);
                                    break;
                                case 7000:
                                    PridaniaExtension7kNative.ExtSetSplit(s1);
                                    break;
                                case 7100:
                                    PridaniaExtension71kNative.ExtSetSplit(s1);
                                    break;
                                case 7300:
                                    PridaniaExtension73kNative.ExtSetSplit(s1);
                                    break;
                            }
                            break;

                        case "CmdSelectVFO":
                            TornaTuttiPar(mso);
                            if (ListaPar.Count <= 0)
                                break;

                            int v=0;
                            // Zero or an unparsable value selects VFO A; any other number selects
                            // VFO B.
                            int.TryParse(ListaPar[0].Valore, out v);
                            switch (Cat)
                            {
                                case 0:
                                    if (v == 0)
                                        CatPridaniaExtensionNative.ExtSelectVFOA();
                                    else
                                        CatPridaniaExtensionNative.ExtSelectVFOB();
                                    break;
                                case 706:
                                    if (v == 0)
                                        PridaniaExtension706Native.ExtSelectVFOA();
                                    else
                                        PridaniaExtension706Native.ExtSelectVFOB();
                                    break;
                                case 7000:
                                    if (v == 0)
                                        PridaniaExtension7kNative.ExtSelectVFOA();
                                    else
                                        PridaniaExtension7kNative.ExtSelectVFOB();
                                    break;
                                case 7100:
                                    if (v == 0)
                                        PridaniaExtension71kNative.ExtSelectVFOA();
                                    else
                                        PridaniaExtension71kNative.ExtSelectVFOB();
                                    break;
                                case 7300:
                                    if (v == 0)
                                        PridaniaExtension73kNative.ExtSelectVFOA();
                                    else
                                        PridaniaExtension73kNative.ExtSelectVFOB();
                                    break;
                            }
                        break;


                        case "CmdTX":
                        case "CmdTx":
                            switch (Cat)
                            {
                                case 0:
                                    CatPridaniaExtensionNative.ExtPTT(1);
                                    break;
                                case 706:
                                    PridaniaExtension706Native.ExtPTT(1);
                                    break;
                                case 7000:
                                    PridaniaExtension7kNative.ExtPTT(1);
                                    break;
                                case 7100:
                                    PridaniaExtension71kNative.ExtPTT(1);
                                    break;
                                case 7300:
                                    PridaniaExtension73kNative.ExtPTT(1);
                                    break;
                            }
                            // Records the state for CmdSendTX; the radio itself is never asked.
                            tx = true;
                            break;

                        case "CmdRX":
                        case "CmdRx":
                            switch (Cat)
                            {
                                case 0:
                                    CatPridaniaExtensionNative.ExtPTT(0);
                                    break;
                                case 706:
                                    PridaniaExtension706Native.ExtPTT(0);
                                    break;
                                case 7000:
                                    PridaniaExtension7kNative.ExtPTT(0);
                                    break;
                                case 7100:
                                    PridaniaExtension71kNative.ExtPTT(0);
                                    break;
                                case 7300:
                                    PridaniaExtension73kNative.ExtPTT(0);
                                    break;
                            }
                            tx = false;
                            break;

                        case "CmdSendSplit":
                            switch (Cat)
                            {
                                case 0:
                                    m = CatPridaniaExtensionNative.ExtGetSplit();
                                    break;
                                case 706:
                                    m = PridaniaExtension706Native.ExtGetSplit();
                                    break;
                                case 7000:
                                    m = PridaniaExtension7kNative.ExtGetSplit();
                                    break;
                                case 7100:
                                    m = PridaniaExtension71kNative.ExtGetSplit();
                                    break;
                                case 7300:
                                    m = PridaniaExtension73kNative.ExtGetSplit();
                                    break;
                            }

                            // Same reply format as the WM_GETSPLIT report: a positive value means
                            // ON.
                            s2 = "<CmdSplit:";
                            if (m > 0)
                            {
                                s2 = s2 + "3>ON";
                            }
                            else
                            {
                                s2 = s2 + "2>OFF";
                            }


                            Invia(s2);

                            break;


                        case "CmdSendMode":

                            switch (Cat)
                            {
                                case 0:
                                    m = CatPridaniaExtensionNative.ExtGetMode();
                                    break;
                                case 706:
                                    m = PridaniaExtension706Native.ExtGetMode();
                                    break;
                                case 7000:
                                    m = PridaniaExtension7kNative.ExtGetMode();
                                    break;
                                case 7100:
                                    m = PridaniaExtension71kNative.ExtGetMode();
                                    break;
                                case 7300:
                                    m = PridaniaExtension73kNative.ExtGetMode();
                                    break;
                            }

                            // Out-of-range codes get no reply and leave modoatt unchanged.
                            if (m < 1 || m > 9)
                                break;

                            modoatt = m;

                            res = "<CmdMode:";
                            s2 = mode[m - 1];
                            res += s2.Length.ToString() + ">" + s2;

                            Invia(res);
                            break;

                        case "CmdSendTX":
                        case "CmdSendTx":
                            // The lengths 2 and 3 are the character counts of ON and OFF.
                            if (tx == true)
                            {
                                Invia("<CmdTX:2>ON");
                            }
                            else
                            {
                                Invia("<CmdTX:3>OFF");
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the parsed parameters in list order, so a frequency and a mode sent in one
        /// command are both applied, in the order they were sent.
        /// </summary>
        private void ElaboraParametri(string comando)
        {
            string f1;
            int f = 0;
            for (int t = 0; t < ListaPar.Count; t++)
            {
                string v;
                switch (ListaPar[t].Parametro.ToLower())
                {
                    case "xcvrfreq":
                        // Commas are removed. With a decimal point, the point is removed too, so
                        // "14,074.000" becomes 14074000. Without one, the number is multiplied by
                        // 1000, so "14074" also becomes 14074000.
                        f1 = ListaPar[t].Valore.Replace(",", "");
                        if (f1.IndexOf(".") != -1)
                        {
                            f1 = f1.Replace(".", "");
                            int.TryParse(f1, out f);
                        }
                        else
                        {
                            int.TryParse(f1, out f);
                            f = f * 1000;
                        }
                        fratt = f;
                        switch (Cat)
                        {
                            case 0:
                                CatPridaniaExtensionNative.ExtSetFrequency(f);
                                break;
                            case 706:
                                PridaniaExtension706Native.ExtSetFrequency(f);
                                break;
                            case 7000:
                                PridaniaExtension7kNative.ExtSetFrequency(f);
                                break;
                            case 7100:
                                PridaniaExtension71kNative.ExtSetFrequency(f);
                                break;
                            case 7300:
                                PridaniaExtension73kNative.ExtSetFrequency(f);
                                break;
                        }
                        break;
                    case "xcvrmode":
                        // Uses the same repeat check as CmdSetMode. On the 7100 and 7300
                        // extensions, DATA-U and DATA-L become USB and LSB with data mode switched
                        // on, and are skipped only when that exact state is already set. Any other
                        // value sets the plain mode and switches data mode off if it was on.
                        f = ConvertiModo(ListaPar[t].Valore.ToUpper());
                        if (f == modoatt && dataatt == false)
                            break;
                        switch (Cat)
                        {
                            case 0:
                                modoatt = f;
                                CatPridaniaExtensionNative.ExtSetMode(f);
                                break;
                            case 706:
                                modoatt = f;
                                PridaniaExtension706Native.ExtSetMode(f);
                                break;
                            case 7000:
                                modoatt = f;
                                PridaniaExtension7kNative.ExtSetMode(f);
                                break;
                            case 7100:
                                v = ListaPar[t].Valore.ToUpper();
                                if (v == "DATA-U")
                                {
                                    f = ConvertiModo("USB");
                                    if (f == modoatt && dataatt == true)
                                        break;
                                    modoatt = f;
                                    PridaniaExtension71kNative.ExtSetMode(f);
                                    if (dataatt==false)
                                    {
                                        PridaniaExtension71kNative.ExtSetDataMode(true);
                                        dataatt = true;
                                    }
                                }
                                else if (v == "DATA-L")
                                {
                                    f = ConvertiModo("LSB");
                                    if (f == modoatt && dataatt == true)
                                        break;
                                    modoatt = f;
                                    PridaniaExtension71kNative.ExtSetMode(f);
                                    if (dataatt == false)
                                    {
                                        PridaniaExtension71kNative.ExtSetDataMode(true);
                                        dataatt = true;
                                    }
                                }
                                else
                                {
                                    modoatt = f;
                                    PridaniaExtension71kNative.ExtSetMode(f);
                                    if (dataatt == true)
                                    {
                                        PridaniaExtension71kNative.ExtSetDataMode(false);
                                        dataatt = false;
                                    }
                                }
                                break;

                            case 7300:
                                v = ListaPar[t].Valore.ToUpper();
                                if (v == "DATA-U")
                                {
                                    f = ConvertiModo("USB");
                                    if (f == modoatt && dataatt == true)
                                        break;
                                    modoatt = f;
                                    PridaniaExtension73kNative.ExtSetMode(f);
                                    if (dataatt == false)
                                    {
                                        PridaniaExtension73kNative.ExtSetDataMode(true);
                                        dataatt = true;
                                    }
                                }
                                else if (v == "DATA-L")
                                {
                                    f = ConvertiModo("LSB");
                                    if (f == modoatt && dataatt == true)
                                        break;
                                    modoatt = f;
                                    PridaniaExtension73kNative.ExtSetMode(f);
                                    if (dataatt == false)
                                    {
                                        PridaniaExtension73kNative.ExtSetDataMode(true);
                                        dataatt = true;
                                    }
                                    
                                }
                                else
                                {
                                    modoatt = f;
                                    PridaniaExtension73kNative.ExtSetMode(f);
                                    if (dataatt == true)
                                    {
                                        PridaniaExtension73kNative.ExtSetDataMode(false);
                                        dataatt = false;
                                    }
                                }
                                break;
                        }
                        
                        break;
                    case "preservesplitanddual":
                        // Any value other than "Y" switches split off; "Y" leaves split as it is.
                        if (ListaPar[t].Valore.ToUpper() != "Y")
                        {
                            switch (Cat)
                            {
                                case 0:
                                    CatPridaniaExtensionNative.ExtSetSplit(0);
                                    break;
                                case 706:
                                    PridaniaExtension706Native.ExtSetSplit(0);
                                    break;
                                case 7000:
                                    PridaniaExtension7kNative.ExtSetSplit(0);
                                    break;
                                case 7100:
                                    PridaniaExtension71kNative.ExtSetSplit(0);
                                    break;
                                case 7300:
                                    PridaniaExtension73kNative.ExtSetSplit(0);
                                    break;
                            }
                        }
                        break;
                }

             }
        }

        /// <summary>
        /// Returns the 1-based position in mode: "LSB" gives 1, "RTTY-R" gives 9, and an unknown or
        /// lower-case name gives 0. Callers upper-case the value first.
        /// </summary>
        private int ConvertiModo(string modo)
        {
            return Array.IndexOf(mode, modo) + 1;
        }

        /// <summary>
        /// Passes this form's window handle, cast to int, to the selected extension; Avvia calls it
        /// after Inizializza. Reading Handle creates the handle if it does not exist yet.
        /// </summary>
        public void SettahWnd()
        {
            IntPtr hWnd = this.Handle;
            switch (Cat)
            {
                case 0:
                    CatPridaniaExtensionNative.ExtSetHwnd((int)hWnd);
                    break;
                case 706:
                    PridaniaExtension706Native.ExtSetHwnd((int)hWnd);
                    break;
                case 7000:
                    PridaniaExtension7kNative.ExtSetHwnd((int)hWnd);
                    break;
                case 7100:
                    PridaniaExtension71kNative.ExtSetHwnd((int)hWnd);
                    break;
                case 7300:
                    PridaniaExtension73kNative.ExtSetHwnd((int)hWnd);
                    break;
            }
        }

        /// <summary>
        /// Reads each setting, with a default for missing values, and writes it into its control.
        /// An exception stops loading at that point, leaves the remaining controls at their
        /// designer values and is swallowed. Loading also runs the update check when the last
        /// recorded check is missing or more than 30 days old.
        /// </summary>
        public void CaricaParametri()
        {
            caricamento = true;
            try
            {
                Registry.CurrentUser.CreateSubKey(subkey).Close();
                // CAT is stored as an integer. The default -1 means no selection, and Avvia then
                // asks for one.
                cmbCAT.SelectedIndex = (int)Registry.GetValue(keyName, "CAT", -1);
                txtIP.Text = Registry.GetValue(keyName, "IP", "0.0.0.0").ToString();
                txtPort.Text = Registry.GetValue(keyName, "Port", "52002").ToString();

                // The check boxes are saved as the text "True"/"False", so they are compared as
                // lower-cased text.
                if (Registry.GetValue(keyName, "AutoStart", "False").ToString().ToLower() == "true")
                    ckAutoStart.Checked = true;
                else
                    ckAutoStart.Checked = false;

                if (Registry.GetValue(keyName, "Associa", "False").ToString().ToLower() == "true")
                    ckAssocia.Checked = true;
                else
                    ckAssocia.Checked = false;

                // The flags are copied from the boxes here because the Click handlers that
                // normally keep them in step do not fire when Checked is set in code.
                autorisposta = ckAssocia.Checked;

                if (Registry.GetValue(keyName, "Debug", "False").ToString().ToLower() == "true")
                    ckAbilitaDebug.Checked = true;
                else
                    ckAbilitaDebug.Checked = false;

                debug = ckAbilitaDebug.Checked;

                DateTime _last;
                // A missing date defaults to DateTime.MinValue, far more than 30 days old, so the
                // check runs. An unparsable value leaves _last at MinValue, with the same result.
                DateTime.TryParse((string)Registry.GetValue(keyName, "LastUpd", DateTime.MinValue.ToString()), out _last);

                if ((DateTime.Now - _last).TotalDays > 30)
                    ControllaAggiornamenti();
            }
            catch
            {

            }
            caricamento = false;
        }
        /// <summary>
        /// Writes all settings at once; it is called from the control change handlers and from
        /// Avvia. It returns early while CaricaParametri fills the controls. Booleans are stored as
        /// text through ToString, and the index as a number.
        /// </summary>
        public void SalvaParametri()
        {
            if (caricamento)
                return;
            Registry.SetValue(keyName, "CAT", cmbCAT.SelectedIndex);
            Registry.SetValue(keyName, "IP", txtIP.Text);
            Registry.SetValue(keyName, "Port", txtPort.Text);
            Registry.SetValue(keyName, "AutoStart", ckAutoStart.Checked);
            Registry.SetValue(keyName, "Associa", ckAssocia.Checked);
            Registry.SetValue(keyName, "Debug", ckAbilitaDebug.Checked);

        }

        private void btnAvvia_Click(object sender, EventArgs e)
        {
            Avvia();
        }

        private void btnFerma_Click(object sender, EventArgs e)
        {
            Ferma();
        }

        /// <summary>
        /// Stops listening and closes sockets before leaving the message loop.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            Ferma();
            Application.Exit();
        }

        /// <summary>
        /// Like Exit, but also asks the selected extension to exit. Any exception is ignored so the
        /// application still quits.
        /// </summary>
        private void btnExitClose_Click(object sender, EventArgs e)
        {
            try
            {
                Ferma();
                switch (Cat)
                {
                    case 0:
                        CatPridaniaExtensionNative.ExtExit(1);
                        break;
                    case 706:
                        PridaniaExtension706Native.ExtExit(1);
                        break;
                    case 7000:
                        PridaniaExtension7kNative.ExtExit(1);
                        break;
                    case 7100:
                        PridaniaExtension71kNative.ExtExit(1);
                        break;
                    case 7300:
                        PridaniaExtension73kNative.ExtExit(1);
                        break;
                }
            }
            catch { }
            Application.Exit();
        }

        private void ControllaAggiornamenti()
        {
            try
            {
                string filename = Path.GetTempFileName();

                writeLog("Check for update...");

                using (WebClient client = new WebClient())
                {
                    client.DownloadFile("http://updates.example/Versions/PrisaZa.txt", filename);
                }
                string nversion = File.ReadAllText(filename);

                File.Delete(filename);

                string aversion = GetVersion();

                string nv = Regex.Replace(nversion.Trim(), @"[^0-9]", "0");
                int iv1 = 0;
                int.TryParse(nv, out iv1);

                string av = Regex.Replace(aversion, @"[^0-9]", "0");
                int iv2 = 0;
                int.TryParse(av, out iv2);

                if (iv2 < 0 || iv1 < 0)
                {
                    writeLog("Error get version: aver=" + iv2.ToString() + " - nver=" + iv1.ToString());
                    return;
                }

                if (iv1 > iv2)
                {
                    // The form is shown first, since it may be hidden in the tray when the check
                    // runs at start-up.
                    Show();

                    writeLog("New version available: " + nversion);
                    if (MessageBox.Show("New version available: " + nversion + Environment.NewLine + Environment.NewLine+"Download Now ?", "PrisaZa", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                        return;

                    Process.Start("http://www.radiodownloads.example");
                }
                else
                {
                    // The date is saved only when no newer version is found, so a declined update
                    // is offered again at the next start.
                    Registry.SetValue(keyName, "LastUpd", DateTime.Now.Date.ToString());
                    writeLog("PrisaZa is updated.");
                }
            }
            catch (WebException ex)
            {
                writeLog("Errore: " + ex.Status.ToString());
            }

        }

        /// <summary>
        /// Returns the file version of the running assembly, used in the title and in the update
        /// comparison.
        /// </summary>
        public string GetVersion()
        {
            return FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
        }


        /// <summary>
        /// Stops in this order: sets the stop flag, then stops the listener, so the blocking
        /// AcceptSocket in WaitingForClient throws and that thread ends. Next it closes client
        /// sockets that are still connected and aborts reader threads that are still alive. Finally
        /// it re-enables the start controls.
        /// </summary>
        public void Ferma()
        {
            ferma = true;

            if (tcpLsn != null)
            {
                tcpLsn.Stop();
                tcpLsn = null;
            }

            foreach (Socket skt in socketHolder.Values)
            {
                if (skt.Connected == true)
                {
                    skt.Close();
                }
            }

            foreach (Thread thr in threadHolder.Values)
            {
                if (thr.IsAlive == true)
                {
                    thr.Abort();
                }
            }

            writeLog("Stopped listening.");
            AbilitaTasti(true);
        }

        /// <summary>
        /// Checks the selection, IP and port, then starts the extension, registers the window
        /// handle and starts the listener thread. Settings are saved and the controls locked only
        /// after all of this succeeds. Any exception is logged rather than shown.
        /// </summary>
        public void Avvia()
        {
            try
            {
                if (cmbCAT.SelectedIndex < 0)
                {
                    Show();
                    MessageBox.Show("Please select CAT", "PrisaZa - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    cmbCAT.Focus();
                    return;
                }

                string pattern = @"\b(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";
                if (!Regex.IsMatch(txtIP.Text, pattern))
                {
                    MessageBox.Show("Invalid IP address", "PrisaZa - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    txtIP.Focus();
                    return;
                }

                int iport = 0;
                // Non-numeric text leaves 0 and is rejected. A port above 65535 is not rejected
                // here; the TcpListener constructor throws, and the catch below logs the error.
                int.TryParse(txtPort.Text, out iport);

                if (iport < 1)
                {
                    MessageBox.Show("Invalid Port", "PrisaZa - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    txtPort.Focus();
                    return;
                }

                // Cat must be set before Inizializza and SettahWnd, since both pick the extension
                // from it.
                Cat = CatArray[cmbCAT.SelectedIndex];

                // On failure, Inizializza has already shown a message, and nothing else is
                // started.
                if (Inizializza(Cat) == false)
                    return;

                SettahWnd();

                // Cleared before the accept thread starts so that its loop and the reader loops
                // run.
                ferma = false;

                // A listener is only created when none exists. Ferma sets tcpLsn to null, so each
                // Start after a Stop creates a new one.
                if (tcpLsn == null)
                {
                    tcpLsn = new TcpListener(IPAddress.Parse(txtIP.Text), iport);
                    tcpLsn.Start();
                    writeLog("Listen at: " + tcpLsn.LocalEndpoint.ToString());
                    // The accept loop runs on its own thread because AcceptSocket blocks.
                    Thread tTcpLsn = new Thread(new ThreadStart(WaitingForClient));
                    tTcpLsn.Start();
                }


                SalvaParametri();
                AbilitaTasti(false);

            }
            catch (Exception ex)
            {
                writeLog("Error starting: " + ex.ToString());
            }
        }

        /// <summary>
        /// true is the idle state: Start, CAT, IP and port enabled, Stop disabled. false is the
        /// listening state, in which the connection settings cannot change.
        /// </summary>
        public void AbilitaTasti(bool si)
        {
            btnAvvia.Enabled = si;
            btnFerma.Enabled = !si;
            cmbCAT.Enabled = si;
            txtIP.Enabled = si;
            txtPort.Enabled = si;
        }


        //WINSOCK

        TcpListener tcpLsn;


        static AutoResetEvent JobDone = new AutoResetEvent(false);

        /// <summary>
        /// Maps connection id to Socket. Entries are added to and removed from it and threadHolder
        /// under lock(this), the same lock SendDataToAllClient holds while it loops over the
        /// sockets.
        /// </summary>
        Hashtable socketHolder = new Hashtable();
        Hashtable threadHolder = new Hashtable();
        Hashtable userHolder = new Hashtable();

        bool keepUser = true;

        /// <summary>
        /// Blocks in AcceptSocket for each client, gives it a free id and starts a ReadSocket
        /// thread for it. Ids wrap from 10000 back to 1 and are bumped past ids still in use. Once
        /// 400 sockets are held, new sockets are accepted but get no reader thread. The loop ends
        /// when ferma is set or when the stopped listener throws, which the empty catch absorbs.
        /// </summary>
        public void WaitingForClient()
        {
            try
            {
                while (!ferma)
                {
                    Socket sock = tcpLsn.AcceptSocket();

                    if (connectId < 10000)
                        Interlocked.Increment(ref connectId);
                    else
                        connectId = 1;

                    if (socketHolder.Count < MaxConnected)
                    {
                        while (socketHolder.Contains(connectId))
                            Interlocked.Increment(ref connectId);

                        Thread thd = new Thread(new ParameterizedThreadStart(ReadSocket));

                        lock (this)
                        {
                            socketHolder.Add(connectId, sock);
                            threadHolder.Add(connectId, thd);
                        }

                        // The id goes in as a boxed long, which ReadSocket unboxes with (long).
                        thd.Start(connectId);
                    }
                }
            }
            catch
            {
            }
        }

        private ASCIIEncoding ASCII = new ASCIIEncoding();

        /// <summary>
        /// Polls one client's socket until ferma is set or the client goes away. A Receive of 0
        /// bytes means the peer closed; an exception ends the loop only if the socket is no longer
        /// connected. The socket is then closed, and CloseTheThread removes it and ends this
        /// thread.
        /// </summary>
        public void ReadSocket(object id)
        {
            long realId = (long)id;
            Socket s = (Socket)socketHolder[realId];

            while (!ferma)
            {
                if (s.Connected == true)
                {
                    byte[] buffer = new byte[1000];
                    try
                    {
                        if (s.Receive(buffer, SocketFlags.None) > 0)
                        {
                            // Decodes all 1000 bytes, so the string carries NUL characters after
                            // the received data. ElaboraMessaggio reads commands by their declared
                            // lengths, so those characters are not taken as part of a command
                            // name.
                            string response = System.Text.Encoding.ASCII.GetString(buffer);

                            if (response.Length > 0)
                            {
                                ElaboraMessaggio(response);
                            }
                        }
                        else
                        {
                            keepUser = false;
                            break;
                        }
                    }
                    catch
                    {
                        if (s.Connected == false)
                        {
                            keepUser = false;
                            break;
                        }
                    }
                }

                // A short pause on each pass. Since Receive blocks, it mainly matters while the
                // socket is not connected.
                Thread.Sleep(1);
            }

            s.Close();
            CloseTheThread(realId);
        }

        /// <summary>
        /// Removes the id from both tables under the shared lock, then aborts the calling thread,
        /// which is the reader itself, so nothing after this call in ReadSocket runs.
        /// </summary>
        private void CloseTheThread(long realId)
        {
            if (keepUser == false)
                userHolder.Remove(realId);

            Thread currentThread = (Thread)threadHolder[realId];

            lock (this)
            {
                socketHolder.Remove(realId);
                threadHolder.Remove(realId);
            }

            currentThread.Abort();
        }

        /// <summary>
        /// Holds lock(this) so that a reader removing its socket cannot change the table during the
        /// loop. The same text is encoded as ASCII and sent to each connected client.
        /// </summary>
        private void SendDataToAllClient(string str)
        {
            lock (this)
            foreach (Socket skt in socketHolder.Values)
            {
                if (skt.Connected == true)
                {
                    Byte[] byData = ASCII.GetBytes(str);

                    skt.Send(byData, byData.Length, SocketFlags.None);
                }
            }
        }

        /// <summary>
        /// Hides the form directly. Unlike minimizing, this does not go through Form1_Resize, so
        /// the tray icon and balloon are left as they are.
        /// </summary>
        private void btnMinimize_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void cmbCAT_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SalvaParametri();
        }

        /// <summary>
        /// Saves on every keystroke; SalvaParametri writes all settings each time.
        /// </summary>
        private void txtPort_TextChanged(object sender, EventArgs e)
        {
            SalvaParametri();
        }

        private void ckAutoStart_CheckedChanged(object sender, EventArgs e)
        {
            SalvaParametri();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            ControllaAggiornamenti();
        }

        /// <summary>
        /// Updates the flag that Invia and ElaboraMessaggio read, then saves.
        /// </summary>
        private void ckAbilitaDebug_Click(object sender, EventArgs e)
        {
            debug = ckAbilitaDebug.Checked;
            SalvaParametri();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            tbLog.Text = "";
        }

        /// <summary>
        /// Updates autorisposta, which WndProc checks before forwarding reports, then saves.
        /// </summary>
        private void ckAssocia_Click(object sender, EventArgs e)
        {
            autorisposta = ckAssocia.Checked;
            SalvaParametri();
        }

        private void txtIP_TextChanged_1(object sender, EventArgs e)
        {
            SalvaParametri();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the help page with the system's default handler for web addresses.
            Process.Start("http://www.radiodownloads.example/prisazahelp.html");
        }
    }
}
