/*
 * Loads number-prefix segments from a local SQLite database into cascading province and city
 * pickers filtered by carrier, and lets staff move segments into an in-memory task list. The
 * shared lists are filled on BackgroundWorker threads and bound to controls in completion
 * handlers, which run on the UI thread. Each grid row's mark comes from the history file and the
 * task list, and it sets the add button's state. Pushing writes each task as 10,000 shuffled
 * numbers to the card's AutoCall\任务\ folder and appends new prefixes to the history. A polling
 * worker finds the card at startup and after an eject, and stores its root on the main window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data.SQLite;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

#pragma warning disable 1591

namespace AutoCallAssistant
{
    /// <summary>
    /// Window_Tool_TaskGenerator.xaml 的交互逻辑
    /// </summary>
    public partial class Window_Tool_TaskGenerator : Window
    {
        /// <summary>
        /// The owning main window supplies the startup path, font, card drive path and
        /// configuration saving. The cast assumes the application's main window is a MainWindow.
        /// </summary>
        private MainWindow appMainWindow = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// One connection is shared by every query. The province loader's worker opens it, and it
        /// is closed when the window closes.
        /// </summary>
        private SQLiteConnection DBConnection;

        /// <summary>
        /// Holds prefixes already pushed in earlier sessions, one per line of Data\TaskLog.txt.
        /// MarkData uses it to tag rows as "使用过".
        /// </summary>
        private List<string> taskHistoryList = new List<string>();
        /// <summary>
        /// In both the province and city lists, index 0 is always "全部" and index 1 is
        /// "--separator--", so real names start at index 2. Combo box indexes map straight into
        /// these lists.
        /// </summary>
        private List<string> provinceList = new List<string>();
        private List<string> cityList = new List<string>();
        /// <summary>
        /// Holds the rows shown in the grid for the current filter. Each reload fills a new list,
        /// which replaces this one and is handed to the grid again.
        /// </summary>
        private List<NumberSegmentItem> dataList = new List<NumberSegmentItem>();
        /// <summary>
        /// Holds the segments chosen for pushing. Each entry keeps the grid row index it was added
        /// from, so delete and clear can find that row and mark it again.
        /// </summary>
        private List<TaskItem> taskList = new List<TaskItem>();

        /// <summary>
        /// Set to true on close. This ends the card polling loop and stops its completion handler
        /// from touching controls.
        /// </summary>
        private bool stopDetectingUSB;

        /// <summary>
        /// Counts grid reloads so that only the latest reload's rows are shown.
        /// </summary>
        private int dataLoadVersion;

        public Window_Tool_TaskGenerator()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Polls all drives on a worker thread until a removable drive with an AutoCall folder at
        /// its root appears. It then stores that root, for example "E:\", on the main window and
        /// enables the eject button. It is started at load and again after a successful eject.
        /// </summary>
        private void StartDetectingUSB()
        {
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = false;

            bgw.DoWork += (sndr, ent) =>
            {
                // There is no delay between full passes apart from the per-drive sleep. With no
                // card inserted, it keeps scanning until a card appears or the window closes.
                while (true)
                {
                    if (stopDetectingUSB == true)
                    {
                        return;
                    }
                    DriveInfo[] driveInfos = DriveInfo.GetDrives();
                    foreach (DriveInfo driveInfo in driveInfos)
                    {
                        // DriveInfo.Name includes the trailing backslash, so appending
                        // "AutoCall\\" gives a path such as "E:\AutoCall\".
                        if (driveInfo.DriveType == DriveType.Removable && Directory.Exists(driveInfo.Name + "AutoCall\\"))
                        {
                            appMainWindow.usbDrivePath = driveInfo.Name;
                            return;
                        }
                        // This sleep runs only for drives that did not match.
                        System.Threading.Thread.Sleep(1);
                    }
                }
            };

            // The completion handler runs on the UI thread, so control updates are made here and
            // not in DoWork.
            bgw.RunWorkerCompleted += (sndr, ent) =>
            {
                // This is skipped when the loop ended because the window closed.
                if (stopDetectingUSB == false)
                {
                    this.EnableRemoveUsbButton();
                    this.UI_Label_Info.Content = String.Format("找到有效内存卡: {0}", appMainWindow.usbDrivePath);
                }
            };

            bgw.RunWorkerAsync();
        }


        /// <summary>
        /// Disables the filters and the add, delete and clear controls while the province list
        /// loads. The eject, push and open-folder buttons are left as they are.
        /// </summary>
        private void LockUI()
        {
            UI_ComboBox_Province.IsEnabled = false;
            UI_ComboBox_City.IsEnabled = false;
            UI_Button_RandomProvince.IsEnabled = false;
            UI_Button_RandomCity.IsEnabled = false;
            UI_RadioButton_All.IsEnabled = false;
            UI_RadioButton_Unicom.IsEnabled = false;
            UI_RadioButton_CT.IsEnabled = false;
            UI_RadioButton_Mobile.IsEnabled = false;
            UI_RadioButton_Virtual.IsEnabled = false;
            UI_CheckBox_IncludeVirtual.IsEnabled = false;
            this.AddButton_Disable();
            this.RandomAddButton_Disable();
            UI_Button_DeleteItem.IsEnabled = false;
            UI_Button_ClearList.IsEnabled = false;

        }

        /// <summary>
        /// Restores the filter controls and ticks the virtual-segment checkbox, so virtual segments
        /// are included after loading. The add buttons stay disabled until a grid reload sets their
        /// state.
        /// </summary>
        private void UnlockUI()
        {
            UI_ComboBox_Province.IsEnabled = true;
            UI_ComboBox_City.IsEnabled = true;
            UI_Button_RandomProvince.IsEnabled = true;
            UI_Button_RandomCity.IsEnabled = true;
            UI_RadioButton_All.IsEnabled = true;
            UI_RadioButton_Unicom.IsEnabled = true;
            UI_RadioButton_CT.IsEnabled = true;
            UI_RadioButton_Mobile.IsEnabled = true;
            UI_RadioButton_Virtual.IsEnabled = true;
            UI_CheckBox_IncludeVirtual.IsEnabled = true;
            // Setting IsChecked in code does not raise the Click handler. The virtual radio button
            // stays enabled, which matches the ticked box.
            UI_CheckBox_IncludeVirtual.IsChecked = true;
        }


        /// <summary>
        /// The add button has three states, chosen by UI_DataGrid_SelectionChanged from the row's
        /// mark. It is enabled for a fresh row. It shows a warning for a row used in an earlier
        /// push, which can still be added. It is disabled for a row already in the task list.
        /// </summary>
        private void AddButton_Enable()
        {
            UI_Button_Add.IsEnabled = true;
            UI_Image_AddButton.Source = new BitmapImage(new Uri(@"/AutoCallAssistant;component/Image/Add_Normal_Enable_128x128.png", UriKind.Relative));
            UI_Button_Add.ToolTip = "添加选定号段 --> 任务列表";
        }

        private void AddButton_Disable()
        {
            UI_Button_Add.IsEnabled = false;
            UI_Image_AddButton.Source = new BitmapImage(new Uri(@"/AutoCallAssistant;component/Image/Add_Normal_Disable_128x128.png", UriKind.Relative));
        }

        private void AddButton_Warning()
        {
            UI_Button_Add.IsEnabled = true;
            UI_Image_AddButton.Source = new BitmapImage(new Uri(@"/AutoCallAssistant;component/Image/Add_Normal_Warning_128x128.png", UriKind.Relative));
            UI_Button_Add.ToolTip = "添加选定号段 --> 任务列表（注意: 该号段曾经使用过）";
        }

        private void RandomAddButton_Enable()
        {
            UI_Button_RandomAdd.IsEnabled = true;
            UI_Image_RandomAddButton.Source = new BitmapImage(new Uri(@"/AutoCallAssistant;component/Image/Add_Random_Enable_128x128.png", UriKind.Relative));
            UI_Button_RandomAdd.ToolTip = "随机选择/添加一个号段 --> 任务列表";
        }

        private void RandomAddButton_Disable()
        {
            UI_Button_RandomAdd.IsEnabled = false;
            UI_Image_RandomAddButton.Source = new BitmapImage(new Uri(@"/AutoCallAssistant;component/Image/Add_Random_Disable_128x128.png", UriKind.Relative));
        }

        /// <summary>
        /// The dark text and the enabled image show that a card was found; DisableRemoveUsbButton
        /// greys both out.
        /// </summary>
        private void EnableRemoveUsbButton()
        {
            UI_Button_RemoveUSB.IsEnabled = true;
            UI_Button_RemoveUSB_Image.Source = new BitmapImage(new Uri(@"/AutoCallAssistant;component/Image/EjectUSB_Enable_128x128.png", UriKind.Relative));
            UI_TextBlock_RemoveUSB.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(50, 50, 50));
        }

        private void DisableRemoveUsbButton()
        {
            UI_Button_RemoveUSB.IsEnabled = false;
            UI_Button_RemoveUSB_Image.Source = new BitmapImage(new Uri(@"/AutoCallAssistant;component/Image/EjectUSB_Disable_128x128.png", UriKind.Relative));
            UI_TextBlock_RemoveUSB.Foreground = Brushes.Gainsboro;
        }


        /// <summary>
        /// Runs during construction, before the window is shown. The order matters: history is
        /// loaded before rows can be marked, and the connection is created before the province
        /// worker opens it.
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e)
        {
            this.FontFamily = appMainWindow.FontFamily;
            this.UI_Button_RandomProvince.ToolTip = "在省份列表中，随机选择一个 \"省份\"。";
            this.UI_Button_RandomCity.ToolTip = "在城市列表中，随机选择一个 \"城市\"。";
            this.UI_CheckBox_IncludeVirtual.ToolTip = "勾选后，将允许号段列表中出现 \"虚拟\" 的号段。\n\n备注:\n170开头的号段属于虚拟运营商号段。\n虚拟运营商是指，某些机构，公司，或民营企业，租用三大运营商的基础网络来向消费者提供服务。";

            stopDetectingUSB = false;
            // Checking "全部" here fires its Checked handler, which reloads only when a city is
            // selected. No city is selected yet, so this just sets the default carrier filter.
            UI_RadioButton_All.IsChecked = true;
            this.LoadTaskHistoryList();
            this.DisableRemoveUsbButton();

            // The database is Resource\NumberSegment.db under the application's startup folder,
            // opened as SQLite version 3.
            DBConnection = new SQLiteConnection("Data Source=" + appMainWindow.appStartupPath + @"\Resource\NumberSegment.db;Version=3;");
            // Starts the province load on a worker and returns at once, so provinceList is still
            // being filled when the next line binds it.
            ConnectDB_And_GenerateProvinceList();
            // The combo box is bound to the same list object that the worker fills. A plain List
            // raises no change notifications.
            UI_ComboBox_Province.ItemsSource = provinceList;
            StartDetectingUSB();
        }


        /// <summary>
        /// Closes the connection if it is open and stops card polling. It then saves the main
        /// window's configuration, returns focus to it and clears the main window's reference to
        /// this window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (DBConnection.State == System.Data.ConnectionState.Open)
            {
                DBConnection.Close();
            }

            stopDetectingUSB = true;
            appMainWindow.SaveConfiguration();
            appMainWindow.Focus();
            appMainWindow.taskGeneratorWindow = null;
        }


        /// <summary>
        /// Reads the history file into taskHistoryList and skips blank lines. If the file is
        /// missing, it creates the Data folder and an empty file so that later appends have a
        /// target.
        /// </summary>
        private void LoadTaskHistoryList()
        {
            taskHistoryList.Clear();
            if (File.Exists(appMainWindow.appStartupPath + @"\Data\TaskLog.txt"))
            {
                using (StreamReader sr = new StreamReader(appMainWindow.appStartupPath + @"\Data\TaskLog.txt", Encoding.GetEncoding("utf-8")))
                {
                    String lineText;
                    while ((lineText = sr.ReadLine()) != null)
                    {
                        if (!(lineText == String.Empty))
                        {
                            taskHistoryList.Add(lineText);
                        }
                    }
                }
            }
            else
            {
                Directory.CreateDirectory(appMainWindow.appStartupPath + @"\Data\");
                // Opening in append mode and writing an empty string simply creates the file.
                using (StreamWriter sw = new StreamWriter(appMainWindow.appStartupPath + @"\Data\TaskLog.txt", true, Encoding.GetEncoding("utf-8"), 512))
                {
                    sw.Write(String.Empty);
                }
            }
        }


        /// <summary>
        /// Fills provinceList on a worker and reports status text to the info label as it goes.
        /// When the worker finishes, it unlocks the UI.
        /// </summary>
        private void ConnectDB_And_GenerateProvinceList()
        {
            this.LockUI();
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;

            bgw.DoWork += (sender2, e2) =>
            {
                try
                {
                    // The two fixed entries are added first, so province names from the database
                    // start at index 2. The random picker and the city query rely on this.
                    provinceList.Add("全部");
                    provinceList.Add("--separator--");
                    bgw.ReportProgress(0, "正在连接号段数据库...请稍候");
                    // The sleeps only pace the status messages so that they can be read.
                    System.Threading.Thread.Sleep(500);
                    this.DBConnection.Open();
                    bgw.ReportProgress(0, "准备加载数据...请稍候");
                    System.Threading.Thread.Sleep(500);
                    // The list is sorted by the province_py column, not by the displayed name.
                    string sql = @"select distinct province from NumberSegment order by province_py";
                    SQLiteCommand command = new SQLiteCommand(sql, DBConnection);
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        provinceList.Add(reader["province"].ToString());
                        bgw.ReportProgress(0, "正在加载省份: " + reader["province"].ToString());
                        System.Threading.Thread.Sleep(10);
                    }
                }
                catch
                {

                }
            };

            bgw.ProgressChanged += (sender, e) =>
            {
                UI_Label_Info.Content = e.UserState;
            };

            // Runs whether or not the load succeeded, so the UI is always unlocked and shows
            // "准备就绪".
            bgw.RunWorkerCompleted += (sender2, e2) =>
            {
                this.UnlockUI();
                UI_Label_Info.Content = "准备就绪";
            };

            bgw.RunWorkerAsync();
        }


        /// <summary>
        /// Rebuilds cityList for the chosen province on a worker and rebinds the city combo box
        /// when done. Index 0 ("全部") lists every city; any other index filters by the province name
        /// at that index.
        /// </summary>
        private void UI_ComboBox_Province_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int provinceSelectedIndex = UI_ComboBox_Province.SelectedIndex;
            if (provinceSelectedIndex >= 0)
            {
                BackgroundWorker bgw = new BackgroundWorker();

                bgw.DoWork += (sender2, e2) =>
                {
                    // cityList is refilled in place with the same two fixed leading entries as
                    // provinceList.
                    cityList.Clear();
                    cityList.Add("全部");
                    cityList.Add("--separator--");

                    string sql = String.Empty;
                    if (provinceSelectedIndex == 0)
                    {
                        sql = @"select distinct city from NumberSegment order by city_py";
                    }
                    else
                    {
                        sql = @"select distinct city from NumberSegment where province = @province order by city_py";
                    }
                    SQLiteCommand command = new SQLiteCommand(sql, DBConnection);
                    // The parameter is always added, but the all-cities query has no @province
                    // placeholder, so there it is not used.
                    command.Parameters.AddWithValue("@province", provinceList[provinceSelectedIndex]);
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        cityList.Add((String)reader["city"]);
                    }
                };

                bgw.RunWorkerCompleted += (sender2, e2) =>
                {
                    // Setting ItemsSource to null first forces the combo box to read the refilled
                    // list again. This also clears the city selection, so the grid is not reloaded
                    // until a city is picked.
                    UI_ComboBox_City.ItemsSource = null;
                    UI_ComboBox_City.ItemsSource = cityList;
                };

                bgw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Reloads the grid for the current province, city, carrier and virtual setting. The radio
        /// buttons and the checkbox also call it with null arguments, so it reads everything from
        /// the controls and nothing from the event arguments.
        /// </summary>
        private void UI_ComboBox_City_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int citySelectedIndex = UI_ComboBox_City.SelectedIndex;
            // This value and the other control values are read on the UI thread before the worker
            // starts, because the worker cannot touch controls.
            bool virualIsIncluded = (bool)UI_CheckBox_IncludeVirtual.IsChecked;
            // Nothing is loaded while no city is selected, for example at startup or just after a
            // province change rebinds the city list.
            if (citySelectedIndex >= 0)
            {
                // The province index is used without a range check. This relies on a province
                // being selected whenever a city is.
                String provinceStr = provinceList[UI_ComboBox_Province.SelectedIndex];
                String cityStr = cityList[UI_ComboBox_City.SelectedIndex];
                String ispStr = String.Empty;

                if ((bool)UI_RadioButton_All.IsChecked)
                {
                    ispStr = "全部";
                }
                else if ((bool)UI_RadioButton_Unicom.IsChecked)
                {
                    ispStr = "联通";
                }
                else if ((bool)UI_RadioButton_CT.IsChecked)
                {
                    ispStr = "电信";
                }
                else if ((bool)UI_RadioButton_Mobile.IsChecked)
                {
                    ispStr = "移动";
                }
                else if ((bool)UI_RadioButton_Virtual.IsChecked)
                {
                    ispStr = "虚拟";
                }


                int loadVersion = ++dataLoadVersion;
                List<NumberSegmentItem> newDataList = new List<NumberSegmentItem>();
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;

                bgw.DoWork += (sender2, e2) =>
                {
                    bgw.ReportProgress(0, "正在加载数据...请稍候");

                    string sql = String.Empty;
                    // Picks one of nine queries. A specific city filters on the city alone,
                    // without the province. With carrier "全部", the checkbox decides whether rows
                    // whose isp is "虚拟" are excluded. A specific carrier filters by isp alone.
                    // Example: province "全部", city "全部" and carrier "移动" give "where isp = @isp".
                    if (cityStr == "全部")
                    {
                        if (provinceStr == "全部")
                        {
                            if (ispStr == "全部")
                            {
                                if (virualIsIncluded)
                                {
                                    sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment order by id";
                                }
                                else
                                {
                                    sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where isp != '虚拟' order by id";
                                }
                            }
                            else
                            {
                                sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where isp = @isp order by id";
                            }
                        }
                        else
                        {
                            if (ispStr == "全部")
                            {
                                if (virualIsIncluded)
                                {
                                    sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where province = @province order by id";
                                }
                                else
                                {
                                    sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where province = @province and isp != '虚拟' order by id";
                                }
                            }
                            else
                            {
                                sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where province = @province and isp = @isp order by id";
                            }
                        }
                    }
                    else
                    {
                        if (ispStr == "全部")
                        {
                            if (virualIsIncluded)
                            {
                                sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where city = @city order by id";
                            }
                            else
                            {
                                sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where city = @city and isp != '虚拟' order by id";
                            }
                        }
                        else
                        {
                            sql = @"select id, numberPrefix, province, province_py, city, city_py, isp from NumberSegment where city = @city and isp = @isp order by id";
                        }
                    }

                    SQLiteCommand command = new SQLiteCommand(sql, DBConnection);
                    // All three parameters are bound every time; the chosen query text decides
                    // which of them are used.
                    command.Parameters.AddWithValue("@province", provinceStr);
                    command.Parameters.AddWithValue("@city", cityList[citySelectedIndex]);
                    command.Parameters.AddWithValue("@isp", ispStr);
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // The prefix is compared as text, the same form in which it is stored in
                        // the history file.
                        String mark = MarkData(reader["numberPrefix"].ToString());

                        // The unboxing casts need id and numberPrefix to be read as Int32 values
                        // and the text columns to be read as strings.
                        newDataList.Add(new NumberSegmentItem
                        {
                            id = (int)reader["id"],
                            numberPrefix = (int)reader["numberPrefix"],
                            province = (String)reader["province"],
                            province_py = (String)reader["province_py"],
                            city = (String)reader["city"],
                            city_py = (String)reader["city_py"],
                            isp = (String)reader["isp"],
                            mark = mark
                        });
                    }
                };

                bgw.ProgressChanged += (sender2, e2) =>
                {
                    UI_Label_Info.Content = e2.UserState;
                };

                bgw.RunWorkerCompleted += (sender2, e2) =>
                {
                    // A newer reload has started, so its results are shown instead of these.
                    if (loadVersion != dataLoadVersion)
                    {
                        return;
                    }
                    dataList = newDataList;
                    // Setting ItemsSource to null first makes the grid read dataList again after
                    // it was replaced.
                    UI_DataGrid.ItemsSource = null;
                    UI_DataGrid.ItemsSource = dataList;
                    // Add stays off until a row is selected. Random add is enabled whenever any
                    // rows exist, even if all of them are marked.
                    this.AddButton_Disable();
                    if (dataList.Count > 0)
                    {
                        this.RandomAddButton_Enable();
                    }
                    else
                    {
                        this.RandomAddButton_Disable();
                    }
                    UI_Label_Info.Content = "数据加载成功！";
                };

                bgw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Returns "已选择" if the prefix is in the task list, otherwise "使用过" if it is in the
        /// history, otherwise an empty string. The task-list check runs second, so it wins: a
        /// prefix pushed before and chosen again shows as "已选择".
        /// </summary>
        private String MarkData(String numberPrefixStr)
        {
            String mark = String.Empty;
            foreach (String item in taskHistoryList)
            {
                if (numberPrefixStr == item)
                {
                    mark = "使用过";
                    break;
                }
            }

            foreach (var item in taskList)
            {
                if (numberPrefixStr == item.item.numberPrefix.ToString())
                {
                    mark = "已选择";
                    break;
                }
            }
            return mark;
        }

        /// <summary>
        /// Maps the selected row's mark to an add-button state. After add and delete it is also
        /// called with nulls, to refresh the button for the current row. With no row selected, it
        /// leaves the button unchanged.
        /// </summary>
        private void UI_DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (UI_DataGrid.SelectedItem != null)
            {
                NumberSegmentItem item = UI_DataGrid.SelectedItem as NumberSegmentItem;
                if (item.mark == String.Empty)
                {
                    this.AddButton_Enable();
                    return;
                }
                if (item.mark == "使用过")
                {
                    this.AddButton_Warning();
                    return;
                }
                if (item.mark == "已选择")
                {
                    this.AddButton_Disable();
                    return;
                }
            }
        }


        /// <summary>
        /// Each carrier button reloads the grid through the city handler, which reads which button
        /// is checked by itself.
        /// </summary>
        private void UI_RadioButton_All_Checked(object sender, RoutedEventArgs e)
        {
            this.UI_ComboBox_City_SelectionChanged(null, null);

        }

        private void UI_RadioButton_Unicom_Checked(object sender, RoutedEventArgs e)
        {
            this.UI_ComboBox_City_SelectionChanged(null, null);
        }

        private void UI_RadioButton_CT_Checked(object sender, RoutedEventArgs e)
        {
            this.UI_ComboBox_City_SelectionChanged(null, null);
        }

        private void UI_RadioButton_Mobile_Checked(object sender, RoutedEventArgs e)
        {
            this.UI_ComboBox_City_SelectionChanged(null, null);
        }

        private void UI_RadioButton_Virtual_Checked(object sender, RoutedEventArgs e)
        {
            this.UI_ComboBox_City_SelectionChanged(null, null);
        }

        /// <summary>
        /// Picks a random real province from index 2 onward and draws again while the pick equals
        /// the current one, but only when at least two real provinces exist. Example: with 3
        /// entries (the two fixed ones plus one province), the only choice is index 2, so the
        /// redraw loop is skipped. Setting SelectedIndex fires the province handler.
        /// </summary>
        private void UI_Button_RandomProvince_Click(object sender, RoutedEventArgs e)
        {
            if (provinceList.Count > 2)
            {
                // A new Random is created on each click and seeded from the clock.
                Random rnd = new Random();
                int newIndex = rnd.Next(2, provinceList.Count);
                if (UI_ComboBox_Province.SelectedIndex == newIndex)
                {
                    if (provinceList.Count > 3)
                    {
                        while (UI_ComboBox_Province.SelectedIndex == newIndex)
                        {
                            newIndex = rnd.Next(2, provinceList.Count);
                        }
                    }
                }
                UI_ComboBox_Province.SelectedIndex = newIndex;
            }
        }

        /// <summary>
        /// Works the same way as the province picker, for cities. Changing the city triggers the
        /// grid reload.
        /// </summary>
        private void UI_Button_RandomCity_Click(object sender, RoutedEventArgs e)
        {
            if (cityList.Count > 2)
            {
                Random rnd = new Random();
                int newIndex = rnd.Next(2, cityList.Count);
                if (UI_ComboBox_City.SelectedIndex == newIndex)
                {
                    if (cityList.Count > 3)
                    {
                        while (UI_ComboBox_City.SelectedIndex == newIndex)
                        {
                            newIndex = rnd.Next(2, cityList.Count);
                        }
                    }
                }
                UI_ComboBox_City.SelectedIndex = newIndex;
            }
        }


        /// <summary>
        /// Adds the selected row to taskList with its grid index, rebinds the list box and marks
        /// the row "已选择". It then refreshes the add button, which turns disabled for this row.
        /// </summary>
        private void UI_Button_Add_Click(object sender, RoutedEventArgs e)
        {
            if (UI_DataGrid.SelectedItem != null)
            {
                NumberSegmentItem item = (NumberSegmentItem)UI_DataGrid.SelectedItem;
                taskList.Add(new TaskItem { index = UI_DataGrid.SelectedIndex, item = item });
                // Setting ItemsSource to null first makes the list box read taskList again.
                UI_ListBox_TaskList.ItemsSource = null;
                UI_ListBox_TaskList.ItemsSource = taskList;
                // The mark is set before the refresh below, so the refresh sees "已选择".
                item.mark = "已选择";

                this.UI_DataGrid_SelectionChanged(null, null);
                UI_Button_ClearList.IsEnabled = true;
                this.UpdateTaskSummaryInfo();
            }
        }

        /// <summary>
        /// Chooses uniformly among rows whose mark is empty, so this button never picks a row that
        /// was used before or is already chosen. The chosen row is then selected and scrolled into
        /// view.
        /// </summary>
        private void UI_Button_RandomAdd_Click(object sender, RoutedEventArgs e)
        {
            List<NumberSegmentItem> notSelectedList = dataList.FindAll(x => x.mark == String.Empty);
            if (notSelectedList.Count > 0)
            {
                Random rand = new Random();
                int index = rand.Next(0, notSelectedList.Count);
                NumberSegmentItem item = notSelectedList[index];
                // The position in dataList is stored as the row index. Delete and clear later use
                // it to look the row up in the grid's Items.
                int itemIndex = dataList.IndexOf(item);

                taskList.Add(new TaskItem { index = itemIndex, item = item });
                UI_ListBox_TaskList.ItemsSource = null;
                UI_ListBox_TaskList.ItemsSource = taskList;
                item.mark = "已选择";

                // Selecting the row fires the grid handler, which disables the add button because
                // the mark is now "已选择".
                UI_DataGrid.SelectedIndex = itemIndex;
                UI_DataGrid.ScrollIntoView(item);
                UI_Button_ClearList.IsEnabled = true;
                this.UpdateTaskSummaryInfo();
            }
        }

        /// <summary>
        /// Enables delete only while a task is selected in the list box.
        /// </summary>
        private void UI_ListBox_TaskList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (UI_ListBox_TaskList.SelectedItem != null)
            {
                UI_Button_DeleteItem.IsEnabled = true;
            }
            else
            {
                UI_Button_DeleteItem.IsEnabled = false;
            }
        }

        /// <summary>
        /// Removes the selected task, then marks its grid row again, but only if that row still
        /// holds the same prefix. The range check and the prefix comparison matter because the grid
        /// may have been reloaded with another filter since the task was added.
        /// </summary>
        private void UI_Button_DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            // Assumes a task is selected; the delete button is enabled only while the list box has
            // a selection.
            TaskItem taskItem = (TaskItem)UI_ListBox_TaskList.SelectedItem;
            taskList.Remove(taskItem);
            UI_ListBox_TaskList.ItemsSource = null;
            UI_ListBox_TaskList.ItemsSource = taskList;
            if (taskItem.index < UI_DataGrid.Items.Count)
            {
                NumberSegmentItem item = (NumberSegmentItem)UI_DataGrid.Items[taskItem.index];
                if (item.numberPrefix == taskItem.item.numberPrefix)
                {
                    // The task is removed before this call, so the row goes back to "使用过" or an
                    // empty mark.
                    item.mark = MarkData(item.numberPrefix.ToString());
                }
            }
            this.UI_DataGrid_SelectionChanged(null, null);
            this.UpdateTaskSummaryInfo();
        }

        /// <summary>
        /// Copies the tasks, clears the list, then marks each task's grid row again with the same
        /// index-and-prefix check as delete. The list is cleared first so MarkData no longer finds
        /// these prefixes.
        /// </summary>
        private void UI_Button_ClearList_Click(object sender, RoutedEventArgs e)
        {
            TaskItem[] itemArray = new TaskItem[taskList.Count];
            taskList.CopyTo(itemArray);
            taskList.Clear();
            UI_ListBox_TaskList.ItemsSource = null;
            UI_ListBox_TaskList.ItemsSource = taskList;
            foreach (var taskItem in itemArray)
            {
                if (taskItem.index < UI_DataGrid.Items.Count)
                {
                    NumberSegmentItem item = (NumberSegmentItem)UI_DataGrid.Items[taskItem.index];
                    if (item.numberPrefix == taskItem.item.numberPrefix)
                    {
                        item.mark = MarkData(item.numberPrefix.ToString());
                    }
                }
            }
            UI_Button_ClearList.IsEnabled = false;
            this.UpdateTaskSummaryInfo();
        }


        private void UpdateTaskSummaryInfo()
        {
            UI_GroupBox_TaskSummary.Header = "拨打任务列表: " + taskList.Count;
        }


        /// <summary>
        /// When tasks exist, it finds the card on a worker, writes one file per task and records
        /// new prefixes in the history. Otherwise it shows a warning. Results appear in the info
        /// label and in a message box once the worker completes.
        /// </summary>
        private void UI_Button_Push_Click(object sender, RoutedEventArgs e)
        {
            if (taskList.Count > 0)
            {
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;

                bgw.DoWork += (sender2, e2) =>
                {
                    // The stored card path is reused if its task folder exists. Otherwise the path
                    // is reset to empty and the drives are searched the same way as the poller. An
                    // empty path after the search tells the completion handler that no card was
                    // found.
                    if (!Directory.Exists(appMainWindow.usbDrivePath + @"AutoCall\任务\"))
                    {
                        appMainWindow.usbDrivePath = String.Empty;
                        DriveInfo[] driveInfos = DriveInfo.GetDrives();
                        foreach (DriveInfo driveInfo in driveInfos)
                        {
                            bgw.ReportProgress(0, String.Format("正在搜索可用的移动存储 {0}", driveInfo.Name));
                            System.Threading.Thread.Sleep(50);
                            if (driveInfo.DriveType == DriveType.Removable && Directory.Exists(driveInfo.Name + "AutoCall\\"))
                            {
                                appMainWindow.usbDrivePath = driveInfo.Name;
                                bgw.ReportProgress(0, String.Format("找到有效内存卡: {0}", driveInfo.Name));
                                System.Threading.Thread.Sleep(100);
                                break;
                            }
                        }
                    }
                    else
                    {
                        bgw.ReportProgress(0, String.Format("找到有效内存卡: {0}", appMainWindow.usbDrivePath));
                        System.Threading.Thread.Sleep(200);
                    }

                    if (appMainWindow.usbDrivePath != String.Empty)
                    {
                        // The task folder is created when the card has the AutoCall folder but not
                        // this subfolder.
                        if (!Directory.Exists(appMainWindow.usbDrivePath + @"AutoCall\任务\"))
                        {
                            Directory.CreateDirectory(appMainWindow.usbDrivePath + @"AutoCall\任务\");
                        }

                        int index = 1;
                        foreach (var item in taskList)
                        {
                            bgw.ReportProgress(0, "正在创建/保存拨打任务 ( " + index + "/" + taskList.Count + " ) : " + item.title);
                            System.Threading.Thread.Sleep(100);
                            List<long> taskNumberList = new List<long>();
                            // Each task covers every number under its prefix: the prefix times
                            // 10,000, plus 0 to 9999. Example: prefix 1300001 gives 13000010000
                            // through 13000019999. The long literal keeps the product from
                            // overflowing int.
                            for (int i = 0; i <= 9999; ++i)
                            {
                                taskNumberList.Add(item.item.numberPrefix * 10000L + i);
                            }
                            Random rnd = new Random();
                            // Ordering by a random key for each element shuffles the 10,000
                            // numbers. Each task gets its own Random.
                            long[] resultArray = taskNumberList.OrderBy(x => rnd.Next()).ToArray();


                            // The file is named by the task's title, overwritten if it exists, and
                            // written in GB2312 encoding.
                            using (StreamWriter sw = new StreamWriter(appMainWindow.usbDrivePath + @"AutoCall\任务\" + item.title, false, Encoding.GetEncoding("GB2312"), 512))
                            {
                                int i = 1;
                                foreach (var result in resultArray)
                                {
                                    // The last number is written without a line break, so the file
                                    // holds exactly 10,000 lines with no trailing newline.
                                    if (i == resultArray.Count())
                                    {
                                        sw.Write(result);
                                    }
                                    else
                                    {
                                        sw.WriteLine(result);
                                    }
                                    i++;
                                }
                            }

                            // newList holds at most this task's prefix. The history is appended
                            // after each task, so entries from earlier tasks are already on disk
                            // if a later one fails.
                            List<String> newList = new List<String>();

                            bool isExisted = false;

                            foreach (var historyItem in taskHistoryList)
                            {
                                if (historyItem == item.item.numberPrefix.ToString())
                                {
                                    isExisted = true;
                                    break;
                                }
                            }

                            if (!isExisted)
                            {
                                // This updates the shared history from the worker thread, so later
                                // MarkData calls treat this prefix as used. Rows already shown in
                                // the grid keep their current marks.
                                taskHistoryList.Add(item.item.numberPrefix.ToString());
                                newList.Add(item.item.numberPrefix.ToString());
                            }

                            if (newList.Count > 0)
                            {
                                using (StreamWriter sw = new StreamWriter(appMainWindow.appStartupPath + @"\Data\TaskLog.txt", true, Encoding.GetEncoding("utf-8"), 512))
                                {
                                    foreach (var s in newList)
                                    {
                                        sw.WriteLine(s);
                                    }
                                }
                            }
                            index++;
                        }
                    }
                };

                bgw.ProgressChanged += (sender2, e2) =>
                {
                    UI_Label_Info.Content = e2.UserState;
                };

                // Success is judged by whether the worker finished without error and a card path is set.
                bgw.RunWorkerCompleted += (sender2, e2) =>
                {
                    if (e2.Error != null)
                    {
                        MessageBox.Show("操作失败！\n\n" + e2.Error.Message, "操作失败", MessageBoxButton.OK, MessageBoxImage.Warning);
                        UI_Label_Info.Content = "推送操作失败: " + e2.Error.Message;
                        return;
                    }
                    if (appMainWindow.usbDrivePath != String.Empty)
                    {
                        UI_Label_Info.Content = "推送成功！";

                        // Each message box here is wrapped the same way: MessageBoxManager gets
                        // its OK text and is registered before Show. It is unregistered when the
                        // box returns OK, the only result an OK-only box gives.
                        MessageBoxManager.OK = "OK";
                        MessageBoxManager.Register();

                        MessageBoxResult result = MessageBox.Show("推送成功！\n\n 一共 " + taskList.Count + " 个拨打任务。", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                        if (result == MessageBoxResult.OK)
                        {
                            MessageBoxManager.Unregister();
                        }
                        return;
                    }
                    else
                    {
                        MessageBoxManager.OK = "OK";
                        MessageBoxManager.Register();

                        MessageBoxResult result = MessageBox.Show("操作失败！\n\n可能原因如下:\n\n1. 没有找到内存卡，或内存卡无效。\n2. 内存卡上没有找到 \"AutoCall\" 文件夹。", "操作失败", MessageBoxButton.OK, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.OK)
                        {
                            MessageBoxManager.Unregister();
                        }

                        UI_Label_Info.Content = "推送操作失败: 无效内存卡！";
                        return;
                    }
                };
                bgw.RunWorkerAsync();
                return;
            }

            MessageBoxManager.OK = "OK";
            MessageBoxManager.Register();

            MessageBoxResult result2 = MessageBox.Show("请添加拨打任务!", "操作失败", MessageBoxButton.OK, MessageBoxImage.Warning);
            if (result2 == MessageBoxResult.OK)
            {
                MessageBoxManager.Unregister();
            }
            UI_Label_Info.Content = "请添加拨打任务!";
        }

        /// <summary>
        /// Opens the card's task folder in the shell. If that throws, it clears the stored path and
        /// searches the drives on a worker. It then opens the found card's task folder, or warns
        /// that no card was found.
        /// </summary>
        private void UI_Button_OpenSMSFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(appMainWindow.usbDrivePath + @"AutoCall\任务\");
            }
            catch
            {
                {
                    appMainWindow.usbDrivePath = String.Empty;

                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.WorkerReportsProgress = true;

                    bgw.DoWork += (sender2, e2) =>
                    {
                        DriveInfo[] driveInfos = DriveInfo.GetDrives();
                        foreach (DriveInfo driveInfo in driveInfos)
                        {
                            bgw.ReportProgress(0, String.Format("正在搜索可用的移动存储 {0}", driveInfo.Name));
                            System.Threading.Thread.Sleep(50);
                            if (driveInfo.DriveType == DriveType.Removable && Directory.Exists(driveInfo.Name + "AutoCall\\"))
                            {
                                appMainWindow.usbDrivePath = driveInfo.Name;
                                bgw.ReportProgress(0, String.Format("找到有效内存卡: {0}", driveInfo.Name));
                                System.Threading.Thread.Sleep(100);
                                break;
                            }
                        }
                    };

                    bgw.ProgressChanged += (sender2, e2) =>
                    {
                        UI_Label_Info.Content = e2.UserState;
                    };

                    bgw.RunWorkerCompleted += (sender2, e2) =>
                    {
                        if (appMainWindow.usbDrivePath != String.Empty)
                        {
                            try
                            {
                                Process.Start(appMainWindow.usbDrivePath + @"AutoCall\任务\");
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("打开 \"AutoCall\\任务\" 目录失败！\n\n" + ex.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            UI_Label_Info.Content = String.Format("找到有效内存卡: {0}", appMainWindow.usbDrivePath);
                            return;
                        }
                        MessageBox.Show("没有找到有效内存卡！", "没有找到有效内存卡", MessageBoxButton.OK, MessageBoxImage.Warning);
                        UI_Label_Info.Content = "没有找到有效内存卡！";
                        return;
                    };

                    bgw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Ejects the card whose root is stored on the main window, passing its first two
        /// characters ("E:" from "E:\"). On success it greys out the eject button and restarts
        /// polling for the next card. On failure it reports that the card is still in use.
        /// </summary>
        private void UI_Button_RemoveUSB_Click(object sender, RoutedEventArgs e)
        {
            // Substring(0, 2) needs the stored path to be at least two characters long. The path
            // may have been cleared since the poller stored it, so polling is started again then.
            if (appMainWindow.usbDrivePath.Length < 2)
            {
                this.DisableRemoveUsbButton();
                this.StartDetectingUSB();
                UI_Label_Info.Content = "没有找到有效内存卡！";
                return;
            }
            string driveOrProcess = appMainWindow.usbDrivePath.Substring(0, 2);
            Boolean result = RemoveDriveTools.RemoveDrive(driveOrProcess);

            if (result == true)
            {
                this.DisableRemoveUsbButton();
                this.StartDetectingUSB();
                UI_Label_Info.Content = "成功弹出内存卡！";
                return;
            }

            MessageBox.Show("弹出内存卡失败：内存卡还在使用中！", "弹出内存卡失败", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Keeps the virtual carrier option in line with the checkbox. Unticking moves a checked
        /// "虚拟" button to "全部" and disables it; ticking enables it again. The grid is then
        /// reloaded.
        /// </summary>
        private void UI_CheckBox_IncludeVirtual_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)UI_CheckBox_IncludeVirtual.IsChecked)
            {
                UI_RadioButton_Virtual.IsEnabled = true;
            }
            else
            {
                if ((bool)UI_RadioButton_Virtual.IsChecked)
                {
                    // Checking "全部" fires its own reload, so in this case the grid loads twice.
                    UI_RadioButton_All.IsChecked = true;
                }
                UI_RadioButton_Virtual.IsEnabled = false;
            }
            this.UI_ComboBox_City_SelectionChanged(null, null);
        }

    }
}
