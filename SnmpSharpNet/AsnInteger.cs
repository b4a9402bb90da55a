using System.IO;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// This class will let you encode and decode SNMP Integers.
    /// </summary>
    public class AsnInteger : AsnBase
    {
        /// <summary>
        /// Contains the value of the integer being encoded/decoded.
        /// </summary>
        internal int m_Value;
        /// <summary>
        /// Create an instance of the AsnInteger class using the supplied
        /// integer "value".
        /// </summary>
        /// <param name="aValue">Integer to be encoded.</param>
        public AsnInteger(int aValue)
        {
            // Store it away for later
            m_Value = aValue;
        }
        /// <summary>
        /// Creates an instance of AsnInteger by decoding a SNMP message from 
        /// a Stream.
        /// </summary>
        /// <param name="aStream">SNMP message.</param>
        /// <param name="aLength">Length of the integer.</param>
        internal AsnInteger(Stream aStream, int aLength)
        {
            // Read from the stream into a byte stream
            byte[] data = new byte[aLength];
            // A read that returns fewer than aLength bytes throws at once. No further reads are
            // attempted to fill the rest of the buffer.
            if (aLength != aStream.Read(data, 0, aLength))
                {
                throw new IOException("AsnInteger(): Not enough data");
                }

            // Store the integer
            m_Value = BytesToInteger(data);
        }
        /// <summary>
        /// Returns the integer this class encodes/decodes.
        /// </summary>
        public int Value { get { return m_Value; } set { m_Value = value; } }
        /// <summary>
        /// Return a printable ASCII string of the Integer.
        /// </summary>
        /// <returns>An ASCII encoded string.</returns>
        public override string ToString()
        {
            return m_Value.ToString();
        }

        /// <summary>
        /// Returns the size of the byte encoding the integer only - 
        /// no ASN.1 stuff.
        /// </summary>
        public override int Size
        {
            // This uses the same reduction as Write. The two must stay in step so that the
            // reported size matches the bytes Write emits.
            get
                {
                int i;
                int Zero = 0;
                int NegativeOne = 0;
                // Calculate a blocker
                if (m_Value < 0)
                    {
                    NegativeOne = 0xFF;
                    Zero = 0x80;
                    }
                // Start at the left-most byte
                i = 24;
                // Leading bytes equal to the sign fill (0x00, or 0xFF for negatives) are dropped.
                // Stopping at i > 0 keeps at least one byte, so 0 and -1 each encode in a single
                // byte.
                while (i > 0)
                {
                    // If we're not at a place we can remove bytes, stop
                    if (((m_Value >> i) & 0xFF) != NegativeOne)
                        {
                        break;
                        }
                    // We can remove this byte
                    i = i - 8;
                }
                // If the high bit of the top kept byte disagrees with the sign, one fill byte is
                // put back. So 128 needs 00 80 (size 2), -129 needs FF 7F, and -1 stays FF.
                if (((m_Value >> i) & 0x80) != Zero)
                    {
                    i += 8;
                    }
                // Return the actual size of the integer
               return (i >> 3) + 1;
            }
        }

        /// <summary>
        /// Encodes the integer: strips redundant leading bytes, writes the
        /// header with the resulting length, then writes the value bytes.
        /// </summary>
        /// <param name="aStream">Stream that will get the encoded integer
        /// </param>
        public override void Write(Stream aStream)
        {
            // We're encoding
            int i;
            int Zero = 0;
            int NegativeOne = 0;
            // Calculate a blocker value
            if (m_Value < 0)
            {
                NegativeOne = 0xFF;
                Zero = 0x80;
            }
            // Start at the left-most byte
            i = 24;
            while (i > 0)
            {
                // If this is a spot we can ignore, we're done
                if (((m_Value >> i) & 0xFF) != NegativeOne)
                    {
                    break;
                    }
                // Move to the next byte
                i = i - 8;
            }
            // Last step through
            if (((m_Value >> i) & 0x80) != Zero)
                {
                i += 8;
                }
            // The length goes into the header before any value byte. It must come from the same i
            // that drives the byte loop below.
            AsnWriteHeader(aStream, (byte)AsnTypes.Integer, (i >> 3) + 1);
            // Bytes are written most significant first, from bit offset i down to 0.
            while (i >= 0)
            {
                aStream.WriteByte((byte)((m_Value >> i) & 0xFF));
                // Move to the next byte
                i = i - 8;
            }
        }

        private int BytesToInteger(byte[] aData)
        {
            MemoryStream Stream = new MemoryStream(aData);
            int TheValue = 0;
            int Length = aData.Length;
            int Sign = 128;
            int Extra = 0;

            TheValue = Stream.ReadByte();

            // Check sign bit for negative numbers
            if (((TheValue & Sign) == Sign) && (Length < 4))
            {
                // Short encodings are sign-extended by subtracting 2^(8*Length) from the unsigned
                // value. FF gives 255 - 256 = -1, and 80 00 gives 32768 - 65536 = -32768. With
                // four bytes the shifts already reach the int sign bit.
                Extra = 1 << (8 * Length);
            }

            for (int i = 1; i < Length; i++)
            {
                TheValue = (TheValue << 8) + Stream.ReadByte();
            }

            Stream.Dispose();

            // Adjust signed bits
            TheValue -= Extra;

            return TheValue;
        }
    }
}
