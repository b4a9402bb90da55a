/*
 * Lists the BER tag values the engine uses: universal types, SNMP application types, PDU tags and
 * exception markers. Several names share a value, such as Counter and Counter32, or Context and
 * NoSuchObject, so turning a tag back into a name may give either alias.
 */
namespace Solderex.Core.Snmp.Engine
{
	/// <summary>
	/// Summary description for AsnTypes.
	/// </summary>
    /// <remarks>
    /// Enumeration of the ASN.1 Types For easy reference
    /// </remarks>
    public enum AsnTypes
    {
        EoL = 0x00,
        Boolean = 0x01,
        Integer = 0x02,
        BitString = 0x03,
        OctetString = 0x04,
        Null = 0x05,
        ObjectId = 0x06,
        /// <summary>
        /// Combined with Constructor, this gives 0x30 on the wire.
        /// </summary>
        Sequence = 0x10,
        Set = 0x11,
        Universal = 0x00,
        Primitive = 0x00,
        Private = 0xC0,
        Constructor = 0x20,
        String = OctetString,
        /// <summary>
        /// Application-class types start at 0x40, the same value as Application.
        /// </summary>
        IpAddress = 0x40,
        IPAddress = IpAddress,
        Counter = Counter32,
        Gauge = Gauge32,
        Counter32 = 0x41,
        Gauge32 = 0x42,
        TimeTicks = 0x43,
		Opaque= 0x44,
        NsapAddress = 0x45,
        Counter64 = 0x46,
        UInteger32 = 0x47,

        GetRequestMessage       = 0xa0,
		GetNextRequestMessage   = 0xa1,
        GetResponseMessage      = 0xa2,
        SetRequestMessage       = 0xa3,
        TrapRequestMessage      = 0xa4,
        GetBulkRequestMessage   = 0xa5,
        InformMessage			= 0xa6,
        InformRequestMessage    = InformMessage,
        TrapRequestMessageV2    = 0xa7,
        TrapRequestMessage2     = TrapRequestMessageV2,
        ReportMessage			= 0xa8,
        GetReportMessage        = ReportMessage,

        NoSuchObject      = 0x80,
        NoSuchInstance    = 0x81,
        EndOfView         = 0x82,

        Context = 0x80,

        Minus1 = unchecked((int)0xffffffff),
        Application = 0x40
    }
}
