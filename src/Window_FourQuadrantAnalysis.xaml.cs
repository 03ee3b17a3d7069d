/*
 * Builds a scatter chart that compares recordings on two chosen statistics, drawn from six
 * filtered lists: latest, history and imported data, each for 真相 and s0 recordings.
 * GenerateDataList runs on a BackgroundWorker. It can first deserialize the history XML files,
 * then on the UI thread keeps only recordings whose play count reaches the main window's threshold
 * and turns each into a DataPointItem with a six-point profile. On completion the content ComboBox
 * picks a source, which points currentDataList at one list, refreshes the count labels and calls
 * LoadChart. LoadChart copies the chosen statistics into x and y and replaces the chart's single
 * series.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Threading;
using System.ComponentModel;

namespace AutoCallAssistant
{
    /// <summary>
    /// Window_FourQuadrantAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class Window_FourQuadrantAnalysis : Window
    {
        //self variable
        MainWindow appMainWindow = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Stays false from Window_Initialized until the initial GenerateDataList completes. While
        /// it is false, LoadChart does nothing, so the axis and content handlers that fire during
        /// setup only update labels and never touch the chart.
        /// </summary>
        bool allowLoading;
        /// <summary>
        /// Set after the initial load when all six raw analysis lists are empty. LoadChart refuses
        /// to draw while it is true, and a reload then only switches the status text to its resting
        /// colors.
        /// </summary>
        bool hasNoData;
        /// <summary>
        /// Public flag read only by LoadChart's completion handler. When true, the finish message
        /// notes that the threshold was updated, and the flag is then reset, so the note appears on
        /// one finished chart only.
        /// </summary>
        public bool sampleRadixJustUpdated = false;

        //current dataList and chart source
        List<DataPointItem> currentDataList = new List<DataPointItem>();
        /// <summary>
        /// This is the collection handed to the scatter series as ItemsSource and is rebuilt from
        /// currentDataList on each LoadChart. currentDataList is not a copy: the content ComboBox
        /// handler points it at one of the six lists below.
        /// </summary>
        List<DataPointItem> currentSource = new List<DataPointItem>();

        // dataList
        List<DataPointItem> dataList_Latest_Audio = new List<DataPointItem>();
        /// <summary>
        /// Each of the six lists holds DataPointItems for one source and recording type.
        /// GenerateDataList clears and refills each list with only the recordings whose
        /// totalPlayedCount reaches the type's threshold. LoadChart later overwrites x, y and the
        /// display fields of these same objects in place.
        /// </summary>
        List<DataPointItem> dataList_History_Audio = new List<DataPointItem>();
        List<DataPointItem> dataList_Imported_Audio = new List<DataPointItem>();
        List<DataPointItem> dataList_Latest_S0 = new List<DataPointItem>();
        List<DataPointItem> dataList_History_S0 = new List<DataPointItem>();
        List<DataPointItem> dataList_Imported_S0 = new List<DataPointItem>();

        //window initializing method
        public Window_FourQuadrantAnalysis()
        {
            // Only builds the XAML tree. All setup, including the first data load, happens in
            // Window_Initialized, which the XAML wires to the Initialized event.
            InitializeComponent();
        }

        //switch background color for status bar info
        private void SetStatusBarInfo_White()
        {
            // White text with a black shadow is used while a worker is reporting progress, so the
            // message stays readable over the progress bar that sits behind the label in the
            // status bar grid.
            UI_Label_Info.Foreground = Brushes.White;
            UI_Label_InfoShadow.Color = Color.FromRgb(0, 0, 0);
        }
        private void SetStatusBarInfo_Black()
        {
            // Dark text with a light shadow is used once loading has ended and the progress bar
            // has been set back to 0.
            UI_Label_Info.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
            UI_Label_InfoShadow.Color = Color.FromRgb(241, 246, 250);
        }

        //select ( 历史数据, 本次分析数据 ) and ( 真相语音, s0语音 ), then switch the chart
        private void UI_ComboBox_SwitchContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indices 2 and 5 are the Separator elements inside the ComboBox, so they have no
            // case. Any index without a case leaves currentDataList on its previous list. The
            // foreground color marks the source kind: blue for latest, cyan for history and orchid
            // for imported data.
            switch (UI_ComboBox_SwitchContent.SelectedIndex)
            {
                case 0:
                    currentDataList = dataList_Latest_Audio;
                    UI_ComboBox_SwitchContent.Foreground = Brushes.RoyalBlue;
                    break;
                case 1:
                    currentDataList = dataList_Latest_S0;
                    UI_ComboBox_SwitchContent.Foreground = Brushes.RoyalBlue;
                    break;
                case 3:
                    currentDataList = dataList_History_Audio;
                    UI_ComboBox_SwitchContent.Foreground = Brushes.DarkCyan;
                    break;
                case 4:
                    currentDataList = dataList_History_S0;
                    UI_ComboBox_SwitchContent.Foreground = Brushes.DarkCyan;
                    break;
                case 6:
                    currentDataList = dataList_Imported_Audio;
                    UI_ComboBox_SwitchContent.Foreground = Brushes.DarkOrchid;
                    break;
                case 7:
                    currentDataList = dataList_Imported_S0;
                    UI_ComboBox_SwitchContent.Foreground = Brushes.DarkOrchid;
                    break;
            }
            // The labels are refreshed on every selection, but the chart is redrawn only once the
            // initial load has set allowLoading. During setup this handler therefore just updates
            // labels.
            UpdateAdvancedChartControl();
            if (allowLoading)
            {
                LoadChart();
            }
        }
        /// <summary>
        /// Fills the threshold and count labels for the current selection. The history pair always
        /// shows the recording type's history list: the kept count, then the raw count minus the
        /// kept count. For example, 120 raw items with 85 at or above the threshold show 85 and 35.
        /// The current pair shows the same two figures for the selected latest or imported list.
        /// </summary>
        private void UpdateAdvancedChartControl()
        {
            switch (UI_ComboBox_SwitchContent.SelectedIndex)
            {
                case 0:
                    //update UI label info
                    UI_Label_SampleRadixTitle.Content = "真相语音:";
                    UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                    UI_Label_AudioCount_History.Content = dataList_History_Audio.Count;
                    UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - dataList_History_Audio.Count;
                    UI_Label_AudioCount_Current.Content = dataList_Latest_Audio.Count;
                    UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Latest_Audio.Count - dataList_Latest_Audio.Count;
                    //set color
                    UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
                case 1:
                    //update UI label info
                    UI_Label_SampleRadixTitle.Content = "s0语音:";
                    UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                    UI_Label_AudioCount_History.Content = dataList_History_S0.Count;
                    UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - dataList_History_S0.Count;
                    UI_Label_AudioCount_Current.Content = dataList_Latest_S0.Count;
                    UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Latest_S0.Count - dataList_Latest_S0.Count;
                    //set color
                    UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
                case 3:
                    //update UI label info
                    UI_Label_SampleRadixTitle.Content = "真相语音:";
                    UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                    UI_Label_AudioCount_History.Content = dataList_History_Audio.Count;
                    UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - dataList_History_Audio.Count;
                    // For a history selection the current data is the history list itself, so the
                    // current labels show a gray dash instead of repeating the history figures.
                    UI_Label_AudioCount_Current.Content = "-";
                    UI_Label_FilteredCount_Current.Content = "-";
                    //set color
                    UI_Label_AudioCount_Current.Foreground = Brushes.DarkGray;
                    UI_Label_FilteredCount_Current.Foreground = Brushes.DarkGray;
                    break;
                case 4:
                    //update UI label info
                    UI_Label_SampleRadixTitle.Content = "s0语音:";
                    UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                    UI_Label_AudioCount_History.Content = dataList_History_S0.Count;
                    UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - dataList_History_S0.Count;
                    UI_Label_AudioCount_Current.Content = "-";
                    UI_Label_FilteredCount_Current.Content = "-";
                    //set color
                    UI_Label_AudioCount_Current.Foreground = Brushes.DarkGray;
                    UI_Label_FilteredCount_Current.Foreground = Brushes.DarkGray;
                    break;
                case 6:
                    //update UI label info
                    UI_Label_SampleRadixTitle.Content = "真相语音:";
                    UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                    UI_Label_AudioCount_History.Content = dataList_History_Audio.Count;
                    UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - dataList_History_Audio.Count;
                    UI_Label_AudioCount_Current.Content = dataList_Imported_Audio.Count;
                    UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Imported_Audio.Count - dataList_Imported_Audio.Count;
                    //set color
                    UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
                case 7:
                    //update UI label info
                    UI_Label_SampleRadixTitle.Content = "s0语音:";
                    UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                    UI_Label_AudioCount_History.Content = dataList_History_S0.Count;
                    UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - dataList_History_S0.Count;
                    UI_Label_AudioCount_Current.Content = dataList_Imported_S0.Count;
                    UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Imported_S0.Count - dataList_Imported_S0.Count;
                    //set color
                    UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                    UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    break;
            }
        }

        //show / hide ruler
        private void UI_CheckBox_ShowRuler_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so only an explicit true shows the ruler. Hidden keeps
            // the ruler grid's space in the layout, where it overlays the chart in the same row.
            if (UI_CheckBox_ShowRuler.IsChecked == true)
            {
                UI_Grid_Ruler.Visibility = Visibility.Visible;
            }
            else
            {
                UI_Grid_Ruler.Visibility = Visibility.Hidden;
            }
        }

        //change X Axis
        private void UI_ComboBox_ChangeAxis_X_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the bold italic mark from every X item before marking the new choice, so
            // exactly one X item is highlighted at a time.
            foreach (ComboBoxItem item in UI_ComboBox_ChangeAxis_X.Items)
            {
                item.FontWeight = FontWeights.Normal;
                item.FontStyle = FontStyles.Normal;
            }
            ComboBoxItem selectedAxisX = (ComboBoxItem)UI_ComboBox_ChangeAxis_X.Items[UI_ComboBox_ChangeAxis_X.SelectedIndex];
            UI_Label_Axis_X.Content = "（X轴）" + selectedAxisX.Content;
            selectedAxisX.FontWeight = FontWeights.Bold;
            selectedAxisX.FontStyle = FontStyles.Italic;
            // Re-enables every Y item, then disables the one at the same index as the X choice, so
            // one statistic cannot be picked for both axes. For example, choosing X index 0 greys
            // out Y index 0 and frees the Y item that was disabled before.
            foreach (ComboBoxItem item in UI_ComboBox_ChangeAxis_Y.Items)
            {
                item.IsEnabled = true;
            }
            ComboBoxItem selectedAxisY = (ComboBoxItem)UI_ComboBox_ChangeAxis_Y.Items[UI_ComboBox_ChangeAxis_X.SelectedIndex];
            selectedAxisY.IsEnabled = false;

            // LoadChart returns at once while allowLoading is false, so the calls made from
            // Window_Initialized only set labels, highlighting and the disabled items.
            LoadChart();
        }

        //change Y Axis
        private void UI_ComboBox_ChangeAxis_Y_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirrors the X handler: it highlights the chosen Y item, writes the ruler's Y label
            // and disables the X item with the same index, which keeps the two axes on different
            // statistics.
            foreach (ComboBoxItem item in UI_ComboBox_ChangeAxis_Y.Items)
            {
                item.FontWeight = FontWeights.Normal;
                item.FontStyle = FontStyles.Normal;
            }
            ComboBoxItem selectedAxisY = (ComboBoxItem)UI_ComboBox_ChangeAxis_Y.Items[UI_ComboBox_ChangeAxis_Y.SelectedIndex];
            UI_Label_Axis_Y.Content = "（Y轴）" + selectedAxisY.Content;
            selectedAxisY.FontWeight = FontWeights.Bold;
            selectedAxisY.FontStyle = FontStyles.Italic;
            foreach (ComboBoxItem item in UI_ComboBox_ChangeAxis_X.Items)
            {
                item.IsEnabled = true;
            }
            ComboBoxItem selectedAxisX = (ComboBoxItem)UI_ComboBox_ChangeAxis_X.Items[UI_ComboBox_ChangeAxis_Y.SelectedIndex];
            selectedAxisX.IsEnabled = false;

            LoadChart();
        }

        //show / hide audio name
        private void UI_CheckBox_Show_AudioName_Click(object sender, RoutedEventArgs e)
        {
            // The name display is applied through the data point template that LoadChart picks, so
            // toggling it rebuilds the whole series rather than changing existing points.
            LoadChart();
        }

        //open preference window at the sample radix setting
        private void UI_Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            // The preference window is stored on the main window and created only when none
            // exists. A later call reuses it, shows it, brings it to the front and switches its
            // tab control to index 3.
            if (appMainWindow.preferenceWindow == null)
            {
                appMainWindow.preferenceWindow = new Window_Preference();
                // Owner is set only when the window is created, to whichever analysis window
                // created it.
                appMainWindow.preferenceWindow.Owner = this;
            }
            appMainWindow.preferenceWindow.Show();
            appMainWindow.preferenceWindow.Activate();
            appMainWindow.preferenceWindow.UI_TabControl.SelectedIndex = 3;
        }
        private void UI_Button_OpenAudioAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            // The three chart buttons delegate to the main window's sidebar handlers and pass this
            // window's sender and event arguments through unchanged.
            appMainWindow.UI_SideBarButton_OpenAudioAnalysisWindow_Click(sender, e);
        }
        private void UI_Button_OpenAudioCompareWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenAudioCompareWindow_Click(sender, e);
        }
        private void UI_Button_OpenTimeAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenTimeAnalysisWindow_Click(sender, e);
        }
        private void Window_Initialized(object sender, EventArgs e)
        {
            // Order matters in this method. Both flags make LoadChart idle before the axis
            // defaults are applied, because those handlers call LoadChart. GenerateDataList runs
            // last, so the first chart is drawn only by its completion handler.
            this.FontFamily = appMainWindow.FontFamily;
            allowLoading = false;
            hasNoData = true;
            UI_Grid_Ruler.Visibility = Visibility.Hidden;
            // The default axes are 三退成功率 on X and 完整收听比例 on Y. The two handler calls below apply
            // the ruler labels, highlighting and cross-disabling for these defaults; their sender
            // and event arguments are null and unused.
            UI_ComboBoxItem_X_0.IsSelected = true;
            UI_ComboBoxItem_Y_6.IsSelected = true;
            UI_ComboBox_ChangeAxis_X_SelectionChanged(null, null);
            UI_ComboBox_ChangeAxis_Y_SelectionChanged(null, null);
            UI_Button_OpenAudioAnalysisWindow.ToolTip = "打开/切换 \"真相语音 - 统计分析\" 窗口";
            UI_Button_OpenAudioCompareWindow.ToolTip = "打开/切换 \"真相语音 - 比较分析\" 窗口";
            UI_Button_OpenTimeAnalysisWindow.ToolTip = "打开/切换 \"拨打时段 - 统计分析\" 窗口";
            UI_Image_SampleRadixThreshold.ToolTip = "拨打基数门限" +
                                                "\n\n" + "（默认为0，建议设置为200以上）" +
                                                "\n" + "修改拨打基数门限，可以滤掉拨打次数低于拨打基数门限值的语音，同时影响鼠标悬停提示中 \"六向图\" 的数据展示。" +
                                                "\n\n" + "当累积拨打次数过低时，可能导致成功三退的三退成功率（或其他参数）过高（低）。这样会严重影响 \"六向图\" 的可参考性。" +
                                                "\n" + "为了避免这种情况，设置一个门限值，累计拨打次数超过门限值的语音才会被用来对比参考，低于门限值的语音会被忽略。" +
                                                "\n\n" + "理论上，拨打基数越高，统计的数据越具有参考性。" +
                                                "\n" + "经验上，一般拨打基数超过200时的统计数据，与拨打基数为100万时的数据相比，误差在15%以内（仅供参考）。";
            UI_Image_History.ToolTip = "历史累计数据 被当前拨打基数门限 过滤后的结果。" +
                                    "\n" + "（结果中的最佳参数，用来作为 \"六向图\" 各方向的峰值参考）" +
                                    "\n\n" + "蓝色数字（左）:" +
                                    "\n" + "    表示在历史累计数据中，累计拨打次数超过 \"拨打基数门限\" 的语音数量。" +
                                    "\n\n" + "红色数字（右）:" +
                                    "\n" + "    表示被 \"拨打基数门限\" 过滤掉的语音数量。" +
                                    "\n\n" + "历史累计数据总语音数量为二者的加和。";
            UI_Image_Current.ToolTip = "当前数据（根据左上角，下拉菜单的选择而定）被当前拨打基数门限 过滤后的结果。" +
                                    "\n\n" + "蓝色数字（左）:" +
                                    "\n" + "    表示在当前数据中，累计拨打次数超过 \"拨打基数门限\" 的语音数量。" +
                                    "\n\n" + "红色数字（右）:" +
                                    "\n" + "    表示被 \"拨打基数门限\" 过滤掉的语音数量。" +
                                    "\n\n" + "当前数据总语音数量为二者的加和。";
            UI_Button_Setting.ToolTip = "设置 拨打基数门限";
            // The Initial option also reads the saved history files before building the lists. The
            // window shows no chart until this worker completes.
            GenerateDataList("Initial");
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // Returns focus to the main window and clears fourQuadrantAnalysisWindow, the main
            // window's reference to this window.
            appMainWindow.Focus();
            appMainWindow.fourQuadrantAnalysisWindow = null;
        }

        //load graph content

        //load chart and update image source
        private void LoadChart()
        {
            // Both flags must allow drawing, or the call is ignored without any message. This is
            // what keeps calls made during setup, or while no data exists, away from the chart.
            if (allowLoading && !hasNoData)
            {
                //set statusBar foreground
                SetStatusBarInfo_White();

                //new scatter series
                ScatterSeries scatterSeries = new ScatterSeries();

                // A new BackgroundWorker is made on every call. It is created on the UI thread, so
                // its ProgressChanged and RunWorkerCompleted handlers run on that thread and may
                // update controls directly.
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;
                bgw.DoWork += new DoWorkEventHandler(
                    delegate (object sender, DoWorkEventArgs e)
                    {
                        //0%
                        bgw.ReportProgress(0, "正在加载中...");
                        double progressValue = 0;
                        // 90 percent of the bar is shared evenly over the items. For example, 45
                        // items advance it by 2 each and reach 90. With no items the division
                        // gives infinity, but the loop body never runs, so that value is never
                        // used.
                        double progressIncrement = 90 / (double)currentDataList.Count;

                        //create datasource
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (var item in currentDataList)
                            {
                                //toggle X Axis/Y Axis factor
                                switch (UI_ComboBox_ChangeAxis_X.SelectedIndex)
                                {
                                    case 0:
                                        item.x = item.succeededRatio;
                                        break;
                                    case 1:
                                        item.x = item.succeededAverageTime;
                                        break;
                                    case 2:
                                        item.x = item.averageListeningTime;
                                        break;
                                    case 3:
                                        item.x = item.keyConfirmRatio;
                                        break;
                                    case 4:
                                        item.x = item.oralConfirmRatio;
                                        break;
                                    case 5:
                                        item.x = item.unconfirmedRatio;
                                        break;
                                    case 6:
                                        item.x = item.finishListeningRatio;
                                        break;
                                    case 7:
                                        item.x = item.greaterThan3mRatio;
                                        break;
                                    case 8:
                                        item.x = item.between30s_1mRatio;
                                        break;
                                    case 9:
                                        item.x = item.lessThan30sRatio;
                                        break;
                                }
                                switch (UI_ComboBox_ChangeAxis_Y.SelectedIndex)
                                {
                                    case 0:
                                        item.y = item.succeededRatio;
                                        break;
                                    case 1:
                                        item.y = item.succeededAverageTime;
                                        break;
                                    case 2:
                                        item.y = item.averageListeningTime;
                                        break;
                                    case 3:
                                        item.y = item.keyConfirmRatio;
                                        break;
                                    case 4:
                                        item.y = item.oralConfirmRatio;
                                        break;
                                    case 5:
                                        item.y = item.unconfirmedRatio;
                                        break;
                                    case 6:
                                        item.y = item.finishListeningRatio;
                                        break;
                                    case 7:
                                        item.y = item.greaterThan3mRatio;
                                        break;
                                    case 8:
                                        item.y = item.between30s_1mRatio;
                                        break;
                                    case 9:
                                        item.y = item.lessThan30sRatio;
                                        break;
                                }

                                //override oringinal iteminfo
                                item.title = item.audioName;
                                item.displayLabel = (string)item.audioName;
                                item.item_1 = "三退成功率  ";
                                // succeededRatio is appended with a percent sign as it is, without
                                // any rounding or scaling at this point.
                                item.item_1_Value = (string)(item.succeededRatio + "%");
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = (string)(item.totalPlayedCount + " 次");
                                item.item_3 = "一共三退 ";
                                item.item_3_Value = (string)(item.succeededCount + " 人");
                                item.option1 = "（数值越大越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:" + "\n" + "    ( 三退人数 / 总收听次数 ) * 100%";
                                item.advice = "建议使用三退成功率较高的真相语音。";

                                //update progressbar
                                progressValue += progressIncrement;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            // This pause and the next one run inside the dispatcher call, so each
                            // blocks the UI thread for 50 ms.
                            System.Threading.Thread.Sleep(50);

                            //90%
                            bgw.ReportProgress(90, "正在创建图表...");
                            // currentSource becomes a fresh list holding the same item objects as
                            // currentDataList. The series therefore gets a new collection
                            // instance, while the points still carry the x and y set above.
                            currentSource = GenerateNewList();
                            System.Threading.Thread.Sleep(50);

                            //95%
                            bgw.ReportProgress(95, "正在创建图表...");
                            // Every point gets the same blue fill and no border. Only the template
                            // differs: it is chosen from the window's resources according to the
                            // audio name checkbox.
                            Style bubbleStyle = new Style(typeof(ScatterDataPoint));
                            bubbleStyle.Setters.Add(new Setter(ScatterDataPoint.BackgroundProperty, Brushes.CornflowerBlue));
                            bubbleStyle.Setters.Add(new Setter(ScatterDataPoint.BorderBrushProperty, null));
                            if (UI_CheckBox_Show_AudioName.IsChecked == true)
                            {
                                bubbleStyle.Setters.Add(new Setter(ScatterDataPoint.TemplateProperty, this.FindResource("Audio_Template_ScatterDataPoint_Label")));
                            }
                            else
                            {
                                bubbleStyle.Setters.Add(new Setter(ScatterDataPoint.TemplateProperty, this.FindResource("Audio_Template_ScatterDataPoint_NoLabel")));
                            }
                            scatterSeries.DataPointStyle = bubbleStyle;
                            scatterSeries.IsSelectionEnabled = true;
                            // The series reads each item's x and y properties by name through
                            // these bindings, so those DataPointItem properties must keep these
                            // names.
                            scatterSeries.IndependentValueBinding = new System.Windows.Data.Binding("x");
                            scatterSeries.DependentValueBinding = new System.Windows.Data.Binding("y");
                            scatterSeries.ItemsSource = currentSource;
                        }));
                        // This pause runs on the worker thread after the dispatcher call has
                        // returned, so it does not block the UI.
                        System.Threading.Thread.Sleep(50);

                        //100%
                        bgw.ReportProgress(100, "正在加载图表...");
                    }
                );
                bgw.ProgressChanged += new ProgressChangedEventHandler(
                    delegate (object sender, ProgressChangedEventArgs e)
                    {
                        UI_Label_Info.Content = e.UserState;
                        UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                    }
                );
                bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    delegate (object sender, RunWorkerCompletedEventArgs e)
                    {
                        // The completion handler already runs on the UI thread. Invoke at
                        // Background priority makes this delegate wait behind higher-priority
                        // dispatcher work; then it applies the template and swaps the old series
                        // for the new one, leaving one series on the chart.
                        UI_Chart.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                        {
                            UI_Chart.Template = (ControlTemplate)this.FindResource("ChartTemplate_Without_LegendTitle");
                            UI_Chart.Series.Clear();
                            UI_Chart.Series.Add(scatterSeries);
                            // Setting IsChecked from code does not raise Click, so the handler is
                            // called directly. This makes the ruler visible after every chart
                            // load, even if the user had hidden it.
                            UI_CheckBox_ShowRuler.IsChecked = true;
                            UI_CheckBox_ShowRuler_Click(null, null);
                        }));
                        SetStatusBarInfo_Black();
                        if (sampleRadixJustUpdated)
                        {
                            UI_Label_Info.Content = "图表加载完毕！（拨打基数门限已更新！）";
                            sampleRadixJustUpdated = false;
                        }
                        else
                        {
                            UI_Label_Info.Content = "图表加载完毕！";
                        }
                        // The bar is reset only after the finish message has been written, so the
                        // status bar ends with the message over an empty bar.
                        UI_ProgressBar_Loading.Value = 0;
                    }
                );
                bgw.RunWorkerAsync();
            }
        }
        private List<DataPointItem> GenerateNewListWithNoneZeroData()
        {
            List<DataPointItem> newList = new List<DataPointItem>();
            foreach (var item in currentDataList)
            {
                if ((double)item.value != 0)
                {
                    newList.Add(item);
                }
            }
            return newList;
        }
        /// <summary>
        /// Makes a shallow copy: a new List with the same DataPointItem references in the same
        /// order. For example, three items in currentDataList give a three-item list pointing at
        /// those same objects.
        /// </summary>
        private List<DataPointItem> GenerateNewList()
        {
            List<DataPointItem> newList = new List<DataPointItem>();
            foreach (var item in currentDataList)
            {
                newList.Add(item);
            }
            return newList;
        }

        //generate datalist
        public void GenerateDataList(string option)
        {
            //set statusBar foreground
            SetStatusBarInfo_White();

            // option is compared with "Initial" and "Reload". Initial also reads the history files
            // and picks the first source to show; Reload only rebuilds the lists with the current
            // thresholds and refreshes labels and chart. Any other string rebuilds the lists, and
            // the completion handler then only resets the bar.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += new DoWorkEventHandler(
                delegate (object sender, DoWorkEventArgs e)
                {
                    // Only the initial load reads the history files. A missing file leaves the
                    // main window's history list as it was, and a reload reuses whatever is
                    // already in memory.
                    if (option == "Initial")
                    {
                        //5%
                        //load history stats data for audio
                        if (File.Exists(appMainWindow.appStartupPath + "\\Data\\Analysis_Audio_History.xml"))
                        {
                            bgw.ReportProgress(5, "正在加载: 历史数据（真相语音）...");
                            // UTF-8 is the default encoding, but a byte order mark in the file
                            // takes precedence. DTD processing is prohibited and no resolver is
                            // set, so a document with a DOCTYPE fails to load. Any exception here
                            // ends DoWork, and BackgroundWorker passes it to RunWorkerCompleted in
                            // its event arguments.
                            using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + "\\Data\\Analysis_Audio_History.xml", System.Text.Encoding.GetEncoding("utf-8"), true))
                            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                            {
                                // Deserialization runs on the worker thread. The result is
                                // assigned to a field of the main window, which the dispatcher
                                // blocks below then read on the UI thread.
                                XmlSerializer deserializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                                appMainWindow.analysisList_History_Audio = (List<AudioAnalysisItem>)deserializer.Deserialize(xmlReader);
                            }
                        }

                        //10%
                        //load history stats data for s0
                        if (File.Exists(appMainWindow.appStartupPath + "\\Data\\Analysis_S0_History.xml"))
                        {
                            // Same as the audio file above, but for the s0 history. Each file is
                            // read only if it exists, so either list can keep its earlier contents
                            // while the other is replaced.
                            bgw.ReportProgress(10, "正在加载: 历史数据（s0语音）...");
                            using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + "\\Data\\Analysis_S0_History.xml", System.Text.Encoding.GetEncoding("utf-8"), true))
                            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                            {
                                XmlSerializer deserializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                                appMainWindow.analysisList_History_S0 = (List<AudioAnalysisItem>)deserializer.Deserialize(xmlReader);
                            }
                        }
                    }

                    //15%
                    System.Threading.Thread.Sleep(50);
                    bgw.ReportProgress(15, "正在生成: 本次分析数据（真相语音）...");
                    //generate AudioItem dataList from latest analysis list (audio/auradioID audio only)
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        dataList_Latest_Audio.Clear();
                        foreach (AudioAnalysisItem item in appMainWindow.analysisList_Latest_Audio)
                        {
                            DataPointItem calculatedItem = new DataPointItem();
                            // Only recordings played at least sampleRadix_Audio times are kept.
                            // For example, with a threshold of 200, items played 150, 200 and 350
                            // times give two DataPointItems. A threshold of 0 keeps every item
                            // whose count is not negative.
                            if (item.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                            {
                                //basic properties
                                calculatedItem.audioName = item.audioName;
                                calculatedItem.itemColor = null;
                                // sampleRadix and candidateAudioCount are stored as strings.
                                // candidateAudioCount is always counted over the history list,
                                // even for latest data, because the filtered history list is the
                                // comparison pool used by CalculatePolarMapPoints; it has the same
                                // value for every item in a pass.
                                calculatedItem.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                                calculatedItem.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(x => x.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                                //advanced properties
                                calculatedItem.polarMapPoints = CalculatePolarMapPoints("Audio", item);
                                calculatedItem.totalPlayedCount = item.totalPlayedCount;
                                // totalPlayedTime is divided by 60 and rounded to one decimal; for
                                // example, 3725 becomes 62.1. All the other counts are copied
                                // unchanged.
                                calculatedItem.totalPlayedTime = Math.Round(item.totalPlayedTime / 60, 1);
                                calculatedItem.succeededCount = item.succeededCount;
                                calculatedItem.unconfirmedCount = item.unconfirmedCount;
                                calculatedItem.droppedByAudienceCount = item.droppedByAudienceCount;
                                calculatedItem.droppedByAutoCallCount = item.droppedByAutoCallCount;
                                calculatedItem.finishListeningCount = item.finishListeningCount;
                                calculatedItem.greaterThan3mCount = item.greaterThan3mCount;
                                calculatedItem.between30s_1mCount = item.between30s_1mCount;
                                calculatedItem.lessThan30sCount = item.lessThan30sCount;
                                calculatedItem.succeededByKeyConfirmCount = item.succeededByKeyConfirmCount;
                                calculatedItem.succeededByOralConfirmCount = item.succeededByOralConfirmCount;
                                calculatedItem.autocallFalseDecision = item.autocallFalseDecision;
                                //add item
                                dataList_Latest_Audio.Add(calculatedItem);
                            }
                        }
                    }));

                    //30%
                    System.Threading.Thread.Sleep(50);
                    // History audio goes through the same filter. Its kept count is the number
                    // that UpdateAdvancedChartControl shows in the history labels, and its raw
                    // count minus that number is the filtered count.
                    bgw.ReportProgress(30, "正在生成: 历史分析数据（真相语音）...");
                    //generate AudioItem dataList from history stats data (audio/auradioID audio only)
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        dataList_History_Audio.Clear();
                        foreach (AudioAnalysisItem item in appMainWindow.analysisList_History_Audio)
                        {
                            DataPointItem calculatedItem = new DataPointItem();
                            if (item.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                            {
                                //basic properties
                                calculatedItem.audioName = item.audioName;
                                calculatedItem.itemColor = null;
                                calculatedItem.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                                calculatedItem.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(x => x.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                                //advanced properties
                                calculatedItem.polarMapPoints = CalculatePolarMapPoints("Audio", item);
                                calculatedItem.totalPlayedCount = item.totalPlayedCount;
                                calculatedItem.totalPlayedTime = Math.Round(item.totalPlayedTime / 60, 1);
                                calculatedItem.succeededCount = item.succeededCount;
                                calculatedItem.unconfirmedCount = item.unconfirmedCount;
                                calculatedItem.droppedByAudienceCount = item.droppedByAudienceCount;
                                calculatedItem.droppedByAutoCallCount = item.droppedByAutoCallCount;
                                calculatedItem.finishListeningCount = item.finishListeningCount;
                                calculatedItem.greaterThan3mCount = item.greaterThan3mCount;
                                calculatedItem.between30s_1mCount = item.between30s_1mCount;
                                calculatedItem.lessThan30sCount = item.lessThan30sCount;
                                calculatedItem.succeededByKeyConfirmCount = item.succeededByKeyConfirmCount;
                                calculatedItem.succeededByOralConfirmCount = item.succeededByOralConfirmCount;
                                calculatedItem.autocallFalseDecision = item.autocallFalseDecision;
                                //add item
                                dataList_History_Audio.Add(calculatedItem);
                            }
                        }
                    }));

                    //45%
                    System.Threading.Thread.Sleep(50);
                    // Imported audio uses the audio threshold and is profiled against the history
                    // pool, not against the imported list. An imported value above the history
                    // best is therefore drawn at full spoke length.
                    bgw.ReportProgress(45, "正在生成: 导入的分析数据（真相语音）...");
                    //generate AudioItem dataList from imported stats data (audio/auradioID audio only)
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        dataList_Imported_Audio.Clear();
                        foreach (AudioAnalysisItem item in appMainWindow.analysisList_Imported_Audio)
                        {
                            DataPointItem calculatedItem = new DataPointItem();
                            if (item.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                            {
                                //basic properties
                                calculatedItem.audioName = item.audioName;
                                calculatedItem.itemColor = null;
                                calculatedItem.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                                calculatedItem.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(x => x.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                                //advanced properties
                                calculatedItem.polarMapPoints = CalculatePolarMapPoints("Audio", item);
                                calculatedItem.totalPlayedCount = item.totalPlayedCount;
                                calculatedItem.totalPlayedTime = Math.Round(item.totalPlayedTime / 60, 1);
                                calculatedItem.succeededCount = item.succeededCount;
                                calculatedItem.unconfirmedCount = item.unconfirmedCount;
                                calculatedItem.droppedByAudienceCount = item.droppedByAudienceCount;
                                calculatedItem.droppedByAutoCallCount = item.droppedByAutoCallCount;
                                calculatedItem.finishListeningCount = item.finishListeningCount;
                                calculatedItem.greaterThan3mCount = item.greaterThan3mCount;
                                calculatedItem.between30s_1mCount = item.between30s_1mCount;
                                calculatedItem.lessThan30sCount = item.lessThan30sCount;
                                calculatedItem.succeededByKeyConfirmCount = item.succeededByKeyConfirmCount;
                                calculatedItem.succeededByOralConfirmCount = item.succeededByOralConfirmCount;
                                calculatedItem.autocallFalseDecision = item.autocallFalseDecision;
                                //add item
                                dataList_Imported_Audio.Add(calculatedItem);
                            }
                        }
                    }));

                    //60%
                    System.Threading.Thread.Sleep(50);
                    // The s0 blocks repeat the audio logic with sampleRadix_S0, the filtered s0
                    // history list as comparison pool, and "S0" as the profile option.
                    bgw.ReportProgress(60, "正在生成: 本次分析数据（s0语音）...");
                    //generate AudioItem dataList from latest analysis list (audio/auradioID s0 only)
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        dataList_Latest_S0.Clear();
                        foreach (AudioAnalysisItem item in appMainWindow.analysisList_Latest_S0)
                        {
                            DataPointItem calculatedItem = new DataPointItem();
                            if (item.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                            {
                                //basic properties
                                calculatedItem.audioName = item.audioName;
                                calculatedItem.itemColor = null;
                                calculatedItem.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                                calculatedItem.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(x => x.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                                //advanced properties
                                calculatedItem.polarMapPoints = CalculatePolarMapPoints("S0", item);
                                calculatedItem.totalPlayedCount = item.totalPlayedCount;
                                calculatedItem.totalPlayedTime = Math.Round(item.totalPlayedTime / 60, 1);
                                calculatedItem.succeededCount = item.succeededCount;
                                calculatedItem.unconfirmedCount = item.unconfirmedCount;
                                calculatedItem.droppedByAudienceCount = item.droppedByAudienceCount;
                                calculatedItem.droppedByAutoCallCount = item.droppedByAutoCallCount;
                                calculatedItem.finishListeningCount = item.finishListeningCount;
                                calculatedItem.greaterThan3mCount = item.greaterThan3mCount;
                                calculatedItem.between30s_1mCount = item.between30s_1mCount;
                                calculatedItem.lessThan30sCount = item.lessThan30sCount;
                                calculatedItem.succeededByKeyConfirmCount = item.succeededByKeyConfirmCount;
                                calculatedItem.succeededByOralConfirmCount = item.succeededByOralConfirmCount;
                                calculatedItem.autocallFalseDecision = item.autocallFalseDecision;
                                //add item
                                dataList_Latest_S0.Add(calculatedItem);
                            }
                        }
                    }));

                    //75%
                    System.Threading.Thread.Sleep(50);
                    // History s0 is filtered here; its kept count feeds the history labels
                    // whenever an s0 source is selected.
                    bgw.ReportProgress(75, "正在生成: 历史分析数据（s0语音）...");
                    //generate AudioItem dataList from history stats data (audio/auradioID s0 only)
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        dataList_History_S0.Clear();
                        foreach (AudioAnalysisItem item in appMainWindow.analysisList_History_S0)
                        {
                            DataPointItem calculatedItem = new DataPointItem();
                            if (item.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                            {
                                //basic properties
                                calculatedItem.audioName = item.audioName;
                                calculatedItem.itemColor = null;
                                calculatedItem.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                                calculatedItem.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(x => x.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                                //advanced properties
                                calculatedItem.polarMapPoints = CalculatePolarMapPoints("S0", item);
                                calculatedItem.totalPlayedCount = item.totalPlayedCount;
                                calculatedItem.totalPlayedTime = Math.Round(item.totalPlayedTime / 60, 1);
                                calculatedItem.succeededCount = item.succeededCount;
                                calculatedItem.unconfirmedCount = item.unconfirmedCount;
                                calculatedItem.droppedByAudienceCount = item.droppedByAudienceCount;
                                calculatedItem.droppedByAutoCallCount = item.droppedByAutoCallCount;
                                calculatedItem.finishListeningCount = item.finishListeningCount;
                                calculatedItem.greaterThan3mCount = item.greaterThan3mCount;
                                calculatedItem.between30s_1mCount = item.between30s_1mCount;
                                calculatedItem.lessThan30sCount = item.lessThan30sCount;
                                calculatedItem.succeededByKeyConfirmCount = item.succeededByKeyConfirmCount;
                                calculatedItem.succeededByOralConfirmCount = item.succeededByOralConfirmCount;
                                calculatedItem.autocallFalseDecision = item.autocallFalseDecision;
                                //add item
                                dataList_History_S0.Add(calculatedItem);
                            }
                        }
                    }));

                    //90%
                    System.Threading.Thread.Sleep(50);
                    // Imported s0 is the last list built; like the others, its profile is scaled
                    // against the filtered s0 history.
                    bgw.ReportProgress(90, "正在生成: 导入的分析数据（s0语音）...");
                    //generate AudioItem dataList from imported stats data (audio/auradioID s0 only)
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        dataList_Imported_S0.Clear();
                        foreach (AudioAnalysisItem item in appMainWindow.analysisList_Imported_S0)
                        {
                            DataPointItem calculatedItem = new DataPointItem();
                            if (item.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                            {
                                //basic properties
                                calculatedItem.audioName = item.audioName;
                                calculatedItem.itemColor = null;
                                calculatedItem.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                                calculatedItem.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(x => x.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                                //advanced properties
                                calculatedItem.polarMapPoints = CalculatePolarMapPoints("S0", item);
                                calculatedItem.totalPlayedCount = item.totalPlayedCount;
                                calculatedItem.totalPlayedTime = Math.Round(item.totalPlayedTime / 60, 1);
                                calculatedItem.succeededCount = item.succeededCount;
                                calculatedItem.unconfirmedCount = item.unconfirmedCount;
                                calculatedItem.droppedByAudienceCount = item.droppedByAudienceCount;
                                calculatedItem.droppedByAutoCallCount = item.droppedByAutoCallCount;
                                calculatedItem.finishListeningCount = item.finishListeningCount;
                                calculatedItem.greaterThan3mCount = item.greaterThan3mCount;
                                calculatedItem.between30s_1mCount = item.between30s_1mCount;
                                calculatedItem.lessThan30sCount = item.lessThan30sCount;
                                calculatedItem.succeededByKeyConfirmCount = item.succeededByKeyConfirmCount;
                                calculatedItem.succeededByOralConfirmCount = item.succeededByOralConfirmCount;
                                calculatedItem.autocallFalseDecision = item.autocallFalseDecision;
                                //add item
                                dataList_Imported_S0.Add(calculatedItem);
                            }
                        }
                    }));

                    //100%
                    bgw.ReportProgress(100, "数据加载成功！");
                    // This last pause runs on the worker thread, so the success message stays on
                    // screen for about 100 ms before the completion handler resets the bar.
                    System.Threading.Thread.Sleep(100);
                }
            );
            bgw.ProgressChanged += new ProgressChangedEventHandler(
                delegate (object sender, ProgressChangedEventArgs e)
                {
                    UI_Label_Info.Content = e.UserState;
                    UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                }
            );
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                delegate (object sender, RunWorkerCompletedEventArgs e)
                {
                    //reset ProgressBar value
                    UI_ProgressBar_Loading.Value = 0;
                    if (e.Error != null)
                    {
                        SetStatusBarInfo_Black();
                        UI_Label_Info.Content = "数据加载失败: " + e.Error.Message;
                        return;
                    }

                    //if is the first time to load data
                    if (option == "Initial")
                    {
                        //set flag and 
                        allowLoading = true;
                        hasNoData = false;
                        // Each source is judged on its raw, unfiltered list. A source can
                        // therefore be enabled even when the threshold left its filtered list
                        // empty; selecting it then draws a chart with no points.
                        UI_ComboBoxItem_Latest_Audio.IsEnabled = appMainWindow.analysisList_Latest_Audio.Count > 0;
                        UI_ComboBoxItem_Latest_S0.IsEnabled = appMainWindow.analysisList_Latest_S0.Count > 0;
                        UI_ComboBoxItem_History_Audio.IsEnabled = appMainWindow.analysisList_History_Audio.Count > 0;
                        UI_ComboBoxItem_History_S0.IsEnabled = appMainWindow.analysisList_History_S0.Count > 0;
                        UI_ComboBoxItem_Imported_Audio.IsEnabled = appMainWindow.analysisList_Imported_Audio.Count > 0;
                        UI_ComboBoxItem_Imported_S0.IsEnabled = appMainWindow.analysisList_Imported_S0.Count > 0;

                        //set graph content and info
                        if (UI_ComboBoxItem_Latest_Audio.IsEnabled == true)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 0;
                        }
                        else if (UI_ComboBoxItem_Latest_S0.IsEnabled == true)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 1;
                        }
                        else if (UI_ComboBoxItem_Imported_Audio.IsEnabled == true)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 6;
                        }
                        else if (UI_ComboBoxItem_Imported_S0.IsEnabled == true)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 7;
                        }
                        else if (UI_ComboBoxItem_History_Audio.IsEnabled == true)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 3;
                        }
                        else if (UI_ComboBoxItem_History_S0.IsEnabled == true)
                        {
                            UI_ComboBox_SwitchContent.SelectedIndex = 4;
                        }
                        else
                        {
                            //set flag
                            hasNoData = true;
                            UI_ComboBox_SwitchContent.SelectedIndex = 3;
                            UI_ComboBox_SwitchContent.Foreground = Brushes.Gainsboro;
                            UI_Label_Info.Content = "没有数据: 您还没有保存过数据，历史累计数据不存在。";
                            SetStatusBarInfo_Black();
                        }
                    }
                    else if (option == "Reload")
                    {
                        UI_Label_Info.Content = "没有数据: 您还没有保存过数据，历史累计数据不存在。（拨打基数门限已更新！）";
                        // A reload refreshes the count labels from the rebuilt lists. It then
                        // redraws through LoadChart, unless no data exists.
                        UpdateAdvancedChartControl();
                        if (hasNoData)
                        {
                            SetStatusBarInfo_Black();
                        }
                        else
                        {
                            LoadChart();
                        }
                    }
                }
            );
            bgw.RunWorkerAsync();
        }

        //create polarMap points
        private PointCollection CalculatePolarMapPoints(string option, AudioAnalysisItem audioItem)
        {
            //make a new list for sampleRadix comparison
            List<AudioAnalysisItem> itemList = new List<AudioAnalysisItem>();
            // Builds the comparison pool: the history list of the requested type, filtered by the
            // same threshold as the data lists. Any option other than "Audio" or "S0" leaves the
            // pool empty and yields the small default hexagon.
            if (option == "Audio")
            {
                foreach (AudioAnalysisItem item in appMainWindow.analysisList_History_Audio)
                {
                    if (item.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                    {
                        itemList.Add(item);
                    }
                }
            }
            else if (option == "S0")
            {
                foreach (AudioAnalysisItem item in appMainWindow.analysisList_History_S0)
                {
                    if (item.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                    {
                        itemList.Add(item);
                    }
                }
            }

            //description:
            //half chart width: x
            //half chart height: y
            //level factor: 4 (as a constant)
            double velocity_x = (double)110 - 6;
            // Both centre coordinates are 104. Each spoke has length level_in plus a share of 0 to
            // 100, so every point lies between 4 and 104 units from the centre, inside a 208 by
            // 208 box whose corner is at 0.
            double velocity_y = (double)110 - 6;
            // level_in is the inner radius, so a zero value still sits 4 units out and the six
            // points never collapse onto the centre.
            double level_in = (double)4;
            // Points are added clockwise from the top, one per 60 degrees: up, upper right, lower
            // right, down, lower left, upper left. Screen Y grows downward, so subtracting from Y
            // moves a point up.
            PointCollection points = new PointCollection();

            //calculate value
            if (itemList.Count != 0)
            {
                //calculated value for polarMap
                //SucceededCount
                double velocity_SucceededCount_value_max = (double)itemList.OrderByDescending(x => x.succeededRatio).ToList().First().succeededRatio;
                double velocity_SucceededCount_x;
                double velocity_SucceededCount_y;
                // All six spokes share three cases. A value below the maximum is scaled linearly.
                // When both are zero, only the inner radius is used, which avoids dividing 0 by 0.
                // Otherwise the full radius 104 is used, including values above the pool best,
                // which recordings outside the pool can have.
                if (audioItem.succeededRatio < velocity_SucceededCount_value_max)
                {
                    velocity_SucceededCount_x = velocity_x;
                    velocity_SucceededCount_y = velocity_y - (level_in + 100 * audioItem.succeededRatio / velocity_SucceededCount_value_max);
                }
                else if (audioItem.succeededRatio == 0 && velocity_SucceededCount_value_max == 0)
                {
                    velocity_SucceededCount_x = velocity_x;
                    velocity_SucceededCount_y = velocity_y - level_in;
                }
                else
                {
                    velocity_SucceededCount_x = velocity_x;
                    velocity_SucceededCount_y = velocity_y - (level_in + 100);
                }
                points.Add(new Point()
                {
                    X = velocity_SucceededCount_x,
                    Y = velocity_SucceededCount_y
                });

                //UnconfirmedCount
                double velocity_UnconfirmedCount_value_max = (double)itemList.OrderByDescending(x => x.unconfirmedRatio).ToList().First().unconfirmedRatio;
                double velocity_UnconfirmedCount_x;
                double velocity_UnconfirmedCount_y;
                if (audioItem.unconfirmedRatio < velocity_UnconfirmedCount_value_max)
                {
                    velocity_UnconfirmedCount_x = velocity_x + (level_in + 100 * audioItem.unconfirmedRatio / velocity_UnconfirmedCount_value_max) * Math.Sqrt(3) / 2;
                    velocity_UnconfirmedCount_y = velocity_y - (level_in + 100 * audioItem.unconfirmedRatio / velocity_UnconfirmedCount_value_max) / 2;
                }
                else if (audioItem.unconfirmedRatio == 0 && velocity_UnconfirmedCount_value_max == 0)
                {
                    velocity_UnconfirmedCount_x = velocity_x + (level_in) * Math.Sqrt(3) / 2;
                    velocity_UnconfirmedCount_y = velocity_y - level_in / 2;
                }
                else
                {
                    velocity_UnconfirmedCount_x = velocity_x + (level_in + 100) * Math.Sqrt(3) / 2;
                    velocity_UnconfirmedCount_y = velocity_y - (level_in + 100) / 2;
                }
                points.Add(new Point()
                {
                    X = velocity_UnconfirmedCount_x,
                    Y = velocity_UnconfirmedCount_y
                });

                //AverageListeningTime
                double velocity_AverageListeningTime_value_max = (double)itemList.OrderByDescending(x => x.averageListeningTime).ToList().First().averageListeningTime;
                double velocity_AverageListeningTime_x;
                double velocity_AverageListeningTime_y;
                if (audioItem.averageListeningTime < velocity_AverageListeningTime_value_max)
                {
                    velocity_AverageListeningTime_x = velocity_x + (level_in + 100 * audioItem.averageListeningTime / velocity_AverageListeningTime_value_max) * Math.Sqrt(3) / 2;
                    velocity_AverageListeningTime_y = velocity_y + (level_in + 100 * audioItem.averageListeningTime / velocity_AverageListeningTime_value_max) / 2;
                }
                else if (audioItem.averageListeningTime == 0 && velocity_AverageListeningTime_value_max == 0)
                {
                    velocity_AverageListeningTime_x = velocity_x + level_in * Math.Sqrt(3) / 2;
                    velocity_AverageListeningTime_y = velocity_y + (level_in) / 2;
                }
                else
                {
                    velocity_AverageListeningTime_x = velocity_x + (level_in + 100) * Math.Sqrt(3) / 2;
                    velocity_AverageListeningTime_y = velocity_y + (level_in + 100) / 2;
                }
                points.Add(new Point()
                {
                    X = velocity_AverageListeningTime_x,
                    Y = velocity_AverageListeningTime_y
                });

                //SucceededAverageTime
                double velocity_SucceededAverageTime_value_max = (double)itemList.OrderByDescending(x => x.succeededAverageTime).ToList().First().succeededAverageTime;
                double velocity_SucceededAverageTime_x;
                double velocity_SucceededAverageTime_y;
                if (audioItem.succeededAverageTime < velocity_SucceededAverageTime_value_max)
                {
                    velocity_SucceededAverageTime_x = velocity_x;
                    velocity_SucceededAverageTime_y = velocity_y + (level_in + 100 * audioItem.succeededAverageTime / velocity_SucceededAverageTime_value_max);
                }
                else if (audioItem.succeededAverageTime == 0 && velocity_SucceededAverageTime_value_max == 0)
                {
                    velocity_SucceededAverageTime_x = velocity_x;
                    velocity_SucceededAverageTime_y = velocity_y + (level_in);
                }
                else
                {
                    velocity_SucceededAverageTime_x = velocity_x;
                    velocity_SucceededAverageTime_y = velocity_y + (level_in + 100);
                }
                points.Add(new Point()
                {
                    X = velocity_SucceededAverageTime_x,
                    Y = velocity_SucceededAverageTime_y
                });

                //FinishListeningRatio
                double velocity_FinishListeningRatio_value_max = (double)itemList.OrderByDescending(x => x.finishListeningRatio).ToList().First().finishListeningRatio;
                double velocity_FinishListeningRatio_x;
                double velocity_FinishListeningRatio_y;
                if (audioItem.finishListeningRatio < velocity_FinishListeningRatio_value_max)
                {
                    velocity_FinishListeningRatio_x = velocity_x - (level_in + 100 * audioItem.finishListeningRatio / velocity_FinishListeningRatio_value_max) * Math.Sqrt(3) / 2;
                    velocity_FinishListeningRatio_y = velocity_y + (level_in + 100 * audioItem.finishListeningRatio / velocity_FinishListeningRatio_value_max) / 2;
                }
                else if (audioItem.finishListeningRatio == 0 && velocity_FinishListeningRatio_value_max == 0)
                {
                    velocity_FinishListeningRatio_x = velocity_x - (level_in) * Math.Sqrt(3) / 2;
                    velocity_FinishListeningRatio_y = velocity_y + (level_in) / 2;
                }
                else
                {
                    velocity_FinishListeningRatio_x = velocity_x - (level_in + 100) * Math.Sqrt(3) / 2;
                    velocity_FinishListeningRatio_y = velocity_y + (level_in + 100) / 2;
                }
                points.Add(new Point()
                {
                    X = velocity_FinishListeningRatio_x,
                    Y = velocity_FinishListeningRatio_y
                });

                //Greater3mRatio
                double velocity_Greater3mRatio_value_max = (double)itemList.OrderByDescending(x => x.greaterThan3mRatio).ToList().First().greaterThan3mRatio;
                double velocity_Greater3mRatio_x;
                double velocity_Greater3mRatio_y;
                if (audioItem.greaterThan3mRatio < velocity_Greater3mRatio_value_max)
                {
                    velocity_Greater3mRatio_x = velocity_x - (level_in + 100 * audioItem.greaterThan3mRatio / velocity_Greater3mRatio_value_max) * Math.Sqrt(3) / 2;
                    velocity_Greater3mRatio_y = velocity_y - (level_in + 100 * audioItem.greaterThan3mRatio / velocity_Greater3mRatio_value_max) / 2;
                }
                else if (audioItem.greaterThan3mRatio == 0 && velocity_Greater3mRatio_value_max == 0)
                {
                    velocity_Greater3mRatio_x = velocity_x - (level_in) * Math.Sqrt(3) / 2;
                    velocity_Greater3mRatio_y = velocity_y - (level_in) / 2;
                }
                else
                {
                    velocity_Greater3mRatio_x = velocity_x - (level_in + 100) * Math.Sqrt(3) / 2;
                    velocity_Greater3mRatio_y = velocity_y - (level_in + 100) / 2;
                }
                points.Add(new Point()
                {
                    X = velocity_Greater3mRatio_x,
                    Y = velocity_Greater3mRatio_y
                });
            }
            else
            {
                //calculated value for hexagonalMap
                points.Add(new Point() { X = velocity_x, Y = velocity_y - level_in });
                points.Add(new Point() { X = velocity_x + level_in * Math.Sqrt(3) / 2, Y = velocity_y - level_in / 2 });
                points.Add(new Point() { X = velocity_x + level_in * Math.Sqrt(3) / 2, Y = velocity_y + level_in / 2 });
                points.Add(new Point() { X = velocity_x, Y = velocity_y + level_in });
                points.Add(new Point() { X = velocity_x - level_in * Math.Sqrt(3) / 2, Y = velocity_y + level_in / 2 });
                points.Add(new Point() { X = velocity_x - level_in * Math.Sqrt(3) / 2, Y = velocity_y - level_in / 2 });
            }
            // The collection always holds six points, in the clockwise order used above.
            return points;
        }
    }
}
