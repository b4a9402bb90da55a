namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// SNMP GetRequest PDU.
    /// </summary>
    internal class GetRequest : AsnPduSequence
    {
        /// <summary>
        /// Constructor called during request encoding.
        /// </summary>
        /// <param name="ID">Request ID.</param>
        /// <param name="Bindings">Request VariableBindings.</param>
        public GetRequest(int ID, VariableBindings Bindings) : base(AsnTypes.GetRequestMessage, ID, Bindings)
        {
        }
    }
}
