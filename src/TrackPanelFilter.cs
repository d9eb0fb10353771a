using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace ColorTrack
{
    /// <summary>
    /// A simple track panel display object filter.
    /// </summary>
    class TrackPanelFilter
    {
        /// <summary>
        /// Constructs a new TrackPanelFilter.
        /// </summary>
        /// <param name="searchString">The case-insensitive text to search.</param>
        public TrackPanelFilter(String searchString)
        {
            SearchString = searchString;
        }

        public String SearchString { get; set; }

        /// <summary>
        /// The CollectionViewSource.Filter event handler.
        /// </summary>
        /// <param name="item">The object in the view container being considered for inclusion in the 
        /// collection of items to be displayed in the view.</param>
        /// <returns>A bool that is true if the item is to be included in the collection and false if not</returns>
        public bool FilterItem(Object item)
        {
            TrackPanelDisplayInfo info = item as TrackPanelDisplayInfo;

            if (info != null)
            {
                // UpOneLevel and NewTrack entries stay visible whatever the search text. Objects of
                // other types and unknown button types are hidden.
                if (info.trackPanelButtonType == TrackPanelButtonType.UpOneLevel || info.trackPanelButtonType==TrackPanelButtonType.NewTrack)
                {
                    return true;
                }
                else if (info.trackPanelButtonType == TrackPanelButtonType.Track)
                {
                    return processSearchTrack(info);
                }
                else if (info.trackPanelButtonType == TrackPanelButtonType.Directory)
                {                    
                    return processSearchDirectory(info);
                }               
                else
                    return false;
            }
            else
                return false;
                
        }

        /// <summary>
        /// A helper method that performs a case-insensitive search of all the relevant fields.
        /// </summary>
        /// <param name="trackPanel">An object with the fields of interest.</param>
        /// <returns>True if the search text was found in the fields.</returns>
        private bool processSearchTrack(TrackPanelDisplayInfo trackPanel)
        {
            // Fields are joined with spaces, so one search can match across the end of one field
            // and the start of the next. An empty search matches every track.
            string name = trackPanel.parsedFilename + " " +
                            trackPanel.value1 + " " +
                            trackPanel.value2 + " " +
                            trackPanel.value3;

            name = name.ToLower();
            string srch = SearchString.ToLower();

            if (name.Contains(srch))
            {
                    return true;
            }
            return false; 
        }

        private bool processSearchDirectory(TrackPanelDisplayInfo trackPanel)
        {
            string name = "";
            
            try
            {
                string fullDirectory = trackPanel.directoryName;

                // Only the last path segment is matched, and it is also written to ButtonName. A
                // path ending in a separator gives an empty segment, and any error, such as a null
                // directory, hides the item.
                string[] sArr = fullDirectory.Split(Path.DirectorySeparatorChar);  
               
                if (sArr.Length > 0)
                {
                    name = trackPanel.ButtonName = sArr[sArr.Length-1];
                }
              
                name = name.ToLower();
                string srch = SearchString.ToLower();

                if (name.Contains(srch))
                {                    
                    return true;                    
                }
                return false;
            }
            catch (Exception e)
            {
              Utilities.WriteToLog("0097:" + e.Message);
              return false;
            }
        }
    }
}
