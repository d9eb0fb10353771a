using System;

namespace ColorTrack
{
    /// <summary>
    /// Carries one entry of the track browser from TrackPanelController to the main window.
    /// </summary>
    public class PanelEventArgs : EventArgs
    {
        public TrackPanelData trackPanelData { get; set; }

        public PanelEventArgs(TrackPanelData panelData)
        {
            trackPanelData = panelData;
        }
    }
}
