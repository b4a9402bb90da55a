/*
 * Simulates one SNMP variable: it builds its OID, syntax and value model from an XML element,
 * answers each get with a fresh ASN value, and writes its state back into that same element. The
 * constructor parses a JSOID element followed by one JSVALUE, JSVALUESET or JSVALUERANGE element,
 * and VarAsXmlElement produces that same shape, so Update output can be parsed again. Get is
 * stateful: each call advances _Iteration, which drives round-robin value sets and stepped ranges.
 * The bracketed numbers that start console messages are log levels, which LogFileWriter strips and
 * filters when console output is redirected to it.
 */
using System;
using Solderex.Core.Snmp.Engine;
using System.Xml;
using System.Net;

namespace Solderex.Tools.SnmpDeviceSimulator.DataStructures
{
	// SNMPVar Class /////////////////////////////////////////////////////
	public class SnmpVar : SerializableSnmpVar
	{
		/// <summary>
		/// Seeded from the clock at construction and used only by Get for weighted picks and range
		/// jitter.
		/// </summary>
		private Random Randomizer;	// Random Number Generator.
		/// <summary>
		/// Element this variable was parsed from and that Update rewrites; null after the
		/// parameterless constructor until XmlDefinition is set.
		/// </summary>
		private XmlElement _XmlDefinition;

