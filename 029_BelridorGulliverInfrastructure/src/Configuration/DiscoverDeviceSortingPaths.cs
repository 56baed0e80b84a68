/*
 * Field used to sort discovered devices: serial number, MAC address or IP address, with Unknown as
 * 0 and so the default.
 */
using System.Xml.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;
using Newtonsoft.Json.Schema;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    public enum DiscoverDeviceSortingPaths
    {
        Unknown = 0,
        SerialNumber = 1,
        MacAddress = 2,
        IpAddress = 3
    }
}
