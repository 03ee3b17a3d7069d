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

        /// <summary>
        /// Computes campaign statistics from sanTuiList_Raw on a background thread and reports them
        /// line by line into UI_TextBox_ResultView_Statistics; this step writes no file. The
        /// counters are locals captured by the DoWork lambda and start at zero on every call, so
        /// repeated runs never add to earlier totals.
        /// </summary>
        private void finalize_12th_GenerateStatisticsFile()
        {
            // 界面恢复
            UI_TextBox_ResultView_Statistics.Text = string.Empty;
            // 新线程一：生成成功的二三退名单文件
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            int sanTuiConfirmed_Num = 0;
            int sanTuiUnonfirmed_Num = 0;
            int sanTuiTalkBack_Num = 0;
            int sanTuiConfirmedByKey_Num = 0;
            int total_Num = 0;
            int succeededCall_Num = 0;
            int invalidCall_Num = 0;
            int failedCall_Num = 0;
            int callBack_Num = 0;
            int shortMessage_Num = 0;
            int keyPressed_Num = 0;
            int hao_Num = 0;
            int haoPossible_Num = 0;
            int haoNotSure_Num = 0;
            int say123_Num = 0;
            int soundDetected_Num = 0;
            int greaterThan3_Num = 0;
            // 异步执行
            bgw.DoWork += (sender, e) =>
            {
                // Holds the analysisResult_FullPath2 values already counted. Each path is
                // therefore counted at most once across both the judgement pass and the later
                // short-message pass.
                List<ResultItem_AnalysisTask> analyzeListWithoutDuplicate = new List<ResultItem_AnalysisTask>();
                // total_Num counts every raw item, including those with a null analyzeResult that
                // the loop skips. The three outcome counts can therefore add up to less than the
                // total.
                total_Num = sanTuiList_Raw.Count;
                foreach (var watchedItem in sanTuiList_Raw)
                {
                    if (watchedItem.analyzeResult == null)
                    {
                        continue;
                    }

                    // Any non-null result other than 呼叫成功 or 无效拨打 counts as a failed call.
                    if (watchedItem.analyzeResult == "呼叫成功")
                    {
                        succeededCall_Num = succeededCall_Num + 1;
                    }
                    else if (watchedItem.analyzeResult == "无效拨打")
                    {
                        invalidCall_Num = invalidCall_Num + 1;
                    }
                    else
                    {
                        failedCall_Num = failedCall_Num + 1;
                    }
                }
                bgw.ReportProgress(20, "========================");
                bgw.ReportProgress(20, string.Empty);
                bgw.ReportProgress(20, "拨打状态：【总共" + total_Num + "人】");
                bgw.ReportProgress(20, string.Empty);
                bgw.ReportProgress(20, "【呼叫成功】" + succeededCall_Num + "人");
                bgw.ReportProgress(20, "【无效拨打】" + invalidCall_Num + "人");
                bgw.ReportProgress(20, "【呼叫失败】" + failedCall_Num + "人");
                bgw.ReportProgress(20, string.Empty);
                foreach (var watchedItem in sanTuiList_Raw)
                {
                    // Only items with restricted set take part in the judgement, short-message and
                    // audit passes. The outcome pass above counts every item.
                    if (watchedItem.restricted == false)
                    {
                        continue;
                    }

                    bool shouldAdd = true;
                    if (watchedItem.analyzeResult == null)
                    {
                        continue;
                    }

                    // Invalid calls are skipped unless their auditStatus is 明确拒绝. Such an item is
                    // still recorded as seen, but it adds to no counter, because only 呼叫成功 items
                    // are classified below.
                    if (watchedItem.analyzeResult == "无效拨打" && (watchedItem.auditStatus != "明确拒绝"))
                    {
                        continue;
                    }

                    // Linear search over paths already seen. The first item for a path is the one
                    // counted, and later items with that path are skipped.
                    foreach (var innerItem in analyzeListWithoutDuplicate)
                    {
                        if (innerItem.fullPath == watchedItem.analysisResult_FullPath2)
                        {
                            shouldAdd = false;
                            break;
                        }
                    }
                    if (shouldAdd)
                    {
                        // 加到分析列表
                        ResultItem_AnalysisTask analyzeItem = new ResultItem_AnalysisTask();
                        analyzeItem.fullPath = watchedItem.analysisResult_FullPath2;
                        analyzeListWithoutDuplicate.Add(analyzeItem);
                        // A succeeded call counts in the first category it matches, in this fixed
                        // priority from call-back down to duration. An item with no call-back, two
                        // short messages and a key press counts only as a short message. An item
                        // that matches nothing and lasts 120 seconds or less counts in no
                        // category.
                        if (watchedItem.analyzeResult == "呼叫成功")
                        {
                            if (watchedItem.analysisResult_CallBack > 0)
                            {
                                callBack_Num = callBack_Num + 1;
                            }
                            else if (watchedItem.analysisResult_ShortMessage > 0)
                            {
                                shortMessage_Num = shortMessage_Num + 1;
                            }
                            else if (watchedItem.analysisResult_KeyPressed > 0)
                            {
                                keyPressed_Num = keyPressed_Num + 1;
                            }
                            else if (watchedItem.analysisResult_Hao > 0)
                            {
                                hao_Num = hao_Num + 1;
                            }
                            else if (watchedItem.analysisResult_HaoPossible > 0)
                            {
                                haoPossible_Num = haoPossible_Num + 1;
                            }
                            else if (watchedItem.analysisResult_HaoNotSure > 0)
                            {
                                haoNotSure_Num = haoNotSure_Num + 1;
                            }
                            else if (watchedItem.analysisResult_Say123 > 0)
                            {
                                say123_Num = say123_Num + 1;
                            }
                            else if (watchedItem.analysisResult_SoundDetected > 0)
                            {
                                soundDetected_Num = soundDetected_Num + 1;
                            }
                            else if (watchedItem.duration > 2 * 60)
                            {
                                // The threshold is 2 * 60 = 120 seconds and the test is strict:
                                // 121 seconds qualifies, 120 does not. The printed label below
                                // shows this as 2:00.
                                greaterThan3_Num = greaterThan3_Num + 1;
                            }
                        }
                    }
                }
                bgw.ReportProgress(20, "---------------------------------------------------");
                bgw.ReportProgress(20, string.Empty);
                bgw.ReportProgress(20, "判断逻辑");
                bgw.ReportProgress(20, string.Empty);
                bgw.ReportProgress(20, "【有回拨】" + callBack_Num + "人");
                bgw.ReportProgress(20, "【收到短信】" + shortMessage_Num + "人");
                bgw.ReportProgress(20, "【按过键】" + keyPressed_Num + "人");
                bgw.ReportProgress(20, "【明确人类「号」】" + hao_Num + "人");
                bgw.ReportProgress(20, "【可能人类「号」】" + haoPossible_Num + "人");
                bgw.ReportProgress(20, "【不明确「号」】" + haoNotSure_Num + "人");
                bgw.ReportProgress(20, "【有123反应】" + say123_Num + "人");
                bgw.ReportProgress(20, "【首个录音发现声音】" + soundDetected_Num + "人");
                bgw.ReportProgress(20, "【通话时长>2:00】" + greaterThan3_Num + "人");
                bgw.ReportProgress(20, string.Empty);
                // 聊天记录
                foreach (var watchedItem in sanTuiList_Raw)
                {
                    if (watchedItem.restricted == false)
                    {
                        continue;
                    }
                    bool shouldAdd = true;
                    // This pass adds restricted items with short messages whose path was not
                    // counted above. shortMessage_Num can therefore grow after its judgement line
                    // has been printed, and the rate lines below use the larger value.
                    if (watchedItem.analysisResult_ShortMessage > 0)
                    {
                        foreach (var innerItem in analyzeListWithoutDuplicate)
                        {
                            if (innerItem.fullPath == watchedItem.analysisResult_FullPath2)
                            {
                                shouldAdd = false;
                                break;
                            }
                        }
                        if (shouldAdd)
                        {
                            // 加到分析列表
                            ResultItem_AnalysisTask analyzeItem = new ResultItem_AnalysisTask();
                            analyzeItem.fullPath = watchedItem.analysisResult_FullPath2;
                            analyzeListWithoutDuplicate.Add(analyzeItem);
                            shortMessage_Num = shortMessage_Num + 1;
                        }
                    }
                }
                foreach (var watchedItem in sanTuiList_Raw)
                {
                    if (watchedItem.restricted == false)
                    {
                        continue;
                    }

                    // 强关键词 counts as confirmed, and also as confirmed by key when timeOfStatus is
                    // not empty. 可能三退 counts as unconfirmed.
                    if (watchedItem.auditStatus == "强关键词")
                    {
                        sanTuiConfirmed_Num = sanTuiConfirmed_Num + 1;
                        if (watchedItem.timeOfStatus != string.Empty)
                        {
                            sanTuiConfirmedByKey_Num = sanTuiConfirmedByKey_Num + 1;
                        }
                    }
                    else if (watchedItem.auditStatus == "可能三退")
                    {
                        sanTuiUnonfirmed_Num = sanTuiUnonfirmed_Num + 1;
                    }
                    // Talk-back is counted separately from the audit status, so one item can add
                    // to both a status count and this count.
                    if (watchedItem.talkBack == "有")
                    {
                        sanTuiTalkBack_Num = sanTuiTalkBack_Num + 1;
                    }
                }
                bgw.ReportProgress(20, "---------------------------------------------------");
                bgw.ReportProgress(20, string.Empty);
                bgw.ReportProgress(20, "自动整理结果：");
                bgw.ReportProgress(20, string.Empty);
                bgw.ReportProgress(20, "三退人数：" + sanTuiConfirmed_Num + "人");
                bgw.ReportProgress(20, "疑似三退：" + sanTuiUnonfirmed_Num + "人");
                bgw.ReportProgress(20, "退话人数：" + sanTuiTalkBack_Num + "人");
                bgw.ReportProgress(20, "按键确认：" + sanTuiConfirmedByKey_Num + "人");
                bgw.ReportProgress(20, string.Empty);
                // Each rate casts to float before multiplying and then rounds to two decimals. For
                // example, 3 failed plus 2 invalid out of 50 gives 5 * 100 / 50 = 10. With float
                // division, a zero denominator yields NaN or infinity instead of throwing.
                bgw.ReportProgress(20, "未拨出率：" + Math.Round(((float)failedCall_Num + invalidCall_Num) * 100 / total_Num, 2) + "%");
                bgw.ReportProgress(20, "未接通率：" + Math.Round(((float)callBack_Num + shortMessage_Num + failedCall_Num + invalidCall_Num) * 100 / total_Num, 2) + "%");
                bgw.ReportProgress(20, "接通未反应率：" + Math.Round(((float)keyPressed_Num) * 100 / total_Num, 2) + "%");
                bgw.ReportProgress(20, "三退成功率(按三退人数算）：" + Math.Round(((float)sanTuiConfirmed_Num + sanTuiUnonfirmed_Num) * 100 / total_Num, 2) + "%");
                // This last rate divides by succeeded calls instead of the total. With 8
                // confirmed, 2 unconfirmed and 40 succeeded calls it shows 25.
                bgw.ReportProgress(20, "三退成功率(按呼叫成功算）：" + Math.Round(((float)sanTuiConfirmed_Num + sanTuiUnonfirmed_Num) * 100 / succeededCall_Num, 2) + "%");
                bgw.ReportProgress(20, "========================");
                bgw.ReportProgress(20, string.Empty);
            };
            // 界面更新
            bgw.ProgressChanged += (sender, e) =>
            {
                UI_Label_Info.Content = "正在汇总统计: " + e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;

                UI_TextBox_ResultView_Statistics.Text = UI_TextBox_ResultView_Statistics.Text + e.UserState + "\n";
            };

            // 完成以后
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                // 新线程二：生成未接通的人员姓名
                finalize_13th_SaveUnpickedUpFileAsTask();
            };
            // The completion handler starts finalize_13th_SaveUnpickedUpFileAsTask, so the
            // unanswered export always follows the statistics.
            bgw.RunWorkerAsync();
        }
        #endregion
        #region 分析模块，整理分析名单: 10
        /// <summary>
        /// Parses every log path in analyzeList_MD5_ForAll into SanTuiItem records in
        /// sanTuiList_Raw, then sorts, groups and writes result files in chained workers. The
        /// workers run strictly one after another: parsing, then grouping into the succeeded,
        /// talk-back and short-duration lists, then writing the time list, detail and unanswered
        /// files. An empty sanTuiList_Raw takes a shorter path that writes only the answered and
        /// unanswered time lists and resets the window.
        /// </summary>
        private void analyze_9th_GenerateSanTuiList()
        {
            // The error flag, current path, line counter and content are declared outside the
            // lambdas. The completion handler can then name the file and line being read when it
            // shows an error.
            bool hasError = false;
            string errorMessage = string.Empty;
            string currentLogFilePath = string.Empty;
            int currentLineNumber = 1;
            string currentContent = string.Empty;
            // 新线程一：生成分析名单
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            // 异步执行
            bgw.DoWork += (sender, e) =>
            {
                // Entries are used as file paths below. Distinct drops repeated paths, so each log
                // is read only once.
                analyzeList_MD5_ForAll = analyzeList_MD5_ForAll.Distinct().ToList();

                for (int i = 0; i < analyzeList_MD5_ForAll.Count; i++)
                {
                    currentLogFilePath = analyzeList_MD5_ForAll[i];
                    currentLineNumber = i + 1;
                    currentContent = string.Empty;
                    // A missing file is removed from the list, and the entry that slides into
                    // index i is tried instead. Index i is therefore never advanced past an unread
                    // entry.
                    while (File.Exists(currentLogFilePath) == false)
                    {
                        bgw.ReportProgress((int)Math.Truncate(decimal.Divide(i * 100, analyzeList_MD5_ForAll.Count)), "提示: 拨打记录 " + currentLogFilePath + @" 已被删除。");
                        analyzeList_MD5_ForAll.RemoveAt(i);
                        currentLogFilePath = analyzeList_MD5_ForAll[i];
                        currentLineNumber = i + 1;
                        currentContent = string.Empty;
                    }

                    // The percentage is i * 100 / Count, truncated. For the fourth of eight logs,
                    // i = 3 gives 37.5, shown as 37.
                    bgw.ReportProgress((int)Math.Truncate(decimal.Divide(i * 100, analyzeList_MD5_ForAll.Count)), "正在读取拨打记录: " + currentLogFilePath);
                    // The task identifier comes from the thirteenth line of the log, starting at
                    // its seventh character.
                    string taskID = File.ReadAllLines(currentLogFilePath)[12].Substring(6);
                    string stageNumber = string.Empty;
                    string stageLabel = string.Empty;
                    string stageContent = string.Empty;

                    // The file is read a second time for the line-by-line scan; currentContent
                    // keeps the line under inspection for the error message.
                    foreach (string contents in File.ReadAllLines(currentLogFilePath))
                    {
                        currentContent = contents;
                        // Lines shorter than five characters are skipped, which also guards the
                        // three-character Substring taken below.
                        if (contents.Length >= 5) // 很有必要
                        {
                            string contents_0 = contents.Substring(0, 3);
                            // Only lines that start with one of the step markers 第一步 to 第十步 are
                            // parsed. The label runs from index 3 up to the full-width colon, and
                            // the content follows the colon.
                            if (contents_0 == "第一步" || contents_0 == "第二步" || contents_0 == "第三步" || contents_0 == "第四步" || contents_0 == "第五步"
                                || contents_0 == "第六步" || contents_0 == "第七步" || contents_0 == "第八步" || contents_0 == "第九步" || contents_0 == "第十步")
                            {
                                stageNumber = contents.Substring(0, 3);
                                int divIndex = contents.IndexOf('：');
                                stageLabel = contents.Substring(3, divIndex - 3);
                                stageContent = contents.Substring(divIndex + 1);
                                // Only the 语音播音开始 label produces an item; all other step labels
                                // are passed over.
                                switch (stageLabel)
                                {
                                    case "语音播音开始":
                                        decimal playRelativeStart;
                                        // The surrounding words are stripped and the rest is
                                        // parsed as the playback offset in milliseconds;
                                        // 相对录音开始第1500毫秒, for example, gives 1500. If parsing
                                        // fails, TryParse leaves the value at 0.
                                        decimal.TryParse(stageContent.Replace("相对录音开始第", string.Empty).Replace("毫秒", string.Empty), out playRelativeStart);
                                        bgw.ReportProgress((int)Math.Truncate(decimal.Divide(i * 100, analyzeList_MD5_ForAll.Count)), "第" + (i + 1) + "条，正在解析...");
                                        SanTuiItem resultItem = ConvertLogToResultItem(currentLogFilePath, playRelativeStart, taskID, stageContent);
                                        // An item whose alias is null is not added to the list.
                                        if (resultItem.alias != null)
                                        {
                                            SanTuiItem existItem = new SanTuiItem();
                                            bool shouldRemove = false;
                                            // Only the first stored item with the same phone
                                            // number is compared, using finishStatus parsed as a
                                            // date. If the stored item is older, the new item
                                            // replaces it. Otherwise the new item is appended and
                                            // both stay in the list.
                                            foreach (SanTuiItem innerItem in sanTuiList_Raw)
                                            {
                                                if (innerItem.phoneNumber == resultItem.phoneNumber)
                                                {
                                                    DateTime dateI = Convert.ToDateTime(innerItem.finishStatus);
                                                    DateTime dateR = Convert.ToDateTime(resultItem.finishStatus);
                                                    if (dateI < dateR)
                                                    {
                                                        existItem = innerItem;
                                                        shouldRemove = true;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        shouldRemove = false;
                                                    }
                                                    break;
                                                }
                                            }
                                            if (shouldRemove)
                                            {
                                                sanTuiList_Raw.Remove(existItem);
                                                sanTuiList_Raw.Add(resultItem);
                                            }
                                            else
                                            {
                                                sanTuiList_Raw.Add(resultItem);
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                // The path list is replaced with a new empty list once parsing ends, so the next
                // run starts with no leftover paths.
                analyzeList_MD5_ForAll = new List<string>();
            };
            // 界面交互
            bgw.ProgressChanged += (sender, e) =>
            {
                // The status label shows the message text as-is, and the bar follows the truncated
                // percentage.
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            };
            // 完成以后
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                // When hasError is true, the message names the log, the line counter and the
                // content captured above, followed by errorMessage.
                if (hasError)
                {
                    System.Windows.MessageBox.Show("拨打记录" + currentLogFilePath + @"的第" + currentLineNumber + @"行可能是损坏的 (" + currentContent + @")。无法读取该拨打任务所对应的状态。" + Environment.NewLine + Environment.NewLine + errorMessage);
                }

                // With no parsed items, only the answered and unanswered time lists are written,
                // and the window is reset afterwards.
                if (sanTuiList_Raw.Count == 0)
                {
                    // 新线程一：完成全部导出
                    BackgroundWorker bgw2 = new BackgroundWorker();
                    bgw2.WorkerReportsProgress = true;
                    // 异步执行
                    bgw2.DoWork += (sender2, e2) =>
                    {
                        // The result folder name begins with the local time in the format
                        // yyyy-MM-dd_hh-mm-ss and states that 0 people were analysed.
                        Directory.CreateDirectory(homeDirPath + @"◆ " + DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss") + " 分析结果" + "(共分析 0 人)");
                        {
                            // The time list is overwritten because append is false. It holds a
                            // header and one NA line per answered log whose path contains a key of
                            // ten digits, dash, eight digits, dash, six digits. Paths without such
                            // a key are skipped.
                            using (StreamWriter sw = new StreamWriter(sanTuiResult_TimeListFilePath, false, Encoding.GetEncoding("GB2312"), 512))
                            {
                                sw.WriteLine("台号\t已执行");
                                foreach (string watchedFilePath in analyzeListWithoutDuplicate_IncomingLogFiles)
                                {
                                    Match match = new Regex(@"\d{10}-\d{8}-\d{6}").Match(watchedFilePath);
                                    if (match.Success)
                                    {
                                        sw.WriteLine("NA" + "\t" + match.Value);
                                        bgw2.ReportProgress(30, "接通的拨打记录: " + watchedFilePath);
                                    }
                                }
                            }

                            using (StreamWriter sw = new StreamWriter(sanTuiResult_TimeListFilePath_NotPickedUp, false, Encoding.GetEncoding("GB2312"), 512))
                            {
                                sw.WriteLine("台号\t已执行");
                                // A run log is listed as unanswered only when no answered log
                                // carries the same digit key. The comparison is between matched
                                // keys, not full paths.
                                foreach (string watchedFilePath in analyzeListWithoutDuplicate_RunningLogFiles)
                                {
                                    Match match = new Regex(@"\d{10}-\d{8}-\d{6}").Match(watchedFilePath);
                                    if (match.Success)
                                    {
                                        bool shouldAdd = true;
                                        foreach (string innerFilePath in analyzeListWithoutDuplicate_IncomingLogFiles)
                                        {
                                            Match match2 = new Regex(@"\d{10}-\d{8}-\d{6}").Match(innerFilePath);
                                            if (match2.Success)
                                            {
                                                if (match.Value == match2.Value)
                                                {
                                                    shouldAdd = false;
                                                    break;
                                                }
                                            }
                                        }
                                        if (shouldAdd)
                                        {
                                            sw.WriteLine("NA" + "\t" + match.Value);
                                            bgw2.ReportProgress(30, "未接听的拨打记录: " + watchedFilePath);
                                        }
                                    }
                                }
                            }
                        }
                    };
                    // 界面交互
                    bgw2.ProgressChanged += (sender2, e2) =>
                    {
                        UI_Label_Info.Content = e2.UserState;
                        // The bar is held at 30 whatever percentage is reported.
                        UI_ProgressBar_Loading.Value = 30;
                    };
                    // 完成以后
                    bgw2.RunWorkerCompleted += (sender2, e2) =>
                    {
                        // Explorer opens with the time list selected, or with the unanswered list
                        // when only that file exists. Reset then runs in either case.
                        if (File.Exists(sanTuiResult_TimeListFilePath))
                        {
                            System.Diagnostics.Process.Start(@"explorer.exe", "/select, \"" + sanTuiResult_TimeListFilePath + "\"");
                        }
                        else if (File.Exists(sanTuiResult_TimeListFilePath_NotPickedUp))
                        {
                            System.Diagnostics.Process.Start(@"explorer.exe", "/select, \"" + sanTuiResult_TimeListFilePath_NotPickedUp + "\"");
                        }
                        Reset();
                    };
                    bgw2.RunWorkerAsync();
                }
                else
                {
                    // 新线程二：生成降序乱序表
                    sanTuiList_Rearranged = sanTuiList_Raw.OrderByDescending(x => x.finishStatus).ToList();
                    // 新线程三：生成确认状态
                    Regex reg_Connector = new Regex("_S");
                    // sanTuiList_Rearranged, built just above, orders items by finishStatus as a
                    // string, descending. reg_Connector and reg_ActualPre count the occurrences of
                    // "_S" and "_预" in each item's talkText. Ten or more of the first, or three or
                    // more of the second, gives the item a finalizeBatchDescription and keeps it
                    // out of all three lists.
                    Regex reg_ActualPre = new Regex("_预");
                    BackgroundWorker bgw1 = new BackgroundWorker();
                    bgw1.WorkerReportsProgress = true;

                    // 异步执行
                    bgw1.DoWork += (sender1, e1) =>
                    {
                        // The grouped lists are only appended to here and are never cleared in
                        // this method, so they keep whatever they already held.
                        for (int r = 0; r < sanTuiList_Rearranged.Count; r++)
                        {
                            bgw1.ReportProgress((int)Math.Truncate(decimal.Divide(r * 100, sanTuiList_Rearranged.Count)), "正在对姓名状态进行排序: " + sanTuiList_Rearranged[r].finishStatus);
                            if (reg_Connector.Matches(sanTuiList_Rearranged[r].talkText).Count >= 10)
                            {
                                sanTuiList_Rearranged[r].finalizeBatchDescription = "♂(超10次连接)";
                            }
                            else if (reg_ActualPre.Matches(sanTuiList_Rearranged[r].talkText).Count >= 3)
                            {
                                sanTuiList_Rearranged[r].finalizeBatchDescription = "♀(超3次前奏)";
                            }
                            else
                            {
                                // 第二步，名单中的姓名状态分组至：疑似三退、退话、未接通。
                                switch (sanTuiList_Rearranged[r].auditStatus)
                                {
                                    case "强关键词":
                                        sanTuiList_Succeeded.Add(sanTuiList_Rearranged[r]);
                                        break;
                                    case "可能三退":
                                        sanTuiList_Succeeded.Add(sanTuiList_Rearranged[r]);
                                        break;
                                    case "可能退话":
                                        sanTuiList_TalkBack.Add(sanTuiList_Rearranged[r]);
                                        break;
                                    case "明确拒绝":
                                        sanTuiList_TalkBack.Add(sanTuiList_Rearranged[r]);
                                        break;
                                    default:
                                        // Any other status goes to the short-duration list only at
                                        // 90 seconds or less. A duration of 90 is kept; an item
                                        // with 91 is placed in no list.
                                        if (sanTuiList_Rearranged[r].duration <= 90)
                                        {
                                            sanTuiList_LengthOfTime.Add(sanTuiList_Rearranged[r]);
                                        }
                                        break;
                                }
                            }
                        }
                    };
                    // 界面交互
                    bgw1.ProgressChanged += (sender1, e1) =>
                    {
                        UI_Label_Info.Content = e1.UserState;
                        UI_ProgressBar_Loading.Value = e1.ProgressPercentage;
                    };
                    // 完成以后
                    bgw1.RunWorkerCompleted += (sender1, e1) =>
                    {
                        // Each count groups by finishStatus and keeps one item per value, so items
                        // that share a finishStatus count once. These counts go into the result
                        // folder name.
                        int talkBackCount = sanTuiList_TalkBack.ToList().GroupBy(x => x.finishStatus).Select(x => x.First()).ToList().Count;
                        int sanTuiCount = sanTuiList_Succeeded.ToList().GroupBy(x => x.finishStatus).Select(x => x.First()).ToList().Count;
                        int lengthOfTimeCount = sanTuiList_LengthOfTime.ToList().GroupBy(x => x.finishStatus).Select(x => x.First()).ToList().Count;
                        // 新线程三：完成全部导出
                        BackgroundWorker bgw2 = new BackgroundWorker();
                        bgw2.WorkerReportsProgress = true;
                        // 异步执行
                        bgw2.DoWork += (sender2, e2) =>
                        {
                            // The unanswered figure is the raw difference between the run-log and
                            // answered-log counts; 120 and 95, for example, give 未接25人.
                            Directory.CreateDirectory(homeDirPath + @"◆ " + DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss") + " 分析结果" + "(共" + sanTuiList_Rearranged.Count + "人: 三退" + sanTuiCount + "人 退话" + talkBackCount + "人 时长过短" + lengthOfTimeCount + "人 未接" + (analyzeList_RunningLogFiles.Count - analyzeList_IncomingLogFiles.Count) + "人)");
                            {
                                // The time list is overwritten with one line for each item that
                                // has callBackCount 0 and is also restricted. Progress is reported
                                // for every item with callBackCount 0, whether restricted or not.
                                using (StreamWriter sw = new StreamWriter(sanTuiResult_TimeListFilePath, false, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    sw.WriteLine("台号\t已执行\t姓名");
                                    foreach (SanTuiItem sanTuiItem in sanTuiList_Rearranged)
                                    {
                                        if (sanTuiItem.callBackCount == 0)
                                        {
                                            if (sanTuiItem.restricted)
                                            {
                                                sw.WriteLine(sanTuiItem.position + "\t" + sanTuiItem.finishStatus + "\t" + sanTuiItem.alias);
                                            }
                                            // 生成排序后的分析结果
                                            bgw2.ReportProgress(30, "姓名: " + sanTuiItem.finishStatus);
                                        }
                                    }
                                }
                                {
                                    int count = 0;
                                    // The detail file is overwritten with one tab-separated line
                                    // per item whose position is set, with columns in the same
                                    // order as the header. Items with a null position are only
                                    // counted.
                                    using (StreamWriter sw = new StreamWriter(homeDirPath + @"◆ 拨打详细记录.txt", false, Encoding.GetEncoding("GB2312"), 512))
                                    {
                                        sw.WriteLine("台号\t已执行\t姓名\t拨打状态\t回拨记录个数\t拨打录音个数\t有无短信\t首次拨打时间戳\t末次摘机时间戳\t末次挂机时间戳\t末次拨打时长\t合计拨打时长\t应摘机时长\t应挂机时长\t短信记录个数\t历史短信记录个数\t回拨记录个数\t历史回拨记录个数\t持续发音_N1500\t持续发音_N1500毫秒\t疑似频音_L1150\t疑似频音_L1150毫秒\t个数\t疑似频音_R3430\t疑似频音_R3430毫秒\t个数\t末次回拨记录");
                                        foreach (SanTuiItem sanTuiItem in sanTuiList_Rearranged)
                                        {
                                            if (sanTuiItem.position != null)
                                            {
                                                sw.WriteLine(sanTuiItem.position + "\t" + sanTuiItem.finishStatus + "\t" + sanTuiItem.alias + "\t" + sanTuiItem.analyzeResult + "\t" + sanTuiItem.callBackCount + "\t" + sanTuiItem.recordingCount + "\t" + sanTuiItem.discoveredClues + "\t" + sanTuiItem.firstTimeStamp + "\t" + sanTuiItem.lastTimeStamp_HangedUp + "\t" + sanTuiItem.lastTimeStamp_HangedDown + "\t" + sanTuiItem.lastTimeSpan + "\t" + sanTuiItem.sumTimeSpan + "\t" + sanTuiItem.predictedTimeSpan_Pickup + "\t" + sanTuiItem.predictedTimeSpan_Hangdown + "\t" + sanTuiItem.shortMessageCount + "\t" + sanTuiItem.historyShortMessageCount + "\t" + sanTuiItem.callBackCount + "\t" + sanTuiItem.historyCallBackCount + "\t" + sanTuiItem.timePosition_N1500 + "\t" + sanTuiItem.timeMs_N1500 + "\t" + sanTuiItem.timePosition_L1150 + "\t" + sanTuiItem.timeMs_L1150 + "\t" + sanTuiItem.count_L1150 + "\t" + sanTuiItem.timePosition_R3430 + "\t" + sanTuiItem.timeMs_R3430 + "\t" + sanTuiItem.count_R3430 + "\t" + sanTuiItem.lastCallBack);
                                                bgw2.ReportProgress(60, "拨打记录: " + sanTuiItem.fullPath.Replace("【播音记录】", string.Empty).Replace("【扩展记录】", string.Empty));
                                            }
                                            else
                                            {
                                                count = count + 1;
                                            }
                                        }
                                        // When any item lacks a position, their number is shown in
                                        // a message box raised from this worker, before the
                                        // unanswered file is written.
                                        if (count > 0)
                                        {
                                            System.Windows.MessageBox.Show("共有" + count + "人，无法获取精确的回拨数目。\n本次整理结果中这" + count + "人的姓名将全部使用问号（?）表示。");
                                        }
                                    }
                                }

                                // Same unanswered list as in the empty case, again overwriting any
                                // earlier file.
                                using (StreamWriter sw = new StreamWriter(sanTuiResult_TimeListFilePath_NotPickedUp, false, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    sw.WriteLine("台号\t已执行");
                                    foreach (string watchedFilePath in analyzeListWithoutDuplicate_RunningLogFiles)
                                    {
                                        Match match = new Regex(@"\d{10}-\d{8}-\d{6}").Match(watchedFilePath);
                                        if (match.Success)
                                        {
                                            bool shouldAdd = true;
                                            foreach (string innerFilePath in analyzeListWithoutDuplicate_IncomingLogFiles)
                                            {
                                                Match match2 = new Regex(@"\d{10}-\d{8}-\d{6}").Match(innerFilePath);
                                                if (match2.Success)
                                                {
                                                    if (match.Value == match2.Value)
                                                    {
                                                        shouldAdd = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (shouldAdd)
                                            {
                                                sw.WriteLine("NA" + "\t" + match.Value);
                                                bgw2.ReportProgress(30, "未接听的拨打记录: " + watchedFilePath);
                                            }
                                        }
                                    }
                                }
                            }
                        };
                        // 界面交互
                        bgw2.ProgressChanged += (sender2, e2) =>
                        {
                            UI_Label_Info.Content = e2.UserState;
                            UI_ProgressBar_Loading.Value = (int)e2.ProgressPercentage;
                        };
                        // 完成以后
                        bgw2.RunWorkerCompleted += (sender2, e2) =>
                        {
                            // Explorer selects the time list if it exists, otherwise the
                            // unanswered list.
                            if (File.Exists(sanTuiResult_TimeListFilePath))
                            {
                                System.Diagnostics.Process.Start(@"explorer.exe", "/select, \"" + sanTuiResult_TimeListFilePath + "\"");
                            }
                            else if (File.Exists(sanTuiResult_TimeListFilePath_NotPickedUp))
                            {
                                System.Diagnostics.Process.Start(@"explorer.exe", "/select, \"" + sanTuiResult_TimeListFilePath_NotPickedUp + "\"");
                            }

                            // After the folder is shown, the HUD reports completion and
                            // analyze_10th_GenerateReportFile receives the sorted list.
                            ShowHUD("完成", "整理");
                            analyze_10th_GenerateReportFile(sanTuiList_Rearranged);

                            // The follow-up buttons are enabled only now, once every file of the
                            // run has been written.
                            UI_Button_Finalize_ExportAll.IsEnabled = true;
                            UI_Button_Finalize_Statistics.IsEnabled = true;
                            UI_Button_Finalize_AutoTalk.IsEnabled = true;
                            UI_Button_Finalize_AudioPlayer.IsEnabled = true;
                            UI_Button_Quit.IsEnabled = true;
                            UI_Button_Finalize_CheckDetail.IsEnabled = true;
                            // The status label becomes a TextBlock so that one part of the message
                            // can be shown in bold red among plain text.
                            UI_Label_Info.Content = new TextBlock
                            {
                                Inlines =
                                {
                                    "整理完成，可继续执行: |[各项导出]|[拨打统计]|查看[拨打详情]|播放[对话记录]|播放[试听录音]|，",
                                    new Run("有无[重大突破]?") { Foreground = System.Windows.Media.Brushes.Red, FontWeight = FontWeights.Bold },
                                    "|或退出"
                                }
                            };
                        };
                        bgw2.RunWorkerAsync();
                    };
                    bgw1.RunWorkerAsync();
                }
            };
            bgw.RunWorkerAsync();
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
