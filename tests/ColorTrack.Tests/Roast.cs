/*
 * Test helpers that build chart controllers and record roasts without hardware. A roast is a run
 * of laser and thermocouple readings, each followed by a timer tick, and saving goes through the
 * default track template copied out of the assembly. Parallel runs are turned off for the whole
 * assembly, because these tests share Settings.Default and the DAQMX_STANDIN environment variable.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ChartFX.WinForms;
using ColorTrack.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ColorTrack.Tests
{
    /// <summary>
    /// Builds chart controllers as MainWindow does and records roasts through them.
    /// </summary>
    static class Roast
    {
        public static ChartController NewController()
        {
            // The invariant culture formats numbers with a point, which string asserts such as
            // "3.4" depend on.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            IdentityCalibration();
            ChartController chart = new ChartController(new Chart(), null);
            chart.ColorChanged += (s, e) => { };
            return chart;
        }

        /// <summary>
        /// A new roast with one row a second, at 0:01, 0:02, ..., from the given laser voltages,
        /// drum 200 + second and exhaust 150 + second.
        /// </summary>
        public static ChartController Record(params double[] laserVoltages)
        {
            ChartController chart = NewController();
            chart.ClearTable();
            chart.OnStartRecording(null, new SenderEventArgs("start"));
            // Second i sets the laser voltage, then drum 200 + i and exhaust 150 + i, then ticks
            // at i. So Record(2.0, 10.0) gives rows 0:01 and 0:02 with drum 201 and 202.
            for (int i = 1; i <= laserVoltages.Length; i++)
            {
                chart.OnVoltageReadingCompleted(null, new ReadingCompletedEventArgs(laserVoltages[i - 1], DateTime.Now));
                chart.OnThermoReadingCompleted(null, new ReadingCompletedEventArgs(200 + i, 150 + i, DateTime.Now));
                Tick(chart, i);
            }
            return chart;
        }

        public static void Tick(ChartController chart, int second)
        {
            chart.OnTimerTickOneSecInterval(null, new SenderEventArgs("", (double)second));
        }

        public static DataSet Template()
        {
            string path = TempPath();
            // TrackFile.LoadXML takes a path, so the embedded template is first copied to a fresh
            // temp file.
            using (Stream resource = typeof(ChartController).Assembly.GetManifestResourceStream("ColorTrack.DefaultTrackFile.xml"))
            using (FileStream file = File.Create(path))
            {
                resource.CopyTo(file);
            }
            return new TrackFile().LoadXML(path);
        }

        public static void Save(ChartController chart, string path)
        {
            DataSet template = Template();
            chart.SaveXML(template.Tables["PermDetails"], template.Tables["ColorTrackMetaData"], path);
        }

        public static DataTable SavedDataPoints(ChartController chart)
        {
            string path = TempPath();
            Save(chart, path);
            // Round-trips through a file, so a baseline comes from a saved track and not from the
            // live table.
            return chart.LoadXML(path).Tables["DataPoints"];
        }

        public static string TempPath()
        {
            return Path.Combine(Path.GetTempPath(), "colortrack-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The live cells of a row as the track table shows them, the time as m:ss.
        /// </summary>
        public static string[] Cells(DataRow row)
        {
            // Column 0 holds the elapsed time as a DateTime; the next five are formatted with
            // ToString under the current culture.
            return new[] { ((DateTime)row[0]).ToString("m:ss") }
                .Concat(Enumerable.Range(1, 5).Select(i => row[i].ToString())).ToArray();
        }

        public static string[] Column(ChartController chart, string column)
        {
            return chart.GetTable().Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
        }

        public static void IdentityCalibration()
        {
            // Mapping 0 and 100 to themselves leaves readings unchanged; the values are not saved
            // here.
            Settings.Default.ActualDarkReading = 0;
            Settings.Default.ActualLightReading = 100;
            Settings.Default.DesiredDarkReading = 0;
            Settings.Default.DesiredLightReading = 100;
            LaserReadingAdjustments.SetLaserToBaselineAdjustments();
        }
    }
}
