using System.Collections.ObjectModel;

namespace ColorTrack
{
    /// <summary>
    /// One entry of the track browser as its template shows it: a button (up one level, new track,
    /// a folder) or a track with its file name and first three permanent details.
    /// </summary>
    public class TrackPanelDisplayInfo
    {
        public TrackPanelButtonType trackPanelButtonType { get; set; }
        public string ButtonName { get; set; }
        public string directoryName { get; set; }
        public string filename { get; set; }
        public string parsedFilename { get; set; }
        public ObservableCollection<MetaData> fieldList { get; set; }
        public string field1 { get; set; }
        public string field2 { get; set; }
        public string field3 { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
        public string value3 { get; set; }
    }
}
