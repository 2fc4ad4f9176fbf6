namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Work that the TransactionManager runs on its thread for one transaction.</summary>
    internal delegate void TransactionHandler(Transaction transaction);
}
