/*
 * Orders track-panel entries for display: the up-one-level entry first, then the new-track entry,
 * then directories by name, then tracks by value1. Any exception during a comparison is logged,
 * and the pair is treated as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ColorTrack
{
    class SortTrackPanelABC : IComparer
    {
        //-------------------------------------------------------
        // comparer for sorting track panel display--
        //  "UpOneLevel" button always on top, followed by "NewTrack".
        // Everything else is in alphabetical order
        // based on the directory name or the filename
        // directories appear first, followed by the tracks
        //-------------------------------------------------------
        public int Compare(object x, object y)
        {
            try
            {
                TrackPanelDisplayInfo info1 = (TrackPanelDisplayInfo)x;
                TrackPanelDisplayInfo info2 = (TrackPanelDisplayInfo)y;

                // Entries that match on type, directory name and value1 compare equal. This test
                // must come before the type tests, otherwise comparing an item with itself would
                // return -1 instead of 0.
                if ((info1.trackPanelButtonType == info2.trackPanelButtonType) && 
                    (info1.directoryName == info2.directoryName) && 
                    (info1.value1 == info2.value1))
                {
                    return 0;
                }

                // x wins here even when y is also UpOneLevel with different fields, so for such a
                // pair the result depends on argument order.
                if ((info1.trackPanelButtonType == TrackPanelButtonType.UpOneLevel))
                    return -1;
                if ((info2.trackPanelButtonType == TrackPanelButtonType.UpOneLevel))
                    return 1;

                if ((info1.trackPanelButtonType == TrackPanelButtonType.NewTrack))
                    return -1;
                if ((info2.trackPanelButtonType == TrackPanelButtonType.NewTrack))
                    return 1;

                // Uses culture-sensitive string comparison. A null directoryName on x throws, and
                // the catch turns the result into 0.
                if ((info1.trackPanelButtonType == TrackPanelButtonType.Directory) &&
                    (info2.trackPanelButtonType == TrackPanelButtonType.Directory))
                    return info1.directoryName.CompareTo(info2.directoryName);

                if ((info1.trackPanelButtonType == TrackPanelButtonType.Directory) &&
                    (info2.trackPanelButtonType != TrackPanelButtonType.Directory))
                    return -1;

                if ((info2.trackPanelButtonType == TrackPanelButtonType.Directory) &&
                    (info1.trackPanelButtonType != TrackPanelButtonType.Directory))
                    return 1;

                // Two tracks are ordered by value1. Any pair not matched by the earlier tests
                // falls through to the final return of 0.
                if ((info2.trackPanelButtonType == TrackPanelButtonType.Track) &&
                    (info1.trackPanelButtonType == TrackPanelButtonType.Track))
                    return info1.value1.CompareTo(info2.value1);

            }
            catch (Exception ex)
            {
                // Failed casts of items that are not TrackPanelDisplayInfo are also logged here.
                Utilities.WriteToLog("0088:" + ex.Message);
            }
            return 0;

        }
    }
}
