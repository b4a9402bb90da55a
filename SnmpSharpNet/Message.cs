using System;
using System.IO;

namespace Solderex.Core.Snmp.Engine
{
	/// <summary>
	/// Summary description for Message.
	/// </summary>
	public class Message
	{
		/// <summary>
		/// SNMP message, encoded as an outer SEQUENCE of version INTEGER, community OCTET STRING
		/// and the PDU.
		/// </summary>
		private int m_Version;
		private String m_Community = "public";
		private AsnSequence m_Pdu;

		public Message(Stream aStream)
		{
			AsnSequence all = this.getAsnSequence(aStream);
			m_Version = getSNMPVersion(all);
			m_Community = getCommunity(all);
			// Falls back to a version 1 trap when no PDU is found. If neither is found m_Pdu stays
			// null, and the RequestId, ErrorStatus, ErrorIndex and VariableBindings getters then
			// throw.
			m_Pdu = all.FindPdu() as AsnPduSequence;
			if (m_Pdu == null)
			{
				m_Pdu = all.FindTrapPduv1() as SnmpV1Trap;
			}
		}

		/// <summary>
		/// Creates a message from the given version, community and PDU
		/// </summary>
		/// <param name="aVersion"></param>
		/// <param name="aCommunity"></param>
		/// <param name="aPDU"></param>
		public Message(int aVersion, String aCommunity, AsnSequence aPDU)
		{
			m_Version = aVersion;
			m_Community = aCommunity;
			m_Pdu = aPDU;
		}
		private AsnSequence getAsnSequence(Stream s)
		{
			AsnSequence asnTopSeq = new AsnSequence();
			// Reads the outermost element from the stream's current position. The version and
			// community getters expect it to be a sequence with those two values first.
			return (AsnSequence)asnTopSeq.AsnReadHeader(s);
		}

		private int getSNMPVersion(AsnSequence asnTopSeq)
		{
			return ((AsnInteger)asnTopSeq[0]).Value;
		}

		private String getCommunity(AsnSequence asnTopSeq)
		{
			return ((AsnOctets)asnTopSeq[1]).Value;
		}

		/// <summary>
		/// cast to byte array
		/// </summary>
		/// <param name="aMessage"></param>
		/// <returns></returns>
		public static implicit operator byte[](Message aMessage)
		{
			// Rebuilt on every conversion, in the order the parsing constructor reads it back: [0]
			// version, [1] community, [2] PDU.
			AsnSequence asnMessage = new AsnSequence();
			asnMessage.Add(new AsnInteger(aMessage.Version));
			asnMessage.Add(new AsnOctets(aMessage.Community));
			asnMessage.Add(aMessage.Pdu);
			MemoryStream mem = new MemoryStream();
			asnMessage.Write(mem);
			Byte[] res = new Byte[mem.Length];
			mem.Seek(0, SeekOrigin.Begin);
			mem.Read(res, 0, (int)mem.Length);
			mem.Dispose();
			return res;
		}

			#region " Properties "
			/// <summary>
			/// version of message
			/// </summary>
			public int Version
			{
				get { return m_Version; }
			}

			/// <summary>
			/// community string of message
			/// </summary>
			public String Community
			{
				get { return m_Community; }
			}

			/// <summary>
			/// The Request code for the SNMP PDU
			/// </summary>
			public int RequestId
			{
				get { return ((AsnPduSequence)m_Pdu).RequestId; }
			}

			/// <summary>
			/// Gets the error status of the PDU
			/// </summary>
			public int ErrorStatus
			{
				get { return ((AsnPduSequence)m_Pdu).ErrorStatus; }
			}

			/// <summary>
			/// Gets the error index
			/// </summary>
			public int ErrorIndex
			{
				get { return ((AsnPduSequence)m_Pdu).ErrorIndex; }
			}

			/// <summary>
			/// The list of Variables of the given SNMP PDU.
			/// </summary>
			public VariableBindings VariableBindings
			{
				get { return ((AsnPduSequence)m_Pdu).VariableBindings; }
			}

			/// <summary>
			/// Gets and sets the pdu, used for demarshalling the pdus.
			/// </summary>
			public AsnSequence Pdu
			{
				get { return m_Pdu; }
				set
				{
					m_Pdu = value;
				}
			}
			#endregion
	}
}
