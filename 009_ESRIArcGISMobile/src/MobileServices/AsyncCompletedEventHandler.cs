/*
 * Event handler delegate taking a sender and an AsyncCompletedEventArgs.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public delegate void AsyncCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
