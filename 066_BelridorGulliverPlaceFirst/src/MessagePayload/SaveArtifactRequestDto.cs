/*
 * Save request for an artifact. It takes its place, artifact and project type from the integration
 * details and requires the local file to exist. Validate gates the identity overrides, so they
 * return empty values whenever any required piece is missing. Priority follows the base milestone
 * rules, except that a cache-registration-only save is always Lowest. A feature flag picks the
 * default action for a normal save.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.IO;

using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.SaveArtifactRequest)]
    [BelridorLogging]
    public class SaveArtifactRequestDto : CommonSaveRequestDto, IPlaceFirstMessagePayload
    {
        public PlaceFirstIntegrationDetails? PlaceFirstIntegrationDetails { get; set; }


        public string? ArtifactVersion { get; set; }

        /// <summary>
        /// The action for the save
        /// </summary>
        public SaveArtifactRequestAction? Action { get; set; }

        /// <summary>
        /// ID to identify the message returned to featurelan for cache- registration/upload
        /// </summary>
        public Guid? ClientUploadId { get; set; }

        /// <summary>
        /// Each read of PlaceId, ArtifactId and ArtifactProjectType runs Validate again. That means
        /// a file system check and possibly an error log on every read, and Guid.Empty or an empty
        /// string comes back if the file has disappeared.
        /// </summary>
        public override Guid PlaceId
        {
            // The null-forgiving operators rely on Validate. It checks Place and Artifact for
            // null, and a null nullable Guid gives an empty string from ToString, which fails the
            // IsNullOrEmpty check.
            get => Validate() ? PlaceFirstIntegrationDetails!.Place!.Id!.Value : Guid.Empty;
        }

        public override Guid ArtifactId
        {
            get => Validate() ? PlaceFirstIntegrationDetails!.Artifact!.Id!.Value : Guid.Empty;
        }

        public override string ArtifactProjectType
        {
            get => Validate() ? PlaceFirstIntegrationDetails!.Artifact!.ArtifactProjectType! : string.Empty;
        }

        public bool Validate()
        {
            // The file check runs before the field checks, so a missing file is logged even when
            // validation would fail for another reason.
            var fileExist = File.Exists(LocalFilePath);
            if (!fileExist)
            {
                Log.LogError("Cannot access file {LocalFilePath}", LocalFilePath);
            }

          
               
            // SystemCluster and DesignOption must be present even though the identity overrides
            // never read them.
            return PlaceFirstIntegrationDetails != null &&
                !string.IsNullOrEmpty(GuiGuid) &&
                PlaceFirstIntegrationDetails.Place != null &&
                !string.IsNullOrEmpty(PlaceFirstIntegrationDetails.Place.Id.ToString()) &&
                PlaceFirstIntegrationDetails.Artifact != null &&
                !string.IsNullOrEmpty(PlaceFirstIntegrationDetails.Artifact.Id.ToString()) &&
                PlaceFirstIntegrationDetails.SystemCluster != null &&
                PlaceFirstIntegrationDetails.DesignOption != null && fileExist;
        }

        /// <summary>
        /// Checks only that place and artifact ids are present. It ignores GuiGuid, the file,
        /// SystemCluster and DesignOption, so it can return true when Validate returns false.
        /// </summary>
        public bool PlaceFirstEntitesExists()
        {
            var retVal = false;

            if (PlaceFirstIntegrationDetails != null)
            {
                if (PlaceFirstIntegrationDetails.Place != null)
                {
                    if (PlaceFirstIntegrationDetails.Place.Id != null)
                    {
                        if (PlaceFirstIntegrationDetails.Artifact != null)
                        {
                            if (PlaceFirstIntegrationDetails.Artifact.Id != null)
                            {
                                retVal = true;
                            }
                        }
                    }
                }

            }

            return retVal;
        }
        public override PlaceFirstRequestPriority GetPlaceFirstRequestPriority()
        {
            // A cache-registration save is Lowest even when it is a milestone save. Every other
            // action falls back to the milestone-based priority.
            if(Action == SaveArtifactRequestAction.RegisterInCache)
                return PlaceFirstRequestPriority.Lowest;

            return base.GetPlaceFirstRequestPriority();
        }
        /// <summary>
        /// With the PartialFileUpload flag on, a normal save both uploads and registers in the
        /// cache; otherwise it only uploads.
        /// </summary>
        public static SaveArtifactRequestAction GetNormalSaveAction()
        {
            if (FeatureFlagType.PartialFileUpload.IsFeatureFlagEnabled())
            {
                return SaveArtifactRequestAction.UploadAndRegisterInCache;
            }
            return SaveArtifactRequestAction.UploadOnly;
            
        }

        /// <summary>
        /// Resolved on each access from the shared BelridorLogging holder for this type.
        /// </summary>
        private static ILogger<SaveArtifactRequestDto> Log => BelridorLogging<SaveArtifactRequestDto>.Log;
    }
}
