/*
 * Stand-in for the WPF Toolkit's charting assembly (System.Windows.Controls.DataVisualization.Toolkit),
 * which the package registry does not serve. It holds only the members AutoCallAssistant calls and
 * draws nothing: the chart windows still build their series, lists, tables and files.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
        public Collection<object> Series { get; } = new Collection<object>();
    }

    public abstract class DataPointSeries : Control
    {
        public object Title { get; set; }
        public bool IsSelectionEnabled { get; set; }
        public Binding DependentValueBinding { get; set; }
        public Binding IndependentValueBinding { get; set; }
        public Style DataPointStyle { get; set; }
        public IEnumerable ItemsSource { get; set; }
    }

    public class BarSeries : DataPointSeries { }
    public class ColumnSeries : DataPointSeries { }
    public class ScatterSeries : DataPointSeries { }

    public abstract class DefinitionSeries : Control
    {
        public Collection<SeriesDefinition> SeriesDefinitions { get; } = new Collection<SeriesDefinition>();
    }

    public class StackedBarSeries : DefinitionSeries { }
    public class StackedColumnSeries : DefinitionSeries { }
    public class StackedAreaSeries : DefinitionSeries { }

    public class SeriesDefinition
    {
        public object Title { get; set; }
        public string DependentValuePath { get; set; }
        public string IndependentValuePath { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public Style DataPointStyle { get; set; }
        public Style DataShapeStyle { get; set; }
    }

    public class BarDataPoint : Control { }
    public class ColumnDataPoint : Control { }
    public class ScatterDataPoint : Control { }
    public class AreaDataPoint : Control { }
}
