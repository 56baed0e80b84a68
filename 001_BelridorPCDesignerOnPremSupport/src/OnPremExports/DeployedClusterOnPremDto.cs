/*
 * Holds the flat fields for one deployed processor cluster in the export; string properties
 * default to empty rather than null.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class DeployedClusterOnPremDto
    {
        public int ProcsCount { get; set; }
        public string LogicalSystemID { get; set; } = string.Empty;
        public string Href { get; set; } = string.Empty;
        public string ClusterID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
    }
}
