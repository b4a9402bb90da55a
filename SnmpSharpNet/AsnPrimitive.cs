/*
 * Represents tag-only values such as the SNMP exception markers; writing emits just the tag with a
 * zero length.
 */
using System;
using System.IO;

namespace Solderex.Core.Snmp.Engine
{
    public class AsnPrimitive : AsnBase
    {
        public AsnPrimitive(Byte aType)
        {
            m_Type = aType;
        }

        /// <summary>
        /// NoSuchObject shares 0x80 with Context, so it also takes the first branch, which returns
        /// the tag's decimal value.
        /// </summary>
        public override string ToString()
        {
            switch ((AsnTypes)m_Type)
            {
                case AsnTypes.Context:
                case AsnTypes.NoSuchInstance:
                case AsnTypes.EndOfView:
                    return m_Type.ToString();
                default:
                    return base.GetType().ToString();
            }
        }

        public override void Write(Stream aStream)
        {
            AsnWriteHeader(aStream, m_Type, 0);
        }
    }
}
