namespace Solderex.Core.Snmp.Engine
{
	/// <summary>
	/// This is the enumeration of ASN.1 primary types, application types
	/// and equivalent SNMP types.
	/// </summary>
	public enum AsnTypes :int
	{
		Boolean = 0x01,
		Integer = 0x02,
		BitString = 0x03,
		OctetString = 0x04,
		Null = 0x05,
		ObjectId = 0x06,
		Sequence = 0x10,
		Set = 0x11,

		Universal = 0x00,
		Application = 0x40,
		Context = 0x80,
		Private = 0xC0,
		Primitive = 0x00,
		Constructor = 0x20,

		String = OctetString,
		IPAddress = Application,
		Counter = Application | 1,
		Gauge = Application | 2,
		TimeTicks = Application | 3,
		Opaque = Application | 4,
		Counter64 = Application | 6,
		NsapAddress = Application | 5,
		UInteger32 = Application | 7,

		NoSuchObject = Context | 0,
		NoSuchInstance = Context | 1,
		EndOfView = Context | 2,

		GetRequestMessage = Constructor | Context | 0,
		GetNextRequestMessage = Constructor | Context | 1,
		GetResponseMessage = Constructor | Context | 2,
		SetRequestMessage = Constructor | Context | 3,
		TrapRequestMessage = Constructor | Context | 4,
		GetBulkRequestMessage = Constructor | Context | 5,
		InformRequestMessage = Constructor | Context | 6,
		TrapRequestMessage2 = Constructor | Context | 7,
		GetReportMessage = Constructor | Context | 8,
	}
}
