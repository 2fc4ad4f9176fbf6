/*
 * Lists, creates, reads, changes and controls services, naming each one by service name and type
 * name. New IServiceInfo objects come from a type name alone or from JSON, and are passed whole to
 * AddService or UpdateService.
 */
using ESRI.ArcGIS.ADF;


/// <summary>
/// Summary description for IServicesManager
/// </summary>
public interface IServicesManager
{
	
    IServiceInfo CreateServiceInfoFromJSON(string typeName, string jsonString);
    IServiceInfo CreateNewServiceInstance(string typeName);
    /// <summary>
    /// The three GetServices overloads narrow the result by folder, then type, then extension.
    /// </summary>
    IServiceInfo[] GetServices(string folder, string typeName, string extension);
	IServiceInfo[] GetServices(string folder, string typeName);
	IServiceInfo[] GetServices(string folder);
	IServiceInfo GetService(string serviceName, string typeName);
	bool DoesServiceAlreadyExist(string serviceName, string typeName);
	ServiceStatusEnum GetServiceStatus(string serviceName, string typeName);
	void StartService(string serviceName, string typeName);
	void StopService(string serviceName, string typeName);
	void PauseService(string serviceName, string typeName);
    void DeleteService(string serviceName, string typeName);
	void AddService(IServiceInfo service);
	void UpdateService(IServiceInfo service);
	/// <summary>
	/// Takes the type before the name, the reverse of the other calls, and the height before the
	/// width.
	/// </summary>
	byte[] GetPreviewImage(string serviceType, string serviceName, int height, int width);
}
