/*
 * Turns the per-call log files into one list of call items and then into a statistics report. The
 * list builder runs on a BackgroundWorker and reads each log twice. The first pass collects
 * call-wide facts: time, keys pressed, detected speech, hang-up, duration and audio names. The
 * second pass emits one item per marker line, or a single fallback item when no marker line yields
 * an alias, into sanTuiList_Raw. On success, completion chains to
 * analyze_10th_RearrangeDataGrid_SanTui. The statistics step later reads sanTuiList_Rearranged,
 * sanTuiList_TaskInfo, sanTuiList_TalkBack, sanTuiList_LengthOfTime and sanTuiList_FilteredOut,
 * and appends the counts to a text file in the home directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows; 
using System.Windows.Controls; 
using System.Windows.Controls.DataVisualization.Charting; 
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Xml.XPath;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;

namespace AutoCallAssistant
{
	public partial class MainWindow : Window, IStyleConnector
	{
		/// <summary>
		/// Adds the row double-click handler to the style whose connection id is 54, so
		/// double-clicking a grid row runs UI_DataGrid_Row_PreviewMouseDoubleClick; every other id
		/// is ignored.
		/// </summary>
		void IStyleConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 54:
				var eventSetter = new EventSetter();
				eventSetter.Event = Control.PreviewMouseDoubleClickEvent;
				eventSetter.Handler = new MouseButtonEventHandler(UI_DataGrid_Row_PreviewMouseDoubleClick);
				(target as Style).Setters.Add(eventSetter);
				break;
			}
		}
		/// <summary>
		/// Builds sanTuiList_Raw on a worker thread, then runs the next analysis step, or reports
		/// the failing file and line if parsing throws.
		/// </summary>
		private void analyze_09th_CreateSanTuiList()
		{
			var hasError = false;
			var errorMessage = string.Empty;
			// Updated as parsing goes, so the catch block can name the file, line number and line
			// text being read when an exception hit.
			var currentLogFilePath = string.Empty;
			var currentLineNumber = 0;
			var currentContent = string.Empty;
			var bgw = new BackgroundWorker();
			bgw.DoWork += delegate
			{
				try
				{
					// Reads the split run-record logs, one .txt file per call, and the .ogg
					// recordings, both under homeDirPath.
					var logDirectory = new DirectoryInfo(this.homeDirPath + "数据\\运行记录分割\\");
					var recordingDirectory = new DirectoryInfo(this.homeDirPath + "录音\\");
					// The progress bar starts at 60 and gains 20 / fileCount per reported item, so
					// one item per file ends near 80; for 40 files each step adds 0.5.
					var num = 60.0;
					var num2 = 20.0 / (double)logDirectory.GetFiles("*.txt").Count<FileInfo>();
					var recordingDirPath = this.homeDirPath + "录音\\";
					Directory.GetFiles(recordingDirPath, "*.ogg");
					foreach (var fileInfo in logDirectory.GetFiles("*.txt"))
					{
						currentLogFilePath = fileInfo.FullName;
						var itemName = string.Empty;
						var itemAlias = string.Empty;
						var audienceAction = string.Empty;
						var feedback = string.Empty;
						var shortMessageInfo = string.Empty;
						var fileName = fileInfo.Name;
						var hangUpInfo = string.Empty;
						var callDuration = -1;
						var ispInfo = string.Empty;
						var audioMP3 = string.Empty;
						var s0_MP3 = string.Empty;
						var mp3List = new List<string>();
						var recordingFileName = string.Empty;
						var hasRecording = string.Empty;
						var keyTipCount = 0;
						var keyPointStatus = string.Empty;
						var successfulCallFinishOrder = 0;
						var sanTuiAlias = string.Empty;
						var finalCheck = "-";
						var autocallTime_raw = string.Empty;
						var year = -1;
						var month = -1;
						var day = -1;
						var hour = -1;
						var minute = -1;
						var second = -1;
						var weekDay = string.Empty;
						var hasSanTui = false;
						var userCheckResult = "None";
						var didFinishListening = false;
						// First pass over the file: gathers call-wide values that every item built
						// in the second pass shares.
						using (var streamReader = new StreamReader(fileInfo.FullName, Encoding.GetEncoding("GB2312")))
						{
							var num6 = 1;
							string text;
							while ((text = streamReader.ReadLine()) != null)
							{
								currentLineNumber = num6;
								currentContent = text;
								// Blank lines and lines starting with a space or tab are skipped
								// in both passes.
								if (text != string.Empty && !(text.Substring(0, 1) == " ") && !(text.Substring(0, 1) == "\t"))
								{
									// The ◆ header line holds the time, alias, item name and ISP
									// info as its first four comma-separated fields.
									if (text.Substring(0, 1) == "◆")
									{
										var array = text.Split(','); 
										autocallTime_raw = array[0].Replace("◆", string.Empty);
										itemAlias = array[1];
										itemName = array[2];
										ispInfo = array[3];
										var now = DateTime.Now;
										var num7 = Convert.ToInt32(now.ToString("yyyy"));
										now = DateTime.Now;
										var monthNow = Convert.ToInt32(now.ToString("MM"));
										// The time is parsed as "MM-dd HH:mm:ss"; "03-05 14:07:09"
										// gives month 3, day 5, 14:07:09.
										var item = autocallTime_raw.Split(new char[] { ' ' })[0];
										var item2 = autocallTime_raw.Split(new char[] { ' ' })[1];
										month = Convert.ToInt32(item.Split(new char[] { '-' })[0]);
										day = Convert.ToInt32(item.Split(new char[] { '-' })[1]);
										// The log has no year, so a month later than the current
										// one is taken as last year; a log month of 11 read in
										// March gets the previous year.
										if (month > monthNow)
										{
											year = num7 - 1;
										}
										else
										{
											year = num7;
										}
										hour = Convert.ToInt32(item2.Split(new char[] { ':' })[0]);
										minute = Convert.ToInt32(item2.Split(new char[] { ':' })[1]);
										second = Convert.ToInt32(item2.Split(new char[] { ':' })[2]);
										// Only the date part is used, to get the weekday name.
										var dateTime = new DateTime(year, month, day);
										weekDay = dateTime.DayOfWeek.ToString();
									}
									else
									{
										var array = text.Split(new char[] { ',' });
										// Takes the text inside the first parentheses of field 1
										// as a key press: "(1)" appends "1", "(+2)" or "(-2)"
										// appends "2", and other two-character values are ignored.
										var value = Regex.Match(array[1], "\\(([^)]*)\\)").Groups[1].Value;
										if (value != string.Empty)
										{
											if (value.Length == 1)
											{
												audienceAction += value;
											}
											else if (value.Length == 2)
											{
												if (value.Contains("+"))
												{
													audienceAction += value.Replace("+", string.Empty);
												}
												else if (value.Contains("-"))
												{
													audienceAction += value.Replace("-", string.Empty);
												}
											}
										}
										// The mp3 name is normally field 3, otherwise field 4; all
										// names are kept in order for the choice made after the
										// pass.
										if (text.Contains(".mp3"))
										{
											var item3 = text.Split(new char[] { ',' })[3];
											if (!item3.Contains(".mp3"))
											{
												item3 = text.Split(new char[] { ',' })[4];
											}
											mp3List.Add(item3);
										}
										// "有声音" is only a fallback and never replaces "好", "好-" or
										// "不确定"; later checks in the same line win, so a line
										// containing both ",好-," and ",好," ends as "好".
										if (text.Contains(",有声音,") && feedback != "好" && feedback != "好-" && feedback != "不确定")
										{
											feedback = "有声音";
										}
										if (text.Contains(",不确定,"))
										{
											feedback = "不确定";
											finalCheck = "不确定 (?)";
										}
										if (text.Contains(",好-,"))
										{
											feedback = "好-";
											finalCheck = "说\"好-\" (?)";
										}
										if (text.Contains(",好,"))
										{
											feedback = "好";
											finalCheck = "说\"好\" (?)";
										}
										// Each speech check also sets a tentative "(?)" status;
										// "对方说三" never replaces an earlier "对方说一" or "对方说二".
										if (text.Contains("对方说一") && feedback != "对方说一")
										{
											feedback = "对方说一";
											finalCheck = "退党 (?)";
										}
										if (text.Contains("对方说二") && feedback != "对方说一")
										{
											feedback = "对方说二";
											finalCheck = "退团 (?)";
										}
										if (text.Contains("对方说三") && feedback != "对方说一" && feedback != "对方说二")
										{
											feedback = "对方说三";
											finalCheck = "退队 (?)";
										}
										// The ",挂机," check comes after ",对方挂机,", so a line
										// containing both is recorded as the automatic hang-up.
										if (text.Contains(",对方挂机,"))
										{
											hangUpInfo = "对方挂机";
										}
										if (text.Contains(",挂机,"))
										{
											hangUpInfo = "AutoCall自动挂断";
										}
										if (text.Contains(",短信,"))
										{
											shortMessageInfo = "√";
										}
										// Either the hang-up marker or playback of gd.mp3 counts
										// as having listened to the end.
										if (text.Contains(",挂机,") || text.Contains("gd.mp3"))
										{
											didFinishListening = true;
										}
										// Field 0 is the elapsed time "m:ss"; the last such line
										// sets the duration, so "2:35" gives 155 seconds.
										if (array[0].Contains(":"))
										{
											var num8 = Convert.ToInt32(array[0].Split(new char[] { ':' })[0]);
											var num9 = Convert.ToInt32(array[0].Split(new char[] { ':' })[1]);
											callDuration = num8 * 60 + num9;
										}
										// Each ",说好检测," line adds one key point; 1 shows "◆", 2
										// shows "◆◆", and any other count leaves the column empty.
										if (text.Contains(",说好检测,"))
										{
											keyTipCount++;
										}
									}
								}
								num6++;
							}
						}
						// The last mp3 that is neither gd.mp3 nor an "s0" file becomes audioMP3,
						// and the last "s0" file becomes s0_MP3.
						foreach (var item4 in mp3List)
						{
							if (item4 != "gd.mp3" && item4.Substring(0, 2) != "s0")
							{
								audioMP3 = item4;
							}
							else if (item4.Substring(0, 2) == "s0")
							{
								s0_MP3 = item4;
							}
						}
						// Takes the first .ogg whose name contains both the alias and the item
						// name; with no match, both recording fields stay empty.
						foreach (var recordingFile in recordingDirectory.GetFiles("*.ogg"))
						{
							if (recordingFile.Name.Contains(itemAlias) && recordingFile.Name.Contains(itemName))
							{
								recordingFileName = recordingFile.Name;
								hasRecording = "√";
								break;
							}
						}
						if (keyTipCount == 2)
						{
							keyPointStatus = "◆◆";
						}
						else if (keyTipCount == 1)
						{
							keyPointStatus = "◆";
						}
						else if (keyTipCount == 0)
						{
							keyPointStatus = string.Empty;
						}
						// Second pass: each ● or ■ line adds one item that carries the call-wide
						// values from the first pass.
						using (var streamReader2 = new StreamReader(fileInfo.FullName, Encoding.GetEncoding("GB2312")))
						{
							var tempSanTuiList = new List<SanTuiItem>();
							var num10 = 1;
							string text;
							while ((text = streamReader2.ReadLine()) != null)
							{
								currentLineNumber = num10;
								currentContent = text;
								if (text != string.Empty && !(text.Substring(0, 1) == " ") && !(text.Substring(0, 1) == "\t"))
								{
									if (text.Substring(0, 1) == "●" || text.Substring(0, 1) == "■")
									{
										var array = text.Split(',');
										// A bare combination in field 1 maps to a fixed order from
										// 1 for "党团队" to 7 for "队"; the alias is the call's own
										// alias and the status is "退" plus the combination.
										if (array[1] == "党团队" || array[1] == "党团" || array[1] == "党队" || array[1] == "党" || array[1] == "团队" || array[1] == "团" || array[1] == "队")
										{
											switch (array[1])
											{
											case "党团队":
												successfulCallFinishOrder = 1;
												break;
											case "党团":
												successfulCallFinishOrder = 2;
												break;
											case "党队":
												successfulCallFinishOrder = 3;
												break;
											case "党":
												successfulCallFinishOrder = 4;
												break;
											case "团队":
												successfulCallFinishOrder = 5;
												break;
											case "团":
												successfulCallFinishOrder = 6;
												break;
											case "队":
												successfulCallFinishOrder = 7;
												break;
											}
											sanTuiAlias = itemAlias;
											finalCheck = "退" + array[1];
											hasSanTui = true;
										}
										else
										{
											// Otherwise the alias comes from the text between the
											// first "(" and ")" with any "*" removed, and after
											// "人:" only the part after the colon is kept; the
											// status is "退" plus the text before the first space.
											var text2 = array[1].Split(new char[] { '(' })[1].Split(new char[] { ')' })[0];
											if (text2.Contains("*"))
											{
												text2 = text2.Replace("*", string.Empty);
											}
											if (text2.Contains("人:"))
											{
												sanTuiAlias = text2.Split(new char[] { ':' })[1];
												finalCheck = "退" + array[1].Split(new char[] { ' ' })[0];
												hasSanTui = true;
											}
											else
											{
												sanTuiAlias = text2;
												finalCheck = "退" + array[1].Split(new char[] { ' ' })[0];
												hasSanTui = true;
											}
										}
										// Progress is reported before the item is added, so num
										// can pass 80 when a file has several marker lines.
										bgw.ReportProgress((int)num, "正在生成三退列表 -> " + itemName + " " + itemAlias);
										num += num2;
										tempSanTuiList.Add(new SanTuiItem
										{
											itemName = itemName,
											alias = sanTuiAlias,
											audienceAction = audienceAction,
											feedback = feedback,
											hasShortMessage = shortMessageInfo,
											hasRecording = hasRecording,
											keyPointStatus = keyPointStatus,
											sanTuiStatus = finalCheck,
											markOption = string.Empty,
											checkStatus = string.Empty,
											rawDateTime = autocallTime_raw,
											year = year,
											month = month,
											day = day,
											hour = hour,
											minute = minute,
											second = second,
											weekDay = weekDay,
											dateTimeString = string.Concat(new object[] { year, "年", month, "月", day, "日 ", hour, "点", minute, "分", second, "秒" }),
											phoneNumber = itemName,
											itemAlias = itemAlias,
											duration = callDuration,
											durationString = this.GenerateDurationStringFromInt(callDuration),
											ispInfo = ispInfo,
											hangUpInfo = hangUpInfo,
											logFileName = fileName,
											recordingFileName = recordingFileName,
											audioMP3 = audioMP3,
											s0_MP3 = s0_MP3,
											autocallDetectedSanTui = hasSanTui,
											userCheckResult = userCheckResult,
											didFinishListening = didFinishListening,
											succeededSanTuiOrder = successfulCallFinishOrder,
											finalizeBatchDescription = string.Empty,
											isRearranged = false,
											isFinalized = false
										});
									}
								}
								num10++;
							}
							// When one call yields several items, each name gets a "(i/n)" suffix,
							// such as "(2/3)", so the rows stay distinct in the grid.
							if (tempSanTuiList.Count > 1)
							{
								foreach (var sanTuiItem in tempSanTuiList)
								{
									sanTuiItem.itemName = string.Concat(new string[]
									{
										sanTuiItem.itemName, " (",
										(tempSanTuiList.IndexOf(sanTuiItem) + 1).ToString(),
										"/",
										tempSanTuiList.Count.ToString(), ")"
									});
									this.sanTuiList_Raw.Add(sanTuiItem);
								}
							}
							else
							{
								foreach (var sanTuiItem2 in tempSanTuiList)
								{
									this.sanTuiList_Raw.Add(sanTuiItem2);
								}
							}
						}
						// A fallback item is added only when no marker line set an alias, so every
						// call yields at least one row.
						if (sanTuiAlias == string.Empty)
						{
							// With no status yet from speech or markers, pressed keys decide it in
							// the order 1, then 2, then 3; any other key, detected sound or a
							// message only marks the row for review.
							if (finalCheck == "-")
							{
								if (audienceAction.Contains("1"))
								{
									finalCheck = "退党 (?)";
								}
								else if (audienceAction.Contains("2"))
								{
									finalCheck = "退团 (?)";
								}
								else if (audienceAction.Contains("3"))
								{
									finalCheck = "退队 (?)";
								}
								else if (audienceAction != string.Empty)
								{
									finalCheck = "(建议复查)";
								}
								else if (feedback == "有声音")
								{
									finalCheck = "(建议复查)";
								}
								else if (shortMessageInfo == "√")
								{
									finalCheck = "(建议复查)";
								}
							}
							bgw.ReportProgress((int)num, "正在生成三退列表 -> " + itemName + " " + itemAlias);
							num += num2;
							this.sanTuiList_Raw.Add(new SanTuiItem
							{
								itemName = itemName,
								alias = itemAlias,
								audienceAction = audienceAction,
								feedback = feedback,
								hasShortMessage = shortMessageInfo,
								hasRecording = hasRecording,
								keyPointStatus = keyPointStatus,
								sanTuiStatus = finalCheck,
								markOption = string.Empty,
								checkStatus = string.Empty,
								rawDateTime = autocallTime_raw,
								year = year,
								month = month,
								day = day,
								hour = hour,
								minute = minute,
								second = second,
								weekDay = weekDay,
								dateTimeString = string.Concat(new object[] { year, "年", month, "月", day, "日 ", hour, "点", minute, "分", second, "秒" }),
								phoneNumber = itemName,
								itemAlias = itemAlias,
								duration = callDuration,
								durationString = this.GenerateDurationStringFromInt(callDuration),
								ispInfo = ispInfo,
								hangUpInfo = hangUpInfo,
								logFileName = fileName,
								recordingFileName = recordingFileName,
								audioMP3 = audioMP3,
								s0_MP3 = s0_MP3,
								autocallDetectedSanTui = hasSanTui,
								userCheckResult = userCheckResult,
								didFinishListening = didFinishListening,
								succeededSanTuiOrder = successfulCallFinishOrder,
								finalizeBatchDescription = string.Empty,
								isRearranged = false,
								isFinalized = false
							});
						}
					}
					// The list builder ends at 95 whether or not the per-item steps reached 80.
					bgw.ReportProgress(95, (object)"三退列表建立完成！");
					Thread.Sleep(100);
				}
				catch (Exception ex)
				{
					// The exception is caught here and not rethrown; the completion handler shows
					// it on the UI thread.
					hasError = true;
					errorMessage = string.Concat(new object[]
					{
						ex.Message, "\n\n在读取 ", currentLogFilePath, "\n\n第 ", currentLineNumber, " 行时出现解析错误。\n\n此行内容为:\n\"",
						currentContent, "\""
					});
				}
			};
			bgw.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e)
			{
				this.UI_Label_Info.Content = e.UserState;
				this.UI_ProgressBar_Loading.Value = (double)e.ProgressPercentage;
			};
			// Runs on the UI thread: on failure it shows the message and ends the run through
			// InTheEnd; otherwise the next analysis step starts.
			bgw.RunWorkerCompleted += delegate
			{
				if (hasError)
				{
					MessageBoxManager.OK = "OK";
					MessageBoxManager.Register();
					var messageBoxResult = MessageBox.Show("分析09_在生成三退列表时发生错误:\n\n" + errorMessage + "\n\n\n请勿人工改动: 任务日志.txt 与 运行记录.txt\n改动这些文件，有可能造成解析失败。\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
					if (messageBoxResult == MessageBoxResult.OK)
					{
						MessageBoxManager.Unregister();
					}
					InTheEnd("分析09_在生成三退列表时发生错误: " + errorMessage);
				}
				else
				{
					analyze_10th_RearrangeDataGrid_SanTui();
				}
			};
			bgw.WorkerReportsProgress = true;
			bgw.WorkerSupportsCancellation = false;
			bgw.RunWorkerAsync();
		}
		/// <summary>
		/// Counts call outcomes and listener responses, appends them to the statistics file and
		/// reports each line through the worker's progress.
		/// </summary>
		private void analyze_15th_Stastistics()
		{
			var sanTuiConfirmed_Num = 0;
			var sanTuiUnonfirmed_Num = 0;
			var sanTuiTalkBack_Num = 0;
			var sanTuiConfirmedByKey_Num = 0;
			var total_Num = 0;
			var succeededCall_Num = 0;
			var invalidCall_Num = 0;
			var failedCall_Num = 0;
			var callBack_Num = 0;
			var shortMessage_Num = 0;
			var keyPressed_Num = 0;
			var hao_Num = 0;
			var haoPossible_Num = 0;
			var haoNotSure_Num = 0;
			var say123_Num = 0;
			var soundDetected_Num = 0;
			var greaterThan3_Num = 0;
			this.UI_TextBox_ResultView_Statistics.Text = string.Empty;
			var bgw = new BackgroundWorker();
			bgw.DoWork += delegate
			{
				// The talk-back and task-info counts are list sizes, read once at the start.
				sanTuiTalkBack_Num = this.sanTuiList_TalkBack.Count;
				total_Num = this.sanTuiList_TaskInfo.Count;
				foreach (var array in this.sanTuiList_TaskInfo)
				{
					try
					{
						// Field 3 of each task row is the outcome: positive counts as connected,
						// -45 as unanswered and anything else as invalid; a row that fails to
						// parse shows a message and adds to none of the counts.
						var num10 = Convert.ToInt32(array[3]);
						if (num10 > 0)
						{
							succeededCall_Num++;
						}
						else if (num10 == -45)
						{
							failedCall_Num++;
						}
						else
						{
							invalidCall_Num++;
						}
						// A row whose fields 1 and 2 are both "-1" also counts as a callback,
						// apart from its outcome.
						if (array[1] == "-1" && array[2] == "-1")
						{
							callBack_Num++;
						}
					}
					catch (Exception ex10)
					{
						MessageBoxManager.OK = "OK";
						MessageBoxManager.Register();
						var messageBoxResult = MessageBox.Show("在生成 统计.txt 时发生错误: \n\n" + ex10.Message + "\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
						if (messageBoxResult == MessageBoxResult.OK)
						{
							MessageBoxManager.Unregister();
						}
					}
				}
				// Only exact status strings count as confirmed; a confirmed item whose quit was
				// detected from the log also adds to the by-key count.
				foreach (var sanTuiItem in this.sanTuiList_Rearranged)
				{
					if (sanTuiItem.sanTuiStatus == "退党团队" || sanTuiItem.sanTuiStatus == "退党团" || sanTuiItem.sanTuiStatus == "退党队" || sanTuiItem.sanTuiStatus == "退党" || sanTuiItem.sanTuiStatus == "退团队" || sanTuiItem.sanTuiStatus == "退团" || sanTuiItem.sanTuiStatus == "退队" || sanTuiItem.sanTuiStatus == "同意三退")
					{
						sanTuiConfirmed_Num++;
						if (sanTuiItem.autocallDetectedSanTui)
						{
							sanTuiConfirmedByKey_Num++;
						}
					}
					// Statuses ending in " ※" are counted as unconfirmed; they never match the
					// confirmed strings above.
					if (sanTuiItem.sanTuiStatus == "退党 ※" || sanTuiItem.sanTuiStatus == "退团 ※" || sanTuiItem.sanTuiStatus == "退队 ※")
					{
						sanTuiUnonfirmed_Num++;
					}
					// The else-if chain puts each item into at most one feedback count, with "好"
					// first.
					if (sanTuiItem.feedback == "好")
					{
						hao_Num++;
					}
					else if (sanTuiItem.feedback == "好-")
					{
						haoPossible_Num++;
					}
					else if (sanTuiItem.feedback == "不确定")
					{
						haoNotSure_Num++;
					}
					else if (sanTuiItem.feedback == "对方说一" || sanTuiItem.feedback == "对方说二" || sanTuiItem.feedback == "对方说三")
					{
						say123_Num++;
					}
					else if (sanTuiItem.feedback == "有声音")
					{
						soundDetected_Num++;
					}
					if (sanTuiItem.hasShortMessage == "√")
					{
						shortMessage_Num++;
					}
					if (sanTuiItem.audienceAction != string.Empty)
					{
						keyPressed_Num++;
					}
				}
				// Counts each phone number once, using its first item; 180 seconds or more counts
				// as over three minutes, so 179 does not count and 180 does.
				foreach (var sanTuiItem in from x in this.sanTuiList_LengthOfTime
					group x by x.phoneNumber into g
					select g.First<SanTuiItem>())
				{
					if (sanTuiItem.duration >= 180)
					{
						greaterThan3_Num++;
					}
				}
				// The file is opened to append in GB2312, so each run adds a new block below the
				// earlier ones.
				var fileName = this.homeDirPath + "◆ 统计.txt";
				using (var streamWriter = new StreamWriter(fileName, true, Encoding.GetEncoding("GB2312"), 512))
				{
					streamWriter.WriteLine("成功三退人数:\t\t" + sanTuiConfirmed_Num.ToString());
					// The success rate is confirmed items over connected calls; 6 of 60 prints
					// "10.00%".
					streamWriter.WriteLine("本次三退成功率:\t\t" + (sanTuiConfirmed_Num * 100f / succeededCall_Num).ToString("0.00") + "%");
					streamWriter.WriteLine(string.Empty);
					streamWriter.WriteLine("本次按键三退:\t\t" + sanTuiConfirmedByKey_Num.ToString());
					// Verbal quits are all confirmed quits minus those detected by key; 10
					// confirmed with 4 by key gives 6.
					streamWriter.WriteLine("本次口头三退:\t\t" + (sanTuiConfirmed_Num - sanTuiConfirmedByKey_Num).ToString());
					streamWriter.WriteLine("没确认的三退人数:\t" + sanTuiUnonfirmed_Num.ToString());
					streamWriter.WriteLine("需回拨对讲人数:\t\t" + sanTuiTalkBack_Num.ToString());
					streamWriter.WriteLine(string.Empty);
					streamWriter.WriteLine("拨打总数量:\t\t" + total_Num.ToString());
					streamWriter.WriteLine("拨通的数量:\t\t" + succeededCall_Num.ToString());
					streamWriter.WriteLine("拨打无效的数量:\t\t" + invalidCall_Num.ToString());
					streamWriter.WriteLine("无人接听的数量:\t\t" + failedCall_Num.ToString());
					streamWriter.WriteLine("过滤掉数量:\t\t" + this.sanTuiList_FilteredOut.Count.ToString());
					streamWriter.WriteLine("回拨的数量:\t\t" + callBack_Num.ToString());
					streamWriter.WriteLine("拨打产生短信的数量:\t" + shortMessage_Num.ToString());
					streamWriter.WriteLine("拨打中有按键的数量:\t" + keyPressed_Num.ToString());
					streamWriter.WriteLine("对方疑似说1/2/3的数量:\t" + say123_Num.ToString());
					streamWriter.WriteLine("说\"好\"的数量:\t\t" + hao_Num.ToString());
					streamWriter.WriteLine("疑似说\"好\"的数量:\t" + haoPossible_Num.ToString());
					streamWriter.WriteLine("不确定说\"好\"的数量:\t" + haoNotSure_Num.ToString());
					streamWriter.WriteLine("检测\"有声音\"的数量:\t" + soundDetected_Num.ToString());
					streamWriter.WriteLine("收听超过3分钟的数量:\t" + greaterThan3_Num.ToString());
					streamWriter.WriteLine(string.Empty);
					// Valid-number rate is (total - invalid) / total and answer rate is connected
					// / (total - invalid); 200 total, 50 invalid and 60 connected give 75.0% and
					// 40.0%.
					streamWriter.WriteLine("号段号码有效率:\t\t" + (((float)total_Num - (float)invalidCall_Num) * 100f / (float)total_Num).ToString("0.0") + "%");
					streamWriter.WriteLine("有效号码接听率:\t\t" + (succeededCall_Num * 100f / ((float)total_Num - (float)invalidCall_Num)).ToString("0.0") + "%");
					// The same lines are sent again as progress messages at a fixed 80, in the
					// order they were written to the file.
					bgw.ReportProgress(80, "成功三退人数:\t\t" + sanTuiConfirmed_Num.ToString());
					bgw.ReportProgress(80, "本次三退成功率:\t\t" + (sanTuiConfirmed_Num * 100f / succeededCall_Num).ToString("0.00") + "%");
					bgw.ReportProgress(80, string.Empty);
					bgw.ReportProgress(80, "本次按键三退:\t\t" + sanTuiConfirmedByKey_Num.ToString());
					bgw.ReportProgress(80, "本次口头三退:\t\t" + (sanTuiConfirmed_Num - sanTuiConfirmedByKey_Num).ToString());
					bgw.ReportProgress(80, "没确认的三退人数:\t" + sanTuiUnonfirmed_Num.ToString());
					bgw.ReportProgress(80, "需回拨对讲人数:\t\t" + sanTuiTalkBack_Num.ToString());
					bgw.ReportProgress(80, string.Empty);
					bgw.ReportProgress(80, "拨打总数量:\t\t" + total_Num.ToString());
					bgw.ReportProgress(80, "拨通的数量:\t\t" + succeededCall_Num.ToString());
					bgw.ReportProgress(80, "拨打无效的数量:\t\t" + invalidCall_Num.ToString());
					bgw.ReportProgress(80, "无人接听的数量:\t\t" + failedCall_Num.ToString());
					bgw.ReportProgress(80, "过滤掉数量:\t\t" + this.sanTuiList_FilteredOut.Count.ToString());
					bgw.ReportProgress(80, "回拨的数量:\t\t" + callBack_Num.ToString());
					bgw.ReportProgress(80, "拨打产生短信的数量:\t" + shortMessage_Num.ToString());
					bgw.ReportProgress(80, "拨打中有按键的数量:\t" + keyPressed_Num.ToString());
					bgw.ReportProgress(80, "对方疑似说1/2/3的数量:\t" + say123_Num.ToString());
					bgw.ReportProgress(80, "说\"好\"的数量:\t\t" + hao_Num.ToString());
					bgw.ReportProgress(80, "疑似说\"好\"的数量:\t" + haoPossible_Num.ToString());
					bgw.ReportProgress(80, "不确定说\"好\"的数量:\t" + haoNotSure_Num.ToString());
					bgw.ReportProgress(80, "检测\"有声音\"的数量:\t" + soundDetected_Num.ToString());
					bgw.ReportProgress(80, "收听超过3分钟的数量:\t" + greaterThan3_Num.ToString());
					bgw.ReportProgress(80, string.Empty);
					bgw.ReportProgress(80, "号段号码有效率:\t\t" + (((float)total_Num - (float)invalidCall_Num) * 100f / (float)total_Num).ToString("0.0") + "%");
					bgw.ReportProgress(80, "有效号码接听率:\t\t" + (succeededCall_Num * 100f / ((float)total_Num - (float)invalidCall_Num)).ToString("0.0") + "%");
				}
				Thread.Sleep(100);
			};
			bgw.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e)
			{
				this.UI_Label_Info.Content = "正在汇总统计: " + e.UserState;
				this.UI_ProgressBar_Loading.Value = (double)e.ProgressPercentage;
				this.UI_TextBox_ResultView_Statistics.Text = this.UI_TextBox_ResultView_Statistics.Text + e.UserState + "\n";
			};
			bgw.RunWorkerCompleted += delegate
			{
				this.finalize_13th_SaveUnpickedUpFileAsTask();
			};
			bgw.WorkerReportsProgress = true;
			bgw.RunWorkerAsync();
		}
	}
}
