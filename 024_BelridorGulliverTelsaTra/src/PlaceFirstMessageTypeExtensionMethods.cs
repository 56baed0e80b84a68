/*
 * Decides which page message types the PWA handles. A fixed set of types is always accepted,
 * several are accepted only while a matching feature flag is on, and every other type is rejected.
 */
namespace Belridor.Gulliver.TelsaTra
{
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure;

    /// <summary>
    /// Extension methods for PlaceFirstMessageTypeEnum
    /// </summary>
    public static class PlaceFirstMessageTypeExtensionMethods
    {
        /// <summary>
        /// Used to determine if a message type can be process by the PWA.
        /// </summary>
        public static bool CanProcessAtPWA(this PlaceFirstMessageTypeEnum messageType)
        {
            // The switch has three outcomes. The first group always returns true. The gated types
            // return whatever IsFeatureFlagEnabled reports for their flag; the flag is checked at
            // the time of each call and not cached here. For example, ClearCacheOrPendingUpload,
            // DownloadAndCacheArtifact and GetCacheContentsRequest all follow
            // FTR_PWA_D2QResilience. The discard arm makes any type not listed, including enum
            // members added later, return false until it is listed here.
            return messageType switch
            {
                PlaceFirstMessageTypeEnum.CCXShowChannel or
                PlaceFirstMessageTypeEnum.CreateArtifactRequest or
                PlaceFirstMessageTypeEnum.CreateNewTemplateRequest or
                PlaceFirstMessageTypeEnum.ExportPlace or
                PlaceFirstMessageTypeEnum.MultiSystemRemoteTransfer or
                PlaceFirstMessageTypeEnum.OpenArtifactRequest or
                PlaceFirstMessageTypeEnum.OpenLocalRequest or
                PlaceFirstMessageTypeEnum.OpenSystemRequest or
                PlaceFirstMessageTypeEnum.OpenTemplateRequest or
                PlaceFirstMessageTypeEnum.OpenTemplateVersionHistory or
                PlaceFirstMessageTypeEnum.PWALoaded or
                PlaceFirstMessageTypeEnum.ReassignRoomTemplate or
                PlaceFirstMessageTypeEnum.RenameMyRoomXC or
                PlaceFirstMessageTypeEnum.SetContext or
                PlaceFirstMessageTypeEnum.TemplatedSystemEditLiveRequest or
                PlaceFirstMessageTypeEnum.UnifiedOpenArtifactRequest
                => true,
                PlaceFirstMessageTypeEnum.ClearCacheOrPendingUpload or
                PlaceFirstMessageTypeEnum.DownloadAndCacheArtifact or
                PlaceFirstMessageTypeEnum.GetCacheContentsRequest
                => FeatureFlagType.FTR_PWA_D2QResilience.IsFeatureFlagEnabled(),
                PlaceFirstMessageTypeEnum.CCAShowChannel or
                PlaceFirstMessageTypeEnum.ShowCCASubnetAddress
                => FeatureFlagType.FTR_LCS_ACA_IP_REUSE.IsFeatureFlagEnabled(),
                PlaceFirstMessageTypeEnum.EnableBulkUploadInMyRoom
                => FeatureFlagType.FTR_LCS_LSAC_PWA_BULK_UPLOAD.IsFeatureFlagEnabled(),
                PlaceFirstMessageTypeEnum.IsServerModeAvailable
                => FeatureFlagType.FTR_LCSNG_BACKEND_SCM_COMM.IsFeatureFlagEnabled(),
                PlaceFirstMessageTypeEnum.MultiSystemQSFirmwareUpgrade
                => FeatureFlagType.FTR_LCS_LSAC_PWA_FIRMWARE_UPGRADE.IsFeatureFlagEnabled(),
                PlaceFirstMessageTypeEnum.AllowLiveEditForOfflineXC
                => FeatureFlagType.FTR_LCSNG_BACKEND_LSAC_LIVESERVER_COMM.IsFeatureFlagEnabled(),
                _ => false
            };
        }
    }
}
