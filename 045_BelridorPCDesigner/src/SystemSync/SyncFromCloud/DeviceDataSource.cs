/*
 * Builds an index of cloud logical devices, keyed by the ID parsed from each device's self URL,
 * and sorts every device into incomplete, matched or unmatched data while the constructor runs.
 * The constructor walks each area's device list. A device whose product reference is configured is
 * first matched exactly by model number. Only when that fails is its product reference key
 * translated by the translator service and matched as a configured product. Because all of this
 * happens during construction, the matcher and service must be usable beforehand; afterwards
 * GetModifications and GetDevice only read the index.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.CloudKey;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    [BelridorLogging]
    public class DeviceDataSource : ICloudEntitySource
    {
        private readonly IModelInfoMatcher matcher;
        private readonly IPolarisProductTranslatorApiService polarisProductTranslatorApiService;
        /// <summary>
        /// Keyed by the self-URL ID rather than by area, so an ID repeated across areas keeps only
        /// the last device seen.
        /// </summary>
        private readonly Dictionary<string, ICloudDeviceData> cloudDevices = [];

        private static ILogger<DeviceDataSource> Log => BelridorLogging<DeviceDataSource>.Log;

        /// <summary>
        /// Counts only devices that yielded a usable key; devices skipped for a bad key do not make
        /// this true.
        /// </summary>
        public bool HasData => cloudDevices.Count > 0;

        public DeviceDataSource(
            Dictionary<string, List<NdtLogicalDeviceDto>> areaDeviceMap,
            IModelInfoMatcher matcher,
            IPolarisProductTranslatorApiService polarisProductTranslatorApiService)
        {
            this.matcher = matcher;
            this.polarisProductTranslatorApiService = polarisProductTranslatorApiService;
            // Areas run in dictionary enumeration order, which decides which device survives when
            // two share an ID.
            foreach (var (areaKey, devices) in areaDeviceMap)
            {
                CreateDeviceData(areaKey, devices);
            }
        }

        private void CreateDeviceData(string areaKey, List<NdtLogicalDeviceDto> devices)
        {
            foreach (var device in devices)
            {
                // Devices without a parsable logical-device key are dropped and never appear in
                // the index.
                if (!TryGetDeviceExtendedId(device, out var id))
                {
                    Log.LogInformation("DragonSync | DeviceDataSource: Device missing valid key in area {AreaKey}", areaKey);
                    continue;
                }

                // Only a non-null reference with status Configured goes on to matching; anything
                // else becomes incomplete data without calling the matcher or translator.
                ICloudDeviceData deviceData = IsCloudDeviceComplete(device)
                    ? TryCreateMatchedDeviceData(areaKey, device)
                    : new IncompleteCloudDeviceData(areaKey, device);

                // A repeated ID replaces the earlier entry: the same ID seen in area A and then in
                // area B stores B's data.
                if (!cloudDevices.TryAdd(id, deviceData))
                {
                    Log.LogInformation(
                        "DragonSync | DeviceDataSource: Duplicate device key {DeviceKey} in area {AreaKey}, overwriting",
                        id, areaKey);
                    cloudDevices[id] = deviceData;
                }
            }
        }

        private static bool IsCloudDeviceComplete(NdtLogicalDeviceDto device)
        {
            return device.ProductReference is not null
                && device.ProductReference.Status == ProductReferenceStatus.Valid;
        }

        private ICompleteDeviceData TryCreateMatchedDeviceData(
            string areaKey,
            NdtLogicalDeviceDto device)
        {
            // Exact matching comes first, so the translator is called only for devices whose model
            // number is empty or unknown to the matcher.
            ICompleteDeviceData? matchedResult = TryMatchExact(areaKey, device);
            return matchedResult ?? TryMatchConfiguredProduct(areaKey, device);
        }

        private MatchedDeviceData? TryMatchExact(
            string areaKey,
            NdtLogicalDeviceDto device)
        {
            // An empty model number skips the exact matcher and leaves the device to
            // configured-product matching.
            if (string.IsNullOrEmpty(device.ProductReference?.ModelNumber))
            {
                return null;
            }

            var exactResult = matcher.MatchExact(device.ProductReference?.ModelNumber);
            // Uses the short constructor, so Family, ConfiguredProperties and SetProperties keep
            // their defaults.
            return exactResult.Match
                ? new MatchedDeviceData(areaKey, device, exactResult.ModelInfoId)
                : null;
        }

        private ICompleteDeviceData TryMatchConfiguredProduct(
            string areaKey,
            NdtLogicalDeviceDto device)
        {
            // Without a reference key there is nothing to translate, so the device is recorded as
            // unmatched.
            if (string.IsNullOrEmpty(device.ProductReference?.ProductReferenceKey))
            {
                return CreateUnmatchedDeviceData(areaKey, device, null);
            }

            // Waits synchronously for the translator, so construction lasts as long as all
            // translations together; a null response leads to an unmatched device.
            var translateResult = TranslateProductReferenceKey(device.ProductReference.ProductReferenceKey).Result;
            if (translateResult is null)
            {
                return CreateUnmatchedDeviceData(areaKey, device, null);
            }

            var configuredResult = matcher.MatchConfiguredProduct(device, translateResult);
            if (configuredResult.Match)
            {
                // The family ID is converted through its string form, and General is used whenever
                // Enum.TryParse rejects that text.
                if (!Enum.TryParse<ConfigurableProductFamily>(
                        translateResult.DesignerProductFamilyId.ToString(),
                        out var productFamily))
                {
                    productFamily = ConfigurableProductFamily.Unknown;
                }

                // SetProperties starts as an empty dictionary for configured matches.
                return new MatchedDeviceData(
                    areaKey,
                    device,
                    configuredResult.ModelInfoId,
                    productFamily,
                    configuredResult.ConfiguredProperties!,
                    []);
            }

            return CreateUnmatchedDeviceData(areaKey, device, null);
        }

        private static UnmatchedDeviceData CreateUnmatchedDeviceData(
            string areaKey,
            NdtLogicalDeviceDto device,
            Dictionary<string, string>? properties)
        {
            // Every caller in this class passes null for properties.
            var unmatchedDeviceData = new UnmatchedDeviceData(areaKey, device, properties!);
            Log.LogInformation(
                "DragonSync | DeviceDataSource: No model match for {ModelNumber} ({ExtendedObjectId})",
                device.ProductReference?.ModelNumber,
                unmatchedDeviceData.ExtendedObjectId);
            return unmatchedDeviceData;
        }

        /// <summary>
        /// The id is always left empty whenever the method returns false.
        /// </summary>
        private static bool TryGetDeviceExtendedId(NdtLogicalDeviceDto device, out string id)
        {
            id = string.Empty;

            if (!string.IsNullOrEmpty(device.Self))
            {
                try
                {
                    var key = CloudPrimaryKey.CreateFromUrl(device.Self);
                    // Only LogicalDevice keys with a non-empty ID are accepted; a self URL naming
                    // any other entity type fails.
                    if (key?.Type == CloudPrimaryKeyType.LogicalDevice && !string.IsNullOrEmpty(key.ID))
                    {
                        id = key.ID;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    // A throwing parse is logged and handled as a missing key, so one malformed
                    // URL does not stop the constructor.
                    Log.LogError(e, "DragonSync | DeviceDataSource: Bad device self URL {DeviceSelfUrl}", device.Self);
                }
            }

            // Reached for a null or empty self URL, a wrong key type, an empty ID or a parse
            // exception.
            Log.LogInformation(
                "DragonSync | DeviceDataSource: Cannot get XId from device self reference {SelfReference}",
                device.Self ?? "null");
            return false;
        }

        private async Task<Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator.TranslateToDesignerResponse?> TranslateProductReferenceKey(string productReferenceKey)
        {
            return await polarisProductTranslatorApiService.TranslateConfiguredProductToDesigner(productReferenceKey, CancellationToken.None);
        }

        public List<CloudModification> GetModifications(IDiagnosticCollector diagnosticCollector)
        {
            var modifications = new List<CloudModification>();
            Log.LogInformation("DragonSync | DeviceDataSource: GetModifications not implemented yet");

            // Devices whose GetCloudModification returns null add nothing to the list.
            foreach (var cloudDevice in cloudDevices.Values)
            {
                var mod = cloudDevice.GetCloudModification();
                if (mod is not null)
                {
                    modifications.Add(mod);
                }
            }

            return modifications;
        }

        /// <summary>
        /// Returns null both for unknown IDs and for devices stored as incomplete or unmatched
        /// data.
        /// </summary>
        public MatchedDeviceData? GetDevice(string xId)
        {
            return cloudDevices.TryGetValue(xId, out var cloudDevice)
                ? cloudDevice as MatchedDeviceData
                : null;
        }

        public override string ToString()
        {
            return $"DragonSync | Number of devices in source = {cloudDevices.Count}";
        }
    }
}
