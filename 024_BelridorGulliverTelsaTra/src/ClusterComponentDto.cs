/*
 * Carries a cluster id for one entry in a cluster component list.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class ClusterComponentDto
    {
        public string ClusterID { get; set; }
    }
}
