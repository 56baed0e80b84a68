/*
 * Mutable field holder for a result flag and hub and device counts; any field left unset stays
 * false or zero.
 */
#region -- Using directives --
#endregion -- Using directives --
namespace Belridor.Gulliver.QuantumResi.Common
{
    public class HubsAndDevicesCountResult
    {
        public bool result;
        public int TotalHubCount;
        public int DeviceLimitPerLink;
        public int TotalDevicesCount;
    }
}
