/*
 * The program's start. MainWindow has no XAML (MainWindow.Layout.xaml.cs builds it in code), so
 * App creates it and shows it as the first and main window; the other windows read it through
 * Application.Current.MainWindow.
 */
using System.Windows;

namespace AutoCallAssistant
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();
            this.MainWindow = mainWindow;
            mainWindow.Show();
        }
    }
}
