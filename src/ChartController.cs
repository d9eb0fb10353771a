/*
 * Drives a ChartFX chart that plots a recorded run of laser readings, drum and exhaust
 * temperatures and gas and air settings against elapsed time, with an optional baseline run laid
 * over it. The acquisition and thermo handlers only update cached values. A one-second timer tick
 * calls AddLaserReading, which writes one row into the DataTable bound to the chart while
 * recording is switched on. LoadBaseLineDataPoints appends six baseline columns and pads the table
 * with rows whose live columns are empty, and later ticks fill those rows in order. The Columns
 * and Series enums index table columns and chart series, so they depend on the column order in
 * InitializeTable and the field-map order in InitDataProvider and LoadBaseLineDataPoints.
 */
using System;
using System.Windows;
using System.Data;
using ChartFX.WinForms;
using ChartFX.WinForms.DataProviders;
using ChartFX.WinForms.Adornments;
using System.Drawing;
using ColorTrack.Properties;

namespace ColorTrack
{
    /// <summary>
    /// Holds one live DataTable (_dataPoints) bound to _chartCtrl and, optionally, a baseline table
    /// whose values are merged into extra columns of that same table. The public methods work on
    /// these two tables and on the chart's field maps.
    /// </summary>
    class ChartController
    {

        /// <summary>
        /// Column names of the live table. The same strings name the chart field maps and are
        /// compared with series text in AddAxisY2ToThermoSeries.
        /// </summary>
        public const string rowElapsedTime = "ElapsedTime";
        public const string rowLaserReading = "ColorTrackReading";
        public const string rowDrumTemp = "DrumTemp";
        public const string rowExhaustTemp = "ExhaustTemp";
        public const string rowGas = "Gas";
        public const string rowAir = "Air";
        /// <summary>
        /// Names of the six columns LoadBaseLineDataPoints appends for the baseline run.
        /// BaselineColumnsExist requires all six to be present.
        /// </summary>
        public const string rowbaseElapsedTime = "BaseElapsedTime";
        public const string rowbaseLaserReading = "BaseColorTrackReading";
        public const string rowbaseDrumTemp = "BaseDrumTemp";
        public const string rowbaseExhaustTemp = "BaseExhaustTemp";
        public const string rowbaseGas = "BaseGas";
        public const string rowbaseAir = "BaseAir";

        /// <summary>
        /// Ordinal column positions in _dataPoints. Positions 0 to 5 follow the order in which
        /// InitializeTable adds columns, and 6 to 11 the order in which LoadBaseLineDataPoints
        /// appends them, so row[(int)Columns.X] only works while both orders stay as they are.
        /// </summary>
        public enum Columns
        {
            ElapsedTime,
            LaserReading,
            DrumTemp,
            ExhaustTemp,
            Gas,
            Air,
            BaseElapsedTime,
            BaseLaserReading,
            BaseDrumTemp,
            BaseExhaustTemp,
            BaseGas,
            BaseAir
        };

        /// <summary>
        /// Chart series indices. ElapsedTime is the X field and BaseElapsedTime is mapped NotUsed,
        /// so neither makes a series. The five live value fields become series 0 to 4 and the five
        /// baseline value fields become series 5 to 9.
        /// </summary>
        public enum Series
        {
            LaserReading,
            DrumTemp,
            ExhaustTemp,
            Gas,
            Air,
            BaseLaserReading,
            BaseDrumTemp,
            BaseExhaustTemp,
            BaseGas,
            BaseAir
        };

        private ChartFX.WinForms.Chart _chartCtrl;
        private NIVoltageDataAcq NIDataAcqClassObj;
        /// <summary>
        /// Counts voltage readings since StartDataAcq reset it to 0. The reading that arrives while
        /// it is still 0 sets startTime.
        /// </summary>
        private int point;
        private DateTime startTime;
        private RoastTimer _roastTimer1;
        /// <summary>
        /// Series index passed to StartDataAcq. StopDataAcq uses it to find the TracksTable row to
        /// mark as no longer acquiring.
        /// </summary>
        private int plotSeriesInd;
        /// <summary>
        /// Gate for AddLaserReading: timer ticks only add rows while OnStartRecording has set this
        /// to true.
        /// </summary>
        private bool _StartRecording = false;

        /// <summary>
        /// ColorChanged carries the rounded reading as text. OnDataPointAdded carries a row index
        /// or a row count. The two baseline events carry the baseline values stored in the newest
        /// live row.
        /// </summary>
        public event EventHandler<SenderEventArgs> ColorChanged;
        public event EventHandler<SenderEventArgs> OnDataPointAdded;
        public event EventHandler<SenderEventArgs> OnLaserBaselineReading;
        public event EventHandler<SenderEventArgs> OnTempBaselineReading;
        public event EventHandler<SenderEventArgs> OnAmbientTempReading;
        public event EventHandler<SenderEventArgs> OnHumidityReading;

        //gets or sets elapsed time in seconds
        public double elapsedTime { get; set; }

        private DataTable _dataPoints;
        private DataTable _dataPointsBaseline;
        
        /// <summary>
        /// Latest values from the hardware handlers and the gas and air edits. Each timer tick
        /// copies them into the new row, so a row holds whatever was last received, not an average
        /// over the second.
        /// </summary>
        private double _drumTemp;
        private double _exhaustTemp;
        private int _gasNumber;
        private int _airNumber;
        private Double _laserNumber;

        private bool AxisY2Enabled;

        /// <summary>
        /// Folder passed to Utilities.WriteToLog by the catch blocks. It stays null until a caller
        /// sets it.
        /// </summary>
        public string currentDirectory { get; set; }


        /// <summary>
        /// Raises ColorChanged with the given text, the same event OnVoltageReadingCompleted raises
        /// with each computed reading.
        /// </summary>
        public void fireColorChanged(string color)
        {
            ColorChanged(this, new SenderEventArgs(color));
        }

        /// <summary>
        /// tf carries the FileChanged flag and the TracksTable that StopDataAcq reads. Saving and
        /// loading go through _trackFile, which is a separate TrackFile instance.
        /// </summary>
        TrackFile tf = new TrackFile();

        #region BINDING

        private TrackFile _trackFile;
        #endregion

        private int rowStart;


        /// <summary>
        /// Order matters here. InitializeChartController creates the field maps and binds the table
        /// before AddAxisY2ToThermoSeries looks series up by index. The acquisition object must
        /// exist before StartDataAcq subscribes to it.
        /// </summary>
        public ChartController(ChartFX.WinForms.Chart chart, RoastTimer roastTimer)
        {
                elapsedTime = 0;
                _chartCtrl = chart;
                _roastTimer1 = roastTimer;
                _trackFile = new TrackFile();
                InitializeChartController();
                AddAxisY2ToThermoSeries();
                NIDataAcqClassObj = new NIVoltageDataAcq();

        }


        /// <summary>
        /// Builds the chart style, creates the live table, maps its columns to the chart, binds it
        /// and seeds one row: zero readings at 1 second of elapsed time, gas 0 and air 0. No
        /// baseline columns exist yet, so AddTableRow appends that row through InsertNewRow.
        /// </summary>
        void InitializeChartController()
        {
            InitializeChart();
            _dataPoints = InitializeTable();
            InitDataProvider();
            _chartCtrl.DataSourceSettings.DataSource = _dataPoints;
            AddTableRow(0, 0, 0, 1, 0, 0);
            _chartCtrl.DataSourceSettings.ReloadData();
        }

