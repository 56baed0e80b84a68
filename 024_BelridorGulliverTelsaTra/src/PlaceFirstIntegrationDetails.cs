/*
 * Bundles a place, its design option, its system cluster and its artifact, with a project phase
 * name and a passcode, into one object.
 */
namespace Belridor.Gulliver.TelsaTra
{
   public class PlaceFirstIntegrationDetails
    {
        public string ProjectPhaseType  { get; set; }
        public PlaceDto Place { get; set; }
        public DesignOptionDto DesignOption { get; set; }
        public SystemClusterDTO SystemCluster { get; set; }
        public ArtifactDto Artifact { get; set; }
        public string Passcode { get; set; }
    }
}
