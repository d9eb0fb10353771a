using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using ChartFX.WinForms;
using Xunit;

namespace ColorTrack.Tests
{
    public class ChartControllerTests
    {
        [Fact]
        public void StartDataAcqReportsLaserAmbientTempAndHumidityUntilStopped()
        {
            // Dev1/ai0 feeds the laser, ai1 the ambient temperature and ai5 the humidity; the
            // asserts below expect 2.5 V to be reported as 25 and 4.5 V as 45.
            Environment.SetEnvironmentVariable("DAQMX_STANDIN", "Dev1/ai0=2.9;Dev1/ai1=2.5;Dev1/ai5=4.5;Dev2/ai0=180");
            ChartController chart = Roast.NewController();
            // The chart control installed a WinForms context that nothing pumps here, so the
            // readings arrive on the stand-in's worker thread instead.
            SynchronizationContext.SetSynchronizationContext(null);
            List<string> colors = new List<string>();
            int ambientTemp = 0, humidity = 0;
            ManualResetEvent humidityRead = new ManualResetEvent(false);
            chart.ColorChanged += (s, e) => { lock (colors) colors.Add(e.msg); };
            chart.OnAmbientTempReading += (s, e) => ambientTemp = e.iMsg;
            chart.OnHumidityReading += (s, e) => { humidity = e.iMsg; humidityRead.Set(); };

            chart.StartDataAcq(1);
            Assert.True(humidityRead.WaitOne(5000));
            chart.StopDataAcq();
            // The count taken at stop must still hold after 1.5 s, so no reading may be delivered
            // once StopDataAcq has returned.
            int readings = colors.Count;
            Thread.Sleep(1500);

            // 2.9 V squared and scaled is 7.157.
            Assert.Equal("7.2", colors[0]);
            Assert.Equal(25, ambientTemp);
            Assert.Equal(45, humidity);
            Assert.Equal(readings, colors.Count);
        }

        [Fact]
        public void RecordingAddsOneRowPerTickWithTheLatestReadingsUntilStopped()
        {
            ChartController chart = Roast.Record(2.0);
            // Record(2.0) gives the 0:01 row 2² × 0.851 = 3.4. Then 10 V gives 85.1, and the tick
            // at 65 s writes it with drum and exhaust still at 201 and 151 from the only thermo
            // reading. The tick at 66 s, after stop, adds no row.
            chart.OnVoltageReadingCompleted(null, new ReadingCompletedEventArgs(10.0, DateTime.Now));
            Roast.Tick(chart, 65);
            chart.OnStartRecording(null, new SenderEventArgs("stop"));
            Roast.Tick(chart, 66);

            DataTable table = chart.GetTable();
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new[] { "0:01", "3.4", "201", "151", "0", "0" }, Roast.Cells(table.Rows[0]));
            Assert.Equal(new[] { "1:05", "85.1", "201", "151", "0", "0" }, Roast.Cells(table.Rows[1]));
        }

        [Fact]
        public void AddGasNumberChangesFromTheChosenTimeUntilAnotherNumberAndCarriesPastTheLastRow()
        {
            ChartController chart = Roast.Record(1, 1, 1, 1, 1);
            // The numbers are added out of order. The expected column has 5 from row 2 on and 3
            // only on row 1. The 7, added after the sixth tick, overwrites row 6, and the tick at
            // 7 carries it into a new row.
            chart.OnAddGasNumber(null, new SenderEventArgs(5, 0, 2, false));
            chart.OnAddGasNumber(null, new SenderEventArgs(3, 0, 1, false));
            Roast.Tick(chart, 6);
            chart.OnAddGasNumber(null, new SenderEventArgs(7, 0, 6, false));
            Roast.Tick(chart, 7);

            Assert.Equal(new[] { "3", "5", "5", "5", "5", "7", "7" }, Roast.Column(chart, "Gas"));
        }

        [Fact]
        public void AddAirNumberChangesFromTheChosenTimeUntilAnotherNumber()
        {
            ChartController chart = Roast.Record(1, 1, 1, 1, 1);
            // Same sequence as the gas test, with the same expected column in Air.
            chart.OnAddAirNumber(null, new SenderEventArgs(5, 0, 2, false));
            chart.OnAddAirNumber(null, new SenderEventArgs(3, 0, 1, false));
            Roast.Tick(chart, 6);
            chart.OnAddAirNumber(null, new SenderEventArgs(7, 0, 6, false));
            Roast.Tick(chart, 7);

            Assert.Equal(new[] { "3", "5", "5", "5", "5", "7", "7" }, Roast.Column(chart, "Air"));
        }

