/*
 * Draws the chart for the selected list and tab on a BackgroundWorker. It writes the chosen metric
 * and tooltip texts into each DataPointItem of currentDataList and sorts that list in place. Then,
 * on the UI thread, it builds a styled BarSeries or ColumnSeries over a copy of the list.
 * Completion puts the series into UI_Chart, resets the status bar and resizes the chart grid
 * through Window_SizeChanged. It runs only after the initial load has set allowLoading and while
 * hasNoData is false, and it reads selectedTabIndex and selectedOrderIndex instead of the
 * controls.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;

namespace AutoCallAssistant
{
    public partial class Window_AudioAnalysis : Window
    {
        /// <summary>
        /// Every chart option, tab, order and list change ends up here. Each call replaces the
        /// chart's series with a new one.
        /// </summary>
        private void LoadChart()
        {
            // Both flags must allow drawing; otherwise nothing happens, not even a status message.
            if (this.allowLoading == true && this.hasNoData == false)
            {
                SetStatusBarInfo_White();
                // Both series are created on the UI thread before the worker starts. They are
                // configured only inside the Dispatcher.Invoke block below and added to the chart
                // on completion.
                BarSeries barSeries = new BarSeries();
                ColumnSeries columnSeries = new ColumnSeries();

                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;
                bgw.DoWork += new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
                {
                    bgw.ReportProgress(0, "正在加载中...");
                    double progressValue = 0;
                    // Spreads 80 progress points across items; 40 items give 2 each. An empty list
                    // makes the step infinite, but the loops then never add it.
                    double progressStep = (80.0 / this.currentDataList.Count);
                    // Every case writes the same fields: key, value, title, displayLabel, three
                    // label and value pairs, two option texts, a formula and advice. Only the
                    // metric and texts differ, so after this switch value holds the tab's metric
                    // for sorting, filtering and binding.
                    switch (selectedTabIndex)
                    {
                        case 0:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.succeededRatio;
                                item.title = item.audioName;
                                // The label appends a unit: % for ratios, m for tab 1 and s for
                                // tab 2.
                                item.displayLabel = item.succeededRatio.ToString() + "%";
                                item.item_1 = "三退成功率  ";
                                item.item_1_Value = item.succeededRatio.ToString() + "%";
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "一共三退 ";
                                item.item_3_Value = item.succeededCount.ToString() + " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 三退人数 / 总收听次数 ) * 100%";
                                item.advice = "建议使用三退成功率较高的真相语音。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 1:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.succeededAverageTime;
                                item.title = item.audioName;
                                item.displayLabel = item.succeededAverageTime.ToString() + "m";
                                item.item_1 = "单位三退用时  ";
                                item.item_1_Value = item.succeededAverageTime.ToString() + " 分钟";
                                item.item_2 = "一共播放 ";
                                // The point's totalPlayedTime is divided by 60 once more and
                                // rounded to one decimal, shown in hours; 125.5 becomes 2.1.
                                item.item_2_Value = Math.Round((item.totalPlayedTime / 60), 1).ToString() + " 小时";
                                item.item_3 = "一共三退 ";
                                item.item_3_Value = item.succeededCount.ToString() + " 人";
                                item.option1 = "（数值越小越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    总收听时间 / 总三退人数";
                                item.advice = "建议使用单位三退用时较短的真相语音。单位三退用时越短，劝退的效率越高。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 2:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.averageListeningTime;
                                item.title = item.audioName;
                                item.displayLabel = item.averageListeningTime.ToString() + "s";
                                item.item_1 = "平均收听时长  ";
                                item.item_1_Value = item.averageListeningTime.ToString() + " 秒";
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "一共播放 ";
                                // Shows the point's stored totalPlayedTime as it is, with a
                                // minutes label.
                                item.item_3_Value = item.totalPlayedTime.ToString() + " 分钟";
                                item.option1 = "（数值越大越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 总收听时间 / 总播放次数 ) * 100%";
                                item.advice = "平均收听时长越长，世人了解真相越深入。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 3:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.keyConfirmRatio;
                                item.title = item.audioName;
                                item.displayLabel = item.keyConfirmRatio.ToString() + "%";
                                item.item_1 = "按键三退比重  ";
                                item.item_1_Value = item.keyConfirmRatio.ToString() + "%";
                                item.item_2 = "一共三退 ";
                                item.item_2_Value = item.succeededCount.ToString() + " 人";
                                item.item_3 = "按键三退 ";
                                item.item_3_Value = item.succeededByKeyConfirmCount.ToString() + " 人";
                                item.option1 = string.Empty;
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 按键确认三退人数 / 总三退人数 ) * 100%";
                                item.advice = "按键确认三退占所有三退的比重。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 4:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.oralConfirmRatio;
                                item.title = item.audioName;
                                item.displayLabel = item.oralConfirmRatio.ToString() + "%";
                                item.item_1 = "口头三退比重  ";
                                item.item_1_Value = item.oralConfirmRatio.ToString() + "%";
                                item.item_2 = "一共三退 ";
                                item.item_2_Value = item.succeededCount.ToString() + " 人";
                                item.item_3 = "口头三退 ";
                                item.item_3_Value = item.succeededByOralConfirmCount.ToString() + " 人";
                                item.option1 = string.Empty;
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 口头同意三退人数 / 总三退人数 ) * 100%";
                                item.advice = "说 \"好\" 或口头同意三退占所有三退的比重。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 5:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.unconfirmedRatio;
                                item.title = item.audioName;
                                item.displayLabel = item.unconfirmedRatio.ToString() + "%";
                                item.item_1 = "没确认率  ";
                                item.item_1_Value = item.unconfirmedRatio.ToString() + "%";
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "没确认 ";
                                item.item_3_Value = item.unconfirmedCount.ToString() + " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 没确认的人数 / 总播放次数 ) * 100%";
                                item.advice = "如果没确认率相对偏高，可考虑通过优化真相语音内容来提高劝退率。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 6:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.finishListeningRatio;
                                item.title = item.audioName;
                                item.displayLabel = item.finishListeningRatio.ToString() + "%";
                                item.item_1 = "完整收听率  ";
                                item.item_1_Value = item.finishListeningRatio.ToString() + "%";
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "完整收听 ";
                                item.item_3_Value = item.finishListeningCount.ToString() + " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 完整听完的次数 / 总播放次数 ) * 100%";
                                item.advice = "由于目前的技术手段的限制，完整收听率并不能精确反映实际的收听情况，仅用作参考。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 7:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.greaterThan3mRatio;
                                item.title = item.audioName;
                                item.displayLabel = item.greaterThan3mRatio.ToString() + "%";
                                item.item_1 = "收听超过3分钟的占  ";
                                item.item_1_Value = item.greaterThan3mRatio.ToString() + "%";
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "超过3分钟 ";
                                item.item_3_Value = item.greaterThan3mCount.ToString() + " 人";
                                item.option1 = "（数值越大越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 收听时长超过3分钟的人数 / 总播放次数 ) * 100%";
                                item.advice = "收听时长超过3分钟的人数越多，一定程度上说明三退语音的内容比较吸引听众。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 8:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.between30s_1mRatio;
                                item.title = item.audioName;
                                item.displayLabel = item.between30s_1mRatio.ToString() + "%";
                                item.item_1 = "收听在30秒-1分钟之间的占  ";
                                item.item_1_Value = item.between30s_1mRatio.ToString() + "%";
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "30秒-1分钟 ";
                                item.item_3_Value = item.between30s_1mCount.ToString() + " 人";
                                item.option1 = "（数值越小越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 收听时长在30秒与1分钟之间的人数 / 总播放次数 ) * 100%";
                                item.advice = "通常收听时长在30秒到1分钟之间的听众基本了解真相语音的背景和大体内容。" + '\n' + "听众选择挂断电话可能是 \"不想听\" 或  \"不方便听\"，或者拨打时段不太合适。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                        case 9:
                            foreach (DataPointItem item in this.currentDataList)
                            {
                                item.key = item.audioName;
                                item.value = item.lessThan30sRatio;
                                item.title = item.audioName;
                                item.displayLabel = item.lessThan30sRatio.ToString() + "%";
                                item.item_1 = "收听低于30秒的占  ";
                                item.item_1_Value = item.lessThan30sRatio.ToString() + "%";
                                item.item_2 = "一共播放 ";
                                item.item_2_Value = item.totalPlayedCount.ToString() + " 次";
                                item.item_3 = "收听低于30秒 ";
                                item.item_3_Value = item.lessThan30sCount.ToString() + " 人";
                                item.option1 = "（数值越小越好）";
                                item.option2 = string.Empty;
                                item.formula = "计算公式:\n    ( 收听时长低于30秒的人数 / 总播放次数 ) * 100%";
                                item.advice = "通常收听时长少于30秒的听众很有可能并不了解真相电话的背景和大体内容。" + '\n' + "听众选择挂断电话可能误认为是骚扰电话，或者拨打时段不太合适。";
                                progressValue += progressStep;
                                bgw.ReportProgress((int)progressValue, "正在加载数据...");
                            }
                            break;
                    }
                    // Pause before the sort so the 80% step is visible.
                    Thread.Sleep(50);
                    bgw.ReportProgress(80, "正在调整排序...");
                    // Sorting happens on the worker thread and in place. The chosen order stays in
                    // the display list for later tabs and for the summary table until the next
                    // sort. List.Sort is not stable, so items with equal values may swap between
                    // redraws. Example: ascending turns values 3, 1, 2 into 1, 2, 3.
                    if (selectedOrderIndex == 0)
                    {
                        currentDataList.Sort(new Comparison<DataPointItem>(delegate(DataPointItem x, DataPointItem y)
                        {
                            return x.value.CompareTo(y.value);
                        }));
                    }
                    else if (selectedOrderIndex == 1)
                    {
                        currentDataList.Sort(new Comparison<DataPointItem>(delegate(DataPointItem x, DataPointItem y)
                        {
                            // Arguments are swapped to give descending order.
                            return y.value.CompareTo(x.value);
                        }));
                    }
                    else if (selectedOrderIndex == 2)
                    {
                        currentDataList.Sort(new Comparison<DataPointItem>(delegate(DataPointItem x, DataPointItem y)
                        {
                            // string.Compare is culture-sensitive and puts a null key before any
                            // text.
                            return string.Compare(x.key, y.key);
                        }));
                    }

                    // Everything here reads check boxes and builds WPF objects, so it must run on
                    // the UI thread. ReportProgress calls inside this block are posted to that
                    // same thread, so their messages show only after the block returns.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Thread.Sleep(50);
                        bgw.ReportProgress(90, "正在创建图表...");
                        // The filter runs after the metric and sort, so it removes the zero items
                        // of the current tab in the current order.
                        if ((bool)UI_CheckBox_HideZeroValueItem.IsChecked)
                        {
                            currentSource = GenerateNewListWithNoneZeroData();
                        }
                        else { currentSource = GenerateNewList(); }
                        Thread.Sleep(50);
                        bgw.ReportProgress(95, "正在创建图表...");

                        // 自定义一个Style, 应用到条状图
                        if ((bool)UI_RadioButton_Bar.IsChecked)
                        {                        
                            // One style per chart type: CornflowerBlue fill and no border. The
                            // template comes from a resource with or without a value label.
                            Style barStyle = new Style(typeof(BarDataPoint));
                            barStyle.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.CornflowerBlue));
                            barStyle.Setters.Add(new Setter(Control.BorderBrushProperty, null));
                            if ((bool)UI_CheckBox_ShowValue.IsChecked)
                            {
                                barStyle.Setters.Add(new Setter(Control.TemplateProperty, FindResource("Audio_Template_BarDataPoint_Label")));
                            }
                            else { barStyle.Setters.Add(new Setter(Control.TemplateProperty, FindResource("Audio_Template_BarDataPoint_NoLabel"))); }
                            barSeries.DataPointStyle = barStyle;
                            barSeries.IsSelectionEnabled = true;
                            // The series reads value for bar length and key (the audio name) for
                            // the category axis.
                            barSeries.DependentValueBinding = new System.Windows.Data.Binding("value");
                            barSeries.IndependentValueBinding = new System.Windows.Data.Binding("key");
                            // Bound to the copy in currentSource, never to currentDataList itself.
                            barSeries.ItemsSource = currentSource;
                        }

                        // 自定义一个Style, 应用到柱状图
                        if ((bool)UI_RadioButton_Column.IsChecked)
                        {
                            Style columnStyle = new Style(typeof(ColumnDataPoint));
                            columnStyle.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.CornflowerBlue));
                            columnStyle.Setters.Add(new Setter(Control.BorderBrushProperty, null));
                            if ((bool)UI_CheckBox_ShowValue.IsChecked)
                            {
                                columnStyle.Setters.Add(new Setter(Control.TemplateProperty, FindResource("Audio_Template_ColumnDataPoint_Label")));
                            }
                            else { columnStyle.Setters.Add(new Setter(Control.TemplateProperty, FindResource("Audio_Template_ColumnDataPoint_NoLabel"))); }
                            columnSeries.DataPointStyle = columnStyle;
                            columnSeries.IsSelectionEnabled = true;
                            columnSeries.DependentValueBinding = new System.Windows.Data.Binding("value");
                            columnSeries.IndependentValueBinding = new System.Windows.Data.Binding("key");
                            columnSeries.ItemsSource = currentSource;
                        }
                    }));
                    Thread.Sleep(50);
                    bgw.ReportProgress(100, "正在加载图表...");
                }
                );
                
                // Runs on the UI thread: 0 at start, up to 80 while filling, then 80, 90, 95 and
                // 100.
                bgw.ProgressChanged += new ProgressChangedEventHandler(delegate(object sender2, ProgressChangedEventArgs e2)
                {
                    UI_Label_Info.Content = e2.UserState;
                    UI_ProgressBar_Loading.Value = e2.ProgressPercentage;
                }
            );

                // Runs on the UI thread after DoWork. It swaps the series, restores the status
                // text and recomputes the chart size for the new item count.
                bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    this.UI_Chart.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => 
                    {
                        // The chart template is taken from resources on every draw.
                        this.UI_Chart.Template = (ControlTemplate)this.FindResource("ChartTemplate_Without_LegendTitle");
                        // Clearing first leaves exactly one series on the chart, even when the
                        // chart type changes.
                        this.UI_Chart.Series.Clear();

                        if ((bool)UI_RadioButton_Bar.IsChecked)
                        {
                            this.UI_Chart.Series.Add(barSeries);
                        }
                        if ((bool)UI_RadioButton_Column.IsChecked)
                        {
                            this.UI_Chart.Series.Add(columnSeries);
                        }
                    }));
                    
                    SetStatusBarInfo_Black();
                    // A threshold change is announced on a single finished chart, then the flag is
                    // cleared.
                    if (this.sampleRadixJustUpdated == true)
                    {
                        UI_Label_Info.Content = "图表加载完毕！（拨打基数门限已更新！）";
                        this.sampleRadixJustUpdated = false;
                    }
                    else
                    {
                        UI_Label_Info.Content = "图表加载完毕！";
                    }
                    // The bar is emptied once the chart is in place.
                    UI_ProgressBar_Loading.Value = 0;
                    // currentSource may have grown or shrunk, so the chart grid size is
                    // recalculated for the new count.
                    Window_SizeChanged(null, null);
                });
                bgw.RunWorkerAsync();
            }
        }
    }
}
