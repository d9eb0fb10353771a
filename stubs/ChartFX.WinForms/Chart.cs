// Stand-in for the ChartFX for WinForms chart control, a commercial renderer that no package
// registry serves. It keeps the settings the program reads back (axes, field maps, series) and
// draws nothing. See README.md.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ChartFX.WinForms.Adornments;
using ChartFX.WinForms.DataProviders;

namespace ChartFX.WinForms
{
    public enum FieldUsage { NotUsed, XValue, Value }
    public enum AxisFormat { Number, Custom }
    public enum DockArea { Top, Bottom, Left, Right }
    public enum FillMode { Solid, Gradient, LargeGradient }
    public enum AxesStyle { None, Flat, Boxed }
    public enum MarkerShape { None, Rect, Circle }

    /// <summary>
    /// A WinForms control, so that a WindowsFormsHost can hold it.
    /// </summary>
    public class Chart : Control
    {
        public Chart()
        {
            Data = new DataValues();
            AxisX = new Axis();
            AxisY = new Axis();
            AxisY2 = new Axis();
            LegendBox = new LegendBox();
            AllSeries = new AllSeriesAttributes();
            Series = new List<SeriesAttributes>();
            DataSourceSettings = new DataSourceSettings(this);
        }

        public DataValues Data { get; private set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Axis AxisY2 { get; private set; }
        public LegendBox LegendBox { get; private set; }
        public AllSeriesAttributes AllSeries { get; private set; }
        public DataSourceSettings DataSourceSettings { get; private set; }

        /// <summary>
        /// One series for each field map used as a value, in the order of the field maps.
        /// </summary>
        public List<SeriesAttributes> Series { get; private set; }

        public Color PageColor { get; set; }
        public Color PlotAreaColor { get; set; }
        public SimpleBorder Border { get; set; }
        public GradientBackground Background { get; set; }
        public AxesStyle AxesStyle { get; set; }
        public string Palette { get; set; }

        public object DataSource
        {
            get { return DataSourceSettings.DataSource; }
            set { DataSourceSettings.DataSource = value; }
        }

        /// <summary>
        /// Nothing is drawn, so there is no scale to work out from the data.
        /// </summary>
        public void RecalculateScale()
        {
        }

        /// <summary>
        /// Existing series keep their text, visibility, axis and line; series are only added or
        /// dropped at the end.
        /// </summary>
        internal void BuildSeries()
        {
            int count = 0;
            foreach (FieldMap field in DataSourceSettings.Fields)
            {
                if (field.Usage != FieldUsage.Value)
                    continue;
                if (count == Series.Count)
                    Series.Add(new SeriesAttributes { Text = field.Name, Visible = true, AxisY = AxisY, Line = new LineAttributes() });
                count++;
            }
            Series.RemoveRange(count, Series.Count - count);
        }
    }

    public class FieldMap
    {
        public FieldMap(string name, FieldUsage usage)
        {
            Name = name;
            DisplayName = name;
            Usage = usage;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public FieldUsage Usage { get; set; }
    }

    public class SeriesAttributes
    {
        public string Text { get; set; }
        public bool Visible { get; set; }
        public Axis AxisY { get; set; }
        public LineAttributes Line { get; set; }
    }

    public class LineAttributes
    {
        public int Width { get; set; }
        public System.Drawing.Drawing2D.DashStyle Style { get; set; }
    }

    public class AllSeriesAttributes
    {
        public FillMode FillMode { get; set; }
        public MarkerShape MarkerShape { get; set; }
    }

    public class Axis
    {
        public Axis()
        {
            LabelsFormat = new LabelsFormat();
            Visible = true;
        }

        public double Min { get; set; }
        public double Max { get; set; }
        public bool AutoScale { get; set; }
        public bool AutoScroll { get; set; }
        public double FirstLabel { get; set; }
        public int LabelAngle { get; set; }
        public bool Visible { get; set; }
        public Title Title { get; set; }
        public LabelsFormat LabelsFormat { get; private set; }
    }

    public class LabelsFormat
    {
        public AxisFormat Format { get; set; }
        public string CustomFormat { get; set; }
        public int Decimals { get; set; }
    }

    public class Title
    {
        public string Text { get; set; }
        public StringAlignment Alignment { get; set; }
        public Color BackColor { get; set; }
        public Color TextColor { get; set; }
        public int Separation { get; set; }
    }

    public class LegendBox
    {
        public DockArea Dock { get; set; }
    }

    /// <summary>
    /// The chart's own point store; the program plots through its data source instead.
    /// </summary>
    public class DataValues
    {
        public int Points { get; set; }

        public void Clear()
        {
            Points = 0;
        }
    }
}

namespace ChartFX.WinForms.DataProviders
{
    /// <summary>
    /// The field maps and the data source of a chart. Setting the source or reloading it rebuilds
    /// the chart's series from the field maps.
    /// </summary>
    public class DataSourceSettings
    {
        private readonly Chart _chart;
        private object _dataSource;

        internal DataSourceSettings(Chart chart)
        {
            _chart = chart;
            Fields = new List<FieldMap>();
        }

        public List<FieldMap> Fields { get; private set; }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                ReloadData();
            }
        }

        public void ReloadData()
        {
            _chart.BuildSeries();
        }
    }
}

namespace ChartFX.WinForms.Adornments
{
    public enum GradientType { Vertical, Horizontal, ColumnInverted }
    public enum BackgroundEffectAreaTypes { None = 0 }
    public enum SimpleBorderType { None, Etched }

    public class GradientBackground
    {
        public GradientBackground(GradientType type)
        {
            Type = type;
            Colors = new Color[2];
            Position = new float[3];
            Factor = new float[3];
        }

        public GradientType Type { get; private set; }
        public BackgroundEffectAreaTypes EffectArea { get; set; }
        public Color[] Colors { get; private set; }
        public float[] Position { get; private set; }
        public float[] Factor { get; private set; }
        public int Angle { get; set; }
    }

    public class SimpleBorder
    {
        public SimpleBorder(SimpleBorderType type)
        {
            Type = type;
        }

        public SimpleBorderType Type { get; private set; }
    }
}
