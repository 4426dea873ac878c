// Stand-in for the online updater (it asks the product's update server for a newer version and
// offers to install it), not in this repository. With no server it finds no update: RunUpdate and
// CheckNow never call back, and SollaNoUpdateDlg is a plain window that shows the message and
// version it is given.
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyvoVio
{
    public class SollaNoUpdate
    {
        public void RunUpdate(Window owner, string strApPath, string strInfoFolder, Action<string, string, string> updateHandler)
        {
            BrireVex.MyTracer.WriteLine("Online update: no update server, no update found");
        }
    }

    public static class AutoUpdater
    {
        public static void CheckNow()
        {
            BrireVex.MyTracer.WriteLine("Online update: no update server, no update found");
        }
    }

    public class SollaNoUpdateDlg : Window
    {
        public SollaNoUpdateDlg(string strMessage, string strSetupFile, string strVersion)
        {
            Title = strVersion;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new TextBlock { Text = strMessage + Environment.NewLine + strVersion, Margin = new Thickness(16) };
        }
    }
}