        [Fact]
        public void BaselineLongerThanTheRoastIsFilledByRecordingAndReportedRowByRow()
        {
            // The baseline is a two-row roast that was saved and reloaded. Loading it into an
            // empty table makes two rows with no elapsed time and adds the baseline series, ten in
            // all, with the base exhaust series on the secondary axis.
            DataTable baseline = Roast.SavedDataPoints(Roast.Record(2.0, 10.0));
            Chart chartCtrl = new Chart();
            ChartController chart = new ChartController(chartCtrl, null);
            List<string> laser = new List<string>();
            List<string> temps = new List<string>();
            chart.ColorChanged += (s, e) => { };
            chart.OnLaserBaselineReading += (s, e) => laser.Add(e.msg + " " + e.num);
            chart.OnTempBaselineReading += (s, e) => temps.Add(e.msg + " " + e.msg2 + " " + e.defaultValues);
            chart.ClearTable();

            chart.LoadBaseLineDataPoints(baseline);
            Assert.Equal(2, chart.GetTable().Rows.Count);
            Assert.Equal(DBNull.Value, chart.GetTable().Rows[0][0]);
            Assert.Equal(10, chartCtrl.Series.Count);
            Assert.Same(chartCtrl.AxisY2, chartCtrl.Series[(int)ChartController.Series.BaseExhaustTemp].AxisY);
            chart.SetFixedAxis(150, 600);

            chart.OnStartRecording(null, new SenderEventArgs("start"));
            // The first two ticks fill the baseline's rows and report its values with 1 or True.
            // The third tick goes past the baseline, adds a third row and reports - with 0 or
            // False.
            for (int second = 1; second <= 3; second++)
                Roast.Tick(chart, second);

            Assert.Equal(3, chart.GetTable().Rows.Count);
            Assert.Equal(new[] { "3.4 1", "85.1 1", "- 0" }, laser);
            Assert.Equal(new[] { "201 151 True", "202 152 True", "- - False" }, temps);

            // Clearing the baseline drops its columns and value fields, leaving the six live
            // columns with ElapsedTime as the X value.
            chart.ClearBaseLineDataPoints();
            Assert.Equal(6, chart.GetTable().Columns.Count);
            Assert.Equal(new[] { "ColorTrackReading", "DrumTemp", "ExhaustTemp", "Gas", "Air" },
                chartCtrl.DataSourceSettings.Fields.Where(f => f.Usage == FieldUsage.Value).Select(f => f.Name));
            Assert.Equal(new[] { "ElapsedTime" }, chartCtrl.DataSourceSettings.Fields.Where(f => f.Usage == FieldUsage.XValue).Select(f => f.Name));
        }

        [Fact]
        public void BaselineShorterThanTheRoastFillsOnlyItsOwnRows()
        {
            ChartController chart = Roast.Record(1, 1, 1);
            // A one-row baseline fills only row 0 of the three-row roast; the rest of its column
            // stays DBNull.
            chart.LoadBaseLineDataPoints(Roast.SavedDataPoints(Roast.Record(2.0)));

            DataTable table = chart.GetTable();
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("3.4", table.Rows[0][ChartController.rowbaseLaserReading]);
            Assert.Equal(DBNull.Value, table.Rows[1][ChartController.rowbaseLaserReading]);
        }

        [Fact]
        public void FixedAxisSetsTheMaximaAndRemovingItRestoresThem()
        {
            Chart chartCtrl = new Chart();
            ChartController chart = new ChartController(chartCtrl, null);
            double laserMax = chartCtrl.AxisY.Max, tempMax = chartCtrl.AxisY2.Max;

            chart.SetFixedAxis(150, 600);
            Assert.Equal(new[] { 150d, 600d }, new[] { chartCtrl.AxisY.Max, chartCtrl.AxisY2.Max });
            chart.RemoveFixedAxis();
            // RemoveFixedAxis brings back the maxima the new chart had before SetFixedAxis.
            Assert.Equal(new[] { laserMax, tempMax }, new[] { chartCtrl.AxisY.Max, chartCtrl.AxisY2.Max });
        }

        [Fact]
        public void HideAndUnHideSeriesChangeTheIndexedSeriesAndIgnoreMissingOnes()
        {
            Chart chartCtrl = new Chart();
            ChartController chart = new ChartController(chartCtrl, null);

            // A new chart has five series, indexes 0 to 4. Hiding 4 leaves only that series
            // hidden, and index 5, past the end, changes nothing and does not throw.
            chart.HideSeries(4);
            chart.HideSeries(5);
            Assert.Equal(new[] { true, true, true, true, false }, chartCtrl.Series.ConvertAll(s => s.Visible));
            chart.UnHideSeries(4);
            chart.UnHideSeries(5);
            Assert.True(chartCtrl.Series[4].Visible);
        }

        [Fact]
        public void TempConverterConvertsBetweenTheScales()
        {
            Assert.Equal(212, Utilities.TempConverter(100, Utilities.TempUnits.Celsius, Utilities.TempUnits.Fahrenheit), 6);
            Assert.Equal(100, Utilities.TempConverter(212, Utilities.TempUnits.Fahrenheit, Utilities.TempUnits.Celsius), 6);
            // 300 K is 300 − 273.15 = 26.85 °C. The trailing 6 asks for equality to six decimal
            // places, and converting to the same scale gives the value back.
            Assert.Equal(26.85, Utilities.TempConverter(300, Utilities.TempUnits.Kelvins, Utilities.TempUnits.Celsius), 6);
            Assert.Equal(451.3, Utilities.TempConverter(451.3, Utilities.TempUnits.Fahrenheit, Utilities.TempUnits.Fahrenheit));
        }
    }
}
