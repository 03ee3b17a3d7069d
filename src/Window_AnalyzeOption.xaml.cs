/*
 * Lets the user choose single-card or multi-card analysis while the main window is locked. Each
 * button clears userCloseWindows before closing, so Window_Closed reports a cancellation only when
 * the window was closed some other way. The buttons then hand control to the main window's folder
 * step or to the multi-card window.
 */
using System;
using System.Windows;

namespace AutoCallAssistant
{
    public partial class Window_AnalyzeOption : Window
    {
        MainWindow appMainWindow = (MainWindow)Application.Current.MainWindow;

        bool userCloseWindows;

        public Window_AnalyzeOption()
        {
            InitializeComponent();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            this.FontFamily = appMainWindow.FontFamily;
            userCloseWindows = true;
            appMainWindow.LockUI();
            UI_Label_USBDrive.Content = appMainWindow.usbDrivePath + "盘";
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (userCloseWindows)
            {
                appMainWindow.InTheEnd("您刚刚取消了分析操作。");
                appMainWindow.Focus();
            }
        }

        private void UI_Button_Analyze_Single_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closed right away, so the flag must be cleared first.
            userCloseWindows = false;
            this.Close();
            appMainWindow.analyzeOption = "Single";
            appMainWindow.analyze_3rd_CreateFolders();
        }

        private void UI_Button_Analyze_Multiple_Click(object sender, RoutedEventArgs e)
        {
            userCloseWindows = false;
            this.Close();
            Window_AnalyzeMultiple wd = new Window_AnalyzeMultiple();
            wd.Owner = appMainWindow;
            wd.Show();
        }

    }
}
