/*
 * Models constructed ASN.1 values: a plain SEQUENCE with an ordered child list, an SNMP PDU built
 * on it, and a response PDU that converts to bytes. Decoding reads children one after another from
 * the content substream until it runs out. Encoding first computes Size from the children, then
 * writes the header and each child in order. AsnPduSequence assumes the child order request id,
 * error status, error index, then a bindings sequence, and its accessors index those positions
 * directly.
 */
using System;
using System.Collections;
using System.IO;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for AsnSequence.
    /// </summary>
    public class AsnSequence : AsnBase
    {
        /// <summary>
        /// Children in wire order; invalid children are not stored.
        /// </summary>
        private ArrayList m_Children = new ArrayList();

        internal AsnSequence()
            : this(AsnTypes.Sequence | AsnTypes.Constructor)
        {
        }

        internal AsnSequence(AsnTypes aType)
        {
            m_Type = (byte)aType;
        }

        /// <summary>
        /// Reads children until AsnReadHeader returns null at the end of the substream that holds
        /// only this sequence's content.
        /// </summary>
        internal AsnSequence(Stream aStream, int aLength, int aPos) 
            : this()
        {
            AsnBase childAsn = null;

            while ((childAsn = AsnReadHeader(aStream, aPos)) != null)
            {
                Add(childAsn);
            }
        }

        #region " Methods "
        public override AsnBase Add(AsnBase aChild)
        {
            // An invalid child is dropped but still returned to the caller.
            if (aChild.m_IsValid)
            {
                m_Children.Add(aChild);
            }
            return aChild;
        }
        #endregion

        #region " Properties "
        public ArrayList Children
        {
            get { return m_Children; }
        }

        /// <summary>
        /// Adds up each child's full encoding: content size, plus one tag byte, plus its length
        /// octets. Example: an AsnNull child counts 0 + 1 + 1 = 2.
        /// </summary>
        public override int Size
        {
            get
            {
                int length;
                int size = 0;
                foreach (AsnBase child in m_Children)
                {
                    length = child.Size;
                    length = length + 1 + GetLengthBytes(length);
                    size += length;
                }
                return size;
            }
        }

        /// <summary>
        /// The total size must be known before the header is written, because the length is
        /// definite.
        /// </summary>
        public override void Write(Stream aStream)
        {
            int size = this.Size;
            AsnWriteHeader(aStream, m_Type, size);

            foreach (AsnBase child in m_Children)
            {
                child.Write(aStream);
            }
        }
        #endregion

        /// <summary>
        /// Depth-first search for the first PDU. If this sequence is invalid, the PDU found is
        /// flagged invalid too, so the outer truncation shows on it.
        /// </summary>
        internal override AsnSequence FindPdu()
        {
            AsnSequence res = null;
            foreach (AsnBase child in m_Children)
            {
                res = child.FindPdu();
                if (res != null) 
                    break;
            }
            if (m_IsValid == false && res != null)
            {
                res.m_IsValid = false;
            }
            return res;
        }

        /// <summary>
        /// Uses the same search as FindPdu for a version 1 trap and passes invalidity down the same
        /// way.
        /// </summary>
        internal override AsnBase FindTrapPduv1()
        {
            AsnBase res = null;
            foreach (AsnBase child in m_Children)
            {
                res = child.FindTrapPduv1();
                if (res != null)
                    break;
            }
            if (m_IsValid == false && res != null)
            {
                res.m_IsValid = false;
            }
            return res;
        }

        /// <summary>
        /// Reading past the end returns null instead of throwing; negative indexes, and writes out
        /// of range, still throw from ArrayList.
        /// </summary>
        public AsnBase this[int aIndex]
        {
            get
            {
                if (aIndex >= m_Children.Count)
                {
                    return null;
                }
                return m_Children[aIndex] as AsnBase;
            }
            set {
                m_Children[aIndex] = value;
            }
        }

        /// <summary>
        /// Returns the number of child elements of this sequence.
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            return m_Children.Count;
        }
    }

    /// <summary>
    /// Summary description for AsnPduSequence.
    /// </summary>
    public class AsnPduSequence : AsnSequence
    {
        private VariableBindings m_VariableBindings;

        public AsnPduSequence()
            : base()
        {
        }

        internal AsnPduSequence(Stream s, int len, int pos)
            : base(s, len, pos)
        {
        }

        /// <summary>
        /// Adds the request id, a zero error status and a zero error index, then wraps the single
        /// binding in the bindings sequence.
        /// </summary>
        internal AsnPduSequence(AsnTypes Type, int ID, VariableBinding Binding)
            : this()
        {
            m_Type = (byte)Type;
            Add(new AsnInteger(ID));
            Add(new AsnInteger(0));
            Add(new AsnInteger(0));
            EncodeBinding(Binding);
        }

        internal AsnPduSequence(AsnTypes Type, Int32 ID, Int32 Status, Int32 ErrorIndex, VariableBinding Binding)
            : this()
        {
            m_Type = (byte)Type;
            Add(new AsnInteger(ID));
            Add(new AsnInteger(Status));
            Add(new AsnInteger(ErrorIndex));
            EncodeBinding(Binding);

        }

        internal AsnPduSequence(AsnTypes Type, Int32 ID, VariableBindings Bindings)
            : this()
        {
            m_Type = (byte)Type;
            Add(new AsnInteger(ID));
            Add(new AsnInteger(0));
            Add(new AsnInteger(0));
            this.EncodeBindings(Bindings);
        }

        internal AsnPduSequence(AsnTypes Type, Int32 ID, Int32 Status, Int32 ErrorIndex, VariableBindings Bindings)
            : this()
        {
            m_Type = (byte)Type;
            Add(new AsnInteger(ID));
            Add(new AsnInteger(Status));
            Add(new AsnInteger(ErrorIndex));
            EncodeBindings(Bindings);
        }

        private void EncodeBinding(VariableBinding binding)
        {
            VariableBindings Bindings = new VariableBindings();
            Bindings.Add(binding);
            EncodeBindings(Bindings);
        }

        /// <summary>
        /// Adds the bindings sequence after the three integers. Each binding becomes an inner
        /// sequence holding the OID, then the value.
        /// </summary>
        private void EncodeBindings(VariableBindings bindings)
        {
            AsnBase seqVarBinds = Add(new AsnSequence());
            foreach (VariableBinding binding in bindings)
            {
                AsnBase seqVarBind = seqVarBinds.Add(new AsnSequence());
                seqVarBind.Add(binding.Oid);
                seqVarBind.Add(binding.Value);
            }
        }

        #region " Properties "
        /// <summary>
        /// Children 0 to 3 are expected to be request id, error status, error index and bindings,
        /// the order the constructors add them.
        /// </summary>
        public Int32 RequestId
        {
            get
            {
                return ((AsnInteger)this[0]).Value;
            }
        }

        public Int32 ErrorStatus
        {
            get
            {
                return ((AsnInteger)this[1]).Value;
            }
            // Replaces child 1 with a new AsnInteger instead of changing it in place.
            set { this[1] = new AsnInteger(value); }
        }

        public Int32 ErrorIndex
        {
            get
            {
                return ((AsnInteger)this[2]).Value;
            }
            set { this[2] = new AsnInteger(value); }
        }

        /// <summary>
        /// List of variables with the Pdu.
        /// </summary>
        public VariableBindings VariableBindings
        {
            // Built once from child 3 and cached, so later changes to the children do not appear
            // here. Each binding's children are read in pairs: the first is turned into dotted
            // text through ToString, and the second is kept as the value.
            get
            {
                if (m_VariableBindings != null)
                {
                    return m_VariableBindings;
                }

                m_VariableBindings = new VariableBindings();
                AsnSequence asnVarBindings = ((AsnSequence)this[3]);

                foreach (AsnSequence asnVarBinding in asnVarBindings.Children)
                {
                    for (int i = 0; i < asnVarBinding.Children.Count; )
                    {
                        m_VariableBindings.Add(new VariableBinding(
                           asnVarBinding.Children[i++].ToString(),
                           (AsnBase)asnVarBinding.Children[i++]));
                    }
                }
                return m_VariableBindings;
            }
        }
        #endregion

        /// <summary>
        /// Ends the FindPdu search at this node.
        /// </summary>
        internal override AsnSequence FindPdu()
        {
            return this;
        }
        
        /// <summary>
        /// Gets the integer value held by the first variable binding of this SNMP PDU.
        /// </summary>
        public Int32 Value
        {
            // Casts the first binding's value to AsnInteger; any other value type throws
            // InvalidCastException.
            get 
            {
                AsnSequence bindings = (AsnSequence)this[3];
                AsnSequence firstBinding = (AsnSequence)bindings[0];
                return ((AsnInteger)firstBinding[1]).Value;
            }
        }
    }

    /// <summary>
    /// This describes the ASN sequence of an SNMP response.
    /// This is used in sending response from SNMP agent to client. The agent fills 
    /// the Request Id, Variable Bindings and optionally error code and error index.
    /// </summary>
    public class SnmpResponse : AsnPduSequence
    {
        public SnmpResponse()
            : base()
        {
        }

        /// <summary>
        /// Uses a zero error status and a zero error index.
        /// </summary>
        public SnmpResponse(Int32 ID, VariableBindings Bindings)
            : base(AsnTypes.GetResponseMessage, ID, Bindings)
        {
        }

        public SnmpResponse(Stream Stream, Int32 Length, Int32 Position)
            : base(Stream, Length, Position)
        {
        }

        /// <summary>
        /// This is used to cast response to a byte array which later on 
        /// will be sent to Manager as Datagram from the agent.
        /// </summary>
        public static implicit operator byte[] (SnmpResponse Response)
        {
            // Writes only this PDU, not a message wrapper with version and community.
            MemoryStream Data = new MemoryStream();
            Response.Write(Data);
            Byte[] Packet = new Byte[Data.Length];
            // Writing leaves the position at the end, so it is rewound before reading back.
            Data.Seek(0, SeekOrigin.Begin);
            Data.Read(Packet, 0, (int)Data.Length);
            return Packet;
        }
    }
}
