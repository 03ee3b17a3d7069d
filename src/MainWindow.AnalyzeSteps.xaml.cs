/*
 * Runs the tail of a chain of analysis steps, each on its own BackgroundWorker, where every step's
 * RunWorkerCompleted starts the next one. It creates a dated result folder and, in multiple mode,
 * merges each card folder's logs, recordings and SMS databases into it. It then loads every SMS
 * database into shortMessageList and later ranks the call items into the grid list. The steps
 * share state through fields such as homeDirPath, the analyzeList_* path lists and the sanTui
 * lists. Every worker reports its stage as a percentage plus a message that drives the label and
 * the progress bar.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Data.SQLite;

namespace AutoCallAssistant
{
    public partial class MainWindow : Window
    {
        #region --------------------TITLE WORK BENCH-（分析）--------------------
        /// <summary>
        /// Only in "Multiple" mode does this step gather and copy data from sibling card folders;
        /// in any other mode it goes straight to reading the SMS databases.
        /// </summary>
        private void analyze_5th_Backup_Multiple()
        {
            // All path lists are cleared first, so an analysis run again in the same window does
            // not repeat folders collected by the previous run.
            if (analyzeOption == "Multiple") { analyzeList_MD5_ForAll.Clear(); analyzeList_IncomingLogFiles.Clear(); analyzeList_NameLogFiles.Clear(); analyzeList_TaskLogFiles.Clear(); analyzeList_RunningLogFiles.Clear(); analyzeList_RecordingDirs.Clear(); analyzeList_ShortMessageDBFiles.Clear(); BackgroundWorker bgw = new BackgroundWorker() { WorkerReportsProgress = true };
                // A subfolder counts as a card only if it has 日志\运行记录.txt, and it is skipped when
                // that file's MD5 has already been seen, so two copies of the same card are merged
                // once. Each log is appended line by line to the same-named file under
                // homeDirPath, skipping empty lines and reading and writing GB2312. Recordings are
                // copied with overwrite, so a later card's file replaces an earlier one of the
                // same name. SMS databases are copied as mmssms1.db, mmssms2.db and so on.
                // Progress runs 10–15 while scanning, then fixed steps for each log, 25–45 for
                // recordings and 45–50 for databases.
                bgw.DoWork += (sender, e) => { DirectoryInfo di = new DirectoryInfo(currentAnalyzePath); double progressBar = 10; double progressBarAdd = 5.0 / di.GetDirectories().Length; foreach (DirectoryInfo diItem in di.GetDirectories()) { if (File.Exists(diItem.FullName + @"\日志\运行记录.txt") == true) { bool hasSame = false; string newMD5 = GenerateMD5FromFile(diItem.FullName + @"\日志\运行记录.txt"); foreach (string md5Item in analyzeList_MD5_ForAll) { if (newMD5 == md5Item) { hasSame = true; break; } } if (hasSame == false) { analyzeList_MD5_ForAll.Add(newMD5); if (File.Exists(diItem.FullName + @"\日志\来电日志.txt") == true) { analyzeList_IncomingLogFiles.Add(diItem.FullName + @"\日志\来电日志.txt"); } if (File.Exists(diItem.FullName + @"\日志\名单.txt") == true) { analyzeList_NameLogFiles.Add(diItem.FullName + @"\日志\名单.txt"); } if (File.Exists(diItem.FullName + @"\日志\任务日志.txt") == true) { analyzeList_TaskLogFiles.Add(diItem.FullName + @"\日志\任务日志.txt"); } if (File.Exists(diItem.FullName + @"\日志\运行记录.txt") == true) { analyzeList_RunningLogFiles.Add(diItem.FullName + @"\日志\运行记录.txt"); } if (Directory.Exists(diItem.FullName + @"\录音\") == false) { Directory.CreateDirectory(diItem.FullName + @"\录音\"); } analyzeList_RecordingDirs.Add(diItem.FullName + @"\录音\"); if (File.Exists(diItem.FullName + @"\mmssms.db") == true) { analyzeList_ShortMessageDBFiles.Add(diItem.FullName + @"\mmssms.db"); } else { if (Directory.Exists(diItem.FullName + @"\数据\短信数据库\") == true) { DirectoryInfo di2 = new DirectoryInfo(diItem.FullName + @"\数据\短信数据库\"); foreach (FileInfo fiItem in di2.GetFiles()) { if (fiItem.Name.Contains("mmssms") == true) { analyzeList_ShortMessageDBFiles.Add(fiItem.FullName); } } } } } bgw.ReportProgress((int)progressBar, "(多卡分析) 正在解析 -> " + diItem.FullName + "..."); progressBar += progressBarAdd; System.Threading.Thread.Sleep(100); } } int num_1 = 1; foreach (string item_1 in analyzeList_IncomingLogFiles) { using (StreamReader sr_1 = new StreamReader(item_1, System.Text.Encoding.GetEncoding("GB2312"))) { string line_1; while ((line_1 = sr_1.ReadLine()) != null) { if (line_1 != string.Empty) { using (StreamWriter sw_1 = new StreamWriter(homeDirPath + @"日志\来电日志.txt", true, System.Text.Encoding.GetEncoding("GB2312"), 512)) { sw_1.WriteLine(line_1); } } } } bgw.ReportProgress(0x11, "正在合并\"来电日志.txt\" -> 【卡" + num_1 + "】"); num_1++; } num_1 = 1; foreach (string item_2 in analyzeList_NameLogFiles) { using (StreamReader sr_1 = new StreamReader(item_2, System.Text.Encoding.GetEncoding("GB2312"))) { string line_1; while ((line_1 = sr_1.ReadLine()) != null) { if (line_1 != string.Empty) { using (StreamWriter sw_1 = new StreamWriter(homeDirPath + @"日志\名单.txt", true, System.Text.Encoding.GetEncoding("GB2312"), 512)) { sw_1.WriteLine(line_1); } } } } bgw.ReportProgress(19, "正在合并\"名单.txt\" -> 【卡" + num_1 + "】"); num_1++; } num_1 = 1; foreach (string item_3 in analyzeList_TaskLogFiles) { using (StreamReader sr_1 = new StreamReader(item_3, System.Text.Encoding.GetEncoding("GB2312"))) { string line_1; while ((line_1 = sr_1.ReadLine()) != null) { if (line_1 != string.Empty) { using (StreamWriter sw_1 = new StreamWriter(homeDirPath + @"日志\任务日志.txt", true, System.Text.Encoding.GetEncoding("GB2312"), 512)) { sw_1.WriteLine(line_1); } } } } bgw.ReportProgress(21, "正在合并\"任务日志.txt\" -> 【卡" + num_1 + "】"); num_1++; } num_1 = 1; foreach (string item_4 in analyzeList_RunningLogFiles) { using (StreamReader sr_1 = new StreamReader(item_4, System.Text.Encoding.GetEncoding("GB2312"))) { string line_1; while ((line_1 = sr_1.ReadLine()) != null) { if (line_1 != string.Empty) { using (StreamWriter sw_1 = new StreamWriter(homeDirPath + @"日志\运行记录.txt", true, System.Text.Encoding.GetEncoding("GB2312"), 512)) { sw_1.WriteLine(line_1); } } } } bgw.ReportProgress(24, "正在合并\"运行记录.txt\" -> 【卡" + num_1 + "】"); num_1++; } int recordFileCount = 0; foreach (string item_R in analyzeList_RecordingDirs) { DirectoryInfo di_1 = new DirectoryInfo(item_R); recordFileCount += di_1.GetFiles().Length; } double progressBar_1 = 25; double progressBarAdd_1 = 20.0 / recordFileCount; foreach (string item_5 in analyzeList_RecordingDirs) { DirectoryInfo di_1 = new DirectoryInfo(item_5); foreach (FileInfo fiItem in di_1.GetFiles()) { File.Copy(fiItem.FullName, homeDirPath + @"录音\" + fiItem.Name, true); bgw.ReportProgress((int)progressBar_1, "正在汇总录音 -> " + fiItem.Name); progressBar_1 += progressBarAdd_1; } } int num_2 = 1; progressBar_1 = 45; progressBarAdd_1 = 5.0 / analyzeList_ShortMessageDBFiles.Count; foreach (string item_6 in analyzeList_ShortMessageDBFiles) { File.Copy(item_6, homeDirPath + @"数据\短信数据库\mmssms" + num_2 + ".db", true); num_2++; bgw.ReportProgress((int)progressBar_1, "正在汇总 mmssms.db -> " + item_6); progressBar_1 += progressBarAdd_1; } bgw.ReportProgress(50, "汇总备份完成！"); System.Threading.Thread.Sleep(100); };
                // ProgressChanged is raised on the thread that started the worker, so these
                // controls are set directly, without Dispatcher.
                bgw.ProgressChanged += (sender, e) => { UI_Label_Info.Content = e.UserState; UI_ProgressBar_Loading.Value = e.ProgressPercentage; };
                // The SMS step starts only after every database copy has finished, because it
                // reads the shared database folder.
                bgw.RunWorkerCompleted += (sender, e) => { analyze_6th_GenerateShortMessageList(); };
                bgw.RunWorkerAsync();
            }
            else { analyze_6th_GenerateShortMessageList(); }
        }
        /// <summary>
        /// Reads the sms table of every database in the result folder into shortMessageList. It
        /// then moves on to splitting the logs, or on failure shows the error and ends the run.
        /// </summary>
        private void analyze_6th_GenerateShortMessageList()
        {
            // hasError and errorMessage are captured by both handlers, so the failure reaches
            // RunWorkerCompleted through these variables rather than through e.Error.
            bool hasError = false; string errorMessage = string.Empty; BackgroundWorker bgw = new BackgroundWorker() { WorkerReportsProgress = true };
            bgw.DoWork += (sender, e) =>
            {
                // num keeps counting across databases, so ids stay unique over all files. For
                // example, three messages in the first file get ids 0–2, and the next file starts
                // at 3.
                int num = 0;
                try
                {
                    bgw.ReportProgress(52, "正在读取短信...");
                    System.Threading.Thread.Sleep(200);
                    // Every file in this folder is opened as a SQLite database, whatever its name.
                    DirectoryInfo di = new DirectoryInfo(homeDirPath + @"数据\短信数据库\");
                    foreach (FileInfo fiItem in di.GetFiles())
                    {
                        SQLiteConnection conn = new SQLiteConnection("Data Source=" + fiItem.FullName + ";Version=3;");
                        conn.Open();
                        // Only the address, date, type and body columns are read. date and type
                        // are kept as the text of the stored values.
                        string sql = "select * from sms";
                        SQLiteCommand command = new SQLiteCommand(sql, conn);
                        SQLiteDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            ShortMessageItem_Save newItem = new ShortMessageItem_Save();
                            newItem.id = num;
                            newItem.phoneNumber = reader["address"].ToString();
                            newItem.timeStamp = reader["date"].ToString();
                            newItem.type = reader["type"].ToString();
                            // NUL characters are removed from the body before it is stored.
                            newItem.content = reader["body"].ToString().Replace("\0", string.Empty);
                            // shortMessageList is only appended to here and is never cleared, so
                            // its contents depend on what earlier code left in it.
                            shortMessageList.Add(newItem);
                            num++;
                        }
                        // Any exception stops reading the remaining files, and messages already
                        // added stay in the list.
                        conn.Close();
                    }
                }
                catch (Exception ex) { hasError = true; errorMessage = ex.Message; };
            };
            bgw.ProgressChanged += (sender, e) => { UI_Label_Info.Content = e.UserState; UI_ProgressBar_Loading.Value = e.ProgressPercentage; };
            // On error, the MessageBoxManager OK label is registered for this box and unregistered
            // after OK is pressed. InTheEnd then receives the same message, and no further step
            // runs.
            bgw.RunWorkerCompleted += (sender, e) => { if (hasError == true) { System.Windows.Forms.MessageBoxManager.OK = "OK"; System.Windows.Forms.MessageBoxManager.Register(); MessageBoxResult msgResult = MessageBox.Show("分析06_在解析手机短信时发生错误:\n\n" + errorMessage, "错误", MessageBoxButton.OK, MessageBoxImage.Error); if (msgResult == MessageBoxResult.OK) { System.Windows.Forms.MessageBoxManager.Unregister(); } InTheEnd("分析06_在解析手机短信时发生错误: " + errorMessage); } else { analyze_7th_SplitLogFile(); } };
            bgw.RunWorkerAsync();
        }
        /// <summary>
        /// Starts the analysis: it locks the UI, resets state, shows the waiting HUD and then
        /// builds the result folder tree.
        /// </summary>
        public void analyze_3rd_CreateFolders()
        {
            LockUI(); AnalysisInitialization(); ShowHUD("请稍候", "正在分析"); BackgroundWorker bgw = new BackgroundWorker() { WorkerReportsProgress = true };
            // homeDirPath is currentSavePath plus "拨打分析整理" plus timeStampString and a trailing
            // backslash. Later steps append subpaths to it directly, so currentSavePath must
            // already end with a separator. For example, a currentSavePath of "D:\out\" and a
            // timeStampString of "X" give "D:\out\拨打分析整理X\". CreateDirectory also creates missing
            // parents, and it does nothing when a folder already exists.
            bgw.DoWork += (sender, e) => { homeDirName = "拨打分析整理" + timeStampString; homeDirPath = currentSavePath + homeDirName + @"\"; Directory.CreateDirectory(homeDirPath + @"日志\"); Directory.CreateDirectory(homeDirPath + @"录音\"); Directory.CreateDirectory(homeDirPath + @"数据\"); Directory.CreateDirectory(homeDirPath + @"数据\运行记录分割\"); Directory.CreateDirectory(homeDirPath + @"数据\短信数据库\"); bgw.ReportProgress(CACHE, "创建三退文件夹 -> " + homeDirPath); System.Threading.Thread.Sleep(100); };
            bgw.ProgressChanged += (sender, e) => { UI_Label_Info.Content = e.UserState; UI_ProgressBar_Loading.Value = e.ProgressPercentage; };
            // Copying a single card always comes next, whatever the mode.
            bgw.RunWorkerCompleted += (sender, e) => { analyze_4th_Backup_Single(); };
            bgw.RunWorkerAsync();
        }
        /// <summary>
        /// Builds the grid order in fixed tiers. Each pass takes only items not yet flagged
        /// isRearranged, so an item appears once, at the first tier it matches, and order numbers
        /// run 1, 2, 3 … across all tiers. Items already flagged before this runs are skipped by
        /// every pass.
        /// </summary>
        private void analyze_10th_RearrangeDataGrid_SanTui()
        {
            BackgroundWorker bgw = new BackgroundWorker() { WorkerReportsProgress = true };
            bgw.DoWork += (sender, e) => { int num = 0;
                // OrderBy is a stable sort, so within each tier items keep itemName order.
                sanTuiList_Raw = sanTuiList_Raw.OrderBy(x => x.itemName).ToList();//按名单次序整理
                // The first tier is any item whose itemName contains "/", whatever its status.
                foreach (SanTuiItem stItem_6 in sanTuiList_Raw) { if (stItem_6.isRearranged == false && stItem_6.itemName.Contains("/") == true) { num++; stItem_6.order = num; stItem_6.isRearranged = true; sanTuiList_Rearranged.Add(stItem_6); bgw.ReportProgress(CACHE * 0x8, "优化三退列表顺序 -> " + stItem_6.phoneNumber + " " + stItem_6.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_7 in sanTuiList_Raw) { if (stItem_7.isRearranged == false && stItem_7.sanTuiStatus == "退党团队") { num++; stItem_7.order = num; stItem_7.isRearranged = true; sanTuiList_Rearranged.Add(stItem_7); bgw.ReportProgress(CACHE * 0x8, "优化三退列表顺序 -> " + stItem_7.phoneNumber + " " + stItem_7.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_8 in sanTuiList_Raw) { if (stItem_8.isRearranged == false && stItem_8.sanTuiStatus == "退党团") { num++; stItem_8.order = num; stItem_8.isRearranged = true; sanTuiList_Rearranged.Add(stItem_8); bgw.ReportProgress(CACHE * 0x8 + 1, "优化三退列表顺序 -> " + stItem_8.phoneNumber + " " + stItem_8.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_9 in sanTuiList_Raw) { if (stItem_9.isRearranged == false && stItem_9.sanTuiStatus == "退党队") { num++; stItem_9.order = num; stItem_9.isRearranged = true; sanTuiList_Rearranged.Add(stItem_9); bgw.ReportProgress(CACHE * 0x8 + 0x2, "优化三退列表顺序 -> " + stItem_9.phoneNumber + " " + stItem_9.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_10 in sanTuiList_Raw) { if (stItem_10.isRearranged == false && stItem_10.sanTuiStatus == "退党") { num++; stItem_10.order = num; stItem_10.isRearranged = true; sanTuiList_Rearranged.Add(stItem_10); bgw.ReportProgress(CACHE * 0x8 + 0x3, "优化三退列表顺序 -> " + stItem_10.phoneNumber + " " + stItem_10.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_11 in sanTuiList_Raw) { if (stItem_11.isRearranged == false && stItem_11.sanTuiStatus == "退团队") { num++; stItem_11.order = num; stItem_11.isRearranged = true; sanTuiList_Rearranged.Add(stItem_11); bgw.ReportProgress(CACHE * 0x8 + 0x4, "优化三退列表顺序 -> " + stItem_11.phoneNumber + " " + stItem_11.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_12 in sanTuiList_Raw) { if (stItem_12.isRearranged == false && stItem_12.sanTuiStatus == "退团") { num++; stItem_12.order = num; stItem_12.isRearranged = true; sanTuiList_Rearranged.Add(stItem_12); bgw.ReportProgress(CACHE * 0x8 + 0x5, "优化三退列表顺序 -> " + stItem_12.phoneNumber + " " + stItem_12.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_13 in sanTuiList_Raw) { if (stItem_13.isRearranged == false && stItem_13.sanTuiStatus == "退队") { num++; stItem_13.order = num; stItem_13.isRearranged = true; sanTuiList_Rearranged.Add(stItem_13); bgw.ReportProgress(CACHE * 0x8 + 0x6, "优化三退列表顺序 -> " + stItem_13.phoneNumber + " " + stItem_13.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_14 in sanTuiList_Raw) { if (stItem_14.isRearranged == false && stItem_14.sanTuiStatus == "退党 (?)") { num++; stItem_14.order = num; stItem_14.isRearranged = true; sanTuiList_Rearranged.Add(stItem_14); bgw.ReportProgress(CACHE * 0x8 + 0x7, "优化三退列表顺序 -> " + stItem_14.phoneNumber + " " + stItem_14.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_15 in sanTuiList_Raw) { if (stItem_15.isRearranged == false && stItem_15.sanTuiStatus == "退团 (?)") { num++; stItem_15.order = num; stItem_15.isRearranged = true; sanTuiList_Rearranged.Add(stItem_15); bgw.ReportProgress(CACHE * 0x8 + 0x8, "优化三退列表顺序 -> " + stItem_15.phoneNumber + " " + stItem_15.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_16 in sanTuiList_Raw) { if (stItem_16.isRearranged == false && stItem_16.sanTuiStatus == "退队 (?)") { num++; stItem_16.order = num; stItem_16.isRearranged = true; sanTuiList_Rearranged.Add(stItem_16); bgw.ReportProgress(CACHE * 0x8 + 0x9, "优化三退列表顺序 -> " + stItem_16.phoneNumber + " " + stItem_16.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_17 in sanTuiList_Raw) { if (stItem_17.isRearranged == false && stItem_17.sanTuiStatus == "说\"好\" (?)") { num++; stItem_17.order = num; stItem_17.isRearranged = true; sanTuiList_Rearranged.Add(stItem_17); bgw.ReportProgress(CACHE * 0x9, "优化三退列表顺序 -> " + stItem_17.phoneNumber + " " + stItem_17.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_18 in sanTuiList_Raw) { if (stItem_18.isRearranged == false && stItem_18.sanTuiStatus == "说\"好-\" (?)") { num++; stItem_18.order = num; stItem_18.isRearranged = true; sanTuiList_Rearranged.Add(stItem_18); bgw.ReportProgress(CACHE * 0x9 + 0x1, "优化三退列表顺序 -> " + stItem_18.phoneNumber + " " + stItem_18.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_20 in sanTuiList_Raw) { if (stItem_20.isRearranged == false && stItem_20.sanTuiStatus == "不确定 (?)") { num++; stItem_20.order = num; stItem_20.isRearranged = true; sanTuiList_Rearranged.Add(stItem_20); bgw.ReportProgress(CACHE * 0x9 + 0x2, "优化三退列表顺序 -> " + stItem_20.phoneNumber + " " + stItem_20.itemAlias); } } System.Threading.Thread.Sleep(1);
                // Any item with a non-empty audienceAction ranks after all the status tiers.
                foreach (SanTuiItem stItem_21 in sanTuiList_Raw) { if (stItem_21.isRearranged == false && stItem_21.audienceAction != string.Empty) { num++; stItem_21.order = num; stItem_21.isRearranged = true; sanTuiList_Rearranged.Add(stItem_21); bgw.ReportProgress(CACHE * 0x9 + 0x3, "优化三退列表顺序 -> " + stItem_21.phoneNumber + " " + stItem_21.itemAlias); } } System.Threading.Thread.Sleep(1);
                // These two tiers test exact strings: feedback "有声音", then hasShortMessage "√".
                foreach (SanTuiItem stItem_22 in sanTuiList_Raw) { if (stItem_22.isRearranged == false && stItem_22.feedback == "有声音") { num++; stItem_22.order = num; stItem_22.isRearranged = true; sanTuiList_Rearranged.Add(stItem_22); bgw.ReportProgress(CACHE * 0x9 + 0x4, "优化三退列表顺序 -> " + stItem_22.phoneNumber + " " + stItem_22.itemAlias); } } System.Threading.Thread.Sleep(1);
                foreach (SanTuiItem stItem_23 in sanTuiList_Raw) { if (stItem_23.isRearranged == false && stItem_23.hasShortMessage == "√") { num++; stItem_23.order = num; stItem_23.isRearranged = true; sanTuiList_Rearranged.Add(stItem_23); bgw.ReportProgress(CACHE * 0x9 + 0x5, "优化三退列表顺序 -> " + stItem_23.phoneNumber + " " + stItem_23.itemAlias); } } System.Threading.Thread.Sleep(1);
                // Remaining items are taken longest duration first. Equal durations keep name
                // order, because the descending sort is stable over the name-sorted list.
                List<SanTuiItem> sortedGreater = sanTuiList_Raw.OrderByDescending(x => x.duration).ToList();

                // Only items longer than minListeningTime get placed here. Unranked items at or
                // below it never receive an order and never reach the grid.
                foreach (SanTuiItem stItem_24 in sortedGreater) { if (stItem_24.isRearranged == false && stItem_24.duration > minListeningTime) { num++; stItem_24.order = num; stItem_24.isRearranged = true; sanTuiList_Rearranged.Add(stItem_24); bgw.ReportProgress(CACHE * 0x9 + 0x7, "优化三退列表顺序 -> " + stItem_24.phoneNumber + " " + stItem_24.itemAlias); } } System.Threading.Thread.Sleep(1);
                // This list is built from all raw items, not only unranked ones. For example, with
                // minListeningTime 10, a "退党" item lasting 5 seconds is ranked in its status tier
                // and also lands in sanTuiList_FilteredOut.
                foreach (SanTuiItem stItem_25 in sanTuiList_Raw) { if (stItem_25.duration <= minListeningTime) { sanTuiList_FilteredOut.Add(stItem_25); bgw.ReportProgress(CACHE * 0x9 + 0x9, "整理过滤掉的拨打记录 -> " + stItem_25.phoneNumber + " " + stItem_25.itemAlias); } } System.Threading.Thread.Sleep(1); };
            bgw.ProgressChanged += (sender, e) => { UI_Label_Info.Content = e.UserState; UI_ProgressBar_Loading.Value = e.ProgressPercentage; };
            // The grid is bound only after the worker ends, so it never displays the list while it
            // is still being filled. analyze_LastStep follows.
            bgw.RunWorkerCompleted += (sender, e) => { UI_DataGrid_Recheck.ItemsSource = sanTuiList_Rearranged; analyze_LastStep(); };
            bgw.RunWorkerAsync();
        }
        #endregion
    }
}
