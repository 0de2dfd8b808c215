/*
 * Names the main thread and sets up WinForms rendering. It stores a
 * WindowsFormsSynchronizationContext in ThreadUtils before MainForm runs, so that code using
 * ThreadUtils can post back to this UI thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Melvinor.Diagnostics;
using Melvinor.Threading;

namespace FWUUI
{
    static class Program
    {
		public static Logger Log = new Logger("FWU-APP");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Thread.CurrentThread.Name = "Main";
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
			ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext();
			Application.Run(new MainForm());
        }
    }
}
