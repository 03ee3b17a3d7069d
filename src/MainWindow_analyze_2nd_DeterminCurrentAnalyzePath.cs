/*
 * Finds which folder the analysis should read and in which mode, then moves on to the next step. A
 * BackgroundWorker does the disk search off the UI thread. With no user-chosen folder, it looks
 * for a removable drive that holds both log files under AutoCall\日志. Otherwise it tests the chosen
 * folder itself and then each of its direct subfolders. The result is left in the shared fields
 * analyzeOption, currentAnalyzePath, usbDrivePath, backupDirPath and timeStampString. The
 * completion handler, back on the UI thread, branches on analyzeOption to show a warning, open
 * Window_AnalyzeOption, or call analyze_3rd_CreateFolders.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Threading;
using Microsoft.Win32;
using System.IO;
using System.Windows.Media.Effects;
using System.Data.SQLite;
using System.Windows.Forms;



namespace AutoCallAssistant
{
    public partial class MainWindow
    {
        private void analyze_2nd_DeterminCurrentAnalyzePath()
        {
            // 将设定为不可使用的控件设定为不可使用。
            this.LockUI();

            // Reset on every run so a mode from an earlier run cannot carry over; any search that
            // finds nothing leaves "None", which the completion handler turns into a warning.
            analyzeOption = "None";

            // Captured by the lambdas: written in DoWork and read in RunWorkerCompleted, which
            // only runs after DoWork has returned, so a failure is shown on the UI thread rather
            // than escaping the worker.
            bool hasError = false;
            string errorMessage = string.Empty;

            BackgroundWorker bgw = new BackgroundWorker();
            // Required for the ReportProgress calls below; without it they throw
            // InvalidOperationException.
            bgw.WorkerReportsProgress = true;

            bgw.DoWork += (sender, e) =>
            {
                try
                {
                    if (userSelectedAnalyzePath == string.Empty)  // 如果没有指定过分析路径，则按照正常方式寻找内存卡。
                    {
                        // 找到当前插入的USB移动设备（内存卡）的根目录
                        System.IO.DriveInfo[] rootDrive = System.IO.DriveInfo.GetDrives();  // 寻找内存卡，先要检索出当前电脑上的所有驱动器信息。
                        // DriveInfo.Name is a root such as "E:\" that already ends in a backslash,
                        // which is why "AutoCall\..." is appended with no separator.
                        foreach (System.IO.DriveInfo iDrive in rootDrive)
                        {
                            bgw.ReportProgress(1, String.Format("正在搜索可用的移动存储 {0}", iDrive.Name));
                            // Only slows the loop so each drive name stays readable in the status
                            // label.
                            System.Threading.Thread.Sleep(50);

                            if ((iDrive.DriveType == System.IO.DriveType.Removable) &&  // 首先这个驱动器是个移动设备，且满足指定的目录及文件规格，才是我们要找的USB移动设备（内存卡）。
                                System.IO.File.Exists(iDrive.Name + "AutoCall\\日志\\运行记录.txt") &&
                                System.IO.File.Exists(iDrive.Name + "AutoCall\\日志\\任务日志.txt"))
                            {
                                usbDrivePath = iDrive.Name;
                                currentAnalyzePath = usbDrivePath + "AutoCall\\";
                                // A card found by the scan does not start folder creation
                                // directly; this value makes the completion handler open
                                // Window_AnalyzeOption instead.
                                analyzeOption = "UserChoice";

                                bgw.ReportProgress(4, String.Format("找到有效内存卡: {0}", iDrive.Name));
                                System.Threading.Thread.Sleep(100);

                                break;  // 假设只插入了一个内存卡。找到后退出寻找循环。
                            }
                        }
                    }
                    else  // 如果指定过分析路径，则形成以下分析路径。
                    {
                        // 1. 首先检查是否单卡。
                        if (System.IO.File.Exists(userSelectedAnalyzePath + "\\日志\\运行记录.txt") &&
                            System.IO.File.Exists(userSelectedAnalyzePath + "\\日志\\任务日志.txt"))
                        {
                            // The chosen path is joined with "\\日志\\...", so it is used without a
                            // trailing backslash; a folder whose own 日志 holds both files counts as
                            // one card and skips the subfolder scan.
                            currentAnalyzePath = userSelectedAnalyzePath;
                            analyzeOption = "Single";

                            bgw.ReportProgress(5, "(单卡分析) 找到了 \"运行记录.txt\" 和 \"任务日志.txt\"...");
                            System.Threading.Thread.Sleep(100);
                        }
                        else
                        {
                            // 2. 然后检查是否批量化
                            int batchUsbCounter = 0;

                            // Only direct subfolders are examined, one level deep; GetDirectories
                            // throws if the chosen folder no longer exists, and that lands in the
                            // catch below.
                            System.IO.DirectoryInfo parentPath = new System.IO.DirectoryInfo(userSelectedAnalyzePath);
                            System.IO.DirectoryInfo[] rootDrive = parentPath.GetDirectories();  // 搜索子文件夹，看看是否符合条件。
                            foreach (System.IO.DirectoryInfo iDrive in rootDrive)
                            {
                                if (System.IO.File.Exists(iDrive.FullName + "\\日志\\运行记录.txt") &&
                                System.IO.File.Exists(iDrive.FullName + "\\日志\\任务日志.txt"))
                                {
                                    // The count only feeds the status text: three matching
                                    // subfolders give messages with 1, 2 and 3. A single match is
                                    // enough to choose "Multiple".
                                    batchUsbCounter++;

                                    // Both paths point at the parent folder, not at a card
                                    // subfolder; backupDirPath is assigned here only in batch
                                    // mode.
                                    currentAnalyzePath = userSelectedAnalyzePath;
                                    backupDirPath = userSelectedAnalyzePath;
                                    analyzeOption = "Multiple";

                                    bgw.ReportProgress(5, "(多卡分析) 找到了 " + batchUsbCounter.ToString() + "条 有效分析路径...");
                                    System.Threading.Thread.Sleep(100);
                                }
                            }
                        }
                    }
                    
                    // 生成时间戳
                    timeStampString = (System.DateTime.Now).ToString("yyyy") + "年" +
                        (System.DateTime.Now).ToString("MM") + "月" +
                        (System.DateTime.Now).ToString("dd") + "日_" +
                        (System.DateTime.Now).ToString("HHmmss");
                }
                catch (Exception err)
                {
                    // When the failure happens before the timestamp line, timeStampString keeps
                    // its previous value.
                    hasError = true;
                    errorMessage = err.Message;
                }
            };

            // Raised on the thread that called RunWorkerAsync, so it may set controls directly;
            // the progress value is a fixed step marker (1, 4 or 5) written to the bar, not a
            // measured share of the work.
            bgw.ProgressChanged += (sender, e) =>
            {
                // 进度条
                this.UI_Label_Info.Content = e.UserState;  // 显示分析状况
                this.UI_ProgressBar_Loading.Value = e.ProgressPercentage;  // 显示进度条
            };

            bgw.RunWorkerCompleted += (sender, e) =>
            {
                if (hasError == true)
                {
                    MessageBoxManager.OK = "OK";
                    MessageBoxManager.Register();

                    // MessageBoxManager is registered with the OK caption just before this dialog
                    // and unregistered once it closes.
                    MessageBoxResult boxResult = System.Windows.MessageBox.Show("分析02_在判断当前分析目录时发生错误:\n\n" + errorMessage + "\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                    if (boxResult == MessageBoxResult.OK)
                    {
                        MessageBoxManager.Unregister();
                    }

                    this.InTheEnd("分析02_在判断当前分析目录时发生错误: " + errorMessage);
                }
                else
                {
                    if (analyzeOption == "None")
                    {
                        // An empty userSelectedAnalyzePath means the drive scan found no card;
                        // otherwise neither the chosen folder nor any direct subfolder held both
                        // files.
                        if (userSelectedAnalyzePath == string.Empty)
                        {
                            System.Windows.MessageBox.Show("无效内存卡！\n\n可能原因: \n1. 内存卡不可用。\n2. 内存卡AutoCall目录下的 \"日志\" 文件夹中，没有 \"运行记录.txt\" 和 \"任务日志.txt\"！\n\n建议您：\n1. 确认内存卡插入正确，并重试。\n2. 或者尝试人工指定分析目录的方式。", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            InTheEnd("没有找到有效的USB内存卡。");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("目录无效！\n\n您要分析的目录或子目录下，没找到:\n\n\"运行记录.txt\"\n\"任务日志.txt\"\n\n请确认所选目录正确。", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            InTheEnd("您要分析的目录中，没找到 \"运行记录.txt\" 或 \"任务日志.txt\"。");
                        }
                    }
                    else if(analyzeOption == "UserChoice")
                    {
                        Window_AnalyzeOption analyzeOptionWindow = new Window_AnalyzeOption();
                        analyzeOptionWindow.Owner = this;
                        // Show, not ShowDialog, so this handler returns at once and the owned
                        // window decides what runs next.
                        analyzeOptionWindow.Show();
                    }
                    else if (analyzeOption == "Single" || analyzeOption == "Multiple")
                    {
                        // Single and batch mode take the same next step; the difference is carried
                        // only by analyzeOption and the paths set above.
                        this.analyze_3rd_CreateFolders();
                    }
                }
            };

            // Returns immediately; the UI stays locked by LockUI while the search runs.
            bgw.RunWorkerAsync();
        }
    }
}
