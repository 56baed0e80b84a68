/*
 * Holds one system's identity and hardware details for export, tied to its cluster by
 * SystemClusterXID; every string defaults to empty rather than null.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class SystemOnPremDto
    {
        public string XID { get; set; } = string.Empty;
        public string SerialNumber { get; set; } = string.Empty;
        public string MacAddress { get; set; } = string.Empty;
        public string SystemClusterXID { get; set; } = string.Empty;
        public string DeviceClass { get; set; } = string.Empty;
        public string SystemArea { get; set; } = string.Empty;
        public string ModelNumber { get; set; } = string.Empty;
    }
}
