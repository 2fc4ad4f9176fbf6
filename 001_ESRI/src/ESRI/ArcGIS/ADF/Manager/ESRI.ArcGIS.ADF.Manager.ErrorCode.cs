/*
 * Names result codes where Ok is zero and every failure is negative, so any result below zero
 * means failure.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    internal enum ErrorCode
    {
        Ok = 0,
        Error = -1,
        EndOfListOfFile = -100,
        ParameterError = -102,
        BadZipFile = -103,
        InternalError = -104,
        CrcError = -105
    }
}
