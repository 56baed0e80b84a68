using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Interface for services that provide sensor incompatible connections collection
    /// </summary>
    public interface ISensorIncompatibleConnectionsCalculator
    {
        /// <summary>
        /// Gets sensor incompatible model info ids for asking sensor id
        /// </summary>
        /// <param name="sensorModelInfoId">The sensor model info id</param>
        /// <returns>A collection of all incompatible device's model info ids with the asking sensor id</returns>
        List<uint> GetSensorIncompatibleDeviceModelInfoIds(uint sensorModelInfoId);

        /// <summary>
        /// Gets sensor incompatible link type for asking sensor id
        /// </summary>
        /// <param name="sensorModelInfoId">The sensor model info id</param>
        /// <returns>A collection of all incompatible device's Link type with the asking sensor id</returns>
        List<LinkType> GetSensorIncompatibleLinkTypes(uint sensorModelInfoId);

        /// <summary>
        /// Check sensors requirement with links
        /// </summary>
        List<SensorTypes> GetSensorTypesWhichAreIncompatibleFor(LinkType linkType);

        /// <summary>
        /// Reset sensor incompatible connection collection.
        /// </summary>
        void Reset();
    }
}
