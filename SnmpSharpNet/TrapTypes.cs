/*
 * Lists the SNMPv1 generic trap codes as integer values zero through six.
 */
namespace Solderex.Core.Snmp.Engine
{
    public enum TrapTypes : int
    {
        ColdstartTrap = 0,
        WarmstartTrap = 1,
        LinkDownTrap = 2,
        LinkUpTrap = 3,
        AuthFailureTrap = 4,
        EGPNeighborLoss = 5,
        EnterpriseSpecific = 6
    }
}
