using System;
using ColorTrack.Properties;

namespace ColorTrack
{
    /// <summary>
    /// The 30-day trial. The first start records its date in the user settings; the trial has
    /// expired once more than 30 days have passed since then.
    /// </summary>
    public class License
    {
        private const int TrialDays = 30;

        public bool KeyExpired()
        {
            if (Settings.Default.TrialStartDate == DateTime.MinValue)
            {
                Settings.Default.TrialStartDate = DateTime.Now;
                Settings.Default.Save();
            }
            return (DateTime.Now - Settings.Default.TrialStartDate).TotalDays > TrialDays;
        }
    }
}
