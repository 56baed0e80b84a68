/*
 * Supplies the base spanning-systems rule with the set of links a Sensor is tied to, so the base
 * rule can judge whether that set reaches more than one processor system.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This rule validates that a sensor does not span across multiple systems.
    /// </summary>
    internal class SensorSpanningAcrossMultipleSystems : ObjectSpanningMultipleProcessorSystems
    {
        #region Construction and Initialization

        private SensorSpanningAcrossMultipleSystems() :

            base(typeof(Sensor))
        {
        }

        public static SensorSpanningAcrossMultipleSystems Create()
        {
            return new SensorSpanningAcrossMultipleSystems();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Links are gathered from three sources: direct assignments, the parents of the sensor's
        /// link associations, and the links of linked remote areas.
        /// </summary>
        protected override IEnumerable<Link> GetLinksAssignedTo(ProjectDomainObjectBase domainObject)
        {
            Sensor currentSensor = (Sensor)domainObject;

            var links = new List<Link>();

            // Only sensors whose parent is an Area contribute links. Any other sensor yields an
            // empty set.
            if (currentSensor.BelridorParent is Area)
            {
                links.AddRange(currentSensor.GetLinksAssignedTo());

                // Check for assignment to pass-through links
                links.AddRange(from SensorLinkAssociation assoc in currentSensor.ObservableAssignedSensorLinkAssociations
                               select assoc.BelridorParent as Link);

                // Check for assignment to linked areas
                links.AddRange(GetRemoteAreasLinksAssignedTo(currentSensor.ObservableAssignedRemoteAreaAssociation));
            }

            // Distinct keeps a link reached through several sources from being counted more than
            // once.
            return links.Distinct();
        }

        #endregion
    }
}
