/*
 * Keeps a control station from spanning several processor systems. It reuses the
 * ObjectSpanningMultipleProcessorSystems base and only widens the set of links that base considers
 * for a ControlStation. Besides the links the base already finds, it adds links reached through
 * each of the station's devices: those of the device's assigned remote areas and those its sensors
 * are assigned to.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;

    /// <summary>
    /// <para>Business rule to restrict a domain object from crossing multiple systems.
    /// A domain object spans across systems if it is shared by two or more areas which are known by two or more processors.</para>
    /// <para>Eg. If Phantom Button of Switchleg 215 of MA-LTeSS is shared by Area1 of Light Tuner Device 001 and Area2 of Processor 002,
    /// then it is spanning across LightTuner SubSystem and Gulliver SubSystem, which is not allowed.</para>
    /// </summary>
    internal class ControlStationSpanningAcrossMultipleSystems : ObjectSpanningMultipleProcessorSystems
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="ControlStationSpanningAcrossMultipleSystems"/> class from being created.
        /// </summary>
        private ControlStationSpanningAcrossMultipleSystems()
            : base(typeof(ControlStation))
        {
        }

        /// <summary>
        /// Factory method to create an instance of this business rule.
        /// </summary>
        /// <returns>An instance of the ControlStationSpanningAcrossMultipleSystems business rule.</returns>
        public static ControlStationSpanningAcrossMultipleSystems Create()
        {
            return new ControlStationSpanningAcrossMultipleSystems();
        }

        /// <summary>
        /// Gets Links assigned to the ControlStation.
        /// Includes Links assigned via RemoteArea and Sensors
        /// </summary>
        /// <param name="domainObject">ControlStation for which links are to be fetched.</param>
        /// <returns>Links assigned to the ControlStation.</returns>
        protected override IEnumerable<Link> GetLinksAssignedTo(ProjectDomainObjectBase domainObject)
        {
            // Starts from the base's links, copied into a list so the device-derived links can be
            // appended to them.
            List<Link> linksAssignedTo = base.GetLinksAssignedTo(domainObject).ToList();

            // The base is constructed with typeof(ControlStation), so the object passed here is
            // expected to be one; the cast throws otherwise.
            ControlStation controlStation = (ControlStation)domainObject;

            controlStation.ObservableControlStationDevices.ForEach(csd =>
            {
                linksAssignedTo.AddRange(GetRemoteAreasLinksAssignedTo(csd.ObservableAssignedRemoteAreaAssociation));

                // Each sensor-link association's BelridorParent is taken as the Link. Links reached
                // through several devices or sensors are added once per route, since nothing here
                // removes repeats.
                csd.GetSensors().ForEach(sensor => linksAssignedTo.AddRange(sensor.ObservableAssignedSensorLinkAssociations.Select(a => a.BelridorParent as Link)));
            });

            return linksAssignedTo;
        }
    }
}
