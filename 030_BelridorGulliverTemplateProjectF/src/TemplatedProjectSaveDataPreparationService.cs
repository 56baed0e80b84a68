/*
 * Builds the outgoing message that asks the sync service to save the open project, either as a
 * template or as a templated system. The public entry point creates the envelope with a fresh ID
 * and timestamp, then passes it to one of two private builders that fill in the payload, message
 * type, request type and priority. Those builders read the current project and the single-instance
 * DB services from TemplatedProjectServicesContainer, so that container must be initialised first.
 * For a templated system, RF channels and subnet addresses taken from the project are compared
 * with the cloud record, and only sets that differ are written into the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.TemplateProjectFramework
{

    [BelridorLogging]
    public static class TemplatedProjectSaveDataPreparationService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }


        /// <summary>
        /// Returns a filled envelope on both paths; isTemplate alone picks the payload type, and
        /// filePath and localFilePath are passed through unchanged.
        /// </summary>
        public static PlaceFirstMessageDto PrepareDataForConnectSyncServiceToSaveTemplatedProject(string filePath, PlaceFirstUploadMetaData placeFirstUploadMetaData, bool isTemplate, string localFilePath)
        {
            var saveTemplatedProjectRequestDto = new PlaceFirstMessageDto();
            // Every call gets a new random ID, so two saves of the same project are never sent as
            // the same message.
            saveTemplatedProjectRequestDto.ID = Guid.NewGuid().ToString();

            // The timestamp comes from the local clock, not UTC, formatted with the shared
            // PlaceFirst format string.
            saveTemplatedProjectRequestDto.Timestamp = System.DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat);
            //Construct the payload
            if (isTemplate)
            {
               return PrepareDataForConnectSyncServiceToSaveTemplate(filePath, placeFirstUploadMetaData, saveTemplatedProjectRequestDto, localFilePath);
            }
            
            return PrepareDataForConnectSyncServiceToSaveTemplatedSystem(filePath, placeFirstUploadMetaData, saveTemplatedProjectRequestDto, localFilePath);
        }

        /// <summary>
        /// Fills the envelope in place and returns the same instance that was passed in.
        /// </summary>
        private static PlaceFirstMessageDto PrepareDataForConnectSyncServiceToSaveTemplate(string filePath, PlaceFirstUploadMetaData placeFirstUploadMetaData, PlaceFirstMessageDto saveTemplatedProjectRequestDto, string localFilePath)
        {
            try
            {
                // filePath becomes LocalFilePath, while localFilePath only decides IsLocal and
                // PackagePath; for example a blank localFilePath gives IsLocal false and
                // PackagePath "" even if a package path is known.
                var saveTemplateRequestDto = new SaveTemplateRequestDto
                {
                    LocalFilePath = filePath,
                    GuiGuid = Project.Fetch().Guid.ToString(),
                    TemplateCloudInfo = ConstructTemplateDetailsDto(),
                    SaveMetadata = placeFirstUploadMetaData,
                    IsLocal = !String.IsNullOrWhiteSpace(localFilePath),
                    PackagePath = !String.IsNullOrWhiteSpace(localFilePath) && PlaceImportUIService.LocalPlacePackagePath != null ? PlaceImportUIService.LocalPlacePackagePath : ""
                };
                // The template path is always queued as a plain Add at critical priority, unlike the
                // system path, which asks its payload object for these values.
                saveTemplatedProjectRequestDto.RequestType = PlaceFirstRequestType.Add;
                saveTemplatedProjectRequestDto.Priority = PlaceFirstRequestPriority.Critical;
                saveTemplatedProjectRequestDto.Payload = saveTemplateRequestDto;
                saveTemplatedProjectRequestDto.MessageType =
                    PlaceFirstMessageTypeEnum.UploadTemplateRequest.ToString();

            }
            catch (Exception ex)
            {
                // If any step above throws, the error is logged and passed on, so no half-filled
                // envelope is sent.
                Log.LogError(ex, "myRoomXC | An error occurred while constructing SaveTemplateRequestDto");
                throw;
            }

            return saveTemplatedProjectRequestDto;
        }


        private static PlaceFirstMessageDto PrepareDataForConnectSyncServiceToSaveTemplatedSystem(string filePath, PlaceFirstUploadMetaData placeFirstUploadMetaData,  PlaceFirstMessageDto saveTemplatedProjectRequestDto, string localFilePath)
        {
            try
            {
                var saveTemplatedSystemRequestDto = new SaveTemplatedSystemRequestDto
                {
                    LocalFilePath = filePath,
                    GuiGuid = Project.Fetch().Guid.ToString(),
                    TemplatedSystemCloudInfo = ConstructTemplatedSystemDetailsDto(),  
                    OnPremIntegrationDetails = ConstructOnPremIntegrationDetailsDto(),
                    SaveMetadata = placeFirstUploadMetaData,
                    IsLocal = !String.IsNullOrWhiteSpace(localFilePath),
                    PackagePath = !String.IsNullOrWhiteSpace(localFilePath) && PlaceImportUIService.LocalPlacePackagePath != null ? PlaceImportUIService.LocalPlacePackagePath : ""
                };
                // Request type and priority come from the system payload itself, so they can vary
                // with its content.
                saveTemplatedProjectRequestDto.RequestType = saveTemplatedSystemRequestDto.GetPlaceFirstRequestType();
                saveTemplatedProjectRequestDto.Priority = saveTemplatedSystemRequestDto.GetPlaceFirstRequestPriority();
                saveTemplatedProjectRequestDto.Payload = saveTemplatedSystemRequestDto;
                saveTemplatedProjectRequestDto.MessageType =
                    PlaceFirstMessageTypeEnum.UploadTemplatedCssRequest.ToString();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "myRoomXC | An error occurred while constructing SaveTemplatedSystemRequestDto");
                throw;
            }

            return saveTemplatedProjectRequestDto;
        }

        /// <summary>
        /// Combines cloud IDs from the project's place details and the single-instance template DB
        /// service; the template name sent is the project's name.
        /// </summary>
        private static CloudTemplateInfo ConstructTemplateDetailsDto()
        {
            var project = Project.Fetch();
            ProjectTemplate projectTemplate = TemplatedProjectServicesContainer.GetProjectTemplateDBService().ProjectTemplate;
            return new CloudTemplateInfo()
            {
                PlaceId = project.PlaceIntegrationDetails.PlaceId,
                TemplateId = projectTemplate.TemplateID,
                TemplatedArtifactId = projectTemplate.TemplateArtifactID,
                TemplateName = project.Name
            };
        }

        private static OnPremIntegrationDetailsDto ConstructOnPremIntegrationDetailsDto()
        {
            var onPremIntegrationDetails = OnPremIntegrationDetails.Fetch();
            // With no on-premises details, the payload carries null for this part.
            if (onPremIntegrationDetails == null) return null;
            
            return new OnPremIntegrationDetailsDto()
            {
                PlaceXid = onPremIntegrationDetails.PlaceXID,
                PlaceName = ProjectModelView.Instance.PlaceName,
            };
        }

        /// <summary>
        /// Returns null when no templated system is loaded; otherwise IDs are copied and each
        /// channel or subnet set is filled only when it differs from the cloud copy, and is left
        /// unset when it matches.
        /// </summary>
        private static CloudTemplatedSystemInfo ConstructTemplatedSystemDetailsDto()
        {
            var project = Project.Fetch();
            TemplatedSystem templatedSystem = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem;


            if (templatedSystem == null) return null;

            var templateDetailsDto = new CloudTemplatedSystemInfo()
            {
                PlaceId = project.PlaceIntegrationDetails.PlaceId,
                SystemId = templatedSystem.SystemID,
                TemplatedArtifactId = templatedSystem.TemplatedSystemArtifactID,
                TemplateId = templatedSystem.AssociatedTemplateID,
                PlaceAreaId = templatedSystem.PlaceAreaId,
                TemplatedSystemName = project.Name,
                AssociatedTemplateVersionId = templatedSystem.AssociatedTemplateVersionID != null ? templatedSystem.AssociatedTemplateVersionID : string.Empty
            };

            //The pegasus channel should be same as what was provided from cloud
            IEnumerable<ChannelInfo> allAvailablePegasusChannels = RFChannelInfoDataProvider.GetProvider().GetClearConnectTypeXChannels();
            // Only the first domain is read, and links with no channel value are skipped.
            var ccxChannelsInProject = project.GetDomains()[0].GetPegasusLinks().Select(x => x.Channel).Where(x => x.HasValue);
            // Project channels that are absent from the provider's channel list are dropped, so
            // they never reach the payload.
            IEnumerable<ChannelInfo> availableChannelsInProject = allAvailablePegasusChannels.Where(x => ccxChannelsInProject.Contains(x.Channel));

            HashSet<string> ccxChannelsInCloud;
            // A missing cloud list is treated as empty, so a project with no channels matches it
            // and sends nothing.
            if (templatedSystem.IntendedCcxChannels == null)
                ccxChannelsInCloud = new HashSet<string>();
            else
                ccxChannelsInCloud = new HashSet<string>(templatedSystem.IntendedCcxChannels);

            // The set collapses duplicates, so two links on the same channel add one string.
            HashSet<string> channelsFRomProject = new HashSet<string>();
            foreach (var channel in availableChannelsInProject.Select(x => x.RFChannelString))
            {
                channelsFRomProject.Add(channel);
            }

            // SetEquals ignores order and duplicates: the same two strings in a different order
            // count as equal and are not sent, while a project with two channels against three on
            // the cloud sends the project's two.
            if (!channelsFRomProject.SetEquals(ccxChannelsInCloud))
            {
                Log.LogInformation("myRoomXC | Pegasus channels on cloud {CcxChannelsOnCloud}", String.Join(", ", ccxChannelsInCloud));
                templateDetailsDto.IntendedCcxChannels = new EscapedReadOnlyCollection<string>(channelsFRomProject.ToArray());
                Log.LogInformation("myRoomXC | Pegasus channel is updated {IntendedCcxChannels}", templateDetailsDto.IntendedCcxChannels);
            }

            // CCA links count only when they have both an RF channel and a subnet address; this
            // filtered list also supplies the subnets below.
            var ccaLinks = project.GetDomains()[0].GetLinks().Where(x => x.IsCcaLink && x.SystemRFChannel.HasValue && x.SubnetAddress.HasValue);
            // CCA channel strings are looked up in the default channel list of Project.Instance.
            IEnumerable<ChannelInfo> allAvailableCcaChannels = Project.Instance.DefaultRFChannels;

            var ccaChannelsInProject = ccaLinks.Select(x => x.SystemRFChannel);
            IEnumerable<ChannelInfo> availableCcaChannelsInProject =
                allAvailableCcaChannels.Where(x => ccaChannelsInProject.Contains(x.Channel));

            HashSet<string> channelsFromProject = new HashSet<string>();
            foreach (var channel in availableCcaChannelsInProject.Select(x => x.RFChannelString))
            {
                channelsFromProject.Add(channel);
            }
            HashSet<string> ccaChannelsInCloud;
            if (templatedSystem.IntendedCcaChannels == null)
                ccaChannelsInCloud = new HashSet<string>();
            else
                ccaChannelsInCloud = new HashSet<string>(templatedSystem.IntendedCcaChannels);
            // Same rule as for the other channels: the payload carries the project's set only when
            // it differs from the cloud list.
            if (!channelsFromProject.SetEquals(ccaChannelsInCloud))
            {
                Log.LogInformation("myRoomXC | CCA channels on cloud {CcaChannelsOnCloud}",
                    String.Join(", ", ccaChannelsInCloud));
                templateDetailsDto.IntendedCcaChannels = new EscapedReadOnlyCollection<string>(channelsFromProject.ToArray());
                Log.LogInformation("myRoomXC | CCA channel is updated {IntendedCcaChannels}", templateDetailsDto.IntendedCcaChannels);
            }

            HashSet<string> subnetsFromProject = new HashSet<string>();
            foreach (var subnet in (ccaLinks.Select(x => x.SubnetAddress)))
            {
                // Subnets are written as four uppercase hex digits, so 47 becomes "002F" and 4660
                // becomes "1234"; links without a subnet were filtered out above, so every entry
                // gets a string.
                subnetsFromProject.Add(subnet.HasValue ? subnet.Value.ToString("X4") : null);
            }


            HashSet<string> subnetsOnCloud;
            if (templatedSystem.CcaSubnetAddresses == null)
                subnetsOnCloud = new HashSet<string>();
            else
                subnetsOnCloud = new HashSet<string>(templatedSystem.CcaSubnetAddresses);
            // The comparison is ordinal and case-sensitive, so a cloud value "002f" does not match
            // "002F" and the project's set is sent.
            if (!subnetsFromProject.SetEquals(subnetsOnCloud))
            {
                Log.LogInformation("myRoomXC | CCA subnet addresses on cloud {CcaSubnetsOnCloud}",
                    String.Join(", ", subnetsOnCloud));
                templateDetailsDto.CcaSubnetAddresses =
                    new EscapedReadOnlyCollection<string>(subnetsFromProject.ToArray());
                Log.LogInformation("myRoomXC | CCA subnet addresses is updated {CcaSubnetAddresses}", templateDetailsDto.CcaSubnetAddresses);
            }
            // Fields not set above keep their initial values.
            return templateDetailsDto;
        }
    }
}
