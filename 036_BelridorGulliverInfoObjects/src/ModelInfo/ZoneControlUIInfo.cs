/*
 * Represents the settings for one zone control button or keypad input on a model: local button
 * preset levels, fade types and times for press, double tap and long fade to off, raise and lower
 * rate, thermostat display options and the switch leg controller association. CreateNew returns
 * the cached object for the row's ZoneControlUIInfoID, or builds one from the row and adds it to
 * the shared model info cache. All values are read once in InitializeFromDatabase and then exposed
 * read-only. IsOptional is computed on each read from the linked model info and the component
 * number.
 */
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Represents a ZoneControlUI
	/// </summary>
	public class ZoneControlUIInfo : ModelInfoComponentObjectBase
	{
        #region Private Members
        /// <summary>
        /// IsOptional compares ComponentNumber with the literal 41, the same value as this
        /// constant.
        /// </summary>
        public const int CoolOnlyZoneControlUIComponentNumber = 41;

        /// <summary>
        /// Nullable because the AssociatedSlcNumber column may hold no value.
        /// </summary>
        private uint? associatedSwitchLegControllerNumber;
	    private uint componentNumber;
	    private uint controlNumber;
	    /// <summary>
	    /// Set to None when the association column is null.
	    /// </summary>
	    private ZoneControlUISwitchLegControllerAssociationTypes zoneControlUISwitchLegControllerAssociationType;
	    private FadeType doubleTapFadeType;
	    private FadeType longFadeToOffType;
	    private FadeType pressFadeOffType;
	    private FadeType pressFadeOnType;
	    private byte localButtonDoubleTapPresetLevel;
	    private byte localButtonPresetLevel;
	    private byte longFadeToOffPrefadeTime;
	    private ushort doubleTapFadeTimeOrRateValue;
	    private ushort longFadeToOffTimeOrRateValue;
	    private ushort pressFadeOffTimeOrRateValue;
	    private ushort pressFadeOnTimeOrRateValue;
	    private ushort raiseLowerRate;
	    private bool saveAlways;
        #endregion //Private Members

        #region Properties

        /// <summary>
        /// The auto properties below have private setters and are assigned only in
        /// InitializeFromDatabase.
        /// </summary>
        public ZoneControlUIType ZoneControlUIType { get; private set; }

        public TemperatureUnitType TemperatureUnits { get; private set; }

        public SeeTempModeLedIntensityType SeeTempModeLedIntensity { get; private set; }

        public TemperatureLedIntensityType TemperatureLedIntensity { get; private set; }

        /// <summary>
        /// Null when the row has no associated switch leg controller number.
        /// </summary>
        public uint? AssociatedSwitchLegControllerNumber
		{
            get {return this.associatedSwitchLegControllerNumber;}
		}
 
        public uint ComponentNumber
		{
            get {return this.componentNumber;}
		}
 
        public uint ControlNumber
		{
            get {return this.controlNumber;}
		}
 
        public ZoneControlUISwitchLegControllerAssociationTypes ZoneControlUISwitchLegControllerAssociationType
		{
            get {return this.zoneControlUISwitchLegControllerAssociationType;}
		}
 
        public ushort DoubleTapFadeTimeOrRateValue
		{
            get {return this.doubleTapFadeTimeOrRateValue;}
		}
 
        public FadeType DoubleTapFadeType
		{
            get {return this.doubleTapFadeType;}
		}
 
        public byte LocalButtonDoubleTapPresetLevel
		{
            get {return this.localButtonDoubleTapPresetLevel;}
		}
 
        public byte LocalButtonPresetLevel
		{
            get {return this.localButtonPresetLevel;}
		}
 
        public byte LongFadeToOffPrefadeTime
		{
            get {return this.longFadeToOffPrefadeTime;}
		}
 
        public ushort LongFadeToOffTimeOrRateValue
		{
            get {return this.longFadeToOffTimeOrRateValue;}
		}
 
        public FadeType LongFadeToOffType
		{
            get {return this.longFadeToOffType;}
		}
 
        public ushort PressFadeOffTimeOrRateValue
		{
            get {return this.pressFadeOffTimeOrRateValue;}
		}
 
        public FadeType PressFadeOffType
		{
            get {return this.pressFadeOffType;}
		}
 
        public ushort PressFadeOnTimeOrRateValue
		{
            get {return this.pressFadeOnTimeOrRateValue;}
		}
 
        public FadeType PressFadeOnType
		{
            get {return this.pressFadeOnType;}
		}
 
        public ushort RaiseLowerRate
		{
            get {return this.raiseLowerRate;}
		}
 
        public bool SaveAlways
		{
            get {return this.saveAlways;}
		}
        #region Custom Properties

        /// <summary>
        /// Copied straight from the CanZoneBeMultiAssigned column.
        /// </summary>
        public bool CanZoneBeMultiAssigned { get; private set; }

        /// <summary>
        /// True only when the linked model info reports IsHWQSPalladiomThermostat and
        /// ComponentNumber is 41. For example, component 41 on any other model gives false.
        /// </summary>
        public bool IsOptional
        {
            get
            {
                var isOptional = false;
                // ModelInfo must already be set by SetModelInfo, which happens during
                // initialization.
                if(ModelInfo.IsHWQSPalladiomThermostat() && ComponentNumber == 41)
                {
                    isOptional = true;
                }

                return isOptional;
            }
        }

        #endregion //Custom Properties
        #endregion  // Properties

        #region Factory Methods
        /// <summary>
        /// Private, so CreateNew is the only way to build an instance.
        /// </summary>
        private ZoneControlUIInfo()
            : base(ModelInfoObjectType.ZoneControlUIInfo)
        {
        }

        /// <summary>
        /// Reports ZoneControlUI for every instance, whatever its ZoneControlUIType is.
        /// </summary>
        public override ComponentType ComponentType => ComponentType.ZoneControlUI;

        /// <summary>
        /// Creates a new instance of ZoneControlUIInfo, loads the data from
        /// disk and adds it to the in-memory cache.
        /// </summary>
        /// <param name="reader">A data reader positioned on the current row</param>
        /// <returns>A new ZoneControlUIInfo</returns>
        internal static ZoneControlUIInfo CreateNew(IBelridorDataReader reader)
        {
            //	 First check to see if the object is already in the cache
            ZoneControlUIInfo newObject = (ZoneControlUIInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ZoneControlUIInfo, reader.GetNotNullUInt32("ZoneControlUIInfoID"));

            
            // if not in the cache
            if(newObject == null)
            {
             // Built only when the cache has no entry for this id. A cached hit returns the
             // earlier object unchanged, even if this row holds different values.
             newObject = new ZoneControlUIInfo();
             newObject.InitializeFromDatabase(reader);

             // Add the in-memory object to the App-Level Cache
             ModelInfoController.GetController().ModelInfoObjectCache.Add(newObject);
            }

            // return the reference.
            return newObject;
        }
        
		/// <summary>
		/// Initializes the object from the database
		/// </summary>
		/// <param name="reader">A data reader positioned on the current row</param>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
            // The Id and model info are set first. The remaining fields depend only on the row,
            // but IsOptional later reads ModelInfo.
            this.Id = reader.GetNotNullUInt32("ZoneControlUIInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));

            this.controlNumber = reader.GetNotNullUInt32("ControlNumber");
            this.associatedSwitchLegControllerNumber = reader.GetUInt32("AssociatedSlcNumber");
            // A null association column falls back to None. Otherwise the value is read again as a
            // non-null uint and cast.
            if (reader.GetInt32("ZoneControlUiSlcAssnTypes") != null)
            {
                this.zoneControlUISwitchLegControllerAssociationType =
                    (ZoneControlUISwitchLegControllerAssociationTypes)reader.GetNotNullUInt32("ZoneControlUiSlcAssnTypes");
            }
            else
            {
                this.zoneControlUISwitchLegControllerAssociationType = ZoneControlUISwitchLegControllerAssociationTypes.None;
            }
            this.componentNumber = reader.GetNotNullUInt32("ComponentNumber");
            // The enum casts are not range checked, so a number with no matching FadeType member
            // is stored as is.
            this.doubleTapFadeType = (FadeType)reader.GetNotNullUInt32("DoubleTapFadeType");
            this.longFadeToOffType = (FadeType)reader.GetNotNullUInt32("LongFadeToOffType");
            this.pressFadeOffType = (FadeType)reader.GetNotNullUInt32("PressFadeOffType");
            this.pressFadeOnType = (FadeType)reader.GetNotNullUInt32("PressFadeOnType");
            // Preset levels and prefade time are read as single bytes, while fade times and rates
            // are 16-bit values.
            this.localButtonDoubleTapPresetLevel = reader.GetByte("LocalButtonDoubleTapPresetLevel");
            this.localButtonPresetLevel = reader.GetByte("LocalButtonPresetLevel");
            this.longFadeToOffPrefadeTime = reader.GetByte("LongFadeToOffPrefadeTime");
            this.doubleTapFadeTimeOrRateValue = reader.GetNotNullUInt16("DoubleTapFadeTimeOrRateValue");
            this.longFadeToOffTimeOrRateValue = reader.GetNotNullUInt16("LongFadeToOffTimeOrRateValue");
            this.pressFadeOffTimeOrRateValue = reader.GetNotNullUInt16("PressFadeOffTimeOrRateValue");
            this.pressFadeOnTimeOrRateValue = reader.GetNotNullUInt16("PressFadeOnTimeOrRateValue");
            this.raiseLowerRate = reader.GetNotNullUInt16("RaiseLowerRate");
            this.saveAlways = reader.GetBool("SaveAlways");
            // Like the other enum fields, a value outside ZoneControlUIType passes through the
            // cast unchanged.
            this.ZoneControlUIType = (ZoneControlUIType)reader.GetNotNullUInt32("ZoneControlUIType");

            // The three thermostat display settings are read on every row, whatever the
            // ZoneControlUIType is.
            this.TemperatureUnits = (TemperatureUnitType)reader.GetNotNullUInt32("TemperatureUnitType");
            this.SeeTempModeLedIntensity = (SeeTempModeLedIntensityType)reader.GetNotNullUInt32("SeeTempModeLedIntensityType");
            this.TemperatureLedIntensity = (TemperatureLedIntensityType)reader.GetNotNullUInt32("TemperatureLedIntensityType");

            // Special properties
            CanZoneBeMultiAssigned = reader.GetBool("CanZoneBeMultiAssigned");
        }
		#endregion  // Factory Methods
	}
}
