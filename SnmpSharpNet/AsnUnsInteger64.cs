using System;
using System.IO;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Holds an SNMP Counter64 value and encodes it as an unsigned big-endian integer under the
    /// Counter64 tag.
    /// </summary>
    public class AsnUnsInteger64:AsnBase
    {
        /// <summary>
		/// Private member to implement property.
		/// </summary>
		private ulong m_Value;
		
		/// <summary>
		/// Create an instance of the AsnUnsInteger64 class using the supplied
		/// integer, <i>value</i>.
		/// </summary>
		/// <param name="aValue">Integer to be encoded.</param>

        [CLSCompliant(false)]
		public AsnUnsInteger64(ulong aValue)
		{
			// Store it away for later
			m_Value = aValue;
			// Set the actual type
			m_Type = (byte)AsnTypes.Counter64;
		}

        /// <summary>
		/// This method is used to create an instance of AsnUnsInteger64, decoding the 
		/// integer from the supplied stream. It assumes that the next byte on the 
		/// Stream is the first of the "value" portion of the encoded 
		/// tag-length-value.
		/// </summary>
		/// <param name="aStream">Expects stream to support Read and CanRead.  For
		/// example, NetworkStream or MemoryStream.</param>
		/// <param name="aLength">Length of the encoded integer.</param>
		public AsnUnsInteger64(Stream aStream, int aLength)
		{
			// Read from the stream into a byte stream
			byte[] data = new byte[aLength];
			if (aLength != aStream.Read(data, 0, aLength))
				throw new Exception("AsnUnsInteger64(): Not enough data");
			// Store the integer
			ulong TheValue = 0;
			// Bytes are accumulated most significant first. A nine-byte encoding with a leading 00
			// still decodes, because that zero is shifted out: 00 FF FF FF FF FF FF FF FF gives
			// ulong.MaxValue.
			for (int i = 0; i < aLength; i++)
				TheValue = (TheValue << 8) + data[i];
			m_Value = TheValue;
			// Set the type
			m_Type = (byte)AsnTypes.Counter64;
		}

        /// <summary>
		/// Returns and sets the <see cref="ulong"/> value.
		/// </summary>
		/// <returns>The integer this class encodes/decodes.</returns>
        [CLSCompliant(false)]
		public ulong Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}

		/// <summary>
		/// Return a printable <see cref="string"/> of the <see cref="ulong"/>.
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
			get
			{
				int i;
				uint Zero = 0;
				uint NegativeOne = 0;

				// Calculate a blocker
				if (m_Value < 0)
				{
					NegativeOne = 0xFF;
					Zero = 0x80;
				}

				// Start at the left-most byte
				i = 56;
				// Leading zero bytes are dropped. Stopping at i > 0 keeps at least one byte, so 0
				// encodes as a single 00.
				while (i > 0)
				{
					// If we're not at a place we can remove bytes, stop
					if (((m_Value >> i) & 0xFF) != NegativeOne)
						break;

					// We can remove this byte
					i = i - 8;
				}
				// A set high bit in the top kept byte would read as negative, so a leading 00 is
				// added. 0x80 takes two bytes, 00 80, and ulong.MaxValue reaches i = 64, giving
				// nine bytes.
				if (((m_Value >> i) & 0x80) != Zero)
					i += 8;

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
			uint Zero = 0;
			uint NegativeOne = 0;
			
			// Calculate a blocker value
			if (m_Value < 0)
			{
				NegativeOne = 0xFF;
				Zero = 0x80;
			}

			// Start at the left-most byte
			i = 56;
			while (i > 0)
			{
				// If this is a spot we can ignore, we're done
				if (((m_Value >> i) & 0xFF) != NegativeOne)
					break;
				// Move to the next byte
				i = i - 8;
			}
			// Last step through
			if (((m_Value >> i) & 0x80) != Zero)
				i += 8;

			// The length comes from the same i as the loop below, so the header matches the bytes
			// written. Size repeats this calculation and must stay in step with it.
			AsnWriteHeader(aStream, (byte)AsnTypes.Counter64, (i >> 3) + 1);
			while (i >= 0)
			{
				// A shift of 64 would wrap around, so the padding byte is written as zero
				aStream.WriteByte(i >= 64 ? (byte)0 : (byte)((m_Value >> i) & 0xFF));
				// Move to the next byte
				i = i - 8;
			}
		}

    }

}
