using System;

namespace ColorTrack
{
    /// <summary>
    /// One averaged reading: a single value for the laser, or drum and exhaust temperatures with
    /// their units for the thermometers.
    /// </summary>
    public class ReadingCompletedEventArgs : EventArgs
    {
        public double ReadingAvg { get; set; }
        public double ReadingAvg1 { get; set; }
        public double ReadingAvg2 { get; set; }
        public DateTime ReadingTime { get; set; }

        /// <summary>
        /// The ThermocoupleForm.ThermoUnits of each channel, kept as an int.
        /// </summary>
        public int Units1 { get; set; }
        public int Units2 { get; set; }

        /// <summary>
        /// The captions shown over the drum and exhaust readings.
        /// </summary>
        public string Label1 { get; set; }
        public string Label2 { get; set; }

        public ReadingCompletedEventArgs(double readingAvg, DateTime readingTime)
        {
            ReadingAvg = readingAvg;
            ReadingTime = readingTime;
        }

        public ReadingCompletedEventArgs(double readingAvg1, double readingAvg2, DateTime readingTime)
        {
            ReadingAvg1 = readingAvg1;
            ReadingAvg2 = readingAvg2;
            ReadingTime = readingTime;
        }

        public ReadingCompletedEventArgs(double readingAvg1, double readingAvg2, ThermocoupleForm.ThermoUnits units1, ThermocoupleForm.ThermoUnits units2, DateTime readingTime)
        {
            ReadingAvg1 = readingAvg1;
            ReadingAvg2 = readingAvg2;
            Units1 = (int)units1;
            Units2 = (int)units2;
            ReadingTime = readingTime;
        }
    }
}
