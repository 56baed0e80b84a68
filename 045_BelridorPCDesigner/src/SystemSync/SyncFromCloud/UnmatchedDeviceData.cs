/*
 * Holds a complete cloud device for which no model was matched, keeping whatever configured
 * properties it was given. EvaluateObjectType always returns Unknown, so callers using it
 * treat every such device as invalid.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public class UnmatchedDeviceData : CloudDeviceData, ICompleteDeviceData
    {
        public Dictionary<string, string> ConfiguredProperties { get; }

        public UnmatchedDeviceData(string areaKey, NdtLogicalDeviceDto device, Dictionary<string, string> properties) : base(areaKey, device)
        {
            ConfiguredProperties = properties;
        }

        public ObjectType EvaluateObjectType()
        {
            return ObjectType.Unknown;
        }
    }
}
