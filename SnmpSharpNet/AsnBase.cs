/*
 * Provides the shared base for the ASN.1 value classes: it reads a tag-length-value header from a
 * stream and builds the matching subclass, and it writes a header with a definite length. Decoding
 * starts at AsnReadHeader. It reads the tag and length, copies exactly that many content bytes
 * into a fresh MemoryStream, and hands that stream to Create, so a subclass constructor sees only
 * its own content. Constructed types call AsnReadHeader again on that substream to read their
 * children. Encoding runs the other way: a subclass's Write calls AsnWriteHeader with its Size,
 * then writes its content.
 */
using System;
using System.IO;

namespace Solderex.Core.Snmp.Engine
{

	/// <summary>
	/// Summary description for AsnBase.
	/// </summary>
    public abstract class AsnBase
    {
        /// <summary>
        /// Cleared when an element's content was shorter than its length field or its tag was not
        /// recognised; AsnSequence.Add does not store children with this flag cleared.
        /// </summary>
        internal bool m_IsValid = true;
        internal byte m_Type;
        /// <summary>
        /// Tag plus length octets, set by Create when decoding and by AsnWriteHeader when encoding.
        /// </summary>
        internal int m_HeaderLength;

        public abstract void Write(Stream aStream);

        internal AsnBase()
        {
        }

        #region " ASN Methods"
        internal AsnBase AsnReadHeader(Stream aStream)
        {
            return AsnReadHeader(aStream, 0);
        }

        /// <summary>
        /// Returns the decoded element, or null when no further tag byte is available; pos plus the
        /// header length is passed on to constructed types.
        /// </summary>
        internal AsnBase AsnReadHeader(Stream s, int pos)
        {
            AsnBase retAsn = null;
            // Remaining bytes before the header, compared with the count after it to learn how
            // many octets the tag and length took.
            int streamLength = (int)(s.Length - s.Position);
            // At end of stream ReadByte returns -1, which the cast turns into 0xFF; this is what
            // ends the child loop in AsnSequence once its substream is used up.
            m_Type = (byte)s.ReadByte();
            if (m_Type != 0xFF)
            {
                int length = GetPacketLength(s);
                int unreadStreamLength = (int)(s.Length - s.Position);
                // Example: tag 0x30 followed by 0x82 0x01 0x00 consumes four bytes, so
                // readHeaderLength is 4 and length is 256.
                int readHeaderLength = streamLength - unreadStreamLength;
                int readData = 0;
                byte[] data = new byte[length];
                if (length > 0)
                {
                    readData = s.Read(data, 0, length);
                }
                if (readData > -1)
                {
                    Stream ms = new MemoryStream(data);
                    retAsn = Create(ms, m_Type, length, pos, readHeaderLength);
                    // A short read still builds the element from the partly filled buffer, but
                    // flags it invalid.
                    if (readData != length)
                    {
                        retAsn.m_IsValid = false;
                    }
                }
            }
            return retAsn;
        }

        /// <summary>
        /// Chooses the subclass from tag t, lets its constructor parse s, then stamps the tag and
        /// header length on the result. An unknown tag becomes an AsnNull flagged invalid, and its
        /// content bytes were already consumed, so the element is skipped.
        /// </summary>
        private AsnBase Create(Stream s, Byte t, int len, int pos, int headLength)
        {
            AsnBase that = this;
            m_Type = t;
            switch (m_Type)
            {
                case ((byte)AsnTypes.Integer):
                    that = new AsnInteger(s, len);
                    break;
                case ((byte)AsnTypes.OctetString):
                case ((byte)AsnTypes.IpAddress):
                case ((byte)AsnTypes.Opaque):
                case ((byte)AsnTypes.NsapAddress):
                    that = new AsnOctets(s, len);
                    break;
                case ((byte)AsnTypes.ObjectId):
                    that = new AsnObjectId(s, len);
                    break;
                // 0x10 | 0x20 is 0x30, the constructed SEQUENCE tag.
                case ((byte)(AsnTypes.Sequence | AsnTypes.Constructor)):
                    that = new AsnSequence(s, len, pos + headLength);
                    break;
                case ((byte)AsnTypes.Null):
                    that = new AsnNull(s, len);
                    break;
                case ((byte)AsnTypes.Counter32):
                case ((byte)AsnTypes.Gauge32):
                case ((byte)AsnTypes.TimeTicks):
                case ((byte)AsnTypes.UInteger32):
                    that = new AsnUnsInteger(s, len);
                    break;
                case ((byte)AsnTypes.GetRequestMessage):
                case ((byte)AsnTypes.GetNextRequestMessage):
                case ((byte)AsnTypes.SetRequestMessage):
                case ((byte)AsnTypes.TrapRequestMessageV2):
                case ((byte)AsnTypes.ReportMessage):
                    that = new AsnPduSequence(s, len, pos + headLength);
                    break;
				case ((byte)AsnTypes.TrapRequestMessage):
					that = new SnmpV1Trap(s, len, pos + headLength);
					break;
                case ((byte)AsnTypes.GetResponseMessage):
                    that = new SnmpResponse(s, len, pos + headLength);
                    break;
                case ((byte)AsnTypes.Counter64):
                    that = new AsnUnsInteger64(s, len);
                    break;
                case ((byte)AsnTypes.NoSuchObject):
                case ((byte)AsnTypes.NoSuchInstance):
                case ((byte)AsnTypes.EndOfView):
                    // These markers carry no content, so only the tag is kept.
                    that = new AsnPrimitive(m_Type);
                    break;
                default:
                    that = new AsnNull(s, len);
                    that.m_IsValid = false;
                    break;
            }
            that.m_Type = m_Type;
            that.m_HeaderLength = headLength;
            return that;
        }

