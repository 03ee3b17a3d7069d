/*
 * Edits the helper's settings, all of which live as fields on the main window. Each control
 * handler writes its new value straight into MainWindow, so there is no separate apply step and
 * closing keeps whatever was last entered. On initialization the window copies those fields into
 * the controls, which raises the same change handlers and writes the values back unchanged. It
 * then rebuilds the template preview, loads the two history lists from XML files under the Data
 * folder and fills the play-count tables. Closing asks the main window to save its configuration
 * and makes any open analysis windows regenerate their data, so a new threshold takes effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace AutoCallAssistant
{
    /// <summary>
    /// Window_Preference.xaml 的交互逻辑
    /// </summary>
    public partial class Window_Preference : System.Windows.Window
    {
        /// <summary>
        /// Every read and write of a setting goes through this cast of the application's main
        /// window, taken once when this window object is created. It assumes
        /// Application.Current.MainWindow is already a MainWindow; otherwise the cast throws
        /// InvalidCastException and this window cannot be built. Lists such as the history lists
        /// are replaced on that object, not held here.
        /// </summary>
        MainWindow appMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;

        /******************************
        *  public method of this class
        ***************************/
        public Window_Preference()
        {
            // Builds the XAML tree and attaches the handlers named in the markup; loading the
            // current values into the controls is done later, in Window_Initialized.
            InitializeComponent();
        }

        // '设置' 窗口默认过滤选项: 收听时长 <= 2秒
        private void UI_Analyze_ComboBox_MinListeningTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is stored as is. The combo items run from 0 "no filter" to 5, and index n
            // means a listening time of at most n seconds, so the "<= 2 seconds" item stores 2.
            appMainWindow.minListeningTime = UI_Analyze_ComboBox_MinListeningTime.SelectedIndex;
        }

        // '还原默认设置' 按钮: 还原 -> 拨打记录过滤 -> '收听时长 <= 2秒'
        private void UI_Button_RestoreDefaultMinListeningTime_Click(object sender, RoutedEventArgs e)
        {
            // Changing the index raises SelectionChanged, and that handler writes 2 into the main
            // window. If the index is already 2 no event fires, but the stored value is then
            // already 2.
            UI_Analyze_ComboBox_MinListeningTime.SelectedIndex = 2;
        }

        // 'finalize' 界面: '收听时长大于X秒'
        // note: 此选项决定电话是否进入 "收听时长" 统计
        //       触发此选项的电话会被整理为单独文件, 但不会出现在 '所有有效电话.txt' 中
        private void UI_Finalize_ComboBox_GreaterThanTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps the selected index k to a threshold of k × 60 seconds, so index 3 ("3 minutes")
            // gives 180 and index 15 gives 900. The index itself is kept too, so
            // LoadMainWindowConfiguration can restore the combo next time. An index outside 0..15,
            // including -1 when nothing is selected, matches no case and leaves both stored values
            // unchanged.
            switch (UI_Finalize_ComboBox_GreaterThanTime.SelectedIndex)
            {
                case 0:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 0;
                    // Index 0 is the "don't finalize" item, and it is stored as -1 rather than 0
                    // seconds.
                    appMainWindow.greaterThan_ThresholdTime = -1;
                    break;
                case 1:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 1;
                    appMainWindow.greaterThan_ThresholdTime = 60;
                    break;
                case 2:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 2;
                    appMainWindow.greaterThan_ThresholdTime = 120;
                    break;
                case 3:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 3;
                    appMainWindow.greaterThan_ThresholdTime = 180;
                    break;
                case 4:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 4;
                    appMainWindow.greaterThan_ThresholdTime = 240;
                    break;
                case 5:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 5;
                    appMainWindow.greaterThan_ThresholdTime = 300;
                    break;
                case 6:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 6;
                    appMainWindow.greaterThan_ThresholdTime = 360;
                    break;
                case 7:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 7;
                    appMainWindow.greaterThan_ThresholdTime = 420;
                    break;
                case 8:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 8;
                    appMainWindow.greaterThan_ThresholdTime = 480;
                    break;
                case 9:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 9;
                    appMainWindow.greaterThan_ThresholdTime = 540;
                    break;
                case 10:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 10;
                    appMainWindow.greaterThan_ThresholdTime = 600;
                    break;
                case 11:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 11;
                    appMainWindow.greaterThan_ThresholdTime = 660;
                    break;
                case 12:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 12;
                    appMainWindow.greaterThan_ThresholdTime = 720;
                    break;
                case 13:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 13;
                    appMainWindow.greaterThan_ThresholdTime = 780;
                    break;
                case 14:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 14;
                    appMainWindow.greaterThan_ThresholdTime = 840;
                    break;
                case 15:
                    appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex = 15;
                    appMainWindow.greaterThan_ThresholdTime = 900;
                    break;
            }
        }

        // 'finalize' 界面: '收听时长小于X秒'
        // note: 此选项决定电话是否进入 "收听时长" 统计
        //       触发此选项的电话会被整理为单独文件, 但不会出现在 '所有有效电话.txt' 中
        private void UI_Finalize_ComboBox_LessThanTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same mapping as the greater-than combo, written to the separate less-than fields.
            // Index k gives k × 60 seconds (index 2 gives 120), index 0 gives -1, and an unmatched
            // index changes nothing.
            switch (UI_Finalize_ComboBox_LessThanTime.SelectedIndex)
            {
                case 0:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 0;
                    // -1 marks the "don't finalize" item for the less-than bound.
                    appMainWindow.lessThan_ThresholdTime = -1;
                    break;
                case 1:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 1;
                    appMainWindow.lessThan_ThresholdTime = 60;
                    break;
                case 2:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 2;
                    appMainWindow.lessThan_ThresholdTime = 120;
                    break;
                case 3:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 3;
                    appMainWindow.lessThan_ThresholdTime = 180;
                    break;
                case 4:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 4;
                    appMainWindow.lessThan_ThresholdTime = 240;
                    break;
                case 5:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 5;
                    appMainWindow.lessThan_ThresholdTime = 300;
                    break;
                case 6:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 6;
                    appMainWindow.lessThan_ThresholdTime = 360;
                    break;
                case 7:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 7;
                    appMainWindow.lessThan_ThresholdTime = 420;
                    break;
                case 8:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 8;
                    appMainWindow.lessThan_ThresholdTime = 480;
                    break;
                case 9:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 9;
                    appMainWindow.lessThan_ThresholdTime = 540;
                    break;
                case 10:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 10;
                    appMainWindow.lessThan_ThresholdTime = 600;
                    break;
                case 11:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 11;
                    appMainWindow.lessThan_ThresholdTime = 660;
                    break;
                case 12:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 12;
                    appMainWindow.lessThan_ThresholdTime = 720;
                    break;
                case 13:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 13;
                    appMainWindow.lessThan_ThresholdTime = 780;
                    break;
                case 14:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 14;
                    appMainWindow.lessThan_ThresholdTime = 840;
                    break;
                case 15:
                    appMainWindow.listeningTimeLessThan_ComboSelectedIndex = 15;
                    appMainWindow.lessThan_ThresholdTime = 900;
                    break;
            }
        }

        // 电话拨通最大等待时间: 仅允许输入数字 (不能为空)
        private void UI_TextBox_MaxDialWaitingTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box is skipped so the user can clear it and type a new number. While the
            // box is empty, the stored wait time keeps its previous value.
            if (UI_TextBox_MaxDialWaitingTime.Text != string.Empty)
            {
                int maxWatingTime;
                // TryParse accepts surrounding whitespace and a leading sign, so "-5" passes and
                // is stored. Text like "4a", or a number beyond the Int32 range such as
                // "99999999999", fails and leads to the message box.
                bool isNum = int.TryParse(UI_TextBox_MaxDialWaitingTime.Text, out maxWatingTime);
                if (!isNum)
                {
                    MessageBoxManager.OK = "OK";
                    MessageBoxManager.Register();
                    // MessageBoxManager is given its OK caption and registered right before the
                    // box is shown, then unregistered once the box returns OK. The backup-option
                    // handler uses the same pairing.
                    MessageBoxResult mr = System.Windows.MessageBox.Show("输入无效: \n\n请输入数字（非字母）!",
                                                                          "信息提示",
                                                                          MessageBoxButton.OK,
                                                                          MessageBoxImage.Exclamation);
                    if (mr == MessageBoxResult.OK)
                    {
                        MessageBoxManager.Unregister();
                        // Writing back the last accepted value raises TextChanged again. That
                        // nested call parses the value and stores the same number, so the rejected
                        // text never reaches the main window.
                        UI_TextBox_MaxDialWaitingTime.Text = appMainWindow.maxDialWaitingTime.ToString();
                    }
                }
                else
                    appMainWindow.maxDialWaitingTime= Convert.ToInt32(UI_TextBox_MaxDialWaitingTime.Text);
            }
        }

        // '还原默认' 按钮: 还原最长等待时间的设置
        private void UI_Button_RestoreDefaultMaxDialWaitingTime_Click(object sender, RoutedEventArgs e)
        {
            // Setting the text raises TextChanged, which parses "45" and stores it. The explicit
            // assignment below covers the case where the box already showed "45" and no event
            // fires. This default matches the one in the tooltip set in Window_Initialized.
            UI_TextBox_MaxDialWaitingTime.Text = "45";
            appMainWindow.maxDialWaitingTime = 45;
        }

        // '整理无人接听的电话'
        private void UI_Finalize_CheckBox_ShouldFinalizeUnpickedUpPhoneNumbers_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?. By the time Click reaches this handler, a two-state CheckBox has
            // already toggled, so the cast reads the new state.
            if ((bool)UI_Finalize_CheckBox_ShouldFinalizeUnpickedUpPhoneNumbers.IsChecked)
            {
                appMainWindow.shouldFinalizeUnpickedUpPhoneNumbers = true;

                // 启用 '无人接听自动保存为拨打任务' ->
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.IsEnabled = true;
                // The dependent "save as task" box can be used only while unanswered numbers are
                // being finalized. Enabling it restores the dark grey text colour (0x32, 0x32,
                // 0x32).
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.Foreground = new SolidColorBrush(Color.FromRgb(0x32, 0x32, 0x32));
            }
            else
            {
                appMainWindow.shouldFinalizeUnpickedUpPhoneNumbers = false;

                // 且灰显 '无人接听自动保存为拨打任务'
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.IsEnabled = false;
                // Disabling greys the box with Gainsboro but leaves its IsChecked and
                // shouldSaveUnpickedUpFileAsTask untouched, so the earlier choice comes back when
                // the parent box is ticked again. LoadMainWindowConfiguration repeats this
                // enable/grey rule, and the two places must stay in step.
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.Foreground = Brushes.Gainsboro;
            }
        }

        // '无人接听自动保存为拨打任务'
        private void UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the box's state into the main window. The box can only be clicked while it
            // is enabled, that is, while the unanswered-number box is ticked.
            if ((bool)UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.IsChecked)
                appMainWindow.shouldSaveUnpickedUpFileAsTask = true;
            else
                appMainWindow.shouldSaveUnpickedUpFileAsTask = false;
        }

        // '单独整理复查电话列表'
        private void UI_Finalize_CheckBox_ShouldFinalizeAllMarkedSanTuiItems_Click(object sender, RoutedEventArgs e)
        {
            // Copies the tick state into the main window flag. Per its tooltip, marked review
            // items then go into their own file and are left out of the listening-time lists.
            if ((bool)UI_Finalize_CheckBox_ShouldFinalizeAllMarkedSanTuiItems.IsChecked)
                appMainWindow.shouldFinalizeAllMarkedSanTuiItems = true;
            else
                appMainWindow.shouldFinalizeAllMarkedSanTuiItems = false;
        }

        // '整理所有有效电话至txt文件'
        private void UI_Finalize_CheckBox_ShouldFinalizeAllValidPhoneNumbers_Click(object sender, RoutedEventArgs e)
        {
            // Writes the flag behind the "all valid phone numbers" text file; nothing else in this
            // window depends on it.
            if ((bool)UI_Finalize_CheckBox_ShouldFinalizeAllValidPhoneNumbers.IsChecked)
                appMainWindow.shouldFinalizeAllValidPhoneNumbers = true;
            else
                appMainWindow.shouldFinalizeAllValidPhoneNumbers = false;
        }

        // 'finalize' 界面: '整理所有三退电话至txt文件'
        private void UI_Finalize_CheckBox_ShouldFinalizeAllSanTuiPhoneNumbers_Click(object sender, RoutedEventArgs e)
        {
            // Writes the flag behind the "all SanTui phone numbers" text file. Like the other
            // flags here, it is saved by the SaveConfiguration call in Window_Closed.
            if ((bool)UI_Finalize_CheckBox_ShouldFinalizeAllSanTuiPhoneNumbers.IsChecked)
                appMainWindow.shouldFinalizeAllSanTuiPhoneNumbers = true;
            else
                appMainWindow.shouldFinalizeAllSanTuiPhoneNumbers = false;
        }

        /***************************
        *  private event response
        ***************************/
        // 拨打基数的参考门限 (Audio文件)
        private void UI_Slider_Threshold_Audio_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider snaps to whole ticks 0..4 (IsSnapToTickEnabled in the markup), so the
            // cast to int is exact. Each tick maps to a play-count threshold: 0→0, 1→200, 2→500,
            // 3→1000, 4→2000. For example, dragging to tick 3 stores 1000 and the label shows
            // 1000.
            switch ((int)UI_Slider_Threshold_Audio.Value)
            {
                case 0:
                    appMainWindow.sampleRadix_Audio = 0;
                    break;
                case 1:
                    appMainWindow.sampleRadix_Audio = 200;
                    break;
                case 2:
                    appMainWindow.sampleRadix_Audio = 500;
                    break;
                case 3:
                    appMainWindow.sampleRadix_Audio = 1000;
                    break;
                case 4:
                    appMainWindow.sampleRadix_Audio = 2000;
                    break;
            }

            // The label shows the stored threshold, not the tick index. It does not recount the
            // tables, whose rows are fixed at 0/200/500/1000/2000 and are filled once by
            // CalculateAudioNumbers.
            UI_Label_Threshold_Audio.Content = appMainWindow.sampleRadix_Audio;
        }

        // 变化门限, 刷新结果
        private void UI_Slider_Threshold_S0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same tick-to-threshold mapping as the audio slider, stored separately for the s0
            // statistics; for example, tick 2 stores 500.
            switch ((int)UI_Slider_Threshold_S0.Value)
            {
                case 0:
                    appMainWindow.sampleRadix_S0 = 0;
                    break;
                case 1:
                    appMainWindow.sampleRadix_S0 = 200;
                    break;
                case 2:
                    appMainWindow.sampleRadix_S0 = 500;
                    break;
                case 3:
                    appMainWindow.sampleRadix_S0 = 1000;
                    break;
                case 4:
                    appMainWindow.sampleRadix_S0 = 2000;
                    break;
            }

            // The new threshold is only held on the main window. Open analysis windows pick it up
            // when this window closes and tells them to reload.
            UI_Label_Threshold_S0.Content = appMainWindow.sampleRadix_S0;
        }

        /// <summary>
        /// Fills the audio and s0 count tables for the latest, history and imported lists. Each row
        /// counts items whose totalPlayedCount is at least the row's bound, inclusive, and the
        /// first row shows the list's whole Count. For example, played counts 150, 600 and 2500
        /// give 3, 2, 2, 1, 1 for rows 0, 200, 500, 1000, 2000. The counts do not depend on the
        /// slider positions. This must run after InitialLoad so the history columns reflect the
        /// files on disk.
        /// </summary>
        private void CalculateAudioNumbers()
        {
            // The latest counts come straight from the main window's current list, which this
            // window never loads or changes.
            if (appMainWindow.analysisList_Latest_Audio.Count != 0)
            {
                UI_Label_Audio_Latest_NumFor_0.Content = appMainWindow.analysisList_Latest_Audio.Count.ToString();
                UI_Label_Audio_Latest_NumFor_200.Content = appMainWindow.analysisList_Latest_Audio
                                                                        .Where(item => item.totalPlayedCount >= 200)
                                                                        .Count().ToString();
                UI_Label_Audio_Latest_NumFor_500.Content = appMainWindow.analysisList_Latest_Audio
                                                                        .Where(item => item.totalPlayedCount >= 500)
                                                                        .Count().ToString();
                UI_Label_Audio_Latest_NumFor_1000.Content = appMainWindow.analysisList_Latest_Audio
                                                                        .Where(item => item.totalPlayedCount >= 1000)
                                                                        .Count().ToString();
                UI_Label_Audio_Latest_NumFor_2000.Content = appMainWindow.analysisList_Latest_Audio
                                                                        .Where(item => item.totalPlayedCount >= 2000)
                                                                        .Count().ToString();
            }
            else
            {
                // Dashes mark an empty list, which sets it apart from a non-empty list whose items
                // all fall below 200 and so shows 0 in the higher rows.
                UI_Label_Audio_Latest_NumFor_0.Content = "-";
                UI_Label_Audio_Latest_NumFor_200.Content = "-";
                UI_Label_Audio_Latest_NumFor_500.Content = "-";
                UI_Label_Audio_Latest_NumFor_1000.Content = "-";
                UI_Label_Audio_Latest_NumFor_2000.Content = "-";
            }


            // This is the history list as replaced by InitialLoad when its XML file exists;
            // otherwise it is whatever the main window already held.
            if (appMainWindow.analysisList_History_Audio.Count != 0)
            {
                UI_Label_Audio_History_NumFor_0.Content =appMainWindow.analysisList_History_Audio.Count.ToString();
                UI_Label_Audio_History_NumFor_200.Content = appMainWindow.analysisList_History_Audio
                                                                        .Where(item => item.totalPlayedCount >= 200)
                                                                        .Count().ToString();
                UI_Label_Audio_History_NumFor_500.Content = appMainWindow.analysisList_History_Audio
                                                                        .Where(item => item.totalPlayedCount >= 500)
                                                                        .Count().ToString();
                UI_Label_Audio_History_NumFor_1000.Content = appMainWindow.analysisList_History_Audio
                                                                        .Where(item => item.totalPlayedCount >= 1000)
                                                                        .Count().ToString();
                UI_Label_Audio_History_NumFor_2000.Content = appMainWindow.analysisList_History_Audio
                                                                        .Where(item => item.totalPlayedCount >= 2000)
                                                                        .Count().ToString();
            }
            else
            {
                UI_Label_Audio_History_NumFor_0.Content = "-";
                UI_Label_Audio_History_NumFor_200.Content = "-";
                UI_Label_Audio_History_NumFor_500.Content = "-";
                UI_Label_Audio_History_NumFor_1000.Content = "-";
                UI_Label_Audio_History_NumFor_2000.Content = "-";
            }


            // The imported list is read as the main window holds it.
            if (appMainWindow.analysisList_Imported_Audio.Count != 0)
            {
                UI_Label_Audio_Imported_NumFor_0.Content = appMainWindow.analysisList_Imported_Audio.Count.ToString();
                UI_Label_Audio_Imported_NumFor_200.Content = appMainWindow.analysisList_Imported_Audio
                                                                        .Where(item => item.totalPlayedCount >= 200)
                                                                        .Count().ToString();
                UI_Label_Audio_Imported_NumFor_500.Content = appMainWindow.analysisList_Imported_Audio
                                                                        .Where(item => item.totalPlayedCount >= 500)
                                                                        .Count().ToString();
                UI_Label_Audio_Imported_NumFor_1000.Content = appMainWindow.analysisList_Imported_Audio
                                                                        .Where(item => item.totalPlayedCount >= 1000)
                                                                        .Count().ToString();
                UI_Label_Audio_Imported_NumFor_2000.Content = appMainWindow.analysisList_Imported_Audio
                                                                        .Where(item => item.totalPlayedCount >= 2000)
                                                                        .Count().ToString();
            }
            else
            {
                UI_Label_Audio_Imported_NumFor_0.Content = "-";
                UI_Label_Audio_Imported_NumFor_200.Content = "-";
                UI_Label_Audio_Imported_NumFor_500.Content = "-";
                UI_Label_Audio_Imported_NumFor_1000.Content = "-";
                UI_Label_Audio_Imported_NumFor_2000.Content = "-";
            }


            // The s0 block repeats the audio logic on the three s0 lists. A change to the row
            // bounds must be made in both blocks and in the markup's row labels.
            if (appMainWindow.analysisList_Latest_S0.Count != 0)
            {
                UI_Label_S0_Latest_NumFor_0.Content = appMainWindow.analysisList_Latest_S0.Count.ToString();
                UI_Label_S0_Latest_NumFor_200.Content = appMainWindow.analysisList_Latest_S0
                                                                        .Where(item => item.totalPlayedCount >= 200)
                                                                        .Count().ToString();
                UI_Label_S0_Latest_NumFor_500.Content = appMainWindow.analysisList_Latest_S0
                                                                        .Where(item => item.totalPlayedCount >= 500)
                                                                        .Count().ToString();
                UI_Label_S0_Latest_NumFor_1000.Content = appMainWindow.analysisList_Latest_S0
                                                                        .Where(item => item.totalPlayedCount >= 1000)
                                                                        .Count().ToString();
                UI_Label_S0_Latest_NumFor_2000.Content = appMainWindow.analysisList_Latest_S0
                                                                        .Where(item => item.totalPlayedCount >= 2000)
                                                                        .Count().ToString();
            }
            else
            {
                UI_Label_S0_Latest_NumFor_0.Content = "-";
                UI_Label_S0_Latest_NumFor_200.Content = "-";
                UI_Label_S0_Latest_NumFor_500.Content = "-";
                UI_Label_S0_Latest_NumFor_1000.Content = "-";
                UI_Label_S0_Latest_NumFor_2000.Content = "-";
            }


            // This is the s0 history list that InitialLoad reads from Analysis_S0_History.xml.
            if (appMainWindow.analysisList_History_S0.Count != 0)
            {
                UI_Label_S0_History_NumFor_0.Content = appMainWindow.analysisList_History_S0.Count.ToString();
                UI_Label_S0_History_NumFor_200.Content = appMainWindow.analysisList_History_S0
                                                                        .Where(item => item.totalPlayedCount >= 200)
                                                                        .Count().ToString();
                UI_Label_S0_History_NumFor_500.Content = appMainWindow.analysisList_History_S0
                                                                        .Where(item => item.totalPlayedCount >= 500)
                                                                        .Count().ToString();
                UI_Label_S0_History_NumFor_1000.Content = appMainWindow.analysisList_History_S0
                                                                        .Where(item => item.totalPlayedCount >= 1000)
                                                                        .Count().ToString();
                UI_Label_S0_History_NumFor_2000.Content = appMainWindow.analysisList_History_S0
                                                                        .Where(item => item.totalPlayedCount >= 2000)
                                                                        .Count().ToString();
            }
            else
            {
                UI_Label_S0_History_NumFor_0.Content = "-";
                UI_Label_S0_History_NumFor_200.Content = "-";
                UI_Label_S0_History_NumFor_500.Content = "-";
                UI_Label_S0_History_NumFor_1000.Content = "-";
                UI_Label_S0_History_NumFor_2000.Content = "-";
            }


            if (appMainWindow.analysisList_Imported_S0.Count != 0)
            {
                UI_Label_S0_Imported_NumFor_0.Content = appMainWindow.analysisList_Imported_S0.Count.ToString();
                UI_Label_S0_Imported_NumFor_200.Content = appMainWindow.analysisList_Imported_S0
                                                                        .Where(item => item.totalPlayedCount >= 200)
                                                                        .Count().ToString();
                UI_Label_S0_Imported_NumFor_500.Content = appMainWindow.analysisList_Imported_S0
                                                                        .Where(item => item.totalPlayedCount >= 500)
                                                                        .Count().ToString();
                UI_Label_S0_Imported_NumFor_1000.Content = appMainWindow.analysisList_Imported_S0
                                                                        .Where(item => item.totalPlayedCount >= 1000)
                                                                        .Count().ToString();
                UI_Label_S0_Imported_NumFor_2000.Content = appMainWindow.analysisList_Imported_S0
                                                                        .Where(item => item.totalPlayedCount >= 2000)
                                                                        .Count().ToString();
            }
            else
            {
                UI_Label_S0_Imported_NumFor_0.Content = "-";
                UI_Label_S0_Imported_NumFor_200.Content = "-";
                UI_Label_S0_Imported_NumFor_500.Content = "-";
                UI_Label_S0_Imported_NumFor_1000.Content = "-";
                UI_Label_S0_Imported_NumFor_2000.Content = "-";
            }
        }

        // '选择AutoCall目录' 按钮: 修改 ‘导入目录’
        private void UI_General_Button_ModifyAnalyzeDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Runs the main window's own handler with this window's sender and args, then copies
            // its label. The main window's label is the source of the displayed path, so if its
            // handler changes nothing, the same text is copied back.
            appMainWindow.UI_Button_ModifyAnalyzeDirectory_Click(sender, e);
            UI_General_Label_AnalyzeLocation.Content = appMainWindow.UI_Label_AnalyzeLocation.Content;
        }

        // '还原默认导入目录' 按钮: 还原 ‘导入目录’
        private void UI_General_Button_RestoreDefaultAnalyzeDirectory_Click(object sender, RoutedEventArgs e)
        {
            // The main window handler performs the restore; this label only mirrors the result.
            appMainWindow.UI_Button_RestoreDefaultAnalyzeDirectory_Click(sender, e);
            UI_General_Label_AnalyzeLocation.Content = appMainWindow.UI_Label_AnalyzeLocation.Content;
        }

        // '选择保存目录' 按钮: 修改 ‘保存目录’
        private void UI_General_Button_ModifySaveDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Same delegation for the save folder: the main window picks the folder and this label
            // copies its label.
            appMainWindow.UI_Button_ModifySaveDirectory_Click(sender, e);
            UI_General_Label_SaveLocation.Content = appMainWindow.UI_Label_SaveLocation.Content;
        }

        // '还原默认保存目录' 按钮: 还原 ‘保存目录’
        private void UI_General_Button_RestoreSaveAnalyzeDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to the main window's restore-default-save handler, then mirrors its save
            // label.
            appMainWindow.UI_Button_RestoreDefaultSaveDirectory_Click(sender, e);
            UI_General_Label_SaveLocation.Content = appMainWindow.UI_Label_SaveLocation.Content;
        }

        // 'AA复制日志/录音文件的同时备份日志/录音' 设置
        private void UI_General_CheckBox_ChangeBackupOption_Click(object sender, RoutedEventArgs e)
        {
            // The box cannot really be changed. Click runs after the tick has toggled, so once the
            // message is dismissed the box is set back to checked. Nothing is written to the main
            // window here.
            MessageBoxManager.OK = "OK";
            MessageBoxManager.Register();
            MessageBoxResult mr = System.Windows.MessageBox.Show("您无法改动此选项！\n\n为避免重要信息丢失，AutoCall助手" +
                                                                  "将强制备份日志与录音。",
                                                                  "信息提示",
                                                                  MessageBoxButton.OK,
                                                                  MessageBoxImage.Asterisk);
            if (mr == MessageBoxResult.OK)
            {
                MessageBoxManager.Unregister();
                // The reset happens once the message box returns OK. LoadMainWindowConfiguration
                // also always ticks this box, whatever the main window holds.
                UI_General_CheckBox_ShouldBackupBeforeAnalyze.IsChecked = true;
            }
        }

        // 'AA导入后删除内存卡文件' 设置
        private void UI_General_CheckBox_ChangeDeleteOption_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so comparing with true treats null as false.
            if (UI_General_CheckBox_ShouldDeleteAfterBackup.IsChecked == true)
                appMainWindow.shouldDeleteAfterBackup = true;
            else
                appMainWindow.shouldDeleteAfterBackup = false;
        }

        // 刷新'三退话术预览'框
        private void RefreshSanTuiTemplatePreview()
        {
            // Rebuilds the whole preview on every call, starting from a fresh "\n" rather than
            // appending to the old text. It reads only the input text boxes, not the main window
            // fields, so the result is consistent mid-load when only some boxes have been filled.
            UI_SanTuiTemplate_Preview.Text = "\n";
            // The header lists seven placeholder names, one for each sample line below.
            UI_SanTuiTemplate_Preview.Text += "姓名:【化名1】【化名2】【化名3】【化名4】【化名5】【化名6】【化名7】(以上均为化名)\n";
            UI_SanTuiTemplate_Preview.Text += "\n标题：" + UI_SanTuiTemplate_Title.Text + "\n\n";
            // The count of 7 is fixed text that matches the seven sample lines; it is not counted
            // from them.
            UI_SanTuiTemplate_Preview.Text += "人数：7\n\n";
            UI_SanTuiTemplate_Preview.Text += "内容：\n";
            UI_SanTuiTemplate_Preview.Text += UI_SanTuiTemplate_Preface.Text + "\n\n";
            // Each sample line is the placeholder, a space, Prefix, the chosen confirm items
            // joined with "、", then Suffix. The lines show the combinations 1+2+3, 1+2, 1+3, 2+3,
            // 2 alone, 3 alone and Confirm4 alone. For example, Prefix "P", Confirm1 "a", Confirm2
            // "b" and Suffix "S" make the second line "【化名2】 Pa、bS".
            UI_SanTuiTemplate_Preview.Text += "【化名1】 " + UI_SanTuiTemplate_Prefix.Text
                                                                    + UI_SanTuiTemplate_Confirm1.Text + "、" 
                                                                    + UI_SanTuiTemplate_Confirm2.Text + "、" 
                                                                    + UI_SanTuiTemplate_Confirm3.Text
                                                                    + UI_SanTuiTemplate_Suffix.Text + "\n";
            UI_SanTuiTemplate_Preview.Text += "【化名2】 " + UI_SanTuiTemplate_Prefix.Text
                                                                    + UI_SanTuiTemplate_Confirm1.Text + "、" 
                                                                    + UI_SanTuiTemplate_Confirm2.Text
                                                                    + UI_SanTuiTemplate_Suffix.Text + "\n";
            UI_SanTuiTemplate_Preview.Text += "【化名3】 " + UI_SanTuiTemplate_Prefix.Text 
                                                                    + UI_SanTuiTemplate_Confirm1.Text + "、" 
                                                                    + UI_SanTuiTemplate_Confirm3.Text
                                                                    + UI_SanTuiTemplate_Suffix.Text + "\n";
            UI_SanTuiTemplate_Preview.Text += "【化名4】 " + UI_SanTuiTemplate_Prefix.Text 
                                                                    + UI_SanTuiTemplate_Confirm2.Text + "、" 
                                                                    + UI_SanTuiTemplate_Confirm3.Text
                                                                    + UI_SanTuiTemplate_Suffix.Text + "\n";
            UI_SanTuiTemplate_Preview.Text += "【化名5】 " + UI_SanTuiTemplate_Prefix.Text 
                                                                    + UI_SanTuiTemplate_Confirm2.Text 
                                                                    + UI_SanTuiTemplate_Suffix.Text + "\n";
            UI_SanTuiTemplate_Preview.Text += "【化名6】 " + UI_SanTuiTemplate_Prefix.Text 
                                                                    + UI_SanTuiTemplate_Confirm3.Text 
                                                                    + UI_SanTuiTemplate_Suffix.Text + "\n";
            // Confirm4 appears only on this last sample line, on its own, and a blank line follows
            // before the Note.
            UI_SanTuiTemplate_Preview.Text += "【化名7】 " + UI_SanTuiTemplate_Prefix.Text 
                                                                    + UI_SanTuiTemplate_Confirm4.Text 
                                                                    + UI_SanTuiTemplate_Suffix.Text + "\n\n";
            // The Note text closes the preview with no trailing newline.
            UI_SanTuiTemplate_Preview.Text += UI_SanTuiTemplate_Note.Text;
        }

        // 以下为三退话术输入每个字符后的响应函数以及刷新预览函数
        private void UI_SanTuiTemplate_Title_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each template handler stores its box's text on the main window and redraws the whole
            // preview. It fires on every keystroke and also when LoadMainWindowConfiguration fills
            // the box.
            appMainWindow.sanTuiTemplate_Title = UI_SanTuiTemplate_Title.Text;
            RefreshSanTuiTemplatePreview();
        }
        private void UI_SanTuiTemplate_Confirm1_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Confirm1 = UI_SanTuiTemplate_Confirm1.Text;
            RefreshSanTuiTemplatePreview();
        }
        private void UI_SanTuiTemplate_Confirm2_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Confirm2 = UI_SanTuiTemplate_Confirm2.Text;
            RefreshSanTuiTemplatePreview();
        }
        private void UI_SanTuiTemplate_Confirm3_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Confirm3 = UI_SanTuiTemplate_Confirm3.Text;
            RefreshSanTuiTemplatePreview();
        }
        /// <summary>
        /// Confirm4 is used only in the seventh sample line of the preview, so edits here change
        /// just that line.
        /// </summary>
        private void UI_SanTuiTemplate_Confirm4_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Confirm4 = UI_SanTuiTemplate_Confirm4.Text;
            RefreshSanTuiTemplatePreview();
        }

        /// <summary>
        /// Prefix and Suffix wrap every sample line, so a change here alters all seven.
        /// </summary>
        private void UI_SanTuiTemplate_Prefix_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Prefix = UI_SanTuiTemplate_Prefix.Text;
            RefreshSanTuiTemplatePreview();
        }
        private void UI_SanTuiTemplate_Suffix_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Suffix = UI_SanTuiTemplate_Suffix.Text;
            RefreshSanTuiTemplatePreview();
        }
        /// <summary>
        /// The preface appears once, after the "内容：" heading and before the sample lines.
        /// </summary>
        private void UI_SanTuiTemplate_Preface_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Preface = UI_SanTuiTemplate_Preface.Text;
            RefreshSanTuiTemplatePreview();
        }
        private void UI_SanTuiTemplate_Note_TextChanged(object sender, TextChangedEventArgs e)
        {
            appMainWindow.sanTuiTemplate_Note = UI_SanTuiTemplate_Note.Text;
            RefreshSanTuiTemplatePreview();
        }

        // 首次加载数据
        private void InitialLoad()
        {
            // populate history audio list
            if (File.Exists(appMainWindow.appStartupPath + @"\Data\Analysis_Audio_History.xml"))
            using (StreamReader sr = new StreamReader(appMainWindow.appStartupPath + @"\Data\Analysis_Audio_History.xml", 
                Encoding.GetEncoding("utf-8"), true, 512))
            {
                // The if without braces guards the whole using block, so the file is opened only
                // when it exists; when it is missing, the main window's list keeps its current
                // contents. The reader uses UTF-8 with byte-order-mark detection and a 512-byte
                // buffer. A malformed file makes Deserialize throw, and nothing in this method
                // catches it.
                XmlSerializer xs = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                // Replaces the list reference on the main window rather than filling the existing
                // list; CalculateAudioNumbers then reads the new list.
                appMainWindow.analysisList_History_Audio = (List<AudioAnalysisItem>)xs.Deserialize(sr);
            }

            // populate history s0 list
            if (File.Exists(appMainWindow.appStartupPath + @"\Data\Analysis_S0_History.xml"))
            using (StreamReader sr = new StreamReader(appMainWindow.appStartupPath + @"\Data\Analysis_S0_History.xml", 
                Encoding.GetEncoding("utf-8"), true, 512))
            {
                // Same load for the s0 history file. The two files are checked independently, so
                // either can be present without the other.
                XmlSerializer xs = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                appMainWindow.analysisList_History_S0 = (List<AudioAnalysisItem>)xs.Deserialize(sr);
            }
        }

        /******************************
        *  event handling method list
        *******************************/
        // 当本窗体被初始化时加载此函数
        private void Window_Initialized(object sender, EventArgs e)
        {
            // 设置全局字体
            this.FontFamily = appMainWindow.FontFamily;

            // 设置tooltip
            UI_Image_ToolTip_MinListeningTime.ToolTip = "过滤掉收听时长极短的拨打记录。\n" +
                                                        "过滤掉的电话会被整理到 \"◆ 无人接听+过滤（n人）.txt\" 文件中。\n" + 
                                                        "（过滤掉的拨打记录不会在复查三退列表中出现，也不会参与图形统计分析）\n\n" +
                                                        "AutoCall拨打记录中，偶尔会出现一些收听时长极短的拨打记录" +
                                                        "（比如收听时长为1秒）。这类拨打记录很有可能是无效的。\n" +
                                                        "根据人的接听习惯，通常不会接起后立即挂断。产生这类拨打" +
                                                        "记录有多种原因（比如余额不足，耳机不兼容或损坏，或者" +
                                                        "系统初始化导致的异常等）。\n" +
                                                        "显然这类拨打记录会影响统计的准确性，建议过滤掉。";
            // The "<= 2 seconds" default named here matches index 2, which the restore button
            // sets.
            UI_Button_RestoreDefaultMinListeningTime.ToolTip = "还原默认过滤选项（收听时长 <= 2秒）";
            UI_Image_ToolTip_MaxDialWaitingTime.ToolTip = "默认为 \"45\" 秒\n\n" +
                                                          "45秒是与手机AutoCall软件默认配置相同的设置。\n" +
                                                          "代表电话拨通后，最长的等待时间。即45秒到时后，如果还没有人接听，将挂断当前电话，拨打下一个电话。\n\n" +
                                                          "注意:\n" +
                                                          "此选项直接影响\"无人接听\"的整理结果。\n" +
                                                          "如果 \"◆ 无人接听+过滤（n人）.txt\" 的整理结果为空，那很有可能是AutoCall的设置与AutoCall助手不一致导致的。\n" +
                                                          "这种情况请查看手机AutoCall:\n\n" +
                                                          "设置 -> 常规 -> 拨号最长时间\n\n" +
                                                          "调整AutoCall助手的设置与手机AutoCall软件一致即可。\n\n" +
                                                          "（注意: 在多卡分析时，请确保每部手机的配置相同，并于AutoCall助手设置保持一致。否则 \"◆ 无人接听+过滤（n人）.txt\" 的整理结果会有误差）";
            // The 45 seconds named here matches the value the restore button writes.
            UI_Button_RestoreDefaultMaxDialWaitingTime.ToolTip = "还原默认\"拨通最长等待时间\" (45秒)";
            UI_Image_ToolTip_ShouldFinalizeUnpickedUpPhoneNumbers.ToolTip = "勾选后，AutoCall助手会根据 \"电话拨" +
                                                                             "通最长等待时间\" 设置的时间，来" +
                                                                             "整理所有无人接听的电话。\n" +
                                                                             "同时还会对 \"有效拨打记录过滤\" " +
                                                                             "选项中过滤掉的电话（滤掉的结果有" +
                                                                             "可能存在有效的电话）进行" +
                                                                             "整理。\n" +
                                                                             "（整理结果会剔除重复的电话）\n\n" +
                                                                             "文件名: ◆ 无人接听+过滤（n人）.txt";
            UI_Image_ToolTip_ShouldAutoSaveUnpickedUpListAsTask.ToolTip = "勾选后，AutoCall助手会将 \"◆ 无人" +
                                                                         "接听（n人）.txt\" 转换成拨打任务。\n" +
                                                                         "在整理结束后，拨打任务将会被保存在内存卡\"AutoCall\\任务\\\"目录下。\n\n" +
                                                                         "注意:\n" +
                                                                         "当内存卡不可用时，拨打任务将会保存在PC上，本次整理目录下。";
            UI_Image_ToolTip_ShouldFinalizeAllMarkedSanTuiItems.ToolTip = "勾选后，所有带 \"备注\" 的复查条目会" +
                                                                          "被单独总结成一个文件。\n" +
                                                                          "为了避免重复，这些电话会从\"收听时长\"" +
                                                                          "的整理列表中去掉。\n\n" +
                                                                          "文件名: ◆ 回拨对讲列表（n人）.txt";
            UI_Image_ToolTip_ShouldFinalizeAllValidPhoneNumbers.ToolTip = "勾选后，除成功三退外的所有有效电话" +
                                                                          "将会被整理成txt文件，存放在整理目录下。\n\n" +
                                                                          "文件名: ◆ 所有有效电话（n人）.txt";
            UI_Image_ToolTip_ShouldFinalizeAllSanTuiPhoneNumbers.ToolTip = "勾选后，成功三退的电话将会被整理成txt" +
                                                                   "文件，存放在整理目录下。\n" +
                                                                   "（整理结果会剔除重复的电话）\n\n" +
                                                                   "文件名: ◆ 所有三退电话（n人）.txt";
            UI_Image_ToolTip_YearReference.ToolTip = "参考时间以 \"今年\" 为准";
            // These two tooltips describe the count tables that CalculateAudioNumbers fills below
            // the sliders.
            UI_Image_ToolTip_AudioCount.ToolTip = "以下是在拨打基数门限过滤后，各类 \"真相语音\" 对应每个门限值（超过其门限值）的语音数量。\n" +
                                                  "\n理论上，门限值越高，数据越具有参考性。但对应的语音数量不宜过低。\n" +
                                                  "（此设置可以辅助用户选择合适的拨打基数门限）";
            UI_Image_ToolTip_S0Count.ToolTip = "以下是在拨打基数门限过滤后，各类 \"s0语音\" 的对每个门限值（超过其门限值）的语音数量。\n" +
                                                  "\n理论上，门限值越高，数据越具有参考性。但对应的语音数量不宜过低。\n" +
                                                  "（此设置可以辅助用户选择合适的拨打基数门限）";

            // 加载当前设置
            LoadMainWindowConfiguration();
            // The explicit refresh is needed because TextChanged runs only for boxes whose text
            // actually changed during loading. If every template field is empty, the preview would
            // otherwise stay blank.
            RefreshSanTuiTemplatePreview();
            // The history lists must be read before CalculateAudioNumbers so the history columns
            // show the file contents.
            InitialLoad();
            CalculateAudioNumbers();
        }

        // "确保当本窗体关闭后再回到主窗体"的程序
        private void Window_Closed(object sender, EventArgs e)
        {
            // Settings were written to the main window field by field while editing; this call
            // persists them, and focus then returns to the main window.
            appMainWindow.SaveConfiguration();
            appMainWindow.Focus();
            // A closed WPF window cannot be shown again, so the main window's reference to this
            // one is cleared.
            appMainWindow.preferenceWindow = null;
            // Each open analysis window regenerates its data with "Reload" so a changed threshold
            // is applied. The analysis and four-quadrant windows also get sampleRadixJustUpdated
            // set first; the compare window does not.
            if (appMainWindow.audioAnalysisWindow != null)
            {
                appMainWindow.audioAnalysisWindow.sampleRadixJustUpdated = true;
                appMainWindow.audioAnalysisWindow.GenerateDataList("Reload");
            }
            if (appMainWindow.audioCompareWindow != null)
            {
                appMainWindow.audioCompareWindow.GenerateDataList("Reload");
            }
            if (appMainWindow.fourQuadrantAnalysisWindow != null)
            {
                appMainWindow.fourQuadrantAnalysisWindow.sampleRadixJustUpdated = true;
                appMainWindow.fourQuadrantAnalysisWindow.GenerateDataList("Reload");
            }
        }

        // 读取本窗口设置内容: comboBox / textBox / checkBox ...
        private void LoadMainWindowConfiguration()
        {
            // 导入AutoCall目录: 目录
            UI_General_Label_AnalyzeLocation.Content = appMainWindow.UI_Label_AnalyzeLocation.Content;

            // 保存目录: 目录
            UI_General_Label_SaveLocation.Content = appMainWindow.UI_Label_SaveLocation.Content;

            // AA复制日志/录音文件的同时备份日志/录音
            UI_General_CheckBox_ShouldBackupBeforeAnalyze.IsChecked = true;

            // AA导入后删除内存卡文件
            UI_General_CheckBox_ShouldDeleteAfterBackup.IsChecked = appMainWindow.shouldDeleteAfterBackup;

            // 三退话术与附加说明
            UI_SanTuiTemplate_Title.Text = appMainWindow.sanTuiTemplate_Title;
            // Setting Text raises the matching TextChanged handler when the value differs. The
            // handler writes the same value back and redraws the preview, which is drawn once more
            // after this method returns.
            UI_SanTuiTemplate_Confirm1.Text = appMainWindow.sanTuiTemplate_Confirm1;
            UI_SanTuiTemplate_Confirm2.Text = appMainWindow.sanTuiTemplate_Confirm2;
            UI_SanTuiTemplate_Confirm3.Text = appMainWindow.sanTuiTemplate_Confirm3;
            UI_SanTuiTemplate_Confirm4.Text = appMainWindow.sanTuiTemplate_Confirm4;
            UI_SanTuiTemplate_Prefix.Text = appMainWindow.sanTuiTemplate_Prefix;
            UI_SanTuiTemplate_Suffix.Text = appMainWindow.sanTuiTemplate_Suffix;
            UI_SanTuiTemplate_Preface.Text = appMainWindow.sanTuiTemplate_Preface;
            UI_SanTuiTemplate_Note.Text = appMainWindow.sanTuiTemplate_Note;

            // '设置' 窗口默认过滤选项
            UI_Analyze_ComboBox_MinListeningTime.SelectedIndex = appMainWindow.minListeningTime;

            // 'finalize' 界面: '收听时长大于X秒'
            UI_Finalize_ComboBox_GreaterThanTime.SelectedIndex = appMainWindow.listeningTimeGreaterThan_ComboSelectedIndex;

            // 'finalize' 界面: '收听时长小于X秒'
            UI_Finalize_ComboBox_LessThanTime.SelectedIndex = appMainWindow.listeningTimeLessThan_ComboSelectedIndex;

            // 电话拨通最长等待时间
            UI_TextBox_MaxDialWaitingTime.Text = appMainWindow.maxDialWaitingTime.ToString(); // 默认 = 45

            // 整理无人接听电话
            UI_Finalize_CheckBox_ShouldFinalizeUnpickedUpPhoneNumbers.IsChecked = appMainWindow.shouldFinalizeUnpickedUpPhoneNumbers;

            // 无人接听保存为拨打任务
            UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.IsChecked = appMainWindow.shouldSaveUnpickedUpFileAsTask;
            // The combo boxes and text boxes above rerun their handlers when set in code, but
            // setting IsChecked does not raise Click. So the enable/grey rule of the
            // unanswered-number Click handler is repeated here.
            if (UI_Finalize_CheckBox_ShouldFinalizeUnpickedUpPhoneNumbers.IsChecked == true) // 灰显 "无人接听保存为拨打任务"
            {
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.IsEnabled = true;
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.Foreground = new SolidColorBrush(Color.FromRgb(0x32, 0x32, 0x32));
            }
            else
            {
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.IsEnabled = false;
                UI_Finalize_CheckBox_ShouldAutoSaveUnpickedUpListAsTask.Foreground = Brushes.Gainsboro;
            }

            // '整理可回拨的电话列表'
            UI_Finalize_CheckBox_ShouldFinalizeAllMarkedSanTuiItems.IsChecked = appMainWindow.shouldFinalizeAllMarkedSanTuiItems;

            // 整理有效电话 (复查列表)
            UI_Finalize_CheckBox_ShouldFinalizeAllValidPhoneNumbers.IsChecked = appMainWindow.shouldFinalizeAllValidPhoneNumbers;

            // 整理三退电话
            UI_Finalize_CheckBox_ShouldFinalizeAllSanTuiPhoneNumbers.IsChecked = appMainWindow.shouldFinalizeAllSanTuiPhoneNumbers;

            // 参考年份
            UI_TextBox_YearReference.Text = DateTime.Now.ToString("yyyy");

            // sliders
            UI_Label_Threshold_Audio.Content = appMainWindow.sampleRadix_Audio.ToString();
            // This is the reverse of the slider mapping, and setting Value raises ValueChanged,
            // which stores the same threshold again. The label is set first because a stored 0
            // leaves the slider at its default 0, so no event fires. A value outside the five
            // cases leaves the slider where it is, while the label still shows the raw number.
            switch (appMainWindow.sampleRadix_Audio)
            {
                case 0:
                    UI_Slider_Threshold_Audio.Value = 0;
                    break;
                case 200:
                    UI_Slider_Threshold_Audio.Value = 1;
                    break;
                case 500:
                    UI_Slider_Threshold_Audio.Value = 2;
                    break;
                case 1000:
                    UI_Slider_Threshold_Audio.Value = 3;
                    break;
                case 2000:
                    UI_Slider_Threshold_Audio.Value = 4;
                    break;
            }

            // Same reverse mapping for s0; for example, a stored 500 puts the slider on tick 2.
            UI_Label_Threshold_S0.Content = appMainWindow.sampleRadix_S0.ToString();
            switch (appMainWindow.sampleRadix_S0)
            {
                case 0:
                    UI_Slider_Threshold_S0.Value = 0;
                    break;
                case 200:
                    UI_Slider_Threshold_S0.Value = 1;
                    break;
                case 500:
                    UI_Slider_Threshold_S0.Value = 2;
                    break;
                case 1000:
                    UI_Slider_Threshold_S0.Value = 3;
                    break;
                case 2000:
                    UI_Slider_Threshold_S0.Value = 4;
                    break;
            }
        }
    }
}
