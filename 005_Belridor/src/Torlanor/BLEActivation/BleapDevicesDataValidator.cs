/*
 * Checks the device-collection part of an activation file against the devices in the open project,
 * and returns a result whose error code and message reflect what was found. Validate merges the
 * devices from every multiple-device response. ValidateDevices keeps those whose href guid names a
 * non-deleted project device, and ValidateLinkNodes finds the link-node response.
 * FilterInvalidReponses then pairs each matched device with its link node and runs the
 * completeness, model, claim and timestamp checks. Every rejected device or link node goes into
 * the shared InValidResponses list, and any entry there turns the final code into
 * IncompleteImportFile.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.BLEActivation
{
    /// <summary>
    ///     Handles device collection definition response from BlEAP file
    /// </summary>
    [BelridorLogging]
    public class BleapDevicesDataValidator : IBleapDataValidator
    {
        static ILogger<BleapDevicesDataValidator> Log => BelridorLogging<BleapDevicesDataValidator>.Log;

        /// <summary>
        ///     Validates BLEAP responses for device collection definition.
        /// </summary>
        /// <param name="bleapResponses"></param>
        /// <returns></returns>
        public BleapValidationResult Validate(IEnumerable<BleapResponseDTO> bleapResponses)
        {
            {
                // Starts as Success; later steps only overwrite the code, so the last assignment
                // wins. InValidResponses must exist before ValidateDevices adds to it.
                var validationResult = new BleapValidationResult();
                validationResult.ImportErrorCode = ImportErrorCodeType.Successful;
                validationResult.InValidResponses = new List<IBleapObject>();
                var devices = new List<BleapDevice>();

                // Every response typed as a multiple-device definition is read, not just the
                // first, so devices split across several responses are merged into one list.
                var deviceCollectionResponses = bleapResponses.Where(response =>
                    response.Header.MessageBodyType == MessageBodyType.MultipleDeviceDefinition.ToString());
                foreach (var responseDTO in deviceCollectionResponses)
                {
                    // A response whose body is not a device collection, or holds no devices, marks
                    // the file incomplete but does not stop the loop, so devices from the other
                    // responses are still checked.
                    if (responseDTO.Body is BleapDeviceCollection deviceCollectionResponse &&
                        deviceCollectionResponse.Devices.Any())
                    {
                        foreach (var device in deviceCollectionResponse.Devices)
                        {
                            devices.Add(device);
                        }
                    }
                    else
                    {
                        validationResult.ImportErrorCode = ImportErrorCodeType.PartiallySuccessful;
                        Log.LogInformation("Bleap responses does not have valid devices response");
                    }
                }

                // With no devices at all the code becomes UnkownInversedObjectFound, replacing any
                // IncompleteImportFile set in the loop above.
                if (devices.Any())
                {
                    var devicesDTO = new BleapDeviceCollection { Devices = devices };
                    ValidateDevices(bleapResponses, validationResult, devicesDTO);
                }
                else
                {
                    Log.LogInformation("Bleap responses does not have any device.");
                    validationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                }

                // Any rejected device or link node makes the file incomplete. For example, a file
                // with three devices where one fails the timestamp check ends here as
                // IncompleteImportFile, with at least that device listed.
                if (validationResult.InValidResponses.Any())
                {
                    validationResult.ImportErrorCode = ImportErrorCodeType.PartiallySuccessful;
                }

                // Only these two codes get a localized message; Success leaves ExceptionMessage
                // unset.
                if (validationResult.ImportErrorCode == ImportErrorCodeType.Failed)
                {
                    validationResult.ExceptionMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QCS_BLEAP_TEMPLATE_PROJECT_IMPORT_ERROR);
                }
                else if (validationResult.ImportErrorCode == ImportErrorCodeType.PartiallySuccessful)
                {
                    validationResult.ExceptionMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QCS_BLEAP_ALL_DEVICES_NO_DATA_IMPORT_ERROR);
                }
                return validationResult;
            }
        }

        /// <summary>
        ///     Validates Device response.
        /// </summary>
        /// <param name="bleapResponses"></param>
        /// <param name="bleapValidationResult"></param>
        /// <param name="devicesDTO"></param>
        private void ValidateDevices(IEnumerable<BleapResponseDTO> bleapResponses,
            BleapValidationResult bleapValidationResult, BleapDeviceCollection devicesDTO)
        {
            // The project device list is built once and passed down, so every later step matches
            // against the same list.
            var devicesInProject = GetDevices();
            // A file device matches when the guid taken from its href equals the Guid of some
            // project device. The query is deferred, so it is evaluated again each time it is
            // enumerated below.
            var matchedDeviceResponses = devicesDTO.Devices.Where((BleapDevice deviceResponse) =>
                devicesInProject.Any((IBleapActivatableObject device) =>
                    device.Guid.Equals(BLEAPGeneratorHelper.GetGuidFromPath(deviceResponse.href))));

            if (matchedDeviceResponses.Any())
            {
                // Both the whole file device list and the matched subset are passed on, so devices
                // that match nothing in the project can be reported later.
                ValidateLinkNodes(bleapResponses, bleapValidationResult, devicesInProject, devicesDTO, matchedDeviceResponses);
                return;
            }

            // None of the file's devices exist in this project, so the file is rejected outright
            // instead of listing individual devices as invalid.
            bleapValidationResult.ImportErrorCode = ImportErrorCodeType.Failed;
            Log.LogInformation("Bleap responses does not have any matching device. Bleap file may be from a template project. The imported data cannot be utilized in this project.");
        }

        /// <summary>
        ///     Validates LinkNode response.
        /// </summary>
        /// <param name="bleapResponses"></param>
        /// <param name="bleapValidationResult"></param>
        /// <param name="devicesInProject"></param>
        /// <param name="devicesDTO"></param>
        /// <param name="matchedDeviceResponses"></param>
        private void ValidateLinkNodes(IEnumerable<BleapResponseDTO> bleapResponses,
            BleapValidationResult bleapValidationResult, IEnumerable<IBleapActivatableObject> devicesInProject,
            BleapDeviceCollection devicesDTO, IEnumerable<BleapDevice> matchedDeviceResponses)
        {
            // Unlike devices, only the first multiple-link-node response is used; any others are
            // ignored.
            var linkNodeCollectionResponse = bleapResponses.FirstOrDefault((BleapResponseDTO response) =>
                response.Header.MessageBodyType == MessageBodyType.MultipleLinkNodeDefinition.ToString());
            if (linkNodeCollectionResponse != null)
            {
                if (linkNodeCollectionResponse.Body is BleapLinkNodeCollection linkNodesDTO &&
                    linkNodesDTO.LinkNodes.Any())
                {
                    FilterInvalidReponses(bleapValidationResult, devicesInProject,
                        devicesDTO, matchedDeviceResponses, linkNodesDTO);
                    return;
                }

                // A link-node response with the wrong body type or an empty list rejects the whole
                // file, as does a missing response below. In neither case is any device marked
                // invalid.
                bleapValidationResult.ImportErrorCode = ImportErrorCodeType.Failed;
                Log.LogInformation(
                    "Bleap responses does not have any data for pegasus link nodes response.");
                return;
            }

            bleapValidationResult.ImportErrorCode = ImportErrorCodeType.Failed;
            Log.LogInformation("Bleap responses does not have valid pegasus link nodes response");
        }

        /// <summary>
        ///     Filter device and link response if required data is not present.
        /// </summary>
        /// <param name="bleapValidationResult"></param>
        /// <param name="devicesInProject"></param>
        /// <param name="devicesDTO"></param>
        /// <param name="matchedDeviceResponses"></param>
        /// <param name="linkNodesDTO"></param>
        private void FilterInvalidReponses(BleapValidationResult bleapValidationResult,
            IEnumerable<IBleapActivatableObject> devicesInProject, BleapDeviceCollection devicesDTO,
            IEnumerable<BleapDevice> matchedDeviceResponses, BleapLinkNodeCollection linkNodesDTO)
        {
            // Holds the link nodes that pass; every file link node not in this list is reported as
            // invalid afterwards.
            var validLinks = new List<BleapLinkNode>();

            foreach (var matchedDeviceResponse in matchedDeviceResponses)
            {
                // First cannot fail here, because matchedDeviceResponses holds only devices whose
                // href guid matched a project device.
                var device = devicesInProject.First((IBleapActivatableObject lamp) =>
                    lamp.Guid.Equals(BLEAPGeneratorHelper.GetGuidFromPath(matchedDeviceResponse.href)));
                // The link node is found through the project device's own BleapLinkNode guid, not
                // through any reference carried by the file device.
                var bleapLinkNode = linkNodesDTO.LinkNodes.FirstOrDefault((BleapLinkNode ln) =>
                    BLEAPGeneratorHelper.GetGuidFromPath(ln.href).Equals(device.BleapLinkNode.Guid));
                // A matched device whose link node is absent from the file is invalid, and since
                // nothing is added to validLinks, no link node is kept on its behalf.
                if (bleapLinkNode == null)
                {
                    bleapValidationResult.InValidResponses.Add(matchedDeviceResponse);
                    Log.LogInformation(
                        "PegasusLinkNode data is not present for device with guid - {DeviceHref}",
                        matchedDeviceResponse.href);
                    continue;
                }

                // A device with a link node still fails if link-node properties are missing, its
                // model differs, or its claim or timestamp data fail.
                if (IsDataComplete(matchedDeviceResponse, bleapLinkNode, device))
                {
                    validLinks.Add(bleapLinkNode);
                    continue;
                }
                bleapValidationResult.InValidResponses.Add(matchedDeviceResponse);
            }

            // Reports the link nodes of failed devices and the link nodes belonging to no matched
            // device, then the file devices that match nothing in the project. Example: file
            // devices A, B and C, where A and B are in the project, A is complete and B fails a
            // check. InValidResponses gets B, every link node except A's, and C.
            bleapValidationResult.InValidResponses.AddRange(linkNodesDTO.LinkNodes.Except(validLinks));
            bleapValidationResult.InValidResponses.AddRange(devicesDTO.Devices.Except(matchedDeviceResponses));
        }

        /// <summary>
        ///     Checks data is complete for device based on device and link node.
        /// </summary>
        /// <param name="matchedDeviceResponse"></param>
        /// <param name="bleapLinkNode"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsDataComplete(BleapDevice matchedDeviceResponse, BleapLinkNode bleapLinkNode,
            IBleapActivatableObject device)
        {
            // This runs first because the later checks read PegasusProperties, UpdateRecord,
            // UpdateTimestamp and UpdaterGUID without null tests; an empty result means all four
            // are present.
            var missingProperties = GetMissingPegasusProperties(bleapLinkNode);
            var isDataComplete = string.IsNullOrWhiteSpace(missingProperties);

            if (isDataComplete)
            {
                // The && short-circuits, so the claim and timestamp checks run only for a device
                // whose model matches.
                isDataComplete = IsDeviceModelValid(matchedDeviceResponse, device) &&
                    IsSerialNumberDataComplete(matchedDeviceResponse, bleapLinkNode, device);
            }
            else
            {
                Log.LogInformation(
                    "PegasusLinkNode data with guid {LinkNodeHref} for device with guid {DeviceHref} does not has data for properties ({MissingDataPropertyNames}), hence not processing it.",
                    bleapLinkNode.href, matchedDeviceResponse.href, missingProperties);
            }

            return isDataComplete;
        }

        /// <summary>
        ///     Check if device imported from file has the same model as the current project.
        ///     Model = FormFactor and HardwareRev - if present
        /// </summary>
        /// <param name="matchedDeviceResponse"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsDeviceModelValid(BleapDevice matchedDeviceResponse, IBleapActivatableObject device)
        {
            // There are two ways to identify the model. When the file device carries DeviceClass,
            // BLEAPGeneratorHelper decodes its U32 into a class type and a hardware revision.
            // Otherwise the DeviceType string must parse to the project device's FormFactor.
            var isValid = true;
            if (matchedDeviceResponse.DeviceClass != null)
            {
                var deviceClassType =
                    BLEAPGeneratorHelper.GetDeviceClassType(matchedDeviceResponse.DeviceClass.U32);

                // The checks run in order: an Unknown class, then a class differing from the
                // project device's, then a zero hardware revision. Only the first failure is
                // logged.
                if (deviceClassType == DeviceClass.Unknown)
                {
                    isValid = false;
                    Log.LogInformation(
                        "DeviceClassType for Oblania device with guid {DeviceHref} is Unknown, hence not processing it.",
                        matchedDeviceResponse.href);
                }
                else if (deviceClassType != device.DeviceClassType)
                {
                    isValid = false;
                    Log.LogInformation(
                        "Matched Oblania device with guid {DeviceHref} has different DeviceClassType, hence not processing it.",
                        matchedDeviceResponse.href);
                }
                else if (BLEAPGeneratorHelper.GetDeviceHardwareRevision(matchedDeviceResponse.DeviceClass.U32) ==
                         0)
                {
                    isValid = false;
                    Log.LogInformation(
                        "Hardware revision for Oblania device with guid {DeviceHref} is 0, hence not processing it.",
                        matchedDeviceResponse.href);
                }
            }
            else
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.DeviceFormFactor deviceFormFactor;
                // Fails on a null DeviceType, on a string that Enum.TryParse cannot turn into a
                // DeviceFormFactor (it accepts names case-sensitively, and also numeric strings),
                // or on a different form factor.
                if (matchedDeviceResponse.DeviceType == null ||
                    !System.Enum.TryParse(matchedDeviceResponse.DeviceType,
                        out deviceFormFactor) ||
                    deviceFormFactor != device.FormFactor)
                {
                    isValid = false;
                    Log.LogInformation(
                        "Matched Oblania device with guid {DeviceHref} has different DeviceType, hence not processing it.",
                        matchedDeviceResponse.href);
                }
            }

            return isValid;
        }

        /// <summary>
        ///     When the incoming device is claimed (SerialNumber is not 0) but BLEAPIPv6Address is missing, data
        ///     is not imported for both device and link node.
        ///     For unclaimed device, serial number should be 0.
        ///     Also validates the UpdateRecord: UpdaterGUID is required for a claimed device and the
        ///     UpdateRecord timestamp must not be older than the existing data
        /// </summary>
        /// <param name="matchedDeviceResponse">Device response</param>
        /// <param name="bleapLinkNode"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsSerialNumberDataComplete(BleapDevice matchedDeviceResponse, BleapLinkNode bleapLinkNode,
            IBleapActivatableObject device)
        {
            // A non-zero SerialNumber means the device is claimed; zero means unclaimed.
            var isDeviceClaimed = matchedDeviceResponse.SerialNumber != 0;
            var isValid = true;

            // A claimed device must have an IPv6 address. An unclaimed one skips this test and
            // goes straight to the update-record checks.
            if (isDeviceClaimed && string.IsNullOrWhiteSpace(bleapLinkNode.PegasusProperties.BLEAPIPv6Address))
            {
                isValid = false;
                Log.LogInformation(
                    "PegasusLinkNode data with guid {LinkNodeHref} for device with guid {DeviceHref} does not define BLEAPIPv6Address in PegasusProperties, hence not processing it.",
                    bleapLinkNode.href, matchedDeviceResponse.href);
                return isValid;
            }

            isValid = ValidateUpdateRecord(bleapLinkNode, matchedDeviceResponse.href, device, isDeviceClaimed);
            return isValid;
        }

        /// <summary>
        ///     Validates update record for new link node
        /// </summary>
        /// <param name="bleapLinkNode">BLEAPLinkNode</param>
        /// <param name="deviceHref">Href of the device</param>
        /// <param name="device"></param>
        /// <param name="isDeviceClaimed">Device claimed boolean</param>
        /// <returns></returns>
        private bool ValidateUpdateRecord(BleapLinkNode bleapLinkNode, string deviceHref,
            IBleapActivatableObject device,
            bool isDeviceClaimed)
        {
            var isValid = true;
            // UpdaterGUID is converted from its path form to a guid; an empty guid is rejected
            // only for claimed devices.
            if (isDeviceClaimed && BLEAPGeneratorHelper.GetGuidFromPath(
                bleapLinkNode.PegasusProperties.UpdateRecord.UpdaterGUID) == System.Guid.Empty)
            {
                isValid = false;
                Log.LogInformation(
                    "PegasusLinkNode data with guid {LinkNodeHref} for device with guid {DeviceHref} has empty GUID for UpdaterGUID, hence not processing it.",
                    bleapLinkNode.href, deviceHref);
                return isValid;
            }

            // Milliseconds of the incoming time are set to zero and ClaimedTime is compared as it
            // stands. So a ClaimedTime of 10:00:05 against an incoming 10:00:04 fails, while an
            // incoming 10:00:05 passes. The DateTime constructor throws if a field is out of
            // range, such as a month of 0.
            var updateTimestamp = bleapLinkNode.PegasusProperties.UpdateRecord.UpdateTimestamp;
            var dateTime = new System.DateTime(updateTimestamp.Year, updateTimestamp.Month, updateTimestamp.Day,
                updateTimestamp.Hour, updateTimestamp.Minute, updateTimestamp.Second, 0);
            // This check applies to claimed and unclaimed devices alike: incoming data older than
            // what the project already holds is rejected.
            if (device.BleapLinkNode.ClaimedTime > dateTime)
            {
                isValid = false;
                Log.LogInformation(
                    "PegasusLinkNode data guid = {LinkNodeHref} | Device guid = {DeviceHref} | Existing timestamp = {ExistingTimestamp} | Incoming timestamp = {IncomingTimestamp} | Existing data is newer than incoming data, hence not processing it.",
                    bleapLinkNode.href, deviceHref,
                    device.BleapLinkNode.ClaimedTime.ToLongDateString(), dateTime.ToLongDateString());
            }

            return isValid;
        }

        /// <summary>
        ///     Checks for devices domain object in project.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IBleapActivatableObject> GetDevices()
        {
            // Gathers from the cache every non-deleted object of each type BLEAPGeneratorHelper
            // lists; OfType drops any object that does not implement IBleapActivatableObject.
            var deviceItems = new List<IBleapActivatableObject>();

            foreach (var objectType in BLEAPGeneratorHelper.GetDeviceTypes())
            {
                deviceItems.AddRange(DomainObjects.CacheLoader.CacheLoader.GetAll(objectType)
                    .Where((IDomainObject dom) => !dom.IsDeleted).OfType<IBleapActivatableObject>());
            }

            return deviceItems;
        }

        /// <summary>
        ///     Returns missing properties in pegasus link node for Oblania devices.
        /// </summary>
        /// <param name="bleapLinkNode"></param>
        /// <returns></returns>
        private string GetMissingPegasusProperties(BleapLinkNode bleapLinkNode)
        {
            // Returns an empty string when all four are present; otherwise it appends the names of
            // the missing ones, in check order, for the log. A null UpdateRecord stops its two
            // children from being checked or listed.
            var missingProperties = string.Empty;

            if (bleapLinkNode.PegasusProperties == null)
            {
                missingProperties += "PegasusProperties";
            }
            else
            {
                if (bleapLinkNode.PegasusProperties.UpdateRecord == null)
                {
                    missingProperties += "UpdateRecord,";
                }
                else
                {
                    if (bleapLinkNode.PegasusProperties.UpdateRecord.UpdateTimestamp == null)
                    {
                        missingProperties += "UpdateTimestamp";
                    }

                    if (bleapLinkNode.PegasusProperties.UpdateRecord.UpdaterGUID == null)
                    {
                        missingProperties += "UpdaterGUID";
                    }
                }
            }

            return missingProperties;
        }
    }
}
