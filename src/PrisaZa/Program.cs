using System;
using System.Windows.Forms;

namespace PrisaZa
{
    static class Program
    {
        /// <summary>
        /// Sets the single instance Mutex to 'm'.
        /// </summary>
        static System.Threading.Mutex m;

        [STAThread]
        static void Main(string[] args)
        {
            bool mutexIsNew;
            // The mutex is named after the product, so a second copy gets mutexIsNew false and
            // exits without opening a window.
            m = new System.Threading.Mutex(true, Application.ProductName.ToString(), out mutexIsNew);
            if (mutexIsNew)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Form1 f = new Form1();
                if (args.Length > 0)
                {
                    int catPort = -1;
                    // An argument that is not a number leaves catPort at -1, so nothing is stored.
                    if (!int.TryParse(args[0].ToString(), out catPort))
                        catPort = -1;

                    // Maps model numbers to selection indexes, for example 7300 becomes 4; any
                    // other value stays unchanged.
                    switch (catPort)
                    {
                        case 706:
                            catPort = 1;
                            break;
                        case 7000:
                            catPort = 2;
                            break;
                        case 7100:
                            catPort = 3;
                            break;
                        case 7300:
                            catPort = 4;
                            break;
                        default:
                            break;
                    }
                    if (catPort > -1)
                    {
                        // Both values are written before CaricaParametri so that the reload picks
                        // them up.
                        Microsoft.Win32.Registry.SetValue(f.GetKeyName(), "CAT", catPort);
                        Microsoft.Win32.Registry.SetValue(f.GetKeyName(), "AutoStart", true);
                        f.CaricaParametri();
                    }

                }
                Application.Run(f);
            }

            return;
        }
    }
}
