/*
 * Pairs an OID, kept as dotted text, with an ASN.1 value; a binding made without a value gets an
 * AsnNull.
 */
namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for VariableBinding.
    /// </summary>
    public class VariableBinding
    {
        private string m_Oid;
        private AsnBase m_Value;

        public VariableBinding(string OID)
        {
            m_Oid = OID;
            m_Value = new AsnNull();
        }

        public VariableBinding(string OID, AsnBase Value)
        {
            m_Oid = OID;
            m_Value = Value;
        }

		[System.CLSCompliant(false)]
        public VariableBinding(uint[] aOid)
        {
            m_Oid = AsString(aOid);
            m_Value = new AsnNull();
        }

		[System.CLSCompliant(false)]
        public VariableBinding(uint[] aOid, AsnBase Value)
        {
            m_Oid = AsString(aOid);
            m_Value = Value;
        }

        #region " Properties "
        public AsnObjectId Oid
        {
            // Parses the stored text into a new AsnObjectId on each read, so a malformed OID
            // raises FormatException here.
            get { return (new AsnObjectId(m_Oid)); }
        }

        public AsnBase Value
        {
            get { return (m_Value); }
        }
        #endregion

        /// <summary>
        /// Joins the arcs with dots and no leading dot, so {1,3,6} gives 1.3.6; an empty array
        /// throws IndexOutOfRangeException.
        /// </summary>
        private string AsString(uint[] val)
        {
            string res = val[0].ToString();
            for (int i = 1; i < val.Length; i++)
                res += "." + val[i].ToString();
            return (res);
        }
    }
}
