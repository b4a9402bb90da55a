/*
 * Holds SNMP unsigned numbers such as Counter32, Gauge32 and TimeTicks in a long. It decodes
 * big-endian content bytes and encodes with the fewest bytes that keep bit 7 of the first byte
 * matching the sign.
 */
using System;
using System.IO;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for AsnUnsInteger.
    /// </summary>
    public class AsnUnsInteger : AsnBase
    {
        private long m_Value;

        public AsnUnsInteger(long aValue, AsnTypes aType)
        {
            m_Value = aValue;
            m_Type = (byte)aType;
        }

        public AsnUnsInteger(Stream aStream, int aLength)
        {
            byte[] data = new byte[aLength];
            if (aLength != aStream.Read(data, 0, aLength))
            {
                throw new ArgumentException("AsnUnsInteger(): Not enough data");
            }
            m_Value = bytesToLong(data);
        }

        #region " Properties "
        public long Value
        {
            get { return (m_Value); }
            set { this.m_Value = value; }
        }

        public override string ToString()
        {
            return (this.m_Value.ToString());
        }
        #endregion

        /// <summary>
        /// Finds the highest of the low four bytes that differs from the sign fill, then adds one
        /// byte when that byte's top bit would flip the sign. Example: 200 gives 2, because 0xC8
        /// alone has bit 7 set; 100 gives 1.
        /// </summary>
        public override int Size
        {
            get
            {
                int i;
                int mask = 0;
                int val = 0;
                if (this.m_Value < 0)
                {
                    mask = 0xFF;
                    val = 0x80;
                }
                for (i = 24; i > 0; i -= 8)
                {
                    if (((m_Value >> i) & 0xFF) != mask)
                        break;
                }
                if (((m_Value >> i) & 0x80) != val)
                {
                    i += 8;
                }
                return ((i >> 3) + 1);
            }
        }

        /// <summary>
        /// Uses the same length rule as Size, then writes from byte i down to byte 0, so 200 is
        /// sent as 0x00 0xC8.
        /// </summary>
        public override void Write(Stream aStream)
        {
            int i;
            int mask = 0;
            int val = 0;
            if (this.m_Value < 0)
            {
                mask = 0xFF;
                val = 0x80;
            }

            for (i = 24; i > 0; i -= 8)
            {
                if (((this.m_Value >> i) & 0xFF) != mask)
                    break;
            }
            if (((m_Value >> i) & 0x80) != val)
            {
                i += 8;
            }
            this.AsnWriteHeader(aStream, m_Type, (i >> 3) + 1);
            for (; i >= 0; i -= 8)
            {
                aStream.WriteByte((byte)((this.m_Value >> i) & 0xFF));
            }
        }

        /// <summary>
        /// Reads big-endian; a leading 0x00 adds nothing, so 0x00 0xC8 reads as 200.
        /// </summary>
        private long bytesToLong(byte[] data )
        {
            MemoryStream m = new MemoryStream(data);
            long result = 0;
            int size = data.Length;
            for (int i = 0; i < size; i++)
            {
                result = (result << 8) + m.ReadByte();
            }
            m.Dispose();
            return result;
        }
    }
}
