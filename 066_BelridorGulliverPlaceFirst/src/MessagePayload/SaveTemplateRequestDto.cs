/*
 * Request payload that asks for a template artifact to be saved; the attribute tags it with its
 * message type. It inherits the shared save fields and overrides the artifact and place
 * identifiers to read through TemplateCloudInfo, so those values exist only once that object is
 * set. Validate must pass before the payload is used.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPISaveTemplateArtifactGui)]
    public class SaveTemplateRequestDto : CommonSaveRequestDto, IPlaceFirstMessagePayload
    {
        public CloudTemplateInfo? TemplateCloudInfo { get; set; }

        public Guid VersionId { get; set; }

        /// <summary>
        /// Falls back to Guid.Empty when TemplateCloudInfo or its TemplatedArtifactId is null, so
        /// callers never get null; Guid.Empty means no artifact was supplied.
        /// </summary>
        public override Guid ArtifactId 
        {
            get
            {
                if (TemplateCloudInfo != null)
                {
                    if (TemplateCloudInfo.TemplatedArtifactId != null)
                    {
                        return (Guid)TemplateCloudInfo.TemplatedArtifactId;
                    }
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Always returns the same fixed project type string, whatever the payload holds.
        /// </summary>
        public override string ArtifactProjectType { get => "myRoomXC"; }

        /// <summary>
        /// Uses the same fallback as ArtifactId: Guid.Empty when TemplateCloudInfo or its PlaceId
        /// is missing.
        /// </summary>
        public override Guid PlaceId
        {
            get
            {
                if (TemplateCloudInfo != null)
                {
                    if (TemplateCloudInfo.PlaceId != null)
                    {
                        return (Guid)TemplateCloudInfo.PlaceId;
                    }
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Passes only when GuiGuid is non-empty, a file exists at LocalFilePath at the time of the
        /// call, and the place, templated artifact and template ids are all present and non-empty.
        /// File.Exists returns false for a null path. VersionId and TemplateName are not checked.
        /// </summary>
        public bool Validate() 
        {
            return !string.IsNullOrEmpty(GuiGuid) &&
                File.Exists(LocalFilePath) &&
                TemplateCloudInfo != null &&
                TemplateCloudInfo.PlaceId != null && TemplateCloudInfo.PlaceId != Guid.Empty &&
                TemplateCloudInfo.TemplatedArtifactId != null && TemplateCloudInfo.TemplatedArtifactId != Guid.Empty &&
                TemplateCloudInfo.TemplateId != null && TemplateCloudInfo.TemplateId != Guid.Empty;
        }
    }

    /// <summary>
    /// Cloud identifiers of the template being saved, read by the overriding properties and by
    /// Validate above.
    /// </summary>
    public record CloudTemplateInfo
    {
        public Guid? PlaceId { get; set; }

        public Guid? TemplateId { get; set; }

        public Guid? TemplatedArtifactId { get; set; }

        public string TemplateName { get; set; }
    }
}
