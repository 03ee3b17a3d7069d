/*
 * Loads saved settings from Config.ini into the window's fields, or applies defaults and saves
 * them when the file is missing, then sets the tooltip and HUD menu items to match the loaded
 * flags. SetToolTips assigns the hover texts for the main window's controls, and
 * DisableMainWindowToolTips clears them again; LoadConfiguration calls the disabler or its
 * enabling counterpart according to shouldDisableToolTips. finalize_6th_GenerateSanTuiTalkBackFile
 * runs on a BackgroundWorker and writes sanTuiList_TalkBack into a GB2312 text file in three
 * sections. It echoes every line to the result view and, when finished, starts the seventh
 * finalize step. All of these methods share the window's fields, and the finalize step reads
 * shouldFinalizeAllMarkedSanTuiItems, which loading sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.IO;
using System.Data.SQLite;
using System.ComponentModel;
using System.Windows.Forms;

namespace AutoCallAssistant
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads Config.ini as key=value lines and assigns each known key to its field. Unknown
        /// keys are ignored, and a repeated key keeps its last value. Keys that are missing keep
        /// whatever their fields already held. After that, the method updates the two menu items
        /// from the two flags, whether or not the file existed.
        /// </summary>
        private void LoadConfiguration()
        {
            // The file name is appended to appStartupPath with a leading backslash, so
            // appStartupPath is expected to have no trailing backslash.
            string tempFilePath = appStartupPath + @"\Config.ini";
            // When the file is absent, the else branch creates it from defaults, so the file
            // exists on every start after the first.
            if (File.Exists(tempFilePath))
            {
                // The file is read in GB2312 so the Chinese template and SMS texts load correctly.
                // SaveConfiguration is expected to write with the same encoding.
                using (StreamReader settings = new StreamReader(tempFilePath, Encoding.GetEncoding("GB2312")))
                {
                    String str1;

                    // ReadLine returns null at end of file, which ends the loop. Each line is
                    // handled on its own, so the order of keys in the file does not matter for
                    // most settings.
                    while ((str1 = settings.ReadLine()) != null)
                    {
                        // Blank lines are skipped before splitting, so they never reach the key
                        // comparisons or the resets below.
                        if (str1 != String.Empty)
                        {
                            // Split breaks the line at every '='. For a line with no '=',
                            // tempSortLine has a single element, and the Boolean and integer keys
                            // below then index past the end and throw IndexOutOfRangeException,
                            // which is not caught in this method.
                            string[] tempSortLine = str1.Split('=');

                            // These resets run again for every non-empty line, so after loading
                            // the analyse location is always the automatic memory-card search,
                            // whatever the file contains. They do not run for a file that is empty
                            // or holds only blank lines.
                            userSelectedAnalyzePath = String.Empty;
                            currentAnalyzePath = String.Empty;
                            this.UI_Label_AnalyzeLocation.Content = "自动分析检测内存卡";

                            // Keys are compared with ordinal, case-sensitive string equality, so
                            // "ShouldDisableHud" would be ignored as an unknown key.
                            if (tempSortLine[0] == "shouldPopUpFirstLaunchNotification")
                            {
                                // Boolean.Parse accepts "True" or "False" in any case, with
                                // surrounding whitespace. Any other text throws FormatException
                                // and stops the rest of the file from loading.
                                shouldPopUpFirstLaunchNotification = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "shouldDisableToolTips")
                            {
                                shouldDisableToolTips = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "shouldDisableHud")
                            {
                                shouldDisableHud = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "currentSavePath")
                            {
                                // The literal value "Default" means the current user's desktop. It
                                // is resolved on every load, so the setting follows the desktop of
                                // whoever runs the tool.
                                if (tempSortLine[1] == "Default")
                                {
                                    // The stored path always ends with a backslash so that file
                                    // names can be appended directly. The label shows it with that
                                    // backslash trimmed by TrimLastBackSlash.
                                    currentSavePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\";
                                    this.UI_Label_SaveLocation.Content = TrimLastBackSlash(currentSavePath);
                                }
                                else
                                {
                                    // A custom path is taken exactly as written in the file, so
                                    // any trailing backslash depends on how SaveConfiguration
                                    // wrote it.
                                    currentSavePath = tempSortLine[1];
                                    this.UI_Label_SaveLocation.Content = TrimLastBackSlash(currentSavePath);
                                };
                            }
                            else if (tempSortLine[0] == "shouldDeleteAfterBackup")
                            {
                                shouldDeleteAfterBackup = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "minListeningTime")
                            {
                                // Convert.ToInt32 throws FormatException for non-numeric text and
                                // OverflowException for values outside the Int32 range.
                                minListeningTime = Convert.ToInt32(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "listeningTimeGreaterThan_ComboSelectedIndex")
                            {
                                // The combo index is stored, and the threshold is derived from it.
                                // Index 0 gives -1, and any other index n gives n * 60. For
                                // example, index 3 gives 180, which matches the pair set in
                                // SetDefaultStartUpValues.
                                listeningTimeGreaterThan_ComboSelectedIndex = Convert.ToInt32(tempSortLine[1]);
                                // The value -1 is the sentinel produced for index 0, so code that
                                // reads greaterThan_ThresholdTime has to treat -1 separately from
                                // a real threshold.
                                if (listeningTimeGreaterThan_ComboSelectedIndex == 0)
                                    greaterThan_ThresholdTime = -1;
                                else
                                    greaterThan_ThresholdTime = listeningTimeGreaterThan_ComboSelectedIndex * 60;
                            }
                            else if (tempSortLine[0] == "listeningTimeLessThan_ComboSelectedIndex")
                            {
                                // The less-than combo index is stored first, and the threshold is
                                // then chosen by that index in the branches that follow.
                                listeningTimeLessThan_ComboSelectedIndex = Convert.ToInt32(tempSortLine[1]);
                                // Index 0 gives the sentinel -1 and index 1 gives 30, the same
                                // pair as the defaults, where index 0 goes with -1.
                                if (listeningTimeLessThan_ComboSelectedIndex == 0)
                                    lessThan_ThresholdTime = -1;
                                else if (listeningTimeLessThan_ComboSelectedIndex == 1)
                                    lessThan_ThresholdTime = 30;
                                else
                                    lessThan_ThresholdTime = listeningTimeLessThan_ComboSelectedIndex * 60;
                            }
                            else if (tempSortLine[0] == "maxDialWaitingTime")
                            {
                                // maxDialWaitingTime is read as a plain integer with no range
                                // check. The default is 45.
                                maxDialWaitingTime = Convert.ToInt32(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "shouldFinalizeUnpickedUpPhoneNumbers")
                            {
                                shouldFinalizeUnpickedUpPhoneNumbers = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "shouldSaveUnpickedUpFileAsTask")
                            {
                                shouldSaveUnpickedUpFileAsTask = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "shouldFinalizeAllMarkedSanTuiItems")
                            {
                                shouldFinalizeAllMarkedSanTuiItems = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "shouldFinalizeAllValidPhoneNumbers")
                            {
                                shouldFinalizeAllValidPhoneNumbers = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "shouldFinalizeAllSanTuiPhoneNumbers")
                            {
                                shouldFinalizeAllSanTuiPhoneNumbers = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "sampleRadix_Audio")
                            {
                                // The sample radix values are stored unchanged. The default for
                                // both is 0.
                                sampleRadix_Audio = Convert.ToInt32(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "sampleRadix_S0")
                            {
                                sampleRadix_S0 = Convert.ToInt32(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Title")
                            {
                                // Text values are taken by removing "key=" from the whole line
                                // instead of using tempSortLine[1], so a value that contains '='
                                // stays intact. For example, "sanTuiTemplate_Title=a=b" gives
                                // "a=b". Replace removes every occurrence of "key=", not only the
                                // leading one.
                                sanTuiTemplate_Title = str1.Replace("sanTuiTemplate_Title=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Confirm1")
                            {
                                sanTuiTemplate_Confirm1 = str1.Replace("sanTuiTemplate_Confirm1=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Confirm2")
                            {
                                sanTuiTemplate_Confirm2 = str1.Replace("sanTuiTemplate_Confirm2=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Confirm3")
                            {
                                sanTuiTemplate_Confirm3 = str1.Replace("sanTuiTemplate_Confirm3=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Confirm4")
                            {
                                sanTuiTemplate_Confirm4 = str1.Replace("sanTuiTemplate_Confirm4=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Prefix")
                            {
                                sanTuiTemplate_Prefix = str1.Replace("sanTuiTemplate_Prefix=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Suffix")
                            {
                                sanTuiTemplate_Suffix = str1.Replace("sanTuiTemplate_Suffix=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Preface")
                            {
                                sanTuiTemplate_Preface = str1.Replace("sanTuiTemplate_Preface=", String.Empty);
                            }
                            else if (tempSortLine[0] == "sanTuiTemplate_Note")
                            {
                                sanTuiTemplate_Note = str1.Replace("sanTuiTemplate_Note=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_1")
                            {
                                // The eight SMS trigger flags are parsed the same way as the other
                                // Boolean keys, so each one must read True or False.
                                smsTriger_1 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_2")
                            {
                                smsTriger_2 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_3")
                            {
                                smsTriger_3 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_4")
                            {
                                smsTriger_4 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_5")
                            {
                                smsTriger_5 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_6")
                            {
                                smsTriger_6 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_7")
                            {
                                smsTriger_7 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_8")
                            {
                                smsTriger_8 = Boolean.Parse(tempSortLine[1]);
                            }
                            else if (tempSortLine[0] == "smsTriger_1_Content")
                            {
                                // Each SMS content value is the rest of the line after its key and
                                // '='. An empty value after '=' gives an empty string.
                                smsTriger_1_Content = str1.Replace("smsTriger_1_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_2_Content")
                            {
                                smsTriger_2_Content = str1.Replace("smsTriger_2_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_3_Content")
                            {
                                smsTriger_3_Content = str1.Replace("smsTriger_3_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_4_Content")
                            {
                                smsTriger_4_Content = str1.Replace("smsTriger_4_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_5_Content")
                            {
                                smsTriger_5_Content = str1.Replace("smsTriger_5_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_6_Content")
                            {
                                smsTriger_6_Content = str1.Replace("smsTriger_6_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_7_Content")
                            {
                                smsTriger_7_Content = str1.Replace("smsTriger_7_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "smsTriger_8_Content")
                            {
                                smsTriger_8_Content = str1.Replace("smsTriger_8_Content=", String.Empty);
                            }
                            else if (tempSortLine[0] == "urlAddresses")
                            {
                                // urlAddresses is stored as one string, using the same prefix
                                // removal as the other text keys.
                                urlAddresses = str1.Replace("urlAddresses=", String.Empty);
                            }
                        }
                    }
                };
            }
            else
            {
                // The defaults are set first so that SaveConfiguration has complete values to
                // write. Reversing these two calls would save whatever the fields held before.
                SetDefaultStartUpValues();
                SaveConfiguration();
            }

            // This block runs after either branch, so the tooltip state and the menu always
            // reflect the final value of shouldDisableToolTips.
            if (shouldDisableToolTips)
            {
                // The menu header offers the opposite action, and the gesture text and check mark
                // show the current state. Disabled tooltips therefore leave the item unchecked.
                DisableMainWindowToolTips();
                this.UI_MenuItem_MouseOverHelp.Header = "开启主界面鼠标悬停帮助提示";
                this.UI_MenuItem_MouseOverHelp.InputGestureText = "（已关闭）";
                this.UI_MenuItem_MouseOverHelp.IsChecked = false;
            }
            else
            {
                EnableMainWindowToolTips();
                this.UI_MenuItem_MouseOverHelp.Header = "关闭主界面鼠标悬停帮助提示";
                this.UI_MenuItem_MouseOverHelp.InputGestureText = "（已开启）";
                this.UI_MenuItem_MouseOverHelp.IsChecked = true;
            }

            // The HUD flag only changes the menu item's header, gesture text and check mark here.
            // Nothing else in this method acts on it.
            if (shouldDisableHud)
            {
                this.UI_MenuItem_Hud.Header = "开启主窗口底部的弹出操作提示";
                this.UI_MenuItem_Hud.InputGestureText = "（已关闭）";
                this.UI_MenuItem_Hud.IsChecked = false;
            }
            else
            {
                this.UI_MenuItem_Hud.Header = "关闭主窗口底部的弹出操作提示";
                this.UI_MenuItem_Hud.InputGestureText = "（已开启）";
                this.UI_MenuItem_Hud.IsChecked = true;
            }
        }

        /// <summary>
        /// Puts every setting that LoadConfiguration reads back to its starting value, and also
        /// clears usbDrivePath, which LoadConfiguration never sets. Each derived threshold is kept
        /// consistent with its combo index, so the pairs look the same as if they had been loaded.
        /// </summary>
        private void SetDefaultStartUpValues()
        {
            // The first-launch notification is on by default, so a fresh configuration shows it.
            shouldPopUpFirstLaunchNotification = true;
            shouldDisableToolTips = false;
            shouldDisableHud = false;
            // usbDrivePath and both analyse paths are emptied, so analysis falls back to the
            // automatic memory-card search shown on the label.
            usbDrivePath = String.Empty;
            userSelectedAnalyzePath = String.Empty;
            currentAnalyzePath = String.Empty;
            this.UI_Label_AnalyzeLocation.Content = "自动分析检测内存卡";
            // The save path defaults to the desktop with a trailing backslash, the same value
            // LoadConfiguration produces for "Default".
            currentSavePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\";
            this.UI_Label_SaveLocation.Content = TrimLastBackSlash(currentSavePath);
            shouldDeleteAfterBackup = true;
            // minListeningTime defaults to 2. No unit conversion is applied here or when loading.
            minListeningTime = 2;
            // Index 3 goes with greaterThan_ThresholdTime = 180 below, following the n * 60 rule
            // used when loading.
            listeningTimeGreaterThan_ComboSelectedIndex = 3;
            // Index 0 goes with lessThan_ThresholdTime = -1 below, the sentinel that loading
            // produces for index 0.
            listeningTimeLessThan_ComboSelectedIndex = 0;
            // maxDialWaitingTime defaults to 45.
            maxDialWaitingTime = 45;
            shouldFinalizeUnpickedUpPhoneNumbers = true;
            shouldSaveUnpickedUpFileAsTask = true;
            shouldFinalizeAllMarkedSanTuiItems = true;
            shouldFinalizeAllValidPhoneNumbers = false;
            shouldFinalizeAllSanTuiPhoneNumbers = false;
            // This must be changed together with listeningTimeGreaterThan_ComboSelectedIndex, or a
            // fresh configuration would disagree with the same values loaded from file.
            greaterThan_ThresholdTime = 180;
            lessThan_ThresholdTime = -1;
            // Both sample radix values start at 0.
            sampleRadix_Audio = 0;
            sampleRadix_S0 = 0;
            // These are the default template texts that LoadConfiguration overwrites with the
            // sanTuiTemplate_* keys. Preface and Note start empty.
            sanTuiTemplate_Title = "三退声明";
            sanTuiTemplate_Confirm1 = "【共产邪党】";
            sanTuiTemplate_Confirm2 = "【共青团】";
            sanTuiTemplate_Confirm3 = "【少先队】";
            sanTuiTemplate_Confirm4 = "【党，团，队】等";
            sanTuiTemplate_Prefix = "同意退出";
            sanTuiTemplate_Suffix = "组织；";
            sanTuiTemplate_Preface = String.Empty;
            sanTuiTemplate_Note = String.Empty;
            // All SMS triggers start off, and their contents start as empty strings.
            smsTriger_1 = false;
            smsTriger_2 = false;
            smsTriger_3 = false;
            smsTriger_4 = false;
            smsTriger_5 = false;
            smsTriger_6 = false;
            smsTriger_7 = false;
            smsTriger_8 = false;
            smsTriger_1_Content = "";
            smsTriger_2_Content = "";
            smsTriger_3_Content = "";
            smsTriger_4_Content = "";
            smsTriger_5_Content = "";
            smsTriger_6_Content = "";
            smsTriger_7_Content = "";
            smsTriger_8_Content = "";
            // urlAddresses starts empty.
            urlAddresses = "";
        }

        /// <summary>
        /// Writes the review file for sanTuiList_TalkBack on a worker thread and shows each written
        /// line in UI_TextBox_ResultView_TalkBack. It then always continues with
        /// finalize_7th_GenerateSanTuiGreaterThanRedialFile, which makes it one link in a chain of
        /// finalize steps.
        /// </summary>
        private void finalize_6th_GenerateSanTuiTalkBackFile()
        {
            // The view is cleared first because the progress handler only appends to it.
            this.UI_TextBox_ResultView_TalkBack.Text = String.Empty;

            // DoWork runs on a thread-pool thread. When the worker is started from the UI thread,
            // ProgressChanged and RunWorkerCompleted are raised back on the UI thread, which is
            // why they can touch the controls directly.
            BackgroundWorker bgw = new BackgroundWorker();
            // Without this setting, ReportProgress throws InvalidOperationException. Each written
            // line travels to the UI as the UserState of a progress report.
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                // When this flag is false, no file is written and nothing is reported, but the
                // completion handler still starts the next finalize step.
                if (shouldFinalizeAllMarkedSanTuiItems == true)
                {
                    String tempString;
                    List<SanTuiItem> tempList;
                    // The count in the file name comes from the list before duplicates are
                    // removed. For example, with 5 entries of which 2 are equal, the name says 5
                    // people while only 4 distinct entries are written. The name is appended
                    // directly to homeDirPath.
                    tempString = homeDirPath + @"◆ 回拨对讲列表（" + sanTuiList_TalkBack.Count + @"人）.txt";
                    // An empty list still produces a file, written by the else branch with a
                    // single notice line.
                    if (sanTuiList_TalkBack.Count != 0)
                    {
                        tempList = new List<SanTuiItem>();
                        // Distinct relies on SanTuiItem's Equals and GetHashCode and keeps the
                        // first occurrence of each item in its original order.
                        tempList = sanTuiList_TalkBack.Distinct().ToList();

                        // The StreamWriter is opened in append mode, so running this again on the
                        // same directory adds the sections after any text already in the file. It
                        // uses GB2312 with a 512-character buffer.
                        using (StreamWriter sw = new StreamWriter(tempString, true, Encoding.GetEncoding("GB2312"), 512))
                        {
                            // Each header line is written to the file and then sent through
                            // ReportProgress, so the file and the view show the same text.
                            sw.WriteLine(@"注意：请根据具体情况，将没有回拨对讲的电话号码，放回到 “收听时长超过n分钟” 电话回拨列表中，以免世人失去以后得救的机缘。");
                            sw.WriteLine(String.Empty);
                            sw.WriteLine(@"【没确认列表】");
                            sw.WriteLine(String.Empty);
                            // The percentage is always 30, so during this step the progress bar
                            // stays at 30 and does not advance.
                            bgw.ReportProgress(30, @"注意：请根据具体情况，将没有回拨对讲的电话号码，放回到 “收听时长超过n分钟” 电话回拨列表中，以免世人失去以后得救的机缘。");
                            bgw.ReportProgress(30, String.Empty);
                            bgw.ReportProgress(30, @"【没确认列表】");
                            bgw.ReportProgress(30, String.Empty);

                            // First section: every item whose sanTuiStatus contains "※" is listed
                            // with its status in brackets, whatever its userCheckResult is.
                            foreach (SanTuiItem sti in tempList)
                            {
                                // Contains is called on sanTuiStatus directly, so an item with a
                                // null sanTuiStatus throws NullReferenceException inside DoWork.
                                if (sti.sanTuiStatus.Contains("※"))
                                {
                                    sw.WriteLine(sti.phoneNumber + "\t（" + sti.alias + "）" + sti.markOption + "（" + sti.sanTuiStatus + "）");
                                    bgw.ReportProgress(30, sti.phoneNumber + "\t（" + sti.alias + "）" + sti.markOption + "（" + sti.sanTuiStatus + "）");
                                }
                            }

                            sw.WriteLine(String.Empty);
                            sw.WriteLine(String.Empty);
                            sw.WriteLine(@"【回拨对讲列表】");
                            sw.WriteLine(String.Empty);
                            bgw.ReportProgress(30, String.Empty);
                            bgw.ReportProgress(30, String.Empty);
                            bgw.ReportProgress(30, @"【回拨对讲列表】");
                            bgw.ReportProgress(30, String.Empty);

                            // The second pass runs over the same distinct list and writes the
                            // second section.
                            foreach (SanTuiItem sti in tempList)
                            {
                                // Only items marked "无效三退" that have no "※" are listed here, so an
                                // item never appears in both the first and second sections.
                                if (sti.userCheckResult == "无效三退" && !sti.sanTuiStatus.Contains("※"))
                                {
                                    sw.WriteLine(sti.phoneNumber + "\t（" + sti.alias + "）" + sti.markOption);
                                    bgw.ReportProgress(30, sti.phoneNumber + "\t（" + sti.alias + "）" + sti.markOption);
                                }
                            }

                            sw.WriteLine(String.Empty);
                            sw.WriteLine(String.Empty);
                            sw.WriteLine(@"【带备注的成功三退】");
                            sw.WriteLine(String.Empty);
                            bgw.ReportProgress(30, String.Empty);
                            bgw.ReportProgress(30, String.Empty);
                            bgw.ReportProgress(30, @"【带备注的成功三退】");
                            bgw.ReportProgress(30, String.Empty);

                            // The third section lists items whose result is "有效三退". Such an item
                            // whose status contains "※" also appeared in the first section.
                            foreach (SanTuiItem sti in tempList)
                            {
                                // The comparison is exact and ordinal, so a result text that
                                // differs in any character is left out of this section.
                                if (sti.userCheckResult == "有效三退")
                                {
                                    sw.WriteLine(sti.phoneNumber + "\t（" + sti.alias + "）" + sti.markOption + @" <= 已经三退（" + sti.sanTuiStatus + "）");
                                    bgw.ReportProgress(30, sti.phoneNumber + "\t（" + sti.alias + "）" + sti.markOption + @" <= 已经三退（" + sti.sanTuiStatus + "）");
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the list is empty, the file named with 0 people is created or
                        // appended to with a single notice, and the same line is reported to the
                        // view.
                        using (StreamWriter sw = new StreamWriter(tempString, true, Encoding.GetEncoding("GB2312"), 512))
                        {
                            sw.WriteLine("没有发现带备注的复查条目!");
                            bgw.ReportProgress(30, "没有发现带备注的复查条目!");
                        }
                    }
                };

                // The worker pauses 100 ms after writing, whether or not the flag allowed any
                // output, before completion is raised.
                System.Threading.Thread.Sleep(100);
            };
            // Runs on the UI thread for each report. The label shows the latest line, the bar
            // shows 30, and the view gains one line per report.
            bgw.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e)
            {
                this.UI_Label_Info.Content = "正在整理回拨对讲列表: " + e.UserState;
                this.UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                // Appending with += rebuilds the whole text on each report, so the view grows in
                // the same order the lines were written.
                this.UI_TextBox_ResultView_TalkBack.Text += e.UserState + "\n";
            };
            // This fires both when DoWork finishes and when it throws. e.Error is not inspected,
            // so the chain continues to the seventh step either way.
            bgw.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                finalize_7th_GenerateSanTuiGreaterThanRedialFile();
            };
            // RunWorkerAsync returns immediately, so this method ends before the file is written.
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Assigns the hover texts for the main window's controls. The save and analyse location
        /// texts depend on the current paths, so the method gives the current paths only if it runs
        /// after they are set.
        /// </summary>
        private void SetToolTips()
        {
            // UI 主界面鼠标悬停提示信息
            this.UI_MenuItem_MouseOverHelp.ToolTip = "注意：关闭后，复查列表中，将不再显示鼠标悬停操作建议。";

            // A null or empty save path falls back to showing the desktop, the same place the
            // default setting resolves to.
            if (currentSavePath == String.Empty || currentSavePath == null)
            {
                this.UI_Label_SaveLocation.ToolTip = "当前存储目录: " + Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            else
            {
                this.UI_Label_SaveLocation.ToolTip = "当前存储目录: " + TrimLastBackSlash(currentSavePath);
            }

            // With no user-chosen analyse path, the label explains the automatic search for the
            // first USB memory card that contains an AutoCall directory. Otherwise it shows the
            // chosen path with its trailing backslash trimmed.
            if (userSelectedAnalyzePath == String.Empty || userSelectedAnalyzePath == null)
            {
                this.UI_Label_AnalyzeLocation.ToolTip = "AutoCall助手会自动搜索含有AutoCall目录的第一张可用的USB内存卡。\n"
                                                       + "\n"
                                                       + "可根据用户选择进行 \"单卡分析\" 或 \"多卡分析\"";
            }
            else
            {
                this.UI_Label_AnalyzeLocation.ToolTip = "当前分析目录: " + TrimLastBackSlash(userSelectedAnalyzePath);
            }

            // This text describes the three folder layouts accepted as an analyse directory and
            // how memory-card recordings and logs are treated after analysis.
            this.UI_Button_ModifyAnalyzeLocation.ToolTip = "选择分析目录\n"
                                                          + "\n"
                                                          + "可用来分析的目录共有3种:\n"
                                                          + "◆ 第1种目录: 内存卡AutoCall目录，或与内存卡AutoCall目录有相同目录结构的目录。\n"
                                                          + "   例如：将内存卡AutoCall目录拷贝到了硬盘上（文件夹名称随意）。\n"
                                                          + "\n"
                                                          + "◆ 第2种目录: 集合了多个 \"第1种目录\" 的文件夹。\n"
                                                          + "   例如：将多张内存卡中的AutoCall目录，拷贝到了一个文件夹中（文件夹名称随意）。\n"
                                                          + "\n"
                                                          + "◆ 第3种目录: AutoCal助手生成的整理目录。\n"
                                                          + "   例如：文件夹名称类似 \"拨打分析整理2015年04月13日_195049\" 的整理目录。\n"
                                                          + "\n"
                                                          + "注意：\n"
                                                          + "◆ 在指定一般的分析目录时，分析过程中会保留分析目录下的录音和日志。\n"
                                                          + "◆ 如果用户指定的是内存卡的AutoCall目录，AutoCall助手会根据 \"设置\" -> \"常规\" -> \"清理设置\" 来处理内存卡上的录音和日志。";

            // The two restore buttons describe their defaults: the automatic memory-card search
            // for analysis and the desktop for saving.
            this.UI_Button_RestoreDefaultAnalyzeDirectory.ToolTip = "还原默认分析目录\n"
                                                                   + "\n"
                                                                   + "默认目录: AutoCall助手会自动搜索含有AutoCall目录的第一张可用的USB内存卡。";
            this.UI_Button_RestoreDefaultSaveDirectory.ToolTip = "还原默认存储目录\n"
                                                                + "\n"
                                                                + "默认目录: 用户桌面。";

            this.UI_Button_OpenShortMessageViewer.ToolTip = "浏览所有短信。";

            // Ogg播放器
            this.UI_Button_OggPlayer_Play.ToolTip = "播放对应的ogg录音文件。\n"
                                                   + "\n"
                                                   + "提示：\n"
                                                   + "您可以通过按键盘 \"SPACE (空格键)\"，进行播放/暂停等操作。";
            // These player texts mention keyboard shortcuts. The texts only describe those keys;
            // nothing in this method binds them.
            this.UI_CheckBox_AutoPlay.ToolTip = "勾选后，每次切换/选择复查条目时，会自动播放录音。";
            this.UI_Button_OggPlayer_QuickLocate_1.ToolTip = "快速跳转到：第一遍留言提示音的起始点。\n"
                                                            + "(即: 第一次提问是否入过 党/团/队 的位置)\n"
                                                            + "\n"
                                                            + "您也可以通过快捷键 \"数字键1\" 或 \"方向键(左)\" 执行操作。";
            this.UI_Button_OggPlayer_QuickLocate_2.ToolTip = "快速跳转到：第二遍留言提示音的起始点。\n"
                                                            + "(即: 第二次提问是否入过 党/团/队 的位置)\n"
                                                            + "\n"
                                                            + "您也可以通过快捷键 \"数字键2\" 或 \"方向键(右)\" 执行操作。";
            this.UI_Button_OggPlayer_WavPlay.ToolTip = "展开拨打记录对应的wav文件列表。\n"
                                                      + "\n"
                                                      + "您也可以通过快捷键 \"数字键3\" 执行操作。";

            // 复查条目快捷操作
            this.UI_DataGrid_ContextMenu_QuickConfirm.ToolTip = "功能：确认三退为有效三退。\n"
                                                               + "\n"
                                                               + "描述：确认前后参照\n"
                                                               + "◆ 退党 (?) -> 退党\n"
                                                               + "◆ 退团 (?) -> 退团\n"
                                                               + "◆ 退队 (?) -> 退队\n"
                                                               + "◆ 说\"好\" (?) -> 同意三退\n"
                                                               + "◆ 说\"好-\" (?) -> 同意三退\n"
                                                               + "◆ 不确定 (?) -> 同意三退\n"
                                                               + "◆ (建议复查) -> 同意三退\n"
                                                               + "◆ 退党 ※ -> 退党\n"
                                                               + "◆ 退团 ※ -> 退团\n"
                                                               + "◆ 退队 ※ -> 退队\n"
                                                               + "◆ \"-\" -> 同意三退\n"
                                                               + "\n"
                                                               + "提示：\n"
                                                               + "您也可以通过按键盘 \"SHIFT + C\" 组合键，完成此操作。";

            // The Confirmed1 to Confirmed4 texts describe the label each menu item applies and its
            // CTRL shortcut.
            this.UI_DataGrid_ContextMenu_Confirmed1.ToolTip = "功能：确认 \"退党\" 有效。\n"
                                                             + "\n"
                                                             + "描述：\n"
                                                             + "用户按了 \"1\" 选择了 \"退党\"，并按 \"9\" 确认 或 重复确认。\n"
                                                             + "点击后，标识为 \"退党\"。\n"
                                                             + "\n"
                                                             + "提示：\n"
                                                             + "您也可以通过按键盘 \"CTRL + 1\" 组合键，完成此操作。";

            this.UI_DataGrid_ContextMenu_Confirmed2.ToolTip = "功能：确认 \"退团\" 有效。\n"
                                                             + "\n"
                                                             + "描述：\n"
                                                             + "用户按了 \"2\" 选择了 \"退团\"，并按 \"9\" 确认 或 重复确认。\n"
                                                             + "点击后，标识为 \"退团\"。\n"
                                                             + "\n"
                                                             + "提示：\n"
                                                             + "您也可以通过按键盘 \"CTRL + 2\" 组合键，完成此操作。";

            this.UI_DataGrid_ContextMenu_Confirmed3.ToolTip = "功能：确认 \"退队\" 有效。\n"
                                                             + "\n"
                                                             + "描述：\n"
                                                             + "用户按了 \"3\" 选择了 \"退队\"，并按 \"9\" 确认 或 重复确认。\n"
                                                             + "点击后，标识为 \"退队\"。\n"
                                                             + "\n"
                                                             + "提示：\n"
                                                             + "您也可以通过按键盘 \"CTRL + 3\" 组合键，完成此操作。";

            this.UI_DataGrid_ContextMenu_Confirmed4.ToolTip = "功能：确认三退有效。\n"
                                                             + "\n"
                                                             + "描述：\n"
                                                             + "点击后，标识为 \"同意三退\"。\n"
                                                             + "\n"
                                                             + "提示：\n"
                                                             + "适用于没有明确表示三退类别（如：说了 \"好\" 或 口头同意 等）的情况。\n"
                                                             + "您也可以通过按键盘 \"CTRL + 4\" 组合键，完成此操作。";

            // The Unconfirmed texts describe marks ending in "※". These marks are what
            // finalize_6th_GenerateSanTuiTalkBackFile collects into its first section.
            this.UI_DataGrid_ContextMenu_Unconfirmed1.ToolTip = "功能：用户按了 \"1\" 选择了 \"退党\"，但是没有按 \"9\" 确认 或 重复确认。\n"
                                                               + "\n"
                                                               + "描述：\n"
                                                               + "点击后，标识为 \"退党 ※\"。\n"
                                                               + "\n"
                                                               + "建议：\n"
                                                               + "如果发现符合这种情况的三退，请选择此选项，而不要简单的将其标识为无效(\"-\"）。\n"
                                                               + "\n"
                                                               + "提示：\n"
                                                               + "此种情况为无效三退，并会与（标识为 \"-\" 的）普通无效三退条目有区分的统计方式。\n"
                                                               + "您也可以通过按键盘 \"SHIFT + 1\" 组合键，完成此操作。";

            this.UI_DataGrid_ContextMenu_Unconfirmed2.ToolTip = "功能：用户按了 \"2\" 选择了 \"退团\"，但是没有按 \"9\" 确认 或 重复确认。\n"
                                                               + "\n"
                                                               + "描述：\n"
                                                               + "点击后，标识为 \"退团 ※\"。\n"
                                                               + "\n"
                                                               + "建议：\n"
                                                               + "如果发现符合这种情况的三退，请选择此选项，而不要简单的将其标识为无效(\"-\"）。\n"
                                                               + "\n"
                                                               + "提示：\n"
                                                               + "此种情况为无效三退，并会与（标识为 \"-\" 的）普通无效三退条目有区分的统计方式。\n"
                                                               + "您也可以通过按键盘 \"SHIFT + 2\" 组合键，完成此操作。";

            this.UI_DataGrid_ContextMenu_Unconfirmed3.ToolTip = "功能：用户按了 \"3\" 选择了 \"退队\"，但是没有按 \"9\" 确认 或 重复确认。\n"
                                                               + "\n"
                                                               + "描述：\n"
                                                               + "点击后，标识为 \"退队 ※\"。\n"
                                                               + "\n"
                                                               + "建议：\n"
                                                               + "如果发现符合这种情况的三退，请选择此选项，而不要简单的将其标识为无效(\"-\"）。\n"
                                                               + "\n"
                                                               + "提示：\n"
                                                               + "此种情况为无效三退，并会与（标识为 \"-\" 的）普通无效三退条目有区分的统计方式。\n"
                                                               + "您也可以通过按键盘 \"SHIFT + 3\" 组合键，完成此操作。";

            // The Invalid text describes the "-" mark and its SHIFT + X shortcut.
            this.UI_DataGrid_ContextMenu_Invalid.ToolTip = "功能：确认三退无效。\n"
                                                          + "\n"
                                                          + "描述：\n"
                                                          + "点击后，标识为 \"-\"。\n"
                                                          + "\n"
                                                          + "提示：\n"
                                                          + "您也可以通过按键盘 \"SHIFT + X\" 键，完成此操作。";

            // 分析界面
            this.UI_Button_Analyze.ToolTip = "【分析】\n"
                                              + "\n"
                                              + "支持 \"单卡分析\" 和 \"多卡分析\"！\n"
                                              + "\n"
                                              + "1. 搜集与判断AutoCall拨打记录，对日志和录音进行初步整分析。\n" 
                                              + "2. 强制备份日志和录音文件。\n"
                                              + "3. 按用户设置清理内存卡。\n"
                                              + "\n"
                                              + "提示:\n"
                                              + "◆ 在未人工指定分析目录时，如果检测内存卡有效，会弹出单卡/多卡分析窗口。\n"
                                              + "◆ 在人工指定了分析目录时，会根据目录的结构来决定具体采用的分析模式（单卡/多卡）。";

            // 整理界面
            this.UI_Button_Finalize.ToolTip = "【整理】\n"
                                               + "\n"
                                               + "1. 按照人工复查的结果整理拨打记录。\n"
                                               + "2. 生成相关txt文件。\n"
                                               + "3. 生成 \"语音统计\" 和 \"时段统计\" 数据。";

            // The finalize-panel buttons get short single-line labels.
            this.UI_Button_OpenSanTuiTemplate.ToolTip = "三退模板";
            this.UI_Button_OpenFinalizeSetting.ToolTip = "整理选项";
            this.UI_Button_OpenFinalizeDirectory.ToolTip = "打开本次整理目录";
            this.UI_Button_Pin.ToolTip = "锁定整理界面：始终展开整理界面。";

            // SideBar - Function Buttons
            this.UI_SideBarButton_OpenAudioAnalysisWindow.ToolTip = "真相语音 - 统计分析";
            // The side-bar buttons get titles for the analysis, editor and generator windows they
            // open.
            this.UI_SideBarButton_OpenAudioCompareWindow.ToolTip = "真相语音 - 比较分析";
            this.UI_SideBarButton_OpenFourQuadrantAnalysisWindow.ToolTip = "真相语音 - 四象限分析";
            this.UI_SideBarButton_OpenTimeAnalysisWindow.ToolTip = "拨打时段 - 统计分析";
            this.UI_SideBarButton_OpenSMSEditorWindow.ToolTip = "AutoCall条件短信编辑器";
            this.UI_SideBarButton_OpenTaskGeneratorWindow.ToolTip = "AutoCall拨打任务生成器";
            // The two copy buttons' texts show the address the user is told is copied and explain
            // how to paste it with CTRL + V.
            this.UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress.ToolTip = "复制网址到剪切板\n"
                                                                            + "\n"
                                                                            + "大纪元退党中心 http://tuidang.epochtimes.com\n"
                                                                            + "您可以通过 \"CTRL + V\" 粘贴地址到浏览器地址栏中。";
            this.UI_SideBarButton_CopyMingHuiMailLinkAddress.ToolTip = "复制网址到剪切板\n"
                                                                      + "\n"
                                                                      + "明慧站内信箱 https://webmail.minghui.org\n"
                                                                      + "您可以通过 \"CTRL + V\" 粘贴地址到浏览器地址栏中。";
        }

        /// <summary>
        /// Turns hover help off in two ways. It sets the attached
        /// Class_ToolTipBehavior.ToolTipEnabledProperty to false on the window, then clears the
        /// data grid's context-menu tooltips one by one.
        /// </summary>
        private void DisableMainWindowToolTips()
        {
            // The value is set on the window itself. Whether it reaches child controls depends on
            // how Class_ToolTipBehavior defines that property.
            this.SetValue(Class_ToolTipBehavior.ToolTipEnabledProperty, false);

            // 复查条目快捷操作
            this.UI_DataGrid_ContextMenu_QuickConfirm.ToolTip = null;
            // After these are set to null, the texts from SetToolTips are gone until something
            // assigns them again. Setting the property back alone does not bring these tooltips
            // back.
            this.UI_DataGrid_ContextMenu_Confirmed1.ToolTip = null;
            this.UI_DataGrid_ContextMenu_Confirmed2.ToolTip = null;
            this.UI_DataGrid_ContextMenu_Confirmed3.ToolTip = null;
            this.UI_DataGrid_ContextMenu_Confirmed4.ToolTip = null;
            this.UI_DataGrid_ContextMenu_Unconfirmed1.ToolTip = null;
            this.UI_DataGrid_ContextMenu_Unconfirmed2.ToolTip = null;
            this.UI_DataGrid_ContextMenu_Unconfirmed3.ToolTip = null;
            this.UI_DataGrid_ContextMenu_Invalid.ToolTip = null;
        }
    }
}