		private string SingleValueAsXml()
		{
			// Only the first stored value is written, with no weight; SecurityElement.Escape keeps
			// quotes and angle brackets in the value from breaking the attribute.
			return String.Format("<JSVALUE hexa=\"{0}\" value=\"{1}\"/>", ((SNMPVarValue)_Values[0]).Hexa?"1":"0", System.Security.SecurityElement.Escape(((SNMPVarValue)_Values[0]).StringValue));
		}
		private string ValueSetAsXml()
		{
			// The probabilistic flag and each value's weight are written so a reparse restores the
			// same weighted selection.
			string Xml = String.Format("<JSVALUESET probabilistic=\"{0}\">", this._Probabilistic?"1":"0");
			string ValueSet = "";
			for (int Ctr = 0; Ctr < this._Values.Count; Ctr++)
			{
				ValueSet += String.Format("<JSVALUE hexa=\"{0}\" value=\"{1}\" weight=\"{2}\"/>", ((SNMPVarValue)_Values[Ctr]).Hexa?"1":"0", System.Security.SecurityElement.Escape(((SNMPVarValue)_Values[Ctr]).StringValue), ((SNMPVarValue)_Values[Ctr]).Weight);
			}
			Xml += ValueSet + "</JSVALUESET>";
			return Xml;
		}
		private string ValueRangeAsXml()
		{
			// Both average and count are always written, although the constructor reads only the
			// one that matches the range type.
			return String.Format("<JSVALUERANGE low=\"{0}\" high=\"{1}\" type=\"{2}\" average=\"{3}\" variation=\"{4}\" count=\"{5}\"/>",this._Low, this._High, (int)this._RangeType, this._Average, this._Variation, this._Count);
		}
		private string VarAsXmlElement()
		{
			string Xml = "";
			Xml += String.Format("<JSOID value=\"{0}\" syntax=\"{1}\"/>", this.OID, this.Syntax);
			switch (this._Type)
			{
				case SnmpVarValueType.SINGLEVALUE:
					Xml += SingleValueAsXml();
					break;
				case SnmpVarValueType.VALUESET:
					Xml += ValueSetAsXml();
					break;
				case SnmpVarValueType.VALUERANGE:
					Xml += ValueRangeAsXml();
					break;
				default:
					// An unknown value type yields an empty string, so Update would leave the
					// definition element with no children.
					return "";
			}
			return Xml;
		}
		private static bool IsHexDigit(char c)
		{
			int CharCode;
			int AAsCode = Convert.ToInt32('A');
			int ZeroAsCode = Convert.ToInt32('0');
			// Upper-casing first lets the single A to F check accept lower-case digits too.
			c = Char.ToUpper(c);
			CharCode = Convert.ToInt32(c);
			if (CharCode >= AAsCode && CharCode < AAsCode + 6)
				return true;
			if (CharCode >= ZeroAsCode && CharCode < ZeroAsCode + 10)
				return true;
			return false;
		}
		private static byte HexToByte(string hex)
		{
			if (hex.Length > 2 || hex.Length <= 0) 
				throw new ArgumentException("hex must be 1 or 2 characters in length");
			return byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
		}
		private SNMPVarValue GetSingleVarValue(XmlElement Value)
		{
			Console.Out.WriteLine("[6]Creating Single value from XmlElement.");
			Console.Out.WriteLine("[9]" + Value.OuterXml);
			SNMPVarValue SNMPVarValue = new SNMPVarValue();
			SNMPVarValue.StringValue = Value.GetAttribute("value");
			// COUNTER64 values never keep the Hexa flag; their hex text is turned into a decimal
			// string instead, because Get parses COUNTER64 with ulong.Parse.
			SNMPVarValue.Hexa = Value.GetAttribute("hexa").Equals("1") && !Syntax.Equals(SyntaxType.COUNTER64);
			if(SNMPVarValue.Hexa)
				SNMPVarValue.HexaValue = Hexa2Bytes(SNMPVarValue.StringValue);
			if((Syntax.Equals(SyntaxType.COUNTER64) && (Value.GetAttribute("hexa")).Equals("1")))
				SNMPVarValue.StringValue = Hexa2Long(SNMPVarValue.StringValue).ToString();
			// Weight is optional; an absent attribute leaves the value's default weight.
			if(!Value.GetAttribute("weight").Equals(""))
				SNMPVarValue.Weight = Convert.ToInt16(Value.GetAttribute("weight"));
			Console.Out.WriteLine("[6]Single value succesfully created.");
			return SNMPVarValue;
		}
		public static byte[] Hexa2Bytes(string hexString)
		{
			string justHexChars = "";
			char c;
			// Every non-hex character is dropped, so separators are allowed: "0A:1B" and "0a 1b"
			// both reduce to "0A1B".
			for (int i = 0; i < hexString.Length; i++)
			{
				c = hexString[i];
				if (IsHexDigit(c))
				{
					justHexChars = justHexChars.Insert(justHexChars.Length, c.ToString());
				}
			}
			// A trailing unpaired digit is discarded, e.g. "0A1BC" becomes "0A1B" and yields the
			// bytes 0x0A and 0x1B.
			if (justHexChars.Length % 2 != 0)
				justHexChars = justHexChars.Substring(0, justHexChars.Length - 1);
			int byteArrayLength = justHexChars.Length / 2;
			byte[] bytes = new byte[byteArrayLength];
			string byteStr;
			int j = 0;
			for (int i = 0; i < bytes.Length; i++)
			{
				byteStr = new String(new char[] {justHexChars[j], justHexChars[j+1]});
				bytes[i] = HexToByte(byteStr);
				j+=2;
			}
			return bytes;
		}
		public static ulong Hexa2Long(string hexString)
		{
			string justHexChars = "";
			char c;
			for (int i = 0; i < hexString.Length; i++)
			{
				c = hexString[i];
				if (IsHexDigit(c))
				{
					justHexChars = justHexChars.Insert(justHexChars.Length, c.ToString());
				}
			}
			if (justHexChars.Length % 2 != 0)
				justHexChars = justHexChars.Substring(0, justHexChars.Length - 1);
			int byteArrayLength = justHexChars.Length / 2;
			ulong result = 0;
			string byteStr;
			int j = 0;
			for (int i = 0; i < byteArrayLength; i++)
			{
				byteStr = new String(new char[] {justHexChars[j], justHexChars[j+1]});
				result = (result * 10) + (ulong.Parse(byteStr, System.Globalization.NumberStyles.AllowHexSpecifier)- '0');
				j+=2;
			}
			return result;
		}
		public static string Bytes2String(byte[] bytes)
		{
			string outhexstr = "";
			for (int i = 0; i < bytes.Length; i++)
				outhexstr += bytes[i].ToString("X2");
			return outhexstr;
		}
		public void Update()
		{
			// Serializes the current fields into the definition element, so _XmlDefinition must be
			// set first.
			this._XmlDefinition.InnerXml = this.VarAsXmlElement();
			this._Modified = true;
		}
		public void Copy(SerializableSnmpVar TheVar)
		{
			this._Iteration = 0;
			this._Low = TheVar.Low;
			this._High = TheVar.High;
			this._Average = TheVar.Average;
			this._Variation = TheVar.Variation;
			this._Count = TheVar.Count;
			this._Syntax = TheVar.Syntax;
			this._Type = TheVar.Type;
			this._RangeType = TheVar.RangeType;
			this._Probabilistic = TheVar.Probabilistic;
			this._Modified = this.Modified;
			this._Values = TheVar.Values;
			Update();
		}

		#region Define properties of User-Settable Properties.
		/// <summary>
		/// Defines the XmlElement that generated the SNMPVar Instance.
		/// </summary>
		public XmlElement XmlDefinition
		{
			set 
			{
				this._XmlDefinition = value; 
			}
			get
			{ 
				return this._XmlDefinition;
			}
		}
		#endregion

