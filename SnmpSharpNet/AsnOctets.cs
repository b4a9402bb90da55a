/*
 * Holds octet-string-like values as raw bytes, together with the tag they were built or decoded
 * with; this also covers IpAddress, Opaque and NsapAddress. Instances can be built from text,
 * bytes, an IPAddress or BER content. ToString chooses an address, hex or ASCII rendering from the
 * tag and the bytes.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for AsnOctets.
    /// </summary>
    public class AsnOctets : AsnBase
    {
        private byte[] m_Value;

        public AsnOctets(char[] aChars)
        {
            m_Value = new byte[aChars.Length];
            m_Type = (byte)AsnTypes.OctetString;
            for (int i = 0; i < aChars.Length; i++)
            {
                // Each char is truncated to its low byte.
                m_Value[i] = (byte)aChars[i];
            }
        }

        public AsnOctets(String aValue)
        {
            // The ASCII encoder replaces characters above 127 with '?'.
            m_Value = Encoding.ASCII.GetBytes(aValue);
            m_Type = (byte)AsnTypes.OctetString;
        }

        public AsnOctets(String aValue, AsnTypes aType)
        {
            m_Value = Encoding.ASCII.GetBytes(aValue);
            m_Type = (byte)aType;
        }

        public AsnOctets(byte[] aBytes)
        {
            m_Value = aBytes;
            m_Type = (byte)AsnTypes.OctetString;
        }

        public AsnOctets(byte[] aBytes, AsnTypes aType)
        {
            m_Value = aBytes;
            m_Type = (byte)aType;
        }

        /// <summary>
        /// Used when decoding; m_Type is set afterwards by Create. A zero length gives an empty
        /// array without reading.
        /// </summary>
        public AsnOctets(Stream aStream, int aLength)
        {
            m_Value = new byte[aLength];
            if (aLength != 0)
            {
                if (aLength != aStream.Read(m_Value, 0, aLength))
                {
                    throw new Exception("AsnOctets(): Not enough data");
                }
            }
        }

        #region " Properties "
        /// <summary>
        /// Setting replaces the bytes but keeps the current tag.
        /// </summary>
        public String Value
        {
            get { return ToString(); }
            set
            {
                m_Value = Encoding.ASCII.GetBytes(value);
            }
        }

        internal byte[] GetBytes()
        {
            return m_Value;
        }

        #endregion

        /// <summary>
        /// IpAddress renders as a dotted address, and Opaque always renders as hex. Other tags
        /// render as ASCII only if every byte is printable, whitespace or zero; any other byte
        /// switches the output to hex. Example: 0x41 0x42 gives AB, while 0x01 0x02 gives 0x01:02.
        /// </summary>
        public override String ToString()
        {
            Boolean asciiString = false;

            if (m_Type == (byte)AsnTypes.IpAddress)
            {
                return AsIpAddress();
            }
            if (m_Type == (byte)AsnTypes.Opaque)
            {
                return "0x" + ToHex();
            }

            // if any character is not a readable ASCII character, we should format output as hex only
            // if all are readable ASCII or carriage control characters like \n, \r ,\t then we may format 
            // as ascii string

            int len = m_Value.Length;
            int printableAsciiBegin = 32;
            int printableAsciiEnd = 126;

            asciiString = true;
            for (int ndx = 0; ndx < len && asciiString != false; ndx++)
            {
                if ((m_Value[ndx] < printableAsciiBegin || m_Value[ndx] > printableAsciiEnd) &&
                    char.IsWhiteSpace((char)m_Value[ndx]) == false &&
                    m_Value[ndx] != 0)
                {
                    asciiString = false;
                }
            }

            if (asciiString != false)
            {
                return Encoding.ASCII.GetString(m_Value);
            }

            return "0x" + ToHex();
        }


        public override Int32 Size
        {
            get { return m_Value.Length; }
        }

        public override void Write(Stream aStream)
        {
            this.AsnWriteHeader(aStream, m_Type, m_Value.Length);
            for (int i = 0; i < m_Value.Length; i++)
            {
                aStream.WriteByte(m_Value[i]);
            }
        }

        private String AsIpAddress()
        {
            return ((IPAddress)this).ToString();
        }

        /// <summary>
        /// Implicit cast from AsnOctets object to IPAddress for easier communication with framework .NET Class Library
        /// </summary>
        /// <param name="aOctets">AsnOctets object</param>
        /// <returns></returns>
        public static implicit operator IPAddress(AsnOctets aOctets)
        {
            // Uses the first four bytes, so fewer than four throw IndexOutOfRangeException. Byte 0
            // lands in the lowest position, which IPAddress(long) treats as the first octet, so
            // bytes 10 0 0 1 give 10.0.0.1.
            long val = 0;

            for (int i = 3; i >= 0; i--)
            {
                val = (val << 8) | aOctets.GetBytes()[i];
            }
            return new IPAddress(val);
        }

        /// <summary>
        /// Casts IP address as a octet string
        /// </summary>
        /// <param name="aValue"></param>
        /// <param name="aType"></param>
        public AsnOctets(IPAddress aValue, AsnTypes aType)
        {
            m_Type = (byte)aType;
            // Four bytes for IPv4, sixteen for IPv6.
            m_Value = aValue.GetAddressBytes();
        }

        /// <summary>
        /// Produces two lowercase hex digits per byte, separated by colons; an empty array gives an
        /// empty string.
        /// </summary>
        internal String ToHex()
        {
            StringBuilder sb = new StringBuilder();
            int len = m_Value.Length;
            if (len > 0)
            {
                for (int i = 0; i < len - 1; i++)
                {
                    sb.Append(m_Value[i].ToString("x2"));
                    sb.Append(":");
                }
                sb.Append(m_Value[len - 1].ToString("x2"));
            }
            return sb.ToString();
        }

        internal String ToDisplayString()
        {
            String res = "";
            int size = m_Value.Length;
            if (size > 0)
            {
                res = Encoding.ASCII.GetString(m_Value);
            }
            return (res);
        }

    }
}
