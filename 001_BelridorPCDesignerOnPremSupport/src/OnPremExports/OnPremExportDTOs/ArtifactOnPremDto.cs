/*
 * Describes one artifact in the export by blob reference, place, XID, ArtifactTypes value and
 * name, with optional attributes, description and tags. Only ArtifactTags has an explicit JSON
 * name, artifactTags. The other properties serialise under their own property names.
 */
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService;
using Newtonsoft.Json;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;

public class ArtifactOnPremDto
{
    public string ArtifactBlobReference { get; set; } = string.Empty;

    public string PlaceXID { get; set; } = string.Empty;
    /// <summary>
    /// Gets or Sets The inner Artifact object for OnPrem export.
    /// </summary>
    /// <returns>The inner Artifact object for OnPrem export.</returns>
    [JsonProperty("artifactTags")]
    public ArtifactTagsOnPremDto ArtifactTags { get; set; } = new ArtifactTagsOnPremDto();

    public string ArtifactProjectType { get; set; } = string.Empty;

    public string XID { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to the enum's zero value when never set.
    /// </summary>
    public ArtifactTypes ArtifactType { get; set; }

    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Declared as object, so Newtonsoft.Json writes whatever runtime object is assigned here, or
    /// null.
    /// </summary>
    public object? AdditionalAttributes { get; set; }

    public string? Description { get; set; }

    public string? Tags { get; set; }
}