		#region Define properties of  Read-Only Properties.

		public AsnBase Get
		{
			get 
			{
				Console.Out.WriteLine(String.Format("[6]Processing get request for [{0}].", _Type));					
				AsnBase _Result = new AsnNull();
				SNMPVarValue Response = new SNMPVarValue();
				switch (_Type)
				{
					case SnmpVarValueType.SINGLEVALUE :
						Response = (SNMPVarValue)this._Values[0];
						break;
					case SnmpVarValueType.VALUESET :
						if(this._Probabilistic)
						{
							// Weighted pick: Aux is 0 to 99 and the first value whose running
							// weight total exceeds it wins. With weights 30, 50, 20 and Aux 45,
							// the totals are 30 then 80, so the second value is returned. If the
							// weights sum to no more than Aux, the last value is returned.
							int Aux = Randomizer.Next(100);
							int Sumatory = 0;
							for (int i = 0; i < this._Values.Count; i++)
							{
								Response = (SNMPVarValue) this._Values[i];
								Sumatory += Response.Weight;
								if (Sumatory > Aux)
									break;
							}
						}
						else
							Response = (SNMPVarValue) this._Values[this._Iteration%this._Values.Count];
						// Non-probabilistic sets cycle through their values in order, one step per
						// get.
						break;
					case SnmpVarValueType.VALUERANGE :
						long Value;
						// RANDOM ranges return Average plus up to Variation percent of the span
						// either way. With Low 0, High 100, Average 50 and Variation 10, the
						// result lies between 40 and 60 before clamping.
						if (this._RangeType == RangeType.RANDOM)
							Value = this._Average + (long) (((Randomizer.NextDouble() * 2 - 1) * (this._High - this._Low)) * (this._Variation  / 100.0));
						else
						{
							// Stepped ranges divide the span into Count steps and add jitter of up
							// to Variation percent of one step. With Low 0, High 100, Count 4 and
							// Variation 10, iteration 5 gives step 5 % 4 = 1, that is 25 plus or
							// minus 2.5.
							Value = _Low + (long)((double)(_High - _Low) / (double)_Count * (_Iteration % _Count)) + (long)((Randomizer.NextDouble() * 2 - 1) * ((double)(_High - _Low) / (double)_Count) * (_Variation / 100.0));
							// The first stored value holds Low as set by the constructor, so this
							// acts as a floor before the general clamp.
							if (Value < long.Parse(((SNMPVarValue)_Values[0]).StringValue))
								Value = long.Parse(((SNMPVarValue)_Values[0]).StringValue);
						}
						if (Value > this._High)
							Value = this._High;
						if (Value < this._Low)
							Value = this._Low;
						// Response is a fresh object on this path, so storing the number as text
						// leaves _Values untouched.
						Response.StringValue = Value.ToString();
						break;
				}
				// Incremented after every get, whatever the type, so reads of a single value also
				// advance the counter.
				this._Iteration++;
				// Converts the chosen text to the ASN type for the syntax; unparsable text makes
				// the Parse calls throw out of the getter.
				switch (Syntax)
				{
					case SyntaxType.COUNTER :
						_Result = new AsnUnsInteger(long.Parse(Response.StringValue), AsnTypes.Counter32);
						break;
					case SyntaxType.COUNTER64 : 
						_Result = new AsnUnsInteger64(ulong.Parse(Response.StringValue));
						break;
					case SyntaxType.GAUGE :
						_Result = new AsnUnsInteger(long.Parse(Response.StringValue), AsnTypes.Gauge32);
						break;
					case SyntaxType.INTEGER :
						_Result = new AsnInteger(int.Parse(Response.StringValue));
						break;
					case SyntaxType.IPADDRESS :
						_Result = new AsnOctets(IPAddress.Parse(Response.StringValue), AsnTypes.IpAddress);
						break;
					case SyntaxType.NULL :
						_Result = new AsnNull();
						break;
					case SyntaxType.OBJECTIDENTIFIER :
						_Result = new AsnObjectId(Response.StringValue);
						break;
					case SyntaxType.OCTETSTRING :
						// Hex values are sent as their raw decoded bytes; other values are sent as
						// the literal string.
						if (Response.Hexa)
							_Result = new AsnOctets(Response.HexaValue, AsnTypes.OctetString);
						else
							_Result = new AsnOctets(Response.StringValue);
						break;
					case SyntaxType.OPAQUE :		
						if(Response.Hexa)
							_Result = new AsnOctets(Response.HexaValue, AsnTypes.Opaque);
						else
							_Result = new AsnOctets(Response.StringValue, AsnTypes.Opaque);
						break;
					case SyntaxType.TIMETICKS :
						_Result = new AsnUnsInteger(long.Parse(Response.StringValue), AsnTypes.TimeTicks);
						break;
				}
				Console.Out.WriteLine(String.Format("[7]Returning {0} [{1}]", Syntax, Response.StringValue));					
				return _Result;	
			}
		}
		#endregion

