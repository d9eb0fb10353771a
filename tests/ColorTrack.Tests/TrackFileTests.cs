/*
 * Round-trips a recorded roast through SaveXML and LoadXML, and checks the default track template
 * embedded in the assembly. The saved track keeps the details and meta text written into the
 * template. Its data points leave out the baseline columns that were loaded before saving.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace ColorTrack.Tests
{
    public class TrackFileTests
    {
        [Fact]
        public void SavedTrackOpensWithItsDetailsAndDataPointsButNoBaselineColumns()
        {
            DataSet template = Roast.Template();
            template.Tables["PermDetails"].Rows[0][1] = "Kenya AA";
            template.Tables["ColorTrackMetaData"].Rows[0][2] = "Kenya";
            ChartController chart = Roast.Record(2.0, 10.0);
            // A baseline is loaded before saving, so the test shows its columns are not written.
            chart.LoadBaseLineDataPoints(Roast.SavedDataPoints(Roast.Record(5.0)));
            string path = Roast.TempPath();

            chart.SaveXML(template.Tables["PermDetails"], template.Tables["ColorTrackMetaData"], path);
            DataSet track = chart.LoadXML(path);

            Assert.Equal("Kenya AA", track.Tables["PermDetails"].Rows[0][1]);
            Assert.Equal("Kenya", track.Tables["ColorTrackMetaData"].Rows[0][2]);
            DataTable points = track.Tables["DataPoints"];
            Assert.Equal(typeof(DateTime), points.Columns[ChartController.rowElapsedTime].DataType);
            Assert.Equal(6, points.Columns.Count);
            // Row 1 is the 10 V reading at 0:02: 10² × 0.851 = 85.1, drum 202, exhaust 152, gas
            // and air 0.
            Assert.Equal(new[] { "0:02", "85.1", "202", "152", "0", "0" }, Roast.Cells(points.Rows[1]));
        }

        [Fact]
        public void DefaultTrackTemplateHasPermanentDetailsMetaDataAndDataPoints()
        {
            DataSet template = Roast.Template();

            DataTable permDetails = template.Tables["PermDetails"];
            Assert.Equal(new[] { "RoastName", "Date", "RoastTime" },
                permDetails.Rows.Cast<DataRow>().Take(3).Select(r => r[0]));
            DataTable metaData = template.Tables["ColorTrackMetaData"];
            Assert.Equal("empty", metaData.Rows[0][2]);
            Assert.True(metaData.Columns.Contains("units") && metaData.Columns.Contains("ColorTrackMetaData_Text"));
            // The template's DataPoints must have the same columns, in the same order, as a new
            // controller's table.
            DataTable expected = new ChartController(new ChartFX.WinForms.Chart(), null).InitializeTable();
            Assert.Equal(expected.Columns.Cast<DataColumn>().Select(c => c.ColumnName),
                template.Tables["DataPoints"].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }
    }
}
