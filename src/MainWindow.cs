/*
 * Handles keyboard input and startup setup for the main window, and builds the weekday-by-hour
 * call statistics. Window-level preview key handlers turn Ctrl, Shift and plain keys into calls to
 * the same handlers used by the grid's context menu and the audio player buttons, and they act
 * only while isLocked_UI is false. RegisterHotKeys adds a separate set of Ctrl gestures through
 * command bindings. finalize_16th_TimeAnalysis runs on a BackgroundWorker and keeps one record per
 * phone number from sanTuiList_Rearranged. It adds each record's counts to a TimeAnalysisItem
 * keyed by the strings from WeekDay_En_To_Ch and TimeRange_Hour_To_RangeString, lays the items out
 * as a full 16-by-7 grid, and then calls finalize_LastStep.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace AutoCallAssistant
{
    //==================================================================================================================================

    public partial class MainWindow : Window
    {
        //------------------------------------------------------------------------------------------
        // UI界面菜单和初始化
        //------------------------------------------------------------------------------------------

        private void UI_App_Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The checks run in a fixed order: Ctrl, then Shift, then plain keys. Each match calls
            // a handler with null arguments and returns. So Ctrl+Shift+1 runs the Ctrl action, and
            // a modified key with no match in its own branch, such as Ctrl+Space or Shift+Left,
            // falls through to the plain-key action.
            if (isLocked_UI == false)
            {
                // When a tab header has focus, Up and Down are marked handled here in the
                // tunnelling phase, so the tab strip never receives them and no row selection
                // happens either.
                if (e.OriginalSource is TabControl || e.OriginalSource is TabItem)
                {
                    if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                // Ctrl with the digits 1 to 4 runs the four Confirmed actions of the grid context
                // menu. Ctrl with letters matches nothing in this handler and is left to the
                // command bindings made in RegisterHotKeys.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // With no row selected the grid actions do nothing, as the context menu then
                    // does not open.
                    if (recheckDataGridSelectedIndex < 0 && e.Key >= Key.D1 && e.Key <= Key.D4)
                    {
                        return;
                    }
                    if (e.Key == Key.D1)
                    {
                        UI_DataGrid_ContextMenu_Confirmed1_Click(null, null);
                        return;
                    }
                    else if (e.Key == Key.D2)
                    {
                        UI_DataGrid_ContextMenu_Confirmed2_Click(null, null);
                        return;
                    }
                    else if (e.Key == Key.D3)
                    {
                        UI_DataGrid_ContextMenu_Confirmed3_Click(null, null);
                        return;
                    }
                    else if (e.Key == Key.D4)
                    {
                        UI_DataGrid_ContextMenu_Confirmed4_Click(null, null);
                        return;
                    }
                }

                // Shift with 1 to 3 runs the three Unconfirmed actions, Shift+C runs the
                // quick-confirm action and Shift+X runs the invalid action.
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (recheckDataGridSelectedIndex < 0 && ((e.Key >= Key.D1 && e.Key <= Key.D3) || e.Key == Key.C || e.Key == Key.X))
                    {
                        return;
                    }
                    if (e.Key == Key.D1)
                    {
                        UI_DataGrid_ContextMenu_Unconfirmed1_Click(null, null);
                        return;
                    }
                    else if (e.Key == Key.D2)
                    {
                        UI_DataGrid_ContextMenu_Unconfirmed2_Click(null, null);
                        return;
                    }
                    else if (e.Key == Key.D3)
                    {
                        UI_DataGrid_ContextMenu_Unconfirmed3_Click(null, null);
                        return;
                    }
                    else if (e.Key == Key.C)
                    {
                        UI_DataGrid_ContextMenu_QuickConfirm_Click(null, null);
                        return;
                    }
                    else if (e.Key == Key.X)
                    {
                        UI_DataGrid_ContextMenu_Invalid_Click(null, null);
                        return;
                    }
                }

                // Plain keys drive the player. Space calls the play button handler, while 1 or
                // Left and 2 or Right call the quick-locate buttons' mouse-down handlers. The
                // matching mouse-up handlers are called from UI_App_Window_PreviewKeyUp, so
                // holding the key acts like holding the button.
                if (e.Key == Key.Space)
                {
                    UI_Button_OggPlayer_Play_Click(null, null);
                    return;
                }
                else if (e.Key == Key.D1 || e.Key == Key.Left)
                {
                    UI_Button_OggPlayer_QuickLocate_1_PreviewMouseLeftButtonDown(null,null);
                    return;
                }
                else if (e.Key == Key.D2 || e.Key == Key.Right)
                {
                    UI_Button_OggPlayer_QuickLocate_2_PreviewMouseLeftButtonDown(null, null);
                    return;
                }
                else if (e.Key == Key.D3)
                {
                    // Key 3 calls the WavPlay button's mouse-down handler; the key-up handler has
                    // no matching release call for it.
                    UI_Button_OggPlayer_WavPlay_PreviewMouseLeftButtonDown(null, null);
                    return;
                }
                else if (e.Key == Key.Up)
                {
                    // Up and Down go to SelectLastRow and SelectTextRow respectively.
                    SelectLastRow();
                    return;
                }
                else if (e.Key == Key.Down)
                {
                    SelectTextRow();
                    return;
                }
            }
        }

        /// <summary>
        /// Completes the press-and-hold pairs started in UI_App_Window_PreviewKeyDown by calling
        /// the quick-locate mouse-up handlers for 1/Left and 2/Right. A release is ignored entirely
        /// while Shift or Ctrl is still down, so letting go of 1 while Ctrl is held does not reach
        /// the player.
        /// </summary>
        private void UI_App_Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (isLocked_UI == false)
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    return;
                }
                else
                {
                    if (e.Key == Key.D1 || e.Key == Key.Left)
                    {
                        UI_Button_OggPlayer_QuickLocate_1_PreviewMouseLeftButtonUp(null,null);
                        return;
                    }
                    else if (e.Key == Key.D2 || e.Key == Key.Right)
                    {
                        UI_Button_OggPlayer_QuickLocate_2_PreviewMouseLeftButtonUp(null, null);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every key handled once it reaches the log list box. The window's preview handlers
        /// run earlier in the tunnelling order, so the global shortcuts still fire, but the list
        /// box itself gets no keyboard navigation.
        /// </summary>
        private void UI_ListBox_LogView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }


        /// <summary>
        /// Rebuilds analysisList_Latest_Time from sanTuiList_Rearranged on a BackgroundWorker and
        /// hands off to finalize_LastStep when finished. The list is cleared on the calling thread
        /// before the worker starts, and is then filled and finally replaced inside DoWork.
        /// </summary>
        private void finalize_16th_TimeAnalysis()
        {
            // These two arrays fix the row and column order of the grid built at the end of
            // DoWork. Their strings must match exactly what WeekDay_En_To_Ch and
            // TimeRange_Hour_To_RangeString return, or the grid would not find the aggregated
            // slots.
            string[] weekDayStringArray = { "星期一", "星期二", "星期三", "星期四", "星期五", "星期六", "星期日" };
            string[] timeRangeStringArray = { "00:00 - 08:00", "08:00 - 09:00", "09:00 - 10:00", "10:00 - 11:00", "11:00 - 12:00", "12:00 - 13:00", "13:00 - 14:00", "14:00 - 15:00", "15:00 - 16:00", "16:00 - 17:00", "17:00 - 18:00", "18:00 - 19:00", "19:00 - 20:00", "20:00 - 21:00", "21:00 - 22:00", "22:00 - 24:00" };

            analysisList_Latest_Time.Clear();

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += (sender, e) =>
            {
                #region "时间分析"

                // Only the first record per phoneNumber, in sanTuiList_Rearranged order, is
                // counted, so a number called several times adds one call to one slot. Example: if
                // a Monday 9:xx record comes before a Tuesday 14:xx record for the same number,
                // only "星期一 09:00 - 10:00" is counted.
                foreach (SanTuiItem item in sanTuiList_Rearranged.GroupBy(x => x.phoneNumber).Select(x => x.First()).ToList())
                {
                    // The slot key is the Chinese weekday and the range string joined by one
                    // space. This first pass only asks whether a slot with that key exists; the
                    // second pass finds the same slot again to update it. Keys are unique because
                    // a slot is added only when it is absent.
                    bool yes = false;
                    foreach (TimeAnalysisItem analysisItem in analysisList_Latest_Time)
                    {
                        if (WeekDay_En_To_Ch(item.weekDay) + " " + TimeRange_Hour_To_RangeString(item.hour) == analysisItem.weekDay_And_TimeRange)
                        {
                            yes = true;
                            break;
                        }
                    }
                    if (yes)
                    {
                        foreach (TimeAnalysisItem analysisItem in analysisList_Latest_Time)
                        {
                            if (WeekDay_En_To_Ch(item.weekDay) + " " + TimeRange_Hour_To_RangeString(item.hour) == analysisItem.weekDay_And_TimeRange)
                            {
                                analysisItem.totalPlayedCount += 1;
                                if (item.didFinishListening == true) { analysisItem.finishListeningCount += 1; }
                                // A duration of -1 counts as exactly 60 seconds and goes into the
                                // 30s–1m bucket. Example: calls of 20 s, -1 and 45 s in one slot
                                // give totalPlayedTime 125, lessThan30sCount 1 and
                                // between30s_1mCount 2.
                                if (item.duration == -1) //大于60s记为-1
                                {
                                    analysisItem.totalPlayedTime = analysisItem.totalPlayedTime + 60;
                                    analysisItem.between30s_1mCount += 1;
                                }
                                else
                                {
                                    analysisItem.totalPlayedTime = analysisItem.totalPlayedTime + item.duration;
                                    // The buckets are checked in order: up to 30 s is short, 31 to
                                    // 60 s is middle, and 180 s or more is long. The first match
                                    // wins.
                                    if (item.duration <= 30)
                                    {
                                        analysisItem.lessThan30sCount += 1;
                                    }
                                    else if (item.duration > 30 && item.duration <= 60)
                                    {
                                        analysisItem.between30s_1mCount += 1;
                                    }
                                    else if (item.duration >= 180)
                                    {
                                        analysisItem.greaterThan3mCount += 1;
                                    }
                                }
                                // Any of the eight listed status strings counts as a success.
                                // Within a success, autocallDetectedSanTui marks a key
                                // confirmation; otherwise a userCheckResult of "有效三退" marks an
                                // oral confirmation. So the two sub-counts together never exceed
                                // succeededCount. The three statuses ending in ※ count as
                                // unconfirmed instead.
                                if (item.sanTuiStatus == "退党团队" || item.sanTuiStatus == "退党团" || item.sanTuiStatus == "退党队" || item.sanTuiStatus == "退党" || item.sanTuiStatus == "退团队" || item.sanTuiStatus == "退团" || item.sanTuiStatus == "退队" || item.sanTuiStatus == "同意三退")
                                {
                                    analysisItem.succeededCount += 1;
                                    if (item.autocallDetectedSanTui == true)
                                        analysisItem.succeededByKeyConfirmCount += 1;
                                    else { if (item.userCheckResult == "有效三退") analysisItem.succeededByOralConfirmCount += 1; }
                                }
                                else if (item.sanTuiStatus == "退党 ※" || item.sanTuiStatus == "退团 ※" || item.sanTuiStatus == "退队 ※")
                                {
                                    analysisItem.unconfirmedCount += 1;
                                }
                                // The hang-up source and the autocallFalseDecision check below are
                                // counted independently of the status, so one call can raise
                                // several counters.
                                if (item.hangUpInfo == "对方挂机")
                                {
                                    analysisItem.droppedByAudienceCount += 1;
                                }
                                else if (item.hangUpInfo == "AutoCall自动挂断")
                                {
                                    analysisItem.droppedByAutoCallCount += 1;
                                }
                                // autocallFalseDecision counts calls that autocallDetectedSanTui
                                // flagged but whose userCheckResult is "无效三退".
                                if (item.autocallDetectedSanTui == true && item.userCheckResult == "无效三退") { analysisItem.autocallFalseDecision += 1; }
                            }
                        }
                    }
                    else
                    {
                        //calculate stuff and add a new TimeAnalysisItem
                        string weekdayTimeRange = string.Empty;
                        // A new slot starts from this single call, so every counter is 0 or 1. The
                        // rules here mirror the update branch above exactly, and a change to one
                        // branch has to be made in the other as well.
                        string weekDay = string.Empty;
                        string timeRange = string.Empty;
                        int n_totalPlayedCount = 0;
                        int n_totalPlayedTime = 0;
                        int n_finishListenCount = 0;
                        int n_succeededCount = 0;
                        int n_unconfirmedCount = 0;
                        int n_droppedByAudienceCount = 0;
                        int n_droppedByAutoCallCount = 0;
                        int n_lessThan30sCount = 0;
                        int n_between30s_1mCount = 0;
                        int n_greaterThan3mCount = 0;
                        int n_succeededByKeyConfirmCount = 0;
                        int n_succeededByOralConfirmCount = 0;
                        int n_autocallFalseDecision = 0;
                        // The md5 input is the current local time down to the second, so slots
                        // created within the same second get the same input string. Only slots
                        // created here receive an md5; the zero-filled slots added later do not.
                        string md5 = GenerateMD5FromString(DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + DateTime.Now.ToString("HHmmss"));
                        weekDay = WeekDay_En_To_Ch(item.weekDay);
                        timeRange = TimeRange_Hour_To_RangeString(item.hour);
                        weekdayTimeRange = weekDay + " " + timeRange;
                        n_totalPlayedCount = 1;
                        if (item.didFinishListening == true) n_finishListenCount = 1;
                        if (item.duration == -1)
                        {
                            n_totalPlayedTime = 60;
                            n_between30s_1mCount = 1;
                        }
                        else
                        {
                            n_totalPlayedTime = item.duration;
                            if (item.duration <= 30)
                            {
                                n_lessThan30sCount = 1;
                            }
                            else if (item.duration > 30 && item.duration <= 60)
                            {
                                n_between30s_1mCount = 1;
                            }
                            else if (item.duration >= 180)
                            {
                                n_greaterThan3mCount = 1;
                            }

                        }
                        if (item.sanTuiStatus == "退党团队" || item.sanTuiStatus == "退党团" || item.sanTuiStatus == "退党队" || item.sanTuiStatus == "退党" || item.sanTuiStatus == "退团队" || item.sanTuiStatus == "退团" || item.sanTuiStatus == "退队" || item.sanTuiStatus == "同意三退")
                        {
                            n_succeededCount = 1;
                            if (item.autocallDetectedSanTui == true)
                                n_succeededByKeyConfirmCount = 1;
                            else { if (item.userCheckResult == "有效三退") n_succeededByOralConfirmCount = 1; }
                        }
                        else if (item.sanTuiStatus == "退党 ※" || item.sanTuiStatus == "退团 ※" || item.sanTuiStatus == "退队 ※")
                        {
                            n_unconfirmedCount = 1;
                        }
                        if (item.hangUpInfo == "对方挂机")
                        {
                            n_droppedByAudienceCount = 1;
                        }
                        else if (item.hangUpInfo == "AutoCall自动挂断")
                        {
                            n_droppedByAutoCallCount = 1;
                        }
                        if (item.autocallDetectedSanTui == true && item.userCheckResult == "无效三退") { n_autocallFalseDecision = 1; }

                        analysisList_Latest_Time.Add(new TimeAnalysisItem() { weekDay_And_TimeRange = weekdayTimeRange, weekDay = weekDay, timeRange = timeRange, totalPlayedCount = n_totalPlayedCount, totalPlayedTime = n_totalPlayedTime, succeededCount = n_succeededCount, unconfirmedCount = n_unconfirmedCount, droppedByAudienceCount = n_droppedByAudienceCount, droppedByAutoCallCount = n_droppedByAutoCallCount, finishListeningCount = n_finishListenCount, lessThan30sCount = n_lessThan30sCount, between30s_1mCount = n_between30s_1mCount, greaterThan3mCount = n_greaterThan3mCount, succeededByKeyConfirmCount = n_succeededByKeyConfirmCount, succeededByOralConfirmCount = n_succeededByOralConfirmCount, autocallFalseDecision = n_autocallFalseDecision, md5 = md5 });
                    }
                    // Progress is always reported as 97, with status text naming the record's
                    // weekday and time.
                    bgw.ReportProgress(97, "整理拨打时段数据: " + item.weekDay + " " + item.dateTimeString);
                }
                // The second phase lays out all 16 ranges by 7 weekdays, range first, giving 112
                // items: Monday to Sunday for "00:00 - 08:00", then Monday to Sunday for "08:00 -
                // 09:00", and so on. An existing slot is reused, and a missing one is added with
                // every counter at zero.
                List<TimeAnalysisItem> analysisList_Rearranged = new List<TimeAnalysisItem>();
                foreach (string timeRangeString in timeRangeStringArray)
                {
                    foreach (string weekdayString in weekDayStringArray)
                    {
                        bool yes = false;
                        // An aggregated item whose key contains "Error", from an unknown weekday
                        // name or an hour outside 0–23, matches no grid cell and is not carried
                        // into the rearranged list.
                        foreach (TimeAnalysisItem analysisItem in analysisList_Latest_Time)
                        {
                            if (analysisItem.weekDay_And_TimeRange == weekdayString + " " + timeRangeString)
                            {
                                analysisList_Rearranged.Add(analysisItem);
                                yes = true;
                                break;
                            }
                        }
                        if (yes == false)
                        {
                            //create new analysis item(as zeros)
                            TimeAnalysisItem item_new = new TimeAnalysisItem();
                            item_new.weekDay_And_TimeRange = weekdayString + " " + timeRangeString;
                            item_new.weekDay = weekdayString;
                            item_new.timeRange = timeRangeString;
                            item_new.totalPlayedCount = 0;
                            item_new.totalPlayedTime = 0;
                            item_new.succeededCount = 0;
                            item_new.unconfirmedCount = 0;
                            item_new.droppedByAudienceCount = 0;
                            item_new.droppedByAutoCallCount = 0;
                            item_new.finishListeningCount = 0;
                            item_new.greaterThan3mCount = 0;
                            item_new.between30s_1mCount = 0;
                            item_new.lessThan30sCount = 0;
                            item_new.succeededByKeyConfirmCount = 0;
                            item_new.succeededByOralConfirmCount = 0;
                            item_new.autocallFalseDecision = 0;
                            analysisList_Rearranged.Add(item_new);
                        }
                        bgw.ReportProgress(99, "创建时段分析数据阵列: " + weekdayString);
                        // Each of the 112 cells sleeps 1 ms, so this phase takes at least about
                        // 112 ms.
                        Thread.Sleep(1);
                    }

                }
                // The field is replaced with the rearranged list on the worker thread, before
                // RunWorkerCompleted runs. On normal completion, finalize_LastStep therefore sees
                // the full 112-item grid.
                analysisList_Latest_Time = analysisList_Rearranged;
                #endregion
            };

            // When the worker is started from the UI thread, BackgroundWorker raises
            // ProgressChanged on that thread, so the label and progress bar can be set directly
            // here.
            bgw.ProgressChanged += (sender, e) =>
            {
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            };

            // Continues the finalize sequence once the aggregation in DoWork has ended.
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                finalize_LastStep();
            };

            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Maps the English weekday names to the Chinese labels used as grid keys. The match is
        /// exact, so any other input, including null or a differently cased name, returns "Error".
        /// </summary>
        private string WeekDay_En_To_Ch(string stringInEnglish)
        {
            if (stringInEnglish == "Monday") { return "星期一"; }
            else if (stringInEnglish == "Tuesday") { return "星期二"; }
            else if (stringInEnglish == "Wednesday") { return "星期三"; }
            else if (stringInEnglish == "Thursday") { return "星期四"; }
            else if (stringInEnglish == "Friday") { return "星期五"; }
            else if (stringInEnglish == "Saturday") { return "星期六"; }
            else if (stringInEnglish == "Sunday") { return "星期日"; }
            else return "Error";
        }

        /// <summary>
        /// Folds hours 0–7 into one night slot and 22–23 into one late slot, and gives each hour
        /// from 8 to 21 its own slot. That yields the 16 ranges in timeRangeStringArray; hours
        /// outside 0–23 return "Error". Example: hour 7 gives "00:00 - 08:00" and hour 23 gives
        /// "22:00 - 24:00".
        /// </summary>
        private string TimeRange_Hour_To_RangeString(int hour)
        {
            switch (hour)
            {
                case 0: return "00:00 - 08:00";
                case 1: return "00:00 - 08:00";
                case 2: return "00:00 - 08:00";
                case 3: return "00:00 - 08:00";
                case 4: return "00:00 - 08:00";
                case 5: return "00:00 - 08:00";
                case 6: return "00:00 - 08:00";
                case 7: return "00:00 - 08:00";
                case 8: return "08:00 - 09:00";
                case 9: return "09:00 - 10:00";
                case 10: return "10:00 - 11:00";
                case 11: return "11:00 - 12:00";
                case 12: return "12:00 - 13:00";
                case 13: return "13:00 - 14:00";
                case 14: return "14:00 - 15:00";
                case 15: return "15:00 - 16:00";
                case 16: return "16:00 - 17:00";
                case 17: return "17:00 - 18:00";
                case 18: return "18:00 - 19:00";
                case 19: return "19:00 - 20:00";
                case 20: return "20:00 - 21:00";
                case 21: return "21:00 - 22:00";
                case 22: return "22:00 - 24:00";
                case 23: return "22:00 - 24:00";
                default: return "Error";

            }
        }

        /// <summary>
        /// Chooses the window font from the OS version. Version 5.1, and any other version with a
        /// major number of 5 or lower, gets SimSun; major version 6 and above gets Microsoft YaHei.
        /// </summary>
        private void DeterminFontFamily()
        {
            if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1)
            {
                //win xp
                this.FontFamily = new System.Windows.Media.FontFamily("SimSun");
            }
            else if (Environment.OSVersion.Version.Major > 5)
            {
                //win7 or later
                this.FontFamily = new System.Windows.Media.FontFamily("Microsoft YaHei");
            }
            else
            {
                this.FontFamily = new System.Windows.Media.FontFamily("SimSun");
            }
            // The menu and the grid's context menu are given the chosen font explicitly.
            UI_Menu.FontFamily = this.FontFamily;
            UI_DataGrid_ContextMenu.FontFamily = this.FontFamily;
        }

        /// <summary>
        /// Binds thirteen Ctrl gestures, twelve letters plus F4, to menu handlers through
        /// window-level command bindings. The bindings themselves do not check isLocked_UI. None of
        /// them collides with UI_App_Window_PreviewKeyDown, whose Ctrl branch handles only the
        /// digits 1 to 4 and whose plain-key checks match no letter.
        /// </summary>
        private void RegisterHotKeys()
        {
            RoutedCommand cmd_OpenSavedFile = new RoutedCommand();
            cmd_OpenSavedFile.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenSavedFile, Menu_OpenSavedFile_Click));

            RoutedCommand cmd_OpenResultDirectory = new RoutedCommand();
            cmd_OpenResultDirectory.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenResultDirectory, Menu_OpenResultDirectory_Click));

            RoutedCommand cmd_StartOver = new RoutedCommand();
            cmd_StartOver.InputGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_StartOver, Menu_StartOver_Click));

            RoutedCommand cmd_CloseWindow = new RoutedCommand();
            cmd_CloseWindow.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_CloseWindow, Menu_CloseApp_Click));

            RoutedCommand cmd_OpenAudioAnalysisWindow = new RoutedCommand();
            cmd_OpenAudioAnalysisWindow.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenAudioAnalysisWindow, Menu_OpenAudioAnalysisWindow_Click));

            RoutedCommand cmd_OpenAudioCompareWindow = new RoutedCommand();
            cmd_OpenAudioCompareWindow.InputGestures.Add(new KeyGesture(Key.J, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenAudioCompareWindow, Menu_OpenAudioCompareWindow_Click));

            RoutedCommand cmd_OpenFourQuadrantAnalysisWindow = new RoutedCommand();
            cmd_OpenFourQuadrantAnalysisWindow.InputGestures.Add(new KeyGesture(Key.K, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenFourQuadrantAnalysisWindow, Menu_OpenFourQuadrantAnalysisWindow_Click));

            RoutedCommand cmd_OpenTimeAnalysisWindow = new RoutedCommand();
            cmd_OpenTimeAnalysisWindow.InputGestures.Add(new KeyGesture(Key.L, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenTimeAnalysisWindow, Menu_OpenTimeAnalysisWindow_Click));

            RoutedCommand cmd_OpenShortMessageViewer = new RoutedCommand();
            cmd_OpenShortMessageViewer.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenShortMessageViewer, Menu_OpenShortMessageViewer_Click));

            RoutedCommand cmd_OpenShortMessageEditor = new RoutedCommand();
            cmd_OpenShortMessageEditor.InputGestures.Add(new KeyGesture(Key.Q, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenShortMessageEditor, Menu_OpenShortMessageEditor_Click));

            RoutedCommand cmd_OpenTaskGenerator = new RoutedCommand();
            cmd_OpenTaskGenerator.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_OpenTaskGenerator, Menu_OpenTaskGenerator_Click));

            RoutedCommand cmd_PreferenceWindow = new RoutedCommand();
            cmd_PreferenceWindow.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_PreferenceWindow, Menu_OpenPreferenceWindow_Click));

            RoutedCommand cmd_Help = new RoutedCommand();
            cmd_Help.InputGestures.Add(new KeyGesture(Key.H, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(cmd_Help, Menu_Help_Click));
        }



    }

    //==================================================================================================================================
}
