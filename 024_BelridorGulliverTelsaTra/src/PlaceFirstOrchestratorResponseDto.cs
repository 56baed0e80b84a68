/*
 * Response shapes in which each cloud entity is an id paired with an href. The place nests
 * references to its design option and system cluster, carries its artifact's id and href, and is
 * returned together with a passcode.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
   public class PlaceFirstOrchestratorResponseDto
    {
        public Place Place { get; set; }
        public string Passcode { get; set; }
    }

    public class SystemCluster
    {
        public Guid Id { get; set; }
        public string Href { get; set; }
    }

    public class DesignOption
    {
        public Guid Id { get; set; }
        public string Href { get; set; }
    }

    public class Place
    {
        public Guid Id { get; set; }
        public string Href { get; set; }
        public DesignOption DesignOption { get; set; }
        public SystemCluster SystemCluster { get; set; }
        public string ArtifactHref { get; set; }
        public Guid ArtifactId { get; set; }
    }
}
