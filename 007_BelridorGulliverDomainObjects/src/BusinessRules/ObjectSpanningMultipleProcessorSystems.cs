/*
 * Post-validation rule with Info severity that reports an object whose assignments reach more than
 * one processor system. It collects the links the object is assigned to and maps each link to the
 * Processor that owns its link node. Each distinct processor is turned into a system id through
 * ProcessorToSystemMap. For a control station, the system of its first touch screen device is
 * added to that set. More than one system id produces a ValidationError, and otherwise the rule
 * returns null. Subclasses can override GetLinksAssignedTo and use GetRemoteAreasLinksAssignedTo
 * to gather links through remote area associations.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Operations must be performed within the boundries of a processor system. Operations 
    /// whose successful completion requires changes to one or more processors may not 
    /// span multiple processor systems.
    /// </summary>
    internal class ObjectSpanningMultipleProcessorSystems : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Subclasses that pass only a domain object type get the Preserving rule type by default.
        /// </summary>
        protected ObjectSpanningMultipleProcessorSystems(Type domainObjectType)
            : this(domainObjectType, BusinessRuleType.Preserving)
        {
        }

        private ObjectSpanningMultipleProcessorSystems(Type domainObjectType, BusinessRuleType businessRuleType)
            : base(domainObjectType, businessRuleType, I18NStringKey.ObjectSpansAcrossMultipleSystems, BusinessRuleSeverity.Info)
        {
        }

        /// <summary>
        /// The rule is bound to the domain object type T, and the caller chooses the business rule
        /// type.
        /// </summary>
        public static ObjectSpanningMultipleProcessorSystems Create<T>(BusinessRuleType businessRuleType) where T : ProjectDomainObjectBase
        {
            return new ObjectSpanningMultipleProcessorSystems(typeof(T), businessRuleType);
        }
        /// <summary>
        /// Returning true makes the rule run for every product type.
        /// </summary>
        protected override bool CanExecuteRuleForCurrentProduct()
        {
            return true;
        }
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            ValidationError validation = null;

            var targetAsProjectDomainObject = (ProjectDomainObjectBase)target;

            IEnumerable<Link> linksAssignedTo = GetLinksAssignedTo(targetAsProjectDomainObject);
            // A null or empty link set returns null, meaning no error, without looking at the
            // touch screen either.
            if (linksAssignedTo != null && linksAssignedTo.Count() > 0)
            {

                List<Processor> processorAssignedTo = new List<Processor>();
                linksAssignedTo.ForEach(link =>
                {
                    // Links whose owner node is missing, or whose parent is not a Processor, are
                    // skipped.
                    Processor processor = link.GetOwnerLinkNode()?.BelridorParent as Processor;
                    if (processor != null)
                    {
                        // AddIfNew keeps each processor only once, even when several links share
                        // it.
                        processorAssignedTo.AddIfNew(processor);
                    }
                });

                // When no link resolves to a processor, no error is raised, even if a touch screen
                // system exists.
                if (processorAssignedTo.Count > 0)
                {
                    // Processors are mapped to system ids and made distinct, and OfType<uint>
                    // keeps only results that are uint values. For example, processors A and B in
                    // system 3 and C in system 5 give [3, 5], which is two systems and so an
                    // error.
                    List<uint> systemIds = processorAssignedTo.Select((processorId) => ProcessorToSystemMap.Instance.GetSystemIdForProcessor(processorId)).Distinct().OfType<uint>().ToList(); 
                    ProcessorSystem panel = GetProcessorSystemAssignedTo(target);

                    // The touch screen's system is added only when it is not already in the list.
                    // It therefore raises the count only when it differs: links all in system 3
                    // with the touch screen in system 4 gives [3, 4], which is an error.
                    if (panel != null && !systemIds.Contains(panel.Id))
                    {
                        systemIds.Add(panel.Id);
                    }

                    if (systemIds.Count > 1)
                    {
                        // The same errorMessage text fills both message fields, and the severity
                        // comes from the constructor, which is Info.
                        validation = new ValidationError(errorMessage, errorMessage, severity);
                    }
                }
            }

            return validation;
        }

        /// <summary>
        /// Only a ControlStation can yield a system, taken from its first touch screen device. Any
        /// other target, or a station without a touch screen, returns null.
        /// </summary>
        protected ProcessorSystem GetProcessorSystemAssignedTo(IDomainObject target)
        {
            ProcessorSystem targetSystem = null;
            var controlStation = target as ControlStation;
            if (controlStation != null)
            {
                var touchScreen = controlStation.ObservableControlStationDevices.FirstOrDefault((csd) => csd.IsTouchScreenDevice);

                if (touchScreen != null)
                {
                    targetSystem = touchScreen.ProcessorSystemAssignedTo;
                }
            }

            return targetSystem;
        }

        /// <summary>
        /// Extension point for subclasses. By default it returns the object's own
        /// GetLinksAssignedTo.
        /// </summary>
        protected virtual IEnumerable<Link> GetLinksAssignedTo(ProjectDomainObjectBase domainObject)
        {
            return domainObject.GetLinksAssignedTo();
        }

        /// <summary>
        /// For each remote area association, this collects the links of the association itself and
        /// of every switch leg, zone, smart lamp and emitter in its area. Duplicates are kept in
        /// the list, and the caller's AddIfNew on processors removes repeats later.
        /// </summary>
        protected List<Link> GetRemoteAreasLinksAssignedTo(BelridorObservableReadOnlyCollection<RemoteAreaDomainObjectAssociation> remoteAreaAssociations)
        {
            List<Link> links = new List<Link>();
            remoteAreaAssociations.ForEach((remoteAreaAssociation) =>
            {
                Area area = remoteAreaAssociation.AssociatedArea;
                links.AddRange(remoteAreaAssociation.GetLinksAssignedTo());
                links.AddRange(area.GetAllSwitchLegs().SelectMany(s => s.GetLinksAssignedTo()));
                links.AddRange(area.GetAllZones().SelectMany(s => s.GetLinksAssignedTo()));
                links.AddRange(area.GetAllSmartLamps().SelectMany(s => s.GetLinksAssignedTo()));
                links.AddRange(area.GetEmitters().SelectMany(s => s.GetLinksAssignedTo()));
            });
            return links;
        }
    }
}
