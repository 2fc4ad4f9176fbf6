/*
 * Lists, edits, adds and removes the server's host machines, matching names without regard to
 * case. Reads turn the store's machine records into new MachineInfo objects. Each change runs as a
 * callback handed to the store's UpdateMachines and throws ArgumentException for an unknown or
 * duplicate name.
 */
using System;
using System.Collections.Generic;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>The server's host machines.</summary>
    public partial class ArcGISServerManager : IHostMachinesManager
    {
        public IMachineInfo[] GetMachines()
        {
            // Each access to Store opens the store anew, so this fails with
            // NoSOMConnectionException when the server is unreachable or offline; the infos
            // returned are new objects built from the records.
            return Store.Machines.ConvertAll(m => (IMachineInfo)new MachineInfo { Name = m.Name, Capacity = m.Capacity, Description = m.Description }).ToArray();
        }

        public void UpdateMachine(string name, int capacity, string description)
        {
            Store.UpdateMachines(machines =>
            {
                // Names match without regard to case, so "HOST1" finds a record stored as "host1";
                // Find returns the first match.
                Machine machine = machines.Find(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
                if (machine == null)
                    throw new ArgumentException("No such host machine: " + name);
                machine.Capacity = capacity;
                machine.Description = description;
            });
        }

        public void AddMachine(string name, int capacity, string description)
        {
            Store.UpdateMachines(machines =>
            {
                if (machines.Exists(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new ArgumentException("The host machine is already added: " + name);
                machines.Add(new Machine { Name = name, Capacity = capacity, Description = description });
            });
        }

        public void DeleteMachine(string machineName)
        {
            Store.UpdateMachines(machines =>
            {
                // RemoveAll deletes every case-insensitive match and returns how many it removed,
                // so zero means the name was absent.
                if (machines.RemoveAll(m => string.Equals(m.Name, machineName, StringComparison.OrdinalIgnoreCase)) == 0)
                    throw new ArgumentException("No such host machine: " + machineName);
            });
        }

        public IMachineInfo CreateNewMachineInstance()
        {
            // A blank machine for the pages to fill in, with no name and a capacity of 8; nothing
            // is added to the store.
            return new MachineInfo { Capacity = 8 };
        }
    }
}
