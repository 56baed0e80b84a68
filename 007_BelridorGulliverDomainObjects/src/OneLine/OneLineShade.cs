/*
 * Describes one shade device as a row of the one-line report. The data is read from the device's
 * shade zone and group, its TLink node and its ancestor area. Everything is captured once in the
 * constructor, and the setters are not public, so the values are fixed after construction.
 * Properties whose source is missing keep their default values.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineShade : OneLineItem, IOneLineShade
    {
        public OneLineShade(EnclosureDevice enclosureDevice, int sequenceNumber, IOneLineItem parent) : base(OneLineItemType.Shade, false, false, parent)
        {
            this.SequenceNumber = sequenceNumber;

            this.AreaName = AreaNameField(enclosureDevice);
            this.ModelNumber = enclosureDevice.BelridorModelNumber;

            // Only shade switch leg controllers whose assigned leg belongs to a ShadeZone are
            // used. Each one that passes overwrites DisplayName, so a zone without a group lets a
            // later zone's name replace it. The loop stops at the first zone that has a group.
            foreach (SwitchLegController switchLegController in enclosureDevice.ChildSwitchLegControllers)
            {
                if (switchLegController is ShadeSwitchLegController && switchLegController.AssignedSwitchLeg != null && switchLegController.AssignedSwitchLeg.AssociatedZone is ShadeZone)
                {
                    var shadeZone = switchLegController.AssignedSwitchLeg.AssociatedZone as ShadeZone;
                    this.DisplayName = shadeZone.Name;

                    var shadegroup = shadeZone.ShadeGroupAssignedTo;

                    if (shadegroup != null)
                    {
                        this.ShadeType = shadegroup.ShadeType;
                        this.Fabric = shadegroup.Fabric;
                        this.ShadeGroupName = shadegroup.Name;
                        this.ShadeGroupNumber = shadegroup.ShadeGroupNumber;
                        var tlinkNode = TLinkNode.GetTLinkNodeOfDevice(enclosureDevice, null);
                        if (tlinkNode == null)
                        {
                            // Without a TLink node, the group data is still kept but DeviceNumber
                            // stays unset.
                            break;
                        }
                        // Formatted with a leading hash, so device number 7 becomes "#7".
                        this.DeviceNumber = $"#{tlinkNode.DeviceNumber.ToString()}";
                        break;
                    }
                }
            }

            //Read area information from ancestor.
            var parentArea = enclosureDevice.GetAncestorObject(ObjectType.Area) as Area;
            // With no area ancestor, AreaId stays 0, AreaMultiplier stays 0 and AreaLabel stays
            // null.
            if (parentArea != null)
            {
                this.AreaId = parentArea.Id;
                this.AreaMultiplier = parentArea.MultiplierCount;
                // The path leaves out the root area.
                this.AreaLabel = parentArea.Path.FullPathWithoutRootArea.ToString();
            }
        }

        public ShadeType ShadeType
        {
            get;
            private set;
        }

        public FabricType Fabric
        {
            get;
            private set;
        }

        public string AreaName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the area multiplier value.
        /// </summary>
        public int AreaMultiplier
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the area database id.
        /// </summary>
        public uint AreaId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the path string.
        /// </summary>
        public string AreaLabel
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets Unique link types list.
        /// </summary>
        public IReadOnlyCollection<LinkType> LinkTypes
        {
            get;
            protected set;
        }

        public int SequenceNumber
        {
            get;
            private set;
        }

        public uint ShadeGroupNumber
        {
            get;
            private set;
        }

        public string ShadeGroupName
        {
            get;
            private set;
        }
    }
}
