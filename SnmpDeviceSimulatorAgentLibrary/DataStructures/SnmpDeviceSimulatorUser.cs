using System.Collections.Generic;

namespace Solderex.Tools.SnmpDeviceSimulator.DataStructures
{
	/// <summary>
	/// A user of the simulator (Users/Users.xml) and the IP addresses given to it.
	/// </summary>
	public class SnmpDeviceSimulatorUser
	{
		private string _Name;
		private bool _UseAllAvailableIPAddresses;
		private List<string> _IPAddresses = new List<string>();

		public SnmpDeviceSimulatorUser(string Name)
		{
			_Name = Name;
		}

		public string Name { get { return _Name; } }

		public bool UseAllAvailableIPAddresses
		{
			get { return _UseAllAvailableIPAddresses; }
			set { _UseAllAvailableIPAddresses = value; }
		}

		public List<string> IPAddresses { get { return _IPAddresses; } }

		public void AddIPAddress(string IP)
		{
			// Repeated addresses are ignored. The match is exact text, so two spellings of one
			// address are both kept.
			if (!_IPAddresses.Contains(IP))
				_IPAddresses.Add(IP);
		}
	}
}
