/*
 * Value converter for a WPF binding that reduces a height by 120 for the track file panel, and
 * adds the 120 back when converting back.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace ColorTrack
{
    class TrackFilePanelHeightConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The value must be a boxed double; for example, 500.0 becomes 380.0. Any other
                // value, such as null or a boxed int, fails the cast, is logged and is returned
                // unchanged.
                double height = (double)value;
                return height - 120;

            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0095:" + e.Message);
                return value; 
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // There is no catch here, so a value that is not a double throws to the binding.
            double height = (double)value;
            return height + 120;
        }
    }
}
