/*
 * Charts per-slot call statistics kept in three lists on the main window (latest, history,
 * imported) as stacked series, with one series per time range and one category per weekday.
 * GenerateDataList copies each source list into a DataPointItem list and drops slots whose
 * totalPlayedCount is below sampleRadix. The combo box points currentDataList at one of those
 * lists, and LoadChart reshapes it for the selected tab and builds the series. Save merges a list
 * slot by slot into Data\Analysis_Time_History.xml and appends a combined key to
 * Data\ImportLog.txt, which is read to refuse repeated saves and to choose the save-status icons.
 * allowLoading and hasNoData gate every chart rebuild, so nothing is drawn until the Initial load
 * has finished and picked a source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Media.Effects;

namespace AutoCallAssistant
{
    /// <summary>
    /// Window_TimeAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class Window_TimeAnalysis : Window
    {
        //定义公共变量
        private MainWindow appMainWindow = (MainWindow)Application.Current.MainWindow;
        private List<DataPointItem> currentSource = new List<DataPointItem>();
        /// <summary>
        /// Points at one of dataList_Latest, dataList_History or dataList_Imported and is not a
        /// copy. The combo box handler swaps the reference, and LoadChart reads it and rewrites the
        /// display fields of its items in place.
        /// </summary>
        private List<DataPointItem> currentDataList = new List<DataPointItem>();
        /// <summary>
        /// Chart-ready items built from appMainWindow.analysisList_Latest_Time, holding only slots
        /// whose totalPlayedCount reaches sampleRadix. The list is cleared and refilled, never
        /// replaced, so currentDataList still points at it after a reload.
        /// </summary>
        private List<DataPointItem> dataList_Latest = new List<DataPointItem>();
        /// <summary>
        /// Chart-ready copy of appMainWindow.analysisList_History_Time, filtered by the same
        /// threshold and refilled in place in the same way.
        /// </summary>
        private List<DataPointItem> dataList_History = new List<DataPointItem>();
        /// <summary>
        /// Chart-ready copy of appMainWindow.analysisList_Imported_Time, refilled in place by
        /// GenerateDataList, Import and Import_Group.
        /// </summary>
        private List<DataPointItem> dataList_Imported = new List<DataPointItem>();
        /// <summary>
        /// False until GenerateDataList("Initial") completes. While it is false, LoadChart and the
        /// slider handlers do nothing, so events raised while the controls are being set up cannot
        /// draw a chart before any data exists.
        /// </summary>
        private bool allowLoading;
        /// <summary>
        /// True while no source has data. It is set false once the Initial load finds a source or
        /// an import succeeds, and set back to true only when the Initial load finds all three
        /// lists empty.
        /// </summary>
        private bool hasNoData;

        /// <summary>
        /// Copy of the tab index taken on the UI thread. LoadChart's background worker reads this
        /// field instead of the TabControl, which belongs to the UI thread.
        /// </summary>
        private int selectedTabIndex;
        /// <summary>
        /// Minimum totalPlayedCount a slot needs in order to be charted, and a slot equal to it
        /// passes: with 200, a slot of 200 calls is kept and one of 199 is dropped. Only 0, 200,
        /// 500, 1000 and 2000 match slider positions.
        /// </summary>
        private int sampleRadix;
        /// <summary>
        /// True while the slider thumb is being dragged. During a drag ValueChanged only updates
        /// the label, and the single reload waits for DragCompleted instead of running at every
        /// tick passed.
        /// </summary>
        private bool isDraging;
        /// <summary>
        /// One brush per entry of timeRangeStringArray, read at the same index in LoadChart. Both
        /// arrays must keep 16 entries in step, because the series loop indexes both up to 15.
        /// </summary>
        private SolidColorBrush[] colorPallette = new SolidColorBrush[] 
        { 
            Brushes.Gray , 
            Brushes.LightSlateGray , 
            Brushes.Silver , 
            Brushes.SandyBrown , 
            Brushes.Plum , 
            Brushes.Gold ,
            Brushes.LightCoral , 
            Brushes.Peru , 
            Brushes.DarkSeaGreen , 
            Brushes.YellowGreen , 
            Brushes.CadetBlue , 
            Brushes.SkyBlue , 
            Brushes.LightSteelBlue , 
            Brushes.CornflowerBlue , 
            Brushes.RoyalBlue , 
            Brushes.SlateBlue , 
        };
        /// <summary>
        /// Weekday labels in chart order. LoadChart joins each one with a time range and a single
        /// space and compares the result with weekDay_And_TimeRange, so these strings must match
        /// the labels stored in the data exactly.
        /// </summary>
        private string[] weekDayStringArray = new string[]
        { 
            "星期一" , 
            "星期二" , 
            "星期三" , 
            "星期四" , 
            "星期五" , 
            "星期六" , 
            "星期日" , 
        };

        /// <summary>
        /// The 16 time slots, each one stacked series, in legend and stacking order. The first slot
        /// spans eight hours, the last two and every other one hour. LoadChart loops over exactly
        /// 16 indexes of this array and of colorPallette.
        /// </summary>
        private string[] timeRangeStringArray = new string[] 
        { 
            "00:00 - 08:00" , 
            "08:00 - 09:00" , 
            "09:00 - 10:00" , 
            "10:00 - 11:00" , 
            "11:00 - 12:00" , 
            "12:00 - 13:00" , 
            "13:00 - 14:00" , 
            "14:00 - 15:00" , 
            "15:00 - 16:00" , 
            "16:00 - 17:00" , 
            "17:00 - 18:00" , 
            "18:00 - 19:00" , 
            "19:00 - 20:00" , 
            "20:00 - 21:00" , 
            "21:00 - 22:00" , 
            "22:00 - 24:00" , 
        };

        /// <summary>
        /// Opens the save menu built in SetButtonDropDownMenu beneath the button. The menu items,
        /// not the button, carry out the save.
        /// </summary>
        private void UI_Button_Save_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            save_DropDownMenu.IsOpen = true;
        }

        private void SaveLatest(object sender, RoutedEventArgs e)
        {
            // Both save items write to the same history file, so saved latest data and saved
            // imported data add up in one history.
            Save(appMainWindow.analysisList_Latest_Time , "Analysis_Time_History.xml");
            
        }

        private void SaveImported(object sender, RoutedEventArgs e)
        {
            // Same target as SaveLatest; only the source list differs.
            Save(appMainWindow.analysisList_Imported_Time , "Analysis_Time_History.xml");
        }

        /// <summary>
        /// Merges listToBeSaved into the history file and the main window's history list, at most
        /// once for each distinct list. It builds a key from the items' md5 values and refuses the
        /// save if ImportLog.txt already holds that key. Otherwise it asks for confirmation, then
        /// either writes the list as a new file or adds it slot by slot into the file's
        /// deserialized contents and rewrites the file. Finally it logs the key and rebuilds the
        /// chart data.
        /// </summary>
        private void Save(List<TimeAnalysisItem> listToBeSaved , string targetFile)
        {
            /************************ 对比查找器 ***************************/
            string combineMD5 = string.Empty;
            // The key input is the md5 fields concatenated in list order, so the same items in
            // another order give a different input string.
            foreach (TimeAnalysisItem item in listToBeSaved)
            {
                combineMD5 = combineMD5 + item.md5;
            }
            // The concatenation goes once through the main window's GenerateMD5FromString, and
            // that result is the value compared with and written to the log.
            combineMD5 = appMainWindow.GenerateMD5FromString(combineMD5);
            /************************ 对比查找器 ***************************/


            /******** 如果 已导入记录里 包含这组数据 -> 无需再次保存 ************/
            if (SearchImportLog(combineMD5))
            {
                // Every message box in this window is wrapped the same way: button captions are
                // set on MessageBoxManager, Register is called before MessageBox.Show, and
                // Unregister after the user answers.
                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result1 = MessageBox.Show("\"数据\" 已经在历史累计数据中存在。\n\n无需再次保存！" , "无需再次保存" , MessageBoxButton.OK , MessageBoxImage.Warning);
                // With an OK-only box this branch ends the method, so a list whose key is already
                // logged is never merged a second time.
                if (result1 == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    return ;
                }
            }
            /**************************************************************/


            /********************* 如果 已导入记录 里没有这组数据 ***************/
            else
            {
                System.Windows.Forms.MessageBoxManager.Yes = "保存";
                System.Windows.Forms.MessageBoxManager.No = "取消";
                System.Windows.Forms.MessageBoxManager.Register();
                // The Yes/No answer decides everything below: Yes merges and logs, No changes
                // nothing.
                MessageBoxResult result2 = MessageBox.Show("保存前，请确保数据准确！" + "\n\n数据一旦保存，将无法回退。如果数据不准确，将会影响整个历史记录的准确性。\n\n您确认要进行 \"保存到历史累计数据\" 操作吗？" , "保存到历史数据" , MessageBoxButton.YesNo , MessageBoxImage.Warning);
                // 如果确认保存
                if (result2 == MessageBoxResult.Yes)
                {
                    // Unregister runs right after the answer and before the file work, so the
                    // later success box registers its own caption.
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    // Ends up holding the full merged history, which then replaces
                    // appMainWindow.analysisList_History_Time.
                    List<TimeAnalysisItem> targetList = new List<TimeAnalysisItem>();


                    /*************** 检查targetFile是否存在 ****************/
                    if (!File.Exists(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + targetFile))
                    {
                        //保存 listToBeSaved 至 targetList
                        Directory.CreateDirectory(appMainWindow.appStartupPath + "\\" + "Data" + "\\");
                        // First save: the whole list becomes the history file. The writer opens in
                        // append mode, which creates the file here because it did not exist.
                        using (StreamWriter writer = new StreamWriter(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + targetFile, true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                            // The file holds a single XML document of List<TimeAnalysisItem>, the
                            // same type that GenerateDataList and the import code deserialize.
                            serializer.Serialize(writer, listToBeSaved);
                        }

                        // targetList receives the same item objects as listToBeSaved, not copies,
                        // so afterwards the history list and the saved source list share them.
                        foreach (TimeAnalysisItem itemToBeSaved in listToBeSaved)
                        {
                            targetList.Add(itemToBeSaved);
                        }
                    }


                    /*************** 检查targetFile是否存在 ****************/
                    else
                    {
                        //读取 targetFile 至 targetList
                        using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + targetFile, System.Text.Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                            // The existing history is the base of the merge. A file that is not a
                            // List<TimeAnalysisItem> document makes Deserialize throw, and nothing
                            // in this method catches it.
                            targetList = (List<TimeAnalysisItem>)serializer.Deserialize(reader);
                        }

                        // 对比 listToBeSaved 与 targetList, 对符合条件的项进行累加
                        foreach (TimeAnalysisItem itemToBeSaved in listToBeSaved)
                        {
                            // Becomes true when a history item with the same weekDay_And_TimeRange
                            // is found. If it stays false, the incoming item is appended as a new
                            // slot.
                            bool newItem = false;
                            foreach (TimeAnalysisItem targetItem in targetList)
                            {
                                // Slots match on the combined weekday and time range string, and
                                // every matching history item is updated. A history slot with
                                // totalPlayedCount 100 and an incoming one with 50 becomes 150,
                                // and the same addition runs for each counter below.
                                if (targetItem.weekDay_And_TimeRange == itemToBeSaved.weekDay_And_TimeRange)
                                {
                                    newItem = true;
                                    targetItem.totalPlayedCount = targetItem.totalPlayedCount + itemToBeSaved.totalPlayedCount;
                                    targetItem.totalPlayedTime = targetItem.totalPlayedTime + itemToBeSaved.totalPlayedTime;
                                    targetItem.succeededCount = targetItem.succeededCount + itemToBeSaved.succeededCount;
                                    targetItem.unconfirmedCount = targetItem.unconfirmedCount + itemToBeSaved.unconfirmedCount;
                                    targetItem.droppedByAudienceCount = targetItem.droppedByAudienceCount + itemToBeSaved.droppedByAudienceCount;
                                    targetItem.droppedByAutoCallCount = targetItem.droppedByAutoCallCount + itemToBeSaved.droppedByAutoCallCount;
                                    targetItem.finishListeningCount = targetItem.finishListeningCount + itemToBeSaved.finishListeningCount;
                                    targetItem.lessThan30sCount = targetItem.lessThan30sCount + itemToBeSaved.lessThan30sCount;
                                    targetItem.between30s_1mCount = targetItem.between30s_1mCount + itemToBeSaved.between30s_1mCount;
                                    targetItem.greaterThan3mCount = targetItem.greaterThan3mCount + itemToBeSaved.greaterThan3mCount;
                                    targetItem.succeededByKeyConfirmCount = targetItem.succeededByKeyConfirmCount + itemToBeSaved.succeededByKeyConfirmCount;
                                    targetItem.succeededByOralConfirmCount = targetItem.succeededByOralConfirmCount + itemToBeSaved.succeededByOralConfirmCount;
                                    targetItem.autocallFalseDecision = targetItem.autocallFalseDecision + itemToBeSaved.autocallFalseDecision;
                                    // md5 is not summed: the history slot takes the incoming
                                    // item's value.
                                    targetItem.md5 = itemToBeSaved.md5;
                                }
                            }
                            if (!newItem)
                            {
                                // An incoming slot not yet in the history is appended as the item
                                // object itself.
                                targetList.Add(itemToBeSaved);
                            }
                        }

                        // The file is deleted before rewriting because the writer below opens in
                        // append mode. Without the delete, a second XML document would follow the
                        // first in the same file.
                        File.Delete(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + targetFile);
                        //保存 listToBeSaved 至 targetList
                        using (StreamWriter writer = new StreamWriter(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + targetFile, true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                            // The merged list replaces the whole file content, so the file and
                            // targetList agree after this step.
                            serializer.Serialize(writer, targetList);
                        }
                    }

                    /************ 写入导入记录 ***********/
                    JoinImportLog(combineMD5);


                    //注意: 如果放在开头, 保存过程中数据已经在分析窗口中累加了
                    appMainWindow.analysisList_History_Time = targetList;
                    // Reload rebuilds the three data lists from the main window lists, now
                    // including the new history, and its completion redraws the chart.
                    GenerateDataList("Reload");
                    // The saved list's key is now in the log, so its menu item gets the OK icon
                    // and the unsaved count drops.
                    UpdateButtonStatus();
                    // History may have been empty before this save, and the check here enables its
                    // combo box item.
                    UpdateComboBoxStatus();

                    System.Windows.Forms.MessageBoxManager.OK = "OK";
                    System.Windows.Forms.MessageBoxManager.Register();
                    MessageBoxResult result3 = MessageBox.Show("数据保存成功！" , "保存成功" , MessageBoxButton.OK , MessageBoxImage.Information);
                    if (result3 == MessageBoxResult.OK)
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                    }
                }
                // 点击取消
                else
                {
                    // Cancel only releases the captions; no file and no list is changed.
                    System.Windows.Forms.MessageBoxManager.Unregister();
                }
            }
            /************************************************************/
        }

        /************** 添加指定list的数据至本程序的数据collection ****************/
        private bool AddDataFromFileToList(string filePathToBeImported, List<TimeAnalysisItem> targetList)
        {
            // Deserializes the file at filePathToBeImported. Unless its key is already in
            // ImportLog.txt, it merges the file's slots into targetList and returns true;
            // otherwise it returns false and leaves targetList unchanged. Only the log is read:
            // this method never appends a key, so the log keeps reflecting saved data.
            List<TimeAnalysisItem> listToBeImported = new List<TimeAnalysisItem>();

            // 首先读取导入文件数据至 listToBeImported
            using (StreamReader reader = new StreamReader(filePathToBeImported, System.Text.Encoding.GetEncoding("utf-8"), true, 512))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                // A file that is not a List<TimeAnalysisItem> document makes Deserialize throw out
                // of this method.
                listToBeImported = (List<TimeAnalysisItem>)serializer.Deserialize(reader);
            }

            // 再检查 导入前的文件是否已经导入, 历史记录里是否已经包含了这些数据
            string combineMD5 = string.Empty;
            foreach (TimeAnalysisItem item in listToBeImported)
            {
                combineMD5 = combineMD5 + item.md5;
            }
            // Uses the same key construction as Save. A file whose items and order equal a list
            // that was saved produces a logged key and is skipped.
            combineMD5 = appMainWindow.GenerateMD5FromString(combineMD5);

            // 如果没有 - 导入
            if (!SearchImportLog(combineMD5))
            {
                // 如果list统计里 已经 有相同的weekDay , listToBeImported里的数据 ->  累加
                // 如果list统计里 没有 有相同的weekDay , listToBeImported里的数据 ->  直接添加

                // 遍历listToBeImported 里每条数据 item_To_Be_Imported , 用于和 targetList 比对
                foreach (TimeAnalysisItem item_To_Be_Imported in listToBeImported)
                {
                    // 默认 listToBeImported 数据项还没添加入 targetList
                    bool newItem = false;

                    // 遍历 targetList 统计数据 , 用于和 listToBeImported 比对
                    foreach (TimeAnalysisItem item_in_targetList in targetList)
                    {
                        // 如果 listToBeImported的对应数据项 在 targetList 里有
                        if (item_in_targetList.weekDay_And_TimeRange == item_To_Be_Imported.weekDay_And_TimeRange)
                        {
                            // 类似SQL里的UPDATE操作，进行数据叠加
                            newItem = true;
                            // Uses the same merge rule as Save: counters are summed per slot, so
                            // 30 succeededCount in targetList plus 12 from the file gives 42.
                            item_in_targetList.totalPlayedCount = item_in_targetList.totalPlayedCount + item_To_Be_Imported.totalPlayedCount;
                            item_in_targetList.totalPlayedTime = item_in_targetList.totalPlayedTime + item_To_Be_Imported.totalPlayedTime;
                            item_in_targetList.succeededCount = item_in_targetList.succeededCount + item_To_Be_Imported.succeededCount;
                            item_in_targetList.unconfirmedCount = item_in_targetList.unconfirmedCount + item_To_Be_Imported.unconfirmedCount;
                            item_in_targetList.droppedByAudienceCount = item_in_targetList.droppedByAudienceCount + item_To_Be_Imported.droppedByAudienceCount;
                            item_in_targetList.droppedByAutoCallCount = item_in_targetList.droppedByAutoCallCount + item_To_Be_Imported.droppedByAutoCallCount;
                            item_in_targetList.finishListeningCount = item_in_targetList.finishListeningCount + item_To_Be_Imported.finishListeningCount;
                            item_in_targetList.lessThan30sCount = item_in_targetList.lessThan30sCount + item_To_Be_Imported.lessThan30sCount;
                            item_in_targetList.between30s_1mCount = item_in_targetList.between30s_1mCount + item_To_Be_Imported.between30s_1mCount;
                            item_in_targetList.greaterThan3mCount = item_in_targetList.greaterThan3mCount + item_To_Be_Imported.greaterThan3mCount;
                            item_in_targetList.succeededByKeyConfirmCount = item_in_targetList.succeededByKeyConfirmCount + item_To_Be_Imported.succeededByKeyConfirmCount;
                            item_in_targetList.succeededByOralConfirmCount = item_in_targetList.succeededByOralConfirmCount + item_To_Be_Imported.succeededByOralConfirmCount;
                            item_in_targetList.autocallFalseDecision = item_in_targetList.autocallFalseDecision + item_To_Be_Imported.autocallFalseDecision;
                            // The slot keeps the md5 of the last file merged into it.
                            item_in_targetList.md5 = item_To_Be_Imported.md5;
                        }
                    }

                    // 如果 listToBeImported 数据项 没有添加入 targetList
                    if (!newItem)
                    {
                        // A new slot is added as the deserialized item object.
                        targetList.Add(item_To_Be_Imported);
                    }
                }
                // true tells Import_Group to count the file as imported; false counts it as
                // omitted.
                return true;
            }

            // 如果已经导入 - 忽略
            else
            {
                return false;
            }
        }
        /************** 添加指定list的数据至本程序的数据collection ****************/


        /***************** 搜寻关键的数据是否颇在于已导入log依稀之间上 *******************/
        private bool SearchImportLog(string searchKey)
        {
            // Scans Data\ImportLog.txt line by line for an exact match with searchKey and keeps
            // reading to the end even after a hit. When the log does not exist, it creates the
            // Data folder and an empty log and returns false. Any caller, including
            // UpdateButtonStatus, can therefore create the file.
            bool foundKeyInfoInFile = false;
            //加载 导入记录
            if (File.Exists(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + "ImportLog.txt"))
            {
                using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + "ImportLog.txt", System.Text.Encoding.GetEncoding("utf-8")))
                {
                    string lineBuffer;
                    // ReadLine strips the line ending, so each comparison is against the bare key
                    // text.
                    while ((lineBuffer = reader.ReadLine()) != null)
                    {
                        // The whole line is compared, so a key must have been written by
                        // JoinImportLog's WriteLine with nothing else on the line.
                        if (lineBuffer == searchKey)
                        {
                            foundKeyInfoInFile = true;
                        }
                    }
                }
            }
            else
            {
                Directory.CreateDirectory(appMainWindow.appStartupPath + "\\Data" + "\\");
                // Opening in append mode and writing an empty string creates a zero-length log.
                using (StreamWriter writer = new StreamWriter(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + "ImportLog.txt", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                {
                    writer.Write(string.Empty);
                }
            }
            // false both for a missing key and for a log that was just created.
            return foundKeyInfoInFile;
        }
        /***************** 搜寻关键的数据是否颇在于已导入log依稀之间上 *******************/


        /************************** 加入已导入log **************************/
        private void JoinImportLog(string searchKey)
        {
            // Appends one key per line. The log only grows, and SearchImportLog treats any line
            // equal to the key as already saved.
            using (StreamWriter writer = new StreamWriter(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + "ImportLog.txt", true, System.Text.Encoding.GetEncoding("utf-8"), 512))
            {
                writer.WriteLine(searchKey);
            }
        }
        /************************** 加入已导入log **************************/



        /************ UI 下面是Tab切换事件处理 **********/
        private void UI_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stored for LoadChart's background worker, which does not read the TabControl from
            // its own thread.
            selectedTabIndex = this.UI_TabControl.SelectedIndex;
            // Sets the heading for the selected tab's metric. The indexes must follow the TabItem
            // order in the XAML, and an index outside 0–9 leaves the previous heading.
            switch (this.UI_TabControl.SelectedIndex)
            {
                case 0:
                    this.UI_Label_Title.Content = "各时段成功三退所占比例 (单位: %)";
                    break;

                case 1:
                    this.UI_Label_Title.Content = "各时段三退总人数 (单位: 人)";
                    break;

                case 2:
                    this.UI_Label_Title.Content = "各时段平均收听时长 (单位: 秒)";
                    break;

                case 3:
                    this.UI_Label_Title.Content = "各时段按键三退占所有三退的比例 (单位: %)";
                    break;

                case 4:
                    this.UI_Label_Title.Content = "各时段口头三退占所有三退的比例 (单位: %)";
                    break;

                case 5:
                    this.UI_Label_Title.Content = "各时段没确认的三退所占比例 (单位: %)";
                    break;

                case 6:
                    this.UI_Label_Title.Content = "各时段听完整段真相语音的比例 (单位: %)";
                    break;

                case 7:
                    this.UI_Label_Title.Content = "各时段收听超过3分钟的比例 (单位: %)";
                    break;

                case 8:
                    this.UI_Label_Title.Content = "各时段收听30秒到1分钟的比例 (单位: %)";
                    break;

                case 9:
                    this.UI_Label_Title.Content = "各时段收听低于30秒的比例 (单位: %)";
                    break;
            }
            // Redraws with the new metric; this does nothing until the Initial load has enabled
            // loading.
            LoadChart();
        }



        /************ XAML 互动切换事件处理 **********/
        private void UI_RadioButton_Bar_Click(object sender, RoutedEventArgs e)
        {
            // The radio buttons only choose which of the three stacked series LoadChart fills and
            // shows, so each click rebuilds everything.
            LoadChart();
        }

        private void UI_RadioButton_Column_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        private void UI_RadioButton_Area_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        /// <summary>
        /// The show-value box chooses between the data point templates with labels and those
        /// without, inside LoadChart.
        /// </summary>
        private void UI_CheckBox_ShowValue_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        /// <summary>
        /// The hide-title box chooses the chart template without the legend title when LoadChart
        /// completes.
        /// </summary>
        private void UI_CheckBox_HideTitle_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        private void UI_Slider_SampleRadix_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 0 200 500 1000 2000

            switch ((int)this.UI_Slider_SampleRadix.Value)
            {
                case 0:
                    sampleRadix = 0;
                    break;

                case 1:
                    sampleRadix = 200;
                    break;

                case 2:
                    sampleRadix = 500;
                    break;

                case 3:
                    sampleRadix = 1000;
                    break;

                case 4:
                    sampleRadix = 2000;
                    break;
            }
            this.UI_Label_SampleRadix.Content = sampleRadix.ToString();

            // Skipped during a drag and before data has loaded, since each reload rebuilds all
            // three lists and the chart; DragCompleted performs the single reload with the final
            // value.
            if (!isDraging && allowLoading && !hasNoData)
            {
                GenerateDataList("Reload");
            }
        }

        private void UI_Slider_SampleRadix_Thumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The flag is cleared before the reload, so later ValueChanged events reload again.
            // The reload here uses sampleRadix as ValueChanged last set it.
            isDraging = false;
            if (allowLoading && !hasNoData)
            {
                GenerateDataList("Reload");
            }
        }

        private void UI_Slider_SampleRadix_Thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Set when the thumb is grabbed, so the ticks crossed while dragging update only the
            // label.
            isDraging = true;
        }

        private void UI_Button_OpenAudioAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to the main window's side-bar handler, passing this window's sender and
            // args.
            appMainWindow.UI_SideBarButton_OpenAudioAnalysisWindow_Click(sender, e);
        }

        private void UI_Button_OpenAudioCompareWindow_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to the main window's side-bar handler in the same way.
            appMainWindow.UI_SideBarButton_OpenAudioCompareWindow_Click(sender, e);
        }


        /***************** 绘制图表 *************************/
        private void LoadChart()
        {
            // Rebuilds the chart from currentDataList for the selected tab and chart type. The
            // background worker groups items by time range and writes each item's key, value and
            // text for the selected metric, then switches to the UI thread to build one
            // SeriesDefinition per time range. RunWorkerCompleted swaps the chart template and
            // places the checked series in UI_Chart. Nothing happens before allowLoading is set or
            // while hasNoData is true.
            if (allowLoading && !hasNoData)
            {
                // White text with a dark shadow is readable on top of the progress bar while
                // loading; SetStatusBarInfo_Black restores the idle look.
                SetStatusBarInfo_White();

                // All three series are created on the UI thread, since WPF objects belong to the
                // thread that creates them. Only the one matching the checked radio button
                // receives definitions and is added to the chart.
                StackedBarSeries stackedBarChart = new StackedBarSeries();
                StackedColumnSeries stackedColumnChart = new StackedColumnSeries();
                StackedAreaSeries stackedAreaChart = new StackedAreaSeries();

                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;
                bgw.DoWork += (sender, e) =>
                {
                    // 加载
                    bgw.ReportProgress(0, "正在加载中...");
                    double progress = 0;
                    // The per-item steps cover 0 to 80 percent: 112 items give about 0.714 each
                    // and reach 80 after the last one. 90 and 100 are reported for the later
                    // stages.
                    double progressPer = 80.0 / currentDataList.Count;

                    // 生成 变量CS 数组
                    List<List<DataPointItem>> timeRangeListCollection = new List<List<DataPointItem>>();
                    
                    // Pivots the flat list into 16 lists, one per time range, each holding at most
                    // one item per weekday in weekday order. A slot dropped by sampleRadix leaves
                    // a gap: if Monday 08:00 - 09:00 was filtered out, the second list starts with
                    // Tuesday.
                    foreach (string timeRange in timeRangeStringArray)
                    {
                        List<DataPointItem> subList = new List<DataPointItem>();
                        foreach (string weekDay in weekDayStringArray)
                        {
                            foreach (DataPointItem weekDayItem in currentDataList)
                            {
                                // The match string is the weekday, one space and the time range,
                                // such as "星期二 09:00 - 10:00"; the break keeps only the first
                                // matching item.
                                if (weekDayItem.weekDay_And_TimeRange == weekDay + " " + timeRange)
                                {
                                    subList.Add(weekDayItem);
                                    break;
                                }
                            }
                        }
                        // Lists are added in timeRangeStringArray order, so the index of each list
                        // equals its time-range index and palette index later.
                        timeRangeListCollection.Add(subList);
                    }



                    // 修改
                    switch (selectedTabIndex)
                    {
                        case 0:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                // Tab 0 plots succeededRatio, a value already on the item.
                                // displayLabel, the item_ fields, option, formula and advice are
                                // only display text and do not affect the plotted value.
                                item.value = item.succeededRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.succeededRatio.ToString() + "%";
                                item.item_1 = "该时段三退成功率  ";
                                item.item_1_Value = item.succeededRatio.ToString() + "%";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "一共三退 ";
                                item.item_3_Value = item.succeededCount.ToString()+ " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 三退人数 / 总收听次数 ) * 100%";
                                item.advice = "建议在三退成功率较高的时段拨打真相电话。";

                                // Progress advances once per item in every case, so each branch
                                // ends near 80.
                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 1:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                // Tab 1 plots the raw succeeded count rather than a ratio, so the
                                // stacked heights add up to people per weekday.
                                item.value = item.succeededCount;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.succeededCount.ToString();
                                item.item_1 = "该时段累计三退总人数  ";
                                item.item_1_Value = item.succeededCount.ToString()+ " 人";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "一共播放 ";
                                // Tab 1 divides totalPlayedTime by 60 again and rounds to one
                                // decimal, and GenerateDataList had already divided the source
                                // value by 60: a source of 7200 becomes 120 there and 2 here.
                                item.item_3_Value = Math.Round((double)item.totalPlayedTime / 60, 1).ToString() + " 小时";
                                item.option1 = "（数值越大越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式: （无）";
                                item.advice = "-";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 2:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                // Tab 2 plots averageListeningTime. Its item_3 text shows
                                // totalPlayedTime as stored, after the single division in
                                // GenerateDataList.
                                item.value = item.averageListeningTime;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.averageListeningTime.ToString() + "s";
                                item.item_1 = "该时段平均收听时长  ";
                                item.item_1_Value = item.averageListeningTime.ToString() + " 秒";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "一共播放 ";
                                item.item_3_Value = item.totalPlayedTime.ToString() + " 分钟";
                                item.option1 = "（数值越大越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 总收听时间 / 总播放次数 ) * 100%";
                                item.advice = "平均收听时长越长，世人了解真相越深入。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 3:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                // Tabs 3 and 4 describe shares of succeededCount rather than of
                                // totalPlayedCount, so their item_2 text reports the number of
                                // succeeded people.
                                item.value = item.keyConfirmRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.keyConfirmRatio.ToString() + "%";
                                item.item_1 = "该时段按键三退比重  ";
                                item.item_1_Value = item.keyConfirmRatio.ToString() + "%";
                                item.item_2 = "该时段 一共三退 ";
                                item.item_2_Value = item.succeededCount.ToString() + " 人";
                                item.item_3 = "按键三退 ";
                                item.item_3_Value = item.succeededByKeyConfirmCount.ToString() + " 人";
                                item.option1 = String.Empty;
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 按键确认三退人数 / 总三退人数 ) * 100%";
                                item.advice = "按键确认三退占所有三退的比重。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 4:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                item.value = item.oralConfirmRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.oralConfirmRatio.ToString() + "%";
                                item.item_1 = "该时段口头三退比重  ";
                                item.item_1_Value = item.oralConfirmRatio.ToString() + "%";
                                item.item_2 = "该时段 一共三退 ";
                                item.item_2_Value = item.succeededCount.ToString() + " 人";
                                item.item_3 = "口头三退 ";
                                item.item_3_Value = item.succeededByOralConfirmCount.ToString() + " 人";
                                item.option1 = String.Empty;
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 口头同意三退人数 / 总三退人数 ) * 100%";
                                item.advice = "说 \"好\" 或口头同意三退占所有三退的比重。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 5:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                // Tabs 5 to 9 follow the same pattern: each plots one ratio field
                                // and reports totalPlayedCount together with the matching counter.
                                item.value = item.unconfirmedRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.unconfirmedRatio.ToString() + "%";
                                item.item_1 = "该时段没确认率  ";
                                item.item_1_Value = item.unconfirmedRatio.ToString() + "%";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "没确认 ";
                                item.item_3_Value = item.unconfirmedCount.ToString() + " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 没确认的人数 / 总播放次数 ) * 100%";
                                item.advice = "如果没确认率相对偏高，可考虑通过优化真相语音内容来提高劝退率。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 6:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                item.value = item.finishListeningRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.finishListeningRatio.ToString() + "%";
                                item.item_1 = "该时段完整收听率  ";
                                item.item_1_Value = item.finishListeningRatio.ToString() + "%";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "完整收听 ";
                                item.item_3_Value = item.finishListeningCount.ToString() + " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 完整听完的次数 / 总播放次数 ) * 100%";
                                item.advice = "由于目前的技术手段的限制，完整收听率并不能精确反映实际的收听情况，仅用作参考。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 7:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                item.value = item.greaterThan3mRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.greaterThan3mRatio.ToString() + "%";
                                item.item_1 = "该时段收听超过3分钟的占  ";
                                item.item_1_Value = item.greaterThan3mRatio.ToString() + "%";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "超过3分钟 ";
                                item.item_3_Value = item.greaterThan3mCount.ToString() + " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 收听时长超过3分钟的人数 / 总播放次数 ) * 100%";
                                item.advice = "收听时长超过3分钟的人数越多，一定程度上说明三退语音的内容比较吸引听众。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 8:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                item.value = item.between30s_1mRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.between30s_1mRatio.ToString() + "%";
                                item.item_1 = "该时段收听在30秒-1分钟之间的占  ";
                                item.item_1_Value = item.between30s_1mRatio.ToString() + "%";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "30秒-1分钟 ";
                                item.item_3_Value = item.between30s_1mCount.ToString() + " 人";
                                // Tabs 8 and 9 carry the "smaller is better" option text; the
                                // other tabs either carry "larger is better" or leave it empty.
                                item.option1 = "（数值越小越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 收听时长在30秒与1分钟之间的人数 / 总播放次数 ) * 100%";
                                item.advice = "通常收听时长在30秒到1分钟之间的听众基本了解真相语音的背景和大体内容。\n听众选择挂断电话可能是 \"不想听\" 或  \"不方便听\"，或者拨打时段不太合适。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;

                        case 9:
                            foreach (DataPointItem item in currentDataList)
                            {
                                item.key = item.weekDay;
                                item.value = item.lessThan30sRatio;
                                item.title = item.weekDay_And_TimeRange;
                                item.displayLabel = item.lessThan30sRatio.ToString() + "%";
                                item.item_1 = "该时段收听低于30秒的占  ";
                                item.item_1_Value = item.lessThan30sRatio.ToString() + "%";
                                item.item_2 = "该时段 一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "收听低于30秒 ";
                                item.item_3_Value = item.lessThan30sCount.ToString() + " 人";
                                item.option1 = "（数值越小越好）";
                                item.option2 = String.Empty;
                                item.formula = "计算公式:\n    ( 收听时长低于30秒的人数 / 总播放次数 ) * 100%";
                                item.advice = "通常收听时长少于30秒的听众很有可能并不了解真相电话的背景和大体内容。\n听众选择挂断电话可能误认为是骚扰电话，或者拨打时段不太合适。";

                                progress = progress + progressPer;
                                bgw.ReportProgress((int)progress, "正在加载数据...");
                            }
                            break;
                    }

                    // The short pauses let each progress message show before the next stage
                    // starts.
                    Thread.Sleep(50);

                    /*********** 图表外观参数 ********/
                    bgw.ReportProgress(90, "正在创建图表...");
                    // Series definitions, styles and FindResource lookups run on the UI thread
                    // through the dispatcher because they are WPF objects. Dispatcher.Invoke
                    // blocks the worker until this block finishes.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {

                        // "value"为lineData[]中的定义，"key"也是
                        for (int ij = 0; ij < 16; ij++)
                        {
                            SeriesDefinition columnSD = new SeriesDefinition();
                            // The legend entry is the time range. The index ij ties title, items
                            // and colour together, so index 0 gives 00:00 - 08:00 in Gray.
                            columnSD.Title = timeRangeStringArray[ij];
                            
                            // 两次定义直方图显示所需
                            columnSD.DependentValuePath = "value";
                            // value and key are the DataPointItem members filled in the switch
                            // above; the chart reads them by these path names.
                            columnSD.IndependentValuePath = "key";
                            // Each series gets its own sublist, so a weekday missing from a
                            // sublist simply has no segment in that series.
                            columnSD.ItemsSource = timeRangeListCollection[ij];

                            // 定义直方图颜色什么的
                            if (UI_RadioButton_Bar.IsChecked == true)
                            {
                                Style dataPointStyle = new Style(typeof(BarDataPoint));
                                // Each series has its own style so its points take the palette
                                // colour; the border brush is cleared.
                                dataPointStyle.Setters.Add(new Setter(BarDataPoint.BackgroundProperty , colorPallette[ij]));
                                dataPointStyle.Setters.Add(new Setter(BarDataPoint.BorderBrushProperty , null));
                                if (UI_CheckBox_ShowValue.IsChecked == true)
                                {
                                    // Templates are looked up by key, and FindResource throws if
                                    // the key is in neither the window's nor the application's
                                    // resources.
                                    dataPointStyle.Setters.Add(new Setter(BarDataPoint.TemplateProperty , FindResource("Time_Template_BarDataPoint_Label")));
                                }
                                else
                                {
                                    dataPointStyle.Setters.Add(new Setter(BarDataPoint.TemplateProperty , FindResource("Time_Template_BarDataPoint_NoLabel")));
                                }
                                columnSD.DataPointStyle = dataPointStyle;
                                // The definition goes into the series object created before the
                                // worker started.
                                stackedBarChart.SeriesDefinitions.Add(columnSD);
                            }

                            if (UI_RadioButton_Column.IsChecked == true)
                            {
                                Style dataPointStyle = new Style(typeof(ColumnDataPoint));
                                dataPointStyle.Setters.Add(new Setter(ColumnDataPoint.BackgroundProperty , colorPallette[ij]));
                                dataPointStyle.Setters.Add(new Setter(ColumnDataPoint.BorderBrushProperty , null));
                                if (UI_CheckBox_ShowValue.IsChecked == true)
                                {
                                    dataPointStyle.Setters.Add(new Setter(ColumnDataPoint.TemplateProperty , FindResource("Time_Template_ColumnDataPoint_Label")));
                                }
                                else
                                {
                                    dataPointStyle.Setters.Add(new Setter(ColumnDataPoint.TemplateProperty , FindResource("Time_Template_ColumnDataPoint_NoLabel")));
                                }
                                columnSD.DataPointStyle = dataPointStyle;
                                stackedColumnChart.SeriesDefinitions.Add(columnSD);
                            }

                            if (UI_RadioButton_Area.IsChecked == true)
                            {
                                Style dataPointStyle = new Style(typeof(AreaDataPoint));
                                dataPointStyle.Setters.Add(new Setter(AreaDataPoint.BackgroundProperty , colorPallette[ij]));
                                dataPointStyle.Setters.Add(new Setter(AreaDataPoint.BorderBrushProperty , null));
                                // Area points get a fixed 7 by 7 size, and DataShapeStyle below
                                // fills the area itself with the same brush.
                                dataPointStyle.Setters.Add(new Setter(AreaDataPoint.WidthProperty , 7.0));
                                dataPointStyle.Setters.Add(new Setter(AreaDataPoint.HeightProperty , 7.0));

                                // 构建dataPointStyle
                                if (UI_CheckBox_ShowValue.IsChecked == true)
                                {
                                    dataPointStyle.Setters.Add(new Setter(AreaDataPoint.TemplateProperty , FindResource("Time_Template_AreaDataPoint_Label")));
                                }
                                else
                                {
                                    dataPointStyle.Setters.Add(new Setter(AreaDataPoint.TemplateProperty , FindResource("Time_Template_AreaDataPoint_NoLabel")));
                                }


                                // 构建dataShapeStyle
                                Style dataShapeStyle = new Style(typeof(Shape));
                                dataShapeStyle.Setters.Add(new Setter(Shape.FillProperty , colorPallette[ij]));
                                dataShapeStyle.Setters.Add(new Setter(Shape.StrokeProperty , null));

                                // 应用DataPointStyle和DataShapeStyle
                                columnSD.DataPointStyle = dataPointStyle;
                                columnSD.DataShapeStyle = dataShapeStyle;
                                // A definition only joins the series of the checked type, so
                                // exactly one of the three series ends up filled.
                                stackedAreaChart.SeriesDefinitions.Add(columnSD);
                            }
                        }
                    }));

                    Thread.Sleep(50);

                    // This final report comes before RunWorkerCompleted swaps the series in.
                    bgw.ReportProgress(100, "正在加载图表...");
                };
                // ProgressChanged runs on the UI thread, so it can set the label and the progress
                // bar directly.
                bgw.ProgressChanged += (sender, e) =>
                    {
                        //更新界面Label - 用于显示进度
                        UI_Label_Info.Content = e.UserState;
                        UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                    };
                // Runs on the UI thread after DoWork. The template is set first, then the old
                // series are cleared and the newly built one is added, so the chart never holds
                // two series at once.
                bgw.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    //加载成功 则 隐藏进度条，显示图形
                    this.UI_Chart.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        if (UI_CheckBox_HideTitle.IsChecked == true)
                        {
                            // Switching between these two template resources is what hides or
                            // shows the legend title.
                            UI_Chart.Template = (ControlTemplate)this.FindResource("ChartTemplate_Without_LegendTitle");
                        }
                        else
                        {
                            UI_Chart.Template = (ControlTemplate)this.FindResource("ChartTemplate_With_LegendTitle");
                        }

                        //清空图形
                        UI_Chart.Series.Clear();

                        //添加图形
                        if (UI_RadioButton_Bar.IsChecked == true)
                        {
                            // The checks repeat the radio button state as it is now, so a filled
                            // series is only shown if its radio button is still checked.
                            UI_Chart.Series.Add(stackedBarChart);
                        }
                        if (UI_RadioButton_Column.IsChecked == true)
                        {
                            UI_Chart.Series.Add(stackedColumnChart);
                        }
                        if (UI_RadioButton_Area.IsChecked == true)
                        {
                            UI_Chart.Series.Add(stackedAreaChart);
                        }
                    }));

                    // Idle state: dark text, progress bar back to 0, and a completion message in
                    // place of the progress text.
                    SetStatusBarInfo_Black();
                    UI_Label_Info.Content = "图表加载完毕！";
                    UI_ProgressBar_Loading.Value = 0;
                };
                bgw.RunWorkerAsync();
            }
        }
        /***************** 绘制图表 *************************/

        /*************** 过滤掉播放次数为0的数据 *********************/
        private List<DataPointItem> GenerateNewListWithNoneZeroData()
        {
            // Returns a new list with the items of currentDataList whose totalPlayedCount is not
            // 0. The items are the same objects, only the list is new, and currentDataList itself
            // is not changed.
            List<DataPointItem> newList = new List<DataPointItem>();
            foreach (DataPointItem weekDayItem in currentDataList)
            {
                // 只加载 有播放时间的项目
                if (weekDayItem.totalPlayedCount != 0)
                {
                    newList.Add(weekDayItem);
                }
            }
            return newList;
        }
        /*************** 过滤掉播放次数为0的数据 *********************/


        /*************** 更改状态栏颜色 *******************/
        private void SetStatusBarInfo_White()
        {
            // Loading look: white text with a black shadow.
            UI_Label_Info.Foreground = Brushes.White;
            UI_Label_InfoShadow.Color = Color.FromRgb(0 , 0 , 0);
        }

        private void SetStatusBarInfo_Black()
        {
            // Idle look: dark grey text with a light shadow.
            UI_Label_Info.Foreground = new SolidColorBrush(Color.FromRgb(50 , 50 , 50));
            UI_Label_InfoShadow.Color = Color.FromRgb(241 , 246 , 250);
        }
        /*************** 更改状态栏颜色 *******************/


        /*************** 切换保存按钮状态 ******************/
        private void SaveButton_Enable()
        {
            // Enabled look: normal icon, dark grey caption and arrow. The images are loaded as
            // component resources of the AutoCallAssistant assembly.
            UI_Button_Save.IsEnabled = true;
            UI_Button_Save_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Save_128x128.png" , UriKind.Relative));
            UI_Button_Save_Content.Foreground = new SolidColorBrush(Color.FromRgb(50 , 50 , 50));
            UI_Path_SaveButtonDropDownArrow.Fill = new SolidColorBrush(Color.FromRgb(50 , 50 , 50));
        }

        private void SaveButton_Disable()
        {
            // Disabled look: grey icon, Gainsboro caption and arrow; IsEnabled false also stops
            // the button's mouse handler.
            UI_Button_Save.IsEnabled = false;
            UI_Button_Save_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Save_Disable_128x128.png" , UriKind.Relative));
            UI_Button_Save_Content.Foreground = Brushes.Gainsboro;
            UI_Path_SaveButtonDropDownArrow.Fill = Brushes.Gainsboro;
        }
        /*************** 切换保存按钮状态 ******************/


        /************** 切换导出按钮状态 ***************/

        private void ExportButton_Enable()
        {
            // Enabled export look, with the same colours as the save button.
            UI_Button_Export.IsEnabled = true;
            UI_Button_Export_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Export_128x128.png" , UriKind.Relative));
            UI_Button_Export_Content.Foreground = new SolidColorBrush(Color.FromRgb(50 , 50 , 50));
            UI_Path_ExportButtonDropDownArrow.Fill = new SolidColorBrush(Color.FromRgb(50 , 50 , 50));
        }

        private void ExportButton_Disable()
        {
            // Disabled export look, with the same greys as the save button.
            UI_Button_Export.IsEnabled = false;
            UI_Button_Export_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Export_Disable_128x128.png" , UriKind.Relative));
            UI_Button_Export_Content.Foreground = Brushes.Gainsboro;
            UI_Path_ExportButtonDropDownArrow.Fill = Brushes.Gainsboro;
        }
        /************** 切换导出按钮状态 ***************/


        /*************** 更新保存和导出按钮的状态 *****************/
        private void UpdateButtonStatus()
        {
            /******************************** 保存按钮部分 **************************/
            // 如果没有任何数据, 显示 无保存, 关闭保存按钮
            if (appMainWindow.analysisList_Latest_Time.Count == 0 && appMainWindow.analysisList_Imported_Time.Count == 0)
            {
                // Save needs latest or imported data; history alone never enables it, because
                // history is already on disk. The status dot is hidden in this case.
                SaveButton_Disable();
                UI_Image_SaveStatus.Visibility = Visibility.Collapsed;
            }
            else
            {
                // With data present, each source list gets a key built as in Save and checked
                // against ImportLog.txt. A hit shows the OK icon; a miss shows the alert icon and
                // counts one more unsaved list. Calling SearchImportLog here creates the log if it
                // does not exist.
                SaveButton_Enable();
                int noneSavedDataCount = 0;
                /*** 检查新的解析结果是否已经保存 ***/
                if (appMainWindow.analysisList_Latest_Time.Count != 0)
                {
                    /************************ 对比查找器 ***************************/
                    string combineMD5 = string.Empty;
                    foreach (TimeAnalysisItem item in appMainWindow.analysisList_Latest_Time)
                    {
                        combineMD5 = combineMD5 + item.md5;
                    }
                    combineMD5 = appMainWindow.GenerateMD5FromString(combineMD5);
                    /************************ 对比查找器 ***************************/

                    // 如果 目标曾经 导入过
                    if (SearchImportLog(combineMD5))
                    {
                        // The item stays enabled even when the list is already saved; Save itself
                        // then refuses it with a message.
                        menuItem_SaveLatest.IsEnabled = true;
                        menuItem_SaveLatest.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/SaveStatus/SaveStatus_ItemIcon_OK_20x20.png" , UriKind.Relative)) };
                    }
                    else
                    {
                        menuItem_SaveLatest.IsEnabled = true;
                        menuItem_SaveLatest.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/SaveStatus/SaveStatus_ItemIcon_Alert_20x20.png" , UriKind.Relative)) };
                        noneSavedDataCount = noneSavedDataCount + 1;
                    }
                }
                // 如果 没数据
                else
                {
                    // Without latest data its save item is disabled, and its icon keeps whatever
                    // was set before.
                    menuItem_SaveLatest.IsEnabled = false;
                }

                /*** 检查新解析结果是否已导入 ***/
                if (appMainWindow.analysisList_Imported_Time.Count != 0)
                {
                    /************************ 对比查找器 ***************************/
                    string combineMD5 = string.Empty;
                    foreach (TimeAnalysisItem item in appMainWindow.analysisList_Imported_Time)
                    {
                        combineMD5 = combineMD5 + item.md5;
                    }
                    // The same key construction as in Save, so the icon state matches what Save
                    // would decide.
                    combineMD5 = appMainWindow.GenerateMD5FromString(combineMD5);
                    /************************ 对比查找器 ***************************/

                    // 如果 目标曾经 导入过
                    if (SearchImportLog(combineMD5))
                    {
                        menuItem_SaveImported.IsEnabled = true;
                        menuItem_SaveImported.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/SaveStatus/SaveStatus_ItemIcon_OK_20x20.png" , UriKind.Relative)) };
                    }
                    else
                    {
                        menuItem_SaveImported.IsEnabled = true;
                        menuItem_SaveImported.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/SaveStatus/SaveStatus_ItemIcon_Alert_20x20.png" , UriKind.Relative)) };
                        noneSavedDataCount = noneSavedDataCount + 1;
                    }
                }
                // 如果 没数据
                else
                {
                    menuItem_SaveImported.IsEnabled = false;
                }


                // noneSavedDataCount is 0, 1 or 2 and picks the status image: saved latest data
                // with unsaved imported data gives 1.
                switch (noneSavedDataCount)
                {
                    case 0:
                        UI_Image_SaveStatus.Visibility = Visibility.Visible;
                        UI_Image_SaveStatus.Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/SaveStatus/SaveStatus_OK_14x14.png" , UriKind.Relative));
                        break;
                    case 1:
                        UI_Image_SaveStatus.Visibility = Visibility.Visible;
                        UI_Image_SaveStatus.Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/SaveStatus/SaveStatus_1_14x14.png" , UriKind.Relative));
                        break;
                    case 2:
                        UI_Image_SaveStatus.Visibility = Visibility.Visible;
                        UI_Image_SaveStatus.Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/SaveStatus/SaveStatus_2_14x14.png" , UriKind.Relative));
                        break;
                }
            }
            /******************************** 保存按钮部分 **************************/



            /********************************** 导出按钮部分 ******************************/
            // 如果 没数据
            if (appMainWindow.analysisList_Latest_Time.Count == 0 && appMainWindow.analysisList_History_Time.Count == 0 && appMainWindow.analysisList_Imported_Time.Count == 0)
            {
                // Export only needs data in any one of the three lists; each export item is
                // enabled by its own list's count.
                ExportButton_Disable();
            }
            else
            {
                ExportButton_Enable();
                menuItem_ExportLatest.IsEnabled = appMainWindow.analysisList_Latest_Time.Count > 0 ? true : false;
                menuItem_ExportHistory.IsEnabled = appMainWindow.analysisList_History_Time.Count > 0 ? true : false;
                menuItem_ExportImported.IsEnabled = appMainWindow.analysisList_Imported_Time.Count > 0 ? true : false;
            }
            /********************************** 导出按钮部分 ******************************/
        }
        /*************** 更新保存和导出按钮的状态 *****************/



        /*************** 更新切换器的状态 *****************/
        private void UpdateComboBoxStatus()
        {
            // The combo box items follow the unfiltered main window lists, so a source whose slots
            // all fall below the threshold stays selectable while its filtered list is empty.
            UI_ComboBoxItem_Latest.IsEnabled = appMainWindow.analysisList_Latest_Time.Count > 0 ? true : false;
            UI_ComboBoxItem_History.IsEnabled = appMainWindow.analysisList_History_Time.Count > 0 ? true : false;
            UI_ComboBoxItem_Imported.IsEnabled = appMainWindow.analysisList_Imported_Time.Count > 0 ? true : false;
        }
        /*************** 更新切换器的状态 *****************/


        /***************************** 更新高级图表控制器 ****************************/
        private void UpdateAdvancedChartControl()
        {
            // Shows how many slots of the selected source pass the threshold (blue) and how many
            // were dropped (red): 112 slots in the main list with 90 kept gives 90 and 22. An
            // index outside 0–2 leaves the labels unchanged.
            switch (this.UI_ComboBox_SwitchContent.SelectedIndex)
            {
                case 0:
                    UI_Label_TimeRangeCount.Content = dataList_Latest.Count;
                    UI_Label_TimeRangeCount.Foreground = Brushes.RoyalBlue;
                    UI_Label_FilteredTimeRangeCount.Content = appMainWindow.analysisList_Latest_Time.Count - dataList_Latest.Count;
                    UI_Label_FilteredTimeRangeCount.Foreground = Brushes.Firebrick;
                    break;

                case 1:
                    UI_Label_TimeRangeCount.Content = dataList_History.Count;
                    UI_Label_TimeRangeCount.Foreground = Brushes.RoyalBlue;
                    UI_Label_FilteredTimeRangeCount.Content = appMainWindow.analysisList_History_Time.Count - dataList_History.Count;
                    UI_Label_FilteredTimeRangeCount.Foreground = Brushes.Firebrick;
                    break;

                case 2:
                    UI_Label_TimeRangeCount.Content = dataList_Imported.Count;
                    UI_Label_TimeRangeCount.Foreground = Brushes.RoyalBlue;
                    UI_Label_FilteredTimeRangeCount.Content = appMainWindow.analysisList_Imported_Time.Count - dataList_Imported.Count;
                    UI_Label_FilteredTimeRangeCount.Foreground = Brushes.Firebrick;
                    break;
            }
        }
        /***************************** 更新高级图表控制器 ****************************/


        /******************************** 窗口生口周期函数 ******************************/
        private void Window_Initialized(object sender, EventArgs e)
        {

            // allowLoading is cleared and hasNoData is set before any control is touched, so
            // handlers raised while the controls are set up below return without loading.
            this.FontFamily = appMainWindow.FontFamily;
            allowLoading = false;
            hasNoData = true;
            // The threshold starts from appMainWindow.sampleRadix_Audio; this window changes only
            // its own copy.
            sampleRadix = appMainWindow.sampleRadix_Audio;
            isDraging = false;

            UI_Label_SampleRadix.Content = sampleRadix;
            // Moves the slider to the position for the starting threshold. A value that is not 0,
            // 200, 500, 1000 or 2000 leaves the slider where it is, while the label and the filter
            // still use the value.
            switch (sampleRadix)
            {
                case 0:
                    UI_Slider_SampleRadix.Value = 0;
                    break;

                case 200:
                    UI_Slider_SampleRadix.Value = 1;
                    break;

                case 500:
                    UI_Slider_SampleRadix.Value = 2;
                    break;

                case 1000:
                    UI_Slider_SampleRadix.Value = 3;
                    break;

                case 2000:
                    UI_Slider_SampleRadix.Value = 4;
                    break;
            }

            // Save and export stay unavailable until the Initial load has run UpdateButtonStatus.
            UI_Image_SaveStatus.Visibility = Visibility.Collapsed;
            SaveButton_Disable();
            ExportButton_Disable();

            // Default chart type and value labels; no chart is drawn yet because allowLoading is
            // false.
            UI_RadioButton_Column.IsChecked = true;
            UI_CheckBox_ShowValue.IsChecked = true;

            /******************* 构造控制DropDownMenu *****************/
            SetButtonDropDownMenu();
            /******************* 构造控制DropDownMenu *****************/


            menuItem_Import_Group.ToolTip = "在使用批量导入功能时，请选择含有数据文件的文件夹。" + "\n" + "\n" + "备注：文件夹内可以含有各种类型的文件，AutoCall助手会自动分析处理。" + "\n" + "例如：您可以把多个\".aa\"，\".sa\"，\".ta\"文件放在一个文件夹内，甚至混有其他类型文件也么有关系。";
            // 设置拨打基数门限 控制按钮
            UI_Slider_SampleRadix.ToolTip = "快速切换 拨打基数门限。" + "\n" + "\n" + "此功能并不会实际改动拨打基数门限，而是通过切换拨打基数门限来过滤掉不具备参考价值的数据。";
            // 显示拨打基数门限控制器 技巧
            UI_Image_SampleRadixThreshold.ToolTip = "拨打基数门限" + "\n" + "\n" + "（默认为0，建议设置为200以上）" + "\n" + "修改拨打基数门限，可以滤掉拨打次数低于拨打基数门限值的语音，同时影响鼠标悬停提示中 \"六向图\" 的数据展示。" + "\n" + "\n" + "当累积拨打次数过低时，可能导致成功三退的三退成功率（或其他参数）过高（低）。这样会严重影响 \"六向图\" 的可参考性。" + "\n" + "为了避免这种情况，设置一个门限值，累计拨打次数超过门限值的语音才会被用来对比参考，低于门限值的语音会被忽略。" + "\n" + "\n" + "理论上，拨打基数越高，统计的数据越具有参考性。" + "\n" + "经验上，一般拨打基数超过200时的统计数据，与拨打基数为100万时的数据相比，误差在15%以内（仅供参考）。";
            // 标示统计：最新时段统计 总数：“XX” 被 拨打基数门限—(>数字) 过滤后的结果
            UI_Image_TimeRangeFilter.ToolTip = "当前数据（根据左上角，下拉菜单的选择而定）被当前拨打基数门限 过滤后的结果。" + "\n" + "\n" + "蓝色数字（左）:" + "\n" + "    表示在当前数据中，累计拨打次数超过 \"拨打基数门限\" 的时段数量。" + "\n" + "\n" + "红色数字（右）:" + "\n" + "    表示被 \"拨打基数门限\" 过滤掉的时段数量。" + "\n" + "\n" + "当前数据总时段数量为二者的加和。）";
            // 标示开关：显示数值
            UI_CheckBox_ShowValue.ToolTip = "在图表中显示具体的数值";
            // 标示按钮：打开AudioAnalysis统计窗口
            UI_Button_OpenAudioAnalysisWindow.ToolTip = "打开/切换 \"真相语音 - 统计分析\" 窗口";
            // 标示按钮：打开AudioAnalysis比较窗口
            UI_Button_OpenAudioCompareWindow.ToolTip = "打开/切换 \"真相语音 - 比较分析\" 窗口";


            // Loads the history file and builds all three data lists in the background. Its
            // completion handler enables loading and selects the first source that has data.
            GenerateDataList("Initial");
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The time-sync notice is shown once per main window instance, and the flag is set
            // only after the user presses OK.
            if (!appMainWindow.timeAnalysisNotification_DidShow)
            {
                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result = MessageBox.Show("为了确保 \"拨打时段\" 分析数据的准确性，在使用手机AutoCall之前，请对手机对时。" + "\n" + "\n" + "方法1:" + "\n" + "使用AutoCall自带的对时功能。" + "\n" + "\n" + "方法2:" + "\n" + "借助 \"安卓工具箱\" 的对时功能。" + "\n" + "\n" + "详细方法可以阅读帮助文档，或到天地行网站查询。" , "拨打时段分析提示" , MessageBoxButton.OK , MessageBoxImage.Information);
                if (result == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    appMainWindow.timeAnalysisNotification_DidShow = true;
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Returns focus to the main window and clears the main window's reference to this
            // window.
            this.appMainWindow.Focus();
            appMainWindow.timeAnalysisWindow = null;
        }
        /******************************** 窗口生口周期函数 ******************************/

        private System.Windows.Controls.ContextMenu save_DropDownMenu = new System.Windows.Controls.ContextMenu();
        /// <summary>
        /// The menu fields are created with the window and filled once by SetButtonDropDownMenu;
        /// UpdateButtonStatus later changes the save items' icons and enabled state.
        /// </summary>
        private System.Windows.Controls.MenuItem menuItem_SaveLatest = new System.Windows.Controls.MenuItem();
        private System.Windows.Controls.MenuItem menuItem_SaveImported = new System.Windows.Controls.MenuItem();

        private System.Windows.Controls.ContextMenu import_DropDownMenu = new System.Windows.Controls.ContextMenu();
        /// <summary>
        /// Import menu: one item for a single file and one for a whole folder.
        /// </summary>
        private System.Windows.Controls.MenuItem menuItem_Import = new System.Windows.Controls.MenuItem();
        private System.Windows.Controls.MenuItem menuItem_Import_Group = new System.Windows.Controls.MenuItem();

        private System.Windows.Controls.ContextMenu export_DropDownMenu = new System.Windows.Controls.ContextMenu();
        /// <summary>
        /// Export menu: one item per source list, each enabled by its own list in
        /// UpdateButtonStatus.
        /// </summary>
        private System.Windows.Controls.MenuItem menuItem_ExportLatest = new System.Windows.Controls.MenuItem();
        private System.Windows.Controls.MenuItem menuItem_ExportHistory = new System.Windows.Controls.MenuItem();
        private System.Windows.Controls.MenuItem menuItem_ExportImported = new System.Windows.Controls.MenuItem();

        /// <summary>
        /// Fills the three drop-down menus and wires their Click handlers. It must run only once,
        /// because every call adds the handlers and menu items again. Each menu opens below its
        /// button through PlacementTarget and Placement Bottom.
        /// </summary>
        private void SetButtonDropDownMenu()
        {
            /************* 保存按钮对应的下拉菜单属性 ***********/
            menuItem_SaveLatest.Icon = null;
            // The save items start without an icon; UpdateButtonStatus sets the OK or alert icons
            // after the data has loaded.
            menuItem_SaveLatest.Header = "保存本次 \"拨打时段\" 数据";
            menuItem_SaveLatest.InputGestureText = "（本次分析数据）";
            // The menu templates are resources, and FindResource throws if a key is missing, so
            // these keys must exist by the time Initialized runs.
            menuItem_SaveLatest.Template = (ControlTemplate)FindResource("MenuItem_Latest");
            menuItem_SaveLatest.Click += new RoutedEventHandler(SaveLatest);

            menuItem_SaveImported.Icon = null;
            menuItem_SaveImported.Header = "保存导入的 \"拨打时段\" 数据";
            menuItem_SaveImported.InputGestureText = "（导入的数据）";
            menuItem_SaveImported.Template = (ControlTemplate)FindResource("MenuItem_Imported");
            menuItem_SaveImported.Click += new RoutedEventHandler(SaveImported);

            save_DropDownMenu.PlacementTarget = this.UI_Button_Save;
            save_DropDownMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            save_DropDownMenu.Items.Add(menuItem_SaveLatest);
            // Separators sit between items only, so the save menu reads latest, separator,
            // imported.
            save_DropDownMenu.Items.Add(new Separator());
            save_DropDownMenu.Items.Add(menuItem_SaveImported);
            /************* 保存按钮对应的下拉菜单属性 ***********/



            /************* 导入按钮对应的下拉菜单属性 ***********/
            menuItem_Import.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Icon/TimeAnalysis_Icon_20x20.png" , UriKind.Relative)) };
            menuItem_Import.Header = "导入 \"拨打时段\" 数据";
            menuItem_Import.InputGestureText = "（请选择.ta文件）";
            menuItem_Import.Template = (ControlTemplate)FindResource("MenuItem_Latest");
            // Single-file import through Import.
            menuItem_Import.Click += new RoutedEventHandler(Import);

            menuItem_Import_Group.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Icon/TimeAnalysis_Icon_20x20.png" , UriKind.Relative)) };
            menuItem_Import_Group.Header = "批量导入 \"拨打时段\" 数据";
            menuItem_Import_Group.InputGestureText = "（请选择含.ta文件的文件夹）";
            menuItem_Import_Group.Template = (ControlTemplate)FindResource("MenuItem_Latest");
            // Folder import through Import_Group.
            menuItem_Import_Group.Click += new RoutedEventHandler(Import_Group);

            import_DropDownMenu.PlacementTarget = this.UI_Button_Import;
            import_DropDownMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            import_DropDownMenu.Items.Add(menuItem_Import);
            import_DropDownMenu.Items.Add(new Separator());
            import_DropDownMenu.Items.Add(menuItem_Import_Group);
            /************* 导入按钮对应的下拉菜单属性 ***********/


            /************* 导出按钮对应的下拉菜单路劲 ************/
            menuItem_ExportLatest.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Icon/TimeAnalysis_Icon_20x20.png" , UriKind.Relative)) };
            menuItem_ExportLatest.Header = "导出本次 \"拨打时段\" 数据";
            menuItem_ExportLatest.InputGestureText = "（本次分析数据）";
            menuItem_ExportLatest.Template = (ControlTemplate)FindResource("MenuItem_Latest");
            menuItem_ExportLatest.Click += new RoutedEventHandler(ExportLatest);

            menuItem_ExportHistory.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Icon/TimeAnalysis_Icon_20x20.png" , UriKind.Relative)) };
            menuItem_ExportHistory.Header = "导出历史 \"拨打时段\" 数据";
            menuItem_ExportHistory.InputGestureText = "（历史累计数据）";
            menuItem_ExportHistory.Template = (ControlTemplate)FindResource("MenuItem_History");
            menuItem_ExportHistory.Click += new RoutedEventHandler(ExportHistory);

            menuItem_ExportImported.Icon = new Image() { Source = new BitmapImage(new Uri("/AutoCallAssistant" + ";component/" + "Image" + "/Icon/TimeAnalysis_Icon_20x20.png" , UriKind.Relative)) };
            menuItem_ExportImported.Header = "导出刚导入的 \"拨打时段\" 数据";
            menuItem_ExportImported.InputGestureText = "（刚导入的数据）";
            menuItem_ExportImported.Template = (ControlTemplate)FindResource("MenuItem_Imported");
            menuItem_ExportImported.Click += new RoutedEventHandler(ExportImported);

            export_DropDownMenu.PlacementTarget = this.UI_Button_Export;
            export_DropDownMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            export_DropDownMenu.Items.Add(menuItem_ExportLatest);
            export_DropDownMenu.Items.Add(new Separator());
            export_DropDownMenu.Items.Add(menuItem_ExportHistory);
            export_DropDownMenu.Items.Add(new Separator());
            export_DropDownMenu.Items.Add(menuItem_ExportImported);
            /************* 导出按钮对应的下拉菜单路劲 ************/
        }

        /*************** 以下为: 下拉菜单项目方法 *****************/
        //保存 导出
        private void UI_Button_Export_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The preview event opens the menu as soon as the left button goes down.
            export_DropDownMenu.IsOpen = true;
        }

        /// <summary>
        /// Writes appMainWindow.analysisList_Latest_Time unchanged as an XML .ta file at a path the
        /// user picks. The output has the same type that Import and AddDataFromFileToList
        /// deserialize, so it can be imported again.
        /// </summary>
        private void ExportLatest(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog fd = new System.Windows.Forms.SaveFileDialog();
            fd.InitialDirectory = appMainWindow.currentSavePath;
            fd.DefaultExt = "ta";
            fd.Title = "导出本次 \"拨打时段\" 数据 (.ta文件)";
            fd.Filter = "Time Analysis Files (*.ta)|*.ta";
            fd.AddExtension = true;
            fd.FilterIndex = 1;
            fd.OverwritePrompt = true;
            // The suggested name is the fixed prefix followed by the current date and time digits
            // in yyyyMMddHHmmss order.
            fd.FileName = "拨打时段数据"
                          + DateTime.Now.ToString("yyyy")
                          + DateTime.Now.ToString("MM")
                          + DateTime.Now.ToString("dd")
                          + DateTime.Now.ToString("HHmmss");

            // Cancelling the dialog writes nothing.
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The dialog has already confirmed the overwrite. Deleting first keeps the
                // append-mode writer from adding a second XML document after the first.
                if (File.Exists(fd.FileName))
                {
                    File.Delete(fd.FileName);
                }

                using (StreamWriter writer = new StreamWriter(fd.FileName, true, System.Text.Encoding.GetEncoding("utf-8") , 512))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                    serializer.Serialize(writer, appMainWindow.analysisList_Latest_Time);
                }
                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result = MessageBox.Show("导出成功！" + "\n\n" + fd.FileName, "导出成功", MessageBoxButton.OK, MessageBoxImage.Information);
                if (result == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Same steps as ExportLatest, but writes the history list.
        /// </summary>
        private void ExportHistory(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog fd = new System.Windows.Forms.SaveFileDialog();
            fd.InitialDirectory = appMainWindow.currentSavePath;
            fd.DefaultExt = "ta";
            fd.Title = "导出历史 \"拨打时段\" 数据 (.ta文件)";
            fd.Filter = "Time Analysis Files (*.ta)|*.ta";
            fd.AddExtension = true;
            fd.FilterIndex = 1;
            fd.OverwritePrompt = true;
            fd.FileName = "拨打时段数据"
                          + DateTime.Now.ToString("yyyy")
                          + DateTime.Now.ToString("MM")
                          + DateTime.Now.ToString("dd")
                          + DateTime.Now.ToString("HHmmss");

            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (File.Exists(fd.FileName))
                {
                    File.Delete(fd.FileName);
                }

                using (StreamWriter writer = new StreamWriter(fd.FileName, true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                    serializer.Serialize(writer, appMainWindow.analysisList_History_Time);
                }
                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result = MessageBox.Show("导出成功！" + "\n\n" + fd.FileName, "导出成功", MessageBoxButton.OK, MessageBoxImage.Information);
                if (result == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Same steps as ExportLatest, but writes the imported list.
        /// </summary>
        private void ExportImported(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog fd = new System.Windows.Forms.SaveFileDialog();
            fd.InitialDirectory = appMainWindow.currentSavePath;
            fd.DefaultExt = "ta";
            fd.Title = "导出刚导入的 \"拨打时段\" 数据 (.ta文件)";
            fd.Filter = "Time Analysis Files (*.ta)|*.ta";
            fd.AddExtension = true;
            fd.FilterIndex = 1;
            fd.OverwritePrompt = true;
            fd.FileName = "拨打时段数据"
                          + DateTime.Now.ToString("yyyy")
                          + DateTime.Now.ToString("MM")
                          + DateTime.Now.ToString("dd")
                          + DateTime.Now.ToString("HHmmss");

            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (File.Exists(fd.FileName))
                {
                    File.Delete(fd.FileName);
                }

                using (StreamWriter writer = new StreamWriter(fd.FileName, true, System.Text.Encoding.GetEncoding("utf-8"), 512))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                    serializer.Serialize(writer, appMainWindow.analysisList_Imported_Time);
                }
                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult result = MessageBox.Show("导出成功！" + "\n\n" + fd.FileName, "导出成功", MessageBoxButton.OK, MessageBoxImage.Information);
                if (result == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                }
            }
        }
        /*************** 以下为: 下拉菜单项目方法 *****************/


        /******************** 数据来源切换模块 **********************/
        private void UI_ComboBox_SwitchContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Points currentDataList at the chosen filtered list and colours the title and combo
            // box by source: RoyalBlue for latest, DarkCyan for history, DarkOrchid for imported.
            // The tab is then reset to 0, which also raises the tab handler when another tab was
            // selected, so LoadChart may run twice. Import calls this method with null arguments;
            // neither argument is used.
            switch (UI_ComboBox_SwitchContent.SelectedIndex)
            {
                case 0:
                    currentDataList = dataList_Latest;
                    this.UI_Label_Title.Foreground = Brushes.RoyalBlue;
                    // The combo box text is recoloured only while the combo box is enabled.
                    if (UI_ComboBox_SwitchContent.IsEnabled)
                    {
                        UI_ComboBox_SwitchContent.Foreground = Brushes.RoyalBlue;
                    }
                    break;
                case 1:
                    currentDataList = dataList_History;
                    this.UI_Label_Title.Foreground = Brushes.DarkCyan;
                    if (UI_ComboBox_SwitchContent.IsEnabled)
                    {
                        UI_ComboBox_SwitchContent.Foreground = Brushes.DarkCyan;
                    }
                    break;
                case 2:
                    currentDataList = dataList_Imported;
                    this.UI_Label_Title.Foreground = Brushes.DarkOrchid;
                    if (UI_ComboBox_SwitchContent.IsEnabled)
                    {
                        UI_ComboBox_SwitchContent.Foreground = Brushes.DarkOrchid;
                    }
                    break;
            }
            //更新控制器
            UpdateAdvancedChartControl();

            // 跳转到 最初tab
            this.UI_TabControl.SelectedIndex = 0;

            //更新图表
            LoadChart();
        }
        /******************** 数据来源切换模块 **********************/


        /************** 构造时段数据源 ***************/
        public void GenerateDataList(string option)
        {
            // Refills dataList_Latest, dataList_History and dataList_Imported from the main window
            // lists using the current sampleRadix, on a background worker that reports progress.
            // The option "Initial" also reads Data\Analysis_Time_History.xml first and, on
            // completion, enables loading and picks a source; "Reload" refreshes the counts and
            // redraws. Any other option rebuilds the lists but does neither.
            SetStatusBarInfo_White();

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            string historyLoadError = null;
            bgw.DoWork += (sender, e) =>
                {
                    // History is read from disk only on the first load; later reloads use
                    // appMainWindow.analysisList_History_Time, which Save replaces. Without the
                    // file, the history list keeps whatever the main window already held.
                    if (option == "Initial")
                    {
                        # region 加载历史分析数据
                        /****************** 加载历史记录 *******************/
                        if (File.Exists(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + "Analysis_Time_History.xml"))
                        {
                            bgw.ReportProgress(10, "正在加载: 历史时段统计数据...");

                            try
                            {
                                using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + "\\" + "Data" + "\\" + "Analysis_Time_History.xml", System.Text.Encoding.GetEncoding("utf-8"), true, 512))
                                {
                                    XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                                    // An exception here is recorded and shown by
                                    // RunWorkerCompleted; the lists are still rebuilt.
                                    appMainWindow.analysisList_History_Time = (List<TimeAnalysisItem>)serializer.Deserialize(reader);
                                }
                            }
                            catch (Exception ex)
                            {
                                historyLoadError = ex.Message;
                            }
                        }
                        /****************** 加载历史记录 *******************/
                        # endregion
                    }

                    Thread.Sleep(100);


                    # region 解析本次数据
                    bgw.ReportProgress(30, "正在处理: 本次分析数据...");

                    // The lists are rebuilt through the dispatcher on the UI thread, where
                    // LoadChart and the combo box handler read them; the worker waits for each
                    // block to finish.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //清空数据
                        dataList_Latest.Clear();

                        //添加数据
                        DataPointItem item;
                        foreach (TimeAnalysisItem analysisItem in appMainWindow.analysisList_Latest_Time)
                        {
                            // 是否高于拨打基数门限
                            item = new DataPointItem();
                            // Threshold test: with sampleRadix 500, a slot with 499 calls is
                            // skipped and one with 500 is copied. A skipped DataPointItem is
                            // simply discarded.
                            if (analysisItem.totalPlayedCount >= sampleRadix)
                            {
                                item.weekDay_And_TimeRange = analysisItem.weekDay_And_TimeRange;

                                item.weekDay = analysisItem.weekDay;
                                item.timeRange = analysisItem.timeRange;
                                item.totalPlayedCount = analysisItem.totalPlayedCount;
                                // totalPlayedTime is divided by 60 and rounded to one decimal, so
                                // 125 becomes 2.1; later code reads this already divided value.
                                item.totalPlayedTime = Math.Round(analysisItem.totalPlayedTime / 60, 1);
                                item.succeededCount = analysisItem.succeededCount;
                                item.unconfirmedCount = analysisItem.unconfirmedCount;
                                item.droppedByAudienceCount = analysisItem.droppedByAudienceCount;
                                item.droppedByAutoCallCount = analysisItem.droppedByAutoCallCount;
                                item.finishListeningCount = analysisItem.finishListeningCount;
                                item.greaterThan3mCount = analysisItem.greaterThan3mCount;
                                item.between30s_1mCount = analysisItem.between30s_1mCount;
                                item.lessThan30sCount = analysisItem.lessThan30sCount;
                                item.succeededByKeyConfirmCount = analysisItem.succeededByKeyConfirmCount;
                                item.succeededByOralConfirmCount = analysisItem.succeededByOralConfirmCount;
                                item.autocallFalseDecision = analysisItem.autocallFalseDecision;

                                dataList_Latest.Add(item);
                            }
                        }
                    }));

                    # endregion

                    Thread.Sleep(100);


                    # region 解析历史数据
                    bgw.ReportProgress(60, "正在处理: 历史分析数据...");

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //清空数据
                        dataList_History.Clear();
                        // History uses the same copy and filter rules as the latest data.
                        foreach (TimeAnalysisItem analysisItem in appMainWindow.analysisList_History_Time)
                        {
                            // 是否高于拨打基数门限
                            DataPointItem item = new DataPointItem();
                            if (analysisItem.totalPlayedCount >= sampleRadix)
                            {
                                item.weekDay_And_TimeRange = analysisItem.weekDay_And_TimeRange;

                                item.weekDay = analysisItem.weekDay;
                                item.timeRange = analysisItem.timeRange;
                                item.totalPlayedCount = analysisItem.totalPlayedCount;
                                item.totalPlayedTime = Math.Round(analysisItem.totalPlayedTime / 60, 1);
                                item.succeededCount = analysisItem.succeededCount;
                                item.unconfirmedCount = analysisItem.unconfirmedCount;
                                item.droppedByAudienceCount = analysisItem.droppedByAudienceCount;
                                item.droppedByAutoCallCount = analysisItem.droppedByAutoCallCount;
                                item.finishListeningCount = analysisItem.finishListeningCount;
                                item.greaterThan3mCount = analysisItem.greaterThan3mCount;
                                item.between30s_1mCount = analysisItem.between30s_1mCount;
                                item.lessThan30sCount = analysisItem.lessThan30sCount;
                                item.succeededByKeyConfirmCount = analysisItem.succeededByKeyConfirmCount;
                                item.succeededByOralConfirmCount = analysisItem.succeededByOralConfirmCount;
                                item.autocallFalseDecision = analysisItem.autocallFalseDecision;

                                dataList_History.Add(item);
                            }
                        }
                    }));

                    # endregion

                    Thread.Sleep(100);


                    # region 解析导入数据
                    bgw.ReportProgress(90, "正在处理: 导入的分析数据...");

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //清空数据
                        dataList_Imported.Clear();

                        //添加数据
                        DataPointItem item;
                        // Imported data uses the same rules. Import and Import_Group rebuild
                        // dataList_Imported the same way without going through this method.
                        foreach (TimeAnalysisItem analysisItem in appMainWindow.analysisList_Imported_Time)
                        {
                            // 是否高于拨打基数门限
                            item = new DataPointItem();
                            if (analysisItem.totalPlayedCount >= sampleRadix)
                            {
                                item.weekDay_And_TimeRange = analysisItem.weekDay_And_TimeRange;

                                item.weekDay = analysisItem.weekDay;
                                item.timeRange = analysisItem.timeRange;
                                item.totalPlayedCount = analysisItem.totalPlayedCount;
                                item.totalPlayedTime = Math.Round(analysisItem.totalPlayedTime / 60, 1);
                                item.succeededCount = analysisItem.succeededCount;
                                item.unconfirmedCount = analysisItem.unconfirmedCount;
                                item.droppedByAudienceCount = analysisItem.droppedByAudienceCount;
                                item.droppedByAutoCallCount = analysisItem.droppedByAutoCallCount;
                                item.finishListeningCount = analysisItem.finishListeningCount;
                                item.greaterThan3mCount = analysisItem.greaterThan3mCount;
                                item.between30s_1mCount = analysisItem.between30s_1mCount;
                                item.lessThan30sCount = analysisItem.lessThan30sCount;
                                item.succeededByKeyConfirmCount = analysisItem.succeededByKeyConfirmCount;
                                item.succeededByOralConfirmCount = analysisItem.succeededByOralConfirmCount;
                                item.autocallFalseDecision = analysisItem.autocallFalseDecision;

                                dataList_Imported.Add(item);
                            }
                        }
                    }));
                    # endregion

                    Thread.Sleep(100);
                    
                    // The sleeps only space out the status messages.
                    bgw.ReportProgress(100, "数据加载成功！");
                    Thread.Sleep(100);
                };


            bgw.ProgressChanged += (sender, e) =>
                {
                    //更新界面Label - 用于显示进度
                    UI_Label_Info.Content = e.UserState;
                    // Runs on the UI thread, as all ProgressChanged handlers here do.
                    UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                };


            bgw.RunWorkerCompleted += (sender, e) =>
                {
                    // Runs on the UI thread once all three lists have been rebuilt.
                    SetStatusBarInfo_Black();
                    UI_ProgressBar_Loading.Value = 0;

                    // 最初始给出自动的选择
                    if (option == "Initial")
                    {
                        // Charts may load only from now on. hasNoData starts out false and is set
                        // back to true below if no source has data.
                        allowLoading = true;
                        hasNoData = false;
                        UpdateButtonStatus();
                        UpdateComboBoxStatus();
                        // 默认数据来源: 如果本次统计存在, 选择【本次分析数据】
                        if (UI_ComboBoxItem_Latest.IsEnabled)
                        {
                            // The default source order is latest, then imported, then history.
                            // SelectedIndex starts at -1, so setting it raises the combo box
                            // handler, which draws the chart.
                            UI_ComboBox_SwitchContent.SelectedIndex = 0;
                        }
                        // 否则如果 导入数据存在, 选择【导入数据】
                        else if (UI_ComboBoxItem_Imported.IsEnabled)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 2;
                        }
                        // 否则如果历史累计数据存在, 选择【历史累计数据】
                        else if (UI_ComboBoxItem_History.IsEnabled)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 1;
                        }
                        // 否则 指定无数据显示
                        else
                        {
                            // No data anywhere: hasNoData is set before index 1 is selected, so
                            // the handler's LoadChart returns at once, and the counts written by
                            // UpdateAdvancedChartControl are then replaced by dashes.
                            hasNoData = true;
                            this.UI_ComboBox_SwitchContent.SelectedIndex = 1;
                            UI_ComboBox_SwitchContent.Foreground = Brushes.Gainsboro;

                            UI_Label_TimeRangeCount.Content = "-";
                            UI_Label_TimeRangeCount.Foreground = Brushes.DarkGray;
                            UI_Label_FilteredTimeRangeCount.Content = "-";
                            UI_Label_FilteredTimeRangeCount.Foreground = Brushes.DarkGray;
                            UI_Label_Info.Content = "没有数据: 您还没有保存过数据，历史累计数据不存在。";
                        }
                        if (historyLoadError != null)
                        {
                            System.Windows.Forms.MessageBoxManager.OK = "OK";
                            System.Windows.Forms.MessageBoxManager.Register();
                            MessageBoxResult resultError = MessageBox.Show("历史累计数据无法读取:" + "\n" + "\n" + historyLoadError, "文件无法打开", MessageBoxButton.OK, MessageBoxImage.Warning);
                            if (resultError == MessageBoxResult.OK)
                            {
                                System.Windows.Forms.MessageBoxManager.Unregister();
                            }
                        }
                    }
                    else if (option == "Reload")
                    {
                        // Reload recounts the filtered slots and redraws. When a chart is drawn,
                        // LoadChart's progress and completion messages replace the label text set
                        // here.
                        UpdateAdvancedChartControl();
                        UI_Label_Info.Content = "没有数据: 您还没有保存过数据，历史累计数据不存在。";
                        LoadChart();
                    }
                    
                };


            bgw.RunWorkerAsync();
        }
        /************** 构造时段数据源 ***************/


        /**************导入数据文件:以下两个方法分别应对对应的单个和多个导入 ***************/
        //->
        private void UI_Button_Import_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the import menu below the button.
            import_DropDownMenu.IsOpen = true;
        }

        /// <summary>
        /// Replaces the imported data with one .ta file chosen by the user, rebuilds
        /// dataList_Imported on the UI thread and switches the view to the imported source. It does
        /// not consult ImportLog.txt; that check runs only when the data is saved.
        /// </summary>
        private void Import(object sender, RoutedEventArgs e)
        {
            // 构造打开文件对话框
            string selectedFilePath = string.Empty;
            System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
            fd.InitialDirectory = appMainWindow.currentSavePath;
            fd.Title = "选择 \"拨打时段\" 数据 (.ta文件)";
            fd.DefaultExt = "ta";
            fd.Filter = "Time Analysis Files (*.ta)|*.ta";
            fd.CheckFileExists = true;
            fd.CheckPathExists = true;
            fd.RestoreDirectory = true;
            fd.ReadOnlyChecked = true;
            fd.ShowReadOnly = false;



            // 如果确认选择
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // 获取文件路径信息
                selectedFilePath = fd.FileName;

                // 尝试以 XML 文件格式 读取文件
                try
                {
                    using (StreamReader reader = new StreamReader(selectedFilePath, System.Text.Encoding.GetEncoding("utf-8"), true, 512))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<TimeAnalysisItem>));
                        // The main window's imported list is replaced, not merged, so a single
                        // import discards an earlier import or batch.
                        appMainWindow.analysisList_Imported_Time = (List<TimeAnalysisItem>)serializer.Deserialize(reader);
                    }
                }

                // 如果格式错误
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBoxManager.OK = "OK";
                    System.Windows.Forms.MessageBoxManager.Register();
                    MessageBoxResult result = MessageBox.Show("文件无法打开:" + "\n" + "\n" + "您选择的.ta可能不是 \"拨打时段\" 数据文件，或文件有错误。" + "\n" + "\n" + ex.Message, "文件无法打开", MessageBoxButton.OK, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.OK)
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                        // A file that fails to deserialize ends the import here once the user
                        // closes the warning. The previously imported list is kept, because the
                        // assignment above never ran.
                        return;
                    }
                }

                // 格式正确 - 载入数据 并 分析统计
                dataList_Imported.Clear();
                DataPointItem item;
                foreach (TimeAnalysisItem analysisItem in appMainWindow.analysisList_Imported_Time)
                {
                    // 是否高于拨打基数门限
                    item = new DataPointItem();
                    // Same filter and copy as GenerateDataList, done synchronously here because
                    // the file has already been read.
                    if (analysisItem.totalPlayedCount >= sampleRadix)
                    {
                        item.weekDay_And_TimeRange = analysisItem.weekDay_And_TimeRange;

                        item.weekDay = analysisItem.weekDay;
                        item.timeRange = analysisItem.timeRange;
                        item.totalPlayedCount = analysisItem.totalPlayedCount;
                        item.totalPlayedTime = Math.Round(analysisItem.totalPlayedTime / 60, 1);
                        item.succeededCount = analysisItem.succeededCount;
                        item.unconfirmedCount = analysisItem.unconfirmedCount;
                        item.droppedByAudienceCount = analysisItem.droppedByAudienceCount;
                        item.droppedByAutoCallCount = analysisItem.droppedByAutoCallCount;
                        item.finishListeningCount = analysisItem.finishListeningCount;
                        item.greaterThan3mCount = analysisItem.greaterThan3mCount;
                        item.between30s_1mCount = analysisItem.between30s_1mCount;
                        item.lessThan30sCount = analysisItem.lessThan30sCount;
                        item.succeededByKeyConfirmCount = analysisItem.succeededByKeyConfirmCount;
                        item.succeededByOralConfirmCount = analysisItem.succeededByOralConfirmCount;
                        item.autocallFalseDecision = analysisItem.autocallFalseDecision;

                        dataList_Imported.Add(item);
                    }
                }

                // 更新按钮控件切换器
                hasNoData = false;
                // hasNoData was cleared just above, otherwise the handler's LoadChart would return
                // without drawing. Setting SelectedIndex to the value it already has raises no
                // SelectionChanged, so when index 2 is already selected the handler is called
                // directly.
                UpdateComboBoxStatus();
                UpdateButtonStatus();

                // 如果 切换器 已经指向了导入数据
                if (UI_ComboBox_SwitchContent.SelectedIndex == 2)
                {
                    // 手动更新
                    this.UI_ComboBox_SwitchContent_SelectionChanged(null , null);
                }
                else
                {
                    // 切换 切换器 并 更新
                    this.UI_ComboBox_SwitchContent.SelectedIndex = 2;
                }


                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                // Shown after the view switch has started the chart load in the background.
                MessageBoxResult result1 = MessageBox.Show("导入成功！", "导入成功", MessageBoxButton.OK, MessageBoxImage.Information);
                if (result1 == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Imports every .ta file of a chosen folder into a fresh imported list. Files whose key is
        /// already in ImportLog.txt are skipped and counted as omitted; the rest are merged slot by
        /// slot by AddDataFromFileToList. dataList_Imported is then rebuilt with the threshold, all
        /// on a background worker, and the completion handler switches the view to the imported
        /// data.
        /// </summary>
        private void Import_Group(object sender, RoutedEventArgs e)
        {
            // 构造打开文件夹对话框
            string theDirectory = string.Empty;
            System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();

            // 如果确认选择
            System.Windows.Forms.DialogResult result = fd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // 获取文件路径信息 - 然后遍历获取.ta后缀文件 并尝试导入
                theDirectory = fd.SelectedPath + "\\";
                DirectoryInfo taDirectoryInfo = new DirectoryInfo(theDirectory);
                // Pre-check: any file whose extension is exactly .ta allows the import; otherwise
                // a not-found message is shown and nothing changes.
                bool foundSomeLogFile = false;
                foreach (FileInfo archiveFile in taDirectoryInfo.GetFiles())
                {
                    if (archiveFile.Extension == ".ta")
                    {
                        foundSomeLogFile = true;
                        break;
                    }
                }

                // 开始导入
                if (foundSomeLogFile)
                {
                    SetStatusBarInfo_White();

                    int importedFileCount = 0;
                    int omittedFileCount = 0;
                    int failedFileCount = 0;
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.WorkerReportsProgress = true;
                    bgw.DoWork += (sender2, e2) =>
                        {
                            // The previous imported data is discarded first, so the batch result
                            // holds only this folder's files.
                            appMainWindow.analysisList_Imported_Time.Clear();
                            double progress = 0;
                            // Files fill 0–50 percent, so 4 files give 12.5 each. Each report uses
                            // the value before the step, so the reports read 0, 12, 25 and 37.
                            double progressPer = 50.0 / taDirectoryInfo.GetFiles("*.ta").Count();

                            foreach (FileInfo archiveFile in taDirectoryInfo.GetFiles("*.ta"))
                            {
                                try
                                {
                                    // 如果添加成功
                                    if (AddDataFromFileToList(archiveFile.FullName, appMainWindow.analysisList_Imported_Time))
                                    {
                                        importedFileCount = importedFileCount + 1;
                                    }
                                    // 否则看看是否已经导入
                                    else
                                    {
                                        // 没有导入
                                        omittedFileCount = omittedFileCount + 1;
                                    }
                                }
                                catch (Exception)
                                {
                                    failedFileCount = failedFileCount + 1;
                                }
                                bgw.ReportProgress((int)progress, "正在导入: " + archiveFile.FullName);
                                progress = progress + progressPer;
                                Thread.Sleep(10);
                            }



                            // 分析数据
                            dataList_Imported.Clear();
                            // Slots fill 50–100 percent, split evenly over the merged list.
                            progress = 50;
                            progressPer = 50.0 / appMainWindow.analysisList_Imported_Time.Count();

                            foreach (TimeAnalysisItem analysisItem in appMainWindow.analysisList_Imported_Time)
                            {
                                // 是否高于拨打基数门限
                                DataPointItem item = new DataPointItem();
                                if (analysisItem.totalPlayedCount >= sampleRadix)
                                {
                                    item.weekDay_And_TimeRange = analysisItem.weekDay_And_TimeRange;

                                    item.weekDay = analysisItem.weekDay;
                                    item.timeRange = analysisItem.timeRange;
                                    item.totalPlayedCount = analysisItem.totalPlayedCount;
                                    item.totalPlayedTime = Math.Round(analysisItem.totalPlayedTime / 60, 1);
                                    item.succeededCount = analysisItem.succeededCount;
                                    item.unconfirmedCount = analysisItem.unconfirmedCount;
                                    item.droppedByAudienceCount = analysisItem.droppedByAudienceCount;
                                    item.droppedByAutoCallCount = analysisItem.droppedByAutoCallCount;
                                    item.finishListeningCount = analysisItem.finishListeningCount;
                                    item.greaterThan3mCount = analysisItem.greaterThan3mCount;
                                    item.between30s_1mCount = analysisItem.between30s_1mCount;
                                    item.lessThan30sCount = analysisItem.lessThan30sCount;
                                    item.succeededByKeyConfirmCount = analysisItem.succeededByKeyConfirmCount;
                                    item.succeededByOralConfirmCount = analysisItem.succeededByOralConfirmCount;
                                    item.autocallFalseDecision = analysisItem.autocallFalseDecision;

                                    dataList_Imported.Add(item);
                                }
                                // The report runs for every slot, kept or not. For a slot below
                                // the threshold the new item was never filled, so the message
                                // carries its unset weekDay_And_TimeRange.
                                bgw.ReportProgress((int)progress, "正在加载: " + item.weekDay_And_TimeRange);
                                progress = progress + progressPer;
                                Thread.Sleep(1);
                            }

                        };


                    bgw.ProgressChanged += (sender2, e2) =>
                        {
                            //更新界面Label - 用于显示进度
                            UI_Label_Info.Content = e2.UserState;
                            UI_ProgressBar_Loading.Value = e2.ProgressPercentage;
                        };


                    // Runs on the UI thread after both phases: it clears hasNoData, refreshes the
                    // menus and combo box, then shows the imported data the same way Import does.
                    bgw.RunWorkerCompleted += (sender2, e2) =>
                        {
                            SetStatusBarInfo_Black();


                            // 更新按钮及切换器
                            hasNoData = false;
                            UpdateComboBoxStatus();
                            UpdateButtonStatus();


                            // 如果 切换器 已经指向了导入数据
                            if (UI_ComboBox_SwitchContent.SelectedIndex == 2)
                            {
                                // 手动更新
                                this.UI_ComboBox_SwitchContent_SelectionChanged(null , null);
                            }
                            else
                            {
                                // 切换 切换器 并 更新
                                this.UI_ComboBox_SwitchContent.SelectedIndex = 2;
                            }


                            System.Windows.Forms.MessageBoxManager.OK = "OK";
                            System.Windows.Forms.MessageBoxManager.Register();
                            // The found count is imported plus omitted plus unreadable, that is,
                            // the number of files the loop processed.
                            MessageBoxResult result1 = MessageBox.Show("批量导入成功！" + "\n\n" + "一共找到 " + (importedFileCount + omittedFileCount + failedFileCount).ToString() + " 个.ta文件。" + "\n" + "导入了 " + importedFileCount.ToString() + " 个文件。" + "\n" + "忽略了 " + omittedFileCount.ToString() + " 个文件，因为这些文件中的数据已经存在了。" + "\n" + "无法读取 " + failedFileCount.ToString() + " 个文件。", "导入成功", MessageBoxButton.OK, MessageBoxImage.Information);
                            if (result1 == MessageBoxResult.OK)
                            {
                                System.Windows.Forms.MessageBoxManager.Unregister();
                            }
                        };
                    bgw.RunWorkerAsync();
                }
                else
                {
                    System.Windows.Forms.MessageBoxManager.OK = "OK";
                    System.Windows.Forms.MessageBoxManager.Register();
                    // Shown when the pre-check found no .ta file; the imported data is left as it
                    // was.
                    MessageBoxResult result1 = MessageBox.Show("没有找到文件:" + "\n" + "\n" + "您选择文件加中，没有找到.ta文件。", "没有找到文件", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    if (result1 == MessageBoxResult.OK)
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                    }
                }
            }
        }
        /**************导入数据文件:以上 ***************/


        public Window_TimeAnalysis()
        {
            // Loads the controls and event hookups declared in Window_TimeAnalysis.xaml.
            InitializeComponent();
        }
    }
}
