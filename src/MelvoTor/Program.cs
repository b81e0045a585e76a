/*
 * Sets the UI culture for this thread and for new threads from the stored language code, then runs
 * MainForm.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace MelvoTor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(LanguageSet.GetLang());
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
