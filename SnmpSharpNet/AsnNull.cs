/*
 * Represents the ASN.1 NULL value: decoding reads no content, and writing emits the tag with a
 * zero length.
 */
using System.IO;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for AsnNull.
    /// </summary>
    public class AsnNull : AsnBase
    {
        public AsnNull()
        {
        }

        public AsnNull(Stream aStream, int aLength)
            : this()
        {
        }

        public override string ToString()
        {
            return "AsnNull";
        }

        public override void Write(Stream aStream)
        {
            AsnWriteHeader(aStream, (byte)AsnTypes.Null, 0);
        }

        #region " Properties "
        public object Value
        {
            get { return null; }
        }
        #endregion
    }
}
