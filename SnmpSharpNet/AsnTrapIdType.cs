namespace Solderex.Core.Snmp.Engine
{

    /// <summary>
    /// Payload Assertion: Each SNMPv2-Trap-PDU MUST include said
    /// Sequence.VarBind.value field as the second variable 
    /// binding, and MUST follow sysUpTime.0.
    /// 1.3.6.1.6.3.1.1.4.1.0
    /// </summary>
    [DoNotObfuscate]
    public enum AsnTrapIdType
    {
        // trap identifiers from MIB-II
        coldStart,
        /// <summary>
        /// Implicit values count from coldStart = 0, so warmStart is 1 and egpNeighborLoss 5;
        /// reordering shifts them.
        /// </summary>
        warmStart,
        linkDown,
        linkUp,
        authenticationFailure,
        egpNeighborLoss,
    }
}
