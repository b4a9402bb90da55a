using System;
using System.Collections.Generic;
using System.Xml;

namespace Solderex.Tools.SnmpDeviceSimulator.DataStructures
{
	/// <summary>
	/// An SNMP dump of a device: root JSSNMPDEVICE (category, model) with one element per variable,
	/// each holding a JSOID element and then JSVALUE, JSVALUESET or JSVALUERANGE.
	/// </summary>
	public class SnmpDump
	{
		private XmlDocument _Document;
		private List<XmlElement> _VarElements = new List<XmlElement>();
		// Variables by OID (without leading dot), in numeric OID order.
		private static readonly OIDComparer Comparer = new OIDComparer();
		private SortedList<string, SnmpVar> _Vars = new SortedList<string, SnmpVar>(Comparer);
		private string _Category = "";
		private string _Model = "";
		private bool _Modified;

		public string Category { get { return _Category; } }
		public string Model { get { return _Model; } }
		public int FileOIDsCount { get { return _VarElements.Count; } }
		public bool Modified { get { return _Modified; } set { _Modified = value; } }

		public bool LoadSNMPDump(string FileName)
		{
			Console.Out.WriteLine("[4]Reading SNMP dump: " + FileName);
			XmlDocument doc = new XmlDocument();
			// With no resolver, loading never fetches external DTDs or entities.
			doc.XmlResolver = null;
			try
			{
				doc.Load(FileName);
			}
			catch (Exception exp)
			{
				Console.Out.WriteLine("[1]" + exp.Message);
				return false;
			}
			// A wrong root rejects the file and keeps the previous dump.
			if (!doc.DocumentElement.Name.Equals("JSSNMPDEVICE"))
				return false;
			_Document = doc;
			_Category = doc.DocumentElement.GetAttribute("category");
			_Model = doc.DocumentElement.GetAttribute("model");
			_VarElements.Clear();
			// Variables are cleared but not rebuilt; CreateSNMPVar or CreateSNMPVars must follow a
			// load.
			_Vars.Clear();
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				if (node is XmlElement)
					_VarElements.Add((XmlElement)node);
			return true;
		}

		/// <summary>
		/// Creates the variable of the given place in the file; false past the last one.
		/// </summary>
		public bool CreateSNMPVar(int Index)
		{
			if (Index < 0 || Index >= _VarElements.Count)
				return false;
			SnmpVar var = new SnmpVar(_VarElements[Index]);
			// Keys compare through OIDComparer, so a repeated OID, with or without a leading dot,
			// replaces the earlier variable.
			_Vars[var.OID] = var;
			return true;
		}

		public void CreateSNMPVars()
		{
			for (int i = 0; i < _VarElements.Count; i++)
				CreateSNMPVar(i);
		}

		/// <summary>
		/// The variable of an OID, with or without leading dot; null when the dump has none.
		/// </summary>
		public SnmpVar GetVar(string OID)
		{
			SnmpVar var;
			_Vars.TryGetValue(OID.TrimStart('.'), out var);
			return var;
		}

		/// <summary>
		/// The first variable whose OID follows the given one; null past the last.
		/// </summary>
		public SnmpVar GetNextVar(string OID)
		{
			IList<string> oids = _Vars.Keys;
			// Binary search for the first key greater than OID, which need not exist itself. With
			// keys 1.3.6.1.2 and 1.3.6.1.4, both 1.3.6.1.2 and 1.3.6.1.3 give 1.3.6.1.4.
			int low = 0, high = oids.Count;
			while (low < high)
			{
				int middle = (low + high) / 2;
				// "<=" skips an exact match, as GetNext requires.
				if (Comparer.Compare(oids[middle], OID) <= 0)
					low = middle + 1;
				else
					high = middle;
			}
			return low < oids.Count ? _Vars.Values[low] : null;
		}

		public void Save(string FileName)
		{
			Console.Out.WriteLine("[3]Saving SNMP dump to: " + FileName);
			// Writes the document that SnmpVar.Update edits in place. It needs a prior successful
			// LoadSNMPDump.
			_Document.Save(FileName);
			_Modified = false;
		}

		/// <summary>
		/// Orders dotted OIDs by their numbers, arc by arc.
		/// </summary>
		private class OIDComparer : IComparer<string>
		{
			public int Compare(string x, string y)
			{
				string[] a = x.Trim('.').Split('.');
				string[] b = y.Trim('.').Split('.');
				for (int i = 0; i < a.Length && i < b.Length; i++)
				{
					// Every arc must be a non-negative number; anything else throws
					// FormatException.
					int result = ulong.Parse(a[i]).CompareTo(ulong.Parse(b[i]));
					if (result != 0)
						return result;
				}
				return a.Length.CompareTo(b.Length);
			}
		}
	}
}
