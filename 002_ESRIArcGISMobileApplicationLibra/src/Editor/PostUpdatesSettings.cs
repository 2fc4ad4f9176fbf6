namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// Settings of the synchronize task's Post Updates: whether edits are posted by themselves when
    /// the device is put in its cradle. Saved in the project file as a PostUpdatesSettings element.
    /// </summary>
    public class PostUpdatesSettings
    {
        public bool AutoPostWhenCradled { get; set; }
    }
}
