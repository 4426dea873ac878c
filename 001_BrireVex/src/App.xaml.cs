using System.Linq;
using System.Windows;

namespace BrireVex
{
    /// <summary>
    /// The writing pad program. Switches: -autoRun (started at logon by the Run key SetAutoRun
    /// writes), -debug (MyTracer writes its log).
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MyTracer.WriteLine("App start" + (e.Args.Contains("-autoRun") ? ", by autorun" : ""));
            // The window closes itself in its constructor when it cannot start (ErrorReport: the
            // signed config is missing or fails verification); the closed window is not shown and
            // the program ends.
            MainWindow window = new MainWindow();
            if (Windows.Cast<Window>().Contains(window))
            {
                window.Show();
            }
            else
            {
                Shutdown();
            }
        }
    }
}
