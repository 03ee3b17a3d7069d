/*
 * Runs the main window's two multi-step workflows, analyse and finalise, and the button and panel
 * state around them. Analyse starts in analyze_1st_Check, which saves current data, asks for
 * confirmation if an analysis already exists, and then hands on to step two. analyze_LastStep
 * clears the latest-result lists, writes the 打开.aca file and resets the list views. Finalise is a
 * chain: step one confirms, step three deletes old .txt files, and steps ten and eleven each run
 * on a BackgroundWorker whose completion handler starts the next step, so the output files are
 * written strictly in order. The didAnalyze, didFinalize and resultView_* fields are shared
 * between the workflows and the animated fold/unfold of the right-hand result column.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Microsoft.Win32;

namespace AutoCallAssistant
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /****************************************************************
         * 更改界面: 切换"快速定位按钮"和"播放按钮"的状态
         * **************************************************************/
        private void EnableQuickLocate_1_Button()
        {
            // Enabling swaps in the coloured image and dark text but never sets the label text, so
            // any time shown on the button must be written separately; only the disable path
            // resets it.
            UI_Button_OggPlayer_QuickLocate_1.IsEnabled = true;
            UI_Image_QuickLocate_1_ButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_QuickLocate_1_Enable_128x64.png", UriKind.Relative));
            UI_TextBlock_QuickLocate_1_Button.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        private void DisableQuickLocate_1_Button()
        {
            // Disabling also resets the label to "--:--", so a disabled button never shows a stale
            // time.
            UI_Button_OggPlayer_QuickLocate_1.IsEnabled = false;
            UI_Image_QuickLocate_1_ButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_QuickLocate_1_Disable_128x64.png", UriKind.Relative));
            UI_TextBlock_QuickLocate_1_Button.Text = "--:--";
            UI_TextBlock_QuickLocate_1_Button.Foreground = Brushes.Gainsboro;
        }

        private void EnableQuickLocate_2_Button()
        {
            UI_Button_OggPlayer_QuickLocate_2.IsEnabled = true;
            UI_Image_QuickLocate_2_ButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_QuickLocate_2_Enable_128x64.png", UriKind.Relative));
            UI_TextBlock_QuickLocate_2_Button.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        private void DisableQuickLocate_2_Button()
        {
            UI_Button_OggPlayer_QuickLocate_2.IsEnabled = false;
            UI_Image_QuickLocate_2_ButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_QuickLocate_2_Disable_128x64.png", UriKind.Relative));
            UI_TextBlock_QuickLocate_2_Button.Text = "--:--";
            UI_TextBlock_QuickLocate_2_Button.Foreground = Brushes.Gainsboro;
        }

        private void EnableWavPlayButton()
        {
            // The play button and its drop-down arrow are switched together, so both always show
            // the same enabled or disabled look.
            UI_Button_OggPlayer_WavPlay.IsEnabled = true;
            UI_Image_WavPlayButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_WavPlay_Enable_90x60.png", UriKind.Relative));
            UI_Path_WavPlayButtonDropDownArrow.Fill = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        private void DisableWavPlayButton()
        {
            UI_Button_OggPlayer_WavPlay.IsEnabled = false;
            UI_Image_WavPlayButtonImage.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/OggPlayer_WavPlay_Disable_90x60.png", UriKind.Relative));
            UI_Path_WavPlayButtonDropDownArrow.Fill = Brushes.Gainsboro;
        }

        /****************************************************************
         * 更改界面: 自动播放
         * **************************************************************/
        private void UI_CheckBox_AutoPlay_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true treats both unchecked and
            // indeterminate as off.
            if (UI_CheckBox_AutoPlay.IsChecked == true)
            {
                ShowHUD("开启", "自动播放");
            }
            else
            {
                ShowHUD("关闭", "自动播放");
            }
        }
       
        /****************************************************************
         * 文件操作: 分析 (Step.1) 检查已有文件。若存在文件，提醒是否新建分析文件夹
         * **************************************************************/
        private void analyze_1st_Check()
        {
            // The blue progress-bar style marks analysis, and finalize_1st_Check switches it to
            // green. Current data is saved before the user is asked anything, so cancelling below
            // loses nothing.
            this.UI_ProgressBar_Loading.Style = (Style)FindResource("Style_ProgressBar_Blue");
            UpdateAndSaveExistingDataAsXML_MainThread();


            // A confirmation is only asked for when an analysis has already been done; a first
            // analysis goes straight to step two.
            if (didAnalyze == true)
            {
                System.Windows.Forms.MessageBoxManager.Yes = "分析";
                System.Windows.Forms.MessageBoxManager.No = "取消";
                // MessageBoxManager relabels the Yes/No buttons only while registered, so it is
                // unregistered on both branches right after the dialog closes, before any other
                // message box can appear.
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result = MessageBox.Show("AutoCall助手会为您生成 \"新的整理目录\" ！\n\n现有的分析数据并不会丢失！您依然可以在整理文件夹内，通过 \"打开.aca\" 来浏览过去的分析数据。\n\n您确认要进行 \"分析\" 操作吗？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                if (result == MessageBoxResult.Yes)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    analyze_2nd_DeterminCurrentAnalyzePath();
                }
                else
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    this.UI_Label_Info.Content = "您刚刚取消了分析操作。";
                    this.UI_ProgressBar_Loading.Value = 0;
                }
            }
            else
            {
                analyze_2nd_DeterminCurrentAnalyzePath();
            }
        }

        /****************************************************************
         * 文件操作: 分析 (Step.LastStep) 创建.aca文件, 更改界面, 绑定.aca
         * **************************************************************/
        private void analyze_LastStep()
        {
            // The three latest-result lists are emptied so the next analysis starts from nothing.
            analysisList_Latest_Audio.Clear();
            analysisList_Latest_S0.Clear();
            analysisList_Latest_Time.Clear();


            // didAnalyze is set before the .aca file is written and the data is saved, so the save
            // already records the analysed state.
            didAnalyze = true;
            Create_aca_File();
            UpdateAndSaveExistingDataAsXML_MainThread();


            // 更改界面
            InTheEnd("分析完成！请在列表中进行人工复查。在复查确认无误后，单击 \"整理\" 继续。");
            // Setting ItemsSource to null and then back to the same list makes the ListBox re-read
            // a collection that was changed in place.
            logList.Clear();
            logList.Add("◆ 请选择列表中的复查条目。");
            logList.Add("◆ 用 \"鼠标右键\" 点击三退条目，在弹出菜单中完成各项操作。");
            this.UI_ListBox_LogView.ItemsSource = null;
            this.UI_ListBox_LogView.ItemsSource = logList;

            sms_Conversation.Clear();
            sms_Conversation.Add(new ShortMessageItem_Save { type = "3", content = "◆ 请选择列表中的复查条目。" });
            this.UI_ListBox_ShortMessageView.ItemsSource = null;
            this.UI_ListBox_ShortMessageView.ItemsSource = sms_Conversation;

            // After analysis the result column is folded and the pin is disabled. The pin only
            // becomes usable once finalize_LastStep has run.
            FoldResultView();
            this.UI_Button_Pin.IsEnabled = false;
            this.ShowHUD("成功", "分析完成");
        }

        // 创建文件关联
        private void CreateFileAssociation()
        {
            // All four extension mappings are written first, then SHChangeNotify is called once so
            // the shell is told about them.
            Create_aca_FileAssociation();
            Create_AudioAnalysis_FileAssociation();
            Create_S0Analysis_FileAssociation();
            Create_TimeAnalysis_FileAssociation();
            SHChangeNotify(0x08000000, 0x1000, IntPtr.Zero, IntPtr.Zero);
        }

        // 写入注册表，创建.aca文件关联
        private void Create_aca_FileAssociation()
        {
            // ".aca" ~> "AutoCallAssistant"
            RegistryKey tempKey = Registry.CurrentUser.OpenSubKey("Software", true);
            // Each level is created with CreateSubKey and then reopened writable with OpenSubKey,
            // walking HKCU\Software\Classes one key at a time. CreateSubKey on an existing key
            // keeps it as it is, so running this again is harmless.
            tempKey.CreateSubKey("Classes");

            tempKey = tempKey.OpenSubKey("Classes", true);
            tempKey.CreateSubKey(".aca");

            tempKey = tempKey.OpenSubKey(".aca", true);
            // The empty value name sets the key's default value, which points .aca at the
            // AutoCallAssistant class.
            tempKey.SetValue("", "AutoCallAssistant");
            tempKey.Close();

            // ~> "AutoCallAssistant" ~> 图标
            RegistryKey tempKey2 = Registry.CurrentUser.OpenSubKey("Software", true);
            tempKey2.CreateSubKey("Classes");

            tempKey2 = tempKey2.OpenSubKey("Classes", true);
            tempKey2.CreateSubKey("AutoCallAssistant");

            tempKey2 = tempKey2.OpenSubKey("AutoCallAssistant", true);
            tempKey2.CreateSubKey("DefaultIcon");

            tempKey2 = tempKey2.OpenSubKey("DefaultIcon", true);
            // The executable path is quoted so paths containing spaces still resolve as one icon
            // source.
            tempKey2.SetValue("", "\"" + System.Windows.Forms.Application.ExecutablePath + "\"");
            tempKey2.Close();

            // ~> "AutoCallAssistant" ~> 打开方式
            RegistryKey tempKey3 = Registry.CurrentUser.OpenSubKey("Software", true);
            tempKey3.CreateSubKey("Classes");

            tempKey3 = tempKey3.OpenSubKey("Classes", true);
            tempKey3.CreateSubKey("AutoCallAssistant");

            tempKey3 = tempKey3.OpenSubKey("AutoCallAssistant", true);
            tempKey3.CreateSubKey("shell");

            tempKey3 = tempKey3.OpenSubKey("shell", true);
            tempKey3.CreateSubKey("open");

            tempKey3 = tempKey3.OpenSubKey("open", true);
            tempKey3.CreateSubKey("command");

            tempKey3 = tempKey3.OpenSubKey("command", true);
            // The open command passes the double-clicked file as "%1", quoted like the executable,
            // so the program receives the .aca path as its first argument. Example:
            // "C:\App\AutoCallAssistant.exe" "D:\out\打开.aca".
            tempKey3.SetValue("", "\"" + System.Windows.Forms.Application.ExecutablePath + "\" \"%1\"");
            tempKey3.Close();
        }

        // 创建"打开.aca"
        private void Create_aca_File()
        {
            // Append mode with a single empty line leaves an existing 打开.aca untouched apart from
            // one blank line. The file exists only so it can be double-clicked through the .aca
            // association.
            using (StreamWriter writer = new StreamWriter(homeDirPath + "打开.aca", true, Encoding.GetEncoding("GB2312"), 512))
            {
                writer.WriteLine(string.Empty);
            }
        }

        // 写入注册表，创建.aa文件关联
        private void Create_AudioAnalysis_FileAssociation()
        {
            // ".aa" ~> "AutoCallAssistantAudioAnalysis"
            RegistryKey tempKey = Registry.CurrentUser.OpenSubKey("Software", true);
            // The .aa, .sa and .ta types below get only an extension mapping and an icon, with no
            // shell\open command, so these files show the program's icons but are not opened by
            // it.
            tempKey.CreateSubKey("Classes");

            tempKey = tempKey.OpenSubKey("Classes", true);
            tempKey.CreateSubKey(".aa");

            tempKey = tempKey.OpenSubKey(".aa", true);
            tempKey.SetValue("", "AutoCallAssistantAudioAnalysis");
            tempKey.Close();

            // ~> "AutoCallAssistantAudioAnalysis" ~> 图标
            RegistryKey tempKey2 = Registry.CurrentUser.OpenSubKey("Software", true);
            tempKey2.CreateSubKey("Classes");

            tempKey2 = tempKey2.OpenSubKey("Classes", true);
            tempKey2.CreateSubKey("AutoCallAssistantAudioAnalysis");

            tempKey2 = tempKey2.OpenSubKey("AutoCallAssistantAudioAnalysis", true);
            tempKey2.CreateSubKey("DefaultIcon");

            tempKey2 = tempKey2.OpenSubKey("DefaultIcon", true);
            // The icon comes from appStartupPath\Resource\Icon, not from the executable, so moving
            // the program without that folder leaves these file types without their icon.
            tempKey2.SetValue("", "\"" + appStartupPath + "\\Resource\\Icon\\aa.ico\"");
            tempKey2.Close();
        }

        // 写入注册表，创建.sa文件关联
        private void Create_S0Analysis_FileAssociation()
        {
            // ".sa" ~> "AutoCallAssistantS0Analysis"
            RegistryKey tempKey = Registry.CurrentUser.OpenSubKey("Software", true);
            tempKey.CreateSubKey("Classes");

            tempKey = tempKey.OpenSubKey("Classes", true);
            tempKey.CreateSubKey(".sa");

            tempKey = tempKey.OpenSubKey(".sa", true);
            tempKey.SetValue("", "AutoCallAssistantS0Analysis");
            tempKey.Close();

            // ~> "AutoCallAssistantS0Analysis" ~> 图标
            RegistryKey tempKey2 = Registry.CurrentUser.OpenSubKey("Software", true);
            tempKey2.CreateSubKey("Classes");

            tempKey2 = tempKey2.OpenSubKey("Classes", true);
            tempKey2.CreateSubKey("AutoCallAssistantS0Analysis");

            tempKey2 = tempKey2.OpenSubKey("AutoCallAssistantS0Analysis", true);
            tempKey2.CreateSubKey("DefaultIcon");

            tempKey2 = tempKey2.OpenSubKey("DefaultIcon", true);
            tempKey2.SetValue("", "\"" + appStartupPath + "\\Resource\\Icon\\sa.ico\"");
            tempKey2.Close();
        }

        // 写入注册表，创建.ta文件关联
        private void Create_TimeAnalysis_FileAssociation()
        {
            // ".ta" ~> "AutoCallAssistantTimeAnalysis"
            RegistryKey tempKey = Registry.CurrentUser.OpenSubKey("Software", true);
            tempKey.CreateSubKey("Classes");

            tempKey = tempKey.OpenSubKey("Classes", true);
            tempKey.CreateSubKey(".ta");

            tempKey = tempKey.OpenSubKey(".ta", true);
            tempKey.SetValue("", "AutoCallAssistantTimeAnalysis");
            tempKey.Close();

            // ~> "AutoCallAssistantTimeAnalysis" ~> 图标
            RegistryKey tempKey2 = Registry.CurrentUser.OpenSubKey("Software", true);
            tempKey2.CreateSubKey("Classes");

            tempKey2 = tempKey2.OpenSubKey("Classes", true);
            tempKey2.CreateSubKey("AutoCallAssistantTimeAnalysis");

            tempKey2 = tempKey2.OpenSubKey("AutoCallAssistantTimeAnalysis", true);
            tempKey2.CreateSubKey("DefaultIcon");

            tempKey2 = tempKey2.OpenSubKey("DefaultIcon", true);
            tempKey2.SetValue("", "\"" + appStartupPath + "\\Resource\\Icon\\ta.ico\"");
            tempKey2.Close();
        }

      
       
        /****************************************************************
         * 更改界面: 折叠结果 - 展开结果
         * **************************************************************/
        // 收起此面板
        private void FoldResultView()
        {
            // Folding runs only when the panel is unpinned, not already animating and currently
            // open. This keeps overlapping animations from starting on rapid mouse enter and
            // leave.
            if (resultView_IsPinned == false && resultView_IsMoving == false && resultView_IsFolded == false)
            {
                // The left column is reset to 1 star so the right column's star value is a plain
                // ratio against it. Passing a null animation removes any earlier one that would
                // otherwise keep holding the width.
                UI_ColumnDefinition_Left.Width = new GridLength(1, GridUnitType.Star);
                UI_ColumnDefinition_Right.BeginAnimation(ColumnDefinition.WidthProperty, null);

                var gla = new GridLengthAnimation();
                // After finalising, the open panel is wider (0.41 star) to show the result text.
                // Before that it is only 0.168 star.
                if (didFinalize)
                {
                    gla.From = new GridLength(0.41, GridUnitType.Star);
                } else
                {
                    gla.From = new GridLength(0.168, GridUnitType.Star);
                }
                // The folded width is a star ratio computed from the grid width so that it comes
                // out at about the same number of pixels. Example: ActualWidth 1160 gives 105 /
                // 1050 = 0.1 star next to the left column's 1 star. ActualWidth is a double, so
                // this is not integer division.
                gla.To = new GridLength(105 / (UI_Grid_Main.ActualWidth - 110), GridUnitType.Star);
                gla.Duration = new Duration(TimeSpan.FromMilliseconds(300));
                // Changed fires while the animation runs, so IsMoving stays true and blocks the
                // opposite call until Completed clears it and records the new folded state.
                gla.Changed += ((sdr, evt) =>
                {
                    resultView_IsMoving = true;
                });
                gla.Completed += ((sdr, evt) =>
                {
                    resultView_IsMoving = false;
                    resultView_IsFolded = true;
                });

                UI_ColumnDefinition_Right.BeginAnimation(ColumnDefinition.WidthProperty, gla);
            }
        }
        // 展开此面板
        private void UnfoldResultView()
        {
            // This mirrors FoldResultView: it only runs when unpinned, idle and folded, and goes
            // from the pixel-based folded ratio to 0.41 or 0.168 star depending on didFinalize.
            if (resultView_IsPinned == false && resultView_IsMoving == false && resultView_IsFolded == true)
            {
                UI_ColumnDefinition_Left.Width = new GridLength(1, GridUnitType.Star);
                UI_ColumnDefinition_Right.BeginAnimation(ColumnDefinition.WidthProperty, null);

                var gla = new GridLengthAnimation();
                gla.From = new GridLength(105 / (UI_Grid_Main.ActualWidth - 110), GridUnitType.Star);
                if (didFinalize)
                {
                    gla.To = new GridLength(0.41, GridUnitType.Star);
                } else
                {
                    gla.To = new GridLength(0.168, GridUnitType.Star);
                }               
                gla.Duration = new Duration(TimeSpan.FromMilliseconds(300));
                gla.Changed += ((sdr, evt) =>
                {
                    resultView_IsMoving = true;
                });
                gla.Completed += ((sdr, evt) =>
                {
                    resultView_IsMoving = false;
                    resultView_IsFolded = false;
                });

                UI_ColumnDefinition_Right.BeginAnimation(ColumnDefinition.WidthProperty, gla);
            }
        }

        // 图标效果
        private void UI_Grid_RightPart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The finalize button follows the column width while the column is folded to about 101
            // px or less, and is capped at 100 px once the column is wider.
            if (UI_Grid_RightPart.ActualWidth <= 101)
            {
                UI_Button_Finalize.Width = UI_Grid_RightPart.ActualWidth;
            }
            else
            {
                UI_Button_Finalize.Width = 100;
            }
        }

        private void UI_Button_Finalize_MouseEnter(object sender, MouseEventArgs e)
        {
            // The panel opens on hover over the finalize button only after an analysis exists, so
            // nothing unfolds on an empty session.
            if (didAnalyze)
            {
                UnfoldResultView();
            }
        }

        private void UI_Grid_RightPart_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering over the whole right part unfolds it only after finalising, when there are
            // results to show. Before that, only the finalize button itself triggers unfolding.
            if (didFinalize)
            {
                UnfoldResultView();
            }
        }

        private void UI_Grid_RightPart_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the panel asks it to fold after an analysis. FoldResultView ignores the
            // request while the panel is pinned.
            if (didAnalyze)
            {
                FoldResultView();
            }
        }

        // 锁定或取消锁定结果面板
        private void UI_Button_Pin_Click(object sender, RoutedEventArgs e)
        {
            // The pin toggles resultView_IsPinned, which both fold methods check, and updates the
            // icon and tooltip to describe what the next click will do.
            if (resultView_IsPinned)
            {
                ShowHUD("允许自动收起整理界面", "取消锁定");
                resultView_IsPinned = false;
                UI_Image_Pin.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/Unpin_14x14.png", UriKind.Relative));
                UI_Button_Pin.ToolTip = "锁定整理界面：始终展开整理界面。";
            }
            else
            {
                ShowHUD("始终展开整理界面", "锁定");
                resultView_IsPinned = true;
                UI_Image_Pin.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/Pin_14x14.png", UriKind.Relative));
                UI_Button_Pin.ToolTip = "取消锁定整理界面：当鼠标移出整理区域时，自动收起整理界面。";
            }
        }

        /****************************************************************
         * 文件操作: 整理 (Step.3) 删除之前可能已经生成的txt文件
         * **************************************************************/
        private void finalize_3rd_DeletedGeneratedFiles()
        {
            // The list views are detached before the files are deleted, so they show nothing while
            // finalising runs.
            ShowHUD("请稍候", "正在整理");
            this.UI_ListBox_LogView.ItemsSource = null;
            this.UI_ListBox_ShortMessageView.ItemsSource = null;

            /* Try:运行到此步骤，此时会自动读取整理目录内的文件。删除之前生成的文件。若此目录被更改（例如用户删除此目录），则会抛出异常 */
            bool hasCatchException = false;
            string ex_Message = string.Empty;
            // Every .txt in homeDirPath is removed, not only those from earlier runs. Steps ten
            // and eleven rename "（-）" files to names with counts, and File.Move throws if the
            // target already exists, so old outputs must be gone first.
            try
            {
                DirectoryInfo di = new DirectoryInfo(homeDirPath);
                FileInfo[] fi = di.GetFiles();
                foreach (FileInfo singleFile in fi)
                {
                    if (singleFile.Extension == ".txt")
                    {
                        singleFile.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                hasCatchException = true;
                ex_Message = ex.Message;
            }
            finally
            {
                // Errors are only collected inside the try. The finally block either shows the
                // message and restores the buttons and progress bar, or continues to step four, so
                // the chain never goes on after a failed delete.
                if (hasCatchException)
                {
                    MessageBox.Show(ex_Message + "\n\n整理失败！\n\n您可能删除了整理文件夹，AutoCall助手没有找到相关文件夹和文件。\n\n请从新 \"分析\" （从第一步开始）！", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    this.UI_Button_Analyze.IsEnabled = true;
                    this.UI_Button_Finalize.IsEnabled = true;
                    this.UI_Label_Info.Content = "整理失败！没有找到相关文件夹和文件。请从新 \"分析\" （从第一步开始）!";
                    this.UI_ProgressBar_Loading.Value = 0;
                }
                else
                {
                    finalize_4th_ClassifySanTuiResult();
                }
            }
        }

        /****************************************************************
         * 文件操作: 整理 (Step.11) 生成所有有效的号码
         * **************************************************************/
        private void finalize_11th_GenerateAllValidFile()
        {
            // Runs on a BackgroundWorker. ProgressChanged and RunWorkerCompleted are raised back
            // on the UI thread, which is why the label and progress bar can be set there.
            // Completion always starts step twelve, whether or not a file was written.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += new DoWorkEventHandler(
                    delegate(object sender, DoWorkEventArgs e)
                    {
                        // 所有有效的电话
                        if (shouldFinalizeAllValidPhoneNumbers)
                        {
                            // The file is first written with "（-）" in its name and renamed to the
                            // real count at the end, because the count is only known after both
                            // loops.
                            string path_AllValidPhoneNumber = this.homeDirPath + "◆ 所有有效电话（-）.txt";
                            // A task-log row counts as valid when its fourth column equals the
                            // negated maximum dial wait. Example: maxDialWaitingTime 30 gives
                            // "-30", and the phone number in column nine, li[8], is written.
                            string unavailableDialTimes = "-" +this.maxDialWaitingTime.ToString();
                            int bool_IsValid_Amount = 0;

                            // "振铃时间: xx秒" 不满足，则忽略
                            foreach (string[] li in sanTuiList_TaskInfo)
                            {
                                // A short or malformed row throws (for example IndexOutOfRange on
                                // li[8]). It is reported in a message box and the loop goes on
                                // with the next row.
                                try
                                {
                                    if (li[3] == unavailableDialTimes)
                                    {
                                        bool_IsValid_Amount++;
                                        // Each number reopens the file in append mode, so lines
                                        // are added in order across both loops without keeping a
                                        // writer open.
                                        using (StreamWriter writer = new StreamWriter(path_AllValidPhoneNumber, true, Encoding.GetEncoding("GB2312"), 512))
                                        {
                                            writer.WriteLine(li[8]);
                                            // Progress is always reported as 70; the number itself
                                            // travels in UserState and is shown in the label.
                                            bgw.ReportProgress(70, li[8]);
                                        }
                                    }
                                } 
                                catch(Exception ex)
                                {
                                    System.Windows.Forms.MessageBoxManager.OK = "OK";
                                    System.Windows.Forms.MessageBoxManager.Register();
                                    MessageBoxResult result = MessageBox.Show("在解析 任务日志.txt 时发生错误:\n\n" + ex.Message + "\n\n请勿人工改动: 任务日志.txt 与 运行记录.txt\n改动这些文件，有可能造成解析失败。\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                                    if (result == MessageBoxResult.OK)
                                    {
                                        System.Windows.Forms.MessageBoxManager.Unregister();
                                    }
                                }
                            }
                            
                            // "是否是三退号码" 不满足，则忽略
                            foreach (SanTuiItem item in sanTuiList_Rearranged.GroupBy(x => x.phoneNumber).Select(x => x.First())) 
                            {
                                if (item.sanTuiStatus != "退党团队"
                                    && item.sanTuiStatus != "退党团"
                                    && item.sanTuiStatus != "退党队"
                                    && item.sanTuiStatus != "退党"
                                    && item.sanTuiStatus != "退团队"
                                    && item.sanTuiStatus != "退团"
                                    && item.sanTuiStatus != "退队"
                                    && item.sanTuiStatus != "同意三退")
                                {
                                    bool_IsValid_Amount++;
                                    using (StreamWriter writer = new StreamWriter(path_AllValidPhoneNumber, true, Encoding.GetEncoding("GB2312"), 512))
                                    {
                                        writer.WriteLine(item.phoneNumber);
                                        bgw.ReportProgress(70, item.phoneNumber);
                                    }
                                }
                            }
                            
                            // 若为0，则报告
                            if (bool_IsValid_Amount == 0)
                            {
                                using (StreamWriter writer = new StreamWriter(path_AllValidPhoneNumber, true, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    writer.WriteLine("没有发现该类拨打记录!");
                                    bgw.ReportProgress(70, "没有发现该类拨打记录!");
                                }
                            }

                            // The rename puts the count into the name. Example: 12 numbers turn "◆
                            // 所有有效电话（-）.txt" into "◆ 所有有效电话（12）.txt".
                            File.Move(path_AllValidPhoneNumber, path_AllValidPhoneNumber.Replace("（-）", "（" + bool_IsValid_Amount + "）"));  
                        }
 

                        // The worker sleeps 100 ms before finishing, so the last progress message
                        // is seen before the next step starts.
                        Thread.Sleep(100);
                    });
            bgw.ProgressChanged += new ProgressChangedEventHandler(
                    delegate(object sender, ProgressChangedEventArgs e)
                    {
                        // Line breaks are removed from the reported text so the status label stays
                        // on one line.
                        this.UI_Label_Info.Content = "正在整理所有有效的电话: " + e.UserState.ToString().Replace("\n", "") + "...请耐心等待！";
                        this.UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                    });
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    delegate(object sender, RunWorkerCompletedEventArgs e)
                    {                       
                        analyze_15th_Stastistics();

                    });
            bgw.RunWorkerAsync();
        }
        /****************************************************************
         * 文件操作: 整理 (Step.10) 生成所有三退号码
         * **************************************************************/
        private void finalize_10th_GenerateAllSanTuiFile()
        {
            // The agreed-numbers text box is emptied on the UI thread before the worker starts,
            // because ProgressChanged appends each number to it.
            this.UI_TextBox_ResultView_AllSanTui.Text = string.Empty;

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += new DoWorkEventHandler(
                    delegate(object sender, DoWorkEventArgs e)
                    {
                        // 所有三退电话
                        if (shouldFinalizeAllSanTuiPhoneNumbers)
                        {
                            string path_AllSanTuiPhoneNumber = this.homeDirPath + "◆ 所有三退电话（-）.txt";
                            int bool_IsSanTui_Amount = 0;

                            // Succeeded items are reduced to one per phone number, so a number
                            // reviewed several times appears once, and each one adds 1 to the
                            // count used in the file name.
                            foreach (SanTuiItem item in sanTuiList_Succeeded.GroupBy(x => x.phoneNumber).Select(x => x.First()))
                            {
                                bool_IsSanTui_Amount++;
                                using (StreamWriter writer = new StreamWriter(path_AllSanTuiPhoneNumber, true, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    writer.WriteLine(item.phoneNumber);
                                    bgw.ReportProgress(70, item.phoneNumber);
                                }
                            }

                            // 若为0，则报告
                            if (bool_IsSanTui_Amount == 0)
                            {
                                using (StreamWriter writer = new StreamWriter(path_AllSanTuiPhoneNumber, true, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    writer.WriteLine("没有发现该类拨打记录!");
                                    bgw.ReportProgress(70, "没有发现该类拨打记录!");
                                }
                            }

                            // The count in the name is the number of distinct numbers, not
                            // counting the placeholder. Example: 5 distinct numbers give "◆
                            // 所有三退电话（5）.txt".
                            File.Move(path_AllSanTuiPhoneNumber, path_AllSanTuiPhoneNumber.Replace("（-）", "（" + bool_IsSanTui_Amount + "）"));
                        }

                        Thread.Sleep(100);
                    });
            bgw.ProgressChanged += new ProgressChangedEventHandler(
                    delegate(object sender, ProgressChangedEventArgs e)
                    {
                        this.UI_Label_Info.Content = "正在整理所有三退电话: " + e.UserState.ToString().Replace("\n", string.Empty);
                        this.UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                        // The text box is built one line per report, so it ends with the same
                        // lines as the file, including the placeholder when there were none.
                        this.UI_TextBox_ResultView_AllSanTui.Text = this.UI_TextBox_ResultView_AllSanTui.Text + e.UserState + "\n";
                    });
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    delegate(object sender, RunWorkerCompletedEventArgs e)
                    {
                        // Step eleven starts only after this worker has finished, so the two
                        // output files are never written at the same time.
                        finalize_11th_GenerateAllValidFile();
                    });

            bgw.RunWorkerAsync();
        }

        /****************************************************************
         * 文件操作: 整理 (Step.1) 检查已有文件。若存在文件，提醒是否继续整理
         * **************************************************************/
        private void finalize_1st_Check()
        {
            // The green style marks finalising, in contrast to the blue used by analysis. Data is
            // saved before any prompt.
            this.UI_ProgressBar_Loading.Style = (Style)FindResource("Style_ProgressBar_Green");
            UpdateAndSaveExistingDataAsXML_MainThread();


            // The overwrite warning only appears when finalising has been done before and
            // shouldCompleteFinalize is set. In every other case the method goes straight to step
            // two.
            if (didFinalize == true)
            {
                if (shouldCompleteFinalize == true)
                {
                    System.Windows.Forms.MessageBoxManager.Yes = "整理";
                    System.Windows.Forms.MessageBoxManager.No = "取消";
                    System.Windows.Forms.MessageBoxManager.Register();
                    MessageBoxResult result = MessageBox.Show("从新整理会刷新所有之前生成的txt文件，以及语音/时段分析数据。\n\n您确认要进行 \"整理\" 操作吗？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    if (result == MessageBoxResult.Yes)
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                        finalize_2nd_CheckPendingItems();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                        this.UI_Label_Info.Content = "您刚刚取消了整理操作。";
                        this.UI_ProgressBar_Loading.Value = 0;
                    }
                }
                else
                {
                    finalize_2nd_CheckPendingItems();
                }
            }
            else
            {
                finalize_2nd_CheckPendingItems();
            }
        }

        /****************************************************************
         * 文件操作: 整理 (Step.LastStep) 设置整理状态, 更改界面, 解除锁定, 保持整理界面展开
         * **************************************************************/       
        private void finalize_LastStep()
        {
            // didFinalize is set first so the UnfoldResultView call below opens the panel to the
            // wider 0.41 star.
            didFinalize = true;

            logList.Clear();
            logList.Add("◆ 若整理结果有误，您可以灵活修改复查列表，然后从新整理。");
            this.UI_ListBox_LogView.ItemsSource = null;
            this.UI_ListBox_LogView.ItemsSource = logList;

            sms_Conversation.Clear();
            sms_Conversation.Add(new ShortMessageItem_Save { type = "3", content = "◆ 请选择列表中的复查条目。" });
            this.UI_ListBox_ShortMessageView.ItemsSource = null;
            this.UI_ListBox_ShortMessageView.ItemsSource = sms_Conversation;

            InTheEnd("整理完成！");
            this.UI_Button_Pin.IsEnabled = true;


            // IsFolded is forced to true so UnfoldResultView's guard lets it run. IsPinned is only
            // set after the call, because a pinned panel would be skipped. Setting IsFolded back
            // to false right away matches the state the animation's Completed handler records.
            resultView_IsFolded = true;
            UnfoldResultView();
            resultView_IsFolded = false;
            resultView_IsPinned = true;
            UI_Image_Pin.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/Pin_14x14.png", UriKind.Relative));
            UI_Button_Pin.ToolTip = "取消锁定整理界面：当鼠标移出整理区域时，自动收起整理界面。";
            // The data is saved last, so the stored state includes didFinalize and the pinned
            // panel.
            UpdateAndSaveExistingDataAsXML_MainThread();
            ShowHUD("成功", "整理完成");
        }
    }
}
