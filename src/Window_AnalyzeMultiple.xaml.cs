/*
 * Backs up several memory cards into one timestamped collection folder before a combined analysis.
 * Window_Initialized creates the folder and starts the first backup at once. UI_Button_Next_Click
 * finds a removable drive holding the two required log files. On a BackgroundWorker it moves the
 * card's logs and recordings into a numbered per-card subfolder and copies the SMS database if
 * present. After an eject, StartDetectingUSB polls for the next valid card and starts its backup.
 * The shared flags decide whether a close counts as a cancel and when polling stops.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace AutoCallAssistant
{
    public partial class Window_AnalyzeMultiple : Window
    {
        /// <summary>
        /// The cast runs as a field initializer, so this window can only be built once the
        /// application's main window is a MainWindow.
        /// </summary>
        MainWindow appMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// Names the card being backed up, both in its folder "卡N" and in the status text. It is
        /// raised after every backup that found a card, so a failed search reuses the same number.
        /// </summary>
        int sequenceNumber;
        /// <summary>
        /// Stays true until Finish hands over to analysis, so Window_Closing treats any other close
        /// as a cancellation that needs confirmation.
        /// </summary>
        bool userCloseWindow;
        /// <summary>
        /// Read by the polling worker on its own thread on every pass; setting it ends the loop and
        /// stops the next backup from starting.
        /// </summary>
        bool stopDetectingUSB;
        /// <summary>
        /// True while a polling worker runs, so only one poller exists at a time.
        /// </summary>
        bool detectingUSB;

        public Window_AnalyzeMultiple()
        {
            InitializeComponent();
        }
        private void Window_Initialized(object sender, EventArgs e)
        {
            UI_Button_RemoveUSB.Visibility = Visibility.Hidden;
            UI_Label_RemoveUSB.Visibility = Visibility.Hidden;

            this.FontFamily = appMainWindow.FontFamily;

            userCloseWindow = true;

            stopDetectingUSB = false;    // 自动开始搜索
            UI_CheckBox_AutoEject.IsChecked = false;
            UI_Button_OpenBackupCollectionFolder.ToolTip = "打开 “汇总备份” 文件夹";
            UI_TextBox_Notice.Text = "在多卡分析前，AutoCall助手需要对每张内存卡做备份。备份后，会自动清理内存卡上的日志和录音文件。当所有内存卡都备份完毕后，点击 \"完成\" 开始分析。";
            UI_Label_Status1.Content = "您还没有备份！";
            UI_Label_Status2.Content = "正在备份 [ 第" + sequenceNumber + "张内存卡 ] ...";
            sequenceNumber = 1;

            appMainWindow.backupDirName = "汇总备份" + appMainWindow.timeStampString;
            // The parts are joined directly, so currentSavePath must already end with a separator.
            appMainWindow.backupDirPath = appMainWindow.currentSavePath + appMainWindow.backupDirName + "\\";
            Directory.CreateDirectory( appMainWindow.backupDirPath );

            // The handler never reads its arguments, so nulls are enough to start the first backup
            // without a click.
            UI_Button_Next_Click( null, null );
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (userCloseWindow)
            {
                // The captions are set and registered just before Show, and both branches
                // unregister afterwards.
                MessageBoxManager.Yes = "结束";
                MessageBoxManager.No = "返回";
                MessageBoxManager.Register();
                MessageBoxResult result = System.Windows.MessageBox.Show(
                      "现有已经备份的数据存放在当前存储目录下:"
                    + "\n" + appMainWindow.backupDirPath
                    + "\n\n关闭窗口后，您可以人工指定其为分析目录，进行分析。"
                    + "\n\n您确认要中断 \"多卡备份，汇总与清理\" 吗？"
                    , "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                if (result == MessageBoxResult.Yes)
                {
                    MessageBoxManager.Unregister();
                    appMainWindow.InTheEnd("您刚刚取消了分析操作。");
                }
                else
                {
                    MessageBoxManager.Unregister();
                    e.Cancel = true;   // 取消当前窗口的关闭动作
                }
            }

            if (!e.Cancel)
            {
                stopDetectingUSB = true;
            }
            appMainWindow.Focus();
        }

        private void UI_Button_Finish_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxManager.Yes = "开始分析";
            MessageBoxManager.No = "返回";
            MessageBoxManager.Register();
            MessageBoxResult success = System.Windows.MessageBox.Show("您确认要进行 \"分析\" 操作吗？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (success == MessageBoxResult.Yes)
            {
                MessageBoxManager.Unregister();
                // Cleared before Close so Window_Closing skips the confirmation and the cancel
                // message; Window_Closing still sets stopDetectingUSB.
                userCloseWindow = false;
                this.Close();
                appMainWindow.analyzeOption = "Multiple";
                // Analysis then reads the collection folder instead of a card.
                appMainWindow.currentAnalyzePath = appMainWindow.backupDirPath;
                appMainWindow.analyze_3rd_CreateFolders();
            }
            else
            {
                MessageBoxManager.Unregister();
            }
        }
        private void UI_Button_OpenBackupCollectionFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opening a folder path starts the shell on it; any failure, such as a missing
                // folder, shows the warning instead.
                Process.Start(appMainWindow.backupDirPath);
            }
            catch
            {
                System.Windows.MessageBox.Show("汇总备份目录还没有生成！\n\n请关闭窗口，然后从新 \"分析\" 再尝试打开整理目录。", "汇总备份目录打开失败", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        private void UI_Button_RemoveUSB_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the drive letter and colon, so "E:\" becomes "E:"; usbDrivePath needs at least
            // two characters.
            string usbRootName = appMainWindow.usbDrivePath.Substring(0, 2);
            bool status = RemoveDriveTools.RemoveDrive(usbRootName);
            if (status)      // 弹出成功
            {
                UI_Label_RemoveUSB.Content = "内存卡弹出成功！请换卡。";
                UI_Label_RemoveUSB.Foreground = Brushes.DarkCyan;
                DisableRemoveUsbButton();
            }
            else    // 弹出失败
            {
                UI_Label_RemoveUSB.Content = "内存卡弹出失败！请尝试手工弹出。";
                UI_Label_RemoveUSB.Foreground = Brushes.Firebrick;
            }
            UI_Label_RemoveUSB.Visibility = Visibility.Visible;

            // Polling restarts whether or not the eject worked. This is the only place it starts,
            // so without an eject the next card is never picked up automatically.
            StartDetectingUSB();
        }
        private void EnableRemoveUsbButton()
        {
            UI_Button_RemoveUSB.IsEnabled = true;
            // The images are resources in this assembly. The swapped image and text colour show
            // the button's state.
            UI_Button_RemoveUSB_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/EjectUSB_Enable_128x128.png", UriKind.Relative));
            UI_Button_RemoveUSB_Text.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(50, 50, 50));
        }
        private void DisableRemoveUsbButton()
        {
            UI_Button_RemoveUSB.IsEnabled = false;
            UI_Button_RemoveUSB_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/EjectUSB_Disable_128x128.png", UriKind.Relative));
            UI_Button_RemoveUSB_Text.Foreground = Brushes.Gainsboro;
        }
        private void StartDetectingUSB()
        {
            // DoWork loops until the stop flag is set or a valid card appears. The worker is
            // created on the UI thread, so RunWorkerCompleted can touch controls.
            if (detectingUSB)
            {
                return;
            }
            detectingUSB = true;
            BackgroundWorker bgworkerRemoveDrive = new BackgroundWorker();
            bgworkerRemoveDrive.WorkerReportsProgress = true;
            bgworkerRemoveDrive.DoWork += delegate
            {
                while (true)
                {
                    if (stopDetectingUSB)
                    {
                        return;
                    }
                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                    {
                        // A card already backed up no longer matches, because the backup moved
                        // both marker files off it. The poll therefore waits for a different card
                        // or fresh logs.
                        if (drive.DriveType == DriveType.Removable
                            && File.Exists(drive.Name + @"\AutoCall\日志\运行记录.txt")
                            && File.Exists(drive.Name + @"\AutoCall\日志\任务日志.txt"))
                        {
                            return;
                        }
                        // A 1 ms pause per drive checked keeps the endless loop from spinning the
                        // CPU.
                        Thread.Sleep( 1 );
                    }
                }
            };
            bgworkerRemoveDrive.RunWorkerCompleted += delegate
            {
                detectingUSB = false;
                // After a close, or while a backup already runs, completion does nothing; otherwise
                // the card found starts the next backup.
                if (!stopDetectingUSB && UI_Button_Next.IsEnabled)
                {
                    UI_Button_Next_Click(null, null);
                }
                return;
            };

            bgworkerRemoveDrive.RunWorkerAsync();
        }

        /// <summary>
        /// White text on a dark shadow is used while the progress bar fills; the black variant
        /// restores the idle look.
        /// </summary>
        private void SetStatusBarInfo_White()
        {
            UI_Label_Info.Foreground = Brushes.White;
            UI_Label_InfoShadow.Color = System.Windows.Media.Color.FromRgb(0, 0, 0);
        }
        private void SetStatusBarInfo_Black()
        {
            UI_Label_Info.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(50, 50, 50));
            UI_Label_InfoShadow.Color = System.Windows.Media.Color.FromRgb(241, 246, 250);
        }
        private void UI_Button_Next_Click(object sender, RoutedEventArgs e)
        {
            SetStatusBarInfo_White();

            UI_Button_RemoveUSB.Visibility = Visibility.Hidden;
            UI_Label_RemoveUSB.Visibility = Visibility.Hidden;

            // These buttons stay disabled until RunWorkerCompleted, so no second backup can start
            // while one runs.
            UI_Button_Finish.IsEnabled = false;
            UI_Button_Next.IsEnabled = false;
            UI_Button_OpenBackupCollectionFolder.IsEnabled = false;
            UI_Label_Info.Content = string.Empty;
            UI_ProgressBar_Loading.Value = 0;
            // These locals are captured by the worker delegates. DoWork writes them on the worker
            // thread and RunWorkerCompleted reads them afterwards.
            string usbDrive = string.Empty;
            int logFileCount = 0;
            int recordingFileCount = 0;
            double progressincreament = 0;
            // The search reports 5 and the files start at 10, leaving 90 points to share among the
            // files.
            double progressValue = 10;

            UI_Label_Status2.Content = "正在备份 [ 第" + sequenceNumber + "张内存卡 ] ...";

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += delegate
            {
                // Takes the first matching removable drive in GetDrives order; any others are
                // ignored for this pass.
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    bgw.ReportProgress(5, string.Format("正在搜索可用的移动存储 {0}", drive.Name));
                    Thread.Sleep(10);
                    if (drive.DriveType == DriveType.Removable
                        && File.Exists(drive.Name + @"AutoCall\日志\运行记录.txt")
                        && File.Exists(drive.Name + @"AutoCall\日志\任务日志.txt"))
                    {
                        usbDrive = drive.Name;
                        break;
                    }
                }

                if ( !string.Equals( usbDrive, string.Empty ) )
                {
                    DirectoryInfo logDirToMove = new DirectoryInfo(usbDrive + @"AutoCall\日志\");
                    logFileCount = logDirToMove.GetFiles().Length - 1;  // -1 跳过记录日志

                    // A card that recorded nothing may have no 录音 folder. It is created, as the
                    // single-card backup does, so the count and the moves below find it.
                    Directory.CreateDirectory(usbDrive + @"AutoCall\录音\");
                    DirectoryInfo recordingDirToMove = new DirectoryInfo(usbDrive + @"AutoCall\录音\");
                    recordingFileCount = recordingDirToMove.GetFiles().Length;

                    // With 9 log files (8 after the -1) and 12 recordings, each file adds 90 / 20
                    // = 4.5, so the bar goes 14, 19, 23 and so on up to 100.
                    progressincreament = 90.0 / (logFileCount + recordingFileCount);

                    // CreateDirectory does nothing when the folder exists, so repeating a card
                    // number is harmless here.
                    Directory.CreateDirectory(appMainWindow.backupDirPath + @"卡" + sequenceNumber + @"\日志\");
                    Directory.CreateDirectory(appMainWindow.backupDirPath + @"卡" + sequenceNumber + @"\录音\");

                    foreach (FileInfo fileLog in logDirToMove.GetFiles())
                    {
                        // Moving rather than copying is what clears the card; log.txt is left in
                        // place.
                        if (!string.Equals(fileLog.Name, @"log.txt"))
                        {
                            // A move that throws ends DoWork early; RunWorkerCompleted still runs
                            // afterwards.
                            File.Move(fileLog.FullName, appMainWindow.backupDirPath + @"卡" + sequenceNumber + @"\日志\" + fileLog.Name);

                            progressValue += progressincreament;
                            bgw.ReportProgress((int)progressValue, "正在备份日志 -> " + fileLog.Name);
                        }
                    }

                    foreach (FileInfo fileRecording in recordingDirToMove.GetFiles())
                    {
                        File.Move(fileRecording.FullName, appMainWindow.backupDirPath + @"卡" + sequenceNumber + @"\录音\" + fileRecording.Name);
                        progressValue += progressincreament;
                        bgw.ReportProgress((int)progressValue, "正在备份录音 -> " + fileRecording.Name);
                    }

                    if (File.Exists(usbDrive + @"AutoCall\mmssms.db"))
                    {
                        // The database is copied, not moved, so it stays on the card. File.Copy
                        // without overwrite throws if the target already exists.
                        File.Copy(usbDrive + @"AutoCall\mmssms.db", appMainWindow.backupDirPath + @"卡" + sequenceNumber + @"\mmssms.db");
                    }
                }
                bgw.ReportProgress(100, "完成！");
                // The pause keeps "完成！" visible at 100 before completion resets the bar.
                Thread.Sleep(1000);
            };

            bgw.ProgressChanged += delegate(object sndr, ProgressChangedEventArgs ent)
            {
                // ProgressChanged runs on the UI thread, so the controls can be updated here.
                UI_Label_Info.Content = "[ 第" + sequenceNumber + "张内存卡 ] : " + ent.UserState;
                UI_ProgressBar_Loading.Value = ent.ProgressPercentage;
            };

            bgw.RunWorkerCompleted += delegate(object sndr, RunWorkerCompletedEventArgs ent)
            {
                SetStatusBarInfo_Black();

                UI_ProgressBar_Loading.Value = 0;
                UI_Button_Finish.IsEnabled = true;
                UI_Button_Next.IsEnabled = true;
                UI_Button_OpenBackupCollectionFolder.IsEnabled = true;

                if (ent.Error != null)
                {
                    System.Windows.MessageBox.Show("备份失败！\n\n" + ent.Error.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    UI_Label_Info.Content = "[ 第" + sequenceNumber + "张内存卡 ] : 备份失败！";
                    // Files already moved stay in this card's folder, so the next card gets the
                    // next number.
                    sequenceNumber++;
                    return;
                }

                UI_Label_Status1.Content = "已经备份了 " + sequenceNumber + " 张内存卡 √";
                UI_Label_Status2.Content = "您可以点击 “完成” 开始分析。\n如果AutoCall助手没有 \"自动\" 备份清理新插入的内存卡，请尝试 \"人工操作\"。";

                // No card found: the buttons are already re-enabled, sequenceNumber stays the
                // same, no eject is offered and no polling starts, so the user must retry by hand.
                if (usbDrive == string.Empty)
                {
                    System.Windows.MessageBox.Show("无效内存卡！\n\n可能原因: \n1. 内存卡不可用。\n2. 内存卡上没有AutoCall目录。\n3. 内存卡AutoCall目录下的 \"日志\" 文件夹中，没有 \"运行记录.txt\" 或 \"任务日志.txt\"！\n\n建议您：\n确认内存卡插入正确，并重试。", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    UI_Label_Info.Content = "没有找到有效的USB内存卡。";
                    return;
                }

                UI_Label_Info.Content = "[ 第" + sequenceNumber + "张内存卡 ] : 备份+清理完毕 √";
                // Raised after a successful backup, so the next card gets the next folder.
                sequenceNumber++;

                EnableRemoveUsbButton();
                UI_Button_RemoveUSB.Visibility = Visibility.Visible;
                UI_Label_RemoveUSB.Visibility = Visibility.Visible;
                UI_Label_RemoveUSB.Content = "请换卡 -->";
                UI_Label_RemoveUSB.Foreground = Brushes.Firebrick;

                // IsChecked is a nullable bool, so comparing with true treats an unset box as
                // unchecked. Auto-eject also starts the polling for the next card.
                if ( UI_CheckBox_AutoEject.IsChecked == true )
                {
                    UI_Button_RemoveUSB_Click( null, null );
                }
            };

            bgw.RunWorkerAsync();
        }
    }
}
