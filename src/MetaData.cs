namespace ColorTrack
{
    /// <summary>
    /// One roast detail as the details grid shows and edits it. A permanent detail is saved to
    /// PermDetails under its PermanentName; the others go to ColorTrackMetaData.
    /// </summary>
    public class MetaData
    {
        public string Detail { get; set; }
        public string Value { get; set; }
        public bool Permanent { get; set; }
        public string PermanentName { get; set; }

        public MetaData(string detail, string value)
        {
            Detail = detail;
            Value = value;
        }

        public MetaData(string detail, string value, bool permanent, string permanentName)
        {
            Detail = detail;
            Value = value;
            Permanent = permanent;
            PermanentName = permanentName;
        }
    }
}
