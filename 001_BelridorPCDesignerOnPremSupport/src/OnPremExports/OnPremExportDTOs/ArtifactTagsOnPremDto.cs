/*
 * Holds the optional image hash stored in an artifact's tags. It is null when no hash is set.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;

public class ArtifactTagsOnPremDto
{
    public string? ImageHash { get; set; }
}
