/*
 * Checks two things: that a saved two-point calibration moves laser readings onto the line through
 * its reference points, and that the trial license records its first start and later expires.
 */
using System;
using ColorTrack.Properties;
using Xunit;

namespace ColorTrack.Tests
{
    public class CalibrationAndTrialTests
    {
        [Fact]
        public void SavedCalibrationMapsTheDarkReferenceAndReadingsBetweenOnItsLine()
        {
            ChartController chart = Roast.NewController();
            string color = null;
            chart.ColorChanged += (s, e) => color = e.msg;
            Settings.Default.ActualDarkReading = 10;
            Settings.Default.ActualLightReading = 90;
            Settings.Default.DesiredDarkReading = 20;
            Settings.Default.DesiredLightReading = 80;
            Settings.Default.Save();
            try
            {
                // Actual 10 and 90 map to desired 20 and 80, so the slope is 60 / 80 = 0.75:
                // reading 10 gives 20, and reading 30 gives 20 + 0.75 × 20 = 35.
                LaserReadingAdjustments.SetLaserToBaselineAdjustments();

                // The voltages whose squared and scaled readings are 10 and 30.
                chart.OnVoltageReadingCompleted(null, new ReadingCompletedEventArgs(Math.Sqrt(10 / 0.85102327), DateTime.Now));
                Assert.Equal("20", color);
                chart.OnVoltageReadingCompleted(null, new ReadingCompletedEventArgs(Math.Sqrt(30 / 0.85102327), DateTime.Now));
                Assert.Equal("35", color);
            }
            finally
            {
                // Restores the 0 to 100 identity and saves it, so later tests see unchanged
                // readings.
                Roast.IdentityCalibration();
                Settings.Default.Save();
            }
        }

        [Fact]
        public void TrialRecordsItsFirstStartAndExpiresAfterThirtyDays()
        {
            Settings.Default.TrialStartDate = DateTime.MinValue;

            Assert.False(new License().KeyExpired());
            // Reload rereads the stored settings, so the next assert shows that KeyExpired saved
            // the start date and did not only set it in memory.
            Settings.Default.Reload();
            Assert.True(DateTime.Now - Settings.Default.TrialStartDate < TimeSpan.FromMinutes(1));

            Settings.Default.TrialStartDate = DateTime.Now.AddDays(-31);
            Assert.True(new License().KeyExpired());
        }
    }
}
