/*
 * Old versions of step 9 (analyze_9th_GenerateSanTuiList) and step 12
 * (finalize_12th_GenerateStatisticsFile), moved verbatim out of MainWindow.ListsAndMenus.xaml.cs.
 * They are written against an older SanTuiItem model that no other file has, so the build leaves
 * this file out; analyze_09th_CreateSanTuiList and analyze_15th_Stastistics
 * (MainWindow.SanTuiListAndStatistics.xaml.cs) took their places in the chains.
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
                    // entry. When the missing file was the last entry, parsing ends.
                    while (File.Exists(currentLogFilePath) == false)
                    {
                        bgw.ReportProgress((int)Math.Truncate(decimal.Divide(i * 100, analyzeList_MD5_ForAll.Count)), "提示: 拨打记录 " + currentLogFilePath + @" 已被删除。");
                        analyzeList_MD5_ForAll.RemoveAt(i);
                        if (i == analyzeList_MD5_ForAll.Count)
                        {
                            break;
                        }
                        currentLogFilePath = analyzeList_MD5_ForAll[i];
                        currentLineNumber = i + 1;
                        currentContent = string.Empty;
                    }
                    if (i == analyzeList_MD5_ForAll.Count)
                    {
                        break;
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
                // An exception in DoWork sets hasError. The message then names the log, the line
                // counter and the content captured above, followed by errorMessage, and the window
                // is reset instead of exporting a partial list.
                if (e.Error != null)
                {
                    hasError = true;
                    errorMessage = e.Error.Message;
                }
                if (hasError)
                {
                    System.Windows.MessageBox.Show("拨打记录" + currentLogFilePath + @"的第" + currentLineNumber + @"行可能是损坏的 (" + currentContent + @")。无法读取该拨打任务所对应的状态。" + Environment.NewLine + Environment.NewLine + errorMessage);
                    Reset();
                    return;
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
    }
}
