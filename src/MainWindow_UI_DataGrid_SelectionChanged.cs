/*
 * Loads everything needed to review a call when the recheck grid's current row changes. It stops
 * playback and resets the player state. It then takes the item's recording and any matching .wav
 * files from the 录音 folder under homeDirPath. Next it reads the item's split log line by line to
 * fill the log list and to compute up to two jump points, measured in seconds from the start of
 * the recording. Finally it collects the text messages for the item's phone number. GetVisualChild
 * is a separate helper that finds the first element of a given type in the visual tree.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.IO;
using System.Windows.Media.Effects;
using System.Data.SQLite;
using System.Windows.Forms;



namespace AutoCallAssistant
{
    public partial class MainWindow
    {
        private void UI_DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler can fire before data is bound; nothing happens until ItemsSource is set.
            if (this.UI_DataGrid_Recheck.ItemsSource != null)
            {
                try
                {
                    UI_DataGrid_Recheck.UpdateLayout();

                    // CurrentItem is read, not SelectedItem; a row that is not a SanTuiItem gives
                    // null and the whole refresh is skipped.
                    SanTuiItem selectedItem = this.UI_DataGrid_Recheck.CurrentItem as SanTuiItem;
                    if (selectedItem != null)
                    {
                        recheckDataGridSelectedIndex = UI_DataGrid_Recheck.SelectedIndex;

                        // 停止播放
                        this.OggPlayer_Stop();

                        // 重置前进和后退按钮
                        this.DisableQuickLocate_1_Button();
                        this.DisableQuickLocate_2_Button();
                        this.DisableWavPlayButton();

                        wav_DropDownMenu.Items.Clear();

                        // -1 means "not found yet"; the log scan below fills these in, and each
                        // stays -1 when its log line is absent.
                        oggPlayer_RelativeStartTime = -1;
                        keyPoint_1st_Sec = -1;
                        keyPoint_2nd_Sec = -1;

                        // 显示单条录音
                        string audioFilePath = this.homeDirPath + "录音\\" + selectedItem.recordingFileName;
                        // Cleared first so a missing recording does not leave the previous row's
                        // path for the player.
                        oggPlayer_OggFilePath = string.Empty;
                        if (System.IO.File.Exists(audioFilePath))
                        {
                            oggPlayer_OggFilePath = audioFilePath;
                        }

                        UI_Label_OggPlayer_AbsoluteDuration.Content = "00:00";
                        UI_Label_OggPlayer_RelativeDuration.Content = "00:00";
                        UI_Label_OggPlayer_AbsoluteCurrentPosition.Content = "00:00";
                        UI_Label_OggPlayer_RelativeCurrentPosition.Content = "00:00";

                        System.IO.DirectoryInfo wavFileDir = new System.IO.DirectoryInfo(this.homeDirPath + "录音\\");
                        foreach (System.IO.FileInfo iFile in wavFileDir.GetFiles())
                        {
                            // The extension check is case-sensitive, so ".WAV" files are skipped;
                            // any file whose name contains itemAlias is listed. GetFiles throws if
                            // the folder is missing, and the catch below reports it.
                            if (iFile.Extension == ".wav" && iFile.Name.Contains(selectedItem.itemAlias))
                            {
                                AddWavDropDownItem(iFile.Name);
                                EnableWavPlayButton();
                            }
                        }

                        // 显示单条日志
                        logList.Clear();

                        string logFilePath = this.homeDirPath + "数据\\运行记录分割\\" + selectedItem.logFileName;
                        if (System.IO.File.Exists(logFilePath))
                        {
                            // Read as GB2312; any other encoding would garble the Chinese keywords
                            // searched for below, so the start time and jump points would not be
                            // found.
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(logFilePath, Encoding.GetEncoding("GB2312")))
                            {
                                string readedLine = null;
                                while ((readedLine = reader.ReadLine()) != null)
                                {
                                    logList.Add(readedLine);

                                    // 搜索录音开始的Epoch时间
                                    if (readedLine.Contains("开始录音"))
                                    {
                                        // Depends on the recording-start line appearing before the
                                        // detection lines; if it has not been seen yet, the
                                        // offsets below are computed from -1.
                                        oggPlayer_RelativeStartTime = this.CalculateTimeFromLogLine(readedLine);
                                    }

                                    // 锁定说好检测，这个是回访点。
                                    if (readedLine.Contains("说好检测"))
                                    {
                                        // The enabled state of button 1 acts as the "first
                                        // detection already seen" flag, which is why the button
                                        // was disabled before the scan.
                                        if (UI_Button_OggPlayer_QuickLocate_1.IsEnabled == false)
                                        {
                                            // If CalculateTimeFromLogLine gives 1000 for the start
                                            // and 1040 here, the jump point is 1040 - 1000 - 23 =
                                            // 17.
                                            keyPoint_1st_Sec = (this.CalculateTimeFromLogLine(readedLine) - oggPlayer_RelativeStartTime) - 23;

                                            UI_TextBlock_QuickLocate_1_Button.Text = GenerateTimeString(keyPoint_1st_Sec);
                                            EnableQuickLocate_1_Button();
                                        }
                                        else
                                        {
                                            // Every later detection overwrites point 2, so with
                                            // three detections it comes from the last one; here 25
                                            // is subtracted, so 1100 against a start of 1000 gives
                                            // 75.
                                            keyPoint_2nd_Sec = (this.CalculateTimeFromLogLine(readedLine) - oggPlayer_RelativeStartTime) - 25;

                                            UI_TextBlock_QuickLocate_2_Button.Text = GenerateTimeString(keyPoint_2nd_Sec);
                                            EnableQuickLocate_2_Button();
                                        }                                      
                                    }
                                }
                            }

                            // 重新绑定数据源以刷新显示。
                            this.UI_ListBox_LogView.ItemsSource = null;
                            this.UI_ListBox_LogView.ItemsSource = logList;

                            UI_Label_Info.Content = String.Format("接听时长: {0}         运营商: {1}         语音: {2}         录音: {3}", selectedItem.durationString, selectedItem.ispInfo, selectedItem.audioMP3, selectedItem.recordingFileName);
                        }
                        else
                        {
                            MessageBoxManager.OK = "OK";
                            MessageBoxManager.Register();

                            // Reached when the split log file is missing; the message list and
                            // autoplay below still run.
                            MessageBoxResult boxResult = System.Windows.MessageBox.Show("在显示单条日志时发生错误:\n\n请勿人工改动: 任务日志.txt 与 运行记录.txt\n改动这些文件，有可能造成解析失败。\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                            if (boxResult == MessageBoxResult.OK)
                            {
                                MessageBoxManager.Unregister();
                            }
                        }

                        // 显示短信列表
                        sms_Conversation.Clear();

                        foreach (ShortMessageItem_Save iItem in this.shortMessageList)
                        {
                            // Substring match: a stored number that contains the selected number
                            // anywhere is included, and an empty selected number matches every
                            // message.
                            if (iItem.phoneNumber.Contains(selectedItem.phoneNumber))
                            {
                                this.sms_Conversation.Add(iItem);
                            }
                        }

                        if (sms_Conversation.Count == 0)
                        {
                            // A placeholder entry with type "3" keeps the list from appearing
                            // empty.
                            ShortMessageItem_Save dummyItem = new ShortMessageItem_Save();
                            dummyItem.type = "3";
                            dummyItem.content = "（没有产生短信）";
                            sms_Conversation.Add(dummyItem);
                        }

                        this.UI_ListBox_ShortMessageView.ItemsSource = null;
                        this.UI_ListBox_ShortMessageView.ItemsSource = sms_Conversation;

                        // 自动播放录音
                        if (UI_CheckBox_AutoPlay.IsChecked == true)
                        {
                            // Calls the click handler directly with null sender and args, after
                            // oggPlayer_OggFilePath has been set above.
                            UI_Button_OggPlayer_Play_Click(null, null);
                        }
                    }
                }
                catch (Exception msg)
                {
                    // Any failure above ends up here, such as a missing 录音 folder; state that was
                    // already reset stays reset.
                    MessageBoxManager.OK = "OK";
                    MessageBoxManager.Register();

                    MessageBoxResult boxResult = System.Windows.MessageBox.Show("在显示单条日志时发生错误:\n\n" + msg.Message + "\n\n请勿人工改动: 任务日志.txt 与 运行记录.txt\n改动这些文件，有可能造成解析失败。\n\n如果您无法解决，可以在天地行论坛上反馈和讨论。这样也能帮助完善软件的功能。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                    if (boxResult == MessageBoxResult.OK)
                    {
                        MessageBoxManager.Unregister();
                    }
                }
            }
        }


        // 在可视树中查找指定类型的子元素
        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first: each child is tested, then its own subtree, before the next sibling;
            // the first match is returned, and default(T), which is null, when none exists.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; ++i)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                var childType = v as T;
                if (childType == null)
                {
                    // A non-null result from the subtree stops the loop at the check below.
                    child = GetVisualChild<T>(v);
                }
                else
                {
                    return (T)childType;
                }

                if (child != null)
                {
                    break;
                }
            }

            return child;
        }
    }
}
