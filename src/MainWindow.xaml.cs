/*
 * Runs the main window's log pipeline and its lifecycle for the dialing-log reviewer. Each
 * analysis or finalize step runs on its own BackgroundWorker, which reports a label text and a
 * fixed percentage to UI_Label_Info and UI_ProgressBar_Loading. Each step's RunWorkerCompleted
 * starts the next step, so the steps run strictly one after another: splitting passes to
 * analyze_8th_GenerateSanTuiTaskInfoList, finalize_9th to finalize_10th, and finalize_15th to
 * finalize_16th. These steps share homeDirPath, the didAnalyze and didFinalize flags, and the
 * sanTuiList and analysisList collections with the window.
 * UpdateAndSaveExistingDataAsXML_MainThread writes those lists to the data folder when the window
 * closes, when the app exits, when a saved .aca file is opened and when the state is reset. Every
 * dialog sets MessageBoxManager captions, registers, shows the box and then unregisters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Timers;
using System.Windows.Controls.DataVisualization.Charting;
using System.ComponentModel;
using System.Media;
using System.Threading;
using System.Security.Cryptography;

namespace AutoCallAssistant
{
    public partial class MainWindow : Window
    {
        // 更新并保存最终数据
        private void UpdateAndSaveExistingDataAsXML_MainThread()
        {
            // Nothing is saved until a working directory is set and either analysis or finalizing
            // has run, so calling this on a fresh or reset window does nothing.
            // Menu_StartOver_Click relies on this when it calls the method unconditionally.
            if (homeDirPath != String.Empty)
            {
                if (didAnalyze || didFinalize)
                {
                    // homeDirPath is concatenated directly, so it must already end with a
                    // backslash. If the 数据 folder is missing, nothing is written and no error is
                    // raised.
                    string analysisFolderName = homeDirPath + "数据\\";
                    if (System.IO.Directory.Exists(analysisFolderName))
                    {
                        // 删除现有.xml文件
                        DirectoryInfo ClearXMLFiles = new DirectoryInfo(analysisFolderName);
                        // Every .xml file is removed first because each writer below opens in
                        // append mode. Without the delete, a second save would add another XML
                        // document after the old one. The extension check is case-sensitive, and
                        // files of any other type in the folder are kept.
                        FileInfo[] existingFiles = ClearXMLFiles.GetFiles();
                        foreach (FileInfo CertainFile in existingFiles)
                        {
                            if (CertainFile.Extension == ".xml")
                            {
                                CertainFile.Delete();
                            }
                        }

                        // 创建新的XML文件
                        using (StreamWriter saveFile = new StreamWriter(analysisFolderName + "Data_FilteredOut.xml", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            // Seven files are written, each with a new XmlSerializer for the
                            // list's type and UTF-8 encoding. Each file name pairs with exactly
                            // one list type, so a loader must read each file back with that same
                            // type.
                            XmlSerializer serializer = new XmlSerializer(typeof(List<SanTuiItem>));
                            serializer.Serialize(saveFile, sanTuiList_FilteredOut);
                        }
                        using (StreamWriter saveFile = new StreamWriter(analysisFolderName + "Data_Rearranged.xml", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<SanTuiItem>));
                            serializer.Serialize(saveFile, sanTuiList_Rearranged);
                        }

                        using (StreamWriter saveFile = new StreamWriter(analysisFolderName + "Data_TaskInfo.xml", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<string[]>));
                            // sanTuiList_TaskInfo holds raw string arrays, one per task-log row,
                            // so it is serialized as List<string[]> rather than as items.
                            serializer.Serialize(saveFile, sanTuiList_TaskInfo);
                        }

                        using (StreamWriter saveFile = new StreamWriter(analysisFolderName + "Analysis_Audio.xml", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            serializer.Serialize(saveFile, analysisList_Latest_Audio);
                        }

                        using (StreamWriter saveFile = new StreamWriter(analysisFolderName + "Analysis_S0.xml", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            serializer.Serialize(saveFile, analysisList_Latest_S0);
                        }

                        using (StreamWriter saveFile = new StreamWriter(analysisFolderName + "Analysis_Time.xml", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                            serializer.Serialize(saveFile, analysisList_Latest_Time);
                        }

                        using (StreamWriter saveFile = new StreamWriter(analysisFolderName + "ShortMessage.xml", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<ShortMessageItem_Save>));
                            // The short messages are stored as ShortMessageItem_Save, which is the
                            // type any reader of ShortMessage.xml must expect.
                            serializer.Serialize(saveFile, shortMessageList);
                        }
                    }
                }
            }
        }

        // 分割日志.txt -> 获得 待分析数据.TXT
        private void analyze_7th_SplitLogFile()
        {
            // The DoWork and RunWorkerCompleted delegates both capture hasError and errorMessage.
            // The worker sets them, and the completed handler reads them on the UI thread after
            // the worker has ended; this is how a failure is carried out of the background thread.
            bool hasError = false;
            string errorMessage = String.Empty;

            // A new worker is created on each call. WorkerReportsProgress must be true, or
            // ReportProgress in DoWork throws.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += delegate
            {
                try
                {
                    // 按行处理 运行记录.txt
                    using (StreamReader reader = new StreamReader(homeDirPath + "日志\\运行记录.txt", System.Text.Encoding.GetEncoding("GB2312")))
                    {
                        string line;
                        string currentStorageFile = String.Empty;
                        string currentTxtName = String.Empty;
                        // 跟踪重复的日志
                        List<string> fingerPrint = new List<string>();
                        // normalLog changes only on header lines and keeps its value for the lines
                        // that follow. A repeated header therefore switches off writing for its
                        // whole block until a header that has not been seen appears.
                        bool normalLog = true;

                        while ((line = reader.ReadLine()) != null)
                        {
                            // 过滤空行
                            if (line != string.Empty)
                            {
                                // 过滤重复的日志
                                if (line.Substring(0, 1) == "◆")
                                {
                                    // Example: if the same header text appears twice, the second
                                    // copy sets normalLog to false and its body lines are dropped.
                                    // The file written for the first block is left as it is.
                                    if (fingerPrint.Contains(line))
                                    {
                                        normalLog = false;
                                    }
                                    else
                                    {
                                        fingerPrint.Add(line);
                                        normalLog = true;
                                    }
                                }

                                // 只处理非重复的日志
                                if (normalLog)
                                {
                                    // 检查是否出现 “◆” 分割线标记
                                    if (line.Substring(0, 1) == "◆")
                                    {
                                        // Header fields are comma-separated; field 1 is the date
                                        // and field 2 is the phone number, which gives a file name
                                        // of the phone number, a space, the date and .txt. A
                                        // header with fewer than three fields throws here, and the
                                        // catch below ends the whole split.
                                        String[] strTaskInfoArr = line.Split(',');
                                        String strTel = strTaskInfoArr[2];
                                        String strDate = strTaskInfoArr[1];
                                        currentTxtName = strTel + " " + strDate + ".txt";
                                        currentStorageFile = homeDirPath + "数据\\运行记录分割\\" + currentTxtName;
                                    }

                                    // 检查是否出现 “▲” 结束线标记
                                    if ((currentStorageFile != string.Empty) && (line.Substring(0, 1) != "▲"))
                                    {
                                        // 创建并写入新的txt
                                        using (StreamWriter saveFile = new StreamWriter(currentStorageFile, true, System.Text.Encoding.GetEncoding("GB2312"), 512))
                                        {
                                            saveFile.WriteLine(line);
                                            // Progress is always reported as 55; only the label
                                            // text changes, showing the bare file name after the
                                            // last backslash.
                                            bgw.ReportProgress(55, "正在分割日志 -> " + currentStorageFile.Split('\\').Last());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception x)
                {
                    // Any exception, including a missing run log, stops the loop, and the files
                    // already split stay on disk.
                    hasError = true;
                    errorMessage = x.Message;
                }
            };
            bgw.ProgressChanged += delegate (object sender, ProgressChangedEventArgs e)
            {
                // ProgressChanged runs on the UI thread, which is why the label and bar are set
                // here and not in DoWork.
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            };
            bgw.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                // On error the chain stops at this step: the user sees the message and InTheEnd
                // receives it prefixed with the step name. Otherwise the next analysis step
                // starts.
                if (hasError)
                {
                    // Captions are set before Register and removed with Unregister after the box
                    // returns; every dialog in this window follows the same pattern.
                    System.Windows.Forms.MessageBoxManager.OK = "OK";
                    System.Windows.Forms.MessageBoxManager.Register();
                    MessageBoxResult result = MessageBox.Show("分析07_在分割日志时发生错误:" + "\n\n" + errorMessage + "\n\n请勿人工改动: 任务日志.txt 与 运行记录.txt\n改动这些文件，有可能造成解析失败。" + "\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                    if (result == MessageBoxResult.OK)
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                    }
                    InTheEnd("分析07_在分割日志时发生错误: " + errorMessage);
                }
                else
                {
                    analyze_8th_GenerateSanTuiTaskInfoList();
                }
            };
            bgw.RunWorkerAsync();
        }

        // 整理S0语音数据
        private void finalize_15th_S0Analysis()
        {
            // The list is cleared on the UI thread before the worker starts and is rebuilt inside
            // DoWork. It is complete only when RunWorkerCompleted hands on to
            // finalize_16th_TimeAnalysis.
            analysisList_Latest_S0.Clear();
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += delegate
            {
                // 针对 任务日志.txt 解析而来的，复查好的列表
                foreach (var CertainRecord in sanTuiList_Rearranged.GroupBy(x => x.phoneNumber).Select(x => x.First()))
                {
                    // The first loop only checks whether an entry for this s0_MP3 name exists;
                    // then either the second loop updates it or a new entry is created. Since a
                    // name is added at most once, the update loop changes only one item.
                    bool isInIntList = false;
                    foreach (var CertainAudio in analysisList_Latest_S0)
                    {
                        if (CertainRecord.s0_MP3 == CertainAudio.audioName)
                        {
                            isInIntList = true;
                            break;
                        }
                    }

                    if (isInIntList)
                    {
                        foreach (var CertainAudio in analysisList_Latest_S0)
                        {
                            if (CertainRecord.s0_MP3 == CertainAudio.audioName)
                            {
                                // + 1
                                CertainAudio.totalPlayedCount += 1;

                                if (CertainRecord.didFinishListening)
                                {
                                    CertainAudio.finishListeningCount += 1;
                                }

                                // On an existing entry, a duration of -1 leaves totalPlayedTime
                                // unchanged but still counts in the 30 s to 1 min bucket.
                                if (CertainRecord.duration == -1)
                                {
                                    CertainAudio.totalPlayedTime = CertainAudio.totalPlayedTime;
                                    CertainAudio.between30s_1mCount += 1;
                                }
                                else
                                {
                                    CertainAudio.totalPlayedTime += CertainRecord.duration;

                                    // The buckets are up to 30 s, over 30 up to 60 s, and 180 s or
                                    // more. A duration from 61 to 179 adds to totalPlayedTime but
                                    // to no bucket. For example, 45 goes to between30s_1mCount,
                                    // 120 to none and 200 to greaterThan3mCount.
                                    if (CertainRecord.duration <= 30)
                                    {
                                        CertainAudio.lessThan30sCount += 1;
                                    }
                                    else if (CertainRecord.duration > 30 && CertainRecord.duration <= 60)
                                    {
                                        CertainAudio.between30s_1mCount += 1;
                                    }
                                    else if (CertainRecord.duration >= 180)
                                    {
                                        CertainAudio.greaterThan3mCount += 1;
                                    }
                                }


                                // 三退结果
                                if (CertainRecord.sanTuiStatus == "退党团队" || CertainRecord.sanTuiStatus == "退党团" || CertainRecord.sanTuiStatus == "退党队" || CertainRecord.sanTuiStatus == "退党" || CertainRecord.sanTuiStatus == "退团队" || CertainRecord.sanTuiStatus == "退团" || CertainRecord.sanTuiStatus == "退队" || CertainRecord.sanTuiStatus == "同意三退")
                                {
                                    CertainAudio.succeededCount += 1;

                                    if (CertainRecord.autocallDetectedSanTui)
                                    {
                                        CertainAudio.succeededByKeyConfirmCount += 1;
                                    }
                                    else if (CertainRecord.userCheckResult == "有效三退")
                                    {
                                        CertainAudio.succeededByOralConfirmCount += 1;
                                    }
                                }
                                else if (CertainRecord.sanTuiStatus == "退党 ※" || CertainRecord.sanTuiStatus == "退团 ※" || CertainRecord.sanTuiStatus == "退队 ※")
                                {
                                    CertainAudio.unconfirmedCount += 1;
                                }


                                // The hang-up side is matched by exact string, so any other
                                // hangUpInfo value adds to neither drop count.
                                if (CertainRecord.hangUpInfo == "对方挂机")
                                {
                                    CertainAudio.droppedByAudienceCount += 1;
                                }
                                else if (CertainRecord.hangUpInfo == "AutoCall自动挂断")
                                {
                                    CertainAudio.droppedByAutoCallCount += 1;
                                }

                                // autocallFalseDecision counts records where automatic detection
                                // reported a result but the reviewer marked it 无效三退.
                                if (CertainRecord.autocallDetectedSanTui && CertainRecord.userCheckResult == "无效三退")
                                {
                                    CertainAudio.autocallFalseDecision += 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The first record for an audio name builds a new entry, with each count
                        // set to 0 or 1 by the same rules as the update branch. Records without an
                        // s0_MP3 name are never tallied, because no entry with an empty name is
                        // ever created.
                        if (CertainRecord.s0_MP3 != String.Empty)
                        {
                            string _audioName = String.Empty;
                            int _totalPlayedCount = 0;
                            int _totalPlayedTime = 0;

                            int _succeededCount = 0;
                            int _unconfirmedCount = 0;
                            int _droppedByAudienceCount = 0;
                            int _droppedByAutoCallCount = 0;

                            int _finishListeningCount = 0;
                            int _lessThan30sCount = 0;
                            int _between30s_1mCount = 0;
                            int _greaterThan3mCount = 0;

                            int _succeededByKeyConfirmCount = 0;
                            int _succeededByOralConfirmCount = 0;
                            int _autocallFalseDecision = 0;

                            // md5 comes from GenerateMD5FromString applied to the current time as
                            // yyyyMMddHHmmss. Entries created within the same second therefore get
                            // the same input string.
                            string _md5 = GenerateMD5FromString(DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + DateTime.Now.ToString("HHmmss"));


                            _audioName = CertainRecord.s0_MP3;
                            _totalPlayedCount = 1;

                            if (CertainRecord.didFinishListening)
                            {
                                _finishListeningCount = 1;
                            }

                            // For a new entry, a duration of -1 sets totalPlayedTime to 60 instead
                            // of leaving it at 0.
                            if (CertainRecord.duration == -1)
                            {
                                _totalPlayedTime = 60;

                                _between30s_1mCount = 1;
                            }
                            else
                            {
                                _totalPlayedTime = CertainRecord.duration;

                                if (CertainRecord.duration <= 30)
                                {
                                    _lessThan30sCount = 1;
                                }
                                else if (CertainRecord.duration > 30 && CertainRecord.duration <= 60)
                                {
                                    _between30s_1mCount = 1;
                                }
                                else if (CertainRecord.duration >= 180)
                                {
                                    _greaterThan3mCount = 1;
                                }
                            }


                            // 三退结果
                            if (CertainRecord.sanTuiStatus == "退党团队" || CertainRecord.sanTuiStatus == "退党团" || CertainRecord.sanTuiStatus == "退党队" || CertainRecord.sanTuiStatus == "退党" || CertainRecord.sanTuiStatus == "退团队" || CertainRecord.sanTuiStatus == "退团" || CertainRecord.sanTuiStatus == "退队" || CertainRecord.sanTuiStatus == "同意三退")
                            {
                                _succeededCount = 1;

                                if (CertainRecord.autocallDetectedSanTui)
                                {
                                    _succeededByKeyConfirmCount = 1;
                                }
                                else if (CertainRecord.userCheckResult == "有效三退")
                                {
                                    _succeededByOralConfirmCount = 1;
                                }
                            }
                            else if (CertainRecord.sanTuiStatus == "退党 ※" || CertainRecord.sanTuiStatus == "退团 ※" || CertainRecord.sanTuiStatus == "退队 ※")
                            {
                                _unconfirmedCount = 1;
                            }


                            if (CertainRecord.hangUpInfo == "对方挂机")
                            {
                                _droppedByAudienceCount = 1;
                            }
                            else if (CertainRecord.hangUpInfo == "AutoCall自动挂断")
                            {
                                _droppedByAutoCallCount = 1;
                            }

                            if (CertainRecord.autocallDetectedSanTui && CertainRecord.userCheckResult == "无效三退")
                            {
                                _autocallFalseDecision = 1;
                            }


                            analysisList_Latest_S0.Add(new AudioAnalysisItem()
                            {
                                audioName = _audioName,
                                totalPlayedCount = _totalPlayedCount,
                                totalPlayedTime = _totalPlayedTime,

                                succeededCount = _succeededCount,
                                unconfirmedCount = _unconfirmedCount,
                                droppedByAudienceCount = _droppedByAudienceCount,
                                droppedByAutoCallCount = _droppedByAutoCallCount,

                                finishListeningCount = _finishListeningCount,
                                lessThan30sCount = _lessThan30sCount,
                                between30s_1mCount = _between30s_1mCount,
                                greaterThan3mCount = _greaterThan3mCount,

                                succeededByKeyConfirmCount = _succeededByKeyConfirmCount,
                                succeededByOralConfirmCount = _succeededByOralConfirmCount,
                                autocallFalseDecision = _autocallFalseDecision,

                                md5 = _md5
                            });
                        }
                    }

                    // Progress is reported once per grouped record at a fixed 95, whether or not
                    // the record was tallied.
                    bgw.ReportProgress(95, "整理S0语音数据: " + CertainRecord.s0_MP3);
                }
            };
            bgw.ProgressChanged += delegate (object sender, ProgressChangedEventArgs e)
            {
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            };
            bgw.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                // Time analysis starts only here, after every S0 record has been counted.
                finalize_16th_TimeAnalysis();
            };
            bgw.RunWorkerAsync();
        }

        // 生成并展示包含 无人接听&&过滤掉的记录 列表
        private void finalize_9th_GenerateSanTuiUnpickedUpFile()
        {
            // The text box is emptied first because ProgressChanged below appends each reported
            // number to it.
            UI_TextBox_ResultView_UnpickedUp.Text = String.Empty;

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += delegate
            {
                // When shouldFinalizeUnpickedUpPhoneNumbers is false, no file is written. The
                // worker only sleeps 100 ms, and the chain then moves on to
                // finalize_10th_GenerateAllSanTuiFile.
                if (shouldFinalizeUnpickedUpPhoneNumbers)
                {
                    List<String> tempCollection = new List<string>();

                    // 从 过滤.txt 列表里导入电话号码
                    foreach (var CertainRecord in sanTuiList_FilteredOut)
                    {
                        tempCollection.Add(CertainRecord.phoneNumber);
                        bgw.ReportProgress(60, CertainRecord.phoneNumber);
                    }

                    // 从 任务日志.txt 列表里导入被过滤掉的电话号码
                    string selectedValue = "-" + maxDialWaitingTime.ToString();
                    foreach (var CertainRecord in sanTuiList_TaskInfo)
                    {
                        // A row too short for these indexes throws, and the exception is caught
                        // per row. The error dialog then appears once for each bad row, and the
                        // loop continues with the next row.
                        try
                        {
                            if (CertainRecord[3] == selectedValue)
                            {
                                tempCollection.Add(CertainRecord[8]);
                                bgw.ReportProgress(60, CertainRecord[8]);
                            }
                        }
                        catch (Exception x)
                        {
                            System.Windows.Forms.MessageBoxManager.OK = "OK";
                            System.Windows.Forms.MessageBoxManager.Register();
                            MessageBoxResult result = MessageBox.Show("在解析 任务日志.txt 时发生错误:" + "\n\n" + x.Message + "\n\n请勿人工改动: 任务日志.txt 与 运行记录.txt\n改动这些文件，有可能造成解析失败。" + "\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                            if (result == MessageBoxResult.OK)
                            {
                                System.Windows.Forms.MessageBoxManager.Unregister();
                            }
                        }
                    }

                    // 写入整理完的文件
                    string filePath = homeDirPath + "◆ 无人接听+过滤（-）.txt";
                    // Distinct removes numbers that occur in both sources or more than once and
                    // keeps the order of first appearance. An empty result writes a single notice
                    // line instead, and the file is then renamed with a count of 0.
                    if (tempCollection.Distinct().ToList().Count != 0)
                    {
                        foreach (var CertainRecord in tempCollection.Distinct().ToList())
                        {
                            // The writer appends, so if a file with this name is still in the
                            // folder from an earlier run, the new numbers are added after its
                            // content.
                            using (StreamWriter writer = new StreamWriter(filePath, true, System.Text.Encoding.GetEncoding("GB2312"), 512))
                            {
                                writer.WriteLine(CertainRecord);
                                bgw.ReportProgress(65, CertainRecord);
                            }
                        }
                    }
                    else
                    {
                        using (StreamWriter writer = new StreamWriter(filePath, true, System.Text.Encoding.GetEncoding("GB2312"), 512))
                        {
                            writer.WriteLine("没有发现该类拨打记录!");
                            bgw.ReportProgress(60, "没有发现该类拨打记录!");
                        }
                    }

                    // 更改文件名
                    File.Move(filePath, filePath.Replace("（-）", "（" + tempCollection.Distinct().ToList().Count + "）"));
                }

                Thread.Sleep(100);
            };
            bgw.ProgressChanged += delegate (object sender, ProgressChangedEventArgs e)
            {
                // The label shows each report without line breaks, while the result view receives
                // the same text plus a newline.
                UI_Label_Info.Content = "正在整理无人接听+过滤电话的拨打记录: " + e.UserState.ToString().Replace("\n", String.Empty);
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                UI_TextBox_ResultView_UnpickedUp.Text = UI_TextBox_ResultView_UnpickedUp.Text + e.UserState + "\n";
            };
            bgw.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                // The next finalize step starts only after the worker has ended.
                finalize_10th_GenerateAllSanTuiFile();
            };
            bgw.RunWorkerAsync();
        }


        // MainWindow初始化加载内容
        private void MainWindowIsInitialized(object sender, EventArgs e)
        {
            // 设置ToolTip参数
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
            ToolTipService.InitialShowDelayProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(0));

            // 如果屏幕分辨率不足，那么最大化App窗口
            System.Drawing.Rectangle screenSize = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // The comparison uses the window's configured Width and Height, so a working area
            // smaller in either direction maximizes the window.
            if ((screenSize.Width < UI_App_Window.Width) || (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height < UI_App_Window.Height))
            {
                UI_App_Window.WindowState = WindowState.Maximized;
            }

            // 确定 字体样式 兼容性
            DeterminFontFamily();

            // 禁用WPF图形硬件加速 / 解决ListBox滚动条无法拖动的Bug
            DisableHWAcceleration();

            // 创建文件关联 / 把.aca文件关联到AutoCall助手上，用户可在操作系统桌面直接打开.aca文件
            CreateFileAssociation();

            // 注册并初始化热键 / HotKeyCRMPopUp + HotKeyPlayerVisibility + HotKeyPlayerPause
            RegisterHotKeys();

            // OggPlayerInit
            OggPlayer_Init();

            // 设置HUD
            SetHUDView();

            // 设置Tooltips
            SetToolTips();


            // The wav drop-down opens below its play button and does not take keyboard focus.
            wav_DropDownMenu.Focusable = false;
            wav_DropDownMenu.PlacementTarget = UI_Button_OggPlayer_WavPlay;
            wav_DropDownMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;


            // 初始化 ListBox/TextBoxs
            UI_ListBox_LogView.ItemsSource = null;
            // Every result text box is made read-only and emptied before the settings load, so
            // text appears in them only through the analysis and finalize steps.
            UI_TextBox_ResultView_Statistics.IsReadOnly = true;
            UI_TextBox_ResultView_Statistics.Text = String.Empty;
            UI_TextBox_ResultView_Succeeded.IsReadOnly = true;
            UI_TextBox_ResultView_Succeeded.Text = String.Empty;
            UI_TextBox_ResultView_TalkBack.IsReadOnly = true;
            UI_TextBox_ResultView_TalkBack.Text = String.Empty;
            UI_TextBox_ResultView_GreaterThan.IsReadOnly = true;
            UI_TextBox_ResultView_GreaterThan.Text = String.Empty;
            UI_TextBox_ResultView_LessThan.IsReadOnly = true;
            UI_TextBox_ResultView_LessThan.Text = String.Empty;
            UI_TextBox_ResultView_UnpickedUp.IsReadOnly = true;
            UI_TextBox_ResultView_UnpickedUp.Text = String.Empty;
            UI_TextBox_ResultView_AllSanTui.IsReadOnly = true;
            UI_TextBox_ResultView_AllSanTui.Text = String.Empty;

            // 加载设置
            LoadConfiguration();

            // 界面
            LockUI();
            UnlockUI_Analyze();
            UI_Label_Info.Content = "准备就绪！";

            // 通过命令行参数(.aca文件)启动App
            if (Environment.CurrentDirectory != appStartupPath)
            {
                LoadExistingData(Environment.CurrentDirectory);
            }
        }

        // MainWindow在关闭之前
        private void MainWindowIsClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 放出模态对话框
            System.Windows.Forms.MessageBoxManager.Yes = "关闭程序";
            System.Windows.Forms.MessageBoxManager.No = "取消";
            System.Windows.Forms.MessageBoxManager.Register();
            // Yes unregisters the captions, restores hardware acceleration, saves settings, quits
            // the Ogg player and saves the data, in that order, after which the window closes. No
            // sets e.Cancel, so the window stays open.
            MessageBoxResult result = MessageBox.Show("您确认要关闭程序吗？" + "\n\nAutoCall助手会自动保存更改的设置，和当前的复查进度。", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (result == MessageBoxResult.Yes)
            {
                System.Windows.Forms.MessageBoxManager.Unregister();
                EnableHWAcceleration();

                // 保存设置 / (1)已经改动过的控件
                SaveConfiguration();

                // OggPlayerQuit
                OggPlayer_Quit();

                // 更新并保存最终数据
                UpdateAndSaveExistingDataAsXML_MainThread();
            }
            else
            {
                System.Windows.Forms.MessageBoxManager.Unregister();
                e.Cancel = true;
            }
        }

        // 首次启动程序通知
        private void UI_App_Window_ContentRendered(object sender, EventArgs e)
        {
            // The first-launch flag is cleared only after the user dismisses the notice with OK.
            if (shouldPopUpFirstLaunchNotification)
            {
                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result = MessageBox.Show("欢迎使用AutoCall助手4.0，新版本主要更新内容如下:" + "\n\n【修复】"
                                                                                           + "\n • 修正了许多3.0版本中出现的错误。"
                                                                                           + "\n\n【优化】"
                                                                                           + "\n • 优化了程序界面，增加了复查的操作空间。"
                                                                                           + "\n • 强化了语音数据分析的功能。"
                                                                                           + "\n • 简化了三退模板。"
                                                                                           + "\n\n【新功能】"
                                                                                           + "\n • 添加了分批次整理的功能，可以把已经复查好的三退先整理出来。"
                                                                                           + "\n • 添加了给复查条目做备注的功能，可以用来总结，配合回拨对讲。"
                                                                                           + "\n • 集成了Ogg播放器，不再需要第三方播放器了。"
                                                                                           + "\n • 可以浏览手机短信，查看对应复查条目产生的短信和短信回复。"
                                                                                           + "\n • 添加了条件短信编辑器。"
                                                                                           + "\n • 添加了拨打任务生成器。"
                                                                                           + "\n • 添加了四象限语音分析功能。"
                                                                                           + "\n..."
                                    , "欢迎使用AutoCall助手4.0", MessageBoxButton.OK, MessageBoxImage.Information);
                if (result == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    shouldPopUpFirstLaunchNotification = false;
                }
            }
        }

        // 操作菜单: 打开 .aca 文件
        private void Menu_OpenSavedFile_Click(object sender, RoutedEventArgs e)
        {
            String savedFilePath = String.Empty;
            String savedDirectoryPath = String.Empty;

            System.Windows.Forms.OpenFileDialog savedFileDialog = new System.Windows.Forms.OpenFileDialog();
            savedFileDialog.InitialDirectory = currentSavePath;
            savedFileDialog.Title = "选择 \".aca\" 文件";
            savedFileDialog.DefaultExt = "aca";
            savedFileDialog.Filter = "AutoCall Assistant Files (*.aca)|*.aca";
            savedFileDialog.CheckFileExists = true;
            savedFileDialog.CheckPathExists = true;
            savedFileDialog.RestoreDirectory = true;
            savedFileDialog.ReadOnlyChecked = true;
            savedFileDialog.ShowReadOnly = false;

            // 如果用户选择了文件夹的话
            if (savedFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // 是否仍在复查
                if (didAnalyze || didFinalize)
                {
                    savedFilePath = savedFileDialog.FileName;
                    UI_Label_Info.Content = "准备打开: " + savedFilePath;

                    // 放出模态对话框
                    System.Windows.Forms.MessageBoxManager.Yes = "打开.aca文件";
                    System.Windows.Forms.MessageBoxManager.No = "取消";
                    System.Windows.Forms.MessageBoxManager.Register();
                    MessageBoxResult result = MessageBox.Show("现有的分析数据并不会丢失！" + "\n" + "现有的分析数据并不会丢失！您依然可以在整理文件夹内，通过 \"打开.aca\" 来浏览过去的分析数据。" + "\n\n" + "您确认要进行 \"打开.aca文件\" 操作吗？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information);
                    if (result == MessageBoxResult.Yes)
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();

                        // 更新并保存最终数据
                        UpdateAndSaveExistingDataAsXML_MainThread();

                        savedDirectoryPath = Path.GetDirectoryName(savedFilePath);
                        LoadExistingData(savedDirectoryPath);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                        return;
                    }
                }
                else
                {
                    savedFilePath = savedFileDialog.FileName;
                    UI_Label_Info.Content = "准备打开: " + savedFilePath;
                    savedDirectoryPath = Path.GetDirectoryName(savedFilePath);
                    AnalysisInitialization();
                    LoadExistingData(savedDirectoryPath);
                }
            }
        }

        // 操作菜单: 打开整理文件夹
        private void Menu_OpenResultDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Forwards to the handler of the button that opens the finalize folder.
            UI_Button_OpenFinalizeDirectory_Click(sender, e);
        }

        // 操作菜单: 从置
        private void Menu_StartOver_Click(object sender, RoutedEventArgs e)
        {
            // 更新并保存最终数据
            UpdateAndSaveExistingDataAsXML_MainThread();

            if (didAnalyze)
            {
                // 放出模态对话框
                System.Windows.Forms.MessageBoxManager.Yes = "从置";
                System.Windows.Forms.MessageBoxManager.No = "取消";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result = MessageBox.Show("现有的分析数据并不会丢失！您依然可以在整理文件夹内，通过 \"打开.aca\" 来浏览过去的分析数据。\n\n您确认要 \"从置\" 吗？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information);
                if (result == MessageBoxResult.Yes)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    // didFinalize is raised only for the UnfoldResultView call and lowered right
                    // after it. homeDirPath is then emptied, so later saves do nothing until a new
                    // folder is set.
                    didFinalize = true;
                    UnfoldResultView();
                    didFinalize = false;
                    homeDirPath = String.Empty;
                    AnalysisInitialization();
                    LockUI();
                    UnlockUI_Analyze();
                    UI_Label_Info.Content = "准备就绪！";
                }
                else
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                }
            }

            // The default analysis directory is restored and the HUD is shown whether or not
            // analysis had run and whether or not the reset was confirmed.
            UI_Button_RestoreDefaultAnalyzeDirectory_Click(sender, e);
            ShowHUD("还原到初始状态", "从置");
        }

        // 操作菜单: 关闭程序
        private void Menu_CloseApp_Click(object sender, RoutedEventArgs e)
        {
            // 放出模态对话框
            System.Windows.Forms.MessageBoxManager.Yes = "关闭程序";
            System.Windows.Forms.MessageBoxManager.No = "取消";
            System.Windows.Forms.MessageBoxManager.Register();
            MessageBoxResult result = MessageBox.Show("您确认要关闭程序吗？" + "\n\nAutoCall助手会自动保存更改的设置，和当前的复查进度。", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (result == MessageBoxResult.Yes)
            {
                System.Windows.Forms.MessageBoxManager.Unregister();
                // Same shutdown sequence as MainWindowIsClosing, followed by an explicit exit.
                // Application.Exit is used when a Windows Forms message loop runs on this thread;
                // otherwise Environment.Exit ends the process with code 0.
                EnableHWAcceleration();

                // 保存设置 / (1)已经改动过的控件
                SaveConfiguration();

                // OggPlayerQuit
                OggPlayer_Quit();

                // 更新并保存最终数据
                UpdateAndSaveExistingDataAsXML_MainThread();

                // 真正退出app
                if (System.Windows.Forms.Application.MessageLoop)
                {
                    System.Windows.Forms.Application.Exit();
                }
                else
                {
                    System.Environment.Exit(0);
                }
            }
            else
            {
                System.Windows.Forms.MessageBoxManager.Unregister();
            }
        }

        // 数据分析菜单: 开始/结束语音分析
        private void Menu_OpenAudioAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            // This menu entry and the ones after it forward to the matching sidebar or button
            // handler with the same sender and arguments.
            UI_SideBarButton_OpenAudioAnalysisWindow_Click(sender, e);
        }

        // 数据分析菜单: 语音对比
        private void Menu_OpenAudioCompareWindow_Click(object sender, RoutedEventArgs e)
        {
            UI_SideBarButton_OpenAudioCompareWindow_Click(sender, e);
        }

        // 数据分析菜单: 四象限分析
        private void Menu_OpenFourQuadrantAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            UI_SideBarButton_OpenFourQuadrantAnalysisWindow_Click(sender, e);
        }

        // 数据分析菜单: 时段分析
        private void Menu_OpenTimeAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            UI_SideBarButton_OpenTimeAnalysisWindow_Click(sender, e);
        }

        // 短信菜单: 手机短信浏览器
        private void Menu_OpenShortMessageViewer_Click(object sender, RoutedEventArgs e)
        {
            UI_Button_OpenShortMessageViewer_Click(sender, e);
        }

        // 短信菜单: 条件短信编辑器
        private void Menu_OpenShortMessageEditor_Click(object sender, RoutedEventArgs e)
        {
            UI_SideBarButton_OpenSMSEditorWindow_Click(sender, e);
        }

        // 短信菜单: 拨打任务生成器
        private void Menu_OpenTaskGenerator_Click(object sender, RoutedEventArgs e)
        {
            UI_SideBarButton_OpenTaskGeneratorWindow_Click(sender, e);
        }

    }
}
