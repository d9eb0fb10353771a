namespace ColorTrack
{
    /// <summary>
    /// The kinds of entry in the track browser.
    /// </summary>
    public enum TrackPanelButtonType
    {
        UpOneLevel,
        NewTrack,
        Directory,
        Track
    }
}
