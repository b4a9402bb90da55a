using System;
using System.Net;
using System.IO;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for SnmpV1Trap.
    /// </summary>
    /// <remarks>
    /// This is a class for handling the Ans.1 datastructure in a strongly typed manner.
    /// This class looks after the parsing and constructing a SNMP V1 trap binary sequences,
    /// these binary sequences (PDU) can later on be sent as a datagram to query or notify the
    /// agent.
    /// </remarks>
	public class SnmpV1Trap : AsnSequence
    {

		#region Constructors
		/// <summary>
		/// Initializes the new instance of the trap 
		/// using supplied streaming data, length and a postion.
		/// </summary>
		/// <param name="Stream">Data Stream</param>
		/// <param name="Length">The length of the trap data</param>
		/// <param name="Position">Position pointer for the Stream object</param>
		public SnmpV1Trap(Stream Stream,Int32 Length,Int32 Position) 
            : base(Stream,Length,Position)
		{
		}

        /// <summary>
        /// Describes the object identifier notificationType as defined in the MIB for the Trap.
        /// </summary>
        /// <param name="aOid">notificationType</param>
        /// <param name="aNetworkAddress">Network Address of the Enterprise</param>
        /// <param name="aGenericTrap">GenericTrap enumerator</param>
        /// <param name="aSpecificTrap">Specific Code if generic code is enterpriseSpecific</param>
        /// <param name="aTimeTicks">Duration between Network interface initialization and the generation of trap</param>
        /// <param name="aBindings">A collection of objectidentifier and data sent with the trap</param>
        public SnmpV1Trap(String aOid, IPAddress aNetworkAddress, int aGenericTrap, int aSpecificTrap, long aTimeTicks, VariableBindings aBindings) 
            : base(AsnTypes.TrapRequestMessage)
        {
            // The elements are added in a fixed order (enterprise OID, address, generic, specific,
            // time ticks, bindings), and the properties below read them back by those positions 0
            // to 5, so this order must not change.
            this.Add(new AsnObjectId(aOid));
            this.Add(new AsnOctets(aNetworkAddress, AsnTypes.Application));
            this.Add(new AsnInteger(aGenericTrap));
            this.Add(new AsnInteger(aSpecificTrap));
            this.Add(new AsnUnsInteger(aTimeTicks, AsnTypes.TimeTicks));
			// With null bindings no sixth element is added, so VariableBindings has nothing at
			// index 5 for such a trap.
			if (aBindings != null)
				this.EncodeBindings(aBindings);
        }
		#endregion

        /// <summary>
        /// For the given variable bindings encodes each bindings and adds to ASN sequence.
        /// </summary>
        /// <param name="bindings">Collection of variable bindings</param>
		private void EncodeBindings(VariableBindings bindings)
		{
			// All bindings go into one outer sequence, and each binding becomes its own inner
			// sequence of OID followed by value.
			AsnBase seqVarBinds = this.Add(new AsnSequence());
            foreach (VariableBinding binding in bindings)
			{
				AsnBase seqVarBind = seqVarBinds.Add(new AsnSequence());
				seqVarBind.Add(binding.Oid);
				seqVarBind.Add(binding.Value);
			}
		}

        #region " properties "
        /// <summary>
        /// Gets the enterprise oid
        /// </summary>
        public String Enterprise
        {
            // Position 0 holds the enterprise OID added first by the constructor.
            get { 
                AsnObjectId oid = (AsnObjectId)this [0]; 
                return oid.GetValue();
            }
        }
		
        /// <summary>
        /// Gets the network address of the enterprise
        /// </summary>
        public AsnOctets NetworkAddress
        {
			get { return (AsnOctets) this[1]; }
		} 

		/// <summary>
		/// Gets the generic trap type
		/// </summary>
		public Int32 GenericTrap
		{
			get 
			{ 
				AsnInteger generic = (AsnInteger)this[2]; 
				return generic.Value;
			}
		}

        /// <summary>
        /// Gets the specific trap type.
        /// </summary>
        public Int32 SpecificTrap
        {
			get 
			{ 
				AsnInteger specific = (AsnInteger)this[3]; 
				return specific.Value;
			}
        }

        /// <summary>
        /// Gets the time ticks between the start of the device and last generation of the event.
        /// </summary>
		public Int64 TimeTicks
		{
			get 
			{ 
				AsnUnsInteger time = (AsnUnsInteger)this[4]; 
				return time.Value;
			}
		}

        /// <summary>
        /// Gets the Variable bindings stored in the Received Trap.
        /// </summary>
		public AsnSequence VariableBindings
        {
			get { return (AsnSequence) this[5]; }
		}
        #endregion

		/// <summary>
		/// This sequence is itself the version 1 trap PDU, so it returns itself.
		/// </summary>
		internal override AsnBase FindTrapPduv1()
		{
			return this;
		}

        /// <summary>
        /// Encodes the trap into a byte array that can be sent as a datagram.
        /// </summary>
        /// <param name="aTrap">trap pdu</param>
        /// <returns>byte array</returns>
        public static implicit operator byte[] (SnmpV1Trap aTrap)
        {
            MemoryStream ms = new MemoryStream();
            aTrap.Write(ms);
            // The buffer is sized to the whole encoded stream so that the complete trap is copied.
            Byte[] res = new Byte[ms.Length];
            // Write leaves the stream position at the end, so it is rewound before reading the
            // encoded bytes back.
            ms.Seek(0, SeekOrigin.Begin);
            ms.Read(res, 0, res.Length);
            ms.Dispose();
            return (res);
        }


    }
}
