namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// SNMP SetRequest PDU.
    /// </summary>
    internal class SetRequest : AsnPduSequence
    {
        /// <summary>
        /// Constructor called during request encoding.
        /// </summary>
        /// <param name="ID">Request ID.</param>
        /// <param name="Bindings">Encoded variable bindings.</param>
        public SetRequest(int ID, VariableBindings Bindings) :  base (AsnTypes.SetRequestMessage, ID, Bindings)
        {
        }
    }
}
