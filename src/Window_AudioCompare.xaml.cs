/*
 * Fills six lists of chart items, one per message kind (toggle) and source (latest, history,
 * imported), from the main window's analysis lists on a background worker, dropping items below
 * the play-count threshold, and only then sets allowLoading, which gates every list refresh and
 * chart build. currentDataList aliases whichever list the toggle and source box pick, so sorting
 * and the Add, Remove and Clear moves change that list itself. While an item sits in the right
 * list its name carries a source tag, and that tag decides where it goes back. LoadChart turns
 * each right-hand item into one series of ten metric points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Controls.DataVisualization;
using System.Windows.Controls.DataVisualization.Charting;
using System.Xml.Serialization;

namespace AutoCallAssistant
{    
    public partial class Window_AudioCompare : Window
    {
        /// <summary>
        /// Main window of the application, read once when this window object is built. It holds the
        /// raw analysis lists, the two play-count thresholds (sampleRadix_Audio, sampleRadix_S0),
        /// the shared preference window and the reference to this window that Window_Closed clears.
        /// </summary>
        private MainWindow appMainWindow = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Not a copy: UI_ComboBox_SwitchContent_SelectionChanged points this at one of the six
        /// lists below, so Sort, Remove and the keyword filter act on that list itself. It starts
        /// as an empty list of its own, so anything that reads it before the first selection sees
        /// no items.
        /// </summary>
        private List<DataPointItem> currentDataList = new List<DataPointItem>();
        /// <summary>
        /// Keyword-filtered view of currentDataList that the left list box shows. It is the same
        /// List instance for the window's lifetime; UpdateListAccordingToKeyword clears and refills
        /// it and never replaces it.
        /// </summary>
        private List<DataPointItem> displayList = new List<DataPointItem>();

        /// <summary>
        /// Chart items for the kind shown while UI_Button_SwitchType is checked, one list per
        /// source. GenerateDataList clears and refills them with only the items whose play count
        /// reaches sampleRadix_Audio; Add, Remove, Clear and CompareToHistory then move item
        /// objects out of and back into them.
        /// </summary>
        List<DataPointItem> dataList_Latest_Audio = new List<DataPointItem>();
        List<DataPointItem> dataList_History_Audio = new List<DataPointItem>();
        List<DataPointItem> dataList_Imported_Audio = new List<DataPointItem>();

        /// <summary>
        /// The same three sources for the kind shown while the toggle is unchecked, filtered
        /// against sampleRadix_S0 instead.
        /// </summary>
        List<DataPointItem> dataList_Latest_S0 = new List<DataPointItem>();
        List<DataPointItem> dataList_History_S0 = new List<DataPointItem>();
        List<DataPointItem> dataList_Imported_S0 = new List<DataPointItem>();

        /// <summary>
        /// Number of items that passed the threshold in each list, taken right after that list is
        /// built. UpdateAdvancedChartControl subtracts these from the raw list sizes to show how
        /// many were filtered out, so they do not change when items move into the right list.
        /// </summary>
        private int audioCount_Latest_Audio;
        private int audioCount_History_Audio;
        private int audioCount_Imported_Audio;

        /// <summary>
        /// S0 counterparts of the counts above, set the same way at the end of each S0 step in
        /// GenerateDataList.
        /// </summary>
        private int audioCount_Latest_S0;
        private int audioCount_History_S0;
        private int audioCount_Imported_S0;

        /// <summary>
        /// Series colours handed out by position: the n-th item in the right list gets the n-th
        /// brush, starting over after the last, in both bar and column charts.
        /// </summary>
        SolidColorBrush[] colorPallette = new SolidColorBrush[]
        {
            Brushes.CornflowerBlue,
            Brushes.YellowGreen,
            Brushes.LightCoral,
            Brushes.Gold,
            Brushes.Plum,
            Brushes.DarkSeaGreen,
            Brushes.Peru,
            Brushes.SandyBrown,
            Brushes.SkyBlue,
            Brushes.LightSteelBlue,
            Brushes.Silver,
            Brushes.SlateBlue,
            Brushes.RoyalBlue,
            Brushes.CadetBlue,
            Brushes.LightSlateGray,
            Brushes.Gray
        };

        /// <summary>
        /// Stays false from Window_Initialized until the first GenerateDataList run completes.
        /// Setting control values during initialisation fires SelectionChanged and Checked
        /// handlers; this flag makes UpdateListBoxContent and LoadChart return without touching the
        /// still-empty lists or starting a chart load.
        /// </summary>
        bool allowLoading;

        public Window_AudioCompare()
        {
            InitializeComponent();
        }

        //---------------------------------------Window Template

        private void UI_Button_SwitchType_Click(object sender, RoutedEventArgs e)
        {
            // Clear routes right-hand items by their name prefix rather than by the toggle, which
            // has already flipped by the time this Click handler runs, so each item still returns
            // to its own kind's list before the other kind is shown.
            UI_Button_Clear_Click(null, null);
            UI_Chart.Series.Clear();

            // Called directly because the source box's index may not change below; setting
            // SelectedIndex to its current value raises no SelectionChanged, and currentDataList
            // would otherwise keep pointing at the previous kind's list.
            UI_ComboBox_SwitchContent_SelectionChanged(null, null);
            // Enables only the source entries whose raw list for the new kind is non-empty; the
            // checks that follow read those IsEnabled flags.
            UpdateComboBoxStatus();

            // Preference order is latest, then imported, then history. Example: with no latest
            // data but imported data present, index 2 is chosen.
            if (UI_ComboBoxItem_Latest.IsEnabled == true)
            {
                UI_ComboBox_SwitchContent.SelectedIndex = 0;
            }

            else if (UI_ComboBoxItem_Imported.IsEnabled == true)
            {
                UI_ComboBox_SwitchContent.SelectedIndex = 2;
            }

            else if (UI_ComboBoxItem_History.IsEnabled == true)
            {
                UI_ComboBox_SwitchContent.SelectedIndex = 1;
            }

            else
            {
                // No source has data for this kind: history is selected anyway and the box text is
                // greyed so the empty state is visible.
                UI_ComboBox_SwitchContent.SelectedIndex = 1;
                UI_ComboBox_SwitchContent.Foreground = Brushes.Gainsboro;
            }
        }

        /// <summary>
        /// Maps the pair (source index, type toggle) to one of the six lists and points
        /// currentDataList at it, then recolours the box and shows the compare-to-history controls
        /// for latest and imported sources, since history is the comparison target. With no
        /// selection (index -1) currentDataList is left as it was, but labels and list are still
        /// refreshed.
        /// </summary>
        private void UI_ComboBox_SwitchContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (UI_ComboBox_SwitchContent.SelectedIndex == 0)
            {
                // Checked means the first kind (the Audio lists); unchecked means the S0 lists.
                if (UI_Button_SwitchType.IsChecked == true)
                {
                    currentDataList = dataList_Latest_Audio;
                }
                else
                {
                    currentDataList = dataList_Latest_S0;
                }

                // Box text colour marks the source: royal blue for latest, dark cyan for history,
                // dark orchid for imported.
                UI_ComboBox_SwitchContent.Foreground = Brushes.RoyalBlue;
                UI_Button_CompareToHistory.Visibility = Visibility.Visible;
                UI_Image_ToolTip_LeftListBox.Visibility = Visibility.Visible;
            }

            else if (UI_ComboBox_SwitchContent.SelectedIndex == 1)
            {
                if (UI_Button_SwitchType.IsChecked == true)
                {
                    currentDataList = dataList_History_Audio;
                }
                else
                {
                    currentDataList = dataList_History_S0;
                }

                UI_ComboBox_SwitchContent.Foreground = Brushes.DarkCyan;
                // History items are always dark grey (see GenerateDataList), so comparing them
                // with history is hidden along with its tooltip icon.
                UI_Button_CompareToHistory.Visibility = Visibility.Collapsed;
                UI_Image_ToolTip_LeftListBox.Visibility = Visibility.Collapsed;
            }

            else if (UI_ComboBox_SwitchContent.SelectedIndex == 2)
            {
                if (UI_Button_SwitchType.IsChecked == true)
                {
                    currentDataList = dataList_Imported_Audio;
                }
                else
                {
                    currentDataList = dataList_Imported_S0;
                }

                UI_ComboBox_SwitchContent.Foreground = Brushes.DarkOrchid;
                UI_Button_CompareToHistory.Visibility = Visibility.Visible; 
                UI_Image_ToolTip_LeftListBox.Visibility = Visibility.Visible;
            }

            // The count labels are refreshed even before loading is allowed; the list refresh that
            // follows is skipped until then.
            UpdateAdvancedChartControl();
            UpdateListBoxContent();
        }

        /// <summary>
        /// Sort key change: re-sorts currentDataList in place and rebuilds the filtered view.
        /// </summary>
        private void UI_ComboBox_SwitchOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateListBoxContent();
        }

        /// <summary>
        /// Single entry point for refreshing the left list: sorting comes first so that
        /// displayList, built in list order, comes out sorted. Ignored until the first data load
        /// finishes.
        /// </summary>
        private void UpdateListBoxContent()
        {
            if (allowLoading == true)
            {
                SortDataListAccordingToUserSelection();
                UpdateListAccordingToKeyword();
            }
        }

        /// <summary>
        /// Sorts currentDataList in place, so the chosen order sticks to the underlying per-source
        /// list; items returned to it later are appended and re-sorted on the next refresh.
        /// List.Sort is not stable, so items with equal values may swap places between refreshes.
        /// An index outside 0 to 10 leaves the order unchanged.
        /// </summary>
        private void SortDataListAccordingToUserSelection()
        {
            switch (UI_ComboBox_SwitchOrder.SelectedIndex)
            {
                // Indices follow the order box: 0 is the name, ascending; 1 to 10 are the same ten
                // metrics, in the same order, as the points LoadChart builds.
                case 0:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return string.Compare(x.audioName, y.audioName);
                    });
                    break;
                // Descending, because y is compared with x: success ratios 0.5, 4.2 and 3.1 come
                // out as 4.2, 3.1, 0.5. Every metric case below uses the same pattern.
                case 1:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.succeededRatio.CompareTo(x.succeededRatio);
                    });
                    break;
                case 2:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.succeededAverageTime.CompareTo(x.succeededAverageTime);
                    });
                    break;
                case 3:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.averageListeningTime.CompareTo(x.averageListeningTime);
                    });
                    break;
                case 4:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.keyConfirmRatio.CompareTo(x.keyConfirmRatio);
                    });
                    break;
                case 5:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.oralConfirmRatio.CompareTo(x.oralConfirmRatio);
                    });
                    break;
                case 6:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.unconfirmedRatio.CompareTo(x.unconfirmedRatio);
                    });
                    break;
                case 7:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.finishListeningRatio.CompareTo(x.finishListeningRatio);
                    });
                    break;
                case 8:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.greaterThan3mRatio.CompareTo(x.greaterThan3mRatio);
                    });
                    break;
                case 9:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.between30s_1mRatio.CompareTo(x.between30s_1mRatio);
                    });
                    break;
                case 10:
                    currentDataList.Sort(delegate(DataPointItem x, DataPointItem y) {
                        return y.lessThan30sRatio.CompareTo(x.lessThan30sRatio);
                    });
                    break;                
            }
        }

        /// <summary>
        /// Rebuilds displayList from currentDataList, keeping items whose name contains the keyword
        /// text. string.Contains is an ordinal, case-sensitive match, so s0 and S0 are different
        /// keywords.
        /// </summary>
        private void UpdateListAccordingToKeyword()
        {
            displayList.Clear();

            foreach (var item in currentDataList)
            {
                if (item.audioName.Contains(UI_TextBox_Keyword.Text))
                {
                    displayList.Add(item);
                }
            }

            // displayList is the same List object every time and raises no change notifications,
            // so the source is detached and reattached to make the list box re-read it.
            UI_ListBox_Left.ItemsSource = null;
            UI_ListBox_Left.ItemsSource = displayList;
        }

        private void UI_Combox_TotalPlayedCountFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateListBoxContent();
        }

        private void UI_TextBox_Keyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateListBoxContent();
        }

        /// <summary>
        /// Enables Add only while something on the left is selected, and Compare-to-history only
        /// when that item's brush is the DarkCyan that DeterminItemColor hands out for names found
        /// in history. It also runs with null arguments after the first load to set the initial
        /// button states.
        /// </summary>
        private void UI_ListBox_Left_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (UI_ListBox_Left.SelectedItem == null)
            {
                UI_Button_Add.IsEnabled = false;
                UI_Button_CompareToHistory.IsEnabled = false;
            }
            else
            {
                // Clearing the right selection fires its handler, which disables Remove, so Add
                // and Remove are never active together.
                UI_ListBox_Right.SelectedIndex = -1;
                UI_Button_Add.IsEnabled = true;
                DataPointItem item = (DataPointItem)UI_ListBox_Left.SelectedItem;
                // Reference comparison against the shared Brushes.DarkCyan instance; history items
                // get a freshly created grey SolidColorBrush and so never match.
                if (item.itemColor == Brushes.DarkCyan)
                {
                    UI_Button_CompareToHistory.IsEnabled = true;
                }
                else
                {
                    UI_Button_CompareToHistory.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Mirror of the left handler: a right-hand selection clears the left one, which in turn
        /// disables Add and Compare-to-history.
        /// </summary>
        private void UI_ListBox_Right_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (UI_ListBox_Right.SelectedItem == null)
            {
                UI_Button_Remove.IsEnabled = false;
            }
            else
            {
                UI_ListBox_Left.SelectedIndex = -1;
                UI_Button_Remove.IsEnabled = true;
            }
        }

        /// <summary>
        /// Moves the selected left item into the right list and charts it. The item object itself
        /// moves, so the source tag is written into its audioName and stays there until Remove or
        /// Clear strips it.
        /// </summary>
        private void UI_Button_Add_Click(object sender, RoutedEventArgs e)
        {
            if (UI_ListBox_Left.SelectedItem != null)
            {
                DataPointItem item = (DataPointItem)UI_ListBox_Left.SelectedItem;
                // Source tag by the current source index: [本次] latest, [历史] history, [导入]
                // imported. Remove and Clear use these tags to pick the list that takes the item
                // back, and the tagged name becomes the series title.
                if (UI_ComboBox_SwitchContent.SelectedIndex == 0)
                {
                    item.audioName = "[本次]" + item.audioName;
                }
                else if (UI_ComboBox_SwitchContent.SelectedIndex == 1)
                {
                    item.audioName = "[历史]" + item.audioName;
                }
                else if (UI_ComboBox_SwitchContent.SelectedIndex == 2)
                {
                    item.audioName = "[导入]" + item.audioName;
                }
                UI_ListBox_Right.Items.Add(item);
                // Removes the object from the underlying source list through the currentDataList
                // alias; the refresh below then drops it from displayList as well.
                currentDataList.Remove((DataPointItem)UI_ListBox_Left.SelectedItem);
                UpdateListBoxContent();
                UI_Button_Clear.IsEnabled = true;
                // Rebuilds the whole chart from the right list, so each Add reloads every selected
                // series, not just the new one.
                LoadChart();

                // Cleared at once; the background load started above writes its own progress text
                // to this label afterwards.
                UI_Label_Info.Content = string.Empty;
            }
        }

        /// <summary>
        /// Returns the selected right item to the list named by its tag. The kind comes from the
        /// type toggle here, which matches the item's kind because switching type empties the right
        /// list first.
        /// </summary>
        private void UI_Button_Remove_Click(object sender, RoutedEventArgs e)
        {
            if (UI_ListBox_Right.SelectedItem != null)
            {
                DataPointItem item = (DataPointItem)UI_ListBox_Right.SelectedItem;
                
                if (item.audioName.Contains("[本次]") == true)
                {
                    // The tag is stripped before the item goes back, so the keyword search and
                    // CompareToHistory's name match see the plain name again.
                    item.audioName = item.audioName.Replace("[本次]", string.Empty);

                    if (UI_Button_SwitchType.IsChecked == true)
                    {
                        dataList_Latest_Audio.Add(item);
                    }
                    else
                    {
                        dataList_Latest_S0.Add(item);
                    }
                }
                else if (item.audioName.Contains("[历史]") == true)
                {
                    item.audioName = item.audioName.Replace("[历史]", string.Empty);

                    if (UI_Button_SwitchType.IsChecked == true)
                    {
                        dataList_History_Audio.Add(item);
                    }
                    else
                    {
                        dataList_History_S0.Add(item);
                    }
                }
                else if (item.audioName.Contains("[导入]") == true)
                {
                    item.audioName = item.audioName.Replace("[导入]", string.Empty);

                    if (UI_Button_SwitchType.IsChecked == true)
                    {
                        dataList_Imported_Audio.Add(item);
                    }
                    else
                    {
                        dataList_Imported_S0.Add(item);
                    }
                }

                // Removed after re-routing; the refresh below re-sorts the list that received the
                // item when it is the one on display.
                UI_ListBox_Right.Items.Remove(UI_ListBox_Right.SelectedItem);
                UpdateListBoxContent();
                // Clear stays enabled while anything remains on the right.
                if (UI_ListBox_Right.Items.Count == 0)
                {
                    UI_Button_Clear.IsEnabled = false;
                }
                // Reloads the chart from the items that remain.
                LoadChart();
            }
        }

        /// <summary>
        /// Empties the right list, returning each item to its source list, then blanks the chart;
        /// SwitchType and CompareToHistory also call it with null arguments. The kind is read from
        /// the name prefix (s0- or S0-, ordinal match) rather than the toggle, because the toggle
        /// may already have changed when this runs.
        /// </summary>
        private void UI_Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            // Each pass takes item 0 and removes it at the end, whatever its tag, so the loop ends
            // once the list is empty; three items take three passes.
            while (UI_ListBox_Right.Items.Count != 0)
            {
                DataPointItem item = (DataPointItem)UI_ListBox_Right.Items[0];

                if (item.audioName.Contains("[本次]") == true)
                {
                    item.audioName = item.audioName.Replace("[本次]", string.Empty);
                    // Names starting with s0- or S0- go to the S0 lists, all others to the Audio
                    // lists; for example [历史]S0-intro becomes S0-intro and goes to
                    // dataList_History_S0.
                    if (item.audioName.StartsWith("s0-", StringComparison.Ordinal) || item.audioName.StartsWith("S0-", StringComparison.Ordinal))
                    {
                        dataList_Latest_S0.Add(item);
                    }
                    else
                    {
                        dataList_Latest_Audio.Add(item);
                    }
                }
                else if (item.audioName.Contains("[历史]") == true)
                {
                    item.audioName = item.audioName.Replace("[历史]", string.Empty);
                    if (item.audioName.StartsWith("s0-", StringComparison.Ordinal) || item.audioName.StartsWith("S0-", StringComparison.Ordinal))
                    {
                        dataList_History_S0.Add(item);
                    }
                    else
                    {
                        dataList_History_Audio.Add(item);
                    }
                }
                else if (item.audioName.Contains("[导入]") == true)
                {
                    item.audioName = item.audioName.Replace("[导入]", string.Empty);
                    if (item.audioName.StartsWith("s0-", StringComparison.Ordinal) || item.audioName.StartsWith("S0-", StringComparison.Ordinal))
                    {
                        dataList_Imported_S0.Add(item);
                    }
                    else
                    {
                        dataList_Imported_Audio.Add(item);
                    }
                }

                UI_ListBox_Right.Items.Remove(item);
            }

            // One refresh after the loop rather than one per returned item.
            UpdateListBoxContent();
            UI_Button_Clear.IsEnabled = false;

            // Chart blanked and Window_SizeChanged rerun with zero series, so any fixed chart
            // width or height from the previous series count goes back to auto.
            UI_Chart.Series.Clear();
            Window_SizeChanged(null, null);
        }

        /// <summary>
        /// Puts the selected latest or imported item and the history item with the same plain name
        /// side by side in the right list, replacing whatever was there. The button is enabled only
        /// for DarkCyan items, whose names DeterminItemColor found in the raw history list.
        /// </summary>
        private void UI_Button_CompareToHistory_Click(object sender, RoutedEventArgs e)
        {
            DataPointItem currentItem = (DataPointItem)UI_ListBox_Left.SelectedItem;
            // Stays null when no name in the filtered history list matches.
            DataPointItem historyItem = null;
            if (UI_Button_SwitchType.IsChecked == true)
            {
                // Searches the threshold-filtered history list of the current kind by exact name
                // and takes the first match. The left item is still untagged at this point, so its
                // name compares equal to the plain history name.
                foreach (var item in dataList_History_Audio)
                {
                    if (item.audioName == currentItem.audioName)
                    {
                        historyItem = item;
                        break;
                    }
                }
            }
            else
            {
                foreach (var item in dataList_History_S0)
                {
                    if (item.audioName == currentItem.audioName)
                    {
                        historyItem = item;
                        break;
                    }
                }
            }

            if (historyItem == null)
            {
                return;
            }

            // Runs after the search and before tagging: it returns any earlier right-hand items to
            // their lists, and since both items found above are still in theirs, tagging and
            // moving them afterwards keeps every item in exactly one place.
            UI_Button_Clear_Click(null, null);

            // The history item is always tagged [历史]; the other item gets the tag of the current
            // source, latest or imported.
            historyItem.audioName = "[历史]" + historyItem.audioName;
            if (UI_ComboBox_SwitchContent.SelectedIndex == 0)
            {
                currentItem.audioName = "[本次]" + currentItem.audioName;
            }
            else if (UI_ComboBox_SwitchContent.SelectedIndex == 2)
            {
                currentItem.audioName = "[导入]" + currentItem.audioName;
            }

            UI_ListBox_Right.Items.Add(currentItem);
            UI_ListBox_Right.Items.Add(historyItem);

            // Both objects leave their source lists; Remove or Clear later sends each back by its
            // own tag.
            currentDataList.Remove(currentItem);
            if (UI_Button_SwitchType.IsChecked == true)
            {
                dataList_History_Audio.Remove(historyItem);
            }
            else
            {
                dataList_History_S0.Remove(historyItem);
            }
            UpdateListBoxContent();
            UI_Button_Clear.IsEnabled = true;

            LoadChart();

            UI_Label_Info.Content = string.Empty;
        }

        //---------------------------------------Loading Chart

        private void LoadChart()
        {
            // Ignored until the first data load is done, which also turns away the Checked event
            // that UI_RadioButton_Column raises during initialisation.
            if (allowLoading == true)
            {

                // With an empty right list nothing is loaded and the current series stay as they
                // are; callers that empty the list clear the chart themselves.
                if (UI_ListBox_Right.Items.Count > 0)
                {
                    // White text with a dark shadow for the length of the load;
                    // SetStatusBarInfo_Black restores the normal look in the completed handler.
                    SetStatusBarInfo_White();

                    // Filled on the UI thread inside the worker's Dispatcher.Invoke and read by
                    // the completed handler; only the list matching the checked radio button gets
                    // filled.
                    List<BarSeries> barSeriesList = new List<BarSeries>();
                    List<ColumnSeries> columnSeriesList = new List<ColumnSeries>();

                    // The worker prepares data and reports progress; chart objects are created on
                    // the UI thread through the dispatcher and attached to UI_Chart in
                    // RunWorkerCompleted.
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.WorkerReportsProgress = true;
                    bgw.DoWork += delegate
                    {
                        bgw.ReportProgress(0, "正在加载数据...");

                        double progressValue = 0.0000;
                        // Data preparation covers 0 to 80 of the progress bar, spread over ten
                        // points per right-hand item. Example: 2 items give 80 / 20 = 4 per point,
                        // reaching 40 after the first item and 80 after the second.
                        double progressIncrement = 80.0000 / (UI_ListBox_Right.Items.Count * 10);

                        // One entry per right-hand item: its tagged name, later the series title,
                        // and its ten metric points, in right-list order.
                        List<KeyValuePair<string, List<DataPointItem>>> rootList = new List<KeyValuePair<string, List<DataPointItem>>>();
                        List<DataPointItem> keyList;
                        foreach (DataPointItem currentItem in UI_ListBox_Right.Items)
                        {
                            //DataPoint 1
                            keyList = new List<DataPointItem>();
                            // Every point copies the item's counts and polar map and uses key, the
                            // metric name, as the category axis value, so each category holds one
                            // bar per selected item. value is what gets drawn; displayLabel and
                            // the item_*_Value texts keep the unscaled figures. Points 1, 6 and 7
                            // multiply the percentage by 10: a 2.5% success ratio is drawn at 25
                            // but labelled 2.5%.
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "成功率",
                                    value = currentItem.succeededRatio * 10,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.succeededRatio.ToString() + "%",
                                    item_1 = "三退成功率  ",
                                    item_1_Value = currentItem.succeededRatio.ToString() + "%",
                                    item_2 = "一共播放 ",
                                    item_2_Value = currentItem.totalPlayedCount.ToString() + " 次",
                                    item_3 = "一共三退 ",
                                    item_3_Value = currentItem.succeededCount.ToString() + " 人",
                                    option1 = "（数值越大越好）",
                                    option2 = "**为方便视觉比较，图形被放大了10倍**",
                                    formula = "计算公式:\n    ( 三退人数 / 总收听次数 ) * 100%",
                                    advice = "建议使用三退成功率较高的真相语音。",                                    

                                    sampleRadix = appMainWindow.sampleRadix_Audio.ToString(),
                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            // The cast truncates, so the bar can lag by less than one percent
                            // until the next step.
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 2
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "单位三退用时",
                                    value = currentItem.succeededAverageTime,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.succeededAverageTime.ToString() + "m",
                                    item_1 = "单位三退用时  ",
                                    item_1_Value = currentItem.succeededAverageTime.ToString() + " 分钟",
                                    item_2 = "一共播放 ",
                                    item_2_Value = Math.Round(currentItem.totalPlayedTime / 60, 1).ToString() + " 小时",
                                    item_3 = "一共三退 ",
                                    item_3_Value = currentItem.succeededCount.ToString() + " 人",
                                    option1 = "（数值越小越好）",
                                    option2 = "",
                                    formula = "计算公式:\n    总收听时间 / 总三退人数",
                                    advice = "建议使用单位三退用时较短的真相语音。单位三退用时越短，劝退的效率越高。",

                                    sampleRadix = appMainWindow.sampleRadix_Audio.ToString(),
                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            // Point 2 above draws succeededAverageTime unscaled and shows
                            // totalPlayedTime divided by 60 once more, rounded to one decimal;
                            // GenerateDataList already divided by 60, so a stored 121 appears as
                            // 2.
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 3
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "平均收听时长",
                                    value = currentItem.averageListeningTime,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.averageListeningTime.ToString() + "s",
                                    item_1 = "平均收听时长  ",
                                    item_1_Value = currentItem.averageListeningTime.ToString() + " 秒",
                                    item_2 = "一共播放 ",
                                    item_2_Value = currentItem.totalPlayedCount.ToString() + " 次",
                                    item_3 = "一共播放 ",
                                    item_3_Value = currentItem.totalPlayedTime.ToString() + " 分钟",
                                    option1 = "（数值越大越好）",
                                    option2 = "",
                                    formula = "计算公式:\n    ( 总收听时间 / 总播放次数 ) * 100%",
                                    advice = "平均收听时长越长，世人了解真相越深入。",                                    

                                    sampleRadix = appMainWindow.sampleRadix_Audio.ToString(),
                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            // Point 3 above draws averageListeningTime unscaled and shows the
                            // stored totalPlayedTime as its third figure without further division.
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 4
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "按键三退比重",
                                    value = currentItem.keyConfirmRatio,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.keyConfirmRatio.ToString() + "%",
                                    item_1 = "按键三退比重  ",
                                    item_1_Value = currentItem.keyConfirmRatio.ToString() + "%",
                                    item_2 = "一共三退 ",
                                    item_2_Value = currentItem.succeededCount.ToString() + " 人",
                                    item_3 = "按键三退 ",
                                    item_3_Value = currentItem.succeededByKeyConfirmCount.ToString() + " 人",
                                    option1 = "",
                                    option2 = "",
                                    formula = "计算公式:\n    ( 按键确认三退人数 / 总三退人数 ) * 100%",
                                    advice = "按键确认三退占所有三退的比重。",                                    
                                    
                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            // Points 4 and 5 draw the key-press and oral confirmation shares of
                            // all successes, unscaled.
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 5
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "口头三退比重",
                                    value = currentItem.oralConfirmRatio,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.oralConfirmRatio.ToString() + "%",
                                    item_1 = "口头三退比重  ",
                                    item_1_Value = currentItem.oralConfirmRatio.ToString() + "%",
                                    item_2 = "一共三退 ",
                                    item_2_Value = currentItem.succeededCount.ToString() + " 人",
                                    item_3 = "口头三退 ",
                                    item_3_Value = currentItem.succeededByOralConfirmCount.ToString() + " 人",
                                    option1 = "",
                                    option2 = "",
                                    formula = "计算公式:\n    ( 口头同意三退人数 / 总三退人数 ) * 100%",
                                    advice = "说 \"好\" 或口头同意三退占所有三退的比重。",

                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 6
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "没确认率",
                                    value = currentItem.unconfirmedRatio * 10,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.unconfirmedRatio.ToString() + "%",
                                    item_1 = "没确认率  ",
                                    item_1_Value = currentItem.unconfirmedRatio.ToString() + "%",
                                    item_2 = "一共播放 ",
                                    item_2_Value = currentItem.totalPlayedCount.ToString() + " 次",
                                    item_3 = "没确认 ",
                                    item_3_Value = currentItem.unconfirmedCount.ToString() + " 人",
                                    option1 = "（数值越大越好）",
                                    option2 = "**为方便视觉比较，图形被放大了10倍**",
                                    formula = "计算公式:\n    ( 没确认的人数 / 总播放次数 ) * 100%",
                                    advice = "如果没确认率相对偏高，可考虑通过优化真相语音内容来提高劝退率。",

                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            // Point 6 above is, with points 1 and 7, one of the three drawn ten
                            // times larger than its label.
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 7
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "完整收听率",
                                    value = currentItem.finishListeningRatio * 10,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.finishListeningRatio.ToString() + "%",
                                    item_1 = "完整收听率  ",
                                    item_1_Value = currentItem.finishListeningRatio.ToString() + "%",
                                    item_2 = "一共播放 ",
                                    item_2_Value = currentItem.totalPlayedCount.ToString() + " 次",
                                    item_3 = "完整收听 ",
                                    item_3_Value = currentItem.finishListeningCount.ToString() + " 人",
                                    option1 = "（数值越大越好）",
                                    option2 = "**为方便视觉比较，图形被放大了10倍**",
                                    formula = "计算公式:\n    ( 完整听完的次数 / 总播放次数 ) * 100%",
                                    advice = "由于目前的技术手段的限制，完整收听率并不能精确反映实际的收听情况，仅用作参考。",

                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 8
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "超过3分钟 %",
                                    value = currentItem.greaterThan3mRatio,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.greaterThan3mRatio.ToString() + "%",
                                    item_1 = "收听超过3分钟的占  ",
                                    item_1_Value = currentItem.greaterThan3mRatio.ToString() + "%",
                                    item_2 = "一共播放 ",
                                    item_2_Value = currentItem.totalPlayedCount.ToString() + " 次",
                                    item_3 = "超过3分钟 ",
                                    item_3_Value = currentItem.greaterThan3mCount.ToString() + " 人",
                                    option1 = "（数值越大越好）",
                                    option2 = "",
                                    formula = "计算公式:\n    ( 收听时长超过3分钟的人数 / 总播放次数 ) * 100%",
                                    advice = "收听时长超过3分钟的人数越多，一定程度上说明三退语音的内容比较吸引听众。",

                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            // Points 8 to 10 draw the listening-length shares unscaled, so their
                            // bar length and label agree.
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 9
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "30秒到1分钟 %",
                                    value = currentItem.between30s_1mRatio,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.between30s_1mRatio.ToString() + "%",
                                    item_1 = "收听在30秒-1分钟之间的占  ",
                                    item_1_Value = currentItem.between30s_1mRatio.ToString() + "%",
                                    item_2 = "一共播放 ",
                                    item_2_Value = currentItem.totalPlayedCount.ToString() + " 次",
                                    item_3 = "30秒-1分钟 ",
                                    item_3_Value = currentItem.between30s_1mCount.ToString() + " 人",
                                    option1 = "（数值越小越好）",
                                    option2 = "",
                                    formula = "计算公式:\n    ( 收听时长在30秒与1分钟之间的人数 / 总播放次数 ) * 100%",
                                    advice = "通常收听时长在30秒到1分钟之间的听众基本了解真相语音的背景和大体内容。\n" +
                                             "听众选择挂断电话可能是 \"不想听\" 或  \"不方便听\"，或者拨打时段不太合适。",

                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            //DataPoint 10
                            keyList.Add(
                                new DataPointItem()
                                {
                                    key = "低于30秒 %",
                                    value = currentItem.lessThan30sRatio,
                                    title = currentItem.audioName,
                                    displayLabel = currentItem.lessThan30sRatio.ToString() + "%",
                                    item_1 = "收听低于30秒的占  ",
                                    item_1_Value = currentItem.lessThan30sRatio.ToString() + "%",
                                    item_2 = "一共播放 ",
                                    item_2_Value = currentItem.totalPlayedCount.ToString() + " 次",
                                    item_3 = "收听低于30秒 ",
                                    item_3_Value = currentItem.lessThan30sCount.ToString() + " 人",
                                    option1 = "（数值越小越好）",
                                    option2 = "",
                                    formula = "计算公式:\n    ( 收听时长低于30秒的人数 / 总播放次数 ) * 100%",
                                    advice = "通常收听时长少于30秒的听众很有可能并不了解真相电话的背景和大体内容。\n" +
                                             "听众选择挂断电话可能误认为是骚扰电话，或者拨打时段不太合适。",

                                    polarMapPoints = currentItem.polarMapPoints,
                                    audioName = currentItem.audioName,
                                    totalPlayedCount = currentItem.totalPlayedCount,
                                    totalPlayedTime = currentItem.totalPlayedTime,
                                    succeededCount = currentItem.succeededCount,
                                    unconfirmedCount = currentItem.unconfirmedCount,
                                    droppedByAudienceCount = currentItem.droppedByAudienceCount,
                                    droppedByAutoCallCount = currentItem.droppedByAutoCallCount,
                                    finishListeningCount = currentItem.finishListeningCount,
                                    greaterThan3mCount = currentItem.greaterThan3mCount,
                                    between30s_1mCount = currentItem.between30s_1mCount,
                                    lessThan30sCount = currentItem.lessThan30sCount,
                                    succeededByKeyConfirmCount = currentItem.succeededByKeyConfirmCount,
                                    succeededByOralConfirmCount = currentItem.succeededByOralConfirmCount,
                                    autocallFalseDecision = currentItem.autocallFalseDecision
                                });
                            progressValue += progressIncrement;
                            bgw.ReportProgress((int)progressValue, "正在加载数据...");

                            // Keyed by the tagged name, which becomes the series title and legend
                            // entry.
                            rootList.Add(new KeyValuePair<string, List<DataPointItem>>(currentItem.audioName, keyList));
                            // A 20 ms pause per item: ten selected items add 0.2 s to the load.
                            Thread.Sleep(20);
                        }

                        // Second phase, 80 to 100, covers building one series per item. Example: 4
                        // items give 20 / 4 = 5 per series, ending at 100.
                        progressValue = 80;
                        progressIncrement = 20.0000 / rootList.Count;
                        // Series, styles and resource lookups are WPF objects, so they are created
                        // on the UI thread; the worker blocks here until the delegate has run, and
                        // the progress reports made inside it are handled once the UI thread is
                        // free again.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Only the checked chart type is built; the two radio buttons share
                            // one panel and so one group, so at most one of these branches runs.
                            if (UI_RadioButton_Bar.IsChecked == true)
                            {
                                barSeriesList.Clear();
                                // Position in rootList, and so in the right list, selects the
                                // palette brush.
                                int index = 0;

                                foreach (var item in rootList)
                                {
                                    BarSeries barSeries = new BarSeries();
                                    Style pointStyle = new Style(typeof(BarDataPoint));
                                    // Background from the palette; the border brush is cleared so
                                    // adjacent bars show no outline.
                                    pointStyle.Setters.Add(new Setter(BarDataPoint.BackgroundProperty, colorPallette[index % colorPallette.Length]));
                                    pointStyle.Setters.Add(new Setter(BarDataPoint.BorderBrushProperty, null));
                                    // Data point template with or without the value label,
                                    // following the show-value box. FindResource throws if the key
                                    // is not found in the resource lookup.
                                    if (UI_CheckBox_ShowValue.IsChecked == true)
                                    {
                                        pointStyle.Setters.Add(new Setter(BarDataPoint.TemplateProperty, FindResource("Audio_Template_BarDataPoint_Label")));
                                    }
                                    else
                                    {
                                        pointStyle.Setters.Add(new Setter(BarDataPoint.TemplateProperty, FindResource("Audio_Template_BarDataPoint_NoLabel")));
                                    }

                                    barSeries.Title = item.Key;
                                    barSeries.IsSelectionEnabled = false;
                                    // Bars are laid out by key (metric name) and sized by value,
                                    // both read from each DataPointItem.
                                    barSeries.DependentValueBinding = new Binding("value");
                                    barSeries.IndependentValueBinding = new Binding("key");
                                    barSeries.DataPointStyle = pointStyle;
                                    // ItemsSource is the item's ten points, so each series has one
                                    // bar in each of the ten metric categories.
                                    barSeries.ItemsSource = item.Value;

                                    barSeriesList.Add(barSeries);
                                    index += 1;

                                    progressValue += progressIncrement;
                                    bgw.ReportProgress((int)progressValue, "正在生成图表...");
                                    System.Threading.Thread.Sleep(1);
                                }
                            }

                            // Same construction for vertical columns, using the column data point
                            // templates.
                            if (UI_RadioButton_Column.IsChecked == true)
                            {
                                columnSeriesList.Clear();
                                int index = 0;

                                foreach (var item in rootList)
                                {
                                    ColumnSeries columnSeries = new ColumnSeries();
                                    Style pointStyle = new Style(typeof(ColumnDataPoint));
                                    pointStyle.Setters.Add(new Setter(BarDataPoint.BackgroundProperty, colorPallette[index % colorPallette.Length]));
                                    pointStyle.Setters.Add(new Setter(BarDataPoint.BorderBrushProperty, null));
                                    if (UI_CheckBox_ShowValue.IsChecked == true)
                                    {
                                        pointStyle.Setters.Add(new Setter(BarDataPoint.TemplateProperty, FindResource("Audio_Template_ColumnDataPoint_Label")));
                                    }
                                    else
                                    {
                                        pointStyle.Setters.Add(new Setter(BarDataPoint.TemplateProperty, FindResource("Audio_Template_ColumnDataPoint_NoLabel")));
                                    }

                                    columnSeries.Title = item.Key;
                                    columnSeries.IsSelectionEnabled = false;
                                    columnSeries.DependentValueBinding = new Binding("value");
                                    columnSeries.IndependentValueBinding = new Binding("key");
                                    columnSeries.DataPointStyle = pointStyle;
                                    columnSeries.ItemsSource = item.Value;

                                    columnSeriesList.Add(columnSeries);
                                    index += 1;

                                    progressValue += progressIncrement;
                                    bgw.ReportProgress((int)progressValue, "正在生成图表...");
                                    System.Threading.Thread.Sleep(1);
                                }
                            }
                        }));
                        System.Threading.Thread.Sleep(1);
                        // Reported after the dispatcher call returns; the completed handler then
                        // swaps the series in.
                        bgw.ReportProgress(100, "正在加载图表...");
                    };
                    // Raised on the thread that started the worker, the UI thread here, so label
                    // and bar are set directly.
                    bgw.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e)
                    {
                        UI_Label_Info.Content = e.UserState;
                        UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                    };
                    // Attaches the prepared series to the chart on the UI thread.
                    // Dispatcher.Invoke returns only after its delegate has run, so the
                    // Window_SizeChanged call below already sees the new series count.
                    bgw.RunWorkerCompleted += delegate
                    {
                        UI_Chart.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                                    new Action(delegate
                                    {
                                        UI_Label_Info.Content = "图表加载完毕！";
                                        UI_ProgressBar_Loading.Value = 0;
                                        // Chart template chosen by the hide-title box: one with
                                        // and one without the legend title area.
                                        if (UI_CheckBox_HideTitle.IsChecked == true)
                                        {
                                            UI_Chart.Template = (ControlTemplate)FindResource("ChartTemplate_Without_LegendTitle");
                                        }
                                        else
                                        {
                                            UI_Chart.Template = (ControlTemplate)FindResource("ChartTemplate_With_LegendTitle");
                                        }

                                        // Old series are removed first, so a reload after any
                                        // change replaces the chart rather than adding to it.
                                        UI_Chart.Series.Clear();

                                        if (UI_RadioButton_Bar.IsChecked == true)
                                        {
                                            foreach (var series in barSeriesList)
                                            {
                                                UI_Chart.Series.Add(series);
                                            }
                                        }

                                        if (UI_RadioButton_Column.IsChecked == true)
                                        {
                                            foreach (var series in columnSeriesList)
                                            {
                                                UI_Chart.Series.Add(series);
                                            }
                                        }
                                    }));
                        // Restores the normal status look; the finished message set above stays on
                        // the label.
                        SetStatusBarInfo_Black();
                        // Recomputes the fixed chart width or height for the new number of series.
                        Window_SizeChanged(null, null);
                    };
                    // Returns at once; the chart appears when the completed handler runs.
                    bgw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Determine the color of DataPointItem for having record in audio-history List or not.
        /// </summary>
        /// <param name="option">"Audio" or "S0"</param>
        /// <param name="audioNameString">audioName of the DataPointItem that need to be diagnosed</param>
        /// <returns>brush for the name of the DataPointItem</returns>
        private Brush DeterminItemColor(string option, string audioNameString)
        {
            // Linear scan of the raw, unfiltered history list for the kind named by option,
            // comparing names exactly. A match returns the shared Brushes.DarkCyan, which
            // UI_ListBox_Left_SelectionChanged compares by reference; anything else, including an
            // option other than Audio or S0, yields a new dark grey brush.
            if (option == "Audio")
            {
                foreach (var item in appMainWindow.analysisList_History_Audio)
                {
                    if (item.audioName == audioNameString)
                    {
                        return Brushes.DarkCyan;
                    }
                }
            }

            else if (option == "S0")
            {
                foreach (var item in appMainWindow.analysisList_History_S0)
                {
                    if (item.audioName == audioNameString)
                    {
                        return Brushes.DarkCyan;
                    }
                }
            }

            return new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        /// <summary>
        /// Builds six vertex points for the item's hexagonal map around (104,104), in clockwise
        /// order from the top, 60 degrees apart. Each axis takes one metric divided by its largest
        /// value among history items of the same kind that reach the play-count threshold, scales
        /// it to 100 units and pushes it out by a 4-unit inner radius.
        /// </summary>
        private PointCollection CalculatePolarMapPoints(string option, AudioAnalysisItem audioItem)
        {
            // Only history items at or above the kind's threshold set the maxima, so changing the
            // threshold changes every map.
            List<AudioAnalysisItem> historyList = new List<AudioAnalysisItem>();

            if (option == "Audio")
            {
                foreach (var item in appMainWindow.analysisList_History_Audio)
                {
                    if (item.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                    {
                        historyList.Add(item);
                    }
                }
            }
            else if (option == "S0")
            {
                foreach (var item in appMainWindow.analysisList_History_S0)
                {
                    if (item.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                    {
                        historyList.Add(item);
                    }
                }
            }

            // Centre (104,104), 4-unit inner radius and 100-unit axis length: the farthest vertex
            // lies 104 units from the centre, so every point falls within 0 to 208 on both axes.
            double origin_x = 104;
            double origin_y = 104;
            double standardRadius = 4;
            
            PointCollection currentPoints = new PointCollection();
            
            // With no history item past the threshold there are no maxima, and the else branch
            // returns the bare inner hexagon.
            if (historyList.Count != 0)
            {
                double maxValue_SuccessRatio;
                double maxValue_UnconfirmedRatio;
                double maxValue_AverageListeningTime;
                double maxValue_FinishListeningRatio;
                double maxValue_GreaterThan3mRatio;
                double maxValue_SucceededAverageTime;

                // Ordering descending and taking First yields the maximum; historyList is
                // non-empty in this branch, so First cannot fail.
                maxValue_SuccessRatio = historyList.OrderByDescending(x => x.succeededRatio).ToList().First().succeededRatio;
                // Three cases per axis. Below the maximum the length is proportional: ratio 3
                // against maximum 6 gives 4 + 50, so Y = 104 - 54 = 50. Both zero gives the inner
                // radius only, avoiding 0/0. Otherwise, at or above the maximum, the length is
                // capped at 104, so an item better than all history still stays on the map.
                if (audioItem.succeededRatio < maxValue_SuccessRatio)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x,
                        Y = origin_y - (standardRadius + 100 * audioItem.succeededRatio / maxValue_SuccessRatio)
                    });
                }
                else if ( audioItem.succeededRatio == 0 && maxValue_SuccessRatio == 0)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x,
                        Y = origin_y - standardRadius
                    });
                }
                else
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x,
                        Y = origin_y - (standardRadius + 100)
                    });
                }
                
                // Upper-right axis, 30 degrees above horizontal: the length times √3/2 goes to X
                // and half of it upward in Y. At full length 104 the point is X ≈ 194.07, Y = 52.
                maxValue_UnconfirmedRatio = historyList.OrderByDescending(x => x.unconfirmedRatio).ToList().First().unconfirmedRatio;
                if (audioItem.unconfirmedRatio < maxValue_UnconfirmedRatio)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x + (standardRadius + 100 * audioItem.unconfirmedRatio / maxValue_UnconfirmedRatio) * (Math.Sqrt(3) / 2),
                        Y = origin_y - (standardRadius + 100 * audioItem.unconfirmedRatio / maxValue_UnconfirmedRatio) / 2
                    });
                }
                else if (audioItem.unconfirmedRatio == 0 && maxValue_UnconfirmedRatio == 0)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x + (standardRadius) * (Math.Sqrt(3) / 2),
                        Y = origin_y - (standardRadius) / 2
                    });
                }
                else
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x + (standardRadius + 100) * (Math.Sqrt(3) / 2),
                        Y = origin_y - (standardRadius + 100) / 2
                    });
                }
                
                // Lower-right axis: the same X offset as the previous axis, with the Y offset
                // added instead of subtracted.
                maxValue_AverageListeningTime = historyList.OrderByDescending(x => x.averageListeningTime).ToList().First().averageListeningTime;
                if (audioItem.averageListeningTime < maxValue_AverageListeningTime)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x + (standardRadius + 100 * audioItem.averageListeningTime / maxValue_AverageListeningTime) * (Math.Sqrt(3) / 2),
                        Y = origin_y + (standardRadius + 100 * audioItem.averageListeningTime / maxValue_AverageListeningTime) / 2
                    });
                }
                else if (audioItem.averageListeningTime == 0 && maxValue_AverageListeningTime == 0)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x + (standardRadius) * (Math.Sqrt(3) / 2),
                        Y = origin_y + (standardRadius) / 2
                    });
                }
                else
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x + (standardRadius + 100) * (Math.Sqrt(3) / 2),
                        Y = origin_y + (standardRadius + 100) / 2
                    });
                }
                
                // Straight-down axis for average time per success, with the same three cases.
                maxValue_SucceededAverageTime = historyList.OrderByDescending(x => x.succeededAverageTime).ToList().First().succeededAverageTime;
                if (audioItem.succeededAverageTime < maxValue_SucceededAverageTime)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x,
                        Y = origin_y + (standardRadius + 100 * audioItem.succeededAverageTime / maxValue_SucceededAverageTime)
                    });
                }
                else if (audioItem.succeededAverageTime == 0 && maxValue_SucceededAverageTime == 0)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x,
                        Y = origin_y + (standardRadius)
                    });
                }
                else
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x,
                        Y = origin_y + (standardRadius + 100)
                    });
                }
                

                // Lower-left axis: the X offset is subtracted and the Y offset added.
                maxValue_FinishListeningRatio = historyList.OrderByDescending(x => x.finishListeningRatio).ToList().First().finishListeningRatio;
                if (audioItem.finishListeningRatio < maxValue_FinishListeningRatio)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x - (standardRadius + 100 * audioItem.finishListeningRatio / maxValue_FinishListeningRatio) * (Math.Sqrt(3) / 2),
                        Y = origin_y + (standardRadius + 100 * audioItem.finishListeningRatio / maxValue_FinishListeningRatio) / 2
                    });
                }
                else if (audioItem.finishListeningRatio == 0 && maxValue_FinishListeningRatio == 0)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x - (standardRadius) * (Math.Sqrt(3) / 2),
                        Y = origin_y + (standardRadius) / 2
                    });
                }
                else
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x - (standardRadius + 100) * (Math.Sqrt(3) / 2),
                        Y = origin_y + (standardRadius + 100) / 2
                    });
                }
                

                // Upper-left axis, the last vertex, which sits next to the top point and closes
                // the clockwise sequence.
                maxValue_GreaterThan3mRatio = historyList.OrderByDescending(x => x.greaterThan3mRatio).ToList().First().greaterThan3mRatio;
                if (audioItem.greaterThan3mRatio < maxValue_GreaterThan3mRatio)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x - (standardRadius + 100 * audioItem.greaterThan3mRatio / maxValue_GreaterThan3mRatio) * (Math.Sqrt(3) / 2),
                        Y = origin_y - (standardRadius + 100 * audioItem.greaterThan3mRatio / maxValue_GreaterThan3mRatio) / 2
                    });
                }
                else if (audioItem.greaterThan3mRatio == 0 && maxValue_GreaterThan3mRatio == 0)
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x - (standardRadius) * (Math.Sqrt(3) / 2),
                        Y = origin_y - (standardRadius) / 2
                    });
                }
                else
                {
                    currentPoints.Add(new Point
                    {
                        X = origin_x - (standardRadius + 100) * (Math.Sqrt(3) / 2),
                        Y = origin_y - (standardRadius + 100) / 2
                    });
                }                
            }
            else
            {
                // No reference data: six points on the 4-unit inner radius, at the same angles and
                // in the same order as the scaled case, forming a small regular hexagon.
                currentPoints.Add(new Point
                {
                    X = origin_x,
                    Y = origin_y - standardRadius
                });

                currentPoints.Add(new Point
                {
                    X = origin_x + standardRadius * (Math.Sqrt(3) / 2),
                    Y = origin_y - standardRadius / 2
                });

                currentPoints.Add(new Point
                {
                    X = origin_x + standardRadius * (Math.Sqrt(3) / 2),
                    Y = origin_y + standardRadius / 2
                });

                currentPoints.Add(new Point
                {
                    X = origin_x,
                    Y = origin_y + standardRadius
                });

                currentPoints.Add(new Point
                {
                    X = origin_x - standardRadius * (Math.Sqrt(3) / 2),
                    Y = origin_y + standardRadius / 2
                });

                currentPoints.Add(new Point
                {
                    X = origin_x - standardRadius * (Math.Sqrt(3) / 2),
                    Y = origin_y - standardRadius / 2
                });
            }

            // Always six points in the same order, whichever branch ran.
            return currentPoints;
        }        

        //-----------------------------------------------Chart Style

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every resize, and every caller passing nulls, reruns the layout logic of the
            // overview check box.
            UI_CheckBox_GeneralView_Click(null, null);
        }

        /// <summary>
        /// Sizes the two list boxes to share the window width and, unless the overview box is
        /// checked, gives the chart grid a fixed width or height large enough for all series so the
        /// scroll viewer scrolls instead of squeezing them. It reads Width and Height, the window's
        /// set size, not its rendered size.
        /// </summary>
        private void UI_CheckBox_GeneralView_Click(object sender, RoutedEventArgs e)
        {
            double tempWidth = this.Width;
            double tempHeight = this.Height;
            if (WindowState != System.Windows.WindowState.Normal)
            {
                if (WindowState == System.Windows.WindowState.Maximized)
                {
                    // While maximised, Width and Height still hold the restored size, so the
                    // primary screen's working area plus 16 is used instead; a minimised window
                    // keeps its set size.
                    tempWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width + 16;
                    tempHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height + 16;
                }
            }
            // 140 units are left for the centre buttons and margins; a 960-wide window gives each
            // list (960 - 140) / 2 = 410.
            UI_ListBox_Left.Width = (tempWidth - 140) / 2;
            UI_ListBox_Right.Width = (tempWidth - 140) / 2;

            // Overview mode sets width and height back to NaN (auto), so the chart fits the
            // visible area.
            if (UI_CheckBox_GeneralView.IsChecked == true)
            {
                //Simple View
                UI_Grid_Chart.Width = Double.NaN;
                UI_Grid_Chart.Height = Double.NaN;
            }
            
            //Original View
            else
            {
                // Reset to auto first, so a fixed width from an earlier, larger series count does
                // not linger.
                UI_Grid_Chart.Width = Double.NaN;
                
                // Columns: each series after the first needs 400 more units. Example: 3 series
                // need 898 + 800 = 1698; a 960-wide window has 938 usable (960 - 22), so the grid
                // is fixed at 1698 and scrolls horizontally. A single series keeps the auto width.
                if (UI_RadioButton_Column.IsChecked == true &&
                    UI_Chart.Series.Count > 1 &&
                    tempWidth - 22 <= 898 + (UI_Chart.Series.Count - 1) * 400)
                {
                    UI_Grid_Chart.Width = 898 + (UI_Chart.Series.Count - 1) * 400;
                }                

                UI_Grid_Chart.Height = Double.NaN;
                
                // Bars: each extra series needs 250 more units of height. Example: 3 series need
                // 277 + 500 = 777; a 720-high window leaves 447 (720 - 273), so the grid is fixed
                // at 777 and scrolls vertically.
                if (UI_RadioButton_Bar.IsChecked == true &&
                    UI_Chart.Series.Count > 1 &&
                    tempHeight - 273 <= 277 + (UI_Chart.Series.Count - 1) * 250)
                {
                    UI_Grid_Chart.Height = 277 + (UI_Chart.Series.Count - 1) * 250;
                }
            }
        }
        
        /// <summary>
        /// Checked fires for the button that becomes checked, so switching chart type reloads once.
        /// </summary>
        private void UI_RadioButton_Column_Checked(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        private void UI_RadioButton_Bar_Checked(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        //---------------------------------------Setting

        private void UI_Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            // One preference window is kept on the main window; it is created on first use with
            // this window as owner and reused afterwards.
            if (appMainWindow.preferenceWindow == null)
            {
                appMainWindow.preferenceWindow = new Window_Preference();
                appMainWindow.preferenceWindow.Owner = this;
            }
            appMainWindow.preferenceWindow.Show();
            appMainWindow.preferenceWindow.Activate();

            // Opens on the tab at index 3; the setting button's tooltip ties it to the play-count
            // threshold.
            appMainWindow.preferenceWindow.UI_TabControl.SelectedIndex = 3;
        }

        /// <summary>
        /// Hide-title and show-value both change templates chosen inside LoadChart, so the chart is
        /// rebuilt.
        /// </summary>
        private void UI_CheckBox_HideTitle_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        private void UI_CheckBox_ShowValue_Click(object sender, RoutedEventArgs e)
        {
            LoadChart();
        }

        /// <summary>
        /// These three buttons forward to the main window's side-bar handlers, passing this button
        /// and its event arguments.
        /// </summary>
        private void UI_Button_OpenAudioAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenAudioAnalysisWindow_Click(sender, e);
        }

        private void UI_Button_OpenFourQuadrantAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenFourQuadrantAnalysisWindow_Click(sender, e);
        }

        private void UI_Button_OpenTimeAnalysisWindow_Click(object sender, RoutedEventArgs e)
        {
            appMainWindow.UI_SideBarButton_OpenTimeAnalysisWindow_Click(sender, e);
        }

        
        //---------------------------------------Regenerate DataList According to UserCommand

        /// <summary>
        /// Clear current DataList, Regenerate DataList according to analysisList (generate from AnalysisTable).
        /// </summary>
        /// <param name="option">
        /// "Initial" for generate all data from static variables. Also load historyData from file.
        /// "Reload" for generate all data from static variables.
        /// </param>
        public void GenerateDataList(string option)
        {
            // Rebuilds all six lists on a background worker. Initial first reads both history XML
            // files, when present, into the main window's history lists; Reload uses what is in
            // memory. Each list is rebuilt inside Dispatcher.Invoke, so the UI thread does the
            // work while the worker sequences steps and reports progress from 5 to 100. Any other
            // option rebuilds the lists, but the completed handler does nothing further.
            SetStatusBarInfo_White();

            var bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += delegate
            {
                //Load from hard-disk
                if (option == "Initial")
                {
                    //Load Audio-History
                    if (File.Exists(appMainWindow.appStartupPath + "\\Data\\Analysis_Audio_History.xml"))
                    {
                        // A missing file leaves the main window's history list as it was.
                        bgw.ReportProgress(5, "正在加载: 历史数据（真相语音）...");
                        using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + "\\Data\\Analysis_Audio_History.xml", Encoding.GetEncoding("utf-8")))
                        {
                            XmlSerializer se = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            // Replaces the main window's list object outright rather than merging
                            // into it.
                            appMainWindow.analysisList_History_Audio = (List<AudioAnalysisItem>)se.Deserialize(reader);
                        }
                    }
                    //Load S0-History
                    if (File.Exists(appMainWindow.appStartupPath + "\\Data\\Analysis_S0_History.xml"))
                    {
                        bgw.ReportProgress(10, "正在加载: 历史数据（s0语音）...");
                        using (StreamReader reader = new StreamReader(appMainWindow.appStartupPath + "\\Data\\Analysis_S0_History.xml", Encoding.GetEncoding("utf-8")))
                        {
                            XmlSerializer se = new XmlSerializer(typeof(List<AudioAnalysisItem>));
                            appMainWindow.analysisList_History_S0 = (List<AudioAnalysisItem>)se.Deserialize(reader);
                        }
                    }
                }
                // Short pauses between steps, about 0.5 s in total across the whole worker.
                Thread.Sleep(50);

                //Generate from Memory
                bgw.ReportProgress(15, "正在生成: 本次分析数据（真相语音）...");
                // Runs on the UI thread because these lists feed the left list box and the brushes
                // and PointCollections created here belong to that thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DataPointItem dataItem;

                    // Cleared, not replaced: currentDataList may alias this list, and the alias
                    // stays valid.
                    dataList_Latest_Audio.Clear();
                    foreach (var audioItem in appMainWindow.analysisList_Latest_Audio)
                    {
                        dataItem = new DataPointItem();
                        // Items below the threshold are skipped: with sampleRadix_Audio at 200, an
                        // item played 150 times never reaches the left list. A DataPointItem is
                        // created for every item but kept only when it passes.
                        if (audioItem.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                        {
                            dataItem.title = audioItem.audioName;
                            dataItem.audioName = audioItem.audioName;
                            // Latest items are coloured DarkCyan when the raw history list holds
                            // the same name, which is what enables Compare-to-history for them.
                            dataItem.itemColor = DeterminItemColor("Audio", audioItem.audioName);
                            dataItem.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                            // Number of history items of this kind past the threshold, as text;
                            // the same figure for every item, recounted per item.
                            dataItem.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                            // Map computed against the filtered history maxima; this item's own
                            // values need not be in history.
                            dataItem.polarMapPoints = CalculatePolarMapPoints("Audio", audioItem);
                            dataItem.totalPlayedCount = audioItem.totalPlayedCount;
                            // Stored divided by 60 and rounded to one decimal (Math.Round rounds
                            // halves to even): 7260 becomes 121, and 125 becomes 2.1.
                            dataItem.totalPlayedTime = Math.Round(audioItem.totalPlayedTime / 60, 1);
                            dataItem.succeededCount = audioItem.succeededCount;
                            dataItem.unconfirmedCount = audioItem.unconfirmedCount;
                            dataItem.droppedByAudienceCount = audioItem.droppedByAudienceCount;
                            dataItem.droppedByAutoCallCount = audioItem.droppedByAutoCallCount;
                            dataItem.finishListeningCount = audioItem.finishListeningCount;
                            dataItem.greaterThan3mCount = audioItem.greaterThan3mCount;
                            dataItem.between30s_1mCount = audioItem.between30s_1mCount;
                            dataItem.lessThan30sCount = audioItem.lessThan30sCount;
                            dataItem.succeededByKeyConfirmCount = audioItem.succeededByKeyConfirmCount;
                            dataItem.succeededByOralConfirmCount = audioItem.succeededByOralConfirmCount;
                            dataItem.autocallFalseDecision = audioItem.autocallFalseDecision;

                            dataList_Latest_Audio.Add(dataItem);
                        }
                    }
                    // Count after filtering; UpdateAdvancedChartControl shows the raw count minus
                    // this as the filtered-out figure.
                    audioCount_Latest_Audio = dataList_Latest_Audio.Count;
                }));
                Thread.Sleep(50);


                bgw.ReportProgress(30, "正在生成: 历史分析数据（真相语音）...");
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DataPointItem dataItem;

                    dataList_History_Audio.Clear();
                    foreach (var audioItem in appMainWindow.analysisList_History_Audio)
                    {
                        dataItem = new DataPointItem();
                        if (audioItem.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                        {
                            dataItem.title = audioItem.audioName;
                            dataItem.audioName = audioItem.audioName;
                            // History items are always dark grey, so Compare-to-history stays
                            // disabled for them.
                            dataItem.itemColor = dataItem.itemColor = new SolidColorBrush(Color.FromRgb(50, 50, 50));
                            dataItem.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                            dataItem.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                            dataItem.polarMapPoints = CalculatePolarMapPoints("Audio", audioItem);
                            dataItem.totalPlayedCount = audioItem.totalPlayedCount;
                            dataItem.totalPlayedTime = Math.Round(audioItem.totalPlayedTime / 60, 1);
                            dataItem.succeededCount = audioItem.succeededCount;
                            dataItem.unconfirmedCount = audioItem.unconfirmedCount;
                            dataItem.droppedByAudienceCount = audioItem.droppedByAudienceCount;
                            dataItem.droppedByAutoCallCount = audioItem.droppedByAutoCallCount;
                            dataItem.finishListeningCount = audioItem.finishListeningCount;
                            dataItem.greaterThan3mCount = audioItem.greaterThan3mCount;
                            dataItem.between30s_1mCount = audioItem.between30s_1mCount;
                            dataItem.lessThan30sCount = audioItem.lessThan30sCount;
                            dataItem.succeededByKeyConfirmCount = audioItem.succeededByKeyConfirmCount;
                            dataItem.succeededByOralConfirmCount = audioItem.succeededByOralConfirmCount;
                            dataItem.autocallFalseDecision = audioItem.autocallFalseDecision;

                            dataList_History_Audio.Add(dataItem);
                        }
                    }
                    audioCount_History_Audio = dataList_History_Audio.Count;
                }));
                Thread.Sleep(50);

                //Generate Imported_Audio
                bgw.ReportProgress(45, "正在生成: 导入的分析数据（真相语音）...");
                // Imported items are coloured against history like latest items, so they too can
                // be compared with history.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DataPointItem dataItem;

                    dataList_Imported_Audio.Clear();
                    foreach (var audioItem in appMainWindow.analysisList_Imported_Audio)
                    {
                        dataItem = new DataPointItem();
                        if (audioItem.totalPlayedCount >= appMainWindow.sampleRadix_Audio)
                        {
                            dataItem.title = audioItem.audioName;
                            dataItem.audioName = audioItem.audioName;
                            dataItem.itemColor = DeterminItemColor("Audio", audioItem.audioName);
                            dataItem.sampleRadix = appMainWindow.sampleRadix_Audio.ToString();
                            dataItem.candidateAudioCount = appMainWindow.analysisList_History_Audio.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_Audio).ToString();
                            dataItem.polarMapPoints = CalculatePolarMapPoints("Audio", audioItem);
                            dataItem.totalPlayedCount = audioItem.totalPlayedCount;
                            dataItem.totalPlayedTime = Math.Round(audioItem.totalPlayedTime / 60, 1);
                            dataItem.succeededCount = audioItem.succeededCount;
                            dataItem.unconfirmedCount = audioItem.unconfirmedCount;
                            dataItem.droppedByAudienceCount = audioItem.droppedByAudienceCount;
                            dataItem.droppedByAutoCallCount = audioItem.droppedByAutoCallCount;
                            dataItem.finishListeningCount = audioItem.finishListeningCount;
                            dataItem.greaterThan3mCount = audioItem.greaterThan3mCount;
                            dataItem.between30s_1mCount = audioItem.between30s_1mCount;
                            dataItem.lessThan30sCount = audioItem.lessThan30sCount;
                            dataItem.succeededByKeyConfirmCount = audioItem.succeededByKeyConfirmCount;
                            dataItem.succeededByOralConfirmCount = audioItem.succeededByOralConfirmCount;
                            dataItem.autocallFalseDecision = audioItem.autocallFalseDecision;

                            dataList_Imported_Audio.Add(dataItem);
                        }
                    }
                    audioCount_Imported_Audio = dataList_Imported_Audio.Count;
                }));
                Thread.Sleep(50);

                bgw.ReportProgress(60, "正在生成: 本次分析数据（s0语音）...");
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DataPointItem dataItem;

                    dataList_Latest_S0.Clear();
                    foreach (var audioItem in appMainWindow.analysisList_Latest_S0)
                    {
                        dataItem = new DataPointItem();
                        // S0 lists use sampleRadix_S0 both for this filter and for the history
                        // maxima of the map.
                        if (audioItem.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                        {
                            dataItem.title = audioItem.audioName;
                            dataItem.audioName = audioItem.audioName;
                            dataItem.itemColor = DeterminItemColor("S0", audioItem.audioName);
                            dataItem.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                            dataItem.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                            dataItem.polarMapPoints = CalculatePolarMapPoints("S0", audioItem);
                            dataItem.totalPlayedCount = audioItem.totalPlayedCount;
                            dataItem.totalPlayedTime = Math.Round(audioItem.totalPlayedTime / 60, 1);
                            dataItem.succeededCount = audioItem.succeededCount;
                            dataItem.unconfirmedCount = audioItem.unconfirmedCount;
                            dataItem.droppedByAudienceCount = audioItem.droppedByAudienceCount;
                            dataItem.droppedByAutoCallCount = audioItem.droppedByAutoCallCount;
                            dataItem.finishListeningCount = audioItem.finishListeningCount;
                            dataItem.greaterThan3mCount = audioItem.greaterThan3mCount;
                            dataItem.between30s_1mCount = audioItem.between30s_1mCount;
                            dataItem.lessThan30sCount = audioItem.lessThan30sCount;
                            dataItem.succeededByKeyConfirmCount = audioItem.succeededByKeyConfirmCount;
                            dataItem.succeededByOralConfirmCount = audioItem.succeededByOralConfirmCount;
                            dataItem.autocallFalseDecision = audioItem.autocallFalseDecision;

                            dataList_Latest_S0.Add(dataItem);
                        }
                    }
                    audioCount_Latest_S0 = dataList_Latest_S0.Count;
                }));
                Thread.Sleep(50);

                bgw.ReportProgress(75, "正在生成: 历史分析数据（s0语音）...");
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DataPointItem dataItem;

                    dataList_History_S0.Clear();
                    foreach (var audioItem in appMainWindow.analysisList_History_S0)
                    {
                        dataItem = new DataPointItem();
                        if (audioItem.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                        {
                            dataItem.title = audioItem.audioName;
                            dataItem.audioName = audioItem.audioName;
                            dataItem.itemColor = dataItem.itemColor = new SolidColorBrush(Color.FromRgb(50, 50, 50));
                            dataItem.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                            dataItem.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                            dataItem.polarMapPoints = CalculatePolarMapPoints("S0", audioItem);
                            dataItem.totalPlayedCount = audioItem.totalPlayedCount;
                            dataItem.totalPlayedTime = Math.Round(audioItem.totalPlayedTime / 60, 1);
                            dataItem.succeededCount = audioItem.succeededCount;
                            dataItem.unconfirmedCount = audioItem.unconfirmedCount;
                            dataItem.droppedByAudienceCount = audioItem.droppedByAudienceCount;
                            dataItem.droppedByAutoCallCount = audioItem.droppedByAutoCallCount;
                            dataItem.finishListeningCount = audioItem.finishListeningCount;
                            dataItem.greaterThan3mCount = audioItem.greaterThan3mCount;
                            dataItem.between30s_1mCount = audioItem.between30s_1mCount;
                            dataItem.lessThan30sCount = audioItem.lessThan30sCount;
                            dataItem.succeededByKeyConfirmCount = audioItem.succeededByKeyConfirmCount;
                            dataItem.succeededByOralConfirmCount = audioItem.succeededByOralConfirmCount;
                            dataItem.autocallFalseDecision = audioItem.autocallFalseDecision;

                            dataList_History_S0.Add(dataItem);
                        }
                    }
                    audioCount_History_S0 = dataList_History_S0.Count;
                }));
                Thread.Sleep(50);

                bgw.ReportProgress(90, "正在生成: 导入的分析数据（s0语音）...");
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DataPointItem dataItem;

                    dataList_Imported_S0.Clear();
                    foreach (var audioItem in appMainWindow.analysisList_Imported_S0)
                    {
                        dataItem = new DataPointItem();
                        if (audioItem.totalPlayedCount >= appMainWindow.sampleRadix_S0)
                        {
                            dataItem.title = audioItem.audioName;
                            dataItem.audioName = audioItem.audioName;
                            dataItem.itemColor = DeterminItemColor("S0", audioItem.audioName);
                            dataItem.sampleRadix = appMainWindow.sampleRadix_S0.ToString();
                            dataItem.candidateAudioCount = appMainWindow.analysisList_History_S0.Count(item => item.totalPlayedCount >= appMainWindow.sampleRadix_S0).ToString();
                            dataItem.polarMapPoints = CalculatePolarMapPoints("S0", audioItem);
                            dataItem.totalPlayedCount = audioItem.totalPlayedCount;
                            dataItem.totalPlayedTime = Math.Round(audioItem.totalPlayedTime / 60, 1);
                            dataItem.succeededCount = audioItem.succeededCount;
                            dataItem.unconfirmedCount = audioItem.unconfirmedCount;
                            dataItem.droppedByAudienceCount = audioItem.droppedByAudienceCount;
                            dataItem.droppedByAutoCallCount = audioItem.droppedByAutoCallCount;
                            dataItem.finishListeningCount = audioItem.finishListeningCount;
                            dataItem.greaterThan3mCount = audioItem.greaterThan3mCount;
                            dataItem.between30s_1mCount = audioItem.between30s_1mCount;
                            dataItem.lessThan30sCount = audioItem.lessThan30sCount;
                            dataItem.succeededByKeyConfirmCount = audioItem.succeededByKeyConfirmCount;
                            dataItem.succeededByOralConfirmCount = audioItem.succeededByOralConfirmCount;
                            dataItem.autocallFalseDecision = audioItem.autocallFalseDecision;

                            dataList_Imported_S0.Add(dataItem);
                        }
                    }
                    audioCount_Imported_S0 = dataList_Imported_S0.Count;
                }));
                Thread.Sleep(100);

                // Final report; RunWorkerCompleted follows after the last 100 ms pause.
                bgw.ReportProgress(100, "数据加载成功！");
                Thread.Sleep(100);
            };
            bgw.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e)
            {
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            };
            // Runs on the UI thread once the worker ends; all six lists exist unless it failed.
            bgw.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                SetStatusBarInfo_Black();
                UI_ProgressBar_Loading.Value = 0;

                if (e.Error != null)
                {
                    UI_Label_Info.Content = e.Error.Message;
                    return;
                }

                // Initial opens the gate, enables the source entries that have data and picks the
                // first of latest, imported, history; the resulting SelectionChanged binds
                // currentDataList and fills the left list.
                if (option == "Initial")
                {
                    UI_Label_Info.Content = string.Empty;
                    // Must be set before SelectedIndex changes below, or the SelectionChanged they
                    // trigger would be ignored and the left list would stay empty.
                    allowLoading = true;
                    UpdateComboBoxStatus();

                    if (UI_ComboBoxItem_Latest.IsEnabled == true)
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 0;
                    }

                    else if (UI_ComboBoxItem_Imported.IsEnabled == true)
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 2;
                    }

                    else if (UI_ComboBoxItem_History.IsEnabled == true)
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 1;
                    }

                    else
                    {
                        UI_ComboBox_SwitchContent.SelectedIndex = 1;
                        UI_ComboBox_SwitchContent.Foreground = Brushes.Gainsboro;
                    }
                    // Called with nulls to set Add, Remove and Compare-to-history for the empty
                    // selections.
                    UI_ListBox_Left_SelectionChanged(null, null);
                    UI_ListBox_Right_SelectionChanged(null, null);
                }

                else if (option == "Reload")
                {
                    // Reload: the label reports the threshold update. The right list is then
                    // emptied without returning its items, since the six lists have just been
                    // rebuilt from the main window's data and already hold new items for every
                    // name.
                    UI_Label_Info.Content = "（拨打基数门限已更新！）";
                    UpdateAdvancedChartControl();

                    UI_Chart.Series.Clear();
                    // Chart cleared and layout reset while there are no series, so any fixed chart
                    // size goes back to auto.
                    Window_SizeChanged(null, null);

                    UI_ListBox_Right.Items.Clear();
                    UI_Button_Clear.IsEnabled = false;

                    // Re-sorts and re-filters the list currentDataList points at, which the
                    // clear-and-refill kept as the same object.
                    UpdateListBoxContent();
                }
            };
            bgw.RunWorkerAsync();
        }

        //---------------------------------------Windows Events

        private void Window_Initialized(object sender, EventArgs e)
        {           
            // Takes the main window's font so both windows render text alike.
            this.FontFamily = appMainWindow.FontFamily;
            
            //Initialize UI
            allowLoading = false;
            // These assignments fire SelectionChanged and Checked handlers while allowLoading is
            // still false, so they set control state without loading lists or charts. Checked
            // selects the first kind's lists.
            UI_Button_SwitchType.IsChecked = true;
            UI_ComboBox_SwitchOrder.SelectedIndex = 0;
            UI_ListBox_Left.ItemsSource = null;
            UI_ListBox_Right.ItemsSource = null;
            UI_ListBox_Left.SelectedIndex = -1;
            UI_ListBox_Right.SelectedIndex = -1;
            UI_Button_Clear.IsEnabled = false;
            // Column chart by default; its Checked handler calls LoadChart, which the gate turns
            // away.
            UI_RadioButton_Column.IsChecked = true;
            UI_CheckBox_ShowValue.IsChecked = true;

            //ToolTip
            UI_ComboBox_SwitchContent.ToolTip = "您可以通过切换分析数据，来实现不同类型数据间的比较分析。\n" +
                                                "例如：您可以将\" 本次分析数据\" 中的某个语音，与 \"历史累计数据\" 中的某个语音进行比较。";
            UI_Image_ToolTip_LeftListBox.ToolTip = "当切换到 \"本次分析数据\" 或 \"导入的数据\" 时:\n"+
                                                   "显示为 \"绿色\" 的条目表示该语音在历史累计数据中有记录。\n"+
                                                   "选中后，点击 \"与历史比较\" 按钮，即可快速进行对比分析。";
            UI_CheckBox_ShowValue.ToolTip = "在图表中显示具体的数值";
            UI_CheckBox_HideTitle.ToolTip = "隐藏图表右侧的标题，可以有效增加图表数据的显示面积";
            UI_CheckBox_GeneralView.ToolTip = "压缩图表显示区域，方便浏览数据概貌";
            UI_Button_OpenAudioAnalysisWindow.ToolTip = "打开/切换 \"真相语音 - 统计分析\" 窗口";
            UI_Button_OpenFourQuadrantAnalysisWindow.ToolTip = "打开/切换 \"真相语音 - 四象限分析\" 窗口";
            UI_Button_OpenTimeAnalysisWindow.ToolTip = "打开/切换 \"拨打时段 - 统计分析\" 窗口";
            UI_Image_SampleRadixThreshold.ToolTip = "拨打基数门限\n\n" +
                                                    "（默认为0，建议设置为200以上）\n" +
                                                    "修改拨打基数门限，可以滤掉拨打次数低于拨打基数门限值的语音，同时影响鼠标悬停提示中 \"六向图\" 的数据展示。\n\n" +
                                                    "当累积拨打次数过低时，可能导致成功三退的三退成功率（或其他参数）过高（低）。这样会严重影响 \"六向图\" 的可参考性。\n" +
                                                    "为了避免这种情况，设置一个门限值，累计拨打次数超过门限值的语音才会被用来对比参考，低于门限值的语音会被忽略。\n\n" +
                                                    "理论上，拨打基数越高，统计的数据越具有参考性。\n" + 
                                                    "经验上，一般拨打基数超过200时的统计数据，与拨打基数为100万时的数据相比，误差在15%以内（仅供参考）。";
            UI_Image_History.ToolTip = "历史累计数据 被当前拨打基数门限 过滤后的结果。\n" +
                                       "（结果中的最佳参数，用来作为 \"六向图\" 各方向的峰值参考）\n\n" +
                                       "蓝色数字（左）:\n    表示在历史累计数据中，累计拨打次数超过 \"拨打基数门限\" 的语音数量。\n\n" +
                                       "红色数字（右）:\n    表示被 \"拨打基数门限\" 过滤掉的语音数量。\n\n" +
                                       "历史累计数据总语音数量为二者的加和。";
            UI_Image_Current.ToolTip = "当前数据（根据左上角的两个切换选项而定）被当前拨打基数门限 过滤后的结果。\n\n" +
                                       "蓝色数字（左）:\n    表示在当前数据中，累计拨打次数超过 \"拨打基数门限\" 的语音数量。\n\n" +
                                       "红色数字（右）:\n    表示被 \"拨打基数门限\" 过滤掉的语音数量。\n\n" +
                                       "当前数据总语音数量为二者的加和。";
            UI_Button_Setting.ToolTip = "设置 拨打基数门限";
            UI_Button_SwitchType.ToolTip = "切换语音种类：\"真相语音\" 或 \"s0语音\"\n" +
                                           "您不可以在 “真相语音” 与 “s0语音” 之间进行比较分析，当语音类型切换后，所有数据将从置。";

            // Starts the asynchronous first load; this returns before the data is ready, and the
            // completed handler finishes the setup.
            GenerateDataList("Initial");
        }

        /// <summary>
        /// Hands focus back to the main window and clears its reference to this window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            appMainWindow.Focus();
            appMainWindow.audioCompareWindow = null;
        }

        /// <summary>
        /// Loading look: white text with a black shadow, readable over the progress bar.
        /// </summary>
        private void SetStatusBarInfo_White()
        {
            UI_Label_Info.Foreground = Brushes.White;
            UI_Label_InfoShadow.Color = Color.FromRgb(0, 0, 0);
        }

        /// <summary>
        /// Normal look: dark grey text with a light shadow.
        /// </summary>
        private void SetStatusBarInfo_Black()
        {
            UI_Label_Info.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
            UI_Label_InfoShadow.Color = Color.FromRgb(241, 246, 250);
        }

        /// <summary>
        /// All three entries are disabled first, then each is re-enabled if the main window's raw
        /// list for the toggled kind is non-empty. The check uses the unfiltered lists, so an entry
        /// can be enabled while every item in it is below the threshold and the left list is empty.
        /// </summary>
        private void UpdateComboBoxStatus()
        {
            UI_ComboBoxItem_Latest.IsEnabled = false;
            UI_ComboBoxItem_History.IsEnabled = false;
            UI_ComboBoxItem_Imported.IsEnabled = false;

            if (UI_Button_SwitchType.IsChecked == true)
            {
                UI_ComboBoxItem_Latest.IsEnabled = appMainWindow.analysisList_Latest_Audio.Count > 0;
                UI_ComboBoxItem_History.IsEnabled = appMainWindow.analysisList_History_Audio.Count > 0;
                UI_ComboBoxItem_Imported.IsEnabled = appMainWindow.analysisList_Imported_Audio.Count > 0;
            }
            else
            {
                UI_ComboBoxItem_Latest.IsEnabled = appMainWindow.analysisList_Latest_S0.Count > 0;
                UI_ComboBoxItem_History.IsEnabled = appMainWindow.analysisList_History_S0.Count > 0;
                UI_ComboBoxItem_Imported.IsEnabled = appMainWindow.analysisList_Imported_S0.Count > 0;
            }
        }

        /// <summary>
        /// Fills the threshold and count labels for the current source and kind. The history row
        /// always shows passing and filtered-out history counts; the current row shows the same for
        /// latest or imported data, and grey dashes when history itself is selected. An index of -1
        /// leaves all labels unchanged.
        /// </summary>
        private void UpdateAdvancedChartControl()
        {
            int selectedLeftListContent = UI_ComboBox_SwitchContent.SelectedIndex;
            switch (selectedLeftListContent)
            {
                case 0:
                    if (UI_Button_SwitchType.IsChecked == true)
                    {
                        UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                        UI_Label_AudioCount_History.Content = audioCount_History_Audio;
                        // Filtered-out count is the raw list size minus the count that passed: 40
                        // history items with 31 at or above the threshold show 31 and 9.
                        UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - audioCount_History_Audio;
                        UI_Label_AudioCount_Current.Content = audioCount_Latest_Audio;
                        UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Latest_Audio.Count - audioCount_Latest_Audio;
                        UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                        UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    }
                    else
                    {
                        UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                        UI_Label_AudioCount_History.Content = audioCount_History_S0;
                        UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - audioCount_History_S0;
                        UI_Label_AudioCount_Current.Content = audioCount_Latest_S0;
                        UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Latest_S0.Count - audioCount_Latest_S0;
                        UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                        UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    }
                    break;
                case 1:
                    if (UI_Button_SwitchType.IsChecked == true)
                    {                        
                        UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                        UI_Label_AudioCount_History.Content = audioCount_History_Audio;
                        UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - audioCount_History_Audio;
                        // History already has its own row, so the current row is blanked with
                        // dashes.
                        UI_Label_AudioCount_Current.Content = "-";
                        UI_Label_FilteredCount_Current.Content = "-";
                        UI_Label_AudioCount_Current.Foreground = Brushes.DarkGray;
                        UI_Label_FilteredCount_Current.Foreground = Brushes.DarkGray;
                    }
                    else
                    {
                        UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                        UI_Label_AudioCount_History.Content = audioCount_History_S0;
                        UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - audioCount_History_S0;
                        UI_Label_AudioCount_Current.Content = "-";
                        UI_Label_FilteredCount_Current.Content = "-";
                        UI_Label_AudioCount_Current.Foreground = Brushes.DarkGray;
                        UI_Label_FilteredCount_Current.Foreground = Brushes.DarkGray;
                    }
                    break;
                case 2:
                    if (UI_Button_SwitchType.IsChecked == true)
                    {
                        UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_Audio;
                        UI_Label_AudioCount_History.Content = audioCount_History_Audio;
                        UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_Audio.Count - audioCount_History_Audio;
                        // Imported source: the same figures, taken from the imported lists.
                        UI_Label_AudioCount_Current.Content = audioCount_Imported_Audio;
                        UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Imported_Audio.Count - audioCount_Imported_Audio;
                        UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                        UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    }
                    else
                    {
                        UI_Label_SampleRadix.Content = appMainWindow.sampleRadix_S0;
                        UI_Label_AudioCount_History.Content = audioCount_History_S0;
                        UI_Label_FilteredCount_History.Content = appMainWindow.analysisList_History_S0.Count - audioCount_History_S0;
                        UI_Label_AudioCount_Current.Content = audioCount_Imported_S0;
                        UI_Label_FilteredCount_Current.Content = appMainWindow.analysisList_Imported_S0.Count - audioCount_Imported_S0;
                        UI_Label_AudioCount_Current.Foreground = Brushes.RoyalBlue;
                        UI_Label_FilteredCount_Current.Foreground = Brushes.Firebrick;
                    }
                    break;
            }
        }
    }
}
