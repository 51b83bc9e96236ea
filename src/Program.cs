using System;
using System.IO;
using System.Windows.Forms;

namespace dummyReader
{
    static class Program
    {
        /// <summary>
        /// Opens the main window, which restores the saved instances from instances.xml beside
        /// the program and saves them again when it closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormInstances(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "instances.xml")));
        }
    }
}
