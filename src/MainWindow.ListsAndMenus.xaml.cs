/*
 * Drives the main window of the call-log review tool. A chain of BackgroundWorker jobs reads
 * call-record files, builds one SanTuiItem per contact, sorts the items into outcome lists and
 * writes result, statistics and redial files. Each job does its file and list work in DoWork,
 * pushes text to the status label, progress bar and result boxes through ProgressChanged, and
 * starts the next job from RunWorkerCompleted, so the steps run strictly in order without blocking
 * the UI. The lists declared at the top are the shared state: analyze_9th_GenerateSanTuiList fills
 * sanTuiList_Raw and the grouped lists, and the finalize_ steps later read them. Menu handlers
 * toggle tooltips and pop-up hints, open the preference window and show help, and two helpers turn
 * a file or a string into hex MD5 text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data.SQLite;
using System.IO;
using System.Media;
using System.Diagnostics;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Controls.DataVisualization;
using MessageBoxManager = System.Windows.Forms.MessageBoxManager;

namespace AutoCallAssistant
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 全局变量
        /// <summary>
        /// Folder that contains the running executable, as reported by the Windows Forms
        /// Application.StartupPath property.
        /// </summary>
        public string appStartupPath = System.Windows.Forms.Application.StartupPath;
        public string usbDrivePath = string.Empty;
        //================================================================================
        // 分析：相关列表初始化
        //================================================================================
        private List<string> analyzeList_MD5_ForAll = new List<string>();
        /// <summary>
        /// Paths of call logs for answered calls. Its count is subtracted from the count of
        /// analyzeList_RunningLogFiles to give the unanswered figure in the result folder name.
        /// </summary>
        private List<string> analyzeList_IncomingLogFiles = new List<string>();
        private List<string> analyzeList_NameLogFiles = new List<string>();
        private List<string> analyzeList_TaskLogFiles = new List<string>();
        /// <summary>
        /// Paths of every call log that was run. Together with analyzeList_IncomingLogFiles it
        /// yields the unanswered count as a plain difference, for example 120 − 95 = 25.
        /// </summary>
        private List<string> analyzeList_RunningLogFiles = new List<string>();
        private List<string> analyzeList_RecordingDirs = new List<string>();
        private List<string> analyzeList_ShortMessageDBFiles = new List<string>();
        //================================================================================
        // 整理：相关列表初始化
        //================================================================================
        private List<SanTuiItem> sanTuiList_Raw = new List<SanTuiItem>();
        private List<SanTuiItem> sanTuiList_FilteredOut = new List<SanTuiItem>();
        /// <summary>
        /// Copy of sanTuiList_Raw ordered by finishStatus as a string, descending.
        /// analyze_9th_GenerateSanTuiList builds it and then walks it in that order to fill the
        /// three grouped lists below.
        /// </summary>
        private List<SanTuiItem> sanTuiList_Rearranged = new List<SanTuiItem>();
        private List<string[]> sanTuiList_TaskInfo = new List<string[]>();
        /// <summary>
        /// Items whose auditStatus is 强关键词 or 可能三退. finalize_5th_GenerateSanTuiSucceededFile reads
        /// this list, either whole or split by finalizeBatchDescription.
        /// </summary>
        private List<SanTuiItem> sanTuiList_Succeeded = new List<SanTuiItem>();
        /// <summary>
        /// Items whose auditStatus is 可能退话 or 明确拒绝. The short-listening export reads this list only
        /// when shouldFinalizeAllMarkedSanTuiItems is false.
        /// </summary>
        private List<SanTuiItem> sanTuiList_TalkBack = new List<SanTuiItem>();
        /// <summary>
        /// Items with any other auditStatus and a duration of at most 90 seconds. It is always read
        /// by the short-listening export.
        /// </summary>
        private List<SanTuiItem> sanTuiList_LengthOfTime = new List<SanTuiItem>();
        //================================================================================
        // 试听：相关列表初始化
        //================================================================================
        public List<AudioAnalysisItem> analysisList_Latest_Audio = new List<AudioAnalysisItem>();
        public List<AudioAnalysisItem> analysisList_History_Audio = new List<AudioAnalysisItem>();
        public List<AudioAnalysisItem> analysisList_Imported_Audio = new List<AudioAnalysisItem>();

        public List<AudioAnalysisItem> analysisList_Latest_S0 = new List<AudioAnalysisItem>();
        public List<AudioAnalysisItem> analysisList_History_S0 = new List<AudioAnalysisItem>();
        public List<AudioAnalysisItem> analysisList_Imported_S0 = new List<AudioAnalysisItem>();

        public List<TimeAnalysisItem> analysisList_Latest_Time = new List<TimeAnalysisItem>();
        public List<TimeAnalysisItem> analysisList_History_Time = new List<TimeAnalysisItem>();
        public List<TimeAnalysisItem> analysisList_Imported_Time = new List<TimeAnalysisItem>();
        //================================================================================
        // 短信：相关列表初始化
        //================================================================================
        public List<ShortMessageItem_Save> shortMessageList = new List<ShortMessageItem_Save>();
        private List<ShortMessageItem_Save> sms_Conversation = new List<ShortMessageItem_Save>();
        private List<string> logList = new List<string>();
        //================================================================================
        // 统计：相关参数
        //================================================================================
        private bool isLocked_UI = true;
        private Storyboard storyboard_FadeIn = new Storyboard();
        private Storyboard storyboard_FadeOut = new Storyboard();
        //================================================================================
        // 回放：相关资源、参数
        //================================================================================
        private ContextMenu wav_DropDownMenu = new ContextMenu();
        private string oggPlayer_OggFilePath = string.Empty;
        private int oggPlayer_RelativeStartTime = -1;
        //================================================================================
        // 对话：相关参数
        //================================================================================
        private int keyPoint_1st_Sec = -1;
        private int keyPoint_2nd_Sec = -1;
        private bool isStopped = true;
        #endregion
        #region 主窗口，前处理，初始化，布局变化和主要方法
        /// <summary>
        /// Only loads the controls defined in XAML. Every list and field above is already created
        /// by its own initializer, so no other setup is needed here.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Creates the preference window on first use and reuses it afterwards. Setting Owner keeps
        /// the window above this one and closes it together with this window.
        /// </summary>
        private void Menu_OpenPreferenceWindow_Click(object sender, RoutedEventArgs e)
        {
            if (preferenceWindow == null)
            {
                preferenceWindow = new Window_Preference();
                preferenceWindow.Owner = this;
            }
            // Show makes the window visible, and Activate brings an already open window to the
            // front.
            preferenceWindow.Show();
            preferenceWindow.Activate();
            // The first tab is selected on every opening, whichever tab was left open before.
            preferenceWindow.UI_TabControl.SelectedIndex = 0;
        }
        #endregion

        #region “偏好设置/选项”菜单点击事件
        /// <summary>
        /// Flips shouldDisableToolTips, then makes the main window's tooltips and this menu item
        /// match the new value.
        /// </summary>
        private void Menu_UI_MenuItem_MouseOverHelp_Click(object sender, RoutedEventArgs e)
        {
            if (shouldDisableToolTips)
            {
                shouldDisableToolTips = false;
            }
            else
            {
                shouldDisableToolTips = true;
            }
            // The header names the action the next click will take, while InputGestureText and
            // IsChecked show the current state. For example, after tooltips are turned off the
            // header offers to turn them back on and the item is unchecked.
            if (shouldDisableToolTips)
            {
                DisableMainWindowToolTips();
                UI_MenuItem_MouseOverHelp.Header = "开启主窗口鼠标悬停帮助提示";
                UI_MenuItem_MouseOverHelp.InputGestureText = "（已关闭）";
                UI_MenuItem_MouseOverHelp.IsChecked = false;
                // ShowHUD receives the new state and the feature name, so the pop-up reports the
                // change that was just made.
                ShowHUD("关闭", "鼠标悬停提示");
            }
            else
            {
                EnableMainWindowToolTips();
                UI_MenuItem_MouseOverHelp.Header = "关闭主窗口鼠标悬停帮助提示";
                UI_MenuItem_MouseOverHelp.InputGestureText = "（已开启）";
                UI_MenuItem_MouseOverHelp.IsChecked = true;
                ShowHUD("开启", "鼠标悬停提示");
            }
        }

        /// <summary>
        /// Same toggle pattern as the tooltip item, but for shouldDisableHud. It only updates the
        /// flag and the menu item, and shows no pop-up for the change.
        /// </summary>
        private void Menu_UI_MenuItem_Hud_Click(object sender, RoutedEventArgs e)
        {
            if (shouldDisableHud)
            {
                shouldDisableHud = false;
            }
            else
            {
                shouldDisableHud = true;
            }
            if (shouldDisableHud)
            {
                UI_MenuItem_Hud.Header = "开启主窗口底部的弹出操作提示";
                UI_MenuItem_Hud.InputGestureText = "（已关闭）";
                UI_MenuItem_Hud.IsChecked = false;
            }
            else
            {
                UI_MenuItem_Hud.Header = "关闭主窗口底部的弹出操作提示";
                UI_MenuItem_Hud.InputGestureText = "（已开启）";
                UI_MenuItem_Hud.IsChecked = true;
            }
        }

        #endregion

        #region "关于/帮助"菜单点击事件
        private void Menu_Help_Click(object sender, RoutedEventArgs e)
        {
            // MessageBoxManager relabels the standard message box buttons only while it is
            // registered. So the OK text is set and Register is called before Show, and Unregister
            // is called afterwards.
            MessageBoxManager.OK = "OK";
            MessageBoxManager.Register();
            MessageBoxResult r = System.Windows.MessageBox.Show("AutoCall助手4.0以后，教程将以视频为主。\n\n您可以在天地行论坛，AutoCall助手软件发布贴中找到相关视频教程。或搜索关键字 \"AutoCall助手 视频教程\" 也可以找到相同的内容。", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            // The box offers only the OK button, and this branch is where the registration is
            // undone.
            if (r == MessageBoxResult.OK)
            {
                MessageBoxManager.Unregister();
            }
        }
        #endregion
        #region 导出模块，二三退，统计，抽查
        /// <summary>
        /// Writes the contacts in sanTuiList_Succeeded to one or more text files under homeDirPath
        /// on a background thread. Every written line is mirrored into
        /// UI_TextBox_ResultView_Succeeded, and the next export step starts once the work is done.
        /// </summary>
        private void finalize_5th_GenerateSanTuiSucceededFile()
        {
            // 界面恢复，
            UI_TextBox_ResultView_Succeeded.Text = string.Empty;
            // 新线程一：生成成功的二三退名单文件
            BackgroundWorker bgw = new BackgroundWorker();
            // ReportProgress throws unless WorkerReportsProgress is set before the worker starts.
            bgw.WorkerReportsProgress = true;
            // 异步执行
            bgw.DoWork += (sender, e) =>
            {
                // In batch mode each distinct, non-empty finalizeBatchDescription gets its own
                // file. Otherwise all succeeded items go into a single file.
                if (shouldFinalizeInBatches)
                {
                    List<string> finalizeBatchDescription_List = new List<string>();
                    // Orders items by description, descending, and keeps the first item of each
                    // description group. Each description therefore appears once, in descending
                    // order; null or empty descriptions are dropped by the check below.
                    foreach (var watchedItem in sanTuiList_Succeeded.OrderByDescending(x => x.finalizeBatchDescription).ToList().GroupBy(x => x.finalizeBatchDescription).Select(x => x.First()))
                    {
                        if (watchedItem.finalizeBatchDescription != string.Empty
                            && watchedItem.finalizeBatchDescription != null)
                        {
                            finalizeBatchDescription_List.Add(watchedItem.finalizeBatchDescription);
                        }
                    }

                    foreach (string finalizeBatchDescription in finalizeBatchDescription_List)
                    {
                        // Collects the succeeded items that belong to this batch, keeping their
                        // order from sanTuiList_Succeeded.
                        List<SanTuiItem> sanTuiItemList_Filtered = new List<SanTuiItem>();
                        foreach (SanTuiItem sanTuiItem in sanTuiList_Succeeded)
                        {
                            if (sanTuiItem.finalizeBatchDescription == finalizeBatchDescription)
                            {
                                sanTuiItemList_Filtered.Add(sanTuiItem);
                            }
                        }
                        // Substring(1, Length - 2) drops the first and last character of the
                        // description. A 9-character description therefore puts its middle 7
                        // characters into both the header line and the file name.
                        bgw.ReportProgress(20, "=========【第" + finalizeBatchDescription.Substring(1, finalizeBatchDescription.Length - 2) + "批】=========");
                        bgw.ReportProgress(20, string.Empty);
                        // The file name embeds the batch label and the batch's own item count. A
                        // batch of 12 items, for example, gives a name ending in （12人）.txt.
                        GenerateSanTuiSucceededFile(sanTuiItemList_Filtered, homeDirPath + @"◆ 第" + finalizeBatchDescription.Substring(1, finalizeBatchDescription.Length - 2) + @"批 成功的三退（" + sanTuiItemList_Filtered.Count + @"人）.txt", bgw);
                        bgw.ReportProgress(20, string.Empty);
                    }
                }
                else
                {
                    // Without batches, one file is named with the total number of succeeded items.
                    GenerateSanTuiSucceededFile(sanTuiList_Succeeded, homeDirPath + @"◆ 成功的三退（" + sanTuiList_Succeeded.Count + @"人）.txt", bgw);
                }
            };
            // 界面更新
            bgw.ProgressChanged += (sender, e) =>
            {
                // ProgressChanged runs on the thread that started the worker, so UI controls can
                // be updated here but not inside DoWork. The percentage is always 20, and the text
                // box grows by one line per report.
                UI_Label_Info.Content = "正在整理成功的三退: " + e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                UI_TextBox_ResultView_Succeeded.Text = UI_TextBox_ResultView_Succeeded.Text + e.UserState + "\n";
            };
            // 完成以后
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                // shouldCompleteFinalize chooses between finishing now with finalize_LastStep and
                // going on to the talk-back export. Either way, the next step starts only after
                // this file is complete.
                if (shouldCompleteFinalize == false)
                {
                    finalize_LastStep();
                }
                else
                {
                    // 新线程二：生成退话文件
                    finalize_6th_GenerateSanTuiTalkBackFile();
                }
            };
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Writes one succeeded-contacts file and reports each written line through bgw, so the
        /// caller's ProgressChanged handler can echo it. The StreamWriter opens in append mode with
        /// GB2312 encoding, so an existing file at filePath is extended rather than replaced.
        /// </summary>
        private void GenerateSanTuiSucceededFile(List<SanTuiItem> succeededList, string filePath, BackgroundWorker bgw)
        {
            // Each alias is followed by a space. Aliases A and B, for example, give "A B " ahead
            // of the closing note on the name line.
            string concatenatedName = string.Empty;

            if (succeededList.Count != 0)
            {
                foreach (SanTuiItem sanTuiItem in succeededList)
                {
                    concatenatedName = concatenatedName + sanTuiItem.alias + " ";
                }

                using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.GetEncoding("GB2312"), 512))
                {
                    sw.WriteLine("姓名: " + concatenatedName + "(以上均为化名)");
                    sw.WriteLine(string.Empty);
                    sw.WriteLine("标题: " + sanTuiTemplate_Title);
                    sw.WriteLine(string.Empty);
                    sw.WriteLine("人数: " + succeededList.Count);
                    sw.WriteLine(string.Empty);
                    sw.WriteLine("内容:");
                    {
                        // The preface block and its blank line are written only when the template
                        // preface is not the empty string.
                        if (sanTuiTemplate_Preface != string.Empty)
                        {
                            sw.WriteLine(string.Empty);
                            sw.WriteLine(sanTuiTemplate_Preface);
                        }
                        sw.WriteLine(string.Empty);

                        // The header lines are reported in the same order they were written, so
                        // the on-screen view matches the file line for line.
                        bgw.ReportProgress(20, "姓名: " + concatenatedName + "(以上均为化名)");
                        bgw.ReportProgress(20, string.Empty);
                        bgw.ReportProgress(20, "标题: " + sanTuiTemplate_Title);
                        bgw.ReportProgress(20, string.Empty);
                        bgw.ReportProgress(20, "人数: " + succeededList.Count);
                        bgw.ReportProgress(20, string.Empty);
                        bgw.ReportProgress(20, "内容:");
                        {
                            if (sanTuiTemplate_Preface != string.Empty)
                            {
                                bgw.ReportProgress(20, string.Empty);
                                bgw.ReportProgress(20, sanTuiTemplate_Preface);
                            }
                            bgw.ReportProgress(20, string.Empty);

                            foreach (SanTuiItem sanTuiItem in succeededList)
                            {
                                // Each status maps to a fixed set of confirmation fragments placed
                                // between the shared prefix and suffix. 退党团 gives alias, tab,
                                // Prefix, Confirm1, Confirm2, Suffix, while 同意三退 uses Confirm4
                                // alone. A status not listed writes no line, but the item is still
                                // counted in the name line and the head count.
                                switch (sanTuiItem.sanTuiStatus)
                                {
                                    case "退党团队":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Confirm2 + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Confirm2 + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        break;
                                    case "退党团":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Confirm2 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Confirm2 + sanTuiTemplate_Suffix);
                                        break;
                                    case "退党队":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        break;
                                    case "退党":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm1 + sanTuiTemplate_Suffix);
                                        break;
                                    case "退团队":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm2 + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm2 + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        break;
                                    case "退团":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm2 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm2 + sanTuiTemplate_Suffix);
                                        break;
                                    case "退队":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm3 + sanTuiTemplate_Suffix);
                                        break;
                                    case "同意三退":
                                        sw.WriteLine(sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm4 + sanTuiTemplate_Suffix);
                                        bgw.ReportProgress(20, sanTuiItem.alias + "\t" + sanTuiTemplate_Prefix + sanTuiTemplate_Confirm4 + sanTuiTemplate_Suffix);
                                        break;
                                }
                            }
                            // The closing note comes after the last item line, separated by a
                            // blank line, and only when it is not empty.
                            if (sanTuiTemplate_Note != string.Empty)
                            {
                                sw.WriteLine(string.Empty);
                                sw.WriteLine(sanTuiTemplate_Note);
                                bgw.ReportProgress(20, string.Empty);
                                bgw.ReportProgress(20, sanTuiTemplate_Note);
                            }
                        }
                    }
                }
            }
            else
            {
                // An empty list still produces a file holding only the not-found message, so the
                // output file for this step always exists afterwards.
                using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.GetEncoding("GB2312"), 512))
                {
                    sw.WriteLine("没有发现该类拨打记录!");
                    bgw.ReportProgress(20, "没有发现该类拨打记录!");
                }
            }
        }

        #endregion
        #region 试听模块，前处理，生成时域列表，生成S0列表
        // 前处理，读取“拨打”记录文件的MD5，并且去重。
        public string GenerateMD5FromFile(string filePath)
        {
            // Streams the file through MD5 and writes each of the 16 hash bytes as two upper-case
            // hex digits, giving 32 characters; a byte 0x0A becomes "0A". Both the hasher and the
            // file stream are disposed when the method returns.
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(filePath))
                {
                    var hash = md5.ComputeHash(stream);
                    string result = string.Empty;
                    for (int i = 0; i < hash.Length; i++)
                    {
                        result += string.Format("{0:X2}", hash[i]);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Hashes the string's bytes in Encoding.Default, which on .NET Framework is the system
        /// ANSI code page. The same text can therefore hash differently on machines with different
        /// code pages. The output format matches GenerateMD5FromFile.
        /// </summary>
        public string GenerateMD5FromString(string originalString)
        {
            MD5 md5 = MD5.Create();
            byte[] s = md5.ComputeHash(Encoding.Default.GetBytes(originalString));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                sb.Append(s[i].ToString("X2"));
            }
            return sb.ToString();
        }
        #endregion

        #region 导出模块，收听时长过短
        /// <summary>
        /// Writes the phone numbers of short-listening contacts to a redial file on a background
        /// thread, then starts the unanswered-list step. A combo index of 0 skips the file
        /// entirely. Any other index is used directly as the minute figure in the file name.
        /// </summary>
        private void finalize_8th_GenerateSanTuiLessThanRedialFile()
        {
            // 界面恢复
            UI_TextBox_ResultView_LessThan.Text = string.Empty;
            // 新线程一：生成收听时长低于xx的名单文件
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += (sender, e) =>
            {
                // 生成二三退未接通的名单文件
                if (listeningTimeLessThan_ComboSelectedIndex != 0)
                {
                    // The name first carries the placeholder （-）, which is replaced with the final
                    // count once every line has been written.
                    string filePath = homeDirPath + @"◆ 收听时长低于" + listeningTimeLessThan_ComboSelectedIndex + @"分钟（-）.txt";
                    int count = 0;
                    if (shouldFinalizeAllMarkedSanTuiItems == false)
                    {
                        // Talk-back items are included only when
                        // shouldFinalizeAllMarkedSanTuiItems is false. Each phone number is taken
                        // once, from the first item that has it.
                        foreach (var watchedItem in sanTuiList_TalkBack.GroupBy(x => x.phoneNumber).Select(x => x.First()))
                        {
                            // Items at or below lessThan_ThresholdTime are written one number per
                            // line. The file is reopened in append mode for each line.
                            if (watchedItem.duration <= lessThan_ThresholdTime)
                            {
                                count = count + 1;
                                using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    sw.WriteLine(watchedItem.phoneNumber);
                                    bgw.ReportProgress(50, watchedItem.phoneNumber);
                                }
                            }
                        }
                    }


                    // Short-duration items are always included. count carries on from the
                    // talk-back pass, so a number present in both lists is written and counted
                    // twice.
                    foreach (var watchedItem in sanTuiList_LengthOfTime.GroupBy(x => x.phoneNumber).Select(x => x.First()))
                    {
                        if (watchedItem.duration <= lessThan_ThresholdTime)
                        {
                            count = count + 1;
                            using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.GetEncoding("GB2312"), 512))
                            {
                                sw.WriteLine(watchedItem.phoneNumber);
                                bgw.ReportProgress(50, watchedItem.phoneNumber);
                            }
                        }
                    }
                    // With nothing written, the file still gets the not-found message, so the
                    // rename below always has a file to move.
                    if (count == 0)
                    {
                        using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.GetEncoding("GB2312"), 512))
                        {
                            sw.WriteLine("没有发现该类拨打记录!");
                            bgw.ReportProgress(50, "没有发现该类拨打记录!");
                        }
                    }
                    // Renames the file from the placeholder to the real count. With 4 numbers, for
                    // example, the name ends in （4）.
                    File.Move(filePath, filePath.Replace("（-）", "（" + count + "）"));
                }
                // The worker pauses 100 ms before completing, whether or not a file was written.
                System.Threading.Thread.Sleep(100);
            };
            // 界面更新
            bgw.ProgressChanged += (sender, e) =>
            {
                // Line breaks are removed from the reported text for the status label, but the
                // text is appended unchanged to the result text box.
                UI_Label_Info.Content = "正在整理收听时长低于" + listeningTimeLessThan_ComboSelectedIndex + "分钟的拨打记录: " + e.UserState.ToString().Replace("\n", string.Empty) + @"...请耐心等待！";
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                UI_TextBox_ResultView_LessThan.Text = UI_TextBox_ResultView_LessThan.Text + e.UserState + "\n";
            };
            // 完成以后
            bgw.RunWorkerCompleted += (sender, e) =>
                {
                    // 新线程一：生成未拨出的名单
                    finalize_9th_GenerateSanTuiUnpickedUpFile();
                };
            bgw.RunWorkerAsync();
        }
        #endregion
        #region 未拨出
        /// <summary>
        /// Formats only the Minutes and Seconds parts of the span, each in the range 0–59. For
        /// example, 125 seconds gives 2分5秒.
        /// </summary>
        private string GenerateDurationStringFromInt(int duration)
        {
            TimeSpan remainingTime = TimeSpan.FromSeconds(duration);
            string durationString = remainingTime.Minutes + "分" + remainingTime.Seconds + "秒";
            return durationString;
        }
        #endregion
    }
}
