/*
 * Holds an object identifier as an array of arcs and converts it to and from BER and dotted text.
 * The stream constructor unpacks base-128 subidentifiers and splits the first one into two arcs.
 * Size and Write repack the first two arcs as first * 40 + second, followed by each later arc in
 * base 128.
 */
using System;
using System.IO;
using System.Text;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for AsnObjectId.
    /// </summary>
    /// <remarks>
    /// This is a class for handling the Ans.1 datastructure in a strongly typed manner.
    /// </remarks>
    public class AsnObjectId : AsnBase
    {
        private uint[] m_Value;

        public AsnObjectId(Stream aStream, int aLength)
        {
            if (aStream == null && aStream.Length == 0)
                throw new ArgumentNullException("aStream", "Incoming stream is null");

            byte[] data = new byte[aLength];
            if (aLength != aStream.Read(data, 0, aLength))
                throw new IOException("AsnObjectId(): Not enough data");

            // Each byte with bit 7 clear ends a subidentifier, and the first subidentifier holds
            // two arcs. Example: 0x2B 0x06 0x01 has three ends, which gives four arcs.
            int len = 1;

            for (int i = 0; i < aLength; i++)
            {
                if ((sbyte)data[i] >= 0)
                    len++;
            }
            m_Value = new uint[len];
            // Example: 0x2B is 43, which gives arcs 1 and 3.
            m_Value[0] = (uint)(data[0] / 40);
            m_Value[1] = (uint)(data[0] % 40);

            // Starts at byte 1, because byte 0 already gave the first two arcs.
            int ndx = 1;
            for (int i = 2; i < m_Value.Length; i++)
            {
                uint arcVal = 0;
                // Takes seven bits per byte while bit 7 says more follow. Example: 0x86 0x48 gives
                // (6 << 7) | 0x48 = 840.
                do
                {
                    arcVal <<= 7;
                    arcVal |= (uint)(data[ndx] & 0x7F);
                } while ((sbyte)data[ndx++] < 0);
                m_Value[i] = arcVal;
            }
        }

        /// <summary>
        /// A leading dot is added when missing, so 1.3.6 and .1.3.6 give the same arcs. An empty
        /// part, as in 1..3 or a trailing dot, raises FormatException, and so does a non-numeric
        /// part.
        /// </summary>
        public AsnObjectId(String s)
        {
            if (String.IsNullOrEmpty(s) && s.Length < 2)
                throw new ArgumentNullException("Wrong argument OID, it's null, empty or length is less than 2 chars");

            if (!s.StartsWith("."))
                s = "." + s;

            int index, start;
            int arcs = 0;

            // Counts the dots; once the leading dot is ensured, this equals the number of arcs.
            index = s.IndexOf('.');
            while (index >= 0)
            {
                index = s.IndexOf('.', index + 1);
                arcs++;
            }

            m_Value = new uint[arcs];

            start = 1;
            for (int i = 0; i < arcs; i++)
            {
                index = s.IndexOf('.', start);
                String val;
                // For the last arc, index is -1, so the rest of the string is taken.
                if (index > 0)
                    val = s.Substring(start, index - start);
                else
                    val = s.Substring(start);
                if (String.IsNullOrEmpty(val))
                    throw new FormatException("AsnObjectId(): Bad OID: " + s);
                try
                {
                    m_Value[i] = Convert.ToUInt32(val);
                    start = index + 1;
                }
                catch (FormatException fex)
                {
                    throw new FormatException("AsnObjectId(): Bad OID " + s + " " + fex.Message);
                }
            }
        }

        public override int Size
        {
            get
            {
                int size;
                int ridSize = GetSIDLen(m_Value[0] * 40 + m_Value[1]);
                for (size = 2; size < m_Value.Length; size++)
                {
                    ridSize += GetSIDLen(m_Value[size]);
                }
                return ridSize;
            }
        }

        public override void Write(Stream aStream)
        {
            AsnWriteHeader(aStream, (byte)AsnTypes.ObjectId, this.Size);
            EncodeSID(aStream, m_Value[0] * 40 + m_Value[1]);
            for (int i = 2; i < m_Value.Length; i++)
            {
                EncodeSID(aStream, m_Value[i]);
            }
        }

        /// <summary>
        /// Counts the base-128 digits: 0 and 127 need 1, and 128 needs 2.
        /// </summary>
        private int GetSIDLen(long val)
        {
            int len = 1;
            while ((val = (val >> 7)) != 0) len++;
            return len;
        }

        /// <summary>
        /// Writes high digits first and sets bit 7 on every byte except the last. The first loop
        /// skips leading zero digits; at shift 28 only four bits remain, hence the 0x0F mask.
        /// Example: 840 writes 0x86 0x48.
        /// </summary>
        private void EncodeSID(Stream s, long val)
        {
            int shift;
            byte mask = 0x0F;
            for (shift = 28; shift > 0; shift -= 7)
            {
                if (((val >> shift) & mask) != 0)
                {
                    break;
                }
                mask = 0x7F;
            }
            for (; shift >= 0; shift -= 7)
            {
                s.WriteByte((byte)(((val >> shift) & mask) | ((shift > 0) ? 0x80 : 0x00)));
                mask = 0x7F;
            }
        }

        /// <summary>
        /// Gets the object identifier in dotted notation.
        /// </summary>
        internal String GetValue()
        {
            return (ToString());
        }

        #region " Properties "

        [System.CLSCompliant(false)]
        public uint[] Value
        {
            get
            {
                return (this.m_Value);
            }
            set
            {
                this.m_Value = value;
            }
        }

        /// <summary>
        /// To get string representation of the Object Identifier of Snmp
        /// instead of pretty printed hex stringes.
        /// </summary>
        public override string ToString()
        {
            // Puts a dot before each arc, for example .1.3.6.1.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.m_Value.Length; i++)
            {
                sb.Append(".");
                sb.Append(this.m_Value[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Get the total number of element in the array representing the object identifier
        /// </summary>
        /// <returns></returns>
        internal int GetSize()
        {
            return (this.m_Value.Length);
        }

        #endregion

        /// <summary>
        /// Returns an element in an object identifier from array
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal long GetElementAt(int index)
        {
            if (index < 0 && index >= this.m_Value.Length)
            {
                throw new ArgumentOutOfRangeException("index", index, "Index out of range: [0 - " + this.m_Value.Length + "]");
            }
            return (m_Value[index]);
        }
    }
}
