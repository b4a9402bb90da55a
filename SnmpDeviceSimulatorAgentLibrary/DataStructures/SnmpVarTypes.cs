using System;

namespace Solderex.Tools.SnmpDeviceSimulator.DataStructures
{
	/// <summary>
	/// Syntax of a simulated variable, in the order of the syntax list of the edition screen.
	/// </summary>
	public enum SyntaxType
	{
		/// <summary>
		/// Keep the member order: the edition screen picks a syntax by list position, so inserting
		/// or reordering members changes what each entry selects.
		/// </summary>
		OCTETSTRING,
		OBJECTIDENTIFIER,
		TIMETICKS,
		INTEGER,
		IPADDRESS,
		GAUGE,
		COUNTER,
		COUNTER64,
		OPAQUE,
		NULL
	}

	/// <summary>
	/// How a variable gets its value, in the order of the value type list of the edition screen.
	/// </summary>
	public enum SnmpVarValueType
	{
		SINGLEVALUE,
		VALUESET,
		VALUERANGE
	}

	/// <summary>
	/// Kind of a value range; the numbers are the type attribute of JSVALUERANGE in a dump.
	/// </summary>
	public enum RangeType
	{
		/// <summary>
		/// Keep these numbers fixed, since dumps already written store them and are read back by
		/// value.
		/// </summary>
		RANDOMINCREMENTAL = 0,
		RANDOM = 1
	}

	public enum DeviceStatus
	{
		STOPPED,
		RUNNING
	}

	/// <summary>
	/// One value of a variable: its text, or its bytes when given in hexadecimal, and its weight in a probabilistic set.
	/// </summary>
	[Serializable]
	public struct SNMPVarValue
	{
		public string StringValue;
		public bool Hexa;
		public byte[] HexaValue;
		public int Weight;
	}
}
