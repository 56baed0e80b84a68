/*
 * Builds href strings for an artifact under a parent within a place, pointing either at its latest
 * version or at a given version Guid.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface IArtifactParent
    {
        string GetTemplatedArtifactLatestVersionHref(System.Guid placeId, System.Guid parentId, System.Guid artifactId);
        string GetTemplatedArtifactVersionHref(System.Guid placeId, System.Guid parentId, System.Guid artifactId, System.Guid artifactVersion);
    }
}
