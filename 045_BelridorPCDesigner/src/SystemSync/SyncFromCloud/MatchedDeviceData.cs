/*
 * Holds a cloud device matched to a model: the model info ID and, for configured products, the
 * product family and property dictionaries. It always reports an Update modification for its device
 * key. It maps to a smart lamp only when its family is a lighting family.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public class MatchedDeviceData : CloudDeviceData, ICompleteDeviceData
    {
        public uint ModelInfoId { get; }
        public ConfigurableProductFamily Family { get; }
        public Dictionary<string, string> ConfiguredProperties { get; }
        public Dictionary<string, string> SetProperties { get; }

        public MatchedDeviceData(string areaKey, NdtLogicalDeviceDto device, uint configuredMatchModelInfoId, ConfigurableProductFamily family, Dictionary<string, string> properties, Dictionary<string, string> setProperties) : base(areaKey, device)
        {
            ModelInfoId = configuredMatchModelInfoId;
            Family = family;
            ConfiguredProperties = properties;
            SetProperties = setProperties;
        }

        /// <summary>
        /// Exact-match form: Family keeps the enum's default value and both property dictionaries
        /// stay null.
        /// </summary>
        public MatchedDeviceData(string areaKey, NdtLogicalDeviceDto device, uint configuredMatchModelInfoId)
            : base(areaKey, device)
        {
            ModelInfoId = configuredMatchModelInfoId;
        }

        public ObjectType EvaluateObjectType()
        {
            // Any family that is not a lighting family yields Unknown.
            if (Family.IsLightingFamily())
            {
                return ObjectType.SmartLamp;
            }
            return ObjectType.Unknown;
        }

        public override CloudModification GetCloudModification()
        {
            return new CloudModification(DeviceKey, CloudEntityType.Device, EntityModificationType.Update);
        }
    }
}
