/*
 * A read-only report view of a connectable item: names, wattage, fixture, load, product and device
 * type, plus description data.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineCCXConnectable : IOneLineItem
    {
        /// <summary>
        /// Wattage and DeviceType are nullable, and so is IsConnectedToLPOEEnabledProc. Report code
        /// must treat a missing value as different from zero or false.
        /// </summary>
        uint? Wattage { get; }

        string Name { get; }

        string ZoneName { get; }

        string FixtureType { get; }

        string AreaName { get; }

        SmartLampFixtureType ProductType { get; }

        bool IsEmergency { get; }

        string LoadType { get; }

        DeviceClass? DeviceType { get; }

        bool? IsConnectedToLPOEEnabledProc { get; }

        string  Description { get; }

        // Added to be used in CCX Connectables Report template.
        string AssignedLoadDetails { get; }
    }
}
