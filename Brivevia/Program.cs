using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlneNo;
using Brivevia.Forms;
using Serilog;

namespace Brivevia
{
    internal static class Program
    {
        /// <summary>
        /// Shows the splash while the server lists load off the UI thread, then opens MainWindow.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "brivevia.log"))
                .CreateLogger();
            try
            {
                KeyManager.InitializeKeys();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                using (var splash = new ProgressbarForm())
                {
                    serverInfo.ConnectionAttempt = (attempt, max) =>
                        splash.SetStatus($"Connecting to the server ({attempt}/{max})...");
                    // Started once the splash is up: before its handle exists, its calls are dropped.
                    splash.Shown += (_, _) => Task.Run(() =>
                    {
                        new serverInfo().DataReadFromSql();
                        splash.ReleaseTopMost();
                        splash.CloseSplash();
                    });
                    Application.Run(splash);
                }

                Application.Run(new MainWindow());
            }
            finally
            {
                Log.CloseAndFlush();
            }
        }
    }
}
