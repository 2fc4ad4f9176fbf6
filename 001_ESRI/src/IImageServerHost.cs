/// <summary>
/// Summary description for IImageServerHost
/// </summary>
public interface IImageServerHost
{
    /// <summary>
    /// Name of the machine where the image server host is running.
    /// </summary>
    string Host { get; set; }

    /// <summary>
    /// Port number on which the image server host is listening.
    /// </summary>
    int Port { get; set; }
}