        /// <summary>
        /// Applies all visual settings. It also empties the chart's own Data and sets its point
        /// count to 0; the bound DataTable is not touched.
        /// </summary>
        public void InitializeChart()
        {
            try
            {
                GradientBackground BG = new GradientBackground(GradientType.ColumnInverted);
                BG.EffectArea = (ChartFX.WinForms.Adornments.BackgroundEffectAreaTypes)20;
                BG.Colors[0] = Color.Black;
                BG.Colors[1] = Color.DimGray;
                BG.Position[0] = 0.0F;
                BG.Position[1] = 0.2F;
                BG.Position[2] = 1.0f;
                BG.Factor[0] = 0.0F;
                BG.Factor[1] = 0.01F;
                BG.Factor[2] = 1.0F;
                BG.Angle = 45;
                _chartCtrl.Data.Clear();
                _chartCtrl.Data.Points = 0;

                _chartCtrl.AxisX.LabelAngle = 30;
                _chartCtrl.AxisX.LabelsFormat.Format = ChartFX.WinForms.AxisFormat.Custom;
                // X values are today's midnight plus the elapsed seconds (see AddTableRow), so
                // this time-of-day format shows elapsed minutes and seconds. For example, 125 s
                // displays as 2:05.
                _chartCtrl.AxisX.LabelsFormat.CustomFormat = "m:ss";
                _chartCtrl.AxisX.LabelsFormat.Decimals = 0;
                _chartCtrl.AxisY.LabelsFormat.Decimals = 0;
                _chartCtrl.AxisY2.LabelsFormat.Decimals = 0;
                _chartCtrl.BackColor = Color.Black;
                _chartCtrl.LegendBox.Dock = DockArea.Bottom;
                SimpleBorder border = new SimpleBorder(SimpleBorderType.Etched);
                _chartCtrl.PageColor = Color.Gray;
                _chartCtrl.Border = border;

                
                _chartCtrl.AllSeries.FillMode = FillMode.LargeGradient;
                _chartCtrl.Background = BG;
                _chartCtrl.PlotAreaColor = Color.Transparent;
                _chartCtrl.AxesStyle = AxesStyle.Boxed;

                _chartCtrl.AxisX.AutoScroll = false;
                _chartCtrl.AxisX.FirstLabel = 0;
                _chartCtrl.AxisY.AutoScroll = false;
                _chartCtrl.AxisY.FirstLabel = 0;
                _chartCtrl.AxisY2.AutoScroll = false;
                _chartCtrl.AxisY2.FirstLabel = 0;

                //AXIS X
                ChartFX.WinForms.Title titleX = new ChartFX.WinForms.Title();
                titleX.Alignment = StringAlignment.Center;
                titleX.BackColor = Color.Transparent;
                titleX.TextColor = Color.White;
                titleX.Text = "Time (minutes)";
                _chartCtrl.AxisX.Title = titleX;
                _chartCtrl.AxisX.AutoScale = true;

                //AXIS Y1
                ChartFX.WinForms.Title titleY1 = new ChartFX.WinForms.Title();
                titleY1.Alignment = StringAlignment.Center;
                titleY1.BackColor = Color.Transparent;
                titleY1.TextColor = Color.White;
                titleY1.Text = "ColorTrack Reading / Air / Gas";
                _chartCtrl.AxisY.Title = titleY1;
                // Y starts at 0, with its maximum taken from Settings.Default.MaxLaser.
                // SetFixedAxis later saves this maximum and replaces it.
                _chartCtrl.AxisY.Min = 0;
                _chartCtrl.AxisY.Max = Settings.Default.MaxLaser;
                _chartCtrl.AxisY.AutoScale = true;


                //AXIS Y2
                ChartFX.WinForms.Title titleY2 = new ChartFX.WinForms.Title();
                titleY2.Alignment = StringAlignment.Center;
                titleY2.BackColor = Color.Transparent;
                titleY2.TextColor = Color.White;
                titleY2.Text = "Temperature";
                titleY2.Separation = 10;
                _chartCtrl.AxisY2.Title = titleY2;
                // The temperature axis range comes from Settings.Default.MaxTemp. The drum and
                // exhaust series are moved onto this axis by AddAxisY2ToThermoSeries.
                _chartCtrl.AxisY2.Min = 0;
                _chartCtrl.AxisY2.Max = Settings.Default.MaxTemp;
                _chartCtrl.AxisY2.AutoScale = true;

                _chartCtrl.AxisY2.Visible = true;


                _chartCtrl.AllSeries.MarkerShape = MarkerShape.None;

                _chartCtrl.Palette = ("HighContrast.HighContrast");

            }
            catch (Exception ex)
            {
                // The failure is logged with a numeric prefix and then swallowed, like the other
                // catch blocks here, so the caller gets no exception.
                Utilities.WriteToLog("001:" + ex.Message, currentDirectory);
            }

        }

