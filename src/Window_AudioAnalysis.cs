/*
 * Drives the analysis window. It turns the main window's six raw AudioAnalysisItem lists into
 * DataPointItem lists: latest, history and imported, each for Audio and S0. Only items whose play
 * count reaches the sample radix are kept. The list picked in the content combo box is shown as a
 * chart or a summary table. Window_Initialized sets up controls and menus, then calls
 * GenerateDataList("Initial"). That loads the history XML files on a BackgroundWorker, sets
 * allowLoading when done and selects the first non-empty list. The selection handler first draws
 * the chart and table. Save and batch import avoid counting data twice through ImportLog.txt,
 * whose keys are MD5 hashes of each list's joined md5 fields, and merging adds every counter of an
 * incoming item into the existing item with the same audioName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Controls.DataVisualization.Charting;
using System.Threading;
using System.Data;
using Microsoft.Win32;
using System.Data.SQLite;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using ColumnHeader = System.Windows.Forms.ColumnHeader;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;
using Forms = System.Windows.Forms;
using Label = System.Windows.Controls.Label;


namespace AutoCallAssistant
{
    public partial class Window_AudioAnalysis : Window
    {
        #region 页面的一些初始化内容
        /// <summary>
        /// Main window that owns every raw analysis list, both sample radix thresholds, the
        /// start-up path and the default save folder. The cast runs when this window is
        /// constructed, so it throws if the application's main window is some other type. Every
        /// other method here reads and writes shared state through this reference.
        /// </summary>
        MainWindow appMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// The list actually bound to the chart series. LoadChart rebuilds it from currentDataList:
        /// a plain copy, or a copy without zero values when the hide-zero box is checked. Its Count
        /// is what UI_CheckBox_GeneralView_Click uses to decide how far the chart grid must grow.
        /// </summary>
        private List<DataPointItem> currentSource = new List<DataPointItem>();
        /// <summary>
        /// Points at one of the six dataList_ fields, not a copy, and is chosen by
        /// UI_ComboBox_SwitchContent_SelectionChanged. LoadChart writes the current metric into its
        /// items and sorts it in place. That order then carries over to the summary table and the
        /// CSV export.
        /// </summary>
        private List<DataPointItem> currentDataList = new List<DataPointItem>();
        /// <summary>
        /// Display list for the latest Audio analysis. It holds only items that passed
        /// sampleRadix_Audio, with totalPlayedTime divided by 60. It is rebuilt by GenerateDataList
        /// and the selection handler shows it at combo index 0.
        /// </summary>
        private List<DataPointItem> dataList_Latest_Audio = new List<DataPointItem>();
        /// <summary>
        /// Display list for the accumulated Audio history, combo index 3. GenerateDataList rebuilds
        /// it after the history file is read or after Save replaces the raw history list.
        /// </summary>
        private List<DataPointItem> dataList_History_Audio = new List<DataPointItem>();
        /// <summary>
        /// Display list for imported Audio data, combo index 6. It is rebuilt directly by
        /// Import_Audio and Import_Group_Audio as well as by GenerateDataList.
        /// </summary>
        private List<DataPointItem> dataList_Imported_Audio = new List<DataPointItem>();
        /// <summary>
        /// The S0 display lists mirror the Audio ones: latest (index 1), history (index 4) and
        /// imported (index 7). All three are filtered by sampleRadix_S0 instead of
        /// sampleRadix_Audio.
        /// </summary>
        private List<DataPointItem> dataList_Latest_S0 = new List<DataPointItem>();
        private List<DataPointItem> dataList_History_S0 = new List<DataPointItem>();
        private List<DataPointItem> dataList_Imported_S0 = new List<DataPointItem>();
        /// <summary>
        /// Rows for the summary DataGrid and the CSV export. LoadDataGrid clears and refills it
        /// from currentDataList, so it always reflects the last selected list in its last sort
        /// order.
        /// </summary>
        private List<AudioSummaryItem> dataList_AudioSummary = new List<AudioSummaryItem>();

        /// <summary>
        /// Set to true only when GenerateDataList("Initial") completes. Until then LoadChart and
        /// LoadDataGrid return at once, even though setting default control values fires their
        /// handlers.
        /// </summary>
        private bool allowLoading; // 防止页面初始化时反复调用LoadChart()导致绘图错误
        /// <summary>
        /// Starts true in Window_Initialized. It is cleared after the initial load, and any
        /// successful import clears it too. It is set back to true only when the initial load finds
        /// every list empty. LoadChart draws nothing while it is true.
        /// </summary>
        private bool hasNoData; // 是否有数据
        /// <summary>
        /// Mirror of UI_TabControl.SelectedIndex. It is kept in a field so LoadChart's background
        /// worker can choose the metric without touching a control from another thread.
        /// </summary>
        private int selectedTabIndex; // 当前选中的tab标签页的代号
        /// <summary>
        /// Mirror of UI_ComboBox_SwitchOrder.SelectedIndex, for the same reason: 0 sorts ascending
        /// by value, 1 descending, and 2 by key (the audio name).
        /// </summary>
        private int selectedOrderIndex; // 当前排序方式的代号
        /// <summary>
        /// LoadChart reads it once when the chart finishes and then clears it, so the extra note
        /// appears for a single redraw. Every import also clears it.
        /// </summary>
        public bool sampleRadixJustUpdated; // 如果刚刚更改了样本基数，则在下次加载时告知其正在应用新的基数。
        #endregion


        #region 初始化页面
        /// <summary>
        /// Only builds the XAML tree. The real set-up is in Window_Initialized, which the XAML
        /// attaches to the Initialized event.
        /// </summary>
        public Window_AudioAnalysis()
        {
            InitializeComponent();
        }
        #endregion


        #region 按钮下拉菜单部分 (保存, 导入, 导出)
        /// <summary>
        /// The three drop-down menus are built in code, not XAML. SetButtonDropDownMenu fills them
        /// and hooks their Click handlers, and each button's preview mouse handler opens its menu.
        /// This menu saves the latest or imported data of each kind into history.
        /// </summary>
        private ContextMenu save_DropDownMenu = new ContextMenu();
        private MenuItem menuItem_SaveLatest_Audio = new MenuItem();
        private MenuItem menuItem_SaveLatest_S0 = new MenuItem();
        private MenuItem menuItem_SaveImported_Audio = new MenuItem();
        private MenuItem menuItem_SaveImported_S0 = new MenuItem();

        /// <summary>
        /// Import menu: single-file import of each kind, then batch folder import of each kind.
        /// </summary>
        private ContextMenu import_DropDownMenu = new ContextMenu();
        private MenuItem menuItem_Import_Audio = new MenuItem();
        private MenuItem menuItem_Import_S0 = new MenuItem();
        private MenuItem menuItem_Import_Group_Audio = new MenuItem();
        private MenuItem menuItem_Import_Group_S0 = new MenuItem();

        /// <summary>
        /// Export menu: raw XML export for each of the six lists, plus a CSV of the current summary
        /// table.
        /// </summary>
        private ContextMenu export_DropDownMenu = new ContextMenu();
        private MenuItem menuItem_ExportLatest_Audio = new MenuItem();
        private MenuItem menuItem_ExportLatest_S0 = new MenuItem();
        private MenuItem menuItem_ExportHistory_Audio = new MenuItem();
        private MenuItem menuItem_ExportHistory_S0 = new MenuItem();
        private MenuItem menuItem_ExportImported_Audio = new MenuItem();
        private MenuItem menuItem_ExportImported_S0 = new MenuItem();
        /// <summary>
        /// The CSV item is never disabled by UpdateButtonStatus; it exports whatever
        /// dataList_AudioSummary holds.
        /// </summary>
        private MenuItem menuItem_ExportCurrentAsCSV = new MenuItem();

        /// <summary>
        /// Opens the menu on mouse press instead of using Click. A disabled button gets no mouse
        /// input, so when UpdateButtonStatus disables Save this menu cannot open.
        /// </summary>
        private void UI_Button_Save_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            save_DropDownMenu.IsOpen = true;
        }

        /// <summary>
        /// Latest and imported Audio data are both merged into the same Audio history file. The S0
        /// handlers target the S0 history file instead.
        /// </summary>
        private void SaveLatest_Audio(object sender, RoutedEventArgs e)
        {
            Save(appMainWindow.analysisList_Latest_Audio, "Analysis_Audio_History.xml");
        }

        private void SaveLatest_S0(object sender, RoutedEventArgs e)
        {
            Save(appMainWindow.analysisList_Latest_S0, "Analysis_S0_History.xml");
        }

        private void SaveImported_Audio(object sender, RoutedEventArgs e)
        {
            // Saving imported data follows the same path as saving latest data. Only the source
            // list differs, so an imported list is merged and logged just like a fresh analysis.
            Save(appMainWindow.analysisList_Imported_Audio, "Analysis_Audio_History.xml");
        }

        private void SaveImported_S0(object sender, RoutedEventArgs e)
        {
            Save(appMainWindow.analysisList_Imported_S0, "Analysis_S0_History.xml");
        }

        /// <summary>
        /// Merges one raw list into a history XML file under appStartupPath\Data after the user
        /// confirms. It then logs the list's key, replaces the main window's history list and
        /// regenerates every display list. The targetFile name also decides which history list is
        /// replaced, so the two file names passed by the wrappers must match the comparisons
        /// further down.
        /// </summary>
        private void Save(List<AudioAnalysisItem> listToBeSaved, string targetFile)
        {
            string md5;
            md5 = string.Empty;
            // The key is the MD5 of all item md5 strings joined in list order. The same items in a
            // different order give a different key, and so would be treated as new data.
            foreach (AudioAnalysisItem oo in listToBeSaved)
            {
                md5 = md5 + oo.md5;
            }
            md5 = appMainWindow.GenerateMD5FromString(md5);

            // A key already in ImportLog.txt means this exact list was merged before. Saving again
            // would add every counter a second time, so the method stops after the notice.
            if (SearchImportLog(md5) == true)
            {
                // Every dialog in this class follows the same pattern: set the button text, call
                // Register, show the box, then call Unregister once it has been answered.
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("\"数据\" 已经在历史累计数据中存在。\n\n无需再次保存！",
                                                        "无需再次保存", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
                return;
            }
            else
            {
                // The confirmation relabels Yes and No. Unregister is called on both answers, once
                // in each branch below.
                Forms.MessageBoxManager.Yes = "保存";
                Forms.MessageBoxManager.No = "取消";
                Forms.MessageBoxManager.Register();
                MessageBoxResult showMessageBox = MessageBox.Show("保存前，请确保数据准确！\n\n数据一旦保存，将无法回退。如果数据不准确，将会影响整个历史记录的准确性。\n\n您确认要进行 \"保存到历史累计数据\" 操作吗？",
                                                        "保存到历史数据", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (showMessageBox == MessageBoxResult.Yes)
                {
                    Forms.MessageBoxManager.Unregister();
                    // Ends up holding the complete merged history. It replaces the main window's
                    // history list afterwards, so later reads need not reopen the file.
                    List<AudioAnalysisItem> analysisList = new List<AudioAnalysisItem>();
                    // First save: there is no history file yet, so the incoming list is written
                    // unchanged and becomes the whole history.
                    if (File.Exists(appMainWindow.appStartupPath + @"\Data\" + targetFile) == false)
                    {
                        // 若文件不存在，则创建一个新文件并写入数据
                        Directory.CreateDirectory(appMainWindow.appStartupPath + @"\Data\");
                        // The writer opens in append mode with a 512-byte buffer. Here the file is
                        // new, so appending and creating give the same result.
                        using (StreamWriter writer = new StreamWriter(appMainWindow.appStartupPath + @"\Data\" + targetFile, true, Encoding.GetEncoding("utf-8"), 512))
                        {
                            // 新作一个XmlSerializer类的实例 
                            XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            // 将对象序列化回 XML 输出
                            serializer.Serialize(writer, listToBeSaved);
                        }
                        // Items are added by reference. Until the history is read back from disk,
                        // the history list and the saved list hold the same objects.
                        foreach (AudioAnalysisItem item in listToBeSaved)
                            analysisList.Add(item);
                    }
                    else
                    {
                        // 若文件存在，则需要处理
                        using (StreamReader readerAudio = new StreamReader(appMainWindow.appStartupPath + @"\Data\" + targetFile, Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            // The existing history is read in full so the merge can run in memory.
                            // The whole file is then written again below.
                            analysisList = (List<AudioAnalysisItem>)serializer.Deserialize(readerAudio);
                        }
                        // For each incoming item, every history item with an equal audioName gets
                        // all thirteen counters added. An incoming item with no match is appended.
                        // Example: history holds A with totalPlayedCount 100, and the input holds
                        // A with 50 and B with 20. Afterwards A has 150 and B is appended with 20.
                        foreach (AudioAnalysisItem item1 in listToBeSaved)
                        {
                            bool flag = false;
                            foreach (AudioAnalysisItem item2 in analysisList)
                            {
                                // Names are compared with the string equality operator, so
                                // matching is exact and case-sensitive. Two spellings of one name
                                // become two separate history entries.
                                if (item2.audioName == item1.audioName)
                                {
                                    flag = true;
                                    // totalPlayedTime is summed in the raw unit. The division by
                                    // 60 happens only when display points are built.
                                    item2.totalPlayedCount += item1.totalPlayedCount;
                                    item2.totalPlayedTime += item1.totalPlayedTime;
                                    item2.succeededCount += item1.succeededCount;
                                    item2.unconfirmedCount += item1.unconfirmedCount;
                                    item2.droppedByAudienceCount += item1.droppedByAudienceCount;
                                    item2.droppedByAutoCallCount += item1.droppedByAutoCallCount;
                                    item2.finishListeningCount += item1.finishListeningCount;
                                    item2.lessThan30sCount += item1.lessThan30sCount;
                                    item2.between30s_1mCount += item1.between30s_1mCount;
                                    item2.greaterThan3mCount += item1.greaterThan3mCount;
                                    item2.succeededByKeyConfirmCount += item1.succeededByKeyConfirmCount;
                                    item2.succeededByOralConfirmCount += item1.succeededByOralConfirmCount;
                                    item2.autocallFalseDecision += item1.autocallFalseDecision;
                                    // 保存一个最后一个进入求和列表的数据，以备将来参考
                                    item2.md5 = item1.md5;
                                }
                            }
                            // Appended items go after all existing names, so the history file
                            // keeps its earlier order and grows at the end.
                            if (flag == false) // 没有找到，则需要追加到列表
                            {
                                analysisList.Add(item1);
                            }
                        }
                        // The old file is deleted first because the writer below opens in append
                        // mode. Without the delete, the new XML document would be written after
                        // the old one in the same file.
                        File.Delete(appMainWindow.appStartupPath + @"\Data\" + targetFile);
                        using (StreamWriter writerAudio = new StreamWriter(appMainWindow.appStartupPath + @"\Data\" + targetFile, true, Encoding.GetEncoding("utf-8"), 512))
                        {
                            // 新作一个XmlSerializer类的实例 
                            XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            // 将对象序列化回 XML 输出
                            serializer.Serialize(writerAudio, analysisList);
                        }
                    }

                    // The key is logged only after the file has been written. If serialization
                    // throws, the key never reaches the log and the data can be saved again later.
                    JoinImportLog(md5);
                    // Swaps in the merged list so the regeneration below sees the new history
                    // without reading the file again.
                    if (targetFile == @"Analysis_Audio_History.xml")
                    {
                        appMainWindow.analysisList_History_Audio = analysisList;
                    }
                    else if (targetFile == @"Analysis_S0_History.xml")
                    {
                        appMainWindow.analysisList_History_S0 = analysisList;
                    }
                    // GenerateDataList runs on a BackgroundWorker and returns at once. Its
                    // "Reload" completion redraws the chart. The button and combo box updates
                    // below work from the raw lists, which are already current.
                    GenerateDataList("Reload"); // 重新读取已保存的所有数据
                    // Recomputes the saved or unsaved icons. The list just saved is now found in
                    // the log, so its menu item switches to the OK icon and the unsaved badge
                    // count drops by one.
                    UpdateButtonStatus();
                    UpdateComboBoxStatus();
                    Forms.MessageBoxManager.OK = "OK";
                    Forms.MessageBoxManager.Register();
                    MessageBoxResult msgboxResult = MessageBox.Show("数据保存成功！",
                                                    "保存成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    if (msgboxResult == MessageBoxResult.OK)
                    {
                        Forms.MessageBoxManager.Unregister();
                    }
                }
                else
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }
        #endregion


        #region 导入数据

        // 处理输入的数据，确保不是重复数据
        private bool AddDataFromFileToList(string filePathToBeImported, List<AudioAnalysisItem> targetList)
        {
            // Deserializes one exported file. Unless the file's key is already in ImportLog.txt,
            // it merges the file into targetList with the same per-name counter addition as Save.
            // Returns true when merged and false when skipped. It reads the log but never adds to
            // it; only Save writes keys. A file that fails to deserialize throws out of this
            // method, since there is no catch here.
            List<AudioAnalysisItem> inputList = new List<AudioAnalysisItem>();
            
            // The true argument lets StreamReader detect the encoding from a byte-order mark and
            // fall back to UTF-8. 512 is the buffer size.
            using (StreamReader reader = new StreamReader(filePathToBeImported, Encoding.GetEncoding("utf-8"), true, 512))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                inputList = (List<AudioAnalysisItem>)serializer.Deserialize(reader);
            }
           
            // Builds the file's key exactly as Save and UpdateButtonStatus do. That makes a file
            // exported from already-saved data recognisable as a duplicate here.
            string md5;
            md5 = string.Empty;
            foreach (AudioAnalysisItem oo in inputList)
            {
                md5 = md5 + oo.md5;
            }
            md5 = appMainWindow.GenerateMD5FromString(md5);
            // A key that is not in the log means this file's data has not been saved before, so
            // its items are merged.
            if (SearchImportLog(md5) == false)
            {
                // An existing item with an equal audioName absorbs all thirteen counters;
                // otherwise the incoming item is appended. Example: targetList holds A with 30
                // plays and the file holds A with 20 and C with 5. The result is A with 50 and C
                // appended with 5.
                foreach (AudioAnalysisItem item1 in inputList)
                {
                    bool flag = false;
                    foreach (AudioAnalysisItem item2 in targetList)
                    {
                        if (item2.audioName == item1.audioName)
                        {
                            flag = true;
                            // 存在则合并
                            item2.totalPlayedCount += item1.totalPlayedCount;
                            item2.totalPlayedTime += item1.totalPlayedTime;
                            item2.succeededCount += item1.succeededCount;
                            item2.unconfirmedCount += item1.unconfirmedCount;
                            item2.droppedByAudienceCount += item1.droppedByAudienceCount;
                            item2.droppedByAutoCallCount += item1.droppedByAutoCallCount;
                            item2.finishListeningCount += item1.finishListeningCount;
                            item2.lessThan30sCount += item1.lessThan30sCount;
                            item2.between30s_1mCount += item1.between30s_1mCount;
                            item2.greaterThan3mCount += item1.greaterThan3mCount;
                            item2.succeededByKeyConfirmCount += item1.succeededByKeyConfirmCount;
                            item2.succeededByOralConfirmCount += item1.succeededByOralConfirmCount;
                            item2.autocallFalseDecision += item1.autocallFalseDecision;
                            // 保存一个最后一个进入求和列表的数据，以备将来参考
                            item2.md5 = item1.md5;
                        }
                    }
                    if (flag == false) // 没有找到，则需要追加到列表
                    {
                        // The incoming item object itself goes into targetList, so later merges
                        // into targetList change that object.
                        targetList.Add(item1);
                    }
                }
                // The caller counts this file as imported.
                return true;
            }
            else
            {
                // The caller counts this file as omitted, and targetList is left untouched.
                return false;
            }
        }

        /// <summary>
        /// Scans ImportLog.txt line by line for an exact match of searchKey. The loop does not stop
        /// at a hit, so the whole file is always read. When the log does not exist yet, it creates
        /// the Data folder and an empty log and returns false. The first lookup on a new install
        /// therefore also sets up the file that JoinImportLog appends to.
        /// </summary>
        private bool SearchImportLog(string searchKey)
        {
            bool isDupilcate;
            isDupilcate = false;
            if (File.Exists(appMainWindow.appStartupPath + @"\Data\ImportLog.txt") == true)
            {
                using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + @"\Data\ImportLog.txt",
                                                                                    Encoding.GetEncoding("utf-8")))
                {
                    string text;
                    // Each line holds one key. Comparison is ordinal and exact, so a key with
                    // stray spaces would not match.
                    while ((text = reader.ReadLine()) != null)
                    {
                        if (text == searchKey)
                        {
                            isDupilcate = true;
                        }
                    }
                }
            }
            else
            {
                // CreateDirectory does nothing when the folder already exists, so this is harmless
                // on repeated calls.
                Directory.CreateDirectory(appMainWindow.appStartupPath + @"\Data\");
                using (StreamWriter writer = new StreamWriter(appMainWindow.appStartupPath + @"\Data\ImportLog.txt", true, Encoding.GetEncoding("utf-8"), 512))
                { writer.Write(string.Empty); }
            }
            return isDupilcate;
        }

        /// <summary>
        /// Appends the key as a new line. It relies on the Data folder existing, which the
        /// SearchImportLog call at the start of Save ensures.
        /// </summary>
        private void JoinImportLog(string searchKey)
        {
            using (StreamWriter writer = new StreamWriter(appMainWindow.appStartupPath + @"\Data\ImportLog.txt", true, Encoding.GetEncoding("utf-8"), 512))
            {
                writer.WriteLine(searchKey);
            }
        }

        /// <summary>
        /// Same press-to-open behaviour as the Save button. Import is never disabled, so its menu
        /// is always available.
        /// </summary>
        private void UI_Button_Import_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            import_DropDownMenu.IsOpen = true;
        }

        /// <summary>
        /// Single-file import of a .aa file. It replaces analysisList_Imported_Audio with the
        /// file's contents instead of merging, and it does not check the import log. Only batch
        /// import and Save look for duplicates. Afterwards it rebuilds the imported Audio display
        /// list and switches the view to it.
        /// </summary>
        private void Import_Audio(object sender, RoutedEventArgs e)
        {
            string filePath;
            filePath = string.Empty;
            Forms.OpenFileDialog importDialog = new Forms.OpenFileDialog();
            // The dialog opens in the main window's current save folder, which is also where the
            // export dialogs start.
            importDialog.InitialDirectory = appMainWindow.currentSavePath;
            importDialog.Title = "选择 \"真相语音\" 数据 (.aa文件)";
            importDialog.DefaultExt = "aa";
            // The filter shows only .aa files. CheckFileExists rejects names typed for files that
            // do not exist.
            importDialog.Filter = "Audio Analysis Files (*.aa)|*.aa";
            importDialog.CheckFileExists = true; // 要求必须输入已存在的文件名
            importDialog.CheckPathExists = true; // 要求输入的文件名中的路径有效
            importDialog.RestoreDirectory = true;  // 设置此属性为 true，当最后一次选定的目录不可用时，文件对话框将还原到当前目录
            importDialog.ReadOnlyChecked = true; // 设置为对话框中的 "以只读方式打开" 选项被选中
            importDialog.ShowReadOnly = false; // 指定对话框中是否显示以只读方式打开复选框
            
            if (importDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                // OpenFileDialog对话框选择文件成功，获取路径
                filePath = importDialog.FileName;

                // On a read or parse error the message box reports it and the method returns. The
                // imported list keeps its previous contents, because the assignment happens only
                // after Deserialize succeeds.
                try
                {
                    using (StreamReader reader = new StreamReader(filePath, Encoding.GetEncoding("utf-8"), true, 512))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                        // The new list replaces the old one on the main window, so other windows
                        // that read the imported list also see this file.
                        appMainWindow.analysisList_Imported_Audio = (List<AudioAnalysisItem>)serializer.Deserialize(reader);
                    }
                }
                catch (Exception err)
                {
                    // The exception message is appended to the dialog text, so the user sees the
                    // parser's reason.
                    Forms.MessageBoxManager.OK = "OK";
                    Forms.MessageBoxManager.Register();
                    MessageBoxResult dialogResult = MessageBox.Show("文件无法打开:\n\n您选择的.aa可能不是 \"真相语音\" 数据文件，或文件有错误。\n\n" + err.Message, "文件无法打开", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    if ( dialogResult == MessageBoxResult.OK )
                    {
                        Forms.MessageBoxManager.Unregister();
                        return; 
                    }
                }

                // The display list is rebuilt here directly rather than through GenerateDataList.
                // It uses the same threshold filter but sets only the fields below; sampleRadix,
                // candidateAudioCount and itemColor are not assigned.
                dataList_Imported_Audio.Clear();
                foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Imported_Audio)
                {
                    DataPointItem pt = new DataPointItem();
                    // Example: with sampleRadix_Audio at 200, an item played 150 times is left out
                    // of the chart. It stays in the raw imported list, so
                    // UpdateAdvancedChartControl reports it as filtered.
                    if (item1.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                    {
                        pt.audioName = item1.audioName;
                        // The hexagon is scaled against the filtered history list, not the
                        // imported one. An empty history gives the minimum hexagon.
                        pt.polarMapPoints = CalculatePolarMapPoints("Audio", item1);
                        pt.totalPlayedCount = item1.totalPlayedCount;
                        // Divides by 60 and rounds to one decimal; 7530 becomes 125.5. The chart
                        // tooltips label this value in minutes.
                        pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                        pt.succeededCount = item1.succeededCount;
                        pt.unconfirmedCount = item1.unconfirmedCount;
                        pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                        pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                        pt.finishListeningCount = item1.finishListeningCount;
                        pt.greaterThan3mCount = item1.greaterThan3mCount;
                        pt.between30s_1mCount = item1.between30s_1mCount;
                        pt.lessThan30sCount = item1.lessThan30sCount;
                        pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                        pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                        pt.autocallFalseDecision = item1.autocallFalseDecision;
                        dataList_Imported_Audio.Add(pt);
                    }
                }

                // Cleared so LoadChart will draw even when the initial load had found nothing and
                // left the window in its no-data state.
                hasNoData = false;
                // An import cancels any pending threshold note, so the next chart message is the
                // plain one.
                this.sampleRadixJustUpdated = false;
                UpdateComboBoxStatus();
                UpdateButtonStatus();
                // Setting SelectedIndex to the value it already has raises no SelectionChanged.
                // When index 6 is already selected, the handler is called directly to rebind the
                // chart and table to the new list.
                if (this.UI_ComboBox_SwitchContent.SelectedIndex == 6)
                {
                    // Passing null is fine here because the handler reads only the combo box, not
                    // its arguments.
                    UI_ComboBox_SwitchContent_SelectionChanged(null, null);
                }
                else
                {
                    this.UI_ComboBox_SwitchContent.SelectedIndex = 6;
                }
                // The success dialog appears after the chart has started loading, since LoadChart
                // only queues a worker.
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导入成功！",
                                                "导入成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Mirror of Import_Audio for .sa files. It uses analysisList_Imported_S0,
        /// dataList_Imported_S0, sampleRadix_S0 and combo index 7.
        /// </summary>
        private void Import_S0(object sender, RoutedEventArgs e)
       {
            string filePath;
            filePath = string.Empty;
            Forms.OpenFileDialog importDialog = new Forms.OpenFileDialog();
            importDialog.InitialDirectory = appMainWindow.currentSavePath;
            importDialog.Title = "选择 \"s0语音\" 数据 (.sa文件)";
            importDialog.DefaultExt = "sa";
            // The filter shows only .sa files, the extension the S0 export dialogs write.
            importDialog.Filter = "S0 Analysis Files (*.sa)|*.sa";
            importDialog.CheckFileExists = true; // 要求必须输入已存在的文件名
            importDialog.CheckPathExists = true; // 要求输入的文件名中的路径有效
            importDialog.RestoreDirectory = true;  // 设置此属性为 true，当最后一次选定的目录不可用时，文件对话框将还原到当前目录
            importDialog.ReadOnlyChecked = true; // 设置为对话框中的 "以只读方式打开" 选项被选中
            importDialog.ShowReadOnly = false; // 指定对话框中是否显示以只读方式打开复选框

            if (importDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                filePath = importDialog.FileName;

                try
                {
                    using (StreamReader reader = new StreamReader(filePath, Encoding.GetEncoding("utf-8"), true, 512))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                        appMainWindow.analysisList_Imported_S0 = (List<AudioAnalysisItem>)serializer.Deserialize(reader);
                    }
                }
                catch (Exception err)
                {
                    Forms.MessageBoxManager.OK = "OK";
                    Forms.MessageBoxManager.Register();
                    // The file's contents replace the imported S0 list only when parsing succeeds.
                    // On failure the previous data stays in place.
                    MessageBoxResult dialogResult = MessageBox.Show("文件无法打开:\n\n您选择的.sa可能 \"s0语音\" 数据文件，或文件有错误。\n\n" + err.Message, "文件无法打开", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    if (dialogResult == MessageBoxResult.OK)
                    {
                        Forms.MessageBoxManager.Unregister();
                        return;
                    }
                }

                // As in Import_Audio, the display list is rebuilt directly with the S0 threshold
                // and only the counter fields are copied.
                dataList_Imported_S0.Clear();
                foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Imported_S0)
                {
                    DataPointItem pt = new DataPointItem();
                    // Items below sampleRadix_S0 are skipped but still counted as filtered in the
                    // advanced panel.
                    if (item1.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                    {
                        pt.audioName = item1.audioName;
                        // The S0 hexagon is scaled against the filtered S0 history.
                        pt.polarMapPoints = CalculatePolarMapPoints("S0", item1);
                        pt.totalPlayedCount = item1.totalPlayedCount;
                        pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                        pt.succeededCount = item1.succeededCount;
                        pt.unconfirmedCount = item1.unconfirmedCount;
                        pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                        pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                        pt.finishListeningCount = item1.finishListeningCount;
                        pt.greaterThan3mCount = item1.greaterThan3mCount;
                        pt.between30s_1mCount = item1.between30s_1mCount;
                        pt.lessThan30sCount = item1.lessThan30sCount;
                        pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                        pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                        pt.autocallFalseDecision = item1.autocallFalseDecision;
                        dataList_Imported_S0.Add(pt);
                    }
                }
                // Same state reset as Import_Audio, so the chart draws even after an empty initial
                // load.
                hasNoData = false;
                this.sampleRadixJustUpdated = false;
                UpdateComboBoxStatus();
                UpdateButtonStatus();
                // Forces a redraw when index 7 is already selected, because reselecting the same
                // index raises no event.
                if (this.UI_ComboBox_SwitchContent.SelectedIndex == 7)
                {
                    UI_ComboBox_SwitchContent_SelectionChanged(null, null);
                }
                else
                {
                    this.UI_ComboBox_SwitchContent.SelectedIndex = 7;
                }
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导入成功！",
                                                "导入成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Batch import. Every .aa file in the chosen folder is merged into a cleared
        /// analysisList_Imported_Audio on a BackgroundWorker, and files whose key is already logged
        /// are skipped. Then dataList_Imported_Audio is rebuilt. The progress bar uses 0 to 50 for
        /// reading files and 50 to 100 for building points. Completion switches the view to index 6
        /// and reports found, imported and omitted counts.
        /// </summary>
        private void Import_Group_Audio(object sender, RoutedEventArgs e)
        {
            string filePath;
            filePath = string.Empty;
            // The folder dialog has no start folder set, so it opens with the dialog's own
            // default.
            Forms.FolderBrowserDialog importDialog = new Forms.FolderBrowserDialog();
            Forms.DialogResult result = importDialog.ShowDialog();
            if (result == Forms.DialogResult.OK)
            {
                // The trailing backslash is added so DirectoryInfo gets a folder path.
                filePath = importDialog.SelectedPath + @"\";

                // Checks for at least one .aa file before starting the worker. A folder without
                // data gets a message instead of a run over zero files.
                bool isDirectoryContains = false;
                DirectoryInfo aaDirectoryInfo = new DirectoryInfo(filePath);
                foreach (System.IO.FileInfo f in aaDirectoryInfo.GetFiles())
                {
                    if (f.Extension == ".aa")
                    {
                        isDirectoryContains = true; break;
                    }
                }
                // The worker is created only when a data file exists, so hasNoData and the combo
                // box change only after real input.
                if (isDirectoryContains)
                {
                    // Switches the status text to white with a black shadow while the progress bar
                    // fills. SetStatusBarInfo_Black restores it in the completion handler.
                    SetStatusBarInfo_White();

                    // Counters captured by the worker lambdas. They are written on the worker
                    // thread and read in RunWorkerCompleted, which runs after the worker has
                    // finished.
                    int importedFileCount = 0;
                    int omittedFileCount = 0;
                    int failedFileCount = 0;
                    // A new worker is created per batch, so repeated imports each get fresh
                    // handlers.
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.WorkerReportsProgress = true;
                    // The worker was started from the UI thread, so ProgressChanged runs on the UI
                    // thread and can set the label and bar directly.
                    bgw.ProgressChanged += new ProgressChangedEventHandler(delegate (object sender2, ProgressChangedEventArgs e2)
                    {
                        UI_Label_Info.Content = e2.UserState;
                        UI_ProgressBar_Loading.Value = e2.ProgressPercentage;
                    });
                    // Runs on a pool thread. It must not touch controls; progress goes through
                    // ReportProgress.
                    bgw.DoWork += new DoWorkEventHandler(delegate (object sender2, DoWorkEventArgs e2)
                    {
                        // A batch import replaces whatever was imported before. Each file is then
                        // merged into the emptied list.
                        appMainWindow.analysisList_Imported_Audio.Clear();
                        double progressValue = 0;
                        // Spreads the first half of the bar evenly across the files. With 4 files
                        // the step is 12.5, and the int cast reports 0, 12, 25 and 37.
                        double progressStep = 50.0 / (aaDirectoryInfo.GetFiles("*.aa").Count());
                        foreach (System.IO.FileInfo f in aaDirectoryInfo.GetFiles("*.aa"))
                        {
                            // Merges the file unless it is already logged. A file that is merged
                            // but not saved is not logged either, so importing the same folder
                            // twice merges it again.
                            try
                            {
                                if (AddDataFromFileToList(f.FullName, appMainWindow.analysisList_Imported_Audio) == true)
                                { importedFileCount++; }
                                else { omittedFileCount++; }
                            }
                            catch (Exception) { failedFileCount++; }
                            // Progress is reported after the merge, so the message names the file
                            // that was just processed.
                            bgw.ReportProgress((int)progressValue, "正在导入: " + f.FullName);
                            progressValue += progressStep;
                            // The short sleep paces the reports so the UI thread can repaint
                            // between files.
                            Thread.Sleep(10);
                        }

                        // The display list is filled on the worker thread. The chart is not bound
                        // to it until the completion handler selects it.
                        dataList_Imported_Audio.Clear();
                        progressValue = 50;
                        // The second half of the bar is spread across merged items; 20 items give
                        // a step of 2.5. Every item advances the bar, including those the
                        // threshold drops.
                        progressStep = 50.0 / (appMainWindow.analysisList_Imported_Audio.Count());
                        foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Imported_Audio)
                        {
                            DataPointItem pt = new DataPointItem();
                            // Items below sampleRadix_Audio leave pt empty. Their progress message
                            // then has no name after the prefix.
                            if (item1.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                            {
                                pt.audioName = item1.audioName;
                                pt.polarMapPoints = CalculatePolarMapPoints("Audio", item1);
                                // The PointCollection is a Freezable created on the worker thread.
                                // Freezing it lets the UI thread use it when the chart renders the
                                // point. The single-file import builds on the UI thread and skips
                                // this step.
                                pt.polarMapPoints.Freeze();
                                pt.totalPlayedCount = item1.totalPlayedCount;
                                pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                                pt.succeededCount = item1.succeededCount;
                                pt.unconfirmedCount = item1.unconfirmedCount;
                                pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                                pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                                pt.finishListeningCount = item1.finishListeningCount;
                                pt.greaterThan3mCount = item1.greaterThan3mCount;
                                pt.between30s_1mCount = item1.between30s_1mCount;
                                pt.lessThan30sCount = item1.lessThan30sCount;
                                pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                                pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                                pt.autocallFalseDecision = item1.autocallFalseDecision;
                                dataList_Imported_Audio.Add(pt);
                            }
                            // The message uses pt.audioName, which is null for filtered items, so
                            // the text then shows only the prefix.
                            bgw.ReportProgress((int)progressValue, "正在加载: " + pt.audioName);
                            progressValue += progressStep;
                            Thread.Sleep(10);
                        }
                    });
                    // Runs on the UI thread after DoWork ends. It restores the status colours,
                    // clears the no-data state, refreshes buttons and combo entries, selects the
                    // imported list and shows the counts.
                    bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object sender2, RunWorkerCompletedEventArgs e2)
                    {
                        // Restores the dark status text, because the bar is idle again.
                        SetStatusBarInfo_Black();
                        hasNoData = false;
                        this.sampleRadixJustUpdated = false;
                        UpdateComboBoxStatus();
                        UpdateButtonStatus();
                        // When index 6 is already selected, the handler is called directly,
                        // because reselecting gives no event.
                        if (this.UI_ComboBox_SwitchContent.SelectedIndex == 6)
                        {
                            UI_ComboBox_SwitchContent_SelectionChanged(null, null);
                        }
                        else
                        {
                            this.UI_ComboBox_SwitchContent.SelectedIndex = 6;
                        }
                        Forms.MessageBoxManager.OK = "OK";
                        Forms.MessageBoxManager.Register();
                        // Example: a folder with 5 files, 2 of them already logged, reports 5
                        // found, 3 imported and 2 omitted.
                        MessageBoxResult msgboxResult = MessageBox.Show("批量导入成功！\n\n一共找到 " + (importedFileCount + omittedFileCount + failedFileCount) + " 个.aa文件。\n导入了 " + importedFileCount + " 个文件。\n忽略了 " + omittedFileCount + " 个文件，因为这些文件中的数据已经存在了。\n无法读取 " + failedFileCount + " 个文件。",
                                                        "导入成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        if (msgboxResult == MessageBoxResult.OK)
                        {
                            Forms.MessageBoxManager.Unregister();
                        }
                    });
                    // Returns at once. The user can keep using the window while files load.
                    bgw.RunWorkerAsync();
                }
                else
                {
                    // Reached when the folder has no .aa file; nothing is cleared in that case.
                    Forms.MessageBoxManager.OK = "OK";
                    Forms.MessageBoxManager.Register();
                    MessageBoxResult msgboxResult = MessageBox.Show("没有找到文件:\n\n您选择文件加中，没有找到.aa文件。",
                                                    "没有找到文件", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    if (msgboxResult == MessageBoxResult.OK)
                    {
                        Forms.MessageBoxManager.Unregister();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of Import_Group_Audio for .sa files. It uses analysisList_Imported_S0,
        /// dataList_Imported_S0, sampleRadix_S0 and combo index 7.
        /// </summary>
        private void Import_Group_S0(object sender, RoutedEventArgs e)
        {
            string filePath;
            filePath = string.Empty;
            Forms.FolderBrowserDialog importDialog = new Forms.FolderBrowserDialog();
            Forms.DialogResult result = importDialog.ShowDialog();
            if (result == Forms.DialogResult.OK)
            {
                filePath = importDialog.SelectedPath + @"\";

                bool isDirectoryContains = false;
                // Only the top level of the folder is scanned; GetFiles without a search option
                // does not look into subfolders.
                DirectoryInfo saDirectoryInfo = new DirectoryInfo(filePath);
                foreach (System.IO.FileInfo f in saDirectoryInfo.GetFiles())
                {
                    if (f.Extension == ".sa")
                    {
                        isDirectoryContains = true; break;
                    }
                }
                if (isDirectoryContains)
                {
                    // Same white-on-dark status style as the Audio batch while the bar fills.
                    SetStatusBarInfo_White();

                    int importedFileCount = 0;
                    int omittedFileCount = 0;
                    int failedFileCount = 0;
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.WorkerReportsProgress = true;
                    bgw.ProgressChanged += new ProgressChangedEventHandler(delegate (object sender2, ProgressChangedEventArgs e2)
                    {
                        UI_Label_Info.Content = e2.UserState;
                        UI_ProgressBar_Loading.Value = e2.ProgressPercentage;
                    });
                    bgw.DoWork += new DoWorkEventHandler(delegate (object sender2, DoWorkEventArgs e2)
                    {
                        // The previous S0 import is discarded before merging the folder's files.
                        appMainWindow.analysisList_Imported_S0.Clear();
                        double progressValue = 0;
                        // The step splits 50 points across the .sa files; 8 files give 6.25 each.
                        double progressStep = 50.0 / (saDirectoryInfo.GetFiles("*.sa").Count());
                        foreach (System.IO.FileInfo f in saDirectoryInfo.GetFiles("*.sa"))
                        {
                            try
                            {
                                if (AddDataFromFileToList(f.FullName, appMainWindow.analysisList_Imported_S0) == true)
                                { importedFileCount++; }
                                else { omittedFileCount++; }
                            }
                            catch (Exception) { failedFileCount++; }
                            bgw.ReportProgress((int)progressValue, "正在导入: " + f.FullName);
                            progressValue += progressStep;
                            Thread.Sleep(10);
                        }

                        dataList_Imported_S0.Clear();
                        progressValue = 50;
                        progressStep = 50.0 / (appMainWindow.analysisList_Imported_S0.Count());
                        foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Imported_S0)
                        {
                            DataPointItem pt = new DataPointItem();
                            if (item1.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                            {
                                pt.audioName = item1.audioName;
                                pt.polarMapPoints = CalculatePolarMapPoints("S0", item1);
                                // Frozen for the same reason as in the Audio batch: the collection
                                // is created off the UI thread.
                                pt.polarMapPoints.Freeze();
                                pt.totalPlayedCount = item1.totalPlayedCount;
                                pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                                pt.succeededCount = item1.succeededCount;
                                pt.unconfirmedCount = item1.unconfirmedCount;
                                pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                                pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                                pt.finishListeningCount = item1.finishListeningCount;
                                pt.greaterThan3mCount = item1.greaterThan3mCount;
                                pt.between30s_1mCount = item1.between30s_1mCount;
                                pt.lessThan30sCount = item1.lessThan30sCount;
                                pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                                pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                                pt.autocallFalseDecision = item1.autocallFalseDecision;
                                dataList_Imported_S0.Add(pt);
                            }
                            // Reported for every item, kept or filtered, so the bar always reaches
                            // close to 100.
                            bgw.ReportProgress((int)progressValue, "正在加载: " + pt.audioName);
                            progressValue += progressStep;
                            Thread.Sleep(10);
                        }
                    });
                    // Runs on the UI thread and switches the view to the S0 imported list.
                    bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object sender2, RunWorkerCompletedEventArgs e2)
                    {
                        SetStatusBarInfo_Black();
                        hasNoData = false;
                        this.sampleRadixJustUpdated = false;
                        UpdateComboBoxStatus();
                        UpdateButtonStatus();
                        // Index 7 already selected means no SelectionChanged, so the handler is
                        // called directly.
                        if (this.UI_ComboBox_SwitchContent.SelectedIndex == 7)
                        {
                            UI_ComboBox_SwitchContent_SelectionChanged(null, null);
                        }
                        else
                        {
                            this.UI_ComboBox_SwitchContent.SelectedIndex = 7;
                        }
                        Forms.MessageBoxManager.OK = "OK";
                        Forms.MessageBoxManager.Register();
                        // Shows the total .sa files found and how many were imported or skipped as
                        // already logged.
                        MessageBoxResult msgboxResult = MessageBox.Show("批量导入成功！\n\n一共找到 " + (importedFileCount + omittedFileCount + failedFileCount) + " 个.sa文件。\n导入了 " + importedFileCount + " 个文件。\n忽略了 " + omittedFileCount + " 个文件，因为这些文件中的数据已经存在了。\n无法读取 " + failedFileCount + " 个文件。",
                                                        "导入成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        if (msgboxResult == MessageBoxResult.OK)
                        {
                            Forms.MessageBoxManager.Unregister();
                        }
                    });
                    bgw.RunWorkerAsync();
                }
                else
                {
                    Forms.MessageBoxManager.OK = "OK";
                    Forms.MessageBoxManager.Register();
                    MessageBoxResult msgboxResult = MessageBox.Show("没有找到文件:\n\n您选择文件加中，没有找到.sa文件。",
                                                    "没有找到文件", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    if (msgboxResult == MessageBoxResult.OK)
                    {
                        Forms.MessageBoxManager.Unregister();
                    }
                }
            }
        }
        #endregion


        #region 界面设置
        /// <summary>
        /// Every resize recomputes the chart grid size, since the scroll threshold depends on the
        /// window's width and height.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UI_CheckBox_GeneralView_Click(null, null);
        }

        /// <summary>
        /// In overview mode the chart grid is left at NaN (auto size) and fits the visible area.
        /// Otherwise the grid is made larger than the window once there are many items, so each bar
        /// or column keeps a minimum size and the scroll viewer scrolls. Also called after expander
        /// changes and after every chart load.
        /// </summary>
        private void UI_CheckBox_GeneralView_Click(object sender, RoutedEventArgs e)
        {
            // Overview wins over everything below, so no fixed width or height is applied while it
            // is checked.
            if ((bool)this.UI_CheckBox_GeneralView.IsChecked)
            {
                this.UI_Grid_Chart.Width = double.NaN;
                this.UI_Grid_Chart.Height = double.NaN;
                return;
            }

            // Width and Height keep the restored size when the window is maximized. In that case
            // the primary screen's working area plus 16 is used instead.
            double thisWidth = this.Width;
            double thisHeight = this.Height;
            if (this.WindowState != WindowState.Normal)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    thisWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width + 16;
                    thisHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height + 16;
                }
            }

            // 初始化图表的高宽
            this.UI_Grid_Chart.Width = double.NaN;

            // Up to 17 columns fit the default width, and each extra column needs 50 more pixels.
            // Example: 25 items need 898 + 8 × 50 = 1298. In a 1000-pixel window, 978 after the
            // 22-pixel allowance, the grid is set to 1298 and scrolls sideways.
            if ((bool)UI_RadioButton_Column.IsChecked && currentSource.Count > 17)
            {
                // 列状图，需要处理宽度
                if ((thisWidth - 22) <= (898 + (currentSource.Count - 17) * 50))
                {
                    // this的宽度有一个是滚动条的16像素, 另外宽度还承担边框宽度(为6像素)
                    this.UI_Grid_Chart.Width = 898 + (currentSource.Count - 17) * 50;
                }
            }

            // 条状图，需要处理高度
            double maxHeight = 400.0;
            // The expanded advanced row takes vertical space, so the base height drops from 400 to
            // 373.
            if (this.UI_Expander_AdvancedChartControl.IsExpanded == true) { maxHeight = 373.0; }
            this.UI_Grid_Chart.Height = double.NaN;
            // Up to 10 bars fit, and each extra bar needs 30 pixels. The height is reset to NaN
            // first, so switching chart type or reducing items returns to auto size.
            if ((bool)UI_RadioButton_Bar.IsChecked && currentSource.Count > 10)
            {
                // Example with the expander closed: 16 items in a 550-pixel-high window give 550 −
                // 150 = 400 available and 400 + 6 × 30 = 580 needed. The grid height becomes 580.
                if ((thisHeight - (550 - maxHeight)) <= (maxHeight+ (currentSource.Count - 10) * 30))
                {
                    this.UI_Grid_Chart.Height = maxHeight + (currentSource.Count - 10) * 30;
                }
            }
        }

        /// <summary>
        /// Colour scheme used while the progress bar is being filled.
        /// </summary>
        void SetStatusBarInfo_White()
        {
            UI_Label_Info.Foreground = Brushes.White;
            UI_Label_InfoShadow.Color = Color.FromRgb(0, 0, 0);
        }

        /// <summary>
        /// Colour scheme for idle or finished states. The calls are paired around every background
        /// load.
        /// </summary>
        void SetStatusBarInfo_Black()
        {
            UI_Label_Info.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
            UI_Label_InfoShadow.Color = Color.FromRgb(241, 246, 250);
        }

        /// <summary>
        /// The button content is a custom image, text and arrow. Enabling swaps in the normal icon
        /// and darkens text and arrow together with IsEnabled.
        /// </summary>
        void SaveButton_Enable()
        {
            UI_Button_Save.IsEnabled = true;
            UI_Button_Save_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Save_128x128.png", UriKind.Relative));
            UI_Button_Save_Content.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
            UI_Path_SaveButtonDropDownArrow.Fill = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        /// <summary>
        /// The disabled look comes from the _Disable icon and greyed text and arrow.
        /// </summary>
        void SaveButton_Disable()
        {
            UI_Button_Save.IsEnabled = false;
            UI_Button_Save_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Save_Disable_128x128.png", UriKind.Relative));
            UI_Button_Save_Content.Foreground = Brushes.Gainsboro;
            UI_Path_SaveButtonDropDownArrow.Fill = Brushes.Gainsboro;
        }

        /// <summary>
        /// Export uses the same icon swap as Save.
        /// </summary>
        void ExportButton_Enable()
        {
            UI_Button_Export.IsEnabled = true;
            UI_Button_Export_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Export_128x128.png", UriKind.Relative));
            UI_Button_Export_Content.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
            UI_Path_ExportButtonDropDownArrow.Fill = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        /// <summary>
        /// Called at start-up before any list is known. UpdateButtonStatus enables Export later.
        /// </summary>
        void ExportButton_Disable()
        {
            UI_Button_Export.IsEnabled = false;
            UI_Button_Export_Image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Export_Disable_128x128.png", UriKind.Relative));
            UI_Button_Export_Content.Foreground = Brushes.Gainsboro;
            UI_Path_ExportButtonDropDownArrow.Fill = Brushes.Gainsboro;
        }

        /// <summary>
        /// Recomputes Save and Export and their menu items from the main window's raw lists. It is
        /// called after start-up, every save and every import.
        /// </summary>
        private void UpdateButtonStatus()
        {
            // History lists do not count here: they are already saved, so with no latest or
            // imported data there is nothing to save.
            if (appMainWindow.analysisList_Latest_Audio.Count == 0
                && appMainWindow.analysisList_Imported_Audio.Count == 0
                && appMainWindow.analysisList_Latest_S0.Count == 0
                && appMainWindow.analysisList_Imported_S0.Count == 0)
            {
                SaveButton_Disable();
                // The unsaved badge is hidden rather than shown as zero when there is nothing to
                // save.
                UI_Image_SaveStatus.Visibility = Visibility.Hidden;
            }
            else
            {
                // Enabled when at least one of the four savable lists has items. Each menu item is
                // then checked on its own.
                SaveButton_Enable();
                // 计算数据保存状态标志
                int status = 0;

                // Builds the key the same way as Save, so a list saved earlier is recognised
                // without reading the history file.
                if (appMainWindow.analysisList_Latest_Audio.Count != 0)
                {
                    string md5;
                    md5 = string.Empty;
                    foreach (AudioAnalysisItem oo in appMainWindow.analysisList_Latest_Audio)
                    {
                        md5 = md5 + oo.md5;
                    }
                    md5 = appMainWindow.GenerateMD5FromString(md5);
                    // A logged list keeps its menu item enabled with the OK icon. Choosing it just
                    // shows Save's already-saved notice.
                    if (SearchImportLog(md5) == true)
                    {
                        this.menuItem_SaveLatest_Audio.IsEnabled = true;
                        this.menuItem_SaveLatest_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_OK_20x20.png", UriKind.Relative)) };
                    }
                    else
                    {
                        // An unlogged list gets the alert icon and raises the unsaved count.
                        this.menuItem_SaveLatest_Audio.IsEnabled = true;
                        this.menuItem_SaveLatest_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_Alert_20x20.png", UriKind.Relative)) };
                        status++;// 标记有数据没有保存
                    }
                }
                else { this.menuItem_SaveLatest_Audio.IsEnabled = false; }

                // Same check for the latest S0 list.
                if (appMainWindow.analysisList_Latest_S0.Count != 0)
                {
                    string md5;
                    md5 = string.Empty;
                    foreach (AudioAnalysisItem oo in appMainWindow.analysisList_Latest_S0)
                    {
                        md5 = md5 + oo.md5;
                    }
                    md5 = appMainWindow.GenerateMD5FromString(md5);
                    if (SearchImportLog(md5) == true)
                    {
                        this.menuItem_SaveLatest_S0.IsEnabled = true;
                        this.menuItem_SaveLatest_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_OK_20x20.png", UriKind.Relative)) };
                    }
                    else
                    {
                        this.menuItem_SaveLatest_S0.IsEnabled = true;
                        this.menuItem_SaveLatest_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_Alert_20x20.png", UriKind.Relative)) };
                        status++;// 标记有数据没有保存
                    }
                }
                else { this.menuItem_SaveLatest_S0.IsEnabled = false; }

                // Imported lists are checked the same way. Data imported from a folder that was
                // saved earlier shows as saved.
                if (appMainWindow.analysisList_Imported_Audio.Count != 0)
                {
                    string md5;
                    md5 = string.Empty;
                    foreach (AudioAnalysisItem oo in appMainWindow.analysisList_Imported_Audio)
                    {
                        md5 = md5 + oo.md5;
                    }
                    md5 = appMainWindow.GenerateMD5FromString(md5);
                    if (SearchImportLog(md5) == true)
                    {
                        this.menuItem_SaveImported_Audio.IsEnabled = true;
                        this.menuItem_SaveImported_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_OK_20x20.png", UriKind.Relative)) };
                    }
                    else
                    {
                        this.menuItem_SaveImported_Audio.IsEnabled = true;
                        this.menuItem_SaveImported_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_Alert_20x20.png", UriKind.Relative)) };
                        status++;// 标记有数据没有保存
                    }
                }
                else { this.menuItem_SaveImported_Audio.IsEnabled = false; }

                // Last of the four savable lists: imported S0.
                if (appMainWindow.analysisList_Imported_S0.Count != 0)
                {
                    string md5;
                    md5 = string.Empty;
                    foreach (AudioAnalysisItem oo in appMainWindow.analysisList_Imported_S0)
                    {
                        md5 = md5 + oo.md5;
                    }
                    md5 = appMainWindow.GenerateMD5FromString(md5);
                    if (SearchImportLog(md5) == true)
                    {
                        this.menuItem_SaveImported_S0.IsEnabled = true;
                        this.menuItem_SaveImported_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_OK_20x20.png", UriKind.Relative)) };
                    }
                    else
                    {
                        this.menuItem_SaveImported_S0.IsEnabled = true;
                        this.menuItem_SaveImported_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_ItemIcon_Alert_20x20.png", UriKind.Relative)) };
                        status++;// 标记有数据没有保存
                    }
                }
                else { this.menuItem_SaveImported_S0.IsEnabled = false; }

                // 根据状态，刷新界面
                switch (status)
                {
                    // Each value has its own 14x14 image. 0 shows the all-saved image; 1 to 4 show
                    // how many lists still need saving. status cannot exceed 4, so the default
                    // case does nothing.
                    case 0: UI_Image_SaveStatus.Visibility = Visibility.Visible; UI_Image_SaveStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_OK_14x14.png", UriKind.Relative)); break;
                    case 1: UI_Image_SaveStatus.Visibility = Visibility.Visible; UI_Image_SaveStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_1_14x14.png", UriKind.Relative)); break;
                    case 2: UI_Image_SaveStatus.Visibility = Visibility.Visible; UI_Image_SaveStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_2_14x14.png", UriKind.Relative)); break;
                    case 3: UI_Image_SaveStatus.Visibility = Visibility.Visible; UI_Image_SaveStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_3_14x14.png", UriKind.Relative)); break;
                    case 4: UI_Image_SaveStatus.Visibility = Visibility.Visible; UI_Image_SaveStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/SaveStatus/SaveStatus_4_14x14.png", UriKind.Relative)); break;
                    default: break;
                }
            }

            // Export stays enabled while any of the six lists has items, history included, because
            // history can be exported but not saved again.
            if (appMainWindow.analysisList_Latest_Audio.Count == 0
                && appMainWindow.analysisList_Latest_S0.Count == 0
                && appMainWindow.analysisList_History_Audio.Count == 0
                && appMainWindow.analysisList_History_S0.Count == 0
                && appMainWindow.analysisList_Imported_Audio.Count == 0
                && appMainWindow.analysisList_Imported_S0.Count == 0)
            {
                ExportButton_Disable();
            }
            else
            {
                ExportButton_Enable();
                // Each export item is enabled only when its own raw list has items. The CSV item
                // is not touched here.
                this.menuItem_ExportLatest_Audio.IsEnabled = (appMainWindow.analysisList_Latest_Audio.Count > 0);
                this.menuItem_ExportLatest_S0.IsEnabled = (appMainWindow.analysisList_Latest_S0.Count > 0);
                this.menuItem_ExportHistory_Audio.IsEnabled = (appMainWindow.analysisList_History_Audio.Count > 0);
                this.menuItem_ExportHistory_S0.IsEnabled = (appMainWindow.analysisList_History_S0.Count > 0);
                this.menuItem_ExportImported_Audio.IsEnabled = (appMainWindow.analysisList_Imported_Audio.Count > 0);
                this.menuItem_ExportImported_S0.IsEnabled = (appMainWindow.analysisList_Imported_S0.Count > 0);
            }
        }

        /// <summary>
        /// Disables combo entries whose raw list is empty. Items dropped by the threshold still
        /// count, so an entry can be enabled yet show an empty chart.
        /// </summary>
        private void UpdateComboBoxStatus()
        {
            // Setting IsEnabled on an entry does not change the current selection, so callers
            // select an index themselves afterwards.
            this.UI_ComboBoxItem_Latest_Audio.IsEnabled = (appMainWindow.analysisList_Latest_Audio.Count > 0);
            this.UI_ComboBoxItem_Latest_S0.IsEnabled = (appMainWindow.analysisList_Latest_S0.Count > 0);
            this.UI_ComboBoxItem_History_Audio.IsEnabled = (appMainWindow.analysisList_History_Audio.Count > 0);
            this.UI_ComboBoxItem_History_S0.IsEnabled = (appMainWindow.analysisList_History_S0.Count > 0);
            this.UI_ComboBoxItem_Imported_Audio.IsEnabled = (appMainWindow.analysisList_Imported_Audio.Count > 0);
            this.UI_ComboBoxItem_Imported_S0.IsEnabled = (appMainWindow.analysisList_Imported_S0.Count > 0);
        }

        /// <summary>
        /// Fills the labels in the advanced expander for the current selection. It shows the
        /// threshold for the list's kind, the kept and filtered history counts, and the same pair
        /// for the selected latest or imported list. Filtered means raw count minus displayed
        /// count; 40 history items with 12 below the threshold show 28 and 12.
        /// </summary>
        private void UpdateAdvancedChartControl()
        {
            // Indices 2 and 5 are separators and cannot be selected, so they have no case.
            switch (this.UI_ComboBox_SwitchContent.SelectedIndex)
            {
                case 0:
                    this.UI_Label_SampleRadixTitle.Content = "真相语音:";
                    this.UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                    this.UI_Label_AudioCount_History.Content = dataList_History_Audio.Count;
                    // Subtraction of the display count from the raw count. It stays non-negative
                    // because display lists only drop items.
                    this.UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - dataList_History_Audio.Count;
                    this.UI_Label_AudioCount_Current.Content = dataList_Latest_Audio.Count;
                    // Latest lists use the right-hand pair in blue and red, like the history pair.
                    this.UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Latest_Audio.Count - dataList_Latest_Audio.Count;
                    this.UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    this.UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
                case 1:
                    this.UI_Label_SampleRadixTitle.Content = "s0语音:";
                    this.UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                    this.UI_Label_AudioCount_History.Content = dataList_History_S0.Count;
                    this.UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - dataList_History_S0.Count;
                    this.UI_Label_AudioCount_Current.Content = dataList_Latest_S0.Count;
                    this.UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Latest_S0.Count - dataList_Latest_S0.Count;
                    this.UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    this.UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
                // For a history selection the left pair already describes the list shown. The
                // right pair is shown as "-" in grey.
                case 3:
                    this.UI_Label_SampleRadixTitle.Content = "真相语音:";
                    this.UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                    this.UI_Label_AudioCount_History.Content = dataList_History_Audio.Count;
                    this.UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - dataList_History_Audio.Count;
                    // Placeholder text shows the current-data pair does not apply to history.
                    this.UI_Label_AudioCount_Current.Content = "-";
                    this.UI_Label_FilteredCount_Current.Content = "-";
                    this.UI_Label_AudioCount_Current.Foreground = Brushes.DarkGray;
                    this.UI_Label_FilteredCount_Current.Foreground = Brushes.DarkGray;
                    break;
                case 4:
                    this.UI_Label_SampleRadixTitle.Content = "s0语音:";
                    this.UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                    this.UI_Label_AudioCount_History.Content = dataList_History_S0.Count;
                    this.UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - dataList_History_S0.Count;
                    this.UI_Label_AudioCount_Current.Content = "-";
                    this.UI_Label_FilteredCount_Current.Content = "-";
                    this.UI_Label_AudioCount_Current.Foreground = Brushes.DarkGray;
                    this.UI_Label_FilteredCount_Current.Foreground = Brushes.DarkGray;
                    break;
                // Imported lists fill the right-hand pair from the imported raw and display lists.
                case 6:
                    this.UI_Label_SampleRadixTitle.Content = "真相语音:";
                    this.UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                    this.UI_Label_AudioCount_History.Content = dataList_History_Audio.Count;
                    this.UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - dataList_History_Audio.Count;
                    this.UI_Label_AudioCount_Current.Content = dataList_Imported_Audio.Count;
                    this.UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Imported_Audio.Count - dataList_Imported_Audio.Count;
                    this.UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    this.UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
                case 7:
                    this.UI_Label_SampleRadixTitle.Content = "s0语音:";
                    this.UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                    this.UI_Label_AudioCount_History.Content = dataList_History_S0.Count;
                    this.UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - dataList_History_S0.Count;
                    this.UI_Label_AudioCount_Current.Content = dataList_Imported_S0.Count;
                    this.UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Imported_S0.Count - dataList_Imported_S0.Count;
                    this.UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    this.UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
            }
        }
        #endregion


        #region 载入DataGrid统计数据
        /// <summary>
        /// Rebuilds the summary rows from currentDataList on a worker thread and rebinds the grid
        /// when done. It does nothing before the initial load completes. Row numbers follow
        /// currentDataList's order at the time the worker runs, which LoadChart may have changed by
        /// sorting.
        /// </summary>
        private void LoadDataGrid()
        {
            if (allowLoading == true)
            {
                // Cleared on the UI thread before the worker starts. The grid keeps showing the
                // old list object until the rebinding below.
                this.dataList_AudioSummary.Clear();
                // No progress is reported, so the status bar is left to LoadChart, which usually
                // runs at the same time.
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = false;
                bgw.DoWork += new DoWorkEventHandler(delegate (object sender, DoWorkEventArgs e)
                {
                    // Numbering starts at 1 and increases by one per row.
                    int itemOrder = 1;
                    foreach (DataPointItem item in this.currentDataList)
                    {
                        AudioSummaryItem newItem = new AudioSummaryItem();
                        newItem.order = itemOrder;
                        newItem.audioName = item.audioName;
                        newItem.totalPlayedCount = item.totalPlayedCount;
                        newItem.totalPlayedTime = Math.Round((double)(item.totalPlayedTime / 60), 2);
                        newItem.succeededCount = item.succeededCount;
                        newItem.unconfirmedCount = item.unconfirmedCount;
                        newItem.succeededByKeyConfirmCount = item.succeededByKeyConfirmCount;
                        newItem.succeededByOralConfirmCount = item.succeededByOralConfirmCount;
                        newItem.droppedByAudienceCount = item.droppedByAudienceCount;
                        newItem.droppedByAutoCallCount = item.droppedByAutoCallCount;
                        newItem.finishListeningCount = item.finishListeningCount;
                        newItem.greaterThan3mCount = item.greaterThan3mCount;
                        newItem.between30s_1mCount = item.between30s_1mCount;
                        newItem.lessThan30sCount = item.lessThan30sCount;
                        newItem.autocallFalseDecision = item.autocallFalseDecision;
                        // Ratios and averages are copied from the display point unchanged, so the
                        // table and the chart show the same figures.
                        newItem.succeededRatio = item.succeededRatio;
                        newItem.succeededAverageTime = item.succeededAverageTime;
                        newItem.averageListeningTime = item.averageListeningTime;
                        newItem.keyConfirmRatio = item.keyConfirmRatio;
                        newItem.oralConfirmRatio = item.oralConfirmRatio;
                        newItem.unconfirmedRatio = item.unconfirmedRatio;
                        newItem.finishListeningRatio = item.finishListeningRatio;
                        newItem.greaterThan3mRatio = item.greaterThan3mRatio;
                        newItem.between30s_1mRatio = item.between30s_1mRatio;
                        newItem.lessThan30sRatio = item.lessThan30sRatio;
                        // Rows are added from the worker thread to a list the grid is not bound to
                        // during this time, because binding happens only on completion.
                        dataList_AudioSummary.Add(newItem);
                        itemOrder++;
                    }
                });
                // Runs on the UI thread after DoWork, so the grid can be touched directly.
                bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object sender, RunWorkerCompletedEventArgs e)
                {
                    // Resets to null first because the same List instance is assigned each time.
                    // Assigning an equal reference would not change the property, so the grid
                    // would not refresh.
                    UI_DataGrid_Summary.ItemsSource = null;
                    UI_DataGrid_Summary.ItemsSource = dataList_AudioSummary;
                });
                bgw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Switches every header between one-line text with a 25-pixel header row and line-broken
        /// text with a 60-pixel row, then re-fits the column widths. SetDataGrid also calls it with
        /// null arguments to set the first headers.
        /// </summary>
        private void UI_CheckBox_CompressColumn_Click(object sender, RoutedEventArgs e)
        {
            // The check box's unchecked state on start-up selects the long one-line headers.
            if ((bool)UI_CheckBox_CompressColumn.IsChecked)
            {
                // The header row is made tall enough for three broken lines.
                UI_DataGrid_Summary.ColumnHeaderHeight = 60;

                UI_DataGrid_OrderColumn.Header = "序\n号";
                // The name column keeps the same header in both modes.
                UI_DataGrid_AudioNameColumn.Header = "真相语音名称";
                UI_DataGrid_TotalPlayedCountColumn.Header = "播打\n次数";
                UI_DataGrid_TotalPlayedTimeColumn.Header = "播打\n时长\n(小时)";
                UI_DataGrid_SucceededCountColumn.Header = "三退\n人数";
                UI_DataGrid_UnconfirmedCountColumn.Header = "没确\n认人\n数";
                UI_DataGrid_SucceededByKeyConfirmCountColumn.Header = "按键\n三退\n人数";
                UI_DataGrid_SucceededByOralConfirmCountColumn.Header = "口头\n三退\n人数";
                UI_DataGrid_DroppedByAudienceCountColumn.Header = "对方\n挂机\n次数";
                UI_DataGrid_DroppedByAutoCallCountColumn.Header = "我方\n挂机\n次数";
                UI_DataGrid_FinishListeningCountColumn.Header = "完整\n收听\n人数";
                UI_DataGrid_GreaterThan3mCountColumn.Header = "超过\n3m\n人数";
                UI_DataGrid_Between30s_1mCountColumn.Header = "30s-\n1m\n人数";
                UI_DataGrid_LessThan30sCountColumn.Header = "小于\n30s\n人数";
                UI_DataGrid_AutocallFalseDecisionColumn.Header = "AC\n误判\n次数";
                UI_DataGrid_SucceededRatioColumn.Header = "三退\n成功\n率(%)";
                UI_DataGrid_SucceededAverageTimeColumn.Header = "单位\n三退\n用时(分)";
                UI_DataGrid_AverageListeningTimeColumn.Header = "平均\n收听\n时长(秒)";
                UI_DataGrid_KeyConfirmRatioColumn.Header = "按键\n三退\n比重(%)";
                UI_DataGrid_OralConfirmRatioColumn.Header = "口头\n三退\n比重(%)";
                UI_DataGrid_UnconfirmedRatioColumn.Header = "没确\n认率\n(%)";
                UI_DataGrid_FinishListeningRatioColumn.Header = "完整\n收听\n率(%)";
                UI_DataGrid_GreaterThan3mRatioColumn.Header = "超过\n3m\n(%)";
                UI_DataGrid_Between30s_1mRatioColumn.Header = "30s-\n1m\n(%)";
                UI_DataGrid_LessThan30sRatioColumn.Header = "低于\n30s\n(%)";
            }
            else
            {
                // Returns to the single-line header height.
                UI_DataGrid_Summary.ColumnHeaderHeight = 25;

                UI_DataGrid_OrderColumn.Header = "序号";
                UI_DataGrid_AudioNameColumn.Header = "真相语音名称";
                UI_DataGrid_TotalPlayedCountColumn.Header = "播打次数";
                UI_DataGrid_TotalPlayedTimeColumn.Header = "播打时长(小时)";
                UI_DataGrid_SucceededCountColumn.Header = "三退人数";
                UI_DataGrid_UnconfirmedCountColumn.Header = "没确认人数";
                UI_DataGrid_SucceededByKeyConfirmCountColumn.Header = "按键三退人数";
                UI_DataGrid_SucceededByOralConfirmCountColumn.Header = "口头三退人数";
                UI_DataGrid_DroppedByAudienceCountColumn.Header = "对方挂机次数";
                UI_DataGrid_DroppedByAutoCallCountColumn.Header = "我方挂机次数";
                UI_DataGrid_FinishListeningCountColumn.Header = "完整收听人数";
                UI_DataGrid_GreaterThan3mCountColumn.Header = "超过3分钟人数";
                UI_DataGrid_Between30s_1mCountColumn.Header = "30秒-1分钟人数";
                UI_DataGrid_LessThan30sCountColumn.Header = "小于30秒人数";
                UI_DataGrid_AutocallFalseDecisionColumn.Header = "AC误判次数";
                UI_DataGrid_SucceededRatioColumn.Header = "三退成功率(%)";
                UI_DataGrid_SucceededAverageTimeColumn.Header = "单位三退用时(分)";
                UI_DataGrid_AverageListeningTimeColumn.Header = "平均收听时长(秒)";
                UI_DataGrid_KeyConfirmRatioColumn.Header = "按键三退比重(%)";
                UI_DataGrid_OralConfirmRatioColumn.Header = "口头三退比重(%)";
                UI_DataGrid_UnconfirmedRatioColumn.Header = "没确认率(%)";
                UI_DataGrid_FinishListeningRatioColumn.Header = "完整收听率(%)";
                UI_DataGrid_GreaterThan3mRatioColumn.Header = "超过3分钟(%)";
                UI_DataGrid_Between30s_1mRatioColumn.Header = "30秒-1分钟(%)";
                UI_DataGrid_LessThan30sRatioColumn.Header = "低于30秒(%)";
            }
            // Widths must be recalculated after any header change, or columns keep the width
            // measured for the old text.
            FitToContent();
        }

        /// <summary>
        /// Assigning two other sizing modes before Auto makes Width actually change value each
        /// time. Each column then re-measures against its current header and cells instead of
        /// keeping its old width.
        /// </summary>
        void FitToContent()
        {
            foreach (DataGridColumn column in UI_DataGrid_Summary.Columns)
            {
                // SizeToCells and SizeToHeader are intermediate steps; only the final Auto setting
                // stays.
                column.Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
                column.Width = new DataGridLength(1, DataGridLengthUnitType.SizeToHeader);
                column.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
            }
        }

        #endregion


        #region 生成和刷新数据
        /// <summary>
        /// Rebuilds all six display lists from the main window's raw lists on a BackgroundWorker.
        /// With option "Initial" it first loads the two history XML files. Each list is built
        /// inside Dispatcher.Invoke, so the heavy work runs on the UI thread, while the worker
        /// paces the progress bar with short sleeps between steps. On completion, "Initial" enables
        /// loading and selects the first non-empty list; "Reload" refreshes the expander labels and
        /// redraws the chart.
        /// </summary>
        public void GenerateDataList(string option)
        {
            // White status text while the bar fills. The completion handler switches it back in
            // the no-data and reload branches, and LoadChart's own completion does the same.
            SetStatusBarInfo_White();

            // One worker per call; its lambdas capture option to choose the completion branch.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
            {
                // Only the first load reads the history files. Later reloads rely on the in-memory
                // lists that Save keeps current.
                if (option == "Initial")
                {
                    // A missing history file leaves the main window's history list as it was,
                    // normally empty on first run.
                    if ( File.Exists( appMainWindow.appStartupPath + @"\Data\Analysis_Audio_History.xml" ) )
                    {
                        bgw.ReportProgress(5, "正在加载: 历史数据（真相语音）...");
                        // Deserialization on the worker thread replaces the whole list. A
                        // malformed file throws inside DoWork and ends the worker early.
                        using (StreamReader readerAudio = new StreamReader(appMainWindow.appStartupPath + @"\Data\Analysis_Audio_History.xml", Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            appMainWindow.analysisList_History_Audio = (List<AudioAnalysisItem>)serializer.Deserialize(readerAudio);
                        }
                    }

                    // The S0 history file is read independently, so either file can exist without
                    // the other.
                    if ( File.Exists( appMainWindow.appStartupPath + @"\Data\Analysis_S0_History.xml" ) )
                    {
                        bgw.ReportProgress(10, "正在加载: 历史数据（s0语音）...");
                        using (StreamReader readerS0 = new StreamReader(appMainWindow.appStartupPath + @"\Data\Analysis_S0_History.xml", Encoding.GetEncoding("utf-8"), true, 512))
                        {
                            XmlSerializer serializerS0 = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            appMainWindow.analysisList_History_S0 = (List<AudioAnalysisItem>)serializerS0.Deserialize(readerS0);
                        }
                    }
                }

                Thread.Sleep(50); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
                bgw.ReportProgress(15, "正在生成: 本次分析数据（真相语音）...");
                // Dispatcher.Invoke runs the block on the UI thread and blocks the worker until it
                // finishes, so the six rebuilds happen strictly one after another.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The existing list object is cleared and refilled rather than replaced, so
                    // currentDataList, which may point at it, sees the new items.
                    this.dataList_Latest_Audio.Clear();
                    foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Latest_Audio)
                    {
                        DataPointItem pt = new DataPointItem();
                        // Items played fewer times than the threshold are dropped. A threshold of
                        // 0 keeps everything.
                        if ( item1.totalPlayedCount >= appMainWindow.sampleRadix_Audio )
                        {
                            pt.audioName = item1.audioName;
                            // itemColor is reset on every rebuild, so any colour assigned
                            // elsewhere is cleared.
                            pt.itemColor = null;
                            // The threshold is stored as text on each point alongside
                            // candidateAudioCount.
                            pt.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                            // Number of history items that pass the threshold: the same set
                            // CalculatePolarMapPoints uses for its peaks. It is counted again for
                            // every kept item. Example: 30 history items with 22 at or above the
                            // threshold give "22" on every point.
                            pt.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                            // The hexagon for each point is scaled against Audio history peaks,
                            // including for latest data.
                            pt.polarMapPoints = CalculatePolarMapPoints("Audio", item1);
                            pt.totalPlayedCount = item1.totalPlayedCount;
                            // Divides by 60 and rounds to one decimal, so 90 becomes 1.5.
                            pt.totalPlayedTime = Math.Round((item1.totalPlayedTime/60),1);
                            pt.succeededCount = item1.succeededCount;
                            pt.unconfirmedCount = item1.unconfirmedCount;
                            pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                            pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                            pt.finishListeningCount = item1.finishListeningCount;
                            pt.greaterThan3mCount = item1.greaterThan3mCount;
                            pt.between30s_1mCount = item1.between30s_1mCount;
                            pt.lessThan30sCount = item1.lessThan30sCount;
                            pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                            pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                            pt.autocallFalseDecision = item1.autocallFalseDecision;
                            dataList_Latest_Audio.Add(pt);
                        }
                    }
                }));

                Thread.Sleep(50); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
                bgw.ReportProgress(30, "正在生成: 历史分析数据（真相语音）...");                
                // The history list is rebuilt from whatever analysisList_History_Audio now holds,
                // so a list Save has just replaced is picked up here.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => 
                    {
                    this.dataList_History_Audio.Clear();
                    // Each history item is compared against the peaks of the history set it
                    // belongs to. The item holding a peak reaches full length on that axis.
                    foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_History_Audio)
                    {
                        DataPointItem pt = new DataPointItem();
                        if ( item1.totalPlayedCount >= appMainWindow.sampleRadix_Audio )
                        {
                            pt.audioName = item1.audioName;
                            pt.itemColor = null;
                            pt.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                            // Computed against Audio history for every Audio list, so latest,
                            // history and imported points all show the same count.
                            pt.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                            pt.polarMapPoints = CalculatePolarMapPoints("Audio", item1);
                            pt.totalPlayedCount = item1.totalPlayedCount;
                            pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                            pt.succeededCount = item1.succeededCount;
                            pt.unconfirmedCount = item1.unconfirmedCount;
                            pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                            pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                            pt.finishListeningCount = item1.finishListeningCount;
                            pt.greaterThan3mCount = item1.greaterThan3mCount;
                            pt.between30s_1mCount = item1.between30s_1mCount;
                            pt.lessThan30sCount = item1.lessThan30sCount;
                            pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                            pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                            pt.autocallFalseDecision = item1.autocallFalseDecision;
                            dataList_History_Audio.Add(pt);
                        }
                    }
                }));

                Thread.Sleep(50); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
                bgw.ReportProgress(45, "正在生成: 导入的分析数据（真相语音）...");
                // Imported Audio data is rebuilt here too, so a threshold change also refreshes
                // imported lists.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                    this.dataList_Imported_Audio.Clear();
                    // An empty imported list leaves the display list empty, and its combo entry
                    // stays disabled.
                    foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Imported_Audio)
                    {
                        DataPointItem pt = new DataPointItem();
                        if (item1.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                        {
                            pt.audioName = item1.audioName;
                            pt.itemColor = null;
                            pt.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                            // Imported points are also scaled against history, never against other
                            // imported items.
                            pt.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                            pt.polarMapPoints = CalculatePolarMapPoints("Audio", item1);
                            pt.totalPlayedCount = item1.totalPlayedCount;
                            pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                            pt.succeededCount = item1.succeededCount;
                            pt.unconfirmedCount = item1.unconfirmedCount;
                            pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                            pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                            pt.finishListeningCount = item1.finishListeningCount;
                            pt.greaterThan3mCount = item1.greaterThan3mCount;
                            pt.between30s_1mCount = item1.between30s_1mCount;
                            pt.lessThan30sCount = item1.lessThan30sCount;
                            pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                            pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                            pt.autocallFalseDecision = item1.autocallFalseDecision;
                            dataList_Imported_Audio.Add(pt);
                        }
                    }
                }));

                Thread.Sleep(50); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
                bgw.ReportProgress(60, "正在生成: 本次分析数据（s0语音）...");   
                // The S0 lists repeat the same steps with sampleRadix_S0 and S0 history.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.dataList_Latest_S0.Clear();
                        foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Latest_S0)
                        {
                            DataPointItem pt = new DataPointItem();
                            // A different threshold applies to S0 lists, so one recording kind can
                            // be filtered harder than the other.
                            if (item1.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                            {
                                pt.audioName = item1.audioName;
                                pt.itemColor = null;
                                pt.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                                // The S0 candidate count comes from S0 history only.
                                pt.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                                pt.polarMapPoints = CalculatePolarMapPoints("S0", item1);
                                pt.totalPlayedCount = item1.totalPlayedCount;
                                pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                                pt.succeededCount = item1.succeededCount;
                                pt.unconfirmedCount = item1.unconfirmedCount;
                                pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                                pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                                pt.finishListeningCount = item1.finishListeningCount;
                                pt.greaterThan3mCount = item1.greaterThan3mCount;
                                pt.between30s_1mCount = item1.between30s_1mCount;
                                pt.lessThan30sCount = item1.lessThan30sCount;
                                pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                                pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                                pt.autocallFalseDecision = item1.autocallFalseDecision;
                                dataList_Latest_S0.Add(pt);
                            }
                        }
                    }));

                Thread.Sleep(50); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
                bgw.ReportProgress(75, "正在生成: 历史分析数据（s0语音）...");             
                // Rebuilds S0 history from the in-memory list.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.dataList_History_S0.Clear();
                        foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_History_S0)
                        {
                            DataPointItem pt = new DataPointItem();
                            if (item1.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                            {
                                pt.audioName = item1.audioName;
                                pt.itemColor = null;
                                pt.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                                pt.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                                pt.polarMapPoints = CalculatePolarMapPoints("S0", item1);
                                pt.totalPlayedCount = item1.totalPlayedCount;
                                pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                                pt.succeededCount = item1.succeededCount;
                                pt.unconfirmedCount = item1.unconfirmedCount;
                                pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                                pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                                pt.finishListeningCount = item1.finishListeningCount;
                                pt.greaterThan3mCount = item1.greaterThan3mCount;
                                pt.between30s_1mCount = item1.between30s_1mCount;
                                pt.lessThan30sCount = item1.lessThan30sCount;
                                pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                                pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                                pt.autocallFalseDecision = item1.autocallFalseDecision;
                                dataList_History_S0.Add(pt);
                            }
                        }
                    }));
                    
                Thread.Sleep(50); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
                bgw.ReportProgress(90, "正在生成: 导入的分析数据（s0语音）...");
                // Last rebuild before completion: imported S0.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.dataList_Imported_S0.Clear();
                        foreach (AudioAnalysisItem item1 in appMainWindow.analysisList_Imported_S0)
                        {
                            DataPointItem pt = new DataPointItem();
                            if (item1.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                            {
                                pt.audioName = item1.audioName;
                                pt.itemColor = null;
                                pt.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                                pt.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                                pt.polarMapPoints = CalculatePolarMapPoints("S0", item1);
                                pt.totalPlayedCount = item1.totalPlayedCount;
                                pt.totalPlayedTime = Math.Round((item1.totalPlayedTime / 60), 1);
                                pt.succeededCount = item1.succeededCount;
                                pt.unconfirmedCount = item1.unconfirmedCount;
                                pt.droppedByAudienceCount = item1.droppedByAudienceCount;
                                pt.droppedByAutoCallCount = item1.droppedByAutoCallCount;
                                pt.finishListeningCount = item1.finishListeningCount;
                                pt.greaterThan3mCount = item1.greaterThan3mCount;
                                pt.between30s_1mCount = item1.between30s_1mCount;
                                pt.lessThan30sCount = item1.lessThan30sCount;
                                pt.succeededByKeyConfirmCount = item1.succeededByKeyConfirmCount;
                                pt.succeededByOralConfirmCount = item1.succeededByOralConfirmCount;
                                pt.autocallFalseDecision = item1.autocallFalseDecision;
                                dataList_Imported_S0.Add(pt);
                            }
                        }
                    }));

                // Sleeps before and after the final report so the full bar and the success text
                // are visible before completion resets the bar.
                Thread.Sleep(100); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
                bgw.ReportProgress(100, "数据加载成功！");
                Thread.Sleep(100); // 必须，否则UI跳跃式变化，给人一种直接加载完毕的错觉
            });

            // Runs on the UI thread and moves the label and bar to each step's value: 5, 10, 15,
            // 30, 45, 60, 75, 90 and 100.
            bgw.ProgressChanged += new ProgressChangedEventHandler(delegate(object sender2, ProgressChangedEventArgs e2)
            {
                UI_Label_Info.Content = e2.UserState;
                UI_ProgressBar_Loading.Value = e2.ProgressPercentage;
            });

            // Runs on the UI thread once the worker ends; all six lists exist unless it failed.
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object sender7, RunWorkerCompletedEventArgs e7)
            {
                // The bar is emptied at once, so the next worker starts from zero.
                UI_ProgressBar_Loading.Value = 0;
                if (e7.Error != null)
                {
                    SetStatusBarInfo_Black();
                    UI_Label_Info.Content = "数据加载失败: " + e7.Error.Message;
                    return;
                }
                // The initial branch decides the first visible list, or switches to the no-data
                // state.
                if (option == "Initial")
                {
                    // Must be set before any SelectedIndex change below, because that change calls
                    // LoadChart and LoadDataGrid, which do nothing while this is false.
                    allowLoading = true;
                    hasNoData = false;
                    // Button states are computed only now, since the history lists were just
                    // loaded.
                    UpdateButtonStatus();
                    UpdateComboBoxStatus();

                    // Order of preference: latest Audio, latest S0, imported Audio, imported S0,
                    // history Audio, history S0. The first enabled entry is selected.
                    if ( UI_ComboBoxItem_Latest_Audio.IsEnabled == true )
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 0;
                    }
                    else if ( UI_ComboBoxItem_Latest_S0.IsEnabled == true )
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 1;
                    }
                    else if (UI_ComboBoxItem_Imported_Audio.IsEnabled == true)
                    {
                        // Imported data comes before history, because it is the newer input when
                        // there is no fresh analysis.
                        UI_ComboBox_SwitchContent.SelectedIndex = 6;
                    }
                    else if (UI_ComboBoxItem_Imported_S0.IsEnabled == true)
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 7;
                    }
                    else if ( UI_ComboBoxItem_History_Audio.IsEnabled == true )
                    {
                        // History is shown only when there is no latest or imported data of either
                        // kind.
                        UI_ComboBox_SwitchContent.SelectedIndex = 3;
                    }
                    else if ( UI_ComboBoxItem_History_S0.IsEnabled == true )
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 4;
                    }
                    else // 没有数据可选择（可存、可导的）                                            
                    {
                        // Every list is empty. hasNoData makes LoadChart draw nothing even though
                        // an index is selected.
                        hasNoData = true;                        
                        // Selecting index 3 still runs the selection handler. LoadDataGrid then
                        // binds an empty table.
                        UI_ComboBox_SwitchContent.SelectedIndex = 3;
                        // Greyed combo text marks that none of its entries holds data.
                        UI_ComboBox_SwitchContent.Foreground = Brushes.Gainsboro;
                        UI_Label_Info.Content = "没有数据: 您还没有保存过数据，历史累计数据不存在。";
                        SetStatusBarInfo_Black();
                    }
                }
                else if ( option == "Reload" )
                {
                    // This message is set before LoadChart runs, and LoadChart's completion
                    // replaces it with its own result text.
                    UI_Label_Info.Content = "没有数据: 您还没有保存过数据，历史累计数据不存在。（拨打基数门限已更新！）";
                    UpdateAdvancedChartControl();
                    SetStatusBarInfo_Black();
                    // Redraws the current selection against the rebuilt display lists. It does
                    // nothing if loading is not yet allowed or there is no data.
                    LoadChart();
                }         
            });   
            // Returns at once. Callers must not expect the display lists to be ready after this
            // call.
            bgw.RunWorkerAsync();  
        }
        #endregion


        #region 导出
        /// <summary>
        /// Export is disabled while all six lists are empty, so the menu cannot open then.
        /// </summary>
        private void UI_Button_Export_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            export_DropDownMenu.IsOpen = true;
        }

        /// <summary>
        /// Writes the raw analysisList_Latest_Audio, not the filtered display list, as the same XML
        /// the history files use, so the file can be imported back with either import command. The
        /// default name is a prefix followed by the current date and time as yyyyMMddHHmmss.
        /// </summary>
        private void ExportLatest_Audio(object sender, RoutedEventArgs e)
        {
            // The dialog starts in the main window's save folder.
            Forms.SaveFileDialog exportDialog = new Forms.SaveFileDialog();
            exportDialog.InitialDirectory = appMainWindow.currentSavePath;
            exportDialog.DefaultExt = "aa";
            exportDialog.Title = "导出本次 \"真相语音\" 数据 (.aa文件)";
            exportDialog.Filter = "Audio Analysis Files (*.aa)|*.aa";
            exportDialog.AddExtension = true; // 如果用户省略扩展名，则对话框自动添加扩展名
            exportDialog.FilterIndex = 1;
            exportDialog.OverwritePrompt = true;

            // The four ToString calls together give a 14-digit timestamp, for example 20240102
            // followed by 153045.
            exportDialog.FileName = "真相语音数据" + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                                        + DateTime.Now.ToString("HHmmss");
            if (exportDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                // The overwrite prompt has already asked the user. The old file is then deleted
                // because the writer below appends.
                if (System.IO.File.Exists(exportDialog.FileName) == true) { System.IO.File.Delete(exportDialog.FileName); }
                // UTF-8 matches the encoding the readers fall back to when importing.
                using (StreamWriter writer = new StreamWriter(exportDialog.FileName, true, Encoding.GetEncoding("utf-8"), 512))
                {
                    // 新作一个XmlSerializer类的实例 
                    XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                    // 将对象序列化回 XML 输出
                    serializer.Serialize(writer, appMainWindow.analysisList_Latest_Audio);
                }
                // The dialog shows the full path written.
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导出成功！\n\n" + exportDialog.FileName,
                                                "导出成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Same as the Audio export, but writes analysisList_Latest_S0 with the .sa extension that
        /// Import_S0 expects.
        /// </summary>
        private void ExportLatest_S0(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog exportDialog = new Forms.SaveFileDialog();
            exportDialog.InitialDirectory = appMainWindow.currentSavePath;
            exportDialog.DefaultExt = "sa";
            exportDialog.Title = "导出本次 \"s0语音\" 数据 (.sa文件)";
            // The filter lists .sa files, matching the S0 import dialogs.
            exportDialog.Filter = "Audio Analysis Files (*.sa)|*.sa";
            exportDialog.AddExtension = true; // 如果用户省略扩展名，则对话框自动添加扩展名
            exportDialog.FilterIndex = 1;
            exportDialog.OverwritePrompt = true;

            exportDialog.FileName = "s0语音数据" + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                                        + DateTime.Now.ToString("HHmmss");
            if (exportDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                if (System.IO.File.Exists(exportDialog.FileName) == true) { System.IO.File.Delete(exportDialog.FileName); }
                using (StreamWriter writer = new StreamWriter(exportDialog.FileName, true, Encoding.GetEncoding("utf-8"), 512))
                {
                    // 新作一个XmlSerializer类的实例 
                    XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                    // 将对象序列化回 XML 输出
                    serializer.Serialize(writer, appMainWindow.analysisList_Latest_S0);
                }
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导出成功！\n\n" + exportDialog.FileName,
                                                "导出成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Exports the whole Audio history in memory, merged data included, without any threshold
        /// filter.
        /// </summary>
        private void ExportHistory_Audio(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog exportDialog = new Forms.SaveFileDialog();
            exportDialog.InitialDirectory = appMainWindow.currentSavePath;
            exportDialog.DefaultExt = "aa";
            exportDialog.Title = "导出历史 \"真相语音\" 数据 (.aa文件)";
            exportDialog.Filter = "Audio Analysis Files (*.aa)|*.aa";
            exportDialog.AddExtension = true; // 如果用户省略扩展名，则对话框自动添加扩展名
            exportDialog.FilterIndex = 1;
            exportDialog.OverwritePrompt = true;

            exportDialog.FileName = "真相语音数据" + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                                        + DateTime.Now.ToString("HHmmss");
            if (exportDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                if (System.IO.File.Exists(exportDialog.FileName) == true) { System.IO.File.Delete(exportDialog.FileName); }
                using (StreamWriter writer = new StreamWriter(exportDialog.FileName, true, Encoding.GetEncoding("utf-8"), 512))
                {
                    // 新作一个XmlSerializer类的实例 
                    XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                    // 将对象序列化回 XML 输出
                    serializer.Serialize(writer, appMainWindow.analysisList_History_Audio);
                }
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导出成功！\n\n" + exportDialog.FileName,
                                                "导出成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Exports the whole S0 history in memory as a .sa file.
        /// </summary>
        private void ExportHistory_S0(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog exportDialog = new Forms.SaveFileDialog();
            exportDialog.InitialDirectory = appMainWindow.currentSavePath;
            exportDialog.DefaultExt = "sa";
            exportDialog.Title = "导出历史 \"s0语音\" 数据 (.sa文件)";
            exportDialog.Filter = "Audio Analysis Files (*.sa)|*.sa";
            exportDialog.AddExtension = true; // 如果用户省略扩展名，则对话框自动添加扩展名
            exportDialog.FilterIndex = 1;
            exportDialog.OverwritePrompt = true;

            exportDialog.FileName = "s0语音数据" + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                                        + DateTime.Now.ToString("HHmmss");
            if (exportDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                if (System.IO.File.Exists(exportDialog.FileName) == true) { System.IO.File.Delete(exportDialog.FileName); }
                using (StreamWriter writer = new StreamWriter(exportDialog.FileName, true, Encoding.GetEncoding("utf-8"), 512))
                {
                    // 新作一个XmlSerializer类的实例 
                    XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                    // 将对象序列化回 XML 输出
                    serializer.Serialize(writer, appMainWindow.analysisList_History_S0);
                }
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导出成功！\n\n" + exportDialog.FileName,
                                                "导出成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Exports the raw imported Audio list: the merged result of a batch import, or the single
        /// file last imported.
        /// </summary>
        private void ExportImported_Audio(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog exportDialog = new Forms.SaveFileDialog();
            exportDialog.InitialDirectory = appMainWindow.currentSavePath;
            exportDialog.DefaultExt = "aa";
            exportDialog.Title = "导出刚导入 \"真相语音\" 数据 (.aa文件)";
            exportDialog.Filter = "Audio Analysis Files (*.aa)|*.aa";
            exportDialog.AddExtension = true; // 如果用户省略扩展名，则对话框自动添加扩展名
            exportDialog.FilterIndex = 1;
            exportDialog.OverwritePrompt = true;

            exportDialog.FileName = "真相语音数据" + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                                        + DateTime.Now.ToString("HHmmss");
            if (exportDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                if (System.IO.File.Exists(exportDialog.FileName) == true) { System.IO.File.Delete(exportDialog.FileName); }
                using (StreamWriter writer = new StreamWriter(exportDialog.FileName, true, Encoding.GetEncoding("utf-8"), 512))
                {
                    // 新作一个XmlSerializer类的实例 
                    XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                    // 将对象序列化回 XML 输出
                    serializer.Serialize(writer, appMainWindow.analysisList_Imported_Audio);
                }
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导出成功！\n\n" + exportDialog.FileName,
                                                "导出成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Exports the raw imported S0 list as a .sa file.
        /// </summary>
        private void ExportImported_S0(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog exportDialog = new Forms.SaveFileDialog();
            exportDialog.InitialDirectory = appMainWindow.currentSavePath;
            exportDialog.DefaultExt = "sa";
            exportDialog.Title = "导出刚导入的 \"s0语音\" 数据 (.sa文件)";
            exportDialog.Filter = "Audio Analysis Files (*.sa)|*.sa";
            exportDialog.AddExtension = true; // 如果用户省略扩展名，则对话框自动添加扩展名
            exportDialog.FilterIndex = 1;
            exportDialog.OverwritePrompt = true;

            exportDialog.FileName = "s0语音数据" + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                                        + DateTime.Now.ToString("HHmmss");
            if (exportDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                if (System.IO.File.Exists(exportDialog.FileName) == true) { System.IO.File.Delete(exportDialog.FileName); }
                using (StreamWriter writer = new StreamWriter(exportDialog.FileName, true, Encoding.GetEncoding("utf-8"), 512))
                {
                    // 新作一个XmlSerializer类的实例 
                    XmlSerializer serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                    // 将对象序列化回 XML 输出
                    serializer.Serialize(writer, appMainWindow.analysisList_Imported_S0);
                }
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导出成功！\n\n" + exportDialog.FileName,
                                                "导出成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Writes dataList_AudioSummary as a UTF-8 CSV: the rows the summary table shows for the
        /// current selection, in their current order. The header row lists the same 25 columns as
        /// the grid, and each row writes the matching fields in that order.
        /// </summary>
        private void ExportCurrentAsCSV(object sender, RoutedEventArgs e)
        {
            Forms.SaveFileDialog exportDialog = new Forms.SaveFileDialog();
            exportDialog.InitialDirectory = appMainWindow.currentSavePath;
            exportDialog.DefaultExt = "csv";
            exportDialog.Title = "导出当前列表 (.csv文件)";
            exportDialog.Filter = "Comma Separated Values Files (*.csv)|*.csv";
            exportDialog.AddExtension = true; // 如果用户省略扩展名，则对话框自动添加扩展名
            exportDialog.FilterIndex = 1;
            exportDialog.OverwritePrompt = true;

            // Same timestamp naming as the XML exports, with a different prefix.
            exportDialog.FileName = "总表" + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                                        + DateTime.Now.ToString("HHmmss");
            if (exportDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                // Removes an existing file first, because the writer opens in append mode.
                if (File.Exists(exportDialog.FileName) == true) { File.Delete(exportDialog.FileName); }
                using (StreamWriter writer = new StreamWriter(exportDialog.FileName, true, Encoding.GetEncoding("utf-8"), 512))
                {
                    // WriteLine ends the header with the platform newline, while data rows below
                    // end with "\n" only.
                    writer.WriteLine("序号,真相语音名称,播打次数,播打时长,三退人数,没确认人数,按键三退人数,口头三退人数,对方挂机次数,我方挂机次数,完整收听人数"
                        + @",超过3分钟人数,30秒-1分钟人数,小于30秒人数,AC误判次数,三退成功率,单位三退用时,平均收听时长,按键三退比重,口头三退比重"
                        + @",没确认率,完整收听率,超过3分钟%,30秒-1分钟%,低于30秒%");

                    // Holds the current row; it is assigned from the loop variable on each pass.
                    AudioSummaryItem item;
                    // An empty summary list gives a file with only the header.
                    foreach (AudioSummaryItem item2 in dataList_AudioSummary)
                    {
                        item = item2;
                        // Values go out with their default ToString text and a comma after each,
                        // except the last column.
                        writer.Write(item.order + ",");
                        writer.Write(item.audioName + ",");
                        writer.Write(item.totalPlayedCount + ",");
                        writer.Write(item.totalPlayedTime + ",");
                        writer.Write(item.succeededCount + ",");
                        writer.Write(item.unconfirmedCount + ",");
                        writer.Write(item.succeededByKeyConfirmCount + ",");
                        writer.Write(item.succeededByOralConfirmCount + ",");
                        writer.Write(item.droppedByAudienceCount + ",");
                        writer.Write(item.droppedByAutoCallCount + ",");
                        writer.Write(item.finishListeningCount + ",");
                        writer.Write(item.greaterThan3mCount + ",");
                        writer.Write(item.between30s_1mCount + ",");
                        writer.Write(item.lessThan30sCount + ",");
                        writer.Write(item.autocallFalseDecision + ",");
                        // Ratios are written as plain numbers, without the % sign the header
                        // implies.
                        writer.Write(item.succeededRatio + ",");
                        writer.Write(item.succeededAverageTime + ",");
                        writer.Write(item.averageListeningTime + ",");
                        writer.Write(item.keyConfirmRatio + ",");
                        writer.Write(item.oralConfirmRatio + ",");
                        writer.Write(item.unconfirmedRatio + ",");
                        writer.Write(item.finishListeningRatio + ",");
                        writer.Write(item.greaterThan3mRatio + ",");
                        writer.Write(item.between30s_1mRatio + ",");
                        writer.Write(item.lessThan30sRatio);
                        // Ends the row after the last column, which has no trailing comma.
                        writer.Write("\n");
                    }
                }
                Forms.MessageBoxManager.OK = "OK";
                Forms.MessageBoxManager.Register();
                MessageBoxResult msgboxResult = MessageBox.Show("导出成功！\n\n" + exportDialog.FileName,
                                                "导出成功", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                if (msgboxResult == MessageBoxResult.OK)
                {
                    Forms.MessageBoxManager.Unregister();
                }
            }
        }
        #endregion


        #region 云图部分
        /// <summary>
        /// Stores the tab index for LoadChart's worker, sets the metric title and redraws. Tabs 0
        /// to 9 map to the same metric order as the switch in LoadChart.
        /// </summary>
        private void UI_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copied first because LoadChart's worker reads the field, not the control.
            selectedTabIndex = UI_TabControl.SelectedIndex;
            switch (UI_TabControl.SelectedIndex)
            {
                case 0: UI_Label_Title.Content = "成功三退所占比例 (单位: %)"; break;
                case 1: UI_Label_Title.Content = "每个三退平均用时 (单位: 分钟)"; break;
                case 2: UI_Label_Title.Content = "平均收听时长 (单位: 秒)"; break;
                case 3: UI_Label_Title.Content = "按键三退占所有三退的比例 (单位: %)"; break;
                case 4: UI_Label_Title.Content = "口头三退占所有三退的比例 (单位: %)"; break;
                case 5: UI_Label_Title.Content = "没确认的三退所占比例 (单位: %)"; break;
                case 6: UI_Label_Title.Content = "听完整段真相语音的比例 (单位: %)"; break;
                case 7: UI_Label_Title.Content = "收听超过3分钟的比例 (单位: %)"; break;
                case 8: UI_Label_Title.Content = "收听30秒到1分钟的比例 (单位: %)"; break;
                case 9: UI_Label_Title.Content = "收听低于30秒的比例 (单位: %)"; break;
            }
            // Redraws even when the same list is shown, because item.value changes with the tab.
            LoadChart();
        }

        /// <summary>
        /// Copies currentDataList without items whose value is exactly 0. value is the metric
        /// LoadChart has just assigned, so this must run after that step, or it would filter on the
        /// previous tab's metric.
        /// </summary>
        private List<DataPointItem> GenerateNewListWithNoneZeroData()
        {
            List<DataPointItem> newList = new List<DataPointItem>();
            foreach (DataPointItem item in this.currentDataList)
            {
                // Exact comparison with 0, so a tiny non-zero ratio is kept.
                if (item.value != 0) { newList.Add(item); }
            }
            return newList;
        }

        /// <summary>
        /// Plain copy, so the chart is bound to its own List and later in-place sorts of
        /// currentDataList do not reorder an already bound series.
        /// </summary>
        private List<DataPointItem> GenerateNewList()
        {
            List<DataPointItem> newList = new List<DataPointItem>();
            foreach (DataPointItem item in this.currentDataList)
            {
                newList.Add(item);
            }
            return newList;
        }

        /// <summary>
        /// Builds the six vertices of a hexagon for one item, centred at (104, 104). Each axis
        /// length is 4 + 100 × value / peak, where peak is the highest value of that metric among
        /// history items that pass the threshold. Clockwise from the top, the axes are:
        /// succeededRatio up, unconfirmedRatio upper right, averageListeningTime lower right,
        /// succeededAverageTime down, finishListeningRatio lower left, greaterThan3mRatio upper
        /// left.
        /// </summary>
        private PointCollection CalculatePolarMapPoints(string option, AudioAnalysisItem audioItem)
        {
            List<AudioAnalysisItem> inputList = new List<AudioAnalysisItem>();
            // An option other than "Audio" or "S0" leaves inputList empty, which gives the minimum
            // hexagon below.
            if (option == "Audio")
            {
                foreach (AudioAnalysisItem item in this.appMainWindow.analysisList_History_Audio)
                {
                    if (item.totalPlayedCount >= appMainWindow.sampleRadix_Audio) { inputList.Add(item); }
                }
            }
            else if (option == "S0")
            {
                foreach (AudioAnalysisItem item in this.appMainWindow.analysisList_History_S0)
                {
                    if (item.totalPlayedCount >= appMainWindow.sampleRadix_S0) { inputList.Add(item); }
                }
            }

            // With a maximum length of 104 around centre 104, every vertex lies between 0 and 208
            // on both axes.
            double centerX = 104.0;
            double centerY = 104.0;
            // Minimum length, so an item with a zero value still draws a small visible hexagon
            // instead of collapsing to the centre.
            double edge = 4.0;
            // Vertices are added in clockwise order, so consecutive points form the outline.
            PointCollection point = new PointCollection();
            // Peaks exist only when at least one history item passes the threshold.
            if (inputList.Count != 0)
            {
                // (X1, Y1)
                double peakValueOne = inputList.OrderByDescending(x => x.succeededRatio).ToList().First().succeededRatio;
                // Below the peak the length scales linearly, and at or above it the length is
                // capped at 104. Zero against a zero peak gets the minimum 4, avoiding 0 divided
                // by 0. Example: succeededRatio 3 with a peak of 12 gives 4 + 25 = 29, so the
                // vertex is (104, 75).
                if (audioItem.succeededRatio < peakValueOne)
                {
                    point.Add(new Point { X = centerX, Y = centerY - (edge + 100.0 * audioItem.succeededRatio / peakValueOne) });
                }
                else if (audioItem.succeededRatio == 0 && peakValueOne == 0)
                {
                    // Both the item and every history item are at zero, so only the minimum length
                    // is drawn.
                    point.Add(new Point { X = centerX, Y = centerY - edge });
                }
                else
                {
                    // Reached when the item equals or exceeds the history peak, which includes
                    // latest or imported items that beat every history item.
                    point.Add(new Point { X = centerX, Y = centerY - (edge + 100.0) });
                }

                // (X3, Y3)
                double peakValueThree = inputList.OrderByDescending(x => x.unconfirmedRatio).ToList().First().unconfirmedRatio;
                // Diagonal axes split the length by √3/2 horizontally and 1/2 vertically, giving
                // 30° from horizontal. Example: length 54 gives (104 + 46.77, 104 − 27).
                if (audioItem.unconfirmedRatio < peakValueThree)
                {
                    // Upper-right vertex: x grows and y shrinks, since screen y grows downwards.
                    point.Add(new Point { X = centerX + (edge + 100.0 * audioItem.unconfirmedRatio / peakValueThree) * (Math.Sqrt(3.0) / 2.0), Y = centerY - (edge + 100.0 * audioItem.unconfirmedRatio / peakValueThree) / 2.0 });
                }
                else if (audioItem.unconfirmedRatio == 0 && peakValueThree == 0)
                {
                    point.Add(new Point { X = centerX + edge * (Math.Sqrt(3.0) / 2.0), Y = centerY - edge / 2.0 });
                }
                else
                {
                    point.Add(new Point { X = centerX + (edge + 100.0) * (Math.Sqrt(3.0) / 2.0), Y = centerY - (edge + 100.0) / 2.0 });
                }

                // (X5, Y5)
                double peakValueFive = inputList.OrderByDescending(x => x.averageListeningTime).ToList().First().averageListeningTime;
                // averageListeningTime points lower right, so y grows.
                if (audioItem.averageListeningTime < peakValueFive)
                {
                    point.Add(new Point { X = centerX + (edge + 100.0 * audioItem.averageListeningTime / peakValueFive) * (Math.Sqrt(3.0) / 2.0), Y = centerY + (edge + 100.0 * audioItem.averageListeningTime / peakValueFive) / 2.0 });
                }
                else if (audioItem.averageListeningTime == 0 && peakValueFive == 0)
                {
                    point.Add(new Point { X = centerX + edge * (Math.Sqrt(3.0) / 2.0), Y = centerY + edge / 2.0 });
                }
                else
                {
                    point.Add(new Point { X = centerX + (edge + 100.0) * (Math.Sqrt(3.0) / 2.0), Y = centerY + (edge + 100.0) / 2.0 });
                }

                // (X4, Y4)
                double peakValueFour = inputList.OrderByDescending(x => x.succeededAverageTime).ToList().First().succeededAverageTime;
                // succeededAverageTime uses the downward axis, and a larger value reaches farther
                // down.
                if (audioItem.succeededAverageTime < peakValueFour)
                {
                    point.Add(new Point { X = centerX, Y = centerY + (edge + 100.0 * audioItem.succeededAverageTime / peakValueFour) });
                }
                else if (audioItem.succeededAverageTime == 0 && peakValueFour == 0)
                {
                    point.Add(new Point { X = centerX, Y = centerY + edge });
                }
                else
                {
                    point.Add(new Point { X = centerX, Y = centerY + (edge + 100.0) });
                }

                // (X2, Y2)
                double peakValueTwo = inputList.OrderByDescending(x => x.finishListeningRatio).ToList().First().finishListeningRatio;
                // finishListeningRatio points lower left, so x shrinks and y grows.
                if (audioItem.finishListeningRatio < peakValueTwo)
                {
                    point.Add(new Point { X = centerX - (edge + 100.0 * audioItem.finishListeningRatio / peakValueTwo) * (Math.Sqrt(3.0) / 2.0), Y = centerY + (edge + 100.0 * audioItem.finishListeningRatio / peakValueTwo) / 2.0 });
                }
                else if (audioItem.finishListeningRatio == 0 && peakValueTwo == 0)
                {
                    point.Add(new Point { X = centerX - edge * (Math.Sqrt(3.0) / 2.0), Y = centerY + edge / 2.0 });
                }
                else
                {
                    point.Add(new Point { X = centerX - (edge + 100.0) * (Math.Sqrt(3.0) / 2.0), Y = centerY + (edge + 100.0) / 2.0 });
                }

                // (X6, Y6)
                double peakValueSix = inputList.OrderByDescending(x => x.greaterThan3mRatio).ToList().First().greaterThan3mRatio;
                // greaterThan3mRatio points upper left and closes the outline back towards the top
                // vertex.
                if (audioItem.greaterThan3mRatio < peakValueSix)
                {
                    point.Add(new Point { X = centerX - (edge + 100.0 * audioItem.greaterThan3mRatio / peakValueSix) * (Math.Sqrt(3.0) / 2.0), Y = centerY - (edge + 100.0 * audioItem.greaterThan3mRatio / peakValueSix) / 2.0 });
                }
                else if (audioItem.greaterThan3mRatio == 0 && peakValueSix == 0)
                {
                    point.Add(new Point { X = centerX - edge * (Math.Sqrt(3.0) / 2.0), Y = centerY - edge / 2.0 });
                }
                else
                {
                    point.Add(new Point { X = centerX - (edge + 100.0) * (Math.Sqrt(3.0) / 2.0), Y = centerY - (edge + 100.0) / 2.0 });
                }
            }
            else
            { 
                // No history item passes the threshold, so every axis gets the minimum length 4.
                // The result is a small regular hexagon.
                point.Add(new Point { X = centerX, Y = centerY - edge });
                point.Add(new Point { X = centerX + edge * (Math.Sqrt(3.0) / 2.0), Y = centerY - edge / 2.0 });
                point.Add(new Point { X = centerX + edge * (Math.Sqrt(3.0) / 2.0), Y = centerY + edge / 2.0 });
                point.Add(new Point { X = centerX, Y = centerY + edge });
                point.Add(new Point { X = centerX - edge * (Math.Sqrt(3.0) / 2.0), Y = centerY + edge / 2.0 });
                point.Add(new Point { X = centerX - edge * (Math.Sqrt(3.0) / 2.0), Y = centerY - edge / 2.0 });
            }
            // The collection is not frozen here. Callers on worker threads freeze it themselves.
            return point;
        }

        /// <summary>
        /// Also fires when Window_Initialized checks this radio button. LoadChart then returns at
        /// once because allowLoading is still false.
        /// </summary>
        private void UI_RadioButton_Bar_Checked(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        private void UI_RadioButton_Column_Checked(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        private void UI_CheckBox_ShowValue_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        /// <summary>
        /// Redraws so the hide-zero filter is applied to a fresh copy of the list.
        /// </summary>
        private void UI_CheckBox_HideZeroValueItem_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        /// <summary>
        /// The field is updated before LoadChart so the worker sorts with the new choice.
        /// Window_Initialized's first selection also lands here.
        /// </summary>
        private void UI_ComboBox_SwitchOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.selectedOrderIndex = this.UI_ComboBox_SwitchOrder.SelectedIndex;
            LoadChart();
        }

        /// <summary>
        /// The expander's content row is 25 pixels high, so the chart moves from 54 to 79. Then
        /// sizes are recomputed, because the bar base height also depends on IsExpanded.
        /// </summary>
        private void UI_Expander_AdvancedChartControl_Expanded(object sender, RoutedEventArgs e)
        {
            // Moves the chart below the expanded row.
            this.UI_ScrollViewer_Chart.Margin = new Thickness(0, 79, 0, 0);
            Window_SizeChanged(null, null);
        }

        /// <summary>
        /// Restores the 54-pixel offset: the tab strip plus the control row.
        /// </summary>
        private void UI_Expander_AdvancedChartControl_Collapsed(object sender, RoutedEventArgs e)
        {
            this.UI_ScrollViewer_Chart.Margin = new Thickness(0, 54, 0, 0);
            Window_SizeChanged(null, null);
        }

        /// <summary>
        /// Reuses a single preference window held by the main window. It is created on first use
        /// with this window as owner, then shown, brought forward and switched to tab index 3.
        /// </summary>
        private void UI_Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            // The field is shared with the main window, so a preference window opened elsewhere is
            // reused here.
            if (appMainWindow.preferenceWindow == null)
            {
                appMainWindow.preferenceWindow = new Window_Preference();
                // The owner is set only at creation, so a window created from elsewhere keeps its
                // original owner.
                appMainWindow.preferenceWindow.Owner = this;
            }
            appMainWindow.preferenceWindow.Show();
            appMainWindow.preferenceWindow.Activate();
            // The tab is selected after Show, so it applies to both new and existing windows.
            appMainWindow.preferenceWindow.UI_TabControl.SelectedIndex = 3;
        }

        /// <summary>
        /// Delegates to the main window's sidebar handler, so this window and the sidebar share one
        /// open or switch behaviour.
        /// </summary>
        private void UI_Button_OpenFourQuadrantAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenFourQuadrantAnalysisWindow_Click(sender, e);
        }

        private void UI_Button_OpenAudioCompareWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenAudioCompareWindow_Click(sender, e);
        }

        private void UI_Button_OpenTimeAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenTimeAnalysisWindow_Click(sender, e);
        }
        #endregion

        #region 加载云图
        /// <summary>
        /// Order matters here. Defaults are set while allowLoading is false, so the Checked and
        /// SelectionChanged handlers they trigger call LoadChart harmlessly. Menus and tooltips are
        /// built next. GenerateDataList("Initial") comes last and enables loading once all lists
        /// are ready.
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e)
        {
            // Uses the main window's font so both windows render alike.
            this.FontFamily = appMainWindow.FontFamily;

            // Bindings and first headers are set before any data can arrive.
            SetDataGrid();

            // Keeps LoadChart and LoadDataGrid inactive until the initial load completes.
            allowLoading = false;
            hasNoData = true;
            // No threshold note is pending when the window opens.
            this.sampleRadixJustUpdated = false;

            // Checked means chart view. Setting it in code raises no Click, so the XAML's hidden
            // summary grid stays hidden.
            this.UI_Button_SwitchView.IsChecked = true;
            
            // No badge is shown until UpdateButtonStatus knows which lists are saved.
            this.UI_Image_SaveStatus.Visibility = Visibility.Hidden;
            SaveButton_Disable();

            ExportButton_Disable();

            // Setting false when already false raises no Collapsed event, so the handler is called
            // directly below.
            this.UI_Expander_AdvancedChartControl.IsExpanded = false;
            // Sets the chart margin to 54 and runs the first size calculation.
            UI_Expander_AdvancedChartControl_Collapsed(null,null);

            // Raises SelectionChanged, which stores order 0 (ascending) in selectedOrderIndex.
            this.UI_ComboBox_SwitchOrder.SelectedIndex = 0;
            // Bar chart by default, with values shown and zero items kept.
            this.UI_RadioButton_Bar.IsChecked = true;
            this.UI_CheckBox_ShowValue.IsChecked = true;
            this.UI_CheckBox_HideZeroValueItem.IsChecked = false;

            // Menus must exist before UpdateButtonStatus, which sets their icons and enabled
            // states.
            SetButtonDropDownMenu();
            // Both batch-import items share the same tooltip text.
            menuItem_Import_Group_Audio.ToolTip = "在使用批量导入功能时，请选择含有数据文件的文件夹。" + "\n\n"
                                                    + "备注：文件夹内可以含有各种类型的文件，AutoCall助手会自动分析处理。\n"
                                                    + "例如：您可以把多个\".aa\"，\".sa\"，\".ta\"文件放在一个文件夹内，甚至混有其他类型文件也么有关系。";
            menuItem_Import_Group_S0.ToolTip = "在使用批量导入功能时，请选择含有数据文件的文件夹。" + "\n\n"
                                                    + "备注：文件夹内可以含有各种类型的文件，AutoCall助手会自动分析处理。\n"
                                                    + "例如：您可以把多个\".aa\"，\".sa\"，\".ta\"文件放在一个文件夹内，甚至混有其他类型文件也么有关系。";

            this.UI_CheckBox_ShowValue.ToolTip = "在图表中显示具体的数值";
            this.UI_CheckBox_HideZeroValueItem.ToolTip = "隐藏图表数据为 \"0\" 的条目";
            this.UI_CheckBox_GeneralView.ToolTip = "压缩图表显示区域，方便浏览数据概貌";

            this.UI_Button_OpenFourQuadrantAnalysisWindow.ToolTip = "打开/切换 \"真相语音 - 四象限分析\" 窗口";
            this.UI_Button_OpenAudioCompareWindow.ToolTip = "打开/切换 \"真相语音 - 比较分析\" 窗口";
            this.UI_Button_OpenTimeAnalysisWindow.ToolTip = "打开/切换 \"拨打时段 - 统计分析\" 窗口";

            // The threshold tooltip is long text with embedded newlines; the verbatim strings keep
            // their doubled quotes as literal quote marks.
            UI_Image_SampleRadixThreshold.ToolTip = @"拨打基数门限" + "\n\n" + 
                @"（默认为0，建议设置为200以上）" + "\n" + 
                @"修改拨打基数门限，可以滤掉拨打次数低于拨打基数门限值的语音，同时影响鼠标悬停提示中 ""六向图"" 的数据展示。" + "\n\n" + 
                @"当累积拨打次数过低时，可能导致成功三退的三退成功率（或其他参数）过高（低）。这样会严重影响 ""六向图"" 的可参考性。" + "\n" + 
                @"为了避免这种情况，设置一个门限值，累计拨打次数超过门限值的语音才会被用来对比参考，低于门限值的语音会被忽略。" + "\n\n" + 
                @"理论上，拨打基数越高，统计的数据越具有参考性。" + "\n" + 
                @"经验上，一般拨打基数超过200时的统计数据，与拨打基数为100万时的数据相比，误差在15%以内（仅供参考）。";

            UI_Image_History.ToolTip = @"历史累计数据 被当前拨打基数门限 过滤后的结果。" + "\n" + 
                @"（结果中的最佳参数，用来作为 ""六向图"" 各方向的峰值参考）" + "\n\n" + 
                @"蓝色数字（左）:" + "\n" + 
                @"    表示在历史累计数据中，累计拨打次数超过 ""拨打基数门限"" 的语音数量。" + "\n\n" +
                @"红色数字（右）:" + "\n" + 
                @"    表示被 ""拨打基数门限"" 过滤掉的语音数量。" + "\n\n" + 
                @"历史累计数据总语音数量为二者的加和。";

            UI_Image_Current.ToolTip = @"当前数据（根据左上角，下拉菜单的选择而定）被当前拨打基数门限 过滤后的结果。" + "\n\n" + 
                @"蓝色数字（左）:" + "\n" + 
                @"    表示在当前数据中，累计拨打次数超过 ""拨打基数门限"" 的语音数量。" + "\n\n" + 
                @"红色数字（右）:" + "\n" + 
                @"    表示被 ""拨打基数门限"" 过滤掉的语音数量。" + "\n\n" + 
                @"当前数据总语音数量为二者的加和。";

            UI_Button_Setting.ToolTip = "设置 拨打基数门限";

            // Starts the asynchronous first load. Its completion enables loading and selects a
            // list.
            GenerateDataList("Initial"); // 第一次生成所有数据
        }

        /// <summary>
        /// Gives focus back to the main window and clears its reference to this window. The next
        /// request then creates a new analysis window instead of reusing a closed one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            appMainWindow.Focus();
            // The reference must be cleared, because a closed Window cannot be shown again.
            appMainWindow.audioAnalysisWindow = null;
        }

        /// <summary>
        /// Fills the three menus and hooks their Click handlers. It runs once from
        /// Window_Initialized; a second call would add every item and handler again. FindResource
        /// throws if a named menu item template is missing from the resources.
        /// </summary>
        private void SetButtonDropDownMenu()
        {
            // Save items start without an icon. UpdateButtonStatus assigns the OK or alert icon
            // once the import log has been checked.
            menuItem_SaveLatest_Audio.Icon = null;
            menuItem_SaveLatest_Audio.Header = "保存本次 \"真相语音\" 数据";
            menuItem_SaveLatest_Audio.InputGestureText = "（本次分析数据）";
            // Latest and imported items use different templates, so the two groups look distinct.
            menuItem_SaveLatest_Audio.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            // Handlers are attached once here. Each menu item object lives as long as the window.
            menuItem_SaveLatest_Audio.Click += new RoutedEventHandler(SaveLatest_Audio);

            menuItem_SaveLatest_S0.Icon = null;
            menuItem_SaveLatest_S0.Header = "保存本次 \"s0语音\" 数据";
            menuItem_SaveLatest_S0.InputGestureText = "（本次分析数据）";
            menuItem_SaveLatest_S0.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_SaveLatest_S0.Click += new RoutedEventHandler(SaveLatest_S0);

            menuItem_SaveImported_Audio.Icon = null;
            menuItem_SaveImported_Audio.Header = "保存导入的 \"真相语音\" 数据";
            menuItem_SaveImported_Audio.InputGestureText = "（导入的数据）";
            menuItem_SaveImported_Audio.Template = (ControlTemplate)this.FindResource("MenuItem_Imported");
            menuItem_SaveImported_Audio.Click += new RoutedEventHandler(SaveImported_Audio);

            menuItem_SaveImported_S0.Icon = null;
            menuItem_SaveImported_S0.Header = "保存导入的 \"s0语音\" 数据";
            menuItem_SaveImported_S0.InputGestureText = "（导入的数据）";
            menuItem_SaveImported_S0.Template = (ControlTemplate)this.FindResource("MenuItem_Imported");
            menuItem_SaveImported_S0.Click += new RoutedEventHandler(SaveImported_S0);

            // Each menu opens directly below its button.
            save_DropDownMenu.PlacementTarget = UI_Button_Save;
            save_DropDownMenu.Placement = PlacementMode.Bottom;
            save_DropDownMenu.Items.Add(this.menuItem_SaveLatest_Audio);
            save_DropDownMenu.Items.Add(this.menuItem_SaveLatest_S0);
            save_DropDownMenu.Items.Add(new Separator());
            save_DropDownMenu.Items.Add(this.menuItem_SaveImported_Audio);
            save_DropDownMenu.Items.Add(this.menuItem_SaveImported_S0);

            // Import items always carry their kind's icon, since importing does not depend on
            // saved state.
            menuItem_Import_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/AudioAnalysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_Import_Audio.Header = "导入 \"真相语音\" 数据";
            menuItem_Import_Audio.InputGestureText = "（请选择.aa文件）";
            menuItem_Import_Audio.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_Import_Audio.Click += new RoutedEventHandler(Import_Audio);

            menuItem_Import_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/S0Analysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_Import_S0.Header = "导入 \"s0语音\" 数据";
            menuItem_Import_S0.InputGestureText = "（请选择.sa文件）";
            menuItem_Import_S0.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_Import_S0.Click += new RoutedEventHandler(Import_S0);

            menuItem_Import_Group_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/AudioAnalysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_Import_Group_Audio.Header = "批量导入 \"真相语音\" 数据";
            menuItem_Import_Group_Audio.InputGestureText = "（请选择含.aa文件的文件夹）";
            menuItem_Import_Group_Audio.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_Import_Group_Audio.Click += new RoutedEventHandler(Import_Group_Audio);

            menuItem_Import_Group_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/S0Analysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_Import_Group_S0.Header = "批量导入 \"s0语音\" 数据";
            menuItem_Import_Group_S0.InputGestureText = "（请选择含.sa文件的文件夹）";
            menuItem_Import_Group_S0.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_Import_Group_S0.Click += new RoutedEventHandler(Import_Group_S0);

            // The separator splits single-file import from batch import.
            import_DropDownMenu.PlacementTarget = UI_Button_Import;
            import_DropDownMenu.Placement = PlacementMode.Bottom;
            import_DropDownMenu.Items.Add(this.menuItem_Import_Audio);
            import_DropDownMenu.Items.Add(this.menuItem_Import_S0);
            import_DropDownMenu.Items.Add(new Separator());
            import_DropDownMenu.Items.Add(this.menuItem_Import_Group_Audio);
            import_DropDownMenu.Items.Add(this.menuItem_Import_Group_S0);

            menuItem_ExportLatest_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/AudioAnalysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_ExportLatest_Audio.Header = "导出本次 \"真相语音\" 数据";
            menuItem_ExportLatest_Audio.InputGestureText = "（本次分析数据）";
            menuItem_ExportLatest_Audio.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_ExportLatest_Audio.Click += new RoutedEventHandler(ExportLatest_Audio);

            menuItem_ExportLatest_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/S0Analysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_ExportLatest_S0.Header = "导出本次 \"s0语音\" 数据";
            menuItem_ExportLatest_S0.InputGestureText = "（本次分析数据）";
            menuItem_ExportLatest_S0.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_ExportLatest_S0.Click += new RoutedEventHandler(ExportLatest_S0);

            menuItem_ExportHistory_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/AudioAnalysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_ExportHistory_Audio.Header = "导出历史 \"真相语音\" 数据";
            menuItem_ExportHistory_Audio.InputGestureText = "（历史累计数据）";
            menuItem_ExportHistory_Audio.Template = (ControlTemplate)this.FindResource("MenuItem_History");
            menuItem_ExportHistory_Audio.Click += new RoutedEventHandler(ExportHistory_Audio);

            menuItem_ExportHistory_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/S0Analysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_ExportHistory_S0.Header = "导出历史 \"s0语音\" 数据";
            menuItem_ExportHistory_S0.InputGestureText = "（历史累计数据）";
            menuItem_ExportHistory_S0.Template = (ControlTemplate)this.FindResource("MenuItem_History");
            menuItem_ExportHistory_S0.Click += new RoutedEventHandler(ExportHistory_S0);

            menuItem_ExportImported_Audio.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/AudioAnalysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_ExportImported_Audio.Header = "导出刚导入的 \"真相语音\" 数据";
            menuItem_ExportImported_Audio.InputGestureText = "（刚导入的数据）";
            menuItem_ExportImported_Audio.Template = (ControlTemplate)this.FindResource("MenuItem_Imported");
            menuItem_ExportImported_Audio.Click += new RoutedEventHandler(ExportImported_Audio);

            menuItem_ExportImported_S0.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/S0Analysis_Icon_20x20.png", UriKind.Relative)) };
            menuItem_ExportImported_S0.Header = "导出刚导入的 \"s0语音\" 数据";
            menuItem_ExportImported_S0.InputGestureText = "（刚导入的数据）";
            menuItem_ExportImported_S0.Template = (ControlTemplate)this.FindResource("MenuItem_Imported");
            menuItem_ExportImported_S0.Click += new RoutedEventHandler(ExportImported_S0);
            
            // The CSV item exports whatever the summary table holds for the current selection.
            menuItem_ExportCurrentAsCSV.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoCallAssistant;component/Image/Icon/CSV_Icon_20x20.png", UriKind.Relative)) };
            menuItem_ExportCurrentAsCSV.Header = "导出为CSV";
            menuItem_ExportCurrentAsCSV.InputGestureText = "（当前列表）";
            menuItem_ExportCurrentAsCSV.Template = (ControlTemplate)this.FindResource("MenuItem_Latest");
            menuItem_ExportCurrentAsCSV.Click += new RoutedEventHandler(ExportCurrentAsCSV);

            // Separators split the export menu into latest, history, imported and CSV groups.
            export_DropDownMenu.PlacementTarget = UI_Button_Export;
            export_DropDownMenu.Placement = PlacementMode.Bottom;
            export_DropDownMenu.Items.Add(this.menuItem_ExportLatest_Audio);
            export_DropDownMenu.Items.Add(this.menuItem_ExportLatest_S0);
            export_DropDownMenu.Items.Add(new Separator());
            export_DropDownMenu.Items.Add(this.menuItem_ExportHistory_Audio);
            export_DropDownMenu.Items.Add(this.menuItem_ExportHistory_S0);
            export_DropDownMenu.Items.Add(new Separator());
            export_DropDownMenu.Items.Add(this.menuItem_ExportImported_Audio);
            export_DropDownMenu.Items.Add(this.menuItem_ExportImported_S0);
            export_DropDownMenu.Items.Add(new Separator());
            export_DropDownMenu.Items.Add(this.menuItem_ExportCurrentAsCSV);
        }
    
        /// <summary>
        /// Binds each column to an AudioSummaryItem member by name. A mistyped path leaves the
        /// column empty without any exception, so names must match exactly.
        /// </summary>
        private void SetDataGrid()
        {
            // The row number column, filled by LoadDataGrid's counter.
            UI_DataGrid_OrderColumn.Binding = new Binding("order");
            UI_DataGrid_AudioNameColumn.Binding = new Binding("audioName");
            UI_DataGrid_TotalPlayedCountColumn.Binding = new Binding("totalPlayedCount");
            UI_DataGrid_TotalPlayedTimeColumn.Binding = new Binding("totalPlayedTime");
            UI_DataGrid_SucceededCountColumn.Binding = new Binding("succeededCount");
            UI_DataGrid_UnconfirmedCountColumn.Binding = new Binding("unconfirmedCount");
            UI_DataGrid_SucceededByKeyConfirmCountColumn.Binding = new Binding("succeededByKeyConfirmCount");
            UI_DataGrid_SucceededByOralConfirmCountColumn.Binding = new Binding("succeededByOralConfirmCount");
            UI_DataGrid_DroppedByAudienceCountColumn.Binding = new Binding("droppedByAudienceCount");
            UI_DataGrid_DroppedByAutoCallCountColumn.Binding = new Binding("droppedByAutoCallCount");
            UI_DataGrid_FinishListeningCountColumn.Binding = new Binding("finishListeningCount");
            UI_DataGrid_GreaterThan3mCountColumn.Binding = new Binding("greaterThan3mCount");
            UI_DataGrid_Between30s_1mCountColumn.Binding = new Binding("between30s_1mCount");
            UI_DataGrid_LessThan30sCountColumn.Binding = new Binding("lessThan30sCount");
            UI_DataGrid_AutocallFalseDecisionColumn.Binding = new Binding("autocallFalseDecision");
            UI_DataGrid_SucceededRatioColumn.Binding = new Binding("succeededRatio");
            UI_DataGrid_SucceededAverageTimeColumn.Binding = new Binding("succeededAverageTime");
            UI_DataGrid_AverageListeningTimeColumn.Binding = new Binding("averageListeningTime");
            UI_DataGrid_KeyConfirmRatioColumn.Binding = new Binding("keyConfirmRatio");
            UI_DataGrid_OralConfirmRatioColumn.Binding = new Binding("oralConfirmRatio");
            UI_DataGrid_UnconfirmedRatioColumn.Binding = new Binding("unconfirmedRatio");
            UI_DataGrid_FinishListeningRatioColumn.Binding = new Binding("finishListeningRatio");
            UI_DataGrid_GreaterThan3mRatioColumn.Binding = new Binding("greaterThan3mRatio");
            UI_DataGrid_Between30s_1mRatioColumn.Binding = new Binding("between30s_1mRatio");
            UI_DataGrid_LessThan30sRatioColumn.Binding = new Binding("lessThan30sRatio");
            // Sets the first headers and column widths; unchecked gives the single-line headers.
            UI_CheckBox_CompressColumn_Click(null, null);
        }

        /// <summary>
        /// Cross-fades between chart view and summary view over 500 ms and updates the title label.
        /// In chart view the title names the current metric; in table view it names the selected
        /// list.
        /// </summary>
        private void UI_Button_SwitchView_Click(object sender, RoutedEventArgs e)
        {
            // Both grids are made visible first, so the one fading out stays drawn during its
            // fade. The Completed handlers then set the final visibility.
            UI_Grid_Analysis.Visibility = Visibility.Visible;
            UI_Grid_Summary.Visibility = Visibility.Visible;
             
            Storyboard storyboard = new Storyboard();

            // One duration is used for both the fade-in and the fade-out.
            TimeSpan In = TimeSpan.FromMilliseconds(500);
            DoubleAnimation animationIn = new DoubleAnimation { From = 0.0, To = 1.0, Duration = new Duration(In) };
            DoubleAnimation animationOut = new DoubleAnimation { From = 1.0, To = 0.0, Duration = new Duration(In) };
            // The toggle's new state after the click decides the direction: checked shows the
            // chart.
            if (this.UI_Button_SwitchView.IsChecked == true)
            {
                switch(UI_TabControl.SelectedIndex)
                {
                    case 0: UI_Label_Title.Content = "成功三退所占比例 (单位: %)"; break;
                    case 1: UI_Label_Title.Content = "每个三退平均用时 (单位: 分钟)"; break;
                    case 2: UI_Label_Title.Content = "平均收听时长 (单位: 秒)"; break;
                    case 3: UI_Label_Title.Content = "按键三退占所有三退的比例 (单位: %)"; break;
                    case 4: UI_Label_Title.Content = "口头三退占所有三退的比例 (单位: %)"; break;
                    case 5: UI_Label_Title.Content = "没确认的三退所占比例 (单位: %)"; break;
                    case 6: UI_Label_Title.Content = "听完整段真相语音的比例 (单位: %)"; break;
                    case 7: UI_Label_Title.Content = "收听超过3分钟的比例 (单位: %)"; break;
                    case 8: UI_Label_Title.Content = "收听30秒到1分钟的比例 (单位: %)"; break;
                    case 9: UI_Label_Title.Content = "收听低于30秒的比例 (单位: %)"; break;
                }
                // The chart grid fades from 0 to 1.
                Storyboard.SetTargetName(animationIn, this.UI_Grid_Analysis.Name);
                Storyboard.SetTargetProperty(animationIn, new PropertyPath("Opacity", 1));
                storyboard.Children.Add(animationIn);
                // Hidden is applied only after the fade, so the summary grid no longer takes input
                // in chart view.
                storyboard.Completed += new EventHandler(delegate(object sender1, EventArgs e2)
                {
                    this.UI_Grid_Analysis.Visibility = Visibility.Visible;
                });
                // The grid is passed as the storyboard's containing object, which lets the target
                // name be resolved.
                storyboard.Begin(this.UI_Grid_Analysis);
            
                Storyboard.SetTargetName(animationOut, this.UI_Grid_Summary.Name);
                Storyboard.SetTargetProperty(animationOut, new PropertyPath("Opacity", 0));
                storyboard.Children.Add(animationOut);
                storyboard.Completed += new EventHandler(delegate(object sender1, EventArgs e2)
                {
                    this.UI_Grid_Summary.Visibility = Visibility.Hidden;
                });
                storyboard.Begin(this.UI_Grid_Summary);
            }
            else
            {
                // Table view titles name the selected list. Separator indices never occur.
                switch ( this.UI_ComboBox_SwitchContent.SelectedIndex )
                {
                    case 0: UI_Label_Title.Content = "当前列表：本次分析数据 - 真相语音"; break;
                    case 1: UI_Label_Title.Content = "当前列表：本次分析数据 - s0语音"; break;
                    case 3: UI_Label_Title.Content = "当前列表：历史累计数据 - 真相语音"; break;
                    case 4: UI_Label_Title.Content = "当前列表：历史累计数据 - s0语音"; break;
                    case 6: UI_Label_Title.Content = "当前列表：导入的数据 - 真相语音"; break;
                    case 7: UI_Label_Title.Content = "当前列表：导入的数据 - S0语音"; break;
                }
                Storyboard.SetTargetName(animationIn, this.UI_Grid_Summary.Name);
                Storyboard.SetTargetProperty(animationIn, new PropertyPath("Opacity", 1));
                storyboard.Children.Add(animationIn);
                storyboard.Completed += new EventHandler(delegate(object sender1, EventArgs e2)
                {
                    this.UI_Grid_Summary.Visibility = Visibility.Visible;
                });
                storyboard.Begin(this.UI_Grid_Summary);

                Storyboard.SetTargetName(animationOut, this.UI_Grid_Analysis.Name);
                Storyboard.SetTargetProperty(animationOut, new PropertyPath("Opacity", 0));
                storyboard.Children.Add(animationOut);
                storyboard.Completed += new EventHandler(delegate(object sender1, EventArgs e2)
                {
                    this.UI_Grid_Analysis.Visibility = Visibility.Hidden;
                });
                storyboard.Begin(this.UI_Grid_Analysis);
            }
        }
        
        /// <summary>
        /// Points currentDataList at the display list for the selected index and colours the title
        /// and combo text by source: blue for latest, dark cyan for history, orchid for imported.
        /// Then it refreshes the advanced labels, resets the tab and reloads chart and table. The
        /// imports call it directly when the index is unchanged.
        /// </summary>
        private void UI_ComboBox_SwitchContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Separator indices 2 and 5 cannot be selected, so no case leaves currentDataList
            // unset.
            switch ( this.UI_ComboBox_SwitchContent.SelectedIndex )
            {
                // The assignment shares the list object, so LoadChart's later sorting and field
                // writes affect dataList_Latest_Audio itself.
                case 0: currentDataList = dataList_Latest_Audio; this.UI_Label_Title.Foreground = Brushes.RoyalBlue; this.UI_ComboBox_SwitchContent.Foreground = Brushes.RoyalBlue; break;
                case 1: currentDataList = dataList_Latest_S0; this.UI_Label_Title.Foreground = Brushes.RoyalBlue; this.UI_ComboBox_SwitchContent.Foreground = Brushes.RoyalBlue; break;
                // History entries use dark cyan.
                case 3: currentDataList = dataList_History_Audio; this.UI_Label_Title.Foreground = Brushes.DarkCyan; this.UI_ComboBox_SwitchContent.Foreground = Brushes.DarkCyan; break;
                case 4: currentDataList = dataList_History_S0; this.UI_Label_Title.Foreground = Brushes.DarkCyan; this.UI_ComboBox_SwitchContent.Foreground = Brushes.DarkCyan; break;
                // Imported entries use orchid.
                case 6: currentDataList = dataList_Imported_Audio; this.UI_Label_Title.Foreground = Brushes.DarkOrchid; this.UI_ComboBox_SwitchContent.Foreground = Brushes.DarkOrchid; break;
                case 7: currentDataList = dataList_Imported_S0; this.UI_Label_Title.Foreground = Brushes.DarkOrchid; this.UI_ComboBox_SwitchContent.Foreground = Brushes.DarkOrchid; break;
            }
            // Refreshes the threshold and count labels even while the expander is collapsed, so
            // they are right when it opens.
            UpdateAdvancedChartControl();
            // Only raises the tab's SelectionChanged, and an extra LoadChart, when another tab was
            // selected. Each new list therefore starts on the first metric.
            this.UI_TabControl.SelectedIndex = 0;
            // Draws the chart for the new list. It does nothing before the initial load or while
            // hasNoData is true.
            LoadChart();
            // Starts the table rebuild. It runs regardless of hasNoData, so the no-data state
            // shows an empty table.
            LoadDataGrid();
        }
        #endregion
    }
}
