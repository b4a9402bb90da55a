/*
 * Builds a GetNext request PDU with the given request id and bindings, and zero error status and
 * error index.
 */
namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Summary description for GetNextRequest.
    /// </summary>
    internal class GetNextRequest : AsnPduSequence
    {
        public GetNextRequest(int ID, VariableBindings Bindings)
            : base(AsnTypes.GetNextRequestMessage, ID, Bindings)
        {
        }
    }
}
