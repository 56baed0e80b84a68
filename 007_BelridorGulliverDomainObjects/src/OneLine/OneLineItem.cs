/*
 * Base class shared by all one-line diagram items. It stores the item type, power supply flags and
 * optional parent through a chain of constructors that all end in the four-argument one. It also
 * holds the display fields, such as model number, voltage, device number and name, which derived
 * items set in their constructors. The device number setter checks the application preference each
 * time it runs. A static helper builds the area path text for a device, and
 * OneLineItemContainerData carries an item's container membership and label.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Encapsulation class for common attributes among all One Line items.
    /// </summary>
    public abstract class OneLineItem : IOneLineItem
    {
        #region Constructor
        /// <summary>
        /// Every other constructor ends here; hidden RF sensor and ballast load counts always start
        /// at zero, and parent is null for items not attached to another item.
        /// </summary>
        public OneLineItem(OneLineItemType oneLineItemType, bool isPowerSupplyDevice, bool isAssignedToPowerSupply, IOneLineItem parent)
        {
            this.OneLineItemType = oneLineItemType;
            this.IsAssignedToPowerSupply = isAssignedToPowerSupply;
            this.IsPowerSupplyDevice = isPowerSupplyDevice;
            this.HiddenRFSensorCount = 0;
            this.HiddenBallastLoadsCount = 0;
            this.Parent = parent;
        }

        /// <summary>
        /// Defaults both power supply flags to false.
        /// </summary>
        public OneLineItem(OneLineItemType oneLineItemType, IOneLineItem parent)
            : this(oneLineItemType, false, false, parent)
        {
        }

        /// <summary>
        /// Gets or sets Connected Wire
        /// </summary>
        public int ConnectedToLoadWire {get; set;}

        /// <summary>
        /// Constructor
        /// </summary>
        public OneLineItem(OneLineItemType oneLineItemType, bool isPowerSupplyDevice, bool isAssignedToPowerSupply)
            : this(oneLineItemType, isPowerSupplyDevice, isAssignedToPowerSupply, null)
        {
        }


        /// <summary>
        /// Used for top-level items: no parent and neither power supply flag set.
        /// </summary>
        public OneLineItem(OneLineItemType oneLineItemType)
            : this(oneLineItemType, null)
        {
        }

        #endregion

        #region IOneLineItem Members
        /// <summary>
        /// Get the Area name field to display on OneLines
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static string AreaNameField(ProjectDomainObjectBase device)
        {
            // Walks up from the device's nearest Area, prepending the separator string and each
            // area name, and stops at the area whose parent is the root; that top area's name is
            // then prepended without a separator. Example with S for the separator: for Root >
            // Building > Floor 2 > Room A, the loop yields S Floor 2 S Room A, and the final step
            // gives Building S Floor 2 S Room A.
            string areaNameField = string.Empty;
            Area area = device.GetAncestorObject(ObjectType.Area) as Area;

            // Each area's parent is cast straight to Area, so every ancestor up to the root must
            // be an Area.
            while (area != null && (!((Area)area.BelridorParent).IsRoot))
            {
                // The separator is looked up in the report culture on every pass.
                areaNameField = VisualIdManager.GetManager().GetString(I18NStringKey.AreaNamePath, ReportUtilities.ReportCultureInfo) + area.Name + areaNameField;
                area = area.BelridorParent as Area;
            }
            areaNameField = area.Name + areaNameField;
            return areaNameField;
        }

        /// <summary>
        /// Determines if the item should be added to each Device or to the entire lineset. If it should be added to the lineset, 
        /// set the ordinal to -1; If it should be processed by each device, set it to a value of 0 or greater.
        /// </summary>
        public virtual bool IsNeedToCompose
        {
            // The base always returns true; derived items override it to opt out.
            get { return true; }
        }

        /// <summary>
        /// Determines if the item is a single column item
        /// </summary>
        public virtual bool IsNeedSingleColumn
        {
            // The base returns false; the network item and parentless information items override
            // it to return true.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the one line item attribute value
        /// </summary>
        public IDictionary<string, Point> AttributeData { get; set; }
        #endregion

        #region IPowerSupply Members
        /// <summary>
        /// Gets or sets the number of hidden RF sensors
        /// </summary>
        public int HiddenRFSensorCount { get; set; }

        // PCDC4-12365 - Rendering number of Invisible Ballasts on oneline 
        public int HiddenBallastLoadsCount { get; set; }

        /// <summary>
        /// Determines if the device is a power supply device.
        /// </summary>
        public bool IsPowerSupplyDevice {get; private set;}

        /// <summary>
        /// Set by derived items, or through the constructor chain.
        /// </summary>
        public bool IsAssignedToPowerSupply { get; protected set; }
        public bool IsTakingpowerFromProcessor { get; set; }
        /// <summary>
        /// Gets or sets the IsItemHasReference field
        /// </summary>
        public bool IsItemHasReference { get; set; }

        /// <summary>
        /// Determines if the item be rendered before Power Supply in the symbol. Currently, only Lighting Interface Power Supplies are rendered 
        /// before Power Supplies in the symbol.
        /// </summary>       
        public bool DoesComeBeforePowerSupply
        {
            get;
            protected set;
        }

        /// <summary>
        /// If the Device is an intimate, it will have a parent. Null for everything else.
        /// </summary>
        public virtual IOneLineItem Parent { get; private set; }

        public IOneLineItem PowerSupplyAssignedTo { get; set; }
        /// <summary>
        /// Gets or sets the power supply output the item is assigned to
        /// </summary>
         public IOneLinePowerSupplyOutput PowerSupplyOutputAssignedTo { get; set; }
        #endregion

        #region IOneLineItem Members
        /// <summary>
        /// get or sets the device name.
        /// </summary>
        public string DisplayName { get; protected set;}

        /// <summary>
        /// Gets or sets the DeviceNumber field
        /// </summary>

        private string deviceNumber = string.Empty;

        /// <summary>
        /// The preference is read when the value is set, not when it is read. When the preference
        /// is off, the given value is discarded and the empty string is stored, so turning the
        /// preference on later does not bring back a number set earlier.
        /// </summary>
        public string DeviceNumber
        {
            get
            {
                return deviceNumber;
            }
            set
            {
                // The direct cast requires the stored preference value to be a boolean.
                bool showDeviceNumberOnOneLines = (bool)Singleton<PreferenceManager>.Instance.
                                                                                       GetPreferenceValue(PreferenceInfoType.SHOW_DEVICE_NUMBER_ON_ONE_LINE, PreferenceTypes.Application);
                if (showDeviceNumberOnOneLines == false)
                {
                    deviceNumber = string.Empty;
                }
                else
                {
                    deviceNumber = value;
                }
            }
        }

        public virtual uint ID { get; protected set;}

        /// <summary>
        /// Gets or sets the OneLineItemType type
        /// </summary>
        public virtual OneLineItemType OneLineItemType { get; protected set; }

        /// <summary>
        /// Gets or sets the ModelNumber field
        /// </summary>
        public virtual string ModelNumber { get; protected set; }

        /// <summary>
        /// Gets or sets the ModelAppearanceValue field
        /// Gets the Faceplate model number field.
        /// </summary>
        public string ModelAppearanceValue { get; protected set; }    

        /// <summary>
        /// Gets or sets the CustomButtonKitModelNumber
        /// Gets the Faceplate model number field
        /// </summary>
        public virtual string CustomButtonKitModelNumber { get; protected set; }

        /// <summary>
        /// Gets or sets Available options
        /// </summary>
        public ReadOnlyCollection<IOneLineAvailableOptions>? AvailableOptions { get; set; }
        /// <summary>
        /// Gets or sets the Voltage field
        /// </summary>
        private string voltage = string.Empty;
        /// <summary>
        /// Starts as the empty string until a derived item sets or overrides it.
        /// </summary>
        public virtual string Voltage
        {
            get
            {
                return voltage;
            }
            protected set
            {
                voltage = value;
            }
        }

        #endregion

        #region IOneLineDevice Members

        /// <summary>
        /// Gets or sets an indicator, if this device is a secondary device on shade power link
        /// </summary>
        public bool IsSecondDeviceOnShadePowerLink { get; set; }

        /// <summary>
        /// Gets or sets an indicator, if this device first device on shade power link connected to enclosure
        /// </summary>
        public bool IsFirstNonDefaultDeviceOnShadePowerLink { get; set; }

        public static IOneLineItem CreateOneLine()
        {
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Records whether an item belongs to a container, along with the container's id and label; all
    /// three are fixed at construction, and only the height offset can change afterwards.
    /// </summary>
    public class OneLineItemContainerData
    {
        /// <summary>
        /// Gets to field
        /// </summary>
        public bool IsPartOfContainer { get; private set; }

        public uint ContainerId { get; private set; }

        public string Label { get; private set; }

        public double HeightOffsetForContainer { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public OneLineItemContainerData(bool isPartOfContainer, uint containerId, string label)
        {
            this.IsPartOfContainer = isPartOfContainer;
            this.ContainerId = containerId;
            this.Label = label;
        }
    }
}
