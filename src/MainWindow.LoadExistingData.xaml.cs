/*
 * Reloads a saved result folder into the main window. A BackgroundWorker deserializes XML lists
 * from the folder's 数据 subfolder and streams the lines of exported .txt reports. Progress
 * callbacks, which run on the UI thread, use each progress value as a routing key to pick the
 * control that receives the line. When the worker ends, the completion handler sets didAnalyze and
 * didFinalize from what it found, unlocks the matching parts of the UI, and folds or unfolds the
 * result view. The partial class also sets or resets the analysis and save folders, opens helper
 * windows as single reused instances, and copies fixed web addresses to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Media;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace AutoCallAssistant
{
    public partial class MainWindow : Window
    {
        #region 全局变量
        /// <summary>
        /// These two flags decide whether loading folds or unfolds the result view and how the pin
        /// button is set. Loading writes resultView_IsPinned but only reads resultView_IsFolded.
        /// </summary>
        private bool resultView_IsFolded;       // 是否将管理界面设为折叠 (不影响功能)
        private bool resultView_IsPinned;       // 是否将管理界面设为固定 (不影响功能)
        #endregion

        #region 从 .aca 文件打开数据
        // 从 .aca 文件提取数据, 并将数据加载到界面
        private void LoadExistingData(string selectedPath)
        {
            // 每次加载清理现场

            // 锁定UI
            LockUI();

            // 分析前初始化
            AnalysisInitialization();
            // LockUI and the HUD run before the worker starts. The completion handler unlocks
            // sections only for what was actually found.
            ShowHUD("请稍候", "正在加载数据");

            // 预设一些参数以备后用
            didAnalyze = false;     // 重置分析Flag
            // Flags reset here so that a failed load cannot leave analysis or finalize features
            // enabled from an earlier session.
            didFinalize = false;    // 重置整理Flag
            // Local variables captured by the lambdas below. DoWork writes them on the worker
            // thread, and RunWorkerCompleted reads them only after DoWork has returned.
            bool didFindData = false;   // 是否成功加载了 .aca 数据文件
            bool didFindTXT = false;    // 是否成功加载了 .txt 数据


            // ========================= 选择 AutoCall 目录 ==========================
            userSelectedAnalyzePath = selectedPath + "\\";    

            // The chosen folder serves as the analysis path, the label text and homeDirPath.
            // Appending a backslash means "D:\Run" becomes "D:\Run\", so "数据\Data_Rearranged.xml"
            // can be concatenated directly.
            currentAnalyzePath = userSelectedAnalyzePath;                       // 设定 当前分析目录 属性                
            UI_Label_AnalyzeLocation.Content = TrimLastBackSlash(userSelectedAnalyzePath); // 更新 指定的分析目录 UI
            // ----------------------------------------------

            // 当前系统时间戳
            timeStampString = DateTime.Now.ToString("yyyy") + "年" +   
                                DateTime.Now.ToString("MM") + "月" + 
                                DateTime.Now.ToString("dd") + "日_" + 
                                DateTime.Now.ToString("HHmmss");

            // ----------------------------------------------

            // home for automatic finalization (user specified)
            homeDirPath = userSelectedAnalyzePath;


            // 启动多线程 后台加载任务
            BackgroundWorker bgw = new BackgroundWorker();

            // Progress reporting must be enabled, or ReportProgress throws. Every line of report
            // text reaches the UI through it.
            bgw.WorkerReportsProgress = true;

            // Runs on a thread-pool thread, so it must not touch controls. All UI updates go
            // through ReportProgress, whose percentage value selects the target text box in
            // ProgressChanged.
            bgw.DoWork += (sender, e) =>
            {

                // 加载 .aca 数据

                if (File.Exists(homeDirPath + "数据\\Data_Rearranged.xml") &&
                    File.Exists(homeDirPath + "数据\\Data_TaskInfo.xml") &&
                    Directory.Exists(homeDirPath + "数据\\运行记录分割"))
                {
                    // All XML loading happens only when Data_Rearranged.xml, Data_TaskInfo.xml and
                    // the 运行记录分割 folder all exist. Otherwise the worker skips straight to the .txt
                    // scan.
                    bgw.ReportProgress(CACHE, "数据加载中...");
                    Thread.Sleep(100);

                    // This flag, with the worker's error state, decides success in
                    // RunWorkerCompleted. It is set before any file is read.
                    didFindData = true;

                    // 过滤列表
                    sanTuiList_FilteredOut.Clear();
                    // UTF-8 with byte-order-mark detection, the same as the other XML reads.
                    // Deserialize replaces the field with a new list instance, so the Clear above
                    // only empties the old one.
                    if (File.Exists(homeDirPath + "数据\\Data_FilteredOut.xml"))
                    using (StreamReader sr = new StreamReader(homeDirPath + "数据\\Data_FilteredOut.xml", Encoding.GetEncoding("utf-8"), true, 512))
                    {
                        // The type passed to XmlSerializer must match the type used when the file
                        // was written. Here that type is List<SanTuiItem>.
                        XmlSerializer _serialize = new XmlSerializer(typeof(List<SanTuiItem>));
                        sanTuiList_FilteredOut = (List<SanTuiItem>)_serialize.Deserialize(sr);
                    }
                    bgw.ReportProgress(15, "过滤列表加载完毕...");
                    Thread.Sleep(100);

                    // 三退列表
                    sanTuiList_Rearranged.Clear();
                    using (StreamReader sr = new StreamReader(homeDirPath + "数据\\Data_Rearranged.xml", Encoding.GetEncoding("utf-8"), true, 512))
                    {
                        XmlSerializer _serialize = new XmlSerializer(typeof(List<SanTuiItem>));
                        // Value 20 triggers ProgressChanged to bind this new list to
                        // UI_DataGrid_Recheck. The grid is bound after the list has been replaced,
                        // which ensures it shows the loaded items.
                        sanTuiList_Rearranged = (List<SanTuiItem>)_serialize.Deserialize(sr);
                    }
                    // The next value, 30, is sent once task-log loading ends. Values up to 40
                    // update only the info label and the progress bar.
                    bgw.ReportProgress(20, "三退列表加载完毕...");
                    Thread.Sleep(100);

                    // 任务日志列表
                    sanTuiList_TaskInfo.Clear();
                    using (StreamReader sr = new StreamReader(homeDirPath + "数据\\Data_TaskInfo.xml", Encoding.GetEncoding("utf-8"), true, 512))
                    {
                        XmlSerializer _serialize = new XmlSerializer(typeof(List<string[]>));
                        // Task info is stored as a list of string arrays, not as a typed item
                        // class.
                        sanTuiList_TaskInfo = (List<string[]>)_serialize.Deserialize(sr);
                    }
                    bgw.ReportProgress(30, "任务日志列表加载完毕...");
                    Thread.Sleep(100);




                    // 加载3份".xml"的分析数据

                    // 加载真相语音数据
                    bgw.ReportProgress(32, "正在加载 真相语音数据...");
                    Thread.Sleep(100);
                    // The three analysis files are optional. Each list is cleared first, so a
                    // missing file leaves an empty list rather than data from a previous load.
                    analysisList_Latest_Audio.Clear();
                    // Only this file's existence is checked before it is opened.
                    if (File.Exists(homeDirPath + "数据\\Analysis_Audio.xml"))
                    {
                        using (StreamReader sr = new StreamReader(homeDirPath + "数据\\Analysis_Audio.xml", Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer _serialize = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            // Analysis_S0.xml below uses the same AudioAnalysisItem type, and
                            // Analysis_Time.xml uses TimeAnalysisItem.
                            analysisList_Latest_Audio = (List<AudioAnalysisItem>)_serialize.Deserialize(sr);
                        }
                    }


                    // 加载S0伪三退数据
                    bgw.ReportProgress(34, "正在加载 s0语音数据...");
                    Thread.Sleep(100);
                    analysisList_Latest_S0.Clear();
                    if (File.Exists(homeDirPath + "数据\\Analysis_S0.xml"))
                    {
                        using (StreamReader sr = new StreamReader(homeDirPath + "数据\\Analysis_S0.xml", Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer _serialize = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            analysisList_Latest_S0 = (List<AudioAnalysisItem>)_serialize.Deserialize(sr);
                        }
                    }

                    // 加载时间段分梳数据
                    bgw.ReportProgress(36, "正在加载 拨打时段数据...");
                    Thread.Sleep(100);
                    analysisList_Latest_Time.Clear();
                    if (File.Exists(homeDirPath + "数据\\Analysis_Time.xml"))
                    {
                        using (StreamReader sr = new StreamReader(homeDirPath + "数据\\Analysis_Time.xml", Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer _serialize = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                            analysisList_Latest_Time = (List<TimeAnalysisItem>)_serialize.Deserialize(sr);
                        }
                    }



                    // 加载短信数据
                    bgw.ReportProgress(38, "正在加载 短信数据...");
                    Thread.Sleep(100);
                    // Short messages are optional, like the analysis files, and use the
                    // ShortMessageItem_Save type.
                    shortMessageList.Clear();
                    if (File.Exists(homeDirPath + "数据\\ShortMessage.xml"))
                    {
                        using (StreamReader sr = new StreamReader(homeDirPath + "数据\\ShortMessage.xml", Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer _serialize = new XmlSerializer(typeof(List<ShortMessageItem_Save>));
                            shortMessageList = (List<ShortMessageItem_Save>)_serialize.Deserialize(sr);
                        }
                    }


                    // Value 40 has an empty branch in ProgressChanged, so it only moves the bar
                    // and sets the label text.
                    bgw.ReportProgress(40, "全部数据加载完毕！");
                    Thread.Sleep(400);
                }




                // 检查当前目录是否有txt, 若有则加载
                DirectoryInfo dir = new DirectoryInfo(homeDirPath);
                // The .txt scan runs whether or not the XML data was found. didFindTXT only
                // matters when didFindData is also true.
                if (dir.GetFiles("*.txt").Count() > 0)
                {
                    didFindTXT = true;

                    // Statistics reports go first. Every line is sent with value 50, which appends
                    // it to UI_TextBox_ResultView_Statistics. Report files are read as GB2312, not
                    // UTF-8.
                    foreach (FileInfo fi in dir.GetFiles("*.txt"))
                        if (fi.Name.Contains("◆ 统计"))
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                String line;
                                // Each line becomes a separate ProgressChanged call. For large
                                // files, that per-line marshalling to the UI thread is why the
                                // generic notice tells the user to wait.
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(50, line);
                            }
                    // Success lists and time-period lists share value 58, so both land in
                    // UI_TextBox_ResultView_Succeeded. They are walked in descending file-name
                    // order.
                    Thread.Sleep(100);

                    // 按文件名倒序加载
                    foreach (FileInfo fi in dir.GetFiles("*.txt").OrderByDescending(x => x.Name).ToList())
                    {
                        // 成功的三退列表
                        if (fi.Name.Contains("◆ 成功的三退"))
                        {
                            // A file that matches the success marker is read once and then skipped
                            // by continue, so it is never also treated as a time-period file.
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                String line;
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(58, line);
                            }
                            // Without this continue, a name that contained both markers would be
                            // appended a second time with a header.
                            continue;
                        }

                        // 时间段列表
                        if (fi.Name.Contains("◆ 第"))
                        {
                            // Each time-period file is framed by a header and blank lines, so its
                            // section can be told apart in the shared text box.
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                // 显示文件名, 表明它是来自哪个文件的
                                bgw.ReportProgress(58, "=========【" + fi.Name.Substring(2, 4) + "】=========");
                                // The header built above uses the four characters at index 2 to 5
                                // of the file name. For a name that starts with "◆ 第", these are
                                // the characters from 第 onward.
                                bgw.ReportProgress(58, String.Empty);

                                String line;
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(58, line);
                                bgw.ReportProgress(58, String.Empty);
                            }
                        }
                    }
                    Thread.Sleep(100);
                    
                    // The remaining report kinds each get their own value: callback 66, longer
                    // than 74, shorter than 82, unanswered plus filtered 90, and all 98.
                    // ProgressChanged maps each value to one text box.
                    foreach (FileInfo fi in dir.GetFiles("*.txt"))
                        if (fi.Name.Contains("◆ 回拨对讲列表"))
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                String line;
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(66, line);
                            }
                    Thread.Sleep(100);
                    
                    // Each loop fetches the file list again and filters by a substring of the
                    // name. A file whose name matches several markers is shown in each matching
                    // box.
                    foreach (FileInfo fi in dir.GetFiles("*.txt"))
                        if (fi.Name.Contains("◆ 收听时长超过"))
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                String line;
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(74, line);
                            }
                    Thread.Sleep(100);

                    // Value 82 routes these lines to UI_TextBox_ResultView_LessThan.
                    foreach (FileInfo fi in dir.GetFiles("*.txt"))
                        if (fi.Name.Contains("◆ 收听时长低于"))
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                String line;
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(82, line);
                            }
                    Thread.Sleep(100);

                    // Value 90 routes these lines to UI_TextBox_ResultView_UnpickedUp.
                    foreach (FileInfo fi in dir.GetFiles("*.txt"))
                        if (fi.Name.Contains("◆ 无人接听+过滤"))
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                String line;
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(90, line);
                            }
                    Thread.Sleep(100);

                    // Value 98 routes these lines to UI_TextBox_ResultView_AllSanTui. It is the
                    // last text stage before completion.
                    foreach (FileInfo fi in dir.GetFiles("*.txt"))
                        if (fi.Name.Contains("◆ 所有三退电话"))
                            using (StreamReader sr = new StreamReader(fi.FullName, Encoding.GetEncoding("GB2312")))
                            {
                                String line;
                                while ((line = sr.ReadLine()) != null)
                                    bgw.ReportProgress(98, line);
                            }
                }
                Thread.Sleep(100);
                // The final report fills the bar. RunWorkerCompleted then resets the bar to 0 on
                // either outcome.
                bgw.ReportProgress(100, "加载完成！");
            };

            // Runs on the UI thread because the worker was created there. The percentage works
            // both as the bar value and as a switch that picks which control receives e.UserState.
            bgw.ProgressChanged += (sender, e) =>
            {
                // For values of 50 and above, e.UserState is a report line, not a status message,
                // so the label shows a fixed notice instead.
                if (e.ProgressPercentage >= 50)       // 加载.txt, 且写入ResultView的过程
                    UI_Label_Info.Content = "正在加载中......  （若数据量较大，可能需要较长时间。请耐心等待！）";
                else        // 加载.xml的过程
                    UI_Label_Info.Content = e.UserState;

                // During the text stages the bar jumps between fixed values, for example 50, 58
                // and 66, rather than tracking bytes read.
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;

                // Only exact values act as routing keys. Any new stage needs a value that no
                // existing branch uses, or its lines end up in the wrong box.
                if (e.ProgressPercentage == 20)       // 三退列表加载完毕
                {
                    // The binding happens here rather than in DoWork because a control may only be
                    // touched on the UI thread.
                    UI_DataGrid_Recheck.ItemsSource = this.sanTuiList_Rearranged;
                }
                else if (e.ProgressPercentage == 40)  // 加载完成 'gained data from .aca files'
                {

                }
                else if (e.ProgressPercentage == 50)  // resultview_统计
                    UI_TextBox_ResultView_Statistics.Text += e.UserState + "\n";
                else if (e.ProgressPercentage == 58)  // resultview_成功
                    UI_TextBox_ResultView_Succeeded.Text += e.UserState + "\n";
                else if (e.ProgressPercentage == 66)  // resultview_回拨
                    UI_TextBox_ResultView_TalkBack.Text += e.UserState + "\n";
                else if (e.ProgressPercentage == 74)  // resultview_超过
                    UI_TextBox_ResultView_GreaterThan.Text += e.UserState + "\n";
                else if (e.ProgressPercentage == 82)  // resultview_低于
                    UI_TextBox_ResultView_LessThan.Text += e.UserState + "\n";
                else if (e.ProgressPercentage == 90)  // resultview_无人接听
                    UI_TextBox_ResultView_UnpickedUp.Text += e.UserState + "\n";
                else if (e.ProgressPercentage == 98)  // resultview_所有
                    UI_TextBox_ResultView_AllSanTui.Text += e.UserState + "\n";
            };

            // Fires after DoWork returns, so didFindData and didFindTXT hold their final values.
            // The order below matters: the finalize check reads didFindData, and the fold and pin
            // step reads didAnalyze and didFinalize, which are both set earlier in this handler.
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                if (e.Error != null) didFindData = false;
                // 成功加载 .aca 文件
                if (didFindData)
                {
                    // didAnalyze is set only here, on the success path. The fold and pin step
                    // below depends on it.
                    didAnalyze = true;
                    UnlockUI_Analyze();

                    UnlockUI_Recheck();

                    // 显示提示
                    logList.Clear();
                    logList.Add("◆ 请选择列表中的复查条目。");
                    logList.Add("◆ 用 \"鼠标右键\" 点击三退条目，在弹出菜单中完成各项操作。");
                    // Setting ItemsSource to null first forces the ListBox to re-read the list.
                    // Without that reset, reassigning the same List instance, which raises no
                    // change notifications, would not refresh the view.
                    UI_ListBox_LogView.ItemsSource = null;
                    UI_ListBox_LogView.ItemsSource = logList;

                    // A single hint entry with type "3" is placed in the message view until the
                    // user picks an item.
                    sms_Conversation.Clear();
                    sms_Conversation.Add(new ShortMessageItem_Save() { type = "3", content = "◆ 请选择列表中的复查条目。" });
                    UI_ListBox_ShortMessageView.ItemsSource = null;
                    UI_ListBox_ShortMessageView.ItemsSource = sms_Conversation;

                    // The bar returns to 0 after the 100 that the worker reported last.
                    UI_Label_Info.Content = "加载完成！";
                    UI_ProgressBar_Loading.Value = 0;
                }
                else  // .aca data is not found
                {
                    // MessageBoxManager is registered only around this one box, to set its OK
                    // button text. It is unregistered after the user confirms.
                    MessageBoxManager.OK = "OK";
                    MessageBoxManager.Register();

                    // The message lists the same three items that DoWork checks before loading any
                    // XML.
                    MessageBoxResult result = System.Windows.MessageBox.Show("在加载.aca数据时发生错误！\n\n" +
                                                                        "可能原因: \n" +
                                                                        "1.没有找到 \\数据\\Data_Rearranged.xml 文件\n" +
                                                                        "2.没有找到 \\数据\\Data_TaskInfo.xml 文件\n" +
                                                                        "3.没有找到 \\数据\\运行记录分割 文件夹\n\n" +
                                                                        "如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK,
                                                                        MessageBoxImage.Error);

                    // A box with only an OK button returns OK when confirmed, so Unregister and
                    // the label reset follow.
                    if (result == MessageBoxResult.OK)
                    {
                        MessageBoxManager.Unregister();
                        UI_Label_Info.Content = "帮助提示: 无法加载.aca数据!";
                        UI_ProgressBar_Loading.Value = 0;
                    }
                    // 与启动时一样，解锁分析
                    UnlockUI_Analyze();
                }
                //==============================================================
                if (didFindData)
                {
                    // The finalize state needs both the XML data and at least one .txt file. Text
                    // reports alone do not enable it.
                    if (didFindTXT)
                    {
                        // Unlock part of UI (finalize)
                        didFinalize = true;
                        // The folder is scanned again here because the worker only passes flags
                        // back, not file lists.
                        DirectoryInfo hDir = new DirectoryInfo(homeDirPath);
                        shouldCompleteFinalize = false;
                        // Any file name containing 统计, with or without the ◆ marker, sets the
                        // flag. No file leaves it false.
                        foreach (FileInfo fi in hDir.GetFiles("*.txt"))
                        {
                            if (fi.Name.Contains("统计"))
                            {
                                shouldCompleteFinalize = true;
                            }
                        }

                        // Runs after shouldCompleteFinalize has been decided.
                        UnlockUI_Finalize();
                    }
                }
                //==============================================================
                if (didAnalyze && !didFinalize)
                {
                    // The view folds only when it is neither pinned nor already folded. This
                    // avoids folding twice or overriding a pin.
                    if (resultView_IsPinned == false && resultView_IsFolded == false)
                    {
                        // With no finalize results to show, the view is folded and the pin button
                        // below is disabled.
                        FoldResultView();
                    }


                    // Pinning is unavailable until finalize results exist.
                    UI_Button_Pin.IsEnabled = false;
                }

                else if (didAnalyze && didFinalize)
                {
                    // After a finalize load, the view is unfolded and force-pinned.
                    // resultView_IsPinned and the pin icon and tooltip are kept in step.
                    if (resultView_IsFolded)
                    {
                        UnfoldResultView();
                    }

                    // Pinning is enabled only on this finalize path.
                    UI_Button_Pin.IsEnabled = true;
                    // The flag, image and tooltip must change together, or the pin button will
                    // show a state that does not match the flag.
                    this.resultView_IsPinned = true;
                    UI_Image_Pin.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Pin_14x14.png", UriKind.Relative));
                    UI_Button_Pin.ToolTip = "取消锁定整理界面：当鼠标移出整理区域时，自动收起整理界面。";
                }


                // This HUD message is shown at the end of every completion, including after the
                // error box.
                ShowHUD("准备就绪", "加载成功");
            };

            // Returns at once. The UI stays locked by LockUI until the completion handler unlocks
            // sections.
            bgw.RunWorkerAsync();
        }
        #endregion

        #region 开始分析
        /// <summary>
        /// Click handler that passes control to analyze_1st_Check, which starts the analysis steps.
        /// </summary>
        private void Analyze(object sender, RoutedEventArgs e)
        {
            // 开始分析
            analyze_1st_Check();
        }
        #endregion

        #region 指定 分析目录
        public void UI_Button_ModifyAnalyzeDirectory_Click(object sender, RoutedEventArgs e)
        {
            // A Windows Forms folder dialog is used from WPF, so its result is compared with
            // System.Windows.Forms.DialogResult.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            DialogResult compareResult = fbd.ShowDialog();

            if (compareResult == System.Windows.Forms.DialogResult.OK)
            {
                // The HUD text is cut to 19 characters plus "..." when longer. A 25-character path
                // shows its first 19 characters followed by "...".
                if (fbd.SelectedPath.Length < 19)   // 当文件/文件夹名字太长时, 截断, 避免覆盖GroupBox外边界
                    ShowHUD(fbd.SelectedPath, "更改分析位置");
                else
                    ShowHUD(fbd.SelectedPath.Substring(0, 19) + "...", "更改分析位置");

                // 写入 用户自定义的分析目录
                userSelectedAnalyzePath = fbd.SelectedPath + "\\";
                
                // The chosen folder is stored only in userSelectedAnalyzePath. currentAnalyzePath
                // is cleared here instead of being set to the new folder.
                currentAnalyzePath = String.Empty;

                // The label shows the path without its trailing backslash, as produced by
                // TrimLastBackSlash.
                UI_Label_AnalyzeLocation.Content = TrimLastBackSlash(userSelectedAnalyzePath);
                UI_Label_AnalyzeLocation.ToolTip = "当前分析目录：" + TrimLastBackSlash(userSelectedAnalyzePath);
            }

            // Because selecting folder will cause focus switching, need manual focus
            this.Focus();
        }
        #endregion

        #region 还原 默认分析目录
        public void UI_Button_RestoreDefaultAnalyzeDirectory_Click(object sender, RoutedEventArgs e)
        {
            ShowHUD("分析目录", "还原默认目录");
            // Emptying both paths switches back to the default mode that the label below
            // describes.
            userSelectedAnalyzePath = String.Empty;
            currentAnalyzePath = String.Empty;
            // This label and tooltip describe automatic detection of the first available USB card
            // that contains an AutoCall folder.
            UI_Label_AnalyzeLocation.Content = "自动分析检测内存卡";
            UI_Label_AnalyzeLocation.ToolTip = "AutoCall助手会自动搜索含有AutoCall目录的第一张可用的USB内存卡。\n\n可根据用户选择进行 \"单卡分析\" 或 \"多卡分析\"";
        }
        #endregion

        #region 指定存储目录
        public void UI_Button_ModifySaveDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Same dialog flow as for the analysis folder, but the selection goes straight into
            // currentSavePath.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            DialogResult compareResult = fbd.ShowDialog();

            if (compareResult == System.Windows.Forms.DialogResult.OK)
            {
                // Same 19-character truncation as the analysis-folder HUD.
                if (fbd.SelectedPath.Length < 19)   // 当文件/文件夹名字太长时, 截断, 避免覆盖GroupBox外边界
                    ShowHUD(fbd.SelectedPath, "更改存储位置");
                else
                    ShowHUD(fbd.SelectedPath.Substring(0, 19) + "...", "更改存储位置");

                // 写入 用户自定义的整理目录
                currentSavePath = fbd.SelectedPath + "\\";
                // The stored path keeps its trailing backslash. The label and tooltip show it
                // trimmed.
                UI_Label_SaveLocation.Content = TrimLastBackSlash(currentSavePath);

                UI_Label_SaveLocation.ToolTip = "当前存储目录：" + TrimLastBackSlash(currentSavePath);
            }

            // Because this function calls folder_browser, focus will be moved, we need manual manipulation over here.
            this.Focus();
        }
        #endregion

        #region 还原 默认存储目录
        public void UI_Button_RestoreDefaultSaveDirectory_Click(object sender, RoutedEventArgs e)
        {
            ShowHUD("存储目录", "还原默认目录");

            // The default save location is the current user's Desktop, with a backslash appended
            // to match user-chosen paths.
            string desktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            currentSavePath = desktopPath + "\\";
            UI_Label_SaveLocation.Content = TrimLastBackSlash(currentSavePath);

            UI_Label_SaveLocation.ToolTip = "当前存储目录：" + TrimLastBackSlash(currentSavePath);
        }
        #endregion

        #region 查看短信
        private void UI_Button_OpenShortMessageViewer_Click(object sender, RoutedEventArgs e)
        {
            // Created lazily with this window as Owner, which keeps it above the main window and
            // ties its lifetime to it.
            if (this.shortMessageViewerWindow == null)
            {
                shortMessageViewerWindow = new Window_Tool_ShortMessageViewer();
                shortMessageViewerWindow.Owner = this;
            }

            // The window is restored from minimized first, because Show and Activate alone leave a
            // minimized window minimized.
            if (shortMessageViewerWindow.WindowState == System.Windows.WindowState.Minimized)
                shortMessageViewerWindow.WindowState = System.Windows.WindowState.Normal;

            // A closed WPF window cannot be shown again. Reuse depends on the field being null
            // once the window has been closed.
            shortMessageViewerWindow.Show();
            shortMessageViewerWindow.Activate();
        }
        #endregion

        #region 开始自动化整理
        private void Finalize(object sender, RoutedEventArgs e)
        {
            // 开始整理
            finalize_1st_Check();
        }
        #endregion

        #region 打开 整理设置窗口
        private void UI_Button_OpenFinalizeSetting_Click(object sender, RoutedEventArgs e)
        {
            // 设置窗口被直接关闭过, 那么重新实例化一个
            if (this.preferenceWindow == null)
            {
                // Both preference buttons share this one window instance and differ only in the
                // tab they select.
                preferenceWindow = new Window_Preference();
                preferenceWindow.Owner = this;
            }

            preferenceWindow.Show();
            preferenceWindow.Activate();
            // Tab index 2 is opened by the finalize settings button; the template button opens
            // index 1.
            preferenceWindow.UI_TabControl.SelectedIndex = 2;
        }
        #endregion

        #region 打开 三退内容模板窗口
        private void UI_Button_OpenSanTuiTemplate_Click(object sender, RoutedEventArgs e)
        {
            // 设置窗口被直接关闭过, 那么重新实例化一个
            if (this.preferenceWindow == null)
            {
                preferenceWindow = new Window_Preference();
                preferenceWindow.Owner = this;
            }

            preferenceWindow.Show();
            preferenceWindow.Activate();

            // The template button selects tab index 1. The index must match the tab order defined
            // for UI_TabControl.
            preferenceWindow.UI_TabControl.SelectedIndex = 1;
        }
        #endregion

        #region 在资源管理器中打开 整理目录
        private void UI_Button_OpenFinalizeDirectory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The shell opens the folder path. Any failure, including a homeDirPath that was
                // never set, falls into the catch and shows a warning.
                System.Diagnostics.Process.Start(homeDirPath);
            }
            catch
            {
                // The catch has no filter, so the same warning appears whatever the actual cause.
                System.Windows.MessageBox.Show("整理目录还没有生成！\n\n请在 \"分析\" 后再尝试打开整理目录。", "整理目录打开失败", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion

        #region 语音分梳

        // 真相语音分梳
        public void UI_SideBarButton_OpenAudioAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            // Same lazy, owned, restore-then-activate pattern as the other helper windows.
            if (this.audioAnalysisWindow == null)
            {
                audioAnalysisWindow = new Window_AudioAnalysis();
                audioAnalysisWindow.Owner = this;
            }

            if (audioAnalysisWindow.WindowState == System.Windows.WindowState.Minimized)
                audioAnalysisWindow.WindowState = System.Windows.WindowState.Normal;

            audioAnalysisWindow.Show();
            audioAnalysisWindow.Activate();
        }

        // 真相语音对比
        public void UI_SideBarButton_OpenAudioCompareWindow_Click(object sender, RoutedEventArgs e)
        {
            // One compare window is kept and reused across clicks.
            if (this.audioCompareWindow == null)
            {
                audioCompareWindow = new Window_AudioCompare();
                audioCompareWindow.Owner = this;
            }

            if (audioCompareWindow.WindowState == System.Windows.WindowState.Minimized)
                audioCompareWindow.WindowState = System.Windows.WindowState.Normal;

            audioCompareWindow.Show();
            audioCompareWindow.Activate();
        }

        // 四象分梳
        public void UI_SideBarButton_OpenFourQuadrantAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            // One four-quadrant window is kept and reused across clicks.
            if (this.fourQuadrantAnalysisWindow == null)
            {
                fourQuadrantAnalysisWindow = new Window_FourQuadrantAnalysis();
                fourQuadrantAnalysisWindow.Owner = this;
            }

            if (fourQuadrantAnalysisWindow.WindowState == System.Windows.WindowState.Minimized)
                fourQuadrantAnalysisWindow.WindowState = System.Windows.WindowState.Normal;

            fourQuadrantAnalysisWindow.Show();
            fourQuadrantAnalysisWindow.Activate();
        }

        // 拨打时段
        public void UI_SideBarButton_OpenTimeAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            // One time-analysis window is kept and reused across clicks.
            if (this.timeAnalysisWindow == null)
            {
                timeAnalysisWindow = new Window_TimeAnalysis();
                timeAnalysisWindow.Owner = this;
            }

            if (timeAnalysisWindow.WindowState == System.Windows.WindowState.Minimized)
                timeAnalysisWindow.WindowState = System.Windows.WindowState.Normal;

            timeAnalysisWindow.Show();
            timeAnalysisWindow.Activate();
        }
        #endregion

        #region 短信分梳
        private void UI_SideBarButton_OpenSMSEditorWindow_Click(object sender, RoutedEventArgs e)
        {
            // 设置窗口被直接关闭过, 那么重新实例化一个
            if (this.shortMessageEditorWindow == null)
            {
                // Editor windows follow the same single-instance rule as the viewer.
                shortMessageEditorWindow = new Window_Tool_ShortMessageEditor();
                shortMessageEditorWindow.Owner = this;
            }

            if (shortMessageEditorWindow.WindowState == System.Windows.WindowState.Minimized)
                shortMessageEditorWindow.WindowState = System.Windows.WindowState.Normal;

            shortMessageEditorWindow.Show();
            shortMessageEditorWindow.Activate();
        }
        #endregion

        #region 工具
        private void UI_SideBarButton_OpenTaskGeneratorWindow_Click(object sender, RoutedEventArgs e)
        {
            if (this.taskGeneratorWindow == null)
            {
                // One task-generator window is kept and reused across clicks.
                taskGeneratorWindow = new Window_Tool_TaskGenerator();
                taskGeneratorWindow.Owner = this;
            }

            if (taskGeneratorWindow.WindowState == System.Windows.WindowState.Minimized)
                taskGeneratorWindow.WindowState = System.Windows.WindowState.Normal;

            taskGeneratorWindow.Show();
            taskGeneratorWindow.Activate();
        }

        private void UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the clipboard text with a fixed web address and confirms with a HUD
            // message.
            System.Windows.Clipboard.SetText(@"http://tuidang.epochtimes.com");
            ShowHUD("网址已复制到剪切板", "大纪元退党中心");
        }

        private void UI_SideBarButton_CopyMingHuiMailLinkAddress_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the clipboard text with a second fixed web address.
            System.Windows.Clipboard.SetText(@"https://webmail.minghui.org");
            ShowHUD("网址已复制到剪切板", "明慧站内信箱");
        }
        #endregion

        #region Miscellaneous
        // 去掉绝对路径中的最后一个 '\'
        private string TrimLastBackSlash(string path)
        {
            // Removes at most one trailing backslash: "D:\Run\" becomes "D:\Run". A null path, or
            // one without a trailing backslash, is returned unchanged.
            if (path != null && path.EndsWith(@"\"))
            {
                // Only the last character is removed, so "D:\Run\\" becomes "D:\Run\".
                path = path.Remove(path.Length - 1);
            }

            return path;
        }
        #endregion
    }
}
