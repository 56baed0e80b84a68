/*
 * Models a DMX channel control on a control-station device, a zone control UI whose zone
 * assignment keeps its area's DMX scene in step. Assigning a zone adds a DMX scene to that zone's
 * area, and deleting the control removes the area's scene. Unassigning removes the scene unless
 * another zone of the area still has a DMX channel control assigned. Objects are built either by
 * Create for a given control UI info or by the parameterless constructor followed by
 * InitializeFromDatabase. WriteZoneControlUISpecificProperties persists the slider low-end type
 * and the channel number.
 */
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.BusinessRuleFramework;
    using BusinessRules;
    using Infrastructure;
    using Infrastructure.Configuration;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.DomainObjectFramework.Compiler;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.I18N;
    using InfoObjects;
    using InfoObjects.ModelInfo;
    using PCDesigner.DatabaseAccessServices;

    public class DMXChannelZoneControlUI : ZoneControlUI, IAnalogDeviceZoneControlUI
    {
        #region Private Data

        /// <summary>
        /// Defines the low-end response of the slider.
        /// </summary>
        private LowEndType sliderLowEndType;

        #endregion Private Data

        /// <summary>
        /// Gets or sets the slider low end behavior type.
        /// </summary>
        public LowEndType SliderLowEndType
        {
            get
            {
                return sliderLowEndType;
            }
            set
            {
                sliderLowEndType = value;
            }
        }

        #region Static Constructors

        static DMXChannelZoneControlUI()
        {
            // Registers the RemoteOnlyAssignedZones rule for this type together with its error
            // message key.
            RemoteOnlyAssignedZones.Create(typeof(DMXChannelZoneControlUI), I18NStringKey.DomainObject_Invalid_AssignedZone_For_Remote_Only_ControlStations);
        }

        #endregion Static Constructors

        #region Constructors

        private DMXChannelZoneControlUI(string name, ZoneControlUIInfo zoneControlUIInfo, DomainDeviceBase belridorParent) : base(name, zoneControlUIInfo, belridorParent, ObjectType.DMXChannelZoneControlUI)
        {
            // Only control UI info of type DMXChannel is accepted; any other type throws after the
            // base constructor has run.
            if(zoneControlUIInfo.ZoneControlUIType != ZoneControlUIType.DMXChannel)
                throw new BelridorInvalidArgumentException(I18NStringKey.Integration_Invalid_Analog_ZoneControlUIType);
            SliderLowEndType = LowEndType.SlideToOff;
        }

        /// <summary>
        /// This constructor is required for creating instances of this class from the database.
        /// </summary>
        internal DMXChannelZoneControlUI()
        {
            this.ObjectType = ObjectType.DMXChannelZoneControlUI;
        }

        #endregion Constructors

        #region Internal Methods and Operators

        /// <summary>
        /// Creates a new instance of the DMX channel zone control UI
        /// </summary>
        internal static DMXChannelZoneControlUI Create(string name, ZoneControlUIInfo zoneControlUIInfo, DomainDeviceBase belridorParent)
        {           
            return new DMXChannelZoneControlUI(name, zoneControlUIInfo, belridorParent);
        }

        #endregion Internal Methods and Operators

        #region Protected Internal Methods and Operators

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Base fields load first. This type's own column is then read with events suppressed,
            // and the object is marked old again afterwards.
            base.InitializeFromDatabase(reader);
            this.SuppressEvent = true;
            this.sliderLowEndType = (LowEndType)reader.GetByte("SliderLowEndType");
            this.MarkOld();
            this.SuppressEvent = false;
        }

        #endregion Protected Internal Methods and Operators

        #region Public Methods and Operators

        /// <summary>
        /// Sets the values for the various properties of this object.
        /// </summary>
        /// <param name="propertyName">Name of the Property.</param>
        /// <param name="propertyValue">Value for the Property.</param>
        /// <returns>Value of the Property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property name before dispatch.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object previousPropertyValue = null;

            switch (propertyName)
            {
                case "SliderLowEndType":
                    {
                        previousPropertyValue = this.SliderLowEndType;
                        if (sliderLowEndType != (LowEndType)propertyValue)
                        {
                            sliderLowEndType = (LowEndType)propertyValue;
                            RaisePropertyChangeAndMarkDirty("SliderLowEndType");
                        }
                        break;
                    }

                default:
                    {
                        previousPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            return previousPropertyValue;
        }

        #endregion Public Methods and Operators

        protected override void WriteZoneControlUISpecificProperties(IWriter writer)
        {
            // HVAC-specific columns are written as nulls before the DMX columns. The channel
            // number written is this control's ControlNumber.
            HeatingVentilationAirConditioningZoneControlUI.WriteNullProperties(writer);
            writer.Write("SliderLowEndType", (byte)SliderLowEndType);
            writer.Write("DMXChannelNumber", this.ControlNumber);
        }

        /// <summary>
        /// To set the DMX channel fields in the query to null
        /// </summary>
        /// <param name="writer"></param>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes a null DMXChannelNumber column.
            writer.Write("DMXChannelNumber", (ushort?)null);
        }

        protected override void DeleteInternal()
        {
            // The area's DMX scene is removed before the base delete runs. This relies on the
            // zone's parent being an Area.
            if (this.AssignedZone != null)
            {
                Area area = this.AssignedZone.BelridorParent as Area;
                area.SceneController.RemoveDMXScene();
            }
            base.DeleteInternal();
        }

        protected override void SetAssignedZone(Zone newZone)
        {
            // Captured before the base call replaces AssignedZone, so an unassignment can still
            // reach the old area.
            var previousAssignedZone = AssignedZone;
            base.SetAssignedZone(newZone);

            if (newZone != null)
            {
                var area = newZone.BelridorParent as Area;
                // The parent is passed as a DMXControlStationDevice, which is null for any other
                // parent type.
                area.SceneController.AddDMXScene(this.BelridorParent as DMXControlStationDevice);
            }
            else
            {
                if (previousAssignedZone != null)
                {
                    var area = previousAssignedZone.BelridorParent as Area;
                    var allZonesInArea = area.GetZones().Where(z => z != previousAssignedZone);
                    // Example: an area with zones A and B, and this control is unassigned from A.
                    // If B has a DMX channel control assigned, the scene stays; otherwise it is
                    // removed. The scene is also removed when A was the area's only zone.
                    if (allZonesInArea.Count() == 0 || !allZonesInArea.Any(x => x.GetAssignedDMXChannelZoneControlUI() != null))
                    {
                        area.SceneController.RemoveDMXScene();
                    }
                }
            }
        }
        
        public override void CompileProcessorsToTransferTo()
        {
            var assemblyType = GulliverConfiguration.Instance.ProductType;
            // When the configured product type passes IsRadioRaProduct, only this object's Id is
            // added to ObjectToProcessorMap in place of the base compilation.
            if (assemblyType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }
    }
}
