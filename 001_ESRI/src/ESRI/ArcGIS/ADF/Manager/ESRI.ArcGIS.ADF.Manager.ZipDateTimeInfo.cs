namespace ESRI.ArcGIS.ADF.Manager
{
    /// <summary>
    /// The date and time of a zip entry, broken out into its parts (the packed form is the DOS date).
    /// </summary>
    internal struct ZipDateTimeInfo
    {
        public uint Second;
        public uint Minute;
        public uint Hour;
        public uint Day;
        public uint Month;
        public uint Year;
    }
}
