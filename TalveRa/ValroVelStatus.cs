/*
 * Defines four internal status values: offline, available, away and connecting.
 */
namespace TalveRa
{
    // enumerator for ValroVelStatus
    internal enum ValroVelStatus
    {
        Offline,
        Available,
        Away,
        Connecting
    }
}
