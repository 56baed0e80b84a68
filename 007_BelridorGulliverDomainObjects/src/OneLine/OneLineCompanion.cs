/*
 * Builds a one-line entry for a companion device from the device, its assigned zone and its
 * parent. The constructor copies the model number, area name, display name and voltage from the
 * device, and adds area data only when the device sits under an Area. Dart accessory item types
 * also get connection wire index 1.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// OneLine that represents a companion (Companions would extend this class)
    /// </summary>
    internal class OneLineCompanion : OneLineItem, IOneLineCompanion
    {
        #region Properties
        /// <summary>
        /// Get the area Name
        /// </summary>
        public string AreaName { get; protected set; }

        /// <summary>
        /// Zone that this is assigned to (non-null if this is a SCC)
        /// </summary>
        public IOneLineZone AssignedZone { get; private set; }

        /// <summary>
        /// Gets the area multiplier for this Occupancy sensor.
        /// </summary>
        public int AreaMultiplier { get; protected set; }

        /// <summary>
        /// Gets the area ID for this Occupancy sensor.
        /// </summary>
        public uint AreaId { get; protected set; }

        /// <summary>
        /// Gets the area label (or path) for this Occupancy sensor.
        /// </summary>
        public string AreaLabel { get; protected set; }

        #endregion
        /// <summary>
        /// OneLine device companion, this class will store all the companion data in the area
        /// </summary>
        /// <param name="device">area page to be represented</param>
        /// <param name="itemType">Component enum which maps to area page</param>
        /// <param name="parent">Parent of this item</param>
        public OneLineCompanion(DomainDeviceBase device, OneLineItemType itemType, IOneLineLink link, IOneLineZone assignedZone, IOneLineItem parent)
          : base (itemType, parent)
        {
            // Set for an SCC according to the property's own note.
            this.AssignedZone = assignedZone;
            this.ModelNumber = device.BelridorModelNumber;
            this.AreaName = OneLineItem.AreaNameField(device);
            this.DisplayName = device.DisplayName;
            // The voltage string is built by OneLineUtils from the device.
            this.Voltage = OneLineUtils.GetDeviceVoltageString(device);
            
            // There are FFWs and FloratesConstructionService that do not descend from an Area.  These FFWs should not
            // draw any occupancy sensor on the one line report but they will show up because FFWCallback will 
            // generate an OccupancySensor record at some point. This logic will allow that one-line item to continue to come 
            // across as the FFW is not being exluded
            Area parentArea = device.GetAncestorObject(ObjectType.Area) as Area;
            // Devices without an Area ancestor keep AreaId 0, multiplier 0 and a null label.
            if (parentArea != null)
            {
                this.AreaId = parentArea.Id;
                // The area's multiplier is copied as given.
                this.AreaMultiplier = parentArea.MultiplierCount;
                // The label is the area path without the root area.
                this.AreaLabel = parentArea.Path.FullPathWithoutRootArea.ToString();
            }
            // All other item types keep wire index 0.
            if (itemType.IsDartAccessoryDevice())
            {
                ConnectionOwnerWireIndex = 1;
            }
        }

        /// <summary>
        /// Gets the link types supported by the device controller.
        /// </summary>
        public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

        /// <summary>
        /// Gets or sets the index for the wire to which this item is connected.
        /// </summary>
        public int ConnectionOwnerWireIndex { get; set; }

        /// <summary>
        /// Voltage add-on sub-component will be added based on this flag
        /// </summary>
        public bool ShouldAddVoltageSubComponent { get; set; }
    }
}
