using System.Windows;

namespace BelveNex.BPAServer.ConfigEditor
{
    /// <summary>
    /// The start of the program
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow window = new MainWindow();
            // MainWindow closes itself in its constructor when neither config file exists, and a closed
            // window has left Windows and cannot be shown; the program then ends.
            if (Windows.Count > 0)
                window.Show();
        }
    }
}
