/*
 * Holds one simulated variable's settings as plain fields behind get/set properties that add no
 * checks, conversions or change tracking. Being [Serializable], every field, including the Values
 * list of SNMPVarValue structs, goes through .NET serialization.
 */
using System;
using System.Collections;

namespace Solderex.Tools.SnmpDeviceSimulator.DataStructures
{
	/// <summary>
	/// The settings of a simulated variable, without its XML definition: what the edition screen reads and writes.
	/// </summary>
	[Serializable]
	public class SerializableSnmpVar
	{
		protected string _OID;
		/// <summary>
		/// Starts as an empty list, but the Values setter accepts any list, null included, and
		/// nothing checks that its items are SNMPVarValue.
		/// </summary>
		protected ArrayList _Values = new ArrayList();	// of SNMPVarValue
		protected SnmpVarValueType _Type;
		protected SyntaxType _Syntax;
		protected RangeType _RangeType;
		/// <summary>
		/// Low and High are stored as given; nothing here keeps Low at or below High.
		/// </summary>
		protected long _Low;
		protected long _High;
		protected int _Average;
		protected int _Variation;
		protected int _Count;
		protected int _Iteration;
		protected bool _Probabilistic;
		/// <summary>
		/// No setter of this class sets Modified, so code that changes the settings must set it
		/// itself.
		/// </summary>
		protected bool _Modified;

		public string OID { get { return _OID; } set { _OID = value; } }
		public SyntaxType Syntax { get { return _Syntax; } set { _Syntax = value; } }
		public SnmpVarValueType Type { get { return _Type; } set { _Type = value; } }
		public ArrayList Values { get { return _Values; } set { _Values = value; } }
		public long Low { get { return _Low; } set { _Low = value; } }
		public long High { get { return _High; } set { _High = value; } }
		public int Average { get { return _Average; } set { _Average = value; } }
		public int Variation { get { return _Variation; } set { _Variation = value; } }
		public int Count { get { return _Count; } set { _Count = value; } }
		public int Iteration { get { return _Iteration; } set { _Iteration = value; } }
		public RangeType RangeType { get { return _RangeType; } set { _RangeType = value; } }
		public bool Probabilistic { get { return _Probabilistic; } set { _Probabilistic = value; } }
		public bool Modified { get { return _Modified; } set { _Modified = value; } }
	}
}
