/*
 * Starts the main form only when no other process holds this product's named mutex, so a second
 * launch exits at once. A numeric first argument becomes a category value, written with an
 * AutoStart flag under the form's registry key before the form loads its parameters and runs.
 */
using System;
using System.Windows.Forms;

namespace PrisaZa
{
    static class Program
    {
        /// <summary>
        /// Holds the single instance Mutex.
        /// </summary>
        static System.Threading.Mutex mutex;

        [STAThread]
        static void Main(string[] args)
        {
            bool mutexIsNew;
            // Because the mutex is owned on creation, mutexIsNew is false whenever another running
            // instance already created it.
            mutex = new System.Threading.Mutex(true, Application.ProductName, out mutexIsNew);
            if (mutexIsNew)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Form1 f = new Form1();
                if (args.Length > 0)
                {
                    int catIndex = -1;
                    // An argument that is not a number leaves catIndex at -1, so nothing is stored.
                    if (!int.TryParse(args[0], out catIndex))
                        catIndex = -1;

                    // Four codes map to 1 to 4, while any other number passes through unchanged,
                    // so an argument of 5 stores 5 and -3 stores nothing.
                    switch (catIndex)
                    {
                        case 706:
                            catIndex = 1;
                            break;
                        case 7000:
                            catIndex = 2;
                            break;
                        case 7100:
                            catIndex = 3;
                            break;
                        case 7300:
                            catIndex = 4;
                            break;
                        default:
                            break;
                    }
                    if (catIndex > -1)
                    {
                        Microsoft.Win32.Registry.SetValue(f.GetKeyName(), "CAT", catIndex);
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
