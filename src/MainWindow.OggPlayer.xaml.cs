/*
 * Covers three jobs of the review window: its tooltips, the per-audio statistics stage of the
 * loading pipeline, and an embedded recording player. The statistics stage runs on a
 * BackgroundWorker, keeps one call per phone number, adds it into AudioAnalysisItem totals keyed
 * by audio file name, and then starts the next stage. The player runs its own thread, which
 * indexes the Ogg pages of the selected recording and feeds fixed packets to decode through a ring
 * buffer. That thread reports progress by calling WndProc, which moves every UI update onto the
 * dispatcher. UI handlers steer the thread only through shared flags, moveToPosition and
 * Thread.Interrupt, and they keep the call log list in step with the playback position.
 */
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using ToolTip = System.Windows.Controls.ToolTip;

namespace AutoCallAssistant
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Turns on tool tips for the window through the Class_ToolTipBehavior attached property
        /// and sets the help text of each grid context-menu item. Each text states which status the
        /// item writes (for example "退党 ※" for a choice made without pressing 9, or "-" for
        /// invalid) and its keyboard shortcut: SHIFT+C quick confirm, CTRL+1 to 4 confirmed,
        /// SHIFT+1 to 3 unconfirmed, SHIFT+X invalid.
        /// </summary>
        private void EnableMainWindowToolTips()
        {
            this.SetValue(Class_ToolTipBehavior.ToolTipEnabledProperty, true);

            UI_DataGrid_ContextMenu_QuickConfirm.ToolTip = "功能：确认三退为有效三退。\n\n" +
                                                           "描述：确认前后参照\n" +
                                                           "◆ 退党 (?) -> 退党\n" +
                                                           "◆ 退团 (?) -> 退团\n" +
                                                           "◆ 退队 (?) -> 退队\n" +
                                                           "◆ 说\"好\" (?) -> 同意三退\n" +
                                                           "◆ 说\"好-\" (?) -> 同意三退\n" +
                                                           "◆ 不确定 (?) -> 同意三退\n" +
                                                           "◆ (建议复查) -> 同意三退\n" +
                                                           "◆ 退党 ※ -> 退党\n" +
                                                           "◆ 退团 ※ -> 退团\n" +
                                                           "◆ 退队 ※ -> 退队\n" +
                                                           "◆ \"-\" -> 同意三退\n\n" +
                                                           "提示：\n您也可以通过按键盘 \"SHIFT + C\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Confirmed1.ToolTip = "功能：确认 \"退党\" 有效。\n\n" +
                                                         "描述：\n用户按了 \"1\" 选择了 \"退党\"，并按 \"9\" 确认 或 重复确认。\n" +
                                                         "点击后，标识为 \"退党\"。\n\n" +
                                                         "提示：\n您也可以通过按键盘 \"CTRL + 1\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Confirmed2.ToolTip = "功能：确认 \"退团\" 有效。\n\n" +
                                                         "描述：\n用户按了 \"2\" 选择了 \"退团\"，并按 \"9\" 确认 或 重复确认。\n" +
                                                         "点击后，标识为 \"退团\"。\n\n" +
                                                         "提示：\n您也可以通过按键盘 \"CTRL + 2\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Confirmed3.ToolTip = "功能：确认 \"退队\" 有效。\n\n" +
                                                         "描述：\n用户按了 \"3\" 选择了 \"退队\"，并按 \"9\" 确认 或 重复确认。\n" +
                                                         "点击后，标识为 \"退队\"。\n\n" +
                                                         "提示：\n您也可以通过按键盘 \"CTRL + 3\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Confirmed4.ToolTip = "功能：确认三退有效。\n\n" +
                                                         "描述：\n点击后，标识为 \"同意三退\"。\n\n" +
                                                         "提示：\n适用于没有明确表示三退类别（如：说了 \"好\" 或 口头同意 等）的情况。\n" +
                                                         "您也可以通过按键盘 \"CTRL + 4\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Unconfirmed1.ToolTip = "功能：用户按了 \"1\" 选择了 \"退党\"，但是没有按 \"9\" 确认 或 重复确认。\n\n" +
                                                           "描述：\n点击后，标识为 \"退党 ※\"。\n\n" +
                                                           "建议：\n如果发现符合这种情况的三退，请选择此选项，而不要简单的将其标识为无效(\"-\"）。\n\n" +
                                                           "提示：\n此种情况为无效三退，并会与（标识为 \"-\" 的）普通无效三退条目有区分的统计方式。\n" +
                                                           "您也可以通过按键盘 \"SHIFT + 1\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Unconfirmed2.ToolTip = "功能：用户按了 \"2\" 选择了 \"退团\"，但是没有按 \"9\" 确认 或 重复确认。\n\n" +
                                                           "描述：\n点击后，标识为 \"退团 ※\"。\n\n" +
                                                           "建议：\n如果发现符合这种情况的三退，请选择此选项，而不要简单的将其标识为无效(\"-\"）。\n\n" +
                                                           "提示：\n此种情况为无效三退，并会与（标识为 \"-\" 的）普通无效三退条目有区分的统计方式。\n" +
                                                           "您也可以通过按键盘 \"SHIFT + 2\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Unconfirmed3.ToolTip = "功能：用户按了 \"3\" 选择了 \"退队\"，但是没有按 \"9\" 确认 或 重复确认。\n\n" +
                                                           "描述：\n点击后，标识为 \"退队 ※\"。\n\n" +
                                                           "建议：\n如果发现符合这种情况的三退，请选择此选项，而不要简单的将其标识为无效(\"-\"）。\n\n" +
                                                           "提示：\n此种情况为无效三退，并会与（标识为 \"-\" 的）普通无效三退条目有区分的统计方式。\n" +
                                                           "您也可以通过按键盘 \"SHIFT + 3\" 组合键，完成此操作。";

            UI_DataGrid_ContextMenu_Invalid.ToolTip = "功能：确认三退无效。\n\n" +
                                                      "描述：\n点击后，标识为 \"-\"。\n\n" +
                                                      "提示：\n您也可以通过按键盘 \"SHIFT + X\" 键，完成此操作。";

        }

        private void finalize_14th_AudioAnalysis()
        {
            // Cleared on the UI thread before the worker starts, so each run rebuilds the
            // statistics from scratch rather than adding to the previous totals.
            analysisList_Latest_Audio.Clear();

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;

            // The worker body reads sanTuiList_Rearranged and fills analysisList_Latest_Audio
            // directly. Both lists should not be changed elsewhere until RunWorkerCompleted fires.
            bgw.DoWork += (sender, e) =>
            {
                // Groups by phone number and keeps only the first entry of each group, so a number
                // called several times counts once, using whichever call comes first in
                // sanTuiList_Rearranged.
                var audiEnum = 
                    from s in sanTuiList_Rearranged group s by s.phoneNumber into g select g.First();

                foreach (SanTuiItem tempItem in audiEnum)
                {
                    // find out if the audio is already in analysisList;
                    bool isIn = false;

                    // A linear search by audio name. A name that is already present is updated in
                    // place. Otherwise a new item is added below, so each audio name appears at
                    // most once.
                    foreach (AudioAnalysisItem tempitem1 in analysisList_Latest_Audio)
                    {
                        if (tempItem.audioMP3 == tempitem1.audioName)
                        {
                            isIn = true;
                            break;
                        }
                    }

                    // put data into analysisList
                    if (isIn == true)
                    {
                        foreach (AudioAnalysisItem tempitem1 in analysisList_Latest_Audio)
                        {
                            if (tempItem.audioMP3 == tempitem1.audioName)
                            {
                                // total played count; 
                                tempitem1.totalPlayedCount += 1;

                                // finish listening count; 
                                if (tempItem.didFinishListening == true)
                                    tempitem1.finishListeningCount += 1;

                                // total played time; 
                                if (tempItem.duration == -1)
                                {
                                    // In this branch an unknown duration (-1) adds no seconds but
                                    // is still counted in the 30 s to 1 min bucket.
                                    tempitem1.totalPlayedTime += 0;                // unknown duration
                                    tempitem1.between30s_1mCount += 1;
                                }
                                else
                                {
                                    tempitem1.totalPlayedTime += tempItem.duration;

                                    // The buckets are 30 s or less, 31 to 60 s, and 180 s or more.
                                    // A duration from 61 to 179 s is counted in none of them. For
                                    // example, a 90 s call raises only totalPlayedTime.
                                    if (tempItem.duration <= 30)
                                        tempitem1.lessThan30sCount += 1;

                                    if (tempItem.duration > 30 && tempItem.duration <= 60)
                                        tempitem1.between30s_1mCount += 1;

                                    if (tempItem.duration >= 180)
                                        tempitem1.greaterThan3mCount += 1;
                                }
                                
                                // succeeded count; 
                                if (tempItem.sanTuiStatus == "退党团队" || tempItem.sanTuiStatus == "退党团" ||
                                    tempItem.sanTuiStatus == "退党队" || tempItem.sanTuiStatus == "退党" ||
                                    tempItem.sanTuiStatus == "退团队" || tempItem.sanTuiStatus == "退团" ||
                                    tempItem.sanTuiStatus == "退队" || tempItem.sanTuiStatus == "同意三退")
                                {
                                    // Any of these eight status labels counts as a success. Key
                                    // confirmation is checked first, so a success the autocall
                                    // detected by key is never also counted as an oral
                                    // confirmation.
                                    tempitem1.succeededCount += 1;

                                    // succeeded by pre-marked key A / L / R
                                    if (tempItem.autocallDetectedSanTui == true)
                                        tempitem1.succeededByKeyConfirmCount += 1;

                                    // succeeded by oral confirm
                                    else if (tempItem.userCheckResult == "有效三退")
                                        tempitem1.succeededByOralConfirmCount += 1;
                                }

                                // unconfirmed count; 
                                else if (tempItem.sanTuiStatus == "退党 ※" ||
                                    tempItem.sanTuiStatus == "退团 ※" ||
                                    tempItem.sanTuiStatus == "退队 ※")
                                    tempitem1.unconfirmedCount += 1;


                                // who hung up the call; 
                                if (tempItem.hangUpInfo == "对方挂机")
                                    tempitem1.droppedByAudienceCount += 1;

                                else if (tempItem.hangUpInfo == "AutoCall自动挂断")
                                    tempitem1.droppedByAutoCallCount += 1;
                                

                                // result detection including false decision
                                if (tempItem.autocallDetectedSanTui == true &&
                                    tempItem.userCheckResult == "无效三退")
                                    tempitem1.autocallFalseDecision += 1;
                            }
                        }
                    }
                    else
                    {
                        // Calls with no audio file name are skipped entirely and never get an
                        // item. Because of this, an empty name can never be matched by the search
                        // above.
                        if (tempItem.audioMP3 != string.Empty)
                        {
                            // some key attributes
                            string audioName = string.Empty;
                            int totalPlayedCount = 0;
                            int totalPlayedTime = 0;
                            int succeededCount = 0;
                            int unconfirmedCount = 0;

                            // who hung up the call
                            int droppedByAudienceCount = 0;
                            int droppedByAutoCallCount = 0;

                            // finish listening count
                            int finishListeningCount = 0;

                            // played time by 3 catogories
                            int lessThan30sCount = 0;
                            int between30s_1mCount = 0;
                            int greaterThan3mCount = 0;

                            // succeeded by pre-marked key A / L / R
                            int succeededByKeyConfirmCount = 0;

                            // succeeded by oral confirm
                            int succeededByOralConfirmCount = 0;

                            // result detection including false decision
                            int autocallFalseDecision = 0;

                            // unique id for this item
                            string md5 = GenerateMD5FromString(DateTime.Now.ToString("yyyy")
                                                             + DateTime.Now.ToString("MM")
                                                             + DateTime.Now.ToString("dd")
                                                             + DateTime.Now.ToString("HHmmss"));

                            // generate audio name;
                            audioName = tempItem.audioMP3;

                            // generate total played count;
                            totalPlayedCount = 1;

                            // generate finish listening;
                            if (tempItem.didFinishListening == true)
                                finishListeningCount = 1;

                            // generate total played time;
                            if (tempItem.duration == -1)
                            {
                                // In this branch, where the item is newly created, an unknown
                                // duration is taken as 60 seconds of play and counted in the 30 s
                                // to 1 min bucket.
                                totalPlayedTime = 60;                // unknown duration
                                between30s_1mCount = 1;
                            }
                            else
                            {
                                totalPlayedTime = tempItem.duration;

                                if (tempItem.duration <= 30)
                                    lessThan30sCount = 1;

                                if (tempItem.duration > 30 && tempItem.duration <= 60)
                                    between30s_1mCount = 1;

                                if (tempItem.duration >= 180)
                                    greaterThan3mCount = 1;
                            }


                            // generate succeeded count; 
                            if (tempItem.sanTuiStatus == "退党团队" || tempItem.sanTuiStatus == "退党团" ||
                                tempItem.sanTuiStatus == "退党队" || tempItem.sanTuiStatus == "退党" ||
                                tempItem.sanTuiStatus == "退团队" || tempItem.sanTuiStatus == "退团" ||
                                tempItem.sanTuiStatus == "退队" || tempItem.sanTuiStatus == "同意三退")
                            {
                                succeededCount = 1;

                                // succeeded by pre-marked key A / L / R
                                if (tempItem.autocallDetectedSanTui == true)
                                    succeededByKeyConfirmCount = 1;

                                // succeeded by oral confirm
                                else if (tempItem.userCheckResult == "有效三退")
                                    succeededByOralConfirmCount = 1;
                            }

                            // generate unconfirmed count; 
                            else if (tempItem.sanTuiStatus == "退党 ※" ||
                                tempItem.sanTuiStatus == "退团 ※" ||
                                tempItem.sanTuiStatus == "退队 ※")
                                unconfirmedCount = 1;


                            // generate who hung up the call; 
                            if (tempItem.hangUpInfo == "对方挂机")
                                droppedByAudienceCount = 1;

                            else if (tempItem.hangUpInfo == "AutoCall自动挂断")
                                droppedByAutoCallCount = 1;


                            // generate result detection including false decision
                            if (tempItem.autocallDetectedSanTui == true &&
                                tempItem.userCheckResult == "无效三退")
                                autocallFalseDecision = 1;



                            // add analysis item into list
                            analysisList_Latest_Audio.Add(new AudioAnalysisItem()
                            {
                                audioName = audioName,
                                totalPlayedCount = totalPlayedCount,
                                totalPlayedTime = totalPlayedTime,
                                succeededCount = succeededCount,
                                unconfirmedCount = unconfirmedCount,
                                droppedByAudienceCount = droppedByAudienceCount,
                                droppedByAutoCallCount = droppedByAutoCallCount,
                                finishListeningCount = finishListeningCount,
                                lessThan30sCount = lessThan30sCount,
                                between30s_1mCount = between30s_1mCount,
                                greaterThan3mCount = greaterThan3mCount,
                                succeededByKeyConfirmCount = succeededByKeyConfirmCount,
                                succeededByOralConfirmCount = succeededByOralConfirmCount,
                                autocallFalseDecision = autocallFalseDecision,
                                md5 = md5
                            });
                        }
                    }
    
                    // The progress value is always 90. Only the status text changes, showing the
                    // audio of the call just processed, including an empty name for skipped calls.
                    bgw.ReportProgress(90, "整理真相语音数据: " + tempItem.audioMP3);
                }
            };

            // ProgressChanged and RunWorkerCompleted are raised on the UI thread that called
            // RunWorkerAsync, so they can touch controls directly.
            bgw.ProgressChanged += (sender, e) =>
            {
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            };

            bgw.RunWorkerCompleted += (sender, e) =>
            {
                // Chains the pipeline: the next stage starts only after every call has been added
                // here.
                finalize_15th_S0Analysis();
            };



            bgw.RunWorkerAsync();
        }






        private void UI_Button_OggPlayer_Play_Click(object sender, RoutedEventArgs e)
        {
            // An empty path means no recording was found for the selected entry. DisableOggPlayer
            // sets this value.
            if (oggPlayer_OggFilePath == string.Empty)
            {
                System.Windows.MessageBox.Show("没有找到该条目对应的录音文件。", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }


            // A three-state toggle driven by the shared flags: stopped starts playback, paused
            // resumes it, and playing pauses it. The HUD shows the matching SPACE key action.
            if (isStopped == true)
            {
                OggPlayer_Play();
                ShowHUD("SPACE (空格键)", "播放");
            }
            else if (isPaused == true)
            {
                OggPlayer_Resume();
                ShowHUD("SPACE (空格键)", "继续");
            }
            else
            {
                OggPlayer_Pause();
                ShowHUD("SPACE (空格键)", "暂停");
            }
        }

        private void UI_Slider_OggPlayer_Progress_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<double> e)
        {
            // Generate time string
            UI_Label_OggPlayer_AbsoluteCurrentPosition.Content = GenerateTimeString((int)UI_Slider_OggPlayer_Progress.Value);
            // The absolute label shows the position within the recording. The relative label adds
            // oggPlayer_RelativeStartTime, so it lines up with the times written in the call log.
            UI_Label_OggPlayer_RelativeCurrentPosition.Content = GenerateTimeString((int)UI_Slider_OggPlayer_Progress.Value + oggPlayer_RelativeStartTime);

            // Auto-switch the selection of log based on current track position
            if (UI_Slider_OggPlayer_Progress.Value % 2 == 0)
            {
                int index = 0;

                foreach (string tempLine in logList)
                {
                    // Lines without a leading time give -1 from CalculateTimeFromLogLine. With a
                    // non-negative start time they can never be selected here.
                    if (CalculateTimeFromLogLine(tempLine) - oggPlayer_RelativeStartTime >=
                            UI_Slider_OggPlayer_Progress.Value)
                    {
                        UI_ListBox_LogView.SelectedIndex = index;
                        UI_ListBox_LogView.ScrollIntoView(UI_ListBox_LogView.SelectedItem);

                        // Set by OggPlayer_Play and OggPlayer_Resume, so keyboard focus moves to
                        // the selected log line only once after each start or resume. The layout
                        // update creates the ListBoxItem container that is then focused.
                        if (shouldFocusOnLogView == true)
                        {
                            UI_ListBox_LogView.SelectedItem = UI_ListBox_LogView.Items[index];
                            UI_ListBox_LogView.UpdateLayout();
                            var item = (ListBoxItem)UI_ListBox_LogView.ItemContainerGenerator.ContainerFromItem(UI_ListBox_LogView.SelectedItem);
                            item.Focus();
                            shouldFocusOnLogView = false;
                        }
                        break;
                    }

                    index++;
                }
            }
        }

        private void UI_Slider_OggPlayer_Progress_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Both mouse release and thumb drag completion commit the slider value as a seek.
            // MoveTo also clears isSeeking, which lets the player thread continue.
            OggPlayer_MoveTo((int)UI_Slider_OggPlayer_Progress.Value);
        }

        private void UI_Slider_Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            OggPlayer_MoveTo((int)UI_Slider_OggPlayer_Progress.Value);
        }

        private void UI_Slider_Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // While isSeeking is true the player thread only sleeps, so no audio advances during
            // the drag and the slider is not overwritten by time reports.
            isSeeking = true;
        }

        private void UI_ListBox_LogView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The slider is enabled only after playback has been started, so clicking a log line
            // seeks only in an active player.
            if (UI_Slider_OggPlayer_Progress.IsEnabled == true)
            {
                if (UI_ListBox_LogView.SelectedItem != null)
                {
                    string logLine = (string)UI_ListBox_LogView.SelectedItem;
                    OggPlayer_MoveToCurrentLogPosition(logLine);
                }
            }
        }

        private void UI_ListBox_LogView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (UI_ListBox_LogView.SelectedItem != null)
            {
                if (isStopped == true)
                {
                    // isForceJumping makes WndProc drop the next MSG_TIME report, so the first
                    // update after starting does not move the slider from the seek already set by
                    // the click on this line.
                    isForceJumping = true;
                    OggPlayer_Play();
                }
                else if (isPaused == true)
                {
                    OggPlayer_Resume();
                }
            }

        }

        private void UI_Button_OggPlayer_WavPlay_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isLocked_UI == false)
            {
                if (UI_Button_OggPlayer_WavPlay.IsEnabled == true)
                {
                    // Toggles the drop-down of extra WAV clips. It does nothing while the UI is
                    // locked or the button is disabled.
                    if (wav_DropDownMenu.IsOpen == true)
                    {
                        ShowHUD("数字键3", "收起wav列表");
                        wav_DropDownMenu.IsOpen = false;
                    }
                    else
                    {
                        ShowHUD("数字键3", "展开wav列表");
                        wav_DropDownMenu.IsOpen = true;
                    }
                }
            }
        }

        private void UI_Button_OggPlayer_QuickLocate_1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A key point of 0 or less means none is set, so both the press and release handlers
            // do nothing. On press the player is started or resumed. On release it seeks to the
            // key point, in seconds from the recording start.
            if (keyPoint_1st_Sec > 0)
            {
                ShowHUD("数字键1 或 方向键(左)", "快速跳转1");
                if (isStopped == true)
                {
                    // Same one-shot suppression of the first time report as in the log
                    // double-click handler.
                    isForceJumping = true;
                    OggPlayer_Play();
                }
                else if (isPaused == true)
                {
                    OggPlayer_Resume();
                }
            }
        }

        private void UI_Button_OggPlayer_QuickLocate_1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (keyPoint_1st_Sec > 0)
            {
                OggPlayer_MoveTo(keyPoint_1st_Sec);
            }
        }

        private void UI_Button_OggPlayer_QuickLocate_2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (keyPoint_2nd_Sec > 0)
            {
                ShowHUD("数字键2 或 方向键(右)", "快速跳转2");
                if (isStopped == true)
                {
                    isForceJumping = true;
                    OggPlayer_Play();
                }
                else if (isPaused == true)
                {
                    OggPlayer_Resume();
                }
            }
        }

        private void UI_Button_OggPlayer_QuickLocate_2_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (keyPoint_2nd_Sec > 0)
            {
                OggPlayer_MoveTo(keyPoint_2nd_Sec);
            }
        }









        /// <summary>
        /// The window handle exists only from this point, so the message hook is added here.
        /// WndProc then receives real window messages as well as the custom ones sent by SendMsg.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            HwndSource myHwndSource = PresentationSource.FromVisual(this) as HwndSource;
            myHwndSource.AddHook(WndProc);
        }

        /// <summary>
        /// Called both by Windows and, through SendMsg, by the player thread. All work is posted to
        /// the dispatcher with BeginInvoke, so it runs later on the UI thread and reads the shared
        /// player fields at that time, not at send time. handled is never set, so real messages
        /// continue to default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    (Action)(() =>
                    {
                        // A message number that matches none of these constants, which covers
                        // ordinary window messages, does nothing inside the posted action.
                        if (msg == MSG_TIME)
                        {
                            if (isForceJumping == true)
                            {
                                isForceJumping = false;
                                return;
                            }

                            // Each indexed page holds 5 seconds and each second is 50 packets.
                            // Example: page 3 with packet index 120 gives 3 * 5 + 120 / 50 = 17
                            // seconds.
                            UpdateProgress(currentPageIndex * 5 + m_nIndex / 50);
                        }
                        else if (msg == MSG_STOP)
                        {
                            // The stop is applied only when the slider has reached its maximum. In
                            // any other case the player thread has already parked itself without
                            // isStopped being set here.
                            if (UI_Slider_OggPlayer_Progress.Value == UI_Slider_OggPlayer_Progress.Maximum)
                            {
                                OggPlayer_Stop();
                            }
                        }
                        else if (msg == MSG_START)
                        {
                            if (isStopped == true)
                                OggPlayer_Play();
                        }
                        else if (msg == MSG_READY || msg == MSG_JUMP)
                        {
                            // MSG_JUMP is handled together with MSG_READY but changes nothing in
                            // the UI. Only READY sets the slider range and the duration labels,
                            // with the relative duration offset by the log start time.
                            if (msg == MSG_READY)
                            {
                                UI_Slider_OggPlayer_Progress.Maximum = durationInSec - 1;
                                UI_Label_OggPlayer_AbsoluteDuration.Content = GenerateTimeString(durationInSec);
                                UI_Label_OggPlayer_RelativeDuration.Content = GenerateTimeString(durationInSec + oggPlayer_RelativeStartTime);
                            }
                        }
                    }));
            }
            catch { }

            return IntPtr.Zero;
        }

        void PlayWAV(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;

            ShowHUD(menuItem.Header.ToString(), "播放WAV");

            // play wav
            SoundPlayer player = new SoundPlayer(homeDirPath + "录音\\" + menuItem.Header.ToString());
            player.Play();

            // Reopened after the click so the list stays visible for playing further clips.
            wav_DropDownMenu.IsOpen = true;
        }

        private void OggPlayer_Init()
        {
            // Working buffers. byHD holds a 27-byte page header plus its segment table (27 + 250
            // bytes). byIn holds one packet of up to 160 bytes. m_nPage holds up to 720 page
            // offsets, which at 5 seconds per page covers 3600 seconds of audio.
            byHD = new byte[277];
            byIn = new byte[160];
            m_nPage = new int[720];

            // The player thread starts at once but idles in Run until isStopped is cleared and it
            // is interrupted. Init must run before any OggPlayer_Play, Pause or Resume, because
            // those call playerThread.Interrupt.
            playerThread = new Thread(new ThreadStart(Run));
            playerThread.Start();

            isStopped = true;
        }

        private void OggPlayer_Quit()
        {
            // Player thread --> exit
            isExit = true;

            if (playerThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                playerThread.Interrupt();

            playerThread.Join();
            playerThread.Abort();
        }

        private void Run()
        {
            int lPackNo = 0;

            // The decoder is set up on this thread and released by destory() on the same thread at
            // exit.
            init();

            while (!isExit)
            {
                while (!isStopped && !isExit)
                {
                    // Pause and an active seek drag are polled every 100 ms. Interrupt from the UI
                    // ends the sleep early.
                    if (isPaused || isSeeking)
                    {
                        Sleep(100);

                        continue;
                    }

                    // Takes a snapshot of the pending seek. requestedPosition is compared again
                    // below so that a new seek written by the UI during this pass is not cleared.
                    int nPosition = moveToPosition;
                    int requestedPosition = nPosition;

                    // A non-null path means a new recording to open. It is set back to null right
                    // after opening, so the file is indexed only once per selection.
                    if (oggPlayer_OggFilePath != null)
                    {
                        if (fileStreamer != null)
                        {
                            fileStreamer.Close();
                            fileStreamer = null;
                        }
                        try
                        {
                            fileStreamer = File.OpenRead(oggPlayer_OggFilePath);
                        }
                        catch (Exception)
                        {
                            isStopped = true;
                            break;
                        }

                        // OggS.....27 + _nSegNo
                        oggPlayer_OggFilePath = null;
                        int absGran = 0;
                        // Walks the file page by page: it reads the 27-byte header, reads the
                        // segment table whose length is header byte 26, then skips the page body
                        // by summing the lacing bytes. nCount starts at -3, so the first three
                        // pages are neither indexed nor counted. Indexing stops after 720 pages.
                        for (int nAbs = 0, nCount = -3, fileSize = (int)fileStreamer.Length; nAbs < fileSize; )
                        {
                            nAbs += fileStreamer.Read(byHD, 0, 27);
                            // byHD[26] = _nSegNo

                            int nSegNo = byHD[26] & 0xFF;
                            if (++nCount == 720)
                                break;
                            if (nCount >= 0)
                                m_nPage[nCount] = nAbs - 1;

                            nAbs += fileStreamer.Read(byHD, 27, nSegNo);
                            if (nCount >= 0)
                                absGran += nSegNo;
                            nSegNo += 27;
                            for (int ii = 27; ii < nSegNo; ii++)
                            {
                                nAbs += byHD[ii] & 0xFF;
                            }

                            fileStreamer.Seek(nAbs, SeekOrigin.Begin);
                        }
                        // Rounds up to whole units of 50 packets per second and 250 packets per
                        // page. Example: absGran 1234 gives durationInSec (1233 / 50) + 1 = 25 and
                        // totalPageNumber (1233 / 250) + 1 = 5.
                        durationInSec = ((absGran - 1) / 50) + 1;
                        totalPageNumber = ((absGran - 1) / 250) + 1;
                        currentPageIndex = -1;
                        // A requested position below -1 encodes a jump target as its negative.
                        // Such a request sends MSG_JUMP and starts at that second. Any other
                        // request sends MSG_READY and starts from the beginning.
                        bool bjump = nPosition < -1;
                        SendMsg(bjump ? MSG_JUMP : MSG_READY);
                        nPosition = bjump ? -nPosition : -1;
                        lPackNo = 0;

                    }
                    else if (isStopped == true)
                        break;

                    bool bNewPage;
                    // A pending seek maps seconds to page and packet. Example: 17 gives page 3 and
                    // packet (17 % 5) * 50 = 100. A seek at or past the duration ends playback.
                    if (nPosition >= 0)
                    {
                        if (nPosition >= durationInSec)
                            break;

                        currentPageIndex = nPosition / 5;
                        m_nIndex = (nPosition % 5) * 50;
                        nPosition = -1;
                        bNewPage = true;
                    }
                    else if (currentPageIndex < 0 || m_nIndex == lPackNo)
                    {
                        currentPageIndex++;
                        m_nIndex = 0;
                        bNewPage = true;
                    }
                    else
                    {
                        bNewPage = false;
                    }

                    if (requestedPosition == moveToPosition)
                        moveToPosition = nPosition;

                    // Reports time on every page change and on every 50th packet, which is once
                    // per second.
                    if (bNewPage || m_nIndex % 50 == 0)
                        SendMsg(MSG_TIME);

                    // Reaching totalPageNumber means all indexed pages have been played, so
                    // playback ends.
                    if (currentPageIndex == totalPageNumber)
                        break;

                    if (bNewPage)
                    {
                        // Seeks to the stored segment-count byte, reads the count and then the
                        // lacing table into byHD. To start mid-page it skips the count byte, the
                        // table and the sizes of the packets before m_nIndex.
                        int iAbs = m_nPage[currentPageIndex];
                        fileStreamer.Seek(iAbs, SeekOrigin.Begin);
                        fileStreamer.Read(byHD, 0, 1);
                        lPackNo = byHD[0] & 0xFF;
                        fileStreamer.Read(byHD, 0, lPackNo);
                        if (m_nIndex > 0)
                        {
                            iAbs += lPackNo + 1;
                            for (int ii = m_nIndex - 1; ii >= 0; ii--)
                            {
                                iAbs += byHD[ii] & 0xFF;
                            }
                            fileStreamer.Seek(iAbs, SeekOrigin.Begin);
                        }
                    }
                    // Reads the current packet, whose size is its lacing byte.
                    fileStreamer.Read(byIn, 0, byHD[m_nIndex]);
                    // m_nIdx1 is the write slot in a ring of CACHE entries and getIdx2() is the
                    // read slot. The writer waits 1 ms at a time while it is 9 or more slots ahead
                    // of the reader, which limits how far decoding runs ahead of output.
                    if (++m_nIdx1 == CACHE)
                        m_nIdx1 = 0;
                    while (true)
                    {
                        int idx1 = m_nIdx1;
                        int idx2 = getIdx2();

                        if (idx1 <= idx2)
                            idx1 += CACHE;
                        if (idx1 - idx2 < 9)
                            break;
                        Sleep(1);
                    }
                    decode(byIn, m_nIdx1);
                    m_nIndex++;
                }

                if (isExit)
                    break;

                // After the inner loop ends (end of file, a seek past the end, or a stop), the
                // thread reports MSG_STOP and sleeps until an Interrupt from Play wakes it. Sleep
                // swallows the interrupt exception, so the outer loop then runs again.
                SendMsg(MSG_STOP);
                Sleep(Timeout.Infinite);
            }

            try
            {
                // Cleanup runs only after isExit, on this thread. Any exceptions during it are
                // ignored.
                if (fileStreamer != null)
                {
                    fileStreamer.Close();
                    fileStreamer = null;
                }

                destory();
            }
            catch { }
        }

        /// <summary>
        /// Swallows exceptions, so Thread.Interrupt from the UI just ends a sleep early instead of
        /// ending the thread.
        /// </summary>
        private void Sleep(int n)
        {
            try
            {
                Thread.Sleep(n);
            }
            catch { }
        }

        private void SendMsg(int msg)
        {
            // Calls WndProc directly from the player thread. The thread never touches controls
            // itself, because WndProc posts all the work to the dispatcher.
            bool bHandled = true;
            WndProc(IntPtr.Zero, msg, IntPtr.Zero, IntPtr.Zero, ref bHandled);
        }

        private void UpdateProgress(int position)
        {
            // Ignores updates while no duration is known or when the position is past the end, so
            // the slider is never set beyond the recording.
            if (durationInSec == 0 || position > durationInSec)
                return;

            UI_Slider_OggPlayer_Progress.Value = position;
        }

        /// <summary>
        /// Formats seconds as "mm:ss" with zero padding. Minutes do not wrap into hours, so 3725
        /// gives "62:05".
        /// </summary>
        private string GenerateTimeString(int sec)
        {
            string displayTimeMin = string.Empty, displayTimeSec = string.Empty;

            int displayTimeMin_Int = sec / 60;

            if (displayTimeMin_Int < 10)
            {
                displayTimeMin = "0" + displayTimeMin_Int.ToString();
            }
            else
            {
                displayTimeMin = displayTimeMin_Int.ToString();
            }

            int displayTimeSec_Int = sec % 60;

            if (displayTimeSec_Int < 10)
            {
                displayTimeSec = "0" + displayTimeSec_Int.ToString();
            }
            else
            {
                displayTimeSec = displayTimeSec_Int.ToString();
            }

            return displayTimeMin + ":" + displayTimeSec;
        }

        private int CalculateTimeFromLogLine(string logLine)
        {
            // Expects a non-empty line. Only lines starting with a digit are parsed, as "mm:ss"
            // before the first comma. Example: "02:35,..." gives 2 * 60 + 35 = 155. Any other
            // line, or a part that fails to parse, gives -1.
            string firstByte = logLine.Substring(0, 1);

            int i;
            bool isNum = int.TryParse(firstByte, out i);

            if (isNum == true)
            {
                string[] timeStringArray = logLine.Split(',');
                string timeString = timeStringArray[0];       // "22:04" format

                int minuteInt;
                bool parseSuccessed_minute = int.TryParse(timeString.Split(':')[0], out minuteInt);

                int secondInt;
                bool parseSuccessed_second = int.TryParse(timeString.Split(':')[1], out secondInt);

                if (parseSuccessed_minute == true && parseSuccessed_second == true)
                {
                    return (minuteInt * 60 + secondInt);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }

        private void AddWavDropDownItem(string waveFileName)
        {
            MenuItem newItem = new MenuItem();
            newItem.Icon = new System.Windows.Controls.Image()
            {
                Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/Wav_Icon_20x20.png", UriKind.Relative))
            };
            // The header doubles as the file name that PlayWAV uses to build the clip path.
            newItem.Header = waveFileName;
            newItem.Template = (ControlTemplate)FindResource("MenuItem_Wav");
            newItem.Focusable = false;
            newItem.Click += PlayWAV;

            wav_DropDownMenu.Items.Add(newItem);
        }

        private void OggPlayer_Play()
        {
            UI_Slider_OggPlayer_Progress.IsEnabled = true;
            // The slider is enabled here, which also unlocks seeking by clicking log lines.
            // shouldFocusOnLogView asks the next even-second update to focus the selected log
            // line.
            shouldFocusOnLogView = true;

            isStopped = false;
            isPaused = false;

            // Wakes the player thread from its infinite sleep after a stop, or from its idle wait,
            // so it starts reading at once.
            playerThread.Interrupt();

            UI_Image_PlayButtonImage.Source =
                new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Pause_64x64.png", UriKind.Relative));
        }

        private void OggPlayer_Pause()
        {
            isPaused = true;
            // The interrupt cuts short any sleep, so the thread sees isPaused on its next pass.
            playerThread.Interrupt();

            UI_Image_PlayButtonImage.Source =
                new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Play_64x64.png", UriKind.Relative));
        }

        private void OggPlayer_Resume()
        {
            shouldFocusOnLogView = true;

            isPaused = false;
            playerThread.Interrupt();

            UI_Image_PlayButtonImage.Source =
                new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Pause_64x64.png", UriKind.Relative));
        }

        private void OggPlayer_Stop()
        {
            isStopped = true;
            // Resets the read position so the next Play starts from the beginning unless a seek
            // sets moveToPosition first. While the UI is locked, the slider and the button image
            // are left unchanged.
            currentPageIndex = 0;
            moveToPosition = 0;

            if (isLocked_UI == false)
            {
                UI_Slider_OggPlayer_Progress.Value = 0;
                UI_Slider_OggPlayer_Progress.IsEnabled = false;

                UI_Image_PlayButtonImage.Source =
                    new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Play_64x64.png", UriKind.Relative));
            }
        }

        private void OggPlayer_MoveTo(int position)
        {
            isSeeking = false;
            // Clearing isSeeking releases the player thread, which picks up moveToPosition on its
            // next pass. A target at or past the duration stops playback instead.
            moveToPosition = position;

            if (moveToPosition >= durationInSec)
            {
                OggPlayer_Stop();
                return;
            }


            // When stopped or paused the thread sends no time reports, so the slider is moved here
            // directly.
            if (isStopped == true || isPaused == true)
            {
                UpdateProgress(moveToPosition);

                UI_Image_PlayButtonImage.Source =
                    new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Play_64x64.png", UriKind.Relative));
            }
            else
            {
                UI_Image_PlayButtonImage.Source =
                    new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Pause_64x64.png", UriKind.Relative));
            }
        }

        private void OggPlayer_MoveToCurrentLogPosition(string logLine)
        {
            if (CalculateTimeFromLogLine(logLine) != -1)
            {
                // Holds the player thread still until OggPlayer_MoveTo below clears the flag and
                // sets the target.
                isSeeking = true;

                // Log times are relative to the recording start. Lines at or before the start seek
                // to 0. Later lines seek 2 seconds before their time, for example start 120 and
                // "02:35" give 155 - 120 - 2 = 33.
                if (CalculateTimeFromLogLine(logLine) <= oggPlayer_RelativeStartTime)
                {
                    OggPlayer_MoveTo(0);
                }
                else
                {
                    OggPlayer_MoveTo(CalculateTimeFromLogLine(logLine) - oggPlayer_RelativeStartTime - 2);
                }
            }
        }

        private void DisableOggPlayer()
        {
            OggPlayer_Stop();

            DisableQuickLocate_1_Button();
            DisableQuickLocate_2_Button();
            DisableWavPlayButton();

            // The empty path makes the Play button handler show its "no recording" message. A
            // start time of -1 marks no relative offset.
            oggPlayer_OggFilePath = string.Empty;
            oggPlayer_RelativeStartTime = -1;

            // A placeholder range until MSG_READY sets the real maximum from the next indexed
            // file.
            UI_Slider_OggPlayer_Progress.Maximum = 99;
            UI_Slider_OggPlayer_Progress.Value = 0;
            UI_Slider_OggPlayer_Progress.IsEnabled = false;

            UI_Image_PlayButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Play_Disabled_64x64.png", UriKind.Relative));
            UI_Button_OggPlayer_Play.IsEnabled = false;

            UI_Label_OggPlayer_AbsoluteDuration.Foreground = Brushes.Gainsboro;
            UI_Label_OggPlayer_AbsoluteDuration.Content = "00:00";

            UI_Label_OggPlayer_RelativeDuration.Foreground = Brushes.Gainsboro;
            UI_Label_OggPlayer_RelativeDuration.Content = "00:00";

            UI_Label_OggPlayer_AbsoluteCurrentPosition.Foreground = Brushes.Gainsboro;
            UI_Label_OggPlayer_AbsoluteCurrentPosition.Content = "00:00";

            UI_Label_OggPlayer_RelativeCurrentPosition.Foreground = Brushes.Gainsboro;
            UI_Label_OggPlayer_RelativeCurrentPosition.Content = "00:00";
        }

        /// <summary>
        /// Only restores the enabled look and the Play button. The recording path and the start
        /// time are set elsewhere.
        /// </summary>
        private void EnableOggPlayer()
        {
            UI_Image_PlayButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_Play_64x64.png", UriKind.Relative));
            UI_Button_OggPlayer_Play.IsEnabled = true;

            UI_Label_OggPlayer_AbsoluteDuration.Foreground = Brushes.Silver;
            UI_Label_OggPlayer_RelativeDuration.Foreground = Brushes.RoyalBlue;

            UI_Label_OggPlayer_AbsoluteCurrentPosition.Foreground = Brushes.Silver;
            UI_Label_OggPlayer_RelativeCurrentPosition.Foreground = Brushes.RoyalBlue;
        }

    }
}
