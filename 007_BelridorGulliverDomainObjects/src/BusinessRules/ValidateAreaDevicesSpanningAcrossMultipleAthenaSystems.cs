/*
 * Reports an Area whose devices are tied to more than one Athena processor system. ValidateRule
 * gathers the area's control stations, enclosures, switch legs, zones, sensors, line items, smart
 * lamps and emitters through GetAreaChilds. It drops deleted items and the models listed in
 * CrossConnectionAllowedModels via ShouldIncludeDomainObject. For each remaining item it collects
 * processor systems, both from Athena processors owning its links and from
 * GetProcessorSystemAssignedTo. When two or more distinct systems are found, one ValidationError
 * carrying their names is returned; otherwise the result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Registered for the Area type through the base constructor; the result is a ValidationError
    /// object, or null when the rule passes, instead of a pass/fail flag.
    /// </summary>
    internal class ValidateAreaDevicesSpanningAcrossMultipleAthenaSystems : ObjectSpanningMultipleProcessorSystems
    {
        #region Defines UIDs
        private const uint TelneriaEli = 168;
        private const uint ThirdPartyPanel = 4351;
        #endregion

        /// <summary>
        /// Model IDs whose devices are left out of the scan, compared against
        /// IDeviceTemplateUser.ModelInfo.Id in ShouldIncludeDomainObject; filled once in the
        /// constructor and not changed elsewhere in this class.
        /// </summary>
        internal readonly List<uint> CrossConnectionAllowedModels;

        #region Constructors
        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private ValidateAreaDevicesSpanningAcrossMultipleAthenaSystems()
            : base(typeof(Area))
        {
            // Interactive / Gateway devices are exclude from this business rule
            CrossConnectionAllowedModels = new List<uint>
            {
                TelneriaEli,
                ThirdPartyPanel
            };
        }
        #endregion

        #region Create
        /// <summary>
        /// Create a new instance of this business rule.
        /// </summary>
        public static ValidateAreaDevicesSpanningAcrossMultipleAthenaSystems Create()
        {
            return new ValidateAreaDevicesSpanningAcrossMultipleAthenaSystems();
        }
        #endregion

        #region Methods
        #region ValidateRule
        /// <summary>
        /// Verifies that the Area does not contain devices spanning across multiple Athena systems
        /// </summary>
        /// <param name="target">The target on which to run the business rule.</param>
        /// <returns>ValidationError</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            ValidationError validationError = null;

            Area targetArea = target as Area;
            if (targetArea != null)
            {
                // Holds each system at most once, so its Count is the number of distinct systems
                // reached from the area.
                List<ProcessorSystem> processorSystemConnectedWithDevicesInArea = new();

                // Grab all the devices in the specified Area
                IEnumerable<ProjectDomainObjectBase> collection = GetAreaChilds(targetArea);

                // The scan runs only when the number of distinct parents of the area's non-deleted
                // processors differs from the number of collected children; when the two counts
                // match, the list stays empty and the rule passes without inspecting any device.
                if (targetArea.GetAllProcessors().Where(proc=>!proc.IsDeleted)
                    .Select(x => x.BelridorParent).Distinct().Count() != collection.Count())
                {
                    //if there is a device which is not assigned to a processor then no need to go through processors.
                    // Iterate through the collection of project devices.
                    collection.ForEach(domainObject =>
                    {
                        // If device is not deleted and not special case related to model id.
                        if (!domainObject.IsDeleted && ShouldIncludeDomainObject(domainObject))
                        {
                            // With all links of switch legs, zones, areas etc...
                            GetLinksAssignedTo(domainObject).ForEach(link =>
                            {
                                // Follows the link to the node that owns it and then to that
                                // node's parent; a null owner node gives null here, which the type
                                // test below skips.
                                DomainObjectBase@base = link.GetOwnerLinkNode()?.BelridorParent;
                                // Only Athena processors already placed in a processor system
                                // count; other parents, or processors with no system, add nothing.
                                if (@base is Processor item && item.EnclosureType.IsAthenaProcessor() && item.ProcessorSystemAssignedTo != null)
                                {
                                    // Distinct by GUID
                                    processorSystemConnectedWithDevicesInArea.AddIfNew(item.ProcessorSystemAssignedTo);
                                }
                            });

                            // Also counts the system the device itself is assigned to, so a device
                            // with no links can still contribute a system.
                            ProcessorSystem systemAssignedTo = GetProcessorSystemAssignedTo(domainObject);
                            if (systemAssignedTo != null)
                            {
                                processorSystemConnectedWithDevicesInArea.AddIfNew(systemAssignedTo);
                            }
                        }
                    });
                }
                
                // Example: a sensor linked to a processor in system "A" and a keypad in system "B"
                // give Count 2 and an error; two devices both in "A" give Count 1 and null.
                if (processorSystemConnectedWithDevicesInArea.Count > 1)
                {
                    // Get a collection of property values necessary to create a ValidationError.
                    List<string> errorParams = processorSystemConnectedWithDevicesInArea.Select(ps => ps.Name)
                        .Distinct().ToList();
                    
                    // Return a new ValidationError.
                    validationError = new ValidationError(errorMessage, errorMessage, severity, errorParams);
                }
            }

            return validationError;
        }
        #endregion
        #region ShouldIncludeDomainObject
        /// <summary>
        /// Returns false only for IDeviceTemplateUser objects whose model ID is in
        /// CrossConnectionAllowedModels; every other object, including one with no model, is
        /// included.
        /// </summary>
        private bool ShouldIncludeDomainObject(IDomainObject domainObject)
        {
            // Checking some special rules..
            bool shouldInclude = true;

            // TelneriaEli is the only interactive gateway on the list.
            IDeviceTemplateUser templateUser = domainObject as IDeviceTemplateUser;
            if (templateUser != null && CrossConnectionAllowedModels.Any(mId => mId == templateUser.ModelInfo.Id))
            {
                shouldInclude = false;
            }

            return shouldInclude;
        }
        #endregion
        #region GetAreaChilds
        /// <summary>
        /// Get chlids of any types from Area
        /// </summary>
        private IEnumerable<ProjectDomainObjectBase> GetAreaChilds(Area area)
        {
            // Items are appended in the order of the getters below without removing repeats; the
            // total count feeds the comparison in ValidateRule.
            List<ProjectDomainObjectBase> collection = new List<ProjectDomainObjectBase>();

            collection.AddRange(area.GetControlStations());
            collection.AddRange(area.GetAllEnclosures());
            collection.AddRange(area.GetAllSwitchLegs());
            collection.AddRange(area.GetAllZones());
            collection.AddRange(area.GetAllSensors());
            collection.AddRange(area.GetAllLineItems());
            collection.AddRange(area.GetAllSmartLamps());
            collection.AddRange(area.GetEmitters());

            return collection;
        }
        #endregion
        #endregion
    }
}
