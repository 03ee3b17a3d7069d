/*
 * Runs several steps of the analyze and finalize pipelines and the window state around them. Each
 * step does its file or list work in a BackgroundWorker, reports text and a percentage to the
 * status label and progress bar, and starts the next step from RunWorkerCompleted, so the steps
 * always run one after another. In order: backup moves or copies logs, recordings and the SMS
 * database into homeDirPath; the task log is parsed into sanTuiList_TaskInfo; and
 * sanTuiList_Rearranged is sorted into result lists. LockUI, the UnlockUI_* methods and InTheEnd
 * switch controls on and off, reading the shared flags isLocked_UI, didAnalyze and didFinalize.
 * The file also runs the fading HUD hint, writes Config.ini and maps result tabs to their titles.
 */
namespace AutoCallAssistant
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    using System.Windows.Forms;

    /// <summary>
    /// 主窗口: 11. 语音播放器 / 数据文件处理
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 分析 - 备份辅助函数

        /// <summary>
        /// 分析 - 备份 (单一路径模式)
        /// </summary>
        private void analyze_4th_Backup_Single()
        {
            // Only "Single" mode backs up here. Any other mode goes straight on to
            // analyze_5th_Backup_Multiple, both here and after this worker finishes.
            if (analyzeOption == "Single")
            {
                // DoWork runs off the UI thread, so it only reports progress. The label and
                // progress bar are updated only in ProgressChanged, which WPF raises on the UI
                // thread.
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;

                bgw.DoWork += delegate(object sender, DoWorkEventArgs e)
                {
                    // Names ending in "Name" are source folders under currentAnalyzePath. Names
                    // ending in "Path" are the backup targets under homeDirPath.
                    string currentLogDirName = currentAnalyzePath + "日志\\";
                    string currentLogDirPath = homeDirPath + "日志\\";
                    string currentVoiceDirName = currentAnalyzePath + "录音\\";
                    string currentVoiceDirPath = homeDirPath + "录音\\";
                    string preSMSDirPath = string.Empty;
                    string currentSMSDirPath = homeDirPath + "数据\\短信数据库\\mmssms.db";

                    // The recordings source folder is created if it is missing, so GetFiles below
                    // can run on it. The log folder is expected to exist already.
                    if (!Directory.Exists(currentVoiceDirName))
                    {
                        Directory.CreateDirectory(currentVoiceDirName);
                    }

                    DirectoryInfo di_Log = new DirectoryInfo(currentLogDirName);
                    DirectoryInfo di_Voice = new DirectoryInfo(currentVoiceDirName);
                    double accProgressPercentage = 10.0;
                    // The backup covers progress 10 to 50, and those 40 points are split evenly
                    // over the files. The log count is cut by one for log.txt, which is never
                    // backed up. Example: 5 log files (one of them log.txt) and 6 recordings give
                    // 40 / 10 = 4 points each, so reports run 10, 14, 18 and so on up to 46, and
                    // then 50 at the end.
                    double eachProgressPercentage = 40.0 / (di_Log.GetFiles().Length - 1 + di_Voice.GetFiles().Length);

                    // 若为[移动模式], 且[没有任何指定分析路径]
                    // 则执行备份 + 移动文件 -> 任务完成后自动删除数据
                    //
                    if (shouldDeleteAfterBackup && userSelectedAnalyzePath == string.Empty)
                    {
                        // 备份 + 移动剩余 "log.txt" 以外的文件
                        foreach (FileInfo fi in di_Log.GetFiles())
                        {
                            // log.txt stays in the source folder in every branch and is not
                            // counted in the progress share.
                            if (fi.Name != "log.txt")
                            {
                                // Move mode with no folder chosen by the user: files leave the
                                // analyze folder, so they can be read only from the home directory
                                // afterwards.
                                File.Move(fi.FullName, currentLogDirPath + fi.Name);
                                bgw.ReportProgress((int)accProgressPercentage, "正在备份日志 -> " + fi.Name);
                                accProgressPercentage += eachProgressPercentage;
                            }
                        }

                        // 备份 + 移动剩余文件
                        foreach (FileInfo f in di_Voice.GetFiles())
                        {
                            // Recordings are moved with no filter, and each one advances progress
                            // by the same share as a log file.
                            File.Move(f.FullName, currentVoiceDirPath + f.Name);
                            bgw.ReportProgress((int)accProgressPercentage, "正在备份录音 -> " + f.Name);
                            accProgressPercentage += eachProgressPercentage;
                        }
                    }
                    else // 否则
                    {
                        // CACHE is used both as the reported percentage and as the pause length in
                        // milliseconds.
                        bgw.ReportProgress(CACHE, "正在解析分析目录...");
                        System.Threading.Thread.Sleep(CACHE);

                        // 判断当前分析路径是否为 U 盘中
                        bool isCurrentAnalyzePathInAnUSBDrive = false;
                        // Looks for the drive that holds the analyze folder. A removable drive
                        // counts only if both marker log files exist under its AutoCall folder.
                        DriveInfo[] dis = DriveInfo.GetDrives();

                        foreach (DriveInfo di in dis)
                        {
                            // 若当前盘符是可移动盘
                            // 且找到可移动盘根目录下存在即包含如下关键文件/文件夹
                            // 那么就认为此盘符是 U 盘内 (实测有些手机扫描目标路径时，还会同时扫到 "/storage/emulated/0/melnoro/AutoCall/"，故需要判定当前目录是否真的为 U盘下的目录)
                            if (di.DriveType == DriveType.Removable
                                && File.Exists(di.Name + @"\AutoCall\日志\运行记录.txt")
                                && File.Exists(di.Name + @"\AutoCall\日志\任务日志.txt"))
                            {
                                // usbDrivePath is set for the first matching removable drive,
                                // whichever branch follows.
                                usbDrivePath = di.Name;

                                // The drive counts as the analyze source only when
                                // currentAnalyzePath is exactly the drive root plus "AutoCall\".
                                // Both outcomes end the loop, so only the first matching drive is
                                // checked.
                                if (currentAnalyzePath != usbDrivePath + "AutoCall\\") // 若是非主目录(U盘根目录下)，那么就分析该目录下的数据
                                {
                                    break; // 结束循环
                                }
                                else // 否则
                                {
                                    isCurrentAnalyzePathInAnUSBDrive = true; // 该路径为 U盘文件目录
                                    break; // 结束循环
                                }
                            }
                        }

                        // Files are moved only when the analyze folder is that exact USB AutoCall
                        // folder and delete-after-backup is on. Every other case copies and leaves
                        // the source untouched.
                        if (isCurrentAnalyzePathInAnUSBDrive && shouldDeleteAfterBackup) // 若分析路径为U盘，且勾选了自动删除，那么就执行移动
                        {
                            // 备份 + 移动剩余 "log.txt" 以外的文件
                            foreach (FileInfo fi in di_Log.GetFiles())
                            {
                                if (fi.Name != "log.txt")
                                {
                                    // Same move-and-report sequence as the move-mode branch above.
                                    File.Move(fi.FullName, currentLogDirPath + fi.Name);
                                    bgw.ReportProgress((int)accProgressPercentage, "正在备份日志 -> " + fi.Name);
                                    accProgressPercentage += eachProgressPercentage;
                                }
                            }

                            // 备份 + 移动剩余文件
                            foreach (FileInfo f in di_Voice.GetFiles())
                            {
                                File.Move(f.FullName, currentVoiceDirPath + f.Name);
                                bgw.ReportProgress((int)accProgressPercentage, "正在备份录音 -> " + f.Name);
                                accProgressPercentage += eachProgressPercentage;
                            }
                        }
                        else // 否则
                        {
                            // 备份 + 复制剩余 "log.txt" 以外的文件
                            foreach (FileInfo fi in di_Log.GetFiles())
                            {
                                if (fi.Name != "log.txt")
                                {
                                    // Copy branch. File.Copy is called without overwrite, so the
                                    // target name must not already exist in the home log folder.
                                    File.Copy(fi.FullName, currentLogDirPath + fi.Name);
                                    bgw.ReportProgress((int)accProgressPercentage, "正在备份日志 -> " + fi.Name);
                                    accProgressPercentage += eachProgressPercentage;
                                }
                            }

                            // 备份 + 复制剩余文件
                            foreach (FileInfo f in di_Voice.GetFiles())
                            {
                                // Recordings are copied one by one with the same progress share
                                // per file.
                                File.Copy(f.FullName, currentVoiceDirPath + f.Name);
                                bgw.ReportProgress((int)accProgressPercentage, "正在备份录音 -> " + f.Name);
                                accProgressPercentage += eachProgressPercentage;
                            }
                        }
                    }

                    // 分析短信(手机分析根目录)
                    if (File.Exists(currentAnalyzePath + "mmssms.db"))
                    {
                        // A mmssms.db in the analyze root wins. Only when it is absent is the
                        // whole SMS database folder under 数据\短信数据库\ copied.
                        preSMSDirPath = currentAnalyzePath + "mmssms.db";
                        // Copied without overwrite, so the home SMS database file must not exist
                        // yet.
                        File.Copy(preSMSDirPath, currentSMSDirPath);
                    }
                    else if (Directory.Exists(currentAnalyzePath + @"数据\短信数据库\"))
                    {
                        DirectoryInfo smsDirInfo = new DirectoryInfo(currentAnalyzePath + @"数据\短信数据库\");
                        foreach (FileInfo f in smsDirInfo.GetFiles())
                        {
                            // Every file in the source SMS folder goes into the matching home
                            // folder under its own name.
                            File.Copy(f.FullName, homeDirPath + @"数据\短信数据库\" + f.Name);
                        }
                    }

                    // 50 marks the end of the backup half of the progress bar. The short pause
                    // lets the message show before the next step replaces it.
                    bgw.ReportProgress(50, "备份完成！");
                    System.Threading.Thread.Sleep(100);
                };

                bgw.ProgressChanged += new ProgressChangedEventHandler(delegate(object sender, ProgressChangedEventArgs e)
                {
                    UI_Label_Info.Content = e.UserState;
                    UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                });

                bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    // The next step runs only when the worker ended without an error; otherwise the
                    // chain stops here and the error is shown.
                    if (e.Error != null)
                    {
                        InTheEnd("分析04_在备份数据时发生错误: " + e.Error.Message);
                        return;
                    }

                    analyze_5th_Backup_Multiple();
                });

                bgw.RunWorkerAsync();
            }
            else
            {
                analyze_5th_Backup_Multiple();
            }
        }

        #endregion

        #region HUD / 状态栏设置

        /// <summary>
        /// 设置 HUD 同时处于可见性状态
        /// </summary>
        public void ShowHUD(string keys, string discription)
        {
            // When shouldDisableHud is set, the call does nothing at all, not even updating the
            // labels.
            if (!shouldDisableHud)
            {
                // 防止闪烁
                storyboard_FadeIn.Stop(UI_Grid_Hud);
                storyboard_FadeOut.Stop(UI_Grid_Hud);

                UI_Grid_Hud.Visibility = Visibility.Visible;

                UI_Label_HudKeys.Content = keys;
                UI_Label_HudDiscription.Content = discription;

                // isControllable is true so that the Stop calls above can act on this run later.
                storyboard_FadeIn.Begin(UI_Grid_Hud, true);
            }
        }

        /// <summary>
        /// 设置 HUD: 创建动画
        /// 应在 MainWindow 加载时进行
        /// </summary>
        private void SetHUDView()
        {
            // Must run once before ShowHUD is used, and only once: every call adds another
            // animation to each storyboard and another Completed handler.
            UI_Grid_Hud.Visibility = Visibility.Collapsed;

            // Fades the HUD grid's Opacity from 0 to 1 over 500 ms.
            DoubleAnimation fadeIn = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = new Duration(TimeSpan.FromMilliseconds(500))
            };
            Storyboard.SetTargetName(fadeIn, UI_Grid_Hud.Name);
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath("Opacity", 1.0));
            storyboard_FadeIn.Children.Add(fadeIn);

            // The fade-in's end starts the fade-out, so one Begin call runs the whole
            // show-hold-hide cycle.
            storyboard_FadeIn.Completed += delegate(object e, EventArgs n)
            {
                storyboard_FadeOut.Begin(UI_Grid_Hud, true);
            };

            DoubleAnimation fadeOut = new DoubleAnimation()
            {
                From = 1.0,
                To = 0.0,
                Duration = new Duration(TimeSpan.FromMilliseconds(500))
            };
            Storyboard.SetTargetName(fadeOut, UI_Grid_Hud.Name);
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath("Opacity", 0.0));
            storyboard_FadeOut.Children.Add(fadeOut);

            // The fade-out waits 1500 ms before it starts. One hint lasts 500 ms in, 1500 ms held,
            // then 500 ms out, about 2.5 s in total.
            storyboard_FadeOut.BeginTime = TimeSpan.FromMilliseconds(1500);
            storyboard_FadeOut.Completed += delegate(object e, EventArgs n)
            {
                // The grid is collapsed once it is fully transparent, so the HUD takes no layout
                // space between hints.
                UI_Grid_Hud.Visibility = Visibility.Collapsed;
            };
        }

        /// <summary>
        /// 修改设置: 主窗口状态栏字体颜色 (白色)
        /// </summary>
        private void SetStatusBarInfo_White()
        {
            // White text on a black shadow: LockUI uses this colour set while work is running.
            UI_Label_Info.Foreground = System.Windows.Media.Brushes.White;
            UI_Label_InfoShadow.Color = System.Windows.Media.Color.FromRgb(0, 0, 0);
        }

        /// <summary>
        /// 修改设置: 主窗口状态栏字体颜色 (深灰色)
        /// </summary>
        private void SetStatusBarInfo_Black()
        {
            // Dark grey text on a light shadow: each unlock method restores this colour set.
            UI_Label_Info.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(50, 50, 50));
            UI_Label_InfoShadow.Color = System.Windows.Media.Color.FromRgb(241, 246, 250);
        }

        #endregion

        #region UI_Control: 锁定/解锁

        /// <summary>
        /// 分析 开始时:
        /// 1. 锁定 UI, 重置分析状态;
        /// 2. 清空各列表与结果显示.
        /// </summary>
        public void AnalysisInitialization()
        {
            // didAnalyze and didFinalize are cleared here, so InTheEnd unlocks only the stages
            // this run really reaches.
            isLocked_UI = true;
            didAnalyze = false;
            didFinalize = false;

            // Item sources are detached before the lists behind them are cleared below.
            UI_ListBox_LogView.ItemsSource = null;
            UI_ListBox_ShortMessageView.ItemsSource = null;
            UI_DataGrid_Recheck.ItemsSource = null;

            UI_TextBox_ResultView_Statistics.Text = string.Empty;
            UI_TextBox_ResultView_Succeeded.Text = string.Empty;
            UI_TextBox_ResultView_TalkBack.Text = string.Empty;
            UI_TextBox_ResultView_GreaterThan.Text = string.Empty;
            UI_TextBox_ResultView_LessThan.Text = string.Empty;
            UI_TextBox_ResultView_UnpickedUp.Text = string.Empty;
            UI_TextBox_ResultView_AllSanTui.Text = string.Empty;

            // All working lists from the previous run are emptied. sanTuiList_Succeeded and the
            // other result lists filled by the classify step are not cleared here.
            sanTuiList_Raw.Clear();
            sanTuiList_Rearranged.Clear();
            sanTuiList_FilteredOut.Clear();
            sanTuiList_TaskInfo.Clear();
            shortMessageList.Clear();
            sms_Conversation.Clear();
            logList.Clear();

            // 若结果页面保持情况，则清除掉
            if (resultView_IsPinned)
            {
                // While the result view is pinned, the pin button's click handler is called
                // directly, with null sender and args.
                UI_Button_Pin_Click(null, null);
            }

            // The OGG progress slider stays off until UnlockUI_Recheck turns the player back on.
            UI_Slider_OggPlayer_Progress.IsEnabled = false;
        }

        /// <summary>
        /// 锁定 UI, 禁止用户操作
        /// </summary>
        public void LockUI()
        {
            // 安放 UI 锁(全局)
            isLocked_UI = true;

            // 锁定 状态栏 颜色
            SetStatusBarInfo_White();

            // 锁定 开始分析; 修改分析路径 & 保存路径
            UI_Button_Analyze.IsEnabled = false;
            // Path buttons are locked so that analyze and save paths cannot change during a run.
            UI_Button_ModifyAnalyzeLocation.IsEnabled = false;
            UI_Button_RestoreDefaultAnalyzeDirectory.IsEnabled = false;
            UI_Button_ModifySaveLocation.IsEnabled = false;
            UI_Button_RestoreDefaultSaveDirectory.IsEnabled = false;

            // 锁定 再次核查
            UI_ListBox_LogView.IsEnabled = false;
            // Recheck views are locked while lists are being rebuilt in the background.
            UI_ListBox_ShortMessageView.IsEnabled = false;
            UI_Button_OpenShortMessageViewer.IsEnabled = false;
            UI_DataGrid_Recheck.IsEnabled = false;
            UI_Button_Finalize.IsEnabled = false;

            // 锁定 结果展示 如果当前选项不为[统计数据]，则切换
            UI_TabItem_Statistics.IsSelected = true;
            UI_TabItem_Statistics.IsEnabled = false;
            // Disabling also swaps the tab to its disabled style; UnlockUI_Finalize swaps it back.
            UI_TabItem_Statistics.Style = (Style)FindResource("Style_TabItem_Statistics_Disabled");
            UI_TabItem_Succeeded.IsEnabled = false;
            UI_TabItem_TalkBack.IsEnabled = false;
            UI_TabItem_GreaterThan.IsEnabled = false;
            UI_TabItem_LessThan.IsEnabled = false;
            UI_TabItem_UnpickedUp.IsEnabled = false;
            UI_TabItem_AllSanTui.IsEnabled = false;
            UI_TabControl_ResultView.IsEnabled = false;

            // 底部功能栏
            UI_SideBarButton_OpenAudioAnalysisWindow.IsEnabled = false; // 锁定 "音频分析"
            // Each side-bar analysis window stays locked until UnlockUI_Analyze.
            UI_SideBarButton_OpenAudioCompareWindow.IsEnabled = false; // 锁定 "音频对比"
            UI_SideBarButton_OpenTimeAnalysisWindow.IsEnabled = false; // 锁定 "时间分析"

            // 关闭并禁用 OGG 音频单步播放器，并禁用 Slider(进度调整区域)
            DisableOggPlayer();
        }

        /// <summary>
        /// [分析] 解锁 UI, 允许用户操作
        /// </summary>
        public void UnlockUI_Analyze()
        {
            // 恢复 状态栏 颜色
            SetStatusBarInfo_Black();

            // 恢复 开始分析; 修改分析路径 & 保存路径
            UI_Button_Analyze.IsEnabled = true;
            // Turns back on only what LockUI turned off for analysis. isLocked_UI is not cleared
            // here; only UnlockUI_Recheck and UnlockUI_Finalize clear it.
            UI_Button_ModifyAnalyzeLocation.IsEnabled = true;
            UI_Button_RestoreDefaultAnalyzeDirectory.IsEnabled = true;
            UI_Button_ModifySaveLocation.IsEnabled = true;
            UI_Button_RestoreDefaultSaveDirectory.IsEnabled = true;

            // 底部功能栏
            UI_SideBarButton_OpenAudioAnalysisWindow.IsEnabled = true; // 解锁 "音频分析"
            UI_SideBarButton_OpenAudioCompareWindow.IsEnabled = true; // 解锁 "音频对比"
            UI_SideBarButton_OpenTimeAnalysisWindow.IsEnabled = true; // 解锁 "时间分析"
        }

        /// <summary>
        /// [再次核查] 已生成核查报告 - 解锁 UI, 允许用户操作
        /// </summary>
        public void UnlockUI_Recheck()
        {
            // 解除局部锁定
            isLocked_UI = false;

            // 恢复 状态栏 颜色
            SetStatusBarInfo_Black();

            // 解除 再次核查
            UI_ListBox_LogView.IsEnabled = true;
            // Recheck controls come back only after analysis has produced data, as InTheEnd checks
            // through didAnalyze.
            UI_ListBox_ShortMessageView.IsEnabled = true;
            UI_Button_OpenShortMessageViewer.IsEnabled = true;
            UI_DataGrid_Recheck.IsEnabled = true;
            UI_Button_Finalize.IsEnabled = true;

            // 播放器部分
            EnableOggPlayer();
        }

        /// <summary>
        /// [完成整理] 自动生成报表完成 - 解锁 UI, 允许用户操作
        /// </summary>
        public void UnlockUI_Finalize()
        {
            isLocked_UI = false;

            // 恢复 状态栏 颜色
            SetStatusBarInfo_Black();

            // 解除 再次核查 - UI_Tab_Recheck
            UI_Button_Finalize.IsEnabled = true;

            // 解除 分析结果 - UI_TabControl_ResultView
            if (shouldCompleteFinalize) // 若完成全过程
            {
                // Full finalize: every result tab is turned back on, and Statistics is reselected
                // with its normal style.
                UI_TabItem_Statistics.IsSelected = true;
                UI_TabItem_Statistics.Style = (Style)FindResource("Style_TabItem_Statistics");
                UI_TabItem_Statistics.IsEnabled = true;

                UI_TabItem_Succeeded.IsEnabled = true;
                UI_TabItem_TalkBack.IsEnabled = true;
                UI_TabItem_GreaterThan.IsEnabled = true;
                UI_TabItem_LessThan.IsEnabled = true;
                UI_TabItem_UnpickedUp.IsEnabled = true;
                UI_TabItem_AllSanTui.IsEnabled = true;
            }
            else // 否则
            {
                // Partial finalize: only the Succeeded tab is selected and enabled. The other tabs
                // stay disabled from LockUI.
                UI_TabItem_Succeeded.IsSelected = true;
                UI_TabItem_Succeeded.Style = (Style)FindResource("Style_TabItem_Succeeded");
                UI_TabItem_Succeeded.IsEnabled = true;
            }

            UI_TabControl_ResultView.IsEnabled = true;

            #region BUG: 当结果为空，无TXT字符时，会出现FindName()找不到ScrollViewer的BUG，这里强制添加一个字符以避免BUG

            // Any result box still empty gets placeholder text. Statistics and Succeeded get "无".
            // The other categories get a hint to change the settings and finalize again.
            if (UI_TextBox_ResultView_Statistics.Text == string.Empty)
            {
                UI_TextBox_ResultView_Statistics.Text = "无";
            }

            if (UI_TextBox_ResultView_Succeeded.Text == string.Empty)
            {
                UI_TextBox_ResultView_Succeeded.Text = "无";
            }

            if (UI_TextBox_ResultView_TalkBack.Text == string.Empty)
            {
                UI_TextBox_ResultView_TalkBack.Text = "没有产生/找到整理该类拨打记录。\n\n您可以:\n1. 设置 -> 分析整理 页面进行设置。\n2. 然后从新整理得到对应txt文件。";
            }

            if (UI_TextBox_ResultView_GreaterThan.Text == string.Empty)
            {
                UI_TextBox_ResultView_GreaterThan.Text = "没有产生/找到整理该类拨打记录。\n\n您可以:\n1. 设置 -> 分析整理 页面进行设置。\n2. 然后从新整理得到对应txt文件。";
            }

            if (UI_TextBox_ResultView_LessThan.Text == string.Empty)
            {
                UI_TextBox_ResultView_LessThan.Text = "没有产生/找到整理该类拨打记录。\n\n您可以:\n1. 设置 -> 分析整理 页面进行设置。\n2. 然后从新整理得到对应txt文件。";
            }

            if (UI_TextBox_ResultView_UnpickedUp.Text == string.Empty)
            {
                UI_TextBox_ResultView_UnpickedUp.Text = "没有产生/找到整理该类拨打记录。\n\n您可以:\n1. 设置 -> 分析整理 页面进行设置。\n2. 然后从新整理得到对应txt文件。";
            }

            if (UI_TextBox_ResultView_AllSanTui.Text == string.Empty)
            {
                UI_TextBox_ResultView_AllSanTui.Text = "没有产生/找到整理该类拨打记录。\n\n您可以:\n1. 设置 -> 分析整理 页面进行设置。\n2. 然后从新整理得到对应txt文件。";
            }

            #endregion

            // Tab headers and tooltips are refreshed before the title is chosen.
            UpdateResultView_Titles_And_ToolTips();

            // Calls the tab handler with null arguments, only to set the title for the tab now
            // selected. The handler reads neither argument.
            UI_TabControl_ResultView_SelectionChanged(null, null);
        }

        /// <summary>
        /// 恢复默认状态:
        /// -- 按当前进度解锁 UI;
        /// -- 设置进度条为0;
        /// -- 提示信息为 message.
        /// </summary>
        /// <param name="message"></param>
        public void InTheEnd(string message)
        {
            // LockUI runs first to put every control into a known locked state. Then the unlocks
            // run in stage order, and each one is gated by the flags the pipeline set. If
            // didAnalyze is false, isLocked_UI stays true.
            LockUI();
            UnlockUI_Analyze();
            if (didAnalyze)
            {
                UnlockUI_Recheck();
            }
            if (didFinalize)
            {
                UnlockUI_Finalize();
            }

            // The progress bar goes back to 0, and the message replaces whatever the last step
            // reported.
            UI_ProgressBar_Loading.Value = 0;
            UI_Label_Info.Content = message;
        }
        #endregion

        /// <summary>
        /// [完成整理] 4. 生成"三退成功"分类表
        /// -- 以数组形式返还给 "三退成功"<->"TalkBack"<->"GreaterThan"<->"LessThan"<->"UnpickedUp" 五类
        /// </summary>
        private void finalize_4th_ClassifySanTuiResult()
        {
            // Only sanTuiList_Rearranged is read here. Each item goes to sanTuiList_Succeeded,
            // sanTuiList_TalkBack or sanTuiList_LengthOfTime, and isFinalized is set on it.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;

            bgw.DoWork += new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
            {
                // 若分批分析
                if (shouldFinalizeInBatches)
                {
                    // Holds the highest batch number already used. New succeeded items take the
                    // number after it.
                    int finalizedBatchCount = 0; // 目前已完成的整理批次系数

                    // 统计批次数量
                    foreach (var item in sanTuiList_Rearranged.GroupBy(x => x.finalizeBatchDescription).Select(x => x.First()))
                    {
                        if (item.finalizeBatchDescription != string.Empty && item.finalizeBatchDescription != null) // 若批次标记不为空
                        {
                            // The unnumbered label "<->" adds one to the count, once, because of
                            // the grouping.
                            if (item.finalizeBatchDescription == "<->") // 若为未批次 - "<->"
                            {
                                finalizedBatchCount++;
                            }
                            else // 若已批次标记
                            {
                                // Strips the first and last characters of a label and parses the
                                // rest, so "<03>" gives 3. Labels whose inner text is not a number
                                // are ignored.
                                if (int.TryParse(item.finalizeBatchDescription.Substring(1, item.finalizeBatchDescription.Length - 2), out int n))
                                {
                                    // Keeps the highest number. Example: labels "<01>" and "<03>"
                                    // leave the count at 3.
                                    if (n > finalizedBatchCount)
                                    {
                                        finalizedBatchCount = n;
                                    }
                                }
                            }
                        }
                    }

                    foreach (SanTuiItem item in sanTuiList_Rearranged)
                    {
                        // 1. "三退成功" 类别保存
                        if (item.sanTuiStatus == "退党团队" ||
                            item.sanTuiStatus == "退党团"   ||
                            item.sanTuiStatus == "退党队"   ||
                            item.sanTuiStatus == "退党"     ||
                            item.sanTuiStatus == "退团队"   ||
                            item.sanTuiStatus == "退团"     ||
                            item.sanTuiStatus == "退队"     ||
                            item.sanTuiStatus == "同意三退")
                        {
                            if (item.finalizeBatchDescription == "<->")
                            {
                                // In batch mode, an earlier unnumbered success is relabelled as
                                // batch "<01>".
                                item.finalizeBatchDescription = "<01>";
                            }

                            if (item.finalizeBatchDescription == string.Empty || item.finalizeBatchDescription == null)
                            {
                                // A success with no label joins a new batch, written with two
                                // digits. A count of 3 gives "<04>".
                                item.finalizeBatchDescription = "<" + (finalizedBatchCount + 1).ToString("00") + ">";
                            }

                            // In batch mode only successes count as finalized. Every other item is
                            // reset to false before the full-finalize step decides.
                            item.isFinalizedBeforeComplete = true;
                            item.isFinalized = true;  // 已整理
                            sanTuiList_Succeeded.Add(item);
                        }
                        else
                        {
                            item.isFinalizedBeforeComplete = false;
                            item.isFinalized = false;  // 是否整理将在 shouldCompleteFinalize 中明确标记
                        }
                    }

                    // 按三退成功顺序整理表格
                    sanTuiList_Succeeded = sanTuiList_Succeeded.OrderBy(x => x.succeededSanTuiOrder).ToList();
                }
                else // 否则
                {
                    // 已整理
                    foreach (SanTuiItem item in sanTuiList_Rearranged)
                    {
                        // 1. "三退成功" 类别保存
                        if (item.sanTuiStatus == "退党团队" ||
                            item.sanTuiStatus == "退党团" ||
                            item.sanTuiStatus == "退党队" ||
                            item.sanTuiStatus == "退党" ||
                            item.sanTuiStatus == "退团队" ||
                            item.sanTuiStatus == "退团" ||
                            item.sanTuiStatus == "退队" ||
                            item.sanTuiStatus == "同意三退")
                        {
                            // In single-pass mode, items that are not successes keep whatever
                            // isFinalized value they already had.
                            item.isFinalized = true;

                            if (item.finalizeBatchDescription == string.Empty || item.finalizeBatchDescription == null)
                            {
                                // "<->" marks a success finalized outside any batch, and the
                                // batch-mode count reads it next time.
                                item.finalizeBatchDescription = "<->";
                            }

                            sanTuiList_Succeeded.Add(item);
                            // Reports at the fixed CACHE value, so the label changes per item but
                            // the bar does not move.
                            bgw.ReportProgress(CACHE, item.phoneNumber + " " + item.itemAlias);
                        }
                    }

                    // 按三退成功顺序整理表格
                    sanTuiList_Succeeded = sanTuiList_Succeeded.OrderBy(x => x.succeededSanTuiOrder).ToList();
                }

                // 若完成全流程
                if (shouldCompleteFinalize)
                {
                    // 2. "出单" 类别保存
                    foreach (SanTuiItem item in sanTuiList_Rearranged)
                    {
                        // Any non-empty markOption puts an item in TalkBack. isFinalized is not
                        // checked here, so a success with a mark appears in both lists.
                        if (item.markOption != string.Empty && item.markOption != null) // 若不为空
                        {
                            item.isFinalized = true;
                            sanTuiList_TalkBack.Add(item);
                            bgw.ReportProgress(5, item.phoneNumber + " " + item.itemAlias);
                        }
                    }

                    // 3. "视时长" 类别保存
                    foreach (SanTuiItem item in sanTuiList_Rearranged)
                    {
                        // True when this item's phone number already appears among the successes.
                        bool result = false;

                        // 若 item 尚未整理
                        if (!item.isFinalized)
                        {
                            // 判断是否已归类于 "三退成功" 中
                            foreach (SanTuiItem checkItem in sanTuiList_Succeeded)
                            {
                                // Matched by phone number, not by item. An unfinalized item that
                                // shares a number with any success is left out of the time-based
                                // list too.
                                if (item.phoneNumber == checkItem.phoneNumber)
                                {
                                    result = true;
                                    break;
                                }
                            }

                            // 若 "三退成功" 表中无相同的，则通过
                            if (!result)
                            {
                                // The rest go to the time-based list and are marked finalized, so
                                // each item lands in at most one of TalkBack and this list.
                                item.isFinalized = true;
                                sanTuiList_LengthOfTime.Add(item);
                                bgw.ReportProgress(15, item.phoneNumber + " " + item.itemAlias);
                            }
                        }
                    }
                }
            });

            bgw.ProgressChanged += new ProgressChangedEventHandler(delegate(object sender, ProgressChangedEventArgs e)
            {
                UI_Label_Info.Content = @"正在分类: " + e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            });

            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                // Classification always leads to writing the succeeded file, whatever the worker's
                // outcome.
                finalize_5th_GenerateSanTuiSucceededFile();
            });

            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// 生成配置文档 - 最终写入硬盘
        /// </summary>
        public void SaveConfiguration()
        {
            // Config.ini is rewritten in full next to the program, in GB2312, replacing any
            // existing file. Values are written one "key=value" per line from their ToString
            // results, so bools appear as True or False.
            string path = appStartupPath + @"\Config.ini";

            using (StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.GetEncoding("GB2312"), 512))
            {
                // [General]
                sw.WriteLine(@"[General]");
                sw.WriteLine(@"shouldPopUpFirstLaunchNotification=" + shouldPopUpFirstLaunchNotification);
                sw.WriteLine(@"shouldDisableToolTips=" + shouldDisableToolTips);
                sw.WriteLine(@"shouldDisableHud=" + shouldDisableHud);

                // A save path equal to the desktop path plus a trailing backslash is stored as
                // "Default". Any other string, even a desktop path without the backslash, is
                // written out as it is.
                if (currentSavePath == Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\") // 默认储存位置
                {
                    sw.WriteLine(@"currentSavePath=" + @"Default");
                }
                else // 自定义储存位置
                {
                    sw.WriteLine(@"currentSavePath=" + currentSavePath);
                }

                sw.WriteLine(@"shouldDeleteAfterBackup=" + shouldDeleteAfterBackup);
                // Blank lines separate the INI sections.
                sw.WriteLine(string.Empty);

                // [AnalyzeAndFinalize]
                sw.WriteLine(@"[AnalyzeAndFinalize]");
                // Analyze and finalize thresholds and options. The two time fields store combo box
                // indexes, not times.
                sw.WriteLine(@"minListeningTime=" + minListeningTime);
                sw.WriteLine(@"listeningTimeGreaterThan_ComboSelectedIndex=" + listeningTimeGreaterThan_ComboSelectedIndex);
                sw.WriteLine(@"listeningTimeLessThan_ComboSelectedIndex=" + listeningTimeLessThan_ComboSelectedIndex);
                sw.WriteLine(@"maxDialWaitingTime=" + maxDialWaitingTime);
                sw.WriteLine(@"shouldFinalizeUnpickedUpPhoneNumbers=" + shouldFinalizeUnpickedUpPhoneNumbers);
                sw.WriteLine(@"shouldSaveUnpickedUpFileAsTask=" + shouldSaveUnpickedUpFileAsTask);
                sw.WriteLine(@"shouldFinalizeAllMarkedSanTuiItems=" + shouldFinalizeAllMarkedSanTuiItems);
                sw.WriteLine(@"shouldFinalizeAllValidPhoneNumbers=" + shouldFinalizeAllValidPhoneNumbers);
                sw.WriteLine(@"shouldFinalizeAllSanTuiPhoneNumbers=" + shouldFinalizeAllSanTuiPhoneNumbers);
                sw.WriteLine(string.Empty);

                // [GraphicAnalysis]
                sw.WriteLine(@"[GraphicAnalysis]");
                sw.WriteLine(@"sampleRadix_Audio=" + sampleRadix_Audio);
                sw.WriteLine(@"sampleRadix_S0=" + sampleRadix_S0);
                sw.WriteLine(string.Empty);

                // [SanTuiTemplate]
                sw.WriteLine(@"[SanTuiTemplate]");
                sw.WriteLine(@"sanTuiTemplate_Title=" + sanTuiTemplate_Title);
                sw.WriteLine(@"sanTuiTemplate_Confirm1=" + sanTuiTemplate_Confirm1);
                sw.WriteLine(@"sanTuiTemplate_Confirm2=" + sanTuiTemplate_Confirm2);
                sw.WriteLine(@"sanTuiTemplate_Confirm3=" + sanTuiTemplate_Confirm3);
                sw.WriteLine(@"sanTuiTemplate_Confirm4=" + sanTuiTemplate_Confirm4);
                sw.WriteLine(@"sanTuiTemplate_Prefix=" + sanTuiTemplate_Prefix);
                sw.WriteLine(@"sanTuiTemplate_Suffix=" + sanTuiTemplate_Suffix);
                sw.WriteLine(@"sanTuiTemplate_Preface=" + sanTuiTemplate_Preface);
                sw.WriteLine(@"sanTuiTemplate_Note=" + sanTuiTemplate_Note);
                sw.WriteLine(string.Empty);

                // [ShortMessageTrigers]
                sw.WriteLine(@"[ShortMessageTrigers]");
                // The eight trigger values are written before their eight content strings.
                sw.WriteLine(@"smsTriger_1=" + smsTriger_1);
                sw.WriteLine(@"smsTriger_2=" + smsTriger_2);
                sw.WriteLine(@"smsTriger_3=" + smsTriger_3);
                sw.WriteLine(@"smsTriger_4=" + smsTriger_4);
                sw.WriteLine(@"smsTriger_5=" + smsTriger_5);
                sw.WriteLine(@"smsTriger_6=" + smsTriger_6);
                sw.WriteLine(@"smsTriger_7=" + smsTriger_7);
                sw.WriteLine(@"smsTriger_8=" + smsTriger_8);
                sw.WriteLine(@"smsTriger_1_Content=" + smsTriger_1_Content);
                sw.WriteLine(@"smsTriger_2_Content=" + smsTriger_2_Content);
                sw.WriteLine(@"smsTriger_3_Content=" + smsTriger_3_Content);
                sw.WriteLine(@"smsTriger_4_Content=" + smsTriger_4_Content);
                sw.WriteLine(@"smsTriger_5_Content=" + smsTriger_5_Content);
                sw.WriteLine(@"smsTriger_6_Content=" + smsTriger_6_Content);
                sw.WriteLine(@"smsTriger_7_Content=" + smsTriger_7_Content);
                sw.WriteLine(@"smsTriger_8_Content=" + smsTriger_8_Content);
                sw.WriteLine(@"urlAddresses=" + urlAddresses);
            }
        }

        #region 分析 - 分析用子函数

        /// <summary>
        /// 分析 - 任务日志.txt 不为空，则解析 sanTuiList_TaskInfo
        /// </summary>
        private void analyze_8th_GenerateSanTuiTaskInfoList()
        {
            // Set in DoWork and read in RunWorkerCompleted. The worker catches its own exceptions,
            // and the completed handler reads the result from these two fields.
            bool hasError = false;
            string errorMessage = string.Empty;

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;

            bgw.DoWork += new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
            {
                try
                {
                    // Reads the task log from the home directory, so the backup steps must have
                    // copied or moved it there first.
                    string fileTaskLogPath = homeDirPath + "\\日志\\任务日志.txt";

                    using (StreamReader sr = new StreamReader(fileTaskLogPath, System.Text.Encoding.GetEncoding("GB2312")))
                    {
                        string line;

                        while ((line = sr.ReadLine()) != null)
                        {
                            // Skips empty lines and header lines that start with "▲". The empty
                            // check comes first, so Substring never runs on an empty line.
                            if (line != string.Empty && line.Substring(0, 1) != "▲") // 过滤掉空字段和头部字段
                            {
                                // Each line is split on every comma with no trimming or quote
                                // handling, so a field containing a comma becomes two entries.
                                sanTuiList_TaskInfo.Add(line.Split(','));
                                // Progress stays at 60 while the label shows each parsed line.
                                bgw.ReportProgress(60, "正在解析\"任务日志.txt\" -> " + line); // 解析日志分析表
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    hasError = true;
                    errorMessage = ex.Message;
                }
            });

            bgw.ProgressChanged += new ProgressChangedEventHandler(delegate(object sender, ProgressChangedEventArgs e)
            {
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            });

            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                if (hasError)
                {
                    // MessageBoxManager is registered so the OK button shows "OK", and
                    // unregistered after the box is closed with OK.
                    MessageBoxManager.OK = @"OK";
                    MessageBoxManager.Register();

                    System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(
                        "分析08_在生成任务日志表时发生错误:\n\n" + errorMessage + "\n\n请勿人工改动: 任务日志.txt 与 运行记录.txt\n改动这些文件，有可能造成解析失败。" +
                        "\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    if (result == System.Windows.MessageBoxResult.OK)
                    {
                        MessageBoxManager.Unregister();
                    }

                    // An error stops the chain here: InTheEnd restores the controls for the stages
                    // already done and shows the message.
                    InTheEnd("分析08_在生成任务日志表时发生错误: " + errorMessage);
                }
                else
                {
                    // Continues the chain only after the whole task log has parsed.
                    analyze_09th_CreateSanTuiList();
                }
            });

            bgw.RunWorkerAsync();
        }

        #endregion

        #region 自定义事件

        /// <summary>
        /// 窗口大小改变: 若结果页面未固定，则展开结果页面
        /// </summary>
        private void UI_App_Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // While the result view is not pinned, every window resize unfolds it again.
            if (!resultView_IsPinned)
            {
                UnfoldResultView();
            }
        }

        /// <summary>
        /// 结果页面选项切换: 更新结果标题
        /// </summary>
        private void UI_TabControl_ResultView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes follow the tab order of UI_TabControl_ResultView. Any other index, such as
            // -1 when nothing is selected, leaves the title unchanged.
            switch (UI_TabControl_ResultView.SelectedIndex)
            {
                case 0: // "统计数据"
                    UI_Label_ResultTitle.Content = resultView_Title_Statistics;
                    break;
                case 1: // "三退成功"
                    UI_Label_ResultTitle.Content = resultView_Title_Succeeded;
                    break;
                case 2: // "出单"
                    UI_Label_ResultTitle.Content = resultView_Title_TalkBack;
                    break;
                case 3: // "视时长", "大于"
                    UI_Label_ResultTitle.Content = resultView_Title_GreaterThan;
                    break;
                case 4: // "视时长", "小于"
                    UI_Label_ResultTitle.Content = resultView_Title_LessThan;
                    break;
                case 5: // "未接"
                    UI_Label_ResultTitle.Content = resultView_Title_UnpickedUp;
                    break;
                case 6: // "所有三退记录"
                    UI_Label_ResultTitle.Content = resultView_Title_AllSanTui;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