        /// <summary>
        /// Renames a series and marks the file changed only when the text differs, so setting the
        /// same name again does not flag a change. A bad index throws inside the try and is only
        /// logged. A drum or exhaust series renamed away from its column name is no longer moved to
        /// AxisY2.
        /// </summary>
        public void ChangeSeriesName(int _index, string _name)
        {
            try
            {
                if (_chartCtrl.Series[_index].Text != _name)
                {
                    _chartCtrl.Series[_index].Text = _name;
                    tf.FileChanged = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("002:" + ex.Message, currentDirectory);
            }
        }
            
        /// <summary>
        /// Zeroes the cached readings and settings that the next row would copy. elapsedTime and
        /// the table are left as they are.
        /// </summary>
        public void ResetValues()
        {
                _drumTemp = 0;
                _exhaustTemp = 0;
                _gasNumber = 0;
                _airNumber = 0;
                _laserNumber = 0;
        }
        public void HideSeries(int _index)
        {
            try
            {
                // Indices above the last series are ignored without logging; an exception from the
                // chart is logged.
                int iMaxSeries = _chartCtrl.Series.Count-1;
                
                if (iMaxSeries >= _index)
                {
                    _chartCtrl.Series[_index].Visible = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("003:" + ex.Message, currentDirectory);
            }
        }
        public void UnHideSeries(int _index)
        {
            try
            {
                // Same bounds check as HideSeries, here making the series visible again.
                int iMaxSeries = _chartCtrl.Series.Count-1;
                if (iMaxSeries >= _index)
                {
                    _chartCtrl.Series[_index].Visible = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("004:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Each call subscribes the three handlers again. Pair it with StopDataAcq before the next
        /// start, or each reading would be handled once per subscription.
        /// </summary>
        public void StartDataAcq(int _index)
        {
            try
            {
                // The file is flagged as changed and the reading counter is reset before
                // acquisition begins, so the first reading of this run sets startTime.
                tf.FileChanged = true;
                point = 0;
                plotSeriesInd = _index;

                // Cached readings go back to 0 so the first timer ticks do not repeat values from
                // the previous run.
                ResetValues();
                NIDataAcqClassObj.VoltageReadingCompleted += OnVoltageReadingCompleted;
                NIDataAcqClassObj.VoltageTempReadingCompleted += OnVoltageTempReadingCompleted;
                NIDataAcqClassObj.VoltageHumidityReadingCompleted += OnVoltageHumidityReadingCompleted;
                NIDataAcqClassObj.StartDataAcq();


            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("005:" + ex.Message, currentDirectory);
            }
        }

        public void StopDataAcq()
        {
            // Handlers are removed outside the try, so they are detached even when stopping the
            // hardware throws.
            NIDataAcqClassObj.VoltageReadingCompleted -= OnVoltageReadingCompleted;
            NIDataAcqClassObj.VoltageTempReadingCompleted -= OnVoltageTempReadingCompleted;
            NIDataAcqClassObj.VoltageHumidityReadingCompleted -= OnVoltageHumidityReadingCompleted;

            try
            {
                NIDataAcqClassObj.StopDataAcq();

                // Only the first TracksTable row whose PlotSeriesIndex equals the stored index is
                // updated. The (int) cast needs that column to hold an int.
                for (int i = 0; i < tf.TracksTable.Rows.Count; i++)
                {
                    if ((int)tf.TracksTable.Rows[i]["PlotSeriesIndex"] == plotSeriesInd)
                    {
                        tf.TracksTable.Rows[i]["DataAcqInProgress"] = false;
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                Utilities.WriteToLog("006:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Converts each averaged voltage into the displayed reading and caches it. No row is
        /// written here: AddLaserReading stores _laserNumber on the next timer tick.
        /// </summary>
        public void OnVoltageReadingCompleted(object sender, ReadingCompletedEventArgs e)
        {

            if(point == 0)
            {
                startTime = e.ReadingTime;
            }
            // The value is rounded to one decimal here, so the number shown through ColorChanged
            // and the number later written to the table are the same.
            _laserNumber = Math.Round(LaserReadingAdjustments.GetLaserToBaselineAdjustedReading(e.ReadingAvg * e.ReadingAvg * 0.85102327),1); 
            ColorChanged(this, new SenderEventArgs(Math.Round(_laserNumber, 1).ToString()));
            
            point++;
        }


        /// <summary>
        /// Forwards the ambient temperature value from the acquisition object unchanged, and only
        /// when something is subscribed.
        /// </summary>
        public void OnVoltageTempReadingCompleted(object sender, SenderEventArgs e)
        {
            if(OnAmbientTempReading != null)
            OnAmbientTempReading(this, new SenderEventArgs(e.iMsg));
        
        }
        /// <summary>
        /// Same forwarding as the temperature handler, here for humidity.
        /// </summary>
        public void OnVoltageHumidityReadingCompleted(object sender, SenderEventArgs e)
        {
            if(OnHumidityReading != null)
            OnHumidityReading(this, new SenderEventArgs(e.iMsg));
        }

        /// <summary>
        /// The one-second tick is what writes rows. It passes the tick's second count (e.num) and
        /// the last cached reading to AddLaserReading.
        /// </summary>
        public void OnTimerTickOneSecInterval(object sender, SenderEventArgs e)
        {

            double secondsCount = e.num;
            AddLaserReading(_laserNumber, secondsCount);
        }




        /// <summary>
        /// Field-map order sets series order. With ElapsedTime as the X value, the five Value maps
        /// become series 0 to 4, matching the Series enum, so reordering these lines would shift
        /// every (int)Series index.
        /// </summary>
        void InitDataProvider()
        {            
            
            try
            {

                _chartCtrl.DataSourceSettings.Fields.Add(new FieldMap(rowElapsedTime, FieldUsage.XValue));
                _chartCtrl.DataSourceSettings.Fields.Add(new FieldMap(rowLaserReading, FieldUsage.Value));
                _chartCtrl.DataSourceSettings.Fields.Add(new FieldMap(rowDrumTemp, FieldUsage.Value));
                _chartCtrl.DataSourceSettings.Fields.Add(new FieldMap(rowExhaustTemp, FieldUsage.Value));
                _chartCtrl.DataSourceSettings.Fields.Add(new FieldMap(rowGas, FieldUsage.Value));
                _chartCtrl.DataSourceSettings.Fields.Add(new FieldMap(rowAir, FieldUsage.Value));
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("007:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Inside this method the parameter elapsedTime hides the elapsedTime property. Nothing is
        /// written unless recording is on.
        /// </summary>
        public void AddLaserReading(double reading, double elapsedTime)
        {
            try
            {
                if (_StartRecording)
                {

                    // AddTableRow returns the row only when it filled a baseline padding row. An
                    // appended row returns null, and FireBaselineDataEvent then reports '-'
                    // placeholders.
                    DataRow addedRow = AddTableRow(reading, _drumTemp, _exhaustTemp, elapsedTime, _gasNumber, _airNumber);
                    if (BaselineColumnsExist())
                        FireBaselineDataEvent(addedRow);

                    // The chart reads the new row on ReloadData, and the Y2 assignment of the
                    // temperature series is applied again after every reload.
                    _chartCtrl.DataSourceSettings.ReloadData();
                    AddAxisY2ToThermoSeries();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("008:" + ex.Message, currentDirectory);
            }

        }

        /// <summary>
        /// Publishes the baseline values stored in the same row as the newest live point, so
        /// listeners get the baseline values for that row index. A null row means live data has run
        /// past the baseline, and the events then carry '-' with 0d or false.
        /// </summary>
        private void FireBaselineDataEvent(DataRow row)
        {
            try
            {
                if (OnLaserBaselineReading != null)
                {
                    if (row != null)
                    {
                        // Positions 7 to 9 are the baseline laser, drum and exhaust columns
                        // appended by LoadBaseLineDataPoints. The values are passed on as text.
                        string baseLaser = row[(int)Columns.BaseLaserReading].ToString();
                        string baseDrumTemp = row[(int)Columns.BaseDrumTemp].ToString();
                        string baseExhaustTemp = row[(int)Columns.BaseExhaustTemp].ToString();
                        OnLaserBaselineReading(this, new SenderEventArgs(baseLaser, 1d));
                        OnTempBaselineReading(this, new SenderEventArgs(baseDrumTemp, baseExhaustTemp, true));
                    }
                    else 
                    { 
                        OnLaserBaselineReading(this, new SenderEventArgs("-", 0d));
                        OnTempBaselineReading(this, new SenderEventArgs("-", "-", false));
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("009:" + ex.Message, currentDirectory);
            }
        }

        
        /// <summary>
        /// Caches the two averaged thermo readings as drum and exhaust temperature. The next timer
        /// tick writes them into the table.
        /// </summary>
        public void OnThermoReadingCompleted(object sender, ReadingCompletedEventArgs e)
        {
            _drumTemp = e.ReadingAvg1;
            _exhaustTemp = e.ReadingAvg2;
        }


        /// <summary>
        /// Finds the newest live row. Without baseline columns that is the last table row. With a
        /// baseline, and no more live rows than baseline rows, the live rows are followed by
        /// padding rows with a null ElapsedTime, and the row before the first null time is
        /// returned. For example, 300 rows with 120 filled returns row 119. If no null time is
        /// found, or the first row is already empty, the result is null. When the table has more
        /// rows than the baseline, the last row is returned.
        /// </summary>
        private DataRow GetLastRow()
        {
            
                try
                {


                    if (!BaselineColumnsExist())
                    {
                        // An empty table throws here, and the catch then returns null.
                        DataRow row = _dataPoints.Rows[_dataPoints.Rows.Count - 1];

                        return row;
                    }
                    else
                    {                        
                        if (_dataPoints.Rows.Count <= _dataPointsBaseline.Rows.Count)
                        {
                            for (int i = 0; i < _dataPoints.Rows.Count; i++)
                            {
                                DataRow row = _dataPoints.Rows[i];
                                // A null ElapsedTime marks the first padding row that AddTableRow
                                // has not filled yet.
                                if (row[0] == DBNull.Value)
                                {
                                    if (i - 1 >= 0)
                                        return _dataPoints.Rows[i - 1];
                                }
                            }
                        }
                        else
                        {
                            DataRow row = _dataPoints.Rows[_dataPoints.Rows.Count - 1];
                        
                            return row;
                        }
                    } 
                }
                catch(Exception ex)
                {
                    Utilities.WriteToLog("0201:" + ex.Message, currentDirectory);
                }
                return null;
            
        }

        /// <summary>
        /// Same search as GetLastRow, but it returns the index. Wherever GetLastRow would return
        /// the last row or null, it returns -1, so without baseline columns it always returns -1.
        /// </summary>
        private int GetLastRowCount()
        {
            try
            {
                
                    
                    if (!BaselineColumnsExist())
                    {
                        return -1;
                    }
                    else
                    {
                        if (_dataPoints.Rows.Count <= _dataPointsBaseline.Rows.Count)
                        {
                            for (int i = 0; i < _dataPoints.Rows.Count; i++)
                            {
                                DataRow row = _dataPoints.Rows[i];
                                if (row[0] == DBNull.Value)
                                {
                                    if (i - 1 >= 0)
                                        return i - 1;
                                    else
                                        return -1;
                                }
                            }
                        }
                        else
                            return -1;
                    }
                
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0202:" + ex.Message, currentDirectory);
            }
            return -1;
        }

        /// <summary>
        /// Writes a gas setting chosen for a past time into the table: e.iMsg is the gas number,
        /// and e.iMsg2 and e.iMsg3 are the minutes and seconds. The first row at or after that
        /// second takes the new number. The walk then carries it forward over rows that still hold
        /// the old number, and stops at a different number or at the newest live row. Reaching the
        /// newest row also updates _gasNumber, so later ticks keep the new value.
        /// </summary>
        public void OnAddGasNumber(object sender, SenderEventArgs e)
        {
            try
            {
                int _timeSlotMins = e.iMsg2;
                int _timeSlotSecs = e.iMsg3;
                // The added second cancels the "- 1" in the first test, so the first match is the
                // first row at or after mins*60+secs. Later rows must be at least one second past
                // that.
                _timeSlotSecs = _timeSlotSecs + 1;
                int _gasNum = e.iMsg;

                bool firstMatch = true;
                bool changeOn = true;
                int prevGasNumber = -1;

                // The newest live row marks where the edit must also change _gasNumber. It can be
                // null, and then no row equals it.
                DataRow lastRow = GetLastRow();


                foreach (DataRow dr in _dataPoints.Rows)
                {
                    //searching for new gas number insert point.
                    DateTime ts12 = (DateTime)(dr[(int)Columns.ElapsedTime]);
                    // Times are midnight plus elapsed seconds, so the time of day is the elapsed
                    // time. Only its Minutes and Seconds parts enter the comparison.
                    TimeSpan tspan = ts12.TimeOfDay;
                    // Example: rows from 1 s to 10 s all hold gas 0 and row 10 is the newest.
                    // Choosing 0:05 with gas 3 changes row 5, then rows 6 to 9 because they still
                    // hold 0, then row 10 and _gasNumber. Had row 8 held gas 2, the walk would
                    // stop there, leaving rows 8 to 10 unchanged.
                    if (tspan.Minutes * 60 + tspan.Seconds >= (_timeSlotMins * 60) + _timeSlotSecs - 1 && changeOn != false)
                    {
                        //inserting point, only update it once.
                        prevGasNumber = Int32.Parse(((string)dr[(int)Columns.Gas]));
                        dr[(int)Columns.Gas] = _gasNum.ToString();
                        firstMatch = false;
                        changeOn = false;


                        // If the matched row is the newest one, the edit also becomes the current
                        // setting for later ticks.
                        if (lastRow == dr)
                        {
                            _gasNumber = _gasNum;

                        }


                    }
                    else if (changeOn == false)
                    {
                        //find the rest that needs updating and break out.
                        if (lastRow == dr)
                        {
                            dr[(int)Columns.Gas] = _gasNum.ToString();
                            _gasNumber = _gasNum;
                            break;
                        }
                        else if (tspan.Minutes * 60 + tspan.Seconds >= (_timeSlotMins * 60) + _timeSlotSecs && Int32.Parse((string)dr[(int)Columns.Gas]) == prevGasNumber && firstMatch == false)
                        {
                            dr[(int)Columns.Gas] = _gasNum.ToString();
                        }
                        else
                        {
                            // A row holding a different number ends the walk, so a later change
                            // made at that row is left in place.
                            break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0010:" + ex.Message, currentDirectory);
            }
        }



        /// <summary>
        /// Same walk as OnAddGasNumber, with the same added second. Example: picking 2:30
        /// changes the first row at 150 s or later, then matching rows at 151 s or later.
        /// </summary>
        public void OnAddAirNumber(object sender, SenderEventArgs e)
        {

            // These are read before the try, so an exception here reaches the caller instead of
            // the log.
            var tbMins = e.iMsg2;
            var tbSecs = e.iMsg3 + 1;

            try
            {
                int airNum = e.iMsg;

                bool firstMatch = true;
                bool changeOn = true;
                int prevAirNumber = -1;

                DataRow lastRow = GetLastRow();

                foreach (DataRow dr in _dataPoints.Rows)
                {

                    // dr[0] is the ElapsedTime column, the same position the gas walk reads
                    // through Columns.ElapsedTime.
                    DateTime ts12 = (DateTime)dr[0];
                    TimeSpan tspan = ts12.TimeOfDay;
                    if (tspan.Minutes * 60 + tspan.Seconds >= (tbMins * 60) + tbSecs - 1 && changeOn != false)
                    {

                        // prevAirNumber lets the walk tell rows that still carry the replaced
                        // setting apart from rows changed later.
                        prevAirNumber = Int32.Parse(((string)dr[(int)Columns.Air]));
                        dr[(int)Columns.Air] = airNum.ToString();
                        firstMatch = false;
                        changeOn = false;
                        if (lastRow == dr)
                        {
                            _airNumber = airNum;

                        }

                    }
                    else if (changeOn == false)
                    {
                        if (lastRow == dr)
                        {
                            dr[(int)Columns.Air] = airNum.ToString();
                            _airNumber = airNum;
                            break;
                        }
                        else if (tspan.Minutes * 60 + tspan.Seconds >= (tbMins * 60) + tbSecs  && Int32.Parse((string)dr[(int)Columns.Air]) == prevAirNumber && firstMatch == false)
                        {
                            dr[(int)Columns.Air] = airNum.ToString();
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0012:" + ex.Message, currentDirectory);
            }

        }

        //listens to the start or stop button
        public void OnStartRecording(object sender, SenderEventArgs e)
        {
            // Any message other than "start", including null, turns recording off. Timer ticks
            // keep arriving, but AddLaserReading ignores them.
            if (e.msg == "start")
                _StartRecording = true;
            else
                _StartRecording = false;
        }

        public DataTable GetTable()
        {
            // Returns the bound table itself rather than a copy, so changes a caller makes to it
            // change the live data.
            return _dataPoints;
        }

        /// <summary>
        /// Builds the six live columns in the order the Columns enum expects. Every value column is
        /// a string, so numbers are stored with ToString and parsed back, as the gas and air walks
        /// do with Int32.Parse. Only the time column is a DateTime.
        /// </summary>
        public DataTable InitializeTable()
        {
            // Initialize the table
            DataTable table = new DataTable("DataPoints");
            DataColumn Elapsed = new DataColumn();
            Elapsed.DataType = typeof(DateTime);
            Elapsed.ColumnName = rowElapsedTime;
            Elapsed.AutoIncrement = false;
            Elapsed.Caption = "Elapsed Time";
            Elapsed.ReadOnly = false;
            Elapsed.Unique = false;
            table.Columns.Add(Elapsed);

            DataColumn Laser = new DataColumn();
            Laser.DataType = System.Type.GetType("System.String");
            Laser.ColumnName = rowLaserReading;
            Laser.AutoIncrement = false;
            Laser.Caption = "ColorTrack Reading";
            Laser.ReadOnly = false;
            Laser.Unique = false;
            table.Columns.Add(Laser);

            DataColumn drumTemp = new DataColumn();
            drumTemp.DataType = System.Type.GetType("System.String");
            drumTemp.ColumnName = rowDrumTemp;
            drumTemp.AutoIncrement = false;
            drumTemp.Caption = "Drum Temp";
            drumTemp.ReadOnly = false;
            drumTemp.Unique = false;
            table.Columns.Add(drumTemp);

            DataColumn exhaustTemp = new DataColumn();
            exhaustTemp.DataType = System.Type.GetType("System.String");
            exhaustTemp.ColumnName = rowExhaustTemp;
            exhaustTemp.AutoIncrement = false;
            exhaustTemp.Caption = "Exhaust Temp";
            exhaustTemp.ReadOnly = false;
            exhaustTemp.Unique = false;
            table.Columns.Add(exhaustTemp);

            DataColumn gasNumber = new DataColumn();
            gasNumber.DataType = System.Type.GetType("System.String");
            gasNumber.ColumnName = rowGas;
            gasNumber.AutoIncrement = false;
            gasNumber.Caption = rowGas;
            gasNumber.ReadOnly = false;
            gasNumber.Unique = false;
            table.Columns.Add(gasNumber);

            DataColumn airNumber = new DataColumn();
            airNumber.DataType = System.Type.GetType("System.String");
            airNumber.ColumnName = rowAir;
            airNumber.AutoIncrement = false;
            airNumber.Caption = rowAir;
            airNumber.ReadOnly = false;
            airNumber.Unique = false;
            table.Columns.Add(airNumber);

            return table;
        }

        //Insert a new row in the table
        public DataRow AddTableRow(double laser, double temp1, double temp2, double elapsedTime, int gasNumber, int airNumber)
        {
            try
            {
                // The cast drops any fraction: 61.7 s becomes 61 s and is stored as 00:01:01 on
                // today's date. A run longer than 24 hours moves on to the next day.
                TimeSpan elapsedTimes = new TimeSpan(0, 0, (int)elapsedTime);

                //Offsets part of day to make a full day. used to simplify date time calculations
                DateTime hourOfDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                hourOfDay = hourOfDay.Add(elapsedTimes);

                //if has no base-lines
                if (!BaselineColumnsExist())
                {
                    InsertNewRow(laser, temp1, temp2, gasNumber, airNumber, hourOfDay);

                }
                else //has base-lines
                {
                    bool inserted = false;
                    // With a baseline, the next live point goes into the first padding row (null
                    // ElapsedTime) that LoadBaseLineDataPoints created, so each live point shares
                    // a row with the baseline point at the same index. The loop is skipped once
                    // live rows outnumber the baseline.
                    if (_dataPoints.Rows.Count <= _dataPointsBaseline.Rows.Count)
                    {
                        for (int i = 0; i < _dataPoints.Rows.Count; i++)
                        {
                            DataRow row = _dataPoints.Rows[i];
                            if (row[0] == DBNull.Value)
                            {
                                rowStart = i;
                                row[(int)Columns.ElapsedTime] = hourOfDay;
                                row[(int)Columns.LaserReading] = laser.ToString();
                                row[(int)Columns.DrumTemp] = temp1.ToString();
                                row[(int)Columns.ExhaustTemp] = temp2.ToString();
                                row[(int)Columns.Gas] = gasNumber.ToString();
                                row[(int)Columns.Air] = airNumber.ToString();

                                inserted = true;
                                // Here OnDataPointAdded receives the index of the filled row.
                                if (OnDataPointAdded != null)
                                    OnDataPointAdded(this, new SenderEventArgs(i));
                                // Only this path returns a row. Appends through InsertNewRow fall
                                // through to the null return below.
                                return row;
                            }
                        }
                    }
                    // No padding row is left, so the point is appended after the baseline rows.
                    if (!inserted)
                    {
                        InsertNewRow(laser, temp1, temp2, gasNumber, airNumber, hourOfDay);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0013:" + ex.Message, currentDirectory);
            }
            return null;
        }

        /// <summary>
        /// Appends a live row; any baseline columns in it stay null. OnDataPointAdded receives the
        /// row count after the add, which is the new row's index plus one.
        /// </summary>
        private void InsertNewRow(double laser, double temp1, double temp2, int gasNumber, int airNumber, DateTime dt)
        {
            try
            {
                DataRow newRow = _dataPoints.NewRow();
                newRow[(int)Columns.ElapsedTime] = dt;
                newRow[(int)Columns.LaserReading] = laser.ToString();
                newRow[(int)Columns.DrumTemp] = temp1.ToString();
                newRow[(int)Columns.ExhaustTemp] = temp2.ToString();
                newRow[(int)Columns.Gas] = gasNumber.ToString();
                newRow[(int)Columns.Air] = airNumber.ToString();
                _dataPoints.Rows.Add(newRow);
                if (OnDataPointAdded != null)
                    OnDataPointAdded(this, new SenderEventArgs(_dataPoints.Rows.Count));
            }
            catch(Exception ex)
            {
                Utilities.WriteToLog("0014:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// All six baseline columns must be present. A table with only some of them is handled as
        /// having no baseline.
        /// </summary>
        private bool BaselineColumnsExist()
        {
            bool BaseElapsedTime = _dataPoints.Columns.Contains(rowbaseElapsedTime);
            bool BaseLaserReading = _dataPoints.Columns.Contains(rowbaseLaserReading);
            bool BaseDrumTemp = _dataPoints.Columns.Contains(rowbaseDrumTemp);
            bool BaseExhaustTemp = _dataPoints.Columns.Contains(rowbaseExhaustTemp);
            bool BaseGas = _dataPoints.Columns.Contains(rowbaseGas);
            bool BaseAir = _dataPoints.Columns.Contains(rowbaseAir);
            if (BaseElapsedTime && BaseLaserReading && BaseDrumTemp && BaseExhaustTemp && BaseGas && BaseAir)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Resets the gas and air settings and elapsedTime, empties and disposes the live table,
        /// rebinds the chart and merges the stored baseline back in. The cached laser and
        /// temperature values are not reset here.
        /// </summary>
        public void ClearTable()
        {
            try
            {
                _gasNumber = 0;
                _airNumber = 0;
                elapsedTime = 0;

                // Erase all the previous data
                _dataPoints.Clear();

                // Destroy the object
                _dataPoints.Dispose();

                InitializeTable();
                _chartCtrl.DataSourceSettings.DataSource = _dataPoints;

                //reload baseline curve if it exist
                if (_dataPointsBaseline != null)
                    LoadBaseLineDataPoints(_dataPointsBaseline);
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0015:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Moves the drum and exhaust series, and with a baseline also their baseline copies, onto
        /// AxisY2. A series is moved only while its text still equals its column name. The count
        /// checks guard the indices: DrumTemp and ExhaustTemp are 1 and 2, so 3 series are needed,
        /// and the baseline indices need all 10.
        /// </summary>
        public void AddAxisY2ToThermoSeries()
        {
            try
            {

                int maxSeries = _chartCtrl.Series.Count;
                if (maxSeries >= 3)
                {

                    string seriesDrumText = _chartCtrl.Series[(int)Series.DrumTemp].Text;
                    if (seriesDrumText == rowDrumTemp)
                    {
                        _chartCtrl.Series[(int)Series.DrumTemp].AxisY = _chartCtrl.AxisY2;
                    }
                    string seriesExhaustText = _chartCtrl.Series[(int)Series.ExhaustTemp].Text;
                    if (seriesExhaustText == rowExhaustTemp)
                    {
                        _chartCtrl.Series[(int)Series.ExhaustTemp].AxisY = _chartCtrl.AxisY2;
                    }
                }

                if (maxSeries >= 10)
                {
                    string seriesBaseDrumTemp = _chartCtrl.Series[(int)Series.BaseDrumTemp].Text;
                    if (seriesBaseDrumTemp == rowbaseDrumTemp)
                    { 
                        _chartCtrl.Series[(int)Series.BaseDrumTemp].AxisY = _chartCtrl.AxisY2;
                    }
                    string seriesBaseExhaustTemp = _chartCtrl.Series[(int)Series.BaseExhaustTemp].Text;
                    if (seriesBaseExhaustTemp == rowbaseExhaustTemp)
                    {
                        _chartCtrl.Series[(int)Series.BaseExhaustTemp].AxisY = _chartCtrl.AxisY2;
                    }
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0016:" + ex.Message, currentDirectory);
            }
        }



        #region XML CODE

        /// <summary>
        /// Hands the live table, including any baseline columns merged into it, to _trackFile.Save
        /// together with the two given tables and the file name. Failures are logged.
        /// </summary>
        public void SaveXML(DataTable permData, DataTable metaData, string filename)
        {
            try
            {
                _trackFile.Save(permData, metaData, _dataPoints, filename);
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("00:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Has no try block, so load failures reach the caller.
        /// </summary>
        public DataSet LoadXML(string filename)
        {
            return _trackFile.LoadXML(filename);
        }


        /// <summary>
        /// Disposes the old table and adopts the caller's table as the live table without copying
        /// it, then rebinds the chart. The stored baseline is merged into the new table, which adds
        /// its baseline columns.
        /// </summary>
        public void LoadNewFileDataPoints(DataTable dt)
        {
            try
            {
                _dataPoints.Dispose();
                _dataPoints = null;
                _dataPoints = dt;
            
                _chartCtrl.DataSourceSettings.DataSource = dt;
                AddAxisY2ToThermoSeries();
                if (_dataPointsBaseline != null)
                    LoadBaseLineDataPoints(_dataPointsBaseline);
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0017:" + ex.Message, currentDirectory);
            }

        }

        /// <summary>
        /// Keeps the baseline table, adds its field maps to the chart, appends the six baseline
        /// columns to the live table and copies baseline rows in by index. Each field map and
        /// column is added only if missing, so calling this again, as ClearTable and
        /// LoadNewFileDataPoints do, does not duplicate them.
        /// </summary>
        public void LoadBaseLineDataPoints(DataTable baselineDataPoints)
        {
            _dataPointsBaseline = baselineDataPoints;

            // BaseElapsedTime is mapped NotUsed, so it creates no series and the five value maps
            // become series 5 to 9. SetFixedAxis can switch it to the X value.
            FieldMap fmbaseElapsedTime = new FieldMap(rowbaseElapsedTime, FieldUsage.NotUsed);
            FieldMap fmbaseLaserReading = new FieldMap(rowbaseLaserReading, FieldUsage.Value);
            FieldMap fmbaseDrumTemp = new FieldMap(rowbaseDrumTemp, FieldUsage.Value);
            FieldMap fmbaseExhaustTemp = new FieldMap(rowbaseExhaustTemp, FieldUsage.Value);
            FieldMap fmbaseGas = new FieldMap(rowbaseGas, FieldUsage.Value);
            FieldMap fmbaseAir = new FieldMap(rowbaseAir, FieldUsage.Value);

            if (!FieldMapExists(rowbaseElapsedTime))
                _chartCtrl.DataSourceSettings.Fields.Add(fmbaseElapsedTime);
            if (!FieldMapExists(rowbaseLaserReading))
                _chartCtrl.DataSourceSettings.Fields.Add(fmbaseLaserReading);
            if (!FieldMapExists(rowbaseDrumTemp))
                _chartCtrl.DataSourceSettings.Fields.Add(fmbaseDrumTemp);
            if (!FieldMapExists(rowbaseExhaustTemp))
                _chartCtrl.DataSourceSettings.Fields.Add(fmbaseExhaustTemp);
            if (!FieldMapExists(rowbaseGas))
                _chartCtrl.DataSourceSettings.Fields.Add(fmbaseGas);
            if (!FieldMapExists(rowbaseAir))
                _chartCtrl.DataSourceSettings.Fields.Add(fmbaseAir);

    
            //Create new columns for baselinecurves
            DataColumn baseElapsed = new DataColumn();
            baseElapsed.DataType = typeof(DateTime);
            baseElapsed.ColumnName = rowbaseElapsedTime;
            baseElapsed.AutoIncrement = false;
            baseElapsed.Caption = "Baseline ElapsedTime";
            baseElapsed.ReadOnly = false;
            baseElapsed.Unique = false;
            if(!_dataPoints.Columns.Contains(rowbaseElapsedTime))
                _dataPoints.Columns.Add(baseElapsed);

            DataColumn baseLaser = new DataColumn();
            baseLaser.DataType = System.Type.GetType("System.String");
            baseLaser.ColumnName = rowbaseLaserReading;
            baseLaser.AutoIncrement = false;
            baseLaser.Caption = "Baseline Laser";
            baseLaser.ReadOnly = false;
            baseLaser.Unique = false;
            if (!_dataPoints.Columns.Contains(rowbaseLaserReading))
                _dataPoints.Columns.Add(baseLaser);

            DataColumn baseDrumTemp = new DataColumn();
            baseDrumTemp.DataType = System.Type.GetType("System.String");
            baseDrumTemp.ColumnName = rowbaseDrumTemp;
            baseDrumTemp.AutoIncrement = false;
            baseDrumTemp.Caption = "Drum Temp";
            baseDrumTemp.ReadOnly = false;
            baseDrumTemp.Unique = false;
            if (!_dataPoints.Columns.Contains(rowbaseDrumTemp))
                _dataPoints.Columns.Add(baseDrumTemp);

            DataColumn baseExhaustTemp = new DataColumn();
            baseExhaustTemp.DataType = System.Type.GetType("System.String");
            baseExhaustTemp.ColumnName = rowbaseExhaustTemp;
            baseExhaustTemp.AutoIncrement = false;
            baseExhaustTemp.Caption = "Exhaust Temp";
            baseExhaustTemp.ReadOnly = false;
            baseExhaustTemp.Unique = false;
            if (!_dataPoints.Columns.Contains(rowbaseExhaustTemp))
                _dataPoints.Columns.Add(baseExhaustTemp);

            DataColumn baseGas = new DataColumn();
            baseGas.DataType = System.Type.GetType("System.String");
            baseGas.ColumnName = rowbaseGas;
            baseGas.AutoIncrement = false;
            baseGas.Caption = rowGas;
            baseGas.ReadOnly = false;
            baseGas.Unique = false;
            if (!_dataPoints.Columns.Contains(rowbaseGas))
                _dataPoints.Columns.Add(baseGas);

            DataColumn baseAir = new DataColumn();
            baseAir.DataType = System.Type.GetType("System.String");
            baseAir.ColumnName = rowbaseAir;
            baseAir.AutoIncrement = false;
            baseAir.Caption = rowAir;
            baseAir.ReadOnly = false;
            baseAir.Unique = false;
            if (!_dataPoints.Columns.Contains(rowbaseAir))
                _dataPoints.Columns.Add(baseAir);

            //Append file points to baseline points
            try
            {
                if (_dataPoints != null)
                {
                    int dataPointsCount = _dataPoints.Rows.Count;
                    int baselinedatapointscount = baselineDataPoints.Rows.Count;
                    // The baseline is at least as long as the live data, so existing rows receive
                    // baseline values and each remaining baseline row becomes a new row with empty
                    // live columns. For example, 1 live row and 300 baseline rows give row 0 with
                    // both sets of values and rows 1 to 299 as padding that AddTableRow fills
                    // later.
                    if (baselinedatapointscount >= dataPointsCount)
                    {
                        for (int i = 0; i < baselinedatapointscount; i++)
                        {
                            DataRow baseRow = baselineDataPoints.Rows[i];

                            if (i < _dataPoints.Rows.Count)
                            {
                                DataRow destRow = _dataPoints.Rows[i];
                                CopyRow(destRow, baseRow, true);
                            }
                            else
                            {
                                DataRow destRow = _dataPoints.NewRow();
                                CopyRow(destRow, baseRow, false);
                                _dataPoints.Rows.Add(destRow);
                            }
                        }
                    }
                    else
                    {
                        // The live data is longer than the baseline. Rows past its end get their
                        // six baseline columns set to null.
                        for (int i = 0; i < dataPointsCount; i++)
                        {
                            if (i < baselinedatapointscount)
                            {
                                DataRow baseRow = baselineDataPoints.Rows[i];
                                DataRow destRow = _dataPoints.Rows[i];
                                CopyRow(destRow, baseRow, true);
                            }
                            else
                            {
                                DataRow destRow = _dataPoints.Rows[i];
                                // Positions 6 to 11 are Columns.BaseElapsedTime through
                                // Columns.BaseAir.
                                destRow[6] = DBNull.Value;
                                destRow[7] = DBNull.Value;
                                destRow[8] = DBNull.Value;
                                destRow[9] = DBNull.Value;
                                destRow[10] = DBNull.Value;
                                destRow[11] = DBNull.Value;
                            }

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0018:" + ex.Message, currentDirectory);
            }
            // The table is rebound after the merge, then the baseline series are styled and the
            // temperature series put on AxisY2. StyleBaseLineSeries acts only when the chart has
            // exactly 10 series.
            _chartCtrl.DataSource = _dataPoints;
            StyleBaseLineSeries();
            AddAxisY2ToThermoSeries();
        }

        /// <summary>
        /// Linear search of the chart's field maps by name. It returns the first match, or null.
        /// </summary>
        private ChartFX.WinForms.FieldMap FindFieldMap(string fieldname)
        {
            if (_chartCtrl.DataSourceSettings.Fields.Count > 0)
            {
                foreach (ChartFX.WinForms.FieldMap fm in _chartCtrl.DataSourceSettings.Fields)
                {
                    if (fm.Name == fieldname)
                    {
                        return fm;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Same search as FindFieldMap, returning whether a match exists.
        /// </summary>
        private bool FieldMapExists(string fieldname)
        {
            if (_chartCtrl.DataSourceSettings.Fields.Count > 0)
            {
                foreach (ChartFX.WinForms.FieldMap fm in _chartCtrl.DataSourceSettings.Fields)
                {
                    if (fm.Name == fieldname)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first field map with the given name. The break leaves the loop before the
        /// enumerator moves over the changed collection.
        /// </summary>
        private void RemoveFieldMap(string fieldname)
        {
            if (_chartCtrl.DataSourceSettings.Fields.Count > 0)
            {
                foreach (ChartFX.WinForms.FieldMap fm in _chartCtrl.DataSourceSettings.Fields)
                {
                    if (fm.Name == fieldname)
                    {
                        _chartCtrl.DataSourceSettings.Fields.Remove(fm);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Removes the first column with the given name. It uses the same break after removal as
        /// RemoveFieldMap.
        /// </summary>
        private void RemoveColumn(DataTable datapoints, string colName)
        {
            if (datapoints.Columns.Count > 0)
            {
                foreach (DataColumn dc in datapoints.Columns)
                {
                    if (colName == dc.ColumnName)
                    {
                        datapoints.Columns.Remove(dc);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the five baseline series as wide dashed lines. It does nothing unless the chart
        /// has exactly the 10 series listed in the Series enum.
        /// </summary>
        private void StyleBaseLineSeries()
        {
            try
            {

                //if series exists
                if (_chartCtrl.Series.Count == 10)
                {
                    _chartCtrl.Series[(int)Series.BaseLaserReading].Line.Width = 5;
                    _chartCtrl.Series[(int)Series.BaseDrumTemp].Line.Width = 5;
                    _chartCtrl.Series[(int)Series.BaseExhaustTemp].Line.Width = 5;
                    _chartCtrl.Series[(int)Series.BaseGas].Line.Width = 5;
                    _chartCtrl.Series[(int)Series.BaseAir].Line.Width = 5;

                    _chartCtrl.Series[(int)Series.BaseLaserReading].Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                    _chartCtrl.Series[(int)Series.BaseDrumTemp].Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                    _chartCtrl.Series[(int)Series.BaseExhaustTemp].Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                    _chartCtrl.Series[(int)Series.BaseGas].Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                    _chartCtrl.Series[(int)Series.BaseAir].Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;

                }
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0019:" + ex.Message, currentDirectory);

            }
        }

        /// <summary>
        /// Copies a baseline row, in live layout, into the baseline columns of a live row: source
        /// positions 0 to 5 go to destination 6 to 11. A null source value is skipped, leaving
        /// whatever the destination held. The source time must be a DateTime and the other values
        /// strings, or the cast throws, and the catch then logs the type of each source and
        /// destination pair.
        /// </summary>
        private void CopyRow(DataRow dest, DataRow source, bool noCasting)
        {
            string sColString = "";
            string dColString = "";
            string sColTemp1String = "";
            string dColTemp1String = "";
            string sColTemp2String = "";
            string dColTemp2String = "";
            string sColGasString = "";
            string dColGasString = "";
            string sColAirString = "";
            string dColAirString = "";
            try
            {
                // DBNull is detected by comparing type names; the same test guards each of the six
                // columns.
                if (source[0].GetType().ToString() != "System.DBNull")
                {
                    dest[6] = (DateTime)source[0];
                }

                if (source[1].GetType().ToString() != "System.DBNull")
                {
                    
                    string sColor = (string)source[1];
                    dest[7] = sColor;
                
                }
                if (source[2].GetType().ToString() != "System.DBNull")
                {
                    string sColTemp1 = (string)source[2];
                    dest[8] = sColTemp1;
                }
                if (source[3].GetType().ToString() != "System.DBNull")
                {
                    string sColTemp2 = (string)source[3];
                    dest[9] = sColTemp2;
                }
                if (source[4].GetType().ToString() != "System.DBNull")
                {
                    string sColGas = (string)source[4];
                    dest[10] = sColGas;
                }
                if (source[5].GetType().ToString() != "System.DBNull")
                {
                    string sColAir = (string)source[5];
                    dest[11] = sColAir;
                }

            }
            catch (Exception ex)
            {
                sColString = source[1].GetType().ToString();
                dColString = dest[7].GetType().ToString();
                sColTemp1String = source[2].GetType().ToString();
                dColTemp1String = dest[8].GetType().ToString();
                sColTemp2String = source[3].GetType().ToString();
                dColTemp2String = dest[9].GetType().ToString();
                sColGasString = source[4].GetType().ToString();
                dColGasString = dest[10].GetType().ToString();
                sColAirString = source[5].GetType().ToString();
                dColAirString = dest[11].GetType().ToString();

                Utilities.WriteToLog("0020:" + ex.Message + "\r\n"
                   + sColString + ":" + dColString + "\r\n"
                   + sColTemp1String + ":" + dColTemp1String + "\r\n"
                   + sColTemp2String + ":" + dColTemp2String + "\r\n"
                   + sColGasString + ":" + dColGasString + "\r\n"
                   + sColAirString + ":" + dColAirString
                   , currentDirectory);
            }
           
        }

        /// <summary>
        /// Removes the baseline field maps and columns and drops the baseline table. The padding
        /// rows stay in the table with all live columns empty, and ClearEmptyDataPointsTableRows
        /// can remove them.
        /// </summary>
        public void ClearBaseLineDataPoints()
        {
            try
            {
                RemoveFieldMap(rowbaseLaserReading);
                RemoveFieldMap(rowbaseDrumTemp);
                RemoveFieldMap(rowbaseExhaustTemp);
                RemoveFieldMap(rowbaseGas);
                RemoveFieldMap(rowbaseAir);
                // SetFixedAxis may have made BaseElapsedTime the X field; the live time takes it
                // back.
                RemoveFieldMap(rowbaseElapsedTime);
                ChartFX.WinForms.FieldMap fm = FindFieldMap(rowElapsedTime);
                if (fm != null)
                    fm.Usage = ChartFX.WinForms.FieldUsage.XValue;

                // Removing all six columns makes BaselineColumnsExist false, so later rows are
                // appended again.
                RemoveColumn(_dataPoints, rowbaseElapsedTime);
                RemoveColumn(_dataPoints, rowbaseLaserReading);
                RemoveColumn(_dataPoints, rowbaseDrumTemp);
                RemoveColumn(_dataPoints, rowbaseExhaustTemp);
                RemoveColumn(_dataPoints, rowbaseGas);
                RemoveColumn(_dataPoints, rowbaseAir);
                _dataPointsBaseline = null;

            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0021:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Removes rows whose six live columns are all null, such as padding left behind by a
        /// cleared baseline. It walks backwards so a removal does not shift rows still to be
        /// visited. It reads only positions 0 to 5, so it relies on the live column layout.
        /// </summary>
        public void ClearEmptyDataPointsTableRows()
        {
            for (int i = _dataPoints.Rows.Count - 1; i >= 0; i--)
            {
                DataRow row = _dataPoints.Rows[i];
                if(row[0]==DBNull.Value
                    && row[1]==DBNull.Value
                    && row[2]==DBNull.Value
                    && row[3]==DBNull.Value
                    && row[4]==DBNull.Value
                    && row[5]==DBNull.Value)
                _dataPoints.Rows.Remove(row);
                    
            }
                    
        }

        /// <summary>
        /// Axis maxima saved by SetFixedAxis and restored by RemoveFixedAxis. Both start at 0, so
        /// calling RemoveFixedAxis first sets both maxima to 0.
        /// </summary>
        private double _max1;
        private double _max2;
        /// <summary>
        /// Saves the current maxima, then pins both axes to the given values. While a baseline is
        /// loaded and the live run has not filled it (GetLastRowCount below the baseline row count,
        /// including -1), the X value switches from live time to baseline time. The baseline times
        /// were copied into every padded row.
        /// </summary>
        public void SetFixedAxis(double maxLaser, double maxTemp)
        {
            try
            {

                // Calling this twice in a row saves the already fixed maxima, so a later
                // RemoveFixedAxis restores those.
                _max1 = _chartCtrl.AxisY.Max;
                _max2 = _chartCtrl.AxisY2.Max;
                _chartCtrl.AxisY.Max = maxLaser;
                _chartCtrl.AxisY2.Max = maxTemp;

                if (_dataPointsBaseline == null)
                    return;

                int lastRowCount = GetLastRowCount();
                int baselineCurveCount = _dataPointsBaseline.Rows.Count;


                if (lastRowCount < baselineCurveCount
                    && _dataPoints.Columns.Contains(rowbaseElapsedTime)
                    && _chartCtrl.DataSourceSettings.Fields.Count > 5)
                {
                    ChartFX.WinForms.FieldMap fm = FindFieldMap(rowElapsedTime);
                    if (fm != null)
                        fm.Usage = ChartFX.WinForms.FieldUsage.NotUsed;
                    ChartFX.WinForms.FieldMap fmB = FindFieldMap(rowbaseElapsedTime);
                    if (fmB != null)
                        fmB.Usage = ChartFX.WinForms.FieldUsage.XValue;
                    _chartCtrl.DataSource = _dataPoints;
                    AddAxisY2ToThermoSeries();
                }
                

            }
            catch(Exception ex)
            {
                Utilities.WriteToLog("211:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Restores the saved maxima and rescales. It then switches the X value back to live time
        /// under the same conditions as SetFixedAxis, plus a check that the first field map's
        /// display name is ElapsedTime.
        /// </summary>
        public void RemoveFixedAxis()
        {
            try
            {
                _chartCtrl.AxisY.Max = _max1;
                _chartCtrl.AxisY2.Max = _max2;
                _chartCtrl.RecalculateScale();

                if (_dataPointsBaseline == null)
                    return;

                int lastRowCount = GetLastRowCount();
                int baselineCurveCount = _dataPointsBaseline.Rows.Count;
                if (lastRowCount < baselineCurveCount
                    && _dataPoints.Columns.Contains(rowbaseElapsedTime)
                    && _chartCtrl.DataSourceSettings.Fields.Count > 5
                    && _chartCtrl.DataSourceSettings.Fields[0].DisplayName == rowElapsedTime)
                {
                    ChartFX.WinForms.FieldMap fm = FindFieldMap(rowElapsedTime);
                    if (fm != null)
                        fm.Usage = ChartFX.WinForms.FieldUsage.XValue;
                    ChartFX.WinForms.FieldMap fmB = FindFieldMap(rowbaseElapsedTime);
                    if (fmB != null)
                        fmB.Usage = ChartFX.WinForms.FieldUsage.NotUsed;
                    _chartCtrl.DataSource = _dataPoints;
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("212:" + ex.Message, currentDirectory);
            }
        }

        /// <summary>
        /// Runs the whole InitializeChart setup again, which also clears the chart's own point
        /// data.
        /// </summary>
        public void SetAllSeriesToAxisX()
        {
            InitializeChart();
        }


        #endregion
    }
}
