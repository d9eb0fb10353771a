using System;
using ColorTrack.Properties;

namespace ColorTrack
{
    /// <summary>
    /// Calibrates the laser against two references: a reading at the actual dark or light reference
    /// becomes the desired dark or light reading, and every reading in between follows the straight
    /// line through those two points.
    /// </summary>
    public static class LaserReadingAdjustments
    {
        #region Data Members
        private static double _slope = 1.0;
        private static double _offset = 0.0;
        #endregion Data Members

        #region Public Methods
        /// <summary>
        /// Works out the line from the four Laser Settings values. The defaults give the identity.
        /// </summary>
        public static void SetLaserToBaselineAdjustments()
        {
            try
            {
                double actualDark = Settings.Default.ActualDarkReading;
                double actualLight = Settings.Default.ActualLightReading;
                double desiredDark = Settings.Default.DesiredDarkReading;
                double desiredLight = Settings.Default.DesiredLightReading;

                _slope = (desiredLight - desiredDark) / (actualLight - actualDark);
                _offset = desiredDark - _slope * actualDark;
            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0116:" + ex.Message);
            }
        }

        public static double GetLaserToBaselineAdjustedReading(double reading)
        {
            return reading * _slope + _offset;
        }
        #endregion Public Methods
    }
}