        /// <summary>
        /// The base version does not store the child; AsnSequence overrides this to keep it.
        /// </summary>
        public virtual AsnBase Add(AsnBase aChild)
        {
            return aChild;
        }

        /// <summary>
        /// AsnSequence overrides this to search its children, and AsnPduSequence returns itself.
        /// </summary>
        internal virtual AsnSequence FindPdu()
        {
            return null;
        }

        internal virtual AsnBase FindTrapPduv1()
        {
            return null;
        }

        /// <summary>
        /// Writes the tag and a definite length: the short form below 0x80, the long form
        /// otherwise. Example: length 0x1234 gives GetLengthBytes 3, so 0x82 0x12 0x34 follow the
        /// tag and m_HeaderLength becomes 4.
        /// </summary>
        internal void AsnWriteHeader(Stream s, Byte t, int length)
        {
            m_Type = t;
            int bytesSize;
            Byte start;

            s.WriteByte(m_Type);
            bytesSize = GetLengthBytes(length);
            m_HeaderLength = bytesSize + 1;
            if (bytesSize > 1)
            {
                bytesSize--;
                start = (byte)(0x80 | bytesSize);
                s.WriteByte(start);
            }
            do
            {
                // Emits the length big-endian, one byte per remaining count; in the short form the
                // single byte is the length itself.
                s.WriteByte((byte)((length >> ((--bytesSize) << 3)) & 0xFF));
            } while (bytesSize != 0);
        }

        /// <summary>
        /// The length of the content octets only, without the header.
        /// </summary>
        public virtual int Size
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns 1 for the short form, or else one prefix byte plus the number of significant
        /// length bytes. Example: 0x80 gives 2 and 0x10000 gives 4.
        /// </summary>
        internal int GetLengthBytes(int length)
        {
            uint mask;
            int size;

            if (length < 0x80)
            {
                return 1;
            }

            mask = 0xFF000000;
            size = 4;
            while ((length & mask) == 0)
            {
                mask >>= 8;
                size--;
            }
            return size + 1;
        }

        /// <summary>
        /// With bit 7 clear, the byte is the length. With bit 7 set, the low seven bits count the
        /// length bytes that follow, and only counts below 4 are read, so 0x80 or a count of 4 or
        /// more yields 0. Example: 0x82 0x01 0x00 yields 256.
        /// </summary>
        private int GetPacketLength(Stream s)
        {
            int length = 0;
            byte MAX_FIELD_LENGTH = 0x7F;
            byte val;

            val = (byte)s.ReadByte();
            if ((0x80 & val) != 0)
            {
                int size = MAX_FIELD_LENGTH & val;
                if (size < 4)
                {
                    byte[] data = new byte[size];
                    int read = s.Read(data, 0, size);
                    if (read != size)
                        throw new IOException("AsnObject.getLengthPacket(): Not enough data");
                    MemoryStream ms = new MemoryStream(data);
                    read = 0;
                    while (read < size)
                    {
                        length = (length << 8) + ms.ReadByte();
                        read++;
                    }
                }
            }
            else
            {
                length = MAX_FIELD_LENGTH & val;
            }
            return length;
        }
        #endregion

        #region " Properties "
        public virtual AsnTypes AsnType
        {
            get { return (AsnTypes)m_Type; }
        }
        #endregion
    }
}
