/*
 * Orders track panel entries for an ArrayList sort: the up-one-level entry first, then the
 * new-track entry, then directories by name, then tracks by the date parsed from value2. Entries
 * with the same type, directory name and value2 compare equal. Any failure, such as a cast or a
 * date that cannot be parsed, is logged and treated as equal.
 */
using System.Collections;
using System;

namespace ColorTrack
{
    internal class SortTrackPanelDate : IComparer
    {
        public int Compare(object x, object y)
        {
            try
            {

                TrackPanelDisplayInfo compareTo1 = (TrackPanelDisplayInfo)x;
                TrackPanelDisplayInfo compareTo2 = (TrackPanelDisplayInfo)y;

                // Equality needs all three fields to match; otherwise the order is settled by the
                // checks below, in the order they are written.
                if (compareTo1.trackPanelButtonType == compareTo2.trackPanelButtonType
                    && compareTo1.directoryName == compareTo2.directoryName
                    && compareTo1.value2 == compareTo2.value2
                    )

                    return 0;

                // Fixed-position entries are tested before directories, so they stay ahead of all
                // other types.
                if (compareTo1.trackPanelButtonType == TrackPanelButtonType.UpOneLevel) return -1;
                if (compareTo2.trackPanelButtonType == TrackPanelButtonType.UpOneLevel) return 1;

                if (compareTo1.trackPanelButtonType == TrackPanelButtonType.NewTrack) return -1;
                if (compareTo2.trackPanelButtonType == TrackPanelButtonType.NewTrack) return 1;

                if (compareTo1.trackPanelButtonType == TrackPanelButtonType.Directory
                    && compareTo2.trackPanelButtonType == TrackPanelButtonType.Directory)
                    return (compareTo1.directoryName.CompareTo(compareTo2.directoryName));

                if (compareTo1.trackPanelButtonType == TrackPanelButtonType.Directory
                    && compareTo2.trackPanelButtonType != TrackPanelButtonType.Directory)
                    return -1;

                if (compareTo2.trackPanelButtonType == TrackPanelButtonType.Directory
                   && compareTo1.trackPanelButtonType != TrackPanelButtonType.Directory)
                    return 1;



                if (compareTo2.trackPanelButtonType == TrackPanelButtonType.Track
                   && compareTo1.trackPanelButtonType == TrackPanelButtonType.Track)
                {
                    // value2 must parse as a date under the current culture; if it fails, the
                    // exception is logged and the pair is reported as equal.
                    DateTime dt1 = DateTime.Parse(compareTo1.value2);
                    DateTime dt2 = DateTime.Parse(compareTo2.value2);
                    int res = dt1.CompareTo(dt2);

                    return res;

                }
            }
            catch (Exception e)
            {
                Utilities.WriteToLog("0088:" + e.Message);
            }
            // Reached for pairs the checks above do not cover and after a logged failure.
            return 0;
        }
    }
}
