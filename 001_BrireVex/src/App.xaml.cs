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
        }
    }
}
