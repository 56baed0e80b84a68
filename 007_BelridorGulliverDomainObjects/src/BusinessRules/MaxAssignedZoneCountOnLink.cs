/*
 * Written for the build from its callers (27 registrations on links, zones, switch legs, fixtures, devices and their
 * commands; the first commit declares it nowhere): a link whose type has a zone limit (IsApplicableForZoneLimit) holds no
 * more zone slots (NumberOfOccupiedZoneSlotsOnLink) than its MaximumNumberOfZones. A command is judged by the links it
 * names or its target is on, and the zones its objects bring that those links do not hold yet; a property change by the
 * links the target is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Maximum number of zones assigned on a link.
    /// </summary>
    internal class MaxAssignedZoneCountOnLink : PreValidationBusinessRuleBase
    {
        private MaxAssignedZoneCountOnLink(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        private MaxAssignedZoneCountOnLink(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates the rule for a command on a domain object type; the domain object type comes first.
        /// </summary>
        public static MaxAssignedZoneCountOnLink Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey = null)
        {
            return new MaxAssignedZoneCountOnLink(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Creates the rule for a property of a domain object type.
        /// </summary>
        public static MaxAssignedZoneCountOnLink Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxAssignedZoneCountOnLink(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            List<object> items = new List<object>();
            Flatten(command?.CommandParameters, items);
            if (target != null)
            {
                items.Add(target);
            }

            HashSet<Link> links = new HashSet<Link>(items.OfType<Link>());
            foreach (ProjectDomainObjectBase item in items.OfType<ProjectDomainObjectBase>().Where(item => item is not Link))
            {
                links.UnionWith(item.GetLinksAssignedTo() ?? Enumerable.Empty<Link>());
            }
            HashSet<Zone> incomingZones = new HashSet<Zone>(items.SelectMany(GetZones));

            return links.All(link => IsWithinLimit(link, incomingZones));
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            IEnumerable<Link> links = (target as ProjectDomainObjectBase)?.GetLinksAssignedTo() ?? Enumerable.Empty<Link>();
            return links.All(link => IsWithinLimit(link, new HashSet<Zone>()));
        }

        /// <summary>
        /// The link's occupied zone slots, with the incoming zones it does not hold yet, stay within its maximum.
        /// </summary>
        private static bool IsWithinLimit(Link link, HashSet<Zone> incomingZones)
        {
            if (link == null || link.IsDeleted || !link.LinkInfo.LinkType.IsApplicableForZoneLimit())
            {
                return true;
            }
            int newZones = incomingZones.Except(link.GetAssignedZones()).Count();
            return link.NumberOfOccupiedZoneSlotsOnLink + newZones <= link.MaximumNumberOfZones;
        }

        /// <summary>
        /// The zones an object brings to a link: a zone itself, a switch leg's zone, a device's assigned zones.
        /// </summary>
        private static IEnumerable<Zone> GetZones(object item)
        {
            switch (item)
            {
                case Zone zone:
                    return new[] { zone };
                case SwitchLeg switchLeg when switchLeg.AssociatedZone != null:
                    return new[] { switchLeg.AssociatedZone };
                case DomainDeviceBase device:
                    return device.GetLocallyAssignedZones();
                default:
                    return Enumerable.Empty<Zone>();
            }
        }

        private static void Flatten(object value, List<object> items)
        {
            if (value is string || value == null)
            {
                return;
            }
            if (value is IEnumerable enumerable && value is not IDomainObject)
            {
                foreach (object item in enumerable)
                {
                    Flatten(item, items);
                }
                return;
            }
            items.Add(value);
        }
    }
}
