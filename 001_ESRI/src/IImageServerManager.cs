/// <summary>
/// Summary description for IImageServerManager
/// </summary>
public interface IImageServerManager
{
    /// <summary>
    /// Check if the ADF server has a reference to an image server host.
    /// </summary>
    /// <returns>Flag indicating if the ADF server has a reference to an image server host.</returns>
    bool IsImageServerHostRegistered();

    /// <summary>
    /// Provides the details for the image server host that is registered in the ADF server.
    /// </summary>
    /// <returns>The image server host that is registered in the ADF server.</returns>
    IImageServerHost GetRegisteredImageServerHostDetails();

    /// <summary>
    /// Register the image server host (with provided details) with ADF.
    /// </summary>
    /// <param name="host">Host name of the image server host machine.</param>
    /// <param name="port">Port number on which the image server host is running.</param>
    /// <param name="status">Status message describing the outcome of the operation.</param>
    /// <returns>Flag indicating whether the operation was successful.</returns>
    bool RegisterImageServerHost(string host, int port, out string status);


    /// <summary>
    /// Remove the image server host (with provided details) from ADF.
    /// </summary>
    /// <param name="host">Host name of the image server host machine.</param>   
    /// <param name="status">Status message describing the outcome of the operation.</param>
    /// <returns>Flag indicating whether the operation was successful.</returns>
    bool UnRegisterImageServerHost(string host, out string status);

}
