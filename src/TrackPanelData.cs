/*
 * Holds what one track-panel button carries: its type, plus either a DataSet with a filename or a
 * directory name, depending on the constructor used. Properties that a constructor does not set
 * stay null.
 */
using System.Windows.Controls;
using System.Windows;
using System.Data;


namespace ColorTrack
{
    public class TrackPanelData
    {
        //file list is the list of the tracks or the list of the subdirectories
        public TrackPanelButtonType trackPanelButton { get; set; }
        public DataSet fileList { get; set; }
        public string filename { get; set; }
        public string directoryName { get; set; }
        
        public TrackPanelData(TrackPanelButtonType buttonType)
        {
            trackPanelButton = buttonType;
        }
  
        /// <summary>
        /// For entries that carry a file list and a filename; directoryName is left null.
        /// </summary>
        public TrackPanelData(DataSet list, TrackPanelButtonType buttonType, string fname)
        {
            fileList = list;
            trackPanelButton = buttonType;
            filename = fname;
        }
  
        /// <summary>
        /// For entries that carry a directory name; fileList and filename are left null.
        /// </summary>
        public TrackPanelData(TrackPanelButtonType buttonType, string dirName)
        {
            trackPanelButton = buttonType;
            directoryName = dirName;
            
        }  
    }
}
