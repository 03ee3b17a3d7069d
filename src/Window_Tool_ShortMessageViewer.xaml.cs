/*
 * Lists the distinct phone numbers found in the main window's shortMessageList, optionally
 * filtered, and shows the messages of the selected number. GenerateDataList rebuilds
 * phoneNumberList on a BackgroundWorker and binds it when done. The two checkbox handlers flip
 * their flags and call it again, and Window_Initialized sets the starting flags before the first
 * call. Selecting a number fills sms_Conversation on a second worker. Lists are rebound by setting
 * ItemsSource to null first, so the ListBox rereads a plain List.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using System.Threading;

namespace AutoCallAssistant
{
    /// <summary>
    /// Window_Tool_ShortMessageViewer.xaml 的交互逻辑
    /// </summary>
    public partial class Window_Tool_ShortMessageViewer : Window
    {
        /// <summary>
        /// The application's main window; its shortMessageList is the only data read here, and its
        /// shortMessageViewerWindow is cleared on close.
        /// </summary>
        private MainWindow appMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
        /// <summary>
        /// These flags mirror the two checkboxes. The click handlers toggle them instead of reading
        /// IsChecked, so they match the boxes only because Window_Initialized sets each flag
        /// together with its box.
        /// </summary>
        private bool shouldOnlyDisplaySentConversation = false;
        private bool shouldFilterISP_n_ADS = false;
        /// <summary>
        /// Messages of the currently selected number; cleared and refilled on each selection.
        /// </summary>
        private List<ShortMessageItem_Save> sms_Conversation = new List<ShortMessageItem_Save>();
        /// <summary>
        /// One display entry per distinct number, rebuilt by GenerateDataList and bound to the left
        /// list.
        /// </summary>
        private List<ShortMessageItem_Display> phoneNumberList = new List<ShortMessageItem_Display>();
        /// <summary>
        /// Counts GenerateDataList calls; only the newest load binds its result.
        /// </summary>
        private int dataListGeneration = 0;

        public Window_Tool_ShortMessageViewer()
        {
            InitializeComponent();
        }



        private void UI_CheckBox_OnlyDisplaySentConversation_Click(object sender, RoutedEventArgs e)
        {
            if (shouldOnlyDisplaySentConversation)
            {
                shouldOnlyDisplaySentConversation = false;
            }
            else
            {
                shouldOnlyDisplaySentConversation = true;
            }

            // Rebuilds the whole number list with the new flag; GenerateDataList also empties the
            // conversation pane.
            GenerateDataList();
        }
        private void UI_CheckBox_FilterISP_n_ADS_Click(object sender, RoutedEventArgs e)
        {
            if (shouldFilterISP_n_ADS)
            {
                shouldFilterISP_n_ADS = false;
            }
            else
            {
                shouldFilterISP_n_ADS = true;
            }

            GenerateDataList();
        }




        private void UI_ListBox_PhoneNumbers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShortMessageItem_Display toBeDisplayed = (ShortMessageItem_Display)UI_ListBox_PhoneNumbers.SelectedItem;
            // SelectedItem is null when the list is cleared or rebound, so that case does nothing.
            if (toBeDisplayed != null)
            {
                UI_Label_Info.Content = "正在检索短信对话...";

                // The old conversation is unbound before the worker fills a new list.
                UI_ListBox_Conversation.ItemsSource = null;
                List<ShortMessageItem_Save> foundMessages = new List<ShortMessageItem_Save>();

                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;
                bgw.DoWork += new DoWorkEventHandler((sender2, e2) => 
                {
                    Thread.Sleep(1);

                    foreach (ShortMessageItem_Save eachItem in appMainWindow.shortMessageList)
                    {
                        // Matches by substring, so selecting 13800000000 also pulls in messages
                        // stored under +8613800000000.
                        if (eachItem.phoneNumber.Contains(toBeDisplayed.phoneNumber))
                        {
                            foundMessages.Add(eachItem);
                        }
                    }
                });
                bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((sender2, e2) =>
                    {
                        if (!object.ReferenceEquals(UI_ListBox_PhoneNumbers.SelectedItem, toBeDisplayed))
                        {
                            return;
                        }
                        UI_Label_Info.Content = "短信加载完毕！";

                        UI_ListBox_Conversation.ItemsSource = null;
                        // Rebinding after null makes the ListBox reread the list that the worker
                        // filled.
                        sms_Conversation = foundMessages;
                        UI_ListBox_Conversation.ItemsSource = sms_Conversation;
                    });
                bgw.RunWorkerAsync();
            }
        }





        private void Window_Initialized(object sender, EventArgs e)
        {
            this.FontFamily = appMainWindow.FontFamily;

            #region 设置控件 Notification

            UI_TextBox_Notification.Text = "◆ AutoCall 1.7或更高的版本，才支持手机短信浏览功能。" +
                                           "\n◆ 为了避免短信数据库变得过于庞大，建议您定期清理手机短信。";

            UI_Image_ToolTip_ClearSMS.ToolTip = "因为手机开机后，可能马上会收到短信。如果开机后清理手机短信的话，很可能会把刚收到的重要短信一起删除。" +
                                                "\n\n为了避免上述问题，清理手机短信的建议方法是：" +
                                                "\n1. 在拨打真相电话前，开机时，先不要插sim卡，这样就不会收到新短信。" +
                                                "\n2. 按照常规方式，删除手机上的所有短信。" +
                                                "\n3. 插入sim卡开机，正常拨打真相电话。";

            //重要筛选项：只显示我发送过的短信
            UI_CheckBox_OnlyDisplaySentConversation.ToolTip = "勾选后，左侧电话列表中，将只会显示我方（AutoCall）曾经发送过短信的短信对话。";
            //ISP & ADS 过滤项
            UI_CheckBox_FilterISP_n_ADS.ToolTip = "勾选后，会过滤掉 \"10010\"，\"10086\" 以及广告等号码。";
            // Filtering starts on, and the flag is set with it, so the first click turns it off.
            UI_CheckBox_FilterISP_n_ADS.IsChecked = true;
            shouldFilterISP_n_ADS = true;

            //初始化
            UI_CheckBox_OnlyDisplaySentConversation.IsChecked = false;
            shouldOnlyDisplaySentConversation = false;
            // Both lists stay disabled until a load finds messages; the completion handler in
            // GenerateDataList enables them.
            UI_ListBox_PhoneNumbers.IsEnabled = false;
            UI_ListBox_Conversation.IsEnabled = false;

            #endregion

            GenerateDataList();
        }





        private void Window_Closed(object sender, EventArgs e)
        {
            appMainWindow.Focus();
            appMainWindow.shortMessageViewerWindow = null;
        }

        

        /// <summary>
        /// The white label with black shadow is used while loading. SetStatusBarInfo_Black restores
        /// dark text with a light shadow when the worker finishes.
        /// </summary>
        private void SetStatusBarInfo_White()
        {
            //设置控件 Status Bar
            UI_Label_Info.Foreground = System.Windows.Media.Brushes.White;
            UI_Label_InfoShadow.Color = System.Windows.Media.Color.FromRgb(0, 0, 0);
        }
        private void SetStatusBarInfo_Black()
        {
            //设置控件 Status Bar
            UI_Label_Info.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(50, 50, 50));
            UI_Label_InfoShadow.Color = System.Windows.Media.Color.FromRgb(241, 246, 250);
        }

        public void GenerateDataList()
        {
            // Clears both panes; the worker builds a new list that replaces phoneNumberList when
            // done.
            UI_ListBox_Conversation.ItemsSource = null;
            UI_ListBox_PhoneNumbers.ItemsSource = null;
            List<ShortMessageItem_Display> builtList = new List<ShortMessageItem_Display>();
            int generation = ++dataListGeneration;

            SetStatusBarInfo_White();
            

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += new DoWorkEventHandler((sender, e) =>
                {
                    // With no messages the worker does nothing, and the completion handler shows
                    // the empty notice.
                    if (appMainWindow.shortMessageList.Count > 0)
                    {
                        bgw.ReportProgress(10, "这个在加载短信...");
                        Thread.Sleep(100);


                        // Keeps one representative message per distinct phoneNumber, in the order
                        // each number first appears, since GroupBy preserves that order.
                        var mySearchResult = from eachItem in appMainWindow.shortMessageList
                                             group eachItem by eachItem.phoneNumber into EachGroup
                                             select EachGroup.First();


                        foreach (ShortMessageItem_Save eachItem in mySearchResult)
                        {
                            ShortMessageItem_Display smsItem = new ShortMessageItem_Display();

                            smsItem.phoneNumber = eachItem.phoneNumber;
                            smsItem.timeStamp = eachItem.timeStamp;
                            smsItem.type = eachItem.type;
                            // sentStatus starts with the first message's type, and every matching
                            // message's type is then appended. For example, types 1 then 2 give
                            // "112".
                            smsItem.sentStatus = eachItem.type;

                            foreach (ShortMessageItem_Save myItem in appMainWindow.shortMessageList)
                            {
                                if (smsItem.phoneNumber == myItem.phoneNumber)
                                {
                                    smsItem.sentStatus += myItem.type;
                                }
                            }

                            // Numbers with any type "2" message are drawn RoyalBlue and the rest
                            // black; this is the same test the sent-only filter uses.
                            if (smsItem.sentStatus.Contains("2")) //inbox, sent, draft
                            {
                                smsItem.itemColor = Brushes.RoyalBlue;
                            }
                            else
                            {
                                smsItem.itemColor = Brushes.Black;
                            }

                            builtList.Add(smsItem);
                        }



                        bgw.ReportProgress(40, "这个在加载短信...");
                        Thread.Sleep(100);


                        //phoneNumberList是用于数据绑定的，初始内容是没删除的
                        if (shouldFilterISP_n_ADS)
                        {
                            foreach (ShortMessageItem_Display eachItem in builtList)
                            {
                                // Keeps 11-character numbers, and 14-character ones containing
                                // +86, such as 13800000000 and +8613800000000. A five-digit 12345
                                // is marked and removed.
                                if (eachItem.phoneNumber.Length == 11 ||
                                    eachItem.phoneNumber.Contains("+86") && eachItem.phoneNumber.Length == 14)
                                {
                                    eachItem.removeMark = false;
                                }
                                else
                                {
                                    eachItem.removeMark = true;
                                }
                            }

                            // Entries are marked in the loop and removed afterwards, because a
                            // List cannot be changed while it is being enumerated.
                            builtList.RemoveAll(x => x.removeMark == true);
                        }


                        //去掉我从未给对方发送过短信的短信记录。
                        bgw.ReportProgress(70, "这个在加载短信...");
                        Thread.Sleep(100);

                        // Runs after the carrier filter, so both can apply; an entry stays only if
                        // its sentStatus contains "2".
                        if (shouldOnlyDisplaySentConversation == true)
                        {
                            foreach (ShortMessageItem_Display eachItem in builtList)
                            {
                                if (!eachItem.sentStatus.Contains("2"))
                                {
                                    eachItem.removeMark = true;
                                }
                                else
                                {
                                    eachItem.removeMark = false;
                                }
                            }

                            builtList.RemoveAll(x => x.removeMark == true);
                        }


                        bgw.ReportProgress(100, "短信加载完毕！");
                        Thread.Sleep(100);
                    }
                });

            // Raised on the UI thread, so it can set the label and progress bar from the values
            // passed to ReportProgress.
            bgw.ProgressChanged += new ProgressChangedEventHandler((sender, e) =>
                {
                    UI_Label_Info.Content = e.UserState;
                    UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                });

            // Also runs on the UI thread. It binds phoneNumberList only when messages exist;
            // otherwise it leaves the list unbound and shows the no-messages notice.
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((sender, e) =>
                {
                    if (generation != dataListGeneration)
                    {
                        return;
                    }
                    SetStatusBarInfo_Black();
                    // Resets the bar so the next load starts from zero.
                    UI_ProgressBar_Loading.Value = 0;

                    if (appMainWindow.shortMessageList.Count > 0)
                    {
                        UI_Label_Info.Content = "短信加载完毕！";
                        UI_ListBox_PhoneNumbers.IsEnabled = true;
                        UI_ListBox_Conversation.IsEnabled = true;
                        UI_ListBox_PhoneNumbers.ItemsSource = null;
                        phoneNumberList = builtList;
                        UI_ListBox_PhoneNumbers.ItemsSource = phoneNumberList;
                    }
                    else
                    {
                        UI_Label_Info.Content = "没有找到短信。";

                        UI_CheckBox_FilterISP_n_ADS.IsEnabled = true;
                        UI_CheckBox_OnlyDisplaySentConversation.IsEnabled = true;

                        UI_ListBox_PhoneNumbers.ItemsSource = null;
                    }
                });

            bgw.RunWorkerAsync();
        }
    }
}
