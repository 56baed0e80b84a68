/*
 * Extension helpers that start from a drawn floor-plan item and read through its underlying domain
 * object to find related data: the template that owns its layer, the link that carries its
 * ballast, Limelight, Oblania or ClearConnectX configuration, the platform types it can belong to,
 * and the zonable items it controls. Each helper branches on the item's runtime type or
 * GraphicalItemType, casts to the matching graphical class, and follows AssociatedDomainObject.
 * The helpers share no state. A null input, or an item type that no branch handles, gives the
 * default result: null, or None for the platform type.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan
{
    public static class GraphicalObjectsExtensionMethods
    {
        /// <summary>
        /// Only items that implement IAnnotateTemplateUser have a layer owner, which is their
        /// associated template; every other item gives null.
        /// </summary>
        public static ILayerOwner GetLayerController(this GraphicalObjectBase graphicalObject)
        {
            if (graphicalObject is IAnnotateTemplateUser)
            {
                return ((IAnnotateTemplateUser)graphicalObject).AssociatedTemplate;
            }
            return null;
        }

        /// <summary>
        /// A fixture assignment gives its FixtureAssignment's ballast link directly. A switch leg
        /// group gives the ballast link of its first switch leg that has one. Any other item, or no
        /// match, gives null.
        /// </summary>
        public static Link GetFirstAssignedBallastLink(this GraphicalObjectBase graphicalObject)
        {
            Link assignedLink = null;
            if (graphicalObject != null)
            {
                var graphicalFixtureAssignment = graphicalObject as GraphicalFixtureAssignment;
                if (graphicalFixtureAssignment != null)
                {
                    assignedLink = ((FixtureAssignment)graphicalFixtureAssignment.AssociatedDomainObject).AssociatedBallastLink;
                }
                else
                {
                    var graphicalSwitchLegGroup = graphicalObject as GraphicalSwitchLegGroup;
                    if (graphicalSwitchLegGroup != null)
                    {
                        // The null-conditional operators also give null when the group has no
                        // switch leg list, or when none of its legs has a ballast link.
                        assignedLink = graphicalSwitchLegGroup.AssociatedDomainObject.GetAssociatedSwitchLegs()?.FirstOrDefault(swl => swl.AssociatedBallastLink != null)?.AssociatedBallastLink;
                    }
                }
            }
            return assignedLink;
        }

        /// <summary>
        /// A fixture assembly gives its controller's link to the communications master, but only
        /// when that controller is a Limelight fixture controller. A device gives its first
        /// assigned link of type ApplyTransferConfiguration. Any other item, or a fixture assembly
        /// with no controller, gives null.
        /// </summary>
        public static Link GetAssignedLimelightLink(this GraphicalObjectBase graphicalObject)
        {
            Link assignedLink = null;
            if (graphicalObject != null)
            {
                if (graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssembly)
                {
                    // Items of type FixtureAssembly are cast to GraphicalFixtureAssignment here,
                    // so that type value must only be used by that class.
                    var domainDevice = ((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.ControllerDevice;
                    if (domainDevice != null && domainDevice.ModelInfo.IsLimelightFixtureController())
                    {
                        assignedLink = domainDevice.LinkToCommunicationsMasterDevice;
                    }
                }
                else if (graphicalObject.GraphicalItemType.IsDevice())
                {
                    assignedLink = graphicalObject.GetLinksAssignedTo().FirstOrDefault(l => l.LinkInfo.LinkType == LinkType.ApplyTransferConfiguration);
                }
            }
            return assignedLink;
        }

        /// <summary>
        /// Works the same way as GetAssignedLimelightLink. Fixture assemblies must have a Oblania
        /// fixture controller, and devices are matched on links of type
        /// ApplySideboardConfiguration.
        /// </summary>
        public static Link GetAssignedOblaniaLink(this GraphicalObjectBase graphicalObject)
        {
            Link assignedLink = null;
            if (graphicalObject != null)
            {
                if (graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssembly)
                {
                    var domainDevice = ((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.ControllerDevice;
                    if (domainDevice != null && domainDevice.ModelInfo.IsOblaniaFixtureController())
                    {
                        assignedLink = domainDevice.LinkToCommunicationsMasterDevice;
                    }
                }
                else if (graphicalObject.GraphicalItemType.IsDevice())
                {
                    assignedLink = graphicalObject.GetLinksAssignedTo().FirstOrDefault(l => l.LinkInfo.LinkType == LinkType.ApplySideboardConfiguration);
                }
            }
            return assignedLink;
        }

        /// <summary>
        /// A smart lamp gives the first link assigned to its domain object, whatever that link's
        /// type. Devices and fixture assemblies give their first assigned link of type
        /// ApplyClearConnectXConfiguration.
        /// </summary>
        public static Link GetAssignedClearConnectXLink(this GraphicalObjectBase graphicalObject)
        {
            Link assignedLink = null;
            if (graphicalObject != null)
            {
                if (graphicalObject.GraphicalItemType == GraphicalItemType.SmartLamp)
                {
                    assignedLink = ((GraphicalSmartLamp)graphicalObject).AssociatedDomainObject.GetLinksAssignedTo().FirstOrDefault();
                }
                else if (graphicalObject.GraphicalItemType.IsDevice() || graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssembly)
                {
                    assignedLink = graphicalObject.GetLinksAssignedTo().FirstOrDefault(l => l.LinkInfo.LinkType == LinkType.ApplyClearConnectXConfiguration);
                }
            }
            return assignedLink;
        }

        /// <summary>
        /// Returns a flags value that lists every platform the item may belong to. Types not listed
        /// in the switch stay None.
        /// </summary>
        public static ToolboxPlatformTypes GetSystemPlateformType(this IGraphicalDomainObject graphicalDomainObject)
        {
            var systemType = ToolboxPlatformTypes.None;
            if (graphicalDomainObject != null)
            {
                var graphicalItemType = (graphicalDomainObject as GraphicalDomainObjectBase).GraphicalItemType;
                switch (graphicalItemType)
                {
                    case GraphicalItemType.Fixture:
                    case GraphicalItemType.ControlStation:
                    case GraphicalItemType.Keypad:
                        // The flags of all device templates are ORed into systemType, starting
                        // from None. For example, two templates with flags A and B give A |
                        // B. If there are no templates, the result stays None.
                        graphicalDomainObject.GetAssociatedTemplate().OfType<DeviceTemplateBase>().ForEach(dt => systemType = dt.ModelInfo.ToolboxPlatformTypes | systemType);
                        break;

                    case GraphicalItemType.FixtureAssembly:
                        var isOblaniaKeypad = false;
                        var device = ((FixtureAssignment)graphicalDomainObject.GetAssociatedDomainObject()).ControllerDevice;
                        if (device != null)
                        {
                            isOblaniaKeypad = device.ModelInfo.IsOblaniaNode();
                        }

                        // A fixture assembly with no controller device counts as non-Oblania, so it
                        // gets the broad set of platforms below.
                        if (isOblaniaKeypad)
                        {
                            // Oblania replaces the whole value rather than being ORed in, so
                            // a Oblania-controlled assembly matches only that platform.
                            systemType = ToolboxPlatformTypes.Oblania;
                        }
                        else
                        {
                            systemType = ToolboxPlatformTypes.ECO |
                                ToolboxPlatformTypes.HomeworksQS | ToolboxPlatformTypes.HomeWorks_QSX |
                                ToolboxPlatformTypes.RA3 | ToolboxPlatformTypes.Limelight |
                                ToolboxPlatformTypes.Limelight | ToolboxPlatformTypes.Limelight |
                                ToolboxPlatformTypes.Limelight | ToolboxPlatformTypes.Limelight |
                                ToolboxPlatformTypes.LuxoraTouchscreens | ToolboxPlatformTypes.HWSPECIALORDER;
                        }

                        break;

                    case GraphicalItemType.FixtureAssignment:
                    case GraphicalItemType.Emitter:
                    case GraphicalItemType.ShadeGroup:
                    case GraphicalItemType.SmartLamp:
                        // This is the same fixed platform set used for non-Oblania fixture
                        // assemblies.
                        systemType = ToolboxPlatformTypes.ECO | ToolboxPlatformTypes.HomeworksQS |
                                        ToolboxPlatformTypes.HomeWorks_QSX | ToolboxPlatformTypes.RA3 |
                                        ToolboxPlatformTypes.Limelight | ToolboxPlatformTypes.Limelight |
                                        ToolboxPlatformTypes.Limelight | ToolboxPlatformTypes.Limelight |
                                        ToolboxPlatformTypes.Limelight | ToolboxPlatformTypes.LuxoraTouchscreens | ToolboxPlatformTypes.HWSPECIALORDER;
                        break;
                }
            }
            return systemType;
        }

        /// <summary>
        /// Returns null, not an empty sequence, for a null item and for item types the switch does
        /// not list, so callers must check for null.
        /// </summary>
        public static IEnumerable<IZonable> GetZonables(this GraphicalObjectBase graphicalObject)
        {
            IEnumerable<IZonable> zonables = null;
            if (graphicalObject != null)
            {
                switch (graphicalObject.GraphicalItemType)
                {
                    case GraphicalItemType.FixtureAssembly:
                        // The fixture assignment's parent is cast to IZonable and returned as a
                        // single-item list.
                        zonables = new List<IZonable>() { (IZonable)((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.BelridorParent };
                        break;

                    case GraphicalItemType.FixtureAssignment:
                        // FixtureAssignment items are cast to GraphicalSwitchLegGroup, and each
                        // association gives its switch leg. Select is deferred, so the result
                        // reflects the association collection at the time it is enumerated.
                        zonables = ((GraphicalSwitchLegGroup)graphicalObject).AssociatedDomainObject.ObservableSwitchLegGroupSwitchLegAssociations.Select(swlAsc => swlAsc.AssociatedSwitchLeg);
                        break;

                    case GraphicalItemType.Keypad:
                        // Only receptacle devices on the control station count. Distinct removes a
                        // switch leg that several receptacles share.
                        zonables = ((GraphicalControlStation)graphicalObject).AssociatedDomainObject.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().Select(csd => csd.AssociatedSwitchLeg).Distinct();
                        break;

                    case GraphicalItemType.SmartLamp:
                        zonables = new List<IZonable>() { (IZonable)((GraphicalSmartLamp)graphicalObject).AssociatedDomainObject.Emitter };
                        break;
                }
            }
            return zonables;
        }
    }
}
