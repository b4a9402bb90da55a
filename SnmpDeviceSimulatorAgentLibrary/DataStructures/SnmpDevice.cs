/*
 * Simulates one SNMP agent on a given IP address. StartSimulation binds an SnmpAgent to UDP port
 * 161 and hooks OnMessageReceived, which answers Get and GetNext requests from the variables of
 * the SnmpDump. A request is dropped when its version is not enabled or its community string
 * differs, and other PDU kinds get no reply. Properties gathers the status, counters and settings
 * into a snapshot. StopSimulation stops and releases the agent, so the device can be started again
 * later.
 */
using System;
using System.Net;
using Solderex.Core.Snmp.Engine;
using SnmpDeviceSimulatorLibrary.Solderex.Tools.SnmpDeviceSimulator.Utilities;

namespace Solderex.Tools.SnmpDeviceSimulator.DataStructures
{
	/// <summary>
	/// A simulated device: answers SNMP v1/v2c Get and GetNext requests on its IP address, port 161,
	/// with the variables of its dump.
	/// </summary>
	public class SnmpDevice
	{
		private const int SNMP_PORT = 161;
		/// <summary>
		/// SNMPv1 error status noSuchName, sent when a v1 request names an OID the dump cannot
		/// answer.
		/// </summary>
		private const int NO_SUCH_NAME = 2;

		private IPAddress _IP;
		private SnmpDump _Dump;
		private SnmpAgent _Agent;
		private DeviceStatus _Status = DeviceStatus.STOPPED;
		private string _CommunityString;
		private string _Category;
		private string _Model;
		private bool _SupportV1;
		private bool _SupportV2;
		private int _GetCount;
		private int _GetNextCount;

		public SnmpDevice(IPAddress IP, SnmpDump Dump, string CommunityString, string Category, string Model, bool[] VersionSupport)
		{
			_IP = IP;
			_Dump = Dump;
			_CommunityString = CommunityString;
			_Category = Category;
			_Model = Model;
			UpdateSupportedVersions(VersionSupport);
		}

		public DeviceStatus Status { get { return _Status; } }
		public string Category { get { return _Category; } }
		public string Model { get { return _Model; } }
		public string IP { get { return _IP.ToString(); } }
		public string CommunityString { get { return _CommunityString; } set { _CommunityString = value; } }
		public bool SupportV1 { get { return _SupportV1; } set { _SupportV1 = value; } }
		public bool SupportV2 { get { return _SupportV2; } set { _SupportV2 = value; } }
		public int GetCount { get { return _GetCount; } }
		public int GetNextCount { get { return _GetNextCount; } }

		/// <summary>
		/// Builds a new object on each read, so later requests do not update a snapshot already
		/// taken.
		/// </summary>
		public SnmpDeviceProperties Properties
		{
			get
			{
				SnmpDeviceProperties properties = new SnmpDeviceProperties();
				properties.IpAddress = IP;
				properties.GetCount = _GetCount;
				properties.GetNextCount = _GetNextCount;
				properties.Status = _Status.ToString();
				properties.CommunityString = _CommunityString;
				properties.Category = _Category;
				properties.Model = _Model;
				properties.SupportV1 = _SupportV1;
				properties.SupportV2 = _SupportV2;
				return properties;
			}
		}

		/// <summary>
		/// Needs at least two entries: index 0 enables SNMPv1 and index 1 SNMPv2c; a shorter array
		/// throws IndexOutOfRangeException, from the constructor too.
		/// </summary>
		public void UpdateSupportedVersions(bool[] VersionSupport)
		{
			_SupportV1 = VersionSupport[0];
			_SupportV2 = VersionSupport[1];
		}

		public void ResetCounters()
		{
			_GetCount = 0;
			_GetNextCount = 0;
		}

		public void StartSimulation()
		{
			// If creating or starting the agent throws, _Agent and the status keep their old
			// values, since they are set only after Start returns.
			SnmpAgent agent = new SnmpAgent(new IPEndPoint(_IP, SNMP_PORT));
			agent.MessageReceived += new SnmpAgent.MessageReceivedDelegate(OnMessageReceived);
			agent.AgentException += new SnmpAgent.AgentExceptionDelegate(OnAgentException);
			agent.Start();
			_Agent = agent;
			_Status = DeviceStatus.RUNNING;
			Console.Out.WriteLine("[3]Device running on: " + IP);
		}

		public void StopSimulation()
		{
			// With no agent, only the status and the log change.
			if (_Agent != null)
				_Agent.Stop();
			_Agent = null;
			_Status = DeviceStatus.STOPPED;
			Console.Out.WriteLine("[3]Device stopped on: " + IP);
		}

		private void OnAgentException(SnmpAgent Agent, Exception e)
		{
			Console.Out.WriteLine("[2]Request to " + IP + " failed: " + e.Message);
		}

		private void OnMessageReceived(SnmpAgent Agent, Message Request, IPEndPoint Sender)
		{
			// Counted before any filtering, so dropped requests also count here.
			SNMPDeviceSimulatorPerfCounter.Increment();
			// Version 0 is SNMPv1 and 1 is SNMPv2c; for example, a v2c request to a device with
			// SupportV2 false gets no reply.
			bool versionSupported = (Request.Version == 0 && _SupportV1) || (Request.Version == 1 && _SupportV2);
			if (!versionSupported || Request.Community != _CommunityString)
			{
				Console.Out.WriteLine("[4]Request ignored by " + IP + " (version " + Request.Version + ", community " + Request.Community + ")");
				return;
			}
			bool isGet = Request.Pdu.AsnType == AsnTypes.GetRequestMessage;
			// Set and other PDU kinds are dropped silently and count in neither GetCount nor
			// GetNextCount.
			if (!isGet && Request.Pdu.AsnType != AsnTypes.GetNextRequestMessage)
				return;
			if (isGet)
				_GetCount++;
			else
				_GetNextCount++;

			VariableBindings requested = Request.VariableBindings;
			VariableBindings answer = new VariableBindings();
			int errorIndex = 0;
			// A v1 request stops at the first OID it cannot answer, while a v2c request goes
			// through every binding.
			for (int i = 0; i < requested.Count && errorIndex == 0; i++)
			{
				string oid = requested[i].Oid.ToString();
				SnmpVar var = isGet ? _Dump.GetVar(oid) : _Dump.GetNextVar(oid);
				// v1 has no per-binding exceptions, so a missing OID sets errorIndex to its
				// 1-based position (the third binding gives 3). v2c instead answers that binding
				// with noSuchObject for Get, or endOfMibView for GetNext, and goes on.
				if (var != null)
					answer.Add(var.OID, var.Get);
				else if (Request.Version == 0)
					errorIndex = i + 1;
				else
					answer.Add(oid, new AsnPrimitive((byte)(isGet ? AsnTypes.NoSuchObject : AsnTypes.EndOfView)));
			}
			// On error, the response sends back the request's own bindings with noSuchName and the
			// failing index, as SNMPv1 does.
			SnmpResponse response = new SnmpResponse(Request.RequestId, errorIndex == 0 ? answer : requested);
			if (errorIndex != 0)
			{
				response.ErrorStatus = NO_SUCH_NAME;
				response.ErrorIndex = errorIndex;
			}
			// Replies to the sender's endpoint with the request's version and community.
			Agent.SendResponse(new Message(Request.Version, Request.Community, response), Sender);
		}
	}
}