		#region Public Methods

		public SnmpVar() : base()
		{
			Console.Out.WriteLine("[6]Constructing SNMPVar.");
			Randomizer = new Random((int) DateTime.Now.Ticks);
			this._XmlDefinition = null;
		}

		public SnmpVar(XmlElement Variable) : base()
		{
			Console.Out.WriteLine("[6]Constructing SNMPVar.");
			Console.Out.WriteLine("[9]" + Variable.OuterXml);
			Randomizer = new Random((int) DateTime.Now.Ticks);
			this._XmlDefinition = Variable;
			// The first child must be the JSOID element and its next sibling the value element;
			// both casts assume element nodes.
			XmlElement Xml = (XmlElement)Variable.FirstChild;
			// Tag is <JSOID> so we can process.
			this.OID = Xml.GetAttribute("value");
			// Syntax names are matched case-insensitively, and any unrecognized name becomes NULL.
			switch (Xml.GetAttribute("syntax").ToUpper())
			{
				case "OCTETSTRING":
					this.Syntax = SyntaxType.OCTETSTRING;
					break;
				case "OBJECTIDENTIFIER":
					this.Syntax = SyntaxType.OBJECTIDENTIFIER;
					break;
				case "TIMETICKS":
					this.Syntax = SyntaxType.TIMETICKS;
					break;
				case "INTEGER":
					this.Syntax = SyntaxType.INTEGER;
					break;
				case "IPADDRESS":
					this.Syntax = SyntaxType.IPADDRESS;
					break;
				case "GAUGE":
					this.Syntax = SyntaxType.GAUGE;
					break;
				case "COUNTER":
					this.Syntax = SyntaxType.COUNTER;
					break;
				case "COUNTER64":
					this.Syntax = SyntaxType.COUNTER64;
					break;
				case "OPAQUE":
					this.Syntax = SyntaxType.OPAQUE;
					break;
				default:
					this.Syntax = SyntaxType.NULL;
					break;
			}
			Xml = (XmlElement)Xml.NextSibling;
			switch (Xml.Name.ToUpper())
			{
				case "JSVALUE" :
					this._Type = SnmpVarValueType.SINGLEVALUE;
					this._Values.Add(GetSingleVarValue(Xml));
					break;
				case "JSVALUESET":
					this._Type = SnmpVarValueType.VALUESET;
					this._Probabilistic = Xml.GetAttribute("probabilistic").Equals("1");
					XmlElement Value = ((XmlElement) (Xml.FirstChild));
					// Walks siblings once per child node, so every child of JSVALUESET must be a
					// JSVALUE element.
					for (int i = 0; i < Xml.ChildNodes.Count; i++)
					{
						this._Values.Add(GetSingleVarValue(Value));
						Value = ((XmlElement) (Value.NextSibling));
					}
					break;
				case "JSVALUERANGE":
					this._Type = SnmpVarValueType.VALUERANGE;
					this._Low = long.Parse(Xml.GetAttribute("low"));
					this._High = long.Parse(Xml.GetAttribute("high"));
					this._Variation = int.Parse(Xml.GetAttribute("variation"));
					this._Iteration = 0;
					// Type "1" selects RANDOM and anything else selects stepped ranges; only the
					// attribute that the chosen type uses is parsed.
					this._RangeType = Xml.GetAttribute("type").Equals("1") ? RangeType.RANDOM : RangeType.RANDOMINCREMENTAL;
					if (this._RangeType == RangeType.RANDOMINCREMENTAL)
						this._Count = int.Parse(Xml.GetAttribute("count"));
					else
						this._Average = int.Parse(Xml.GetAttribute("average"));
					// Stores Low as the first value, which Get uses as the floor for stepped
					// ranges.
					SNMPVarValue aux = new SNMPVarValue();
					aux.StringValue = _Low.ToString();
					this._Values.Add(aux);
					break;
			}
			Console.Out.WriteLine(String.Format("[7][{0}] SNMPVar successfully constructed with [{1}] syntax", _Type, Syntax));
		}
		
		#endregion

	}//////////////// SNMPVAr Class	
}
