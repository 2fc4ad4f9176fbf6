/// <summary>
/// Summary description for IHostMachinesManager
/// </summary>
public interface IHostMachinesManager
{
	IMachineInfo[] GetMachines();
	/// <summary>
	/// IMachineInfo has setters for name, capacity and description, but AddMachine and
	/// UpdateMachine take those three values as plain arguments instead.
	/// </summary>
	void UpdateMachine(string name, int capacity, string description);
	void AddMachine(string name, int capacity, string description);
	void DeleteMachine(string machineName);
    IMachineInfo CreateNewMachineInstance();
}
