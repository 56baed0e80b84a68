/*
 * Save request for a templated system. Its identity comes from the cloud templated-system info,
 * and the project type is fixed. Validate needs the GUI id, an existing local file, non-empty
 * templated artifact, system and template ids, and an associated template version id.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.PlaceFirst;
using System;
using System.IO;
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.SaveRoomComposerProjectRequest)]
    public class SaveTemplatedSystemRequestDto : CommonSaveRequestDto, IPlaceFirstMessagePayload
    {
        public CloudTemplatedSystemInfo? TemplatedSystemCloudInfo { get; set; }

        public OnPremIntegrationDetailsDto? OnPremIntegrationDetails { get; set; }

        public Guid VersionId { get; set; }

        /// <summary>
        /// Unlike the artifact save, these overrides do not call Validate. They return an id as
        /// soon as the cloud info holds one, and Guid.Empty when the info or the id is null.
        /// </summary>
        public override Guid PlaceId
        { 
            get => TemplatedSystemCloudInfo != null && TemplatedSystemCloudInfo!.PlaceId != null ? TemplatedSystemCloudInfo!.PlaceId!.Value : Guid.Empty;
        }
        public override Guid ArtifactId
        {
            get => TemplatedSystemCloudInfo != null && TemplatedSystemCloudInfo!.TemplatedArtifactId != null ? TemplatedSystemCloudInfo!.TemplatedArtifactId!.Value : Guid.Empty; 
        }

        public override string ArtifactProjectType
        {
            // Always the same project type, whatever the payload contains.
            get => "myRoomXC"; 
        }

        public bool Validate()
        {
            // PlaceId, VersionId and OnPremIntegrationDetails are not checked, so a request
            // without a place id can still validate.
            return !string.IsNullOrEmpty(GuiGuid) && 
                File.Exists(LocalFilePath) && 
                TemplatedSystemCloudInfo != null && 
                TemplatedSystemCloudInfo.TemplatedArtifactId != null && 
                TemplatedSystemCloudInfo.TemplatedArtifactId != Guid.Empty &&
                TemplatedSystemCloudInfo.SystemId != null && 
                TemplatedSystemCloudInfo.SystemId != Guid.Empty && 
                TemplatedSystemCloudInfo.TemplateId != null && 
                TemplatedSystemCloudInfo.TemplateId != Guid.Empty && 
                !string.IsNullOrEmpty(TemplatedSystemCloudInfo!.AssociatedTemplateVersionId);
        }
    }

    /// <summary>
    /// Optional on-premises place reference sent alongside a templated-system save.
    /// </summary>
    public record OnPremIntegrationDetailsDto
    {
        public string? PlaceXid { get; set; }
        public string? PlaceName { get; set; }
    }
}
