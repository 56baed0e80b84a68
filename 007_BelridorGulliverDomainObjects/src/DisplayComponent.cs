/*
 * Models the display element of a control-station device: which value it shows and how long the
 * set point stays visible, plus the identifiers needed to persist it. New instances take their
 * defaults from the field initializers and, for thermostat-class devices, from project
 * preferences. Loaded instances are built by FetchDisplayComponent and InitializeFromDatabase,
 * which caches them. Changes to the two settings go through SetProperty into SetPropertyInternal,
 * which pre-validates, stores only real changes and marks the object dirty. The parent must be a
 * ControlStationDevice: Device, DisplayComponentInfo, DisplayLed and WriteProperties all read from
 * it, and SetParent rejects any other parent type on load.
 */
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.BusinessRuleFramework;
    using BusinessRules;
    using Infrastructure.CachingFramework;
    using Infrastructure.DatabaseFramework;
    using Infrastructure;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.I18N;
    using Infrastructure.ReferenceLazyLoad;
    using Infrastructure.Utilities;
    using InfoObjects.ModelInfo;
    using InfoObjects.ReferenceInfo.Enums;
    using PCDesigner.DatabaseAccessServices;
    using Preferences;

    public class DisplayComponent : ProjectDomainObjectBase
    {
        #region Protected/Private Data Members
        /// <summary>
        /// The display component info.
        /// </summary>
        private DisplayComponentInfo displayComponentInfo = null;
        #endregion

        #region Constructors
        static DisplayComponent()
        {
            // Registers a range rule that limits SetPointDisplayTimeout to 2 through 30. The
            // default of 10 below lies inside this range.
            RangeValidationRules<byte>.Create(typeof(DisplayComponent), nameof(SetPointDisplayTimeout), 2, 30);
        }

        /// <summary>
        /// Defaults for an instance built in code. Loaded instances overwrite both fields from the
        /// row.
        /// </summary>
        private DisplayComponentDisplayType displayInfo = DisplayComponentDisplayType.TemperatureAmbient;
        private byte setPointDisplayTimeout = 10;

        protected DisplayComponent(string name, ProjectDomainObjectBase belridorParent) : base(ObjectType.DisplayComponent, name, belridorParent)
        {
            // Only this constructor applies project preferences. The other two constructors keep
            // the field defaults or take the row values.
            InitializeDefaultValuesFromPreference();
        }

        /// <summary>
        /// Used when the object is loaded from the database; only the object type is set here.
        /// </summary>
        protected DisplayComponent()
        {
            this.ObjectType = ObjectType.DisplayComponent;
        }

        /// <summary>
        /// Inherited constructor
        /// </summary>
        /// <param name="objectType">Against which the constructor is being called, this should be a child of display component</param>
        protected DisplayComponent(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent) : base(objectType, name, belridorParent)
        {
            //Do nothing intentionally
        }
        #endregion

        #region Properties
        internal Led DisplayLed
        {
            get
            {
                // Picks the first LED of the parent device whose backlight type is
                // DisplayComponent. The result is null when there is none, and WriteProperties
                // then stores a null DisplayLedId.
                return Device.ObservableLeds.FirstOrDefault(led => led.BacklightComponentType == BacklightComponentType.DisplayComponent);
            }
        }

        private DisplayComponentInfo DisplayComponentInfo
        {
            get
            {
                if (this.displayComponentInfo == null)
                {
                    // Cached after the first read from the device's model info, and not refreshed
                    // afterwards.
                    this.displayComponentInfo = Device.ModelInfo.DisplayComponentInfo;
                }

                return this.displayComponentInfo;
            }
        }

        public virtual ushort ComponentNumber
        {
            get
            {
                // Narrowed to ushort. The same number is written for both the processor and the
                // communications master columns.
                return (ushort)this.DisplayComponentInfo.ComponentNumber;
            }
        }

        public ControlStationDevice Device
        {
            get
            {
                // Null when the parent is not a ControlStationDevice; members that read through
                // Device then fail.
                return this.BelridorParent as ControlStationDevice;
            }
        }

        public virtual DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // The direct cast throws InvalidCastException if the parent is not a
                // DomainDeviceBase.
                return ((DomainDeviceBase)this.BelridorParent).CommunicationsMasterDevice;
            }
        }

        public DisplayComponentDisplayType DisplayInfo
        {
            get
            {
                return this.displayInfo;
            }

            set
            {
                // The name passed here must match the case label in SetPropertyInternal, where the
                // value is compared and stored.
                this.SetProperty("DisplayInfo", value);
            }
        }

        public TemperatureUnitType DefaultTemperatureUnit
        {
            get
            {
                // Computed from the project on each call, unlike DisplayTemperatureUnit, which
                // reads the project's stored TemperatureUnits. Only the stored unit is persisted
                // by WriteProperties.
                return Project.Fetch().CalculateTemperatureUnitType();
            }
        }

        internal TemperatureUnitType DisplayTemperatureUnit
        {
            get
            {
                return Project.Fetch().TemperatureUnits;
            }
        }

        public byte SetPointDisplayTimeout
        {
            get
            {
                return this.setPointDisplayTimeout;
            }

            set
            {
                this.SetProperty("SetPointDisplayTimeout", value);
            }
        }
        #endregion//properties end

        #region Internal methods
        internal static DisplayComponent Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new DisplayComponent(name, belridorParent);
        }

        public static uint GetDisplayComponentIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("DisplayComponentId");
        }

        internal static DisplayComponent CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetDisplayComponentIdFromReader(reader), reader);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Fetches the Display component from the database
        /// </summary>
        /// <param name="id">The Id of the component</param>
        /// <returns>DisplayComponent based on the Id</returns>
        public static DisplayComponent Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static DisplayComponent FetchInternal(uint id, IBelridorDataReader reader)
        {
            
            // A cached instance is returned without touching the database or the reader.
            DisplayComponent displayComponent = Cache.GetCache().Get(ObjectType.DisplayComponent, id) as DisplayComponent;
            if (displayComponent == null)
            {
                displayComponent = null;

                if (reader == null)
                {
                    // With no reader, the row is queried by id. A caller's reader must already be
                    // positioned on the row for this id.
                    using (IDBProvider dataManager = DataAccessManager.NewProjectProvider("sel_DisplayComponent"))
                    {
                        dataManager.Add("@InpDisplayComponentID", id);
                        reader = dataManager.ExecuteReader();
                        if (reader.Read())
                        {
                            displayComponent = FetchDisplayComponent(reader);
                        }
                    }
                }
                else
                {
                    displayComponent = FetchDisplayComponent(reader);
                }
            }

            // When no row was found, null is passed to ValidateAndReturn.
            return ValidateAndReturn(displayComponent);
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObjects_Invalid_Reader_Argument, "reader");

            // Loops over every result set of the reader and caches each row by its
            // DisplayComponentId.
            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

                if (!reader.NextResult())
                    break;
            }
        }

        /// <summary>
        /// Loads the row into this existing instance rather than creating a new one.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataManager = DataAccessManager.NewProjectProvider("sel_DisplayComponent"))
            {
                dataManager.Add("@InpDisplayComponentID", id);
                IBelridorDataReader reader = dataManager.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// factory method for fetching display component
        /// </summary>
        private static DisplayComponent FetchDisplayComponent(IBelridorDataReader reader)
        {
            DisplayComponent displayComponent = new DisplayComponent();
            displayComponent.InitializeFromDatabase(reader);
            return displayComponent;
        }

        /// <summary>
        /// intercepted for properties set after object is retrieved.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before any field is read or changed, for handled and delegated
            // property names alike.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object previousPropertyValue = null;

            switch (propertyName)
            {
                #region Display Component

                case "DisplayInfo":
                    {
                        previousPropertyValue = this.DisplayInfo;
                        DisplayComponentDisplayType value = (DisplayComponentDisplayType)propertyValue;

                        // Setting an equal value does nothing: no change event is raised and the
                        // object is not marked dirty.
                        if (this.displayInfo != value)
                        {
                            this.displayInfo = value;
                            this.RaisePropertyChangeAndMarkDirty("DisplayInfo");
                        };
                        break;
                    }

                case "SetPointDisplayTimeout":
                    {
                        previousPropertyValue = this.SetPointDisplayTimeout;
                        // The unboxing needs a boxed byte. A boxed int such as 15 throws
                        // InvalidCastException.
                        byte value = (byte)propertyValue;

                        if (this.setPointDisplayTimeout != value)
                        {
                            this.setPointDisplayTimeout = value;
                            this.RaisePropertyChangeAndMarkDirty("SetPointDisplayTimeout");
                        };
                        break;
                    }

                #endregion

                default:
                    {
                        // Names not handled here go to the base, and the base's return becomes
                        // this method's result.
                        previousPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            return previousPropertyValue;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields load and are turned back on at the end, so
            // reading a row raises no change notifications.
            this.SuppressEvent = true;
            this.id = GetDisplayComponentIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.name = reader.GetString("Name");
            // ParentType is read before ParentID because SetParent picks the lazy loader by type
            // and throws for anything other than ControlStationDevice.
            ObjectType parentType = (ObjectType)reader.GetInt16("ParentType");
            this.SetParent(parentType, reader.GetUInt32("ParentID"));
            this.displayInfo = (DisplayComponentDisplayType)reader.GetByte("DisplayInfo");
            this.setPointDisplayTimeout = reader.GetByte("SetPointDisplayTimeout");
            // .Value throws InvalidOperationException when SortOrder is null.
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            // The object is marked old and cached before events resume, so later fetches by this
            // id reuse this instance.
            this.MarkOld();
            Cache.GetCache().Add(this);
            this.SuppressEvent = false;
        }

        protected override void DeleteDescendants() { }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // A target of another type is left unchanged. The assignments go through the public
            // setters, so for values that differ the target raises change events and is marked
            // dirty.
            DisplayComponent targetDisplayComponent = target as DisplayComponent;
            if (targetDisplayComponent != null)
            {
                targetDisplayComponent.DisplayInfo = this.DisplayInfo;
                targetDisplayComponent.SetPointDisplayTimeout = this.SetPointDisplayTimeout;
            }
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The direct cast throws InvalidCastException for an object that is not a
            // DisplayComponent. Only DisplayInfo and SetPointDisplayTimeout are compared, so name
            // and ids do not affect the result.
            DisplayComponent sourceDisplayComponent = (DisplayComponent)cloneDomainObject;

            if (this.DisplayInfo != sourceDisplayComponent.DisplayInfo || this.SetPointDisplayTimeout != sourceDisplayComponent.SetPointDisplayTimeout)
            {
                return false;
            }

            return true;
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written; a deleted component writes nothing else.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are updated from the parent before they are written, so the row
                // reflects the current parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.name);
                writer.Write("ComponentNumberForProcessor", this.ComponentNumber);
                writer.Write("ComponentNumberInCommunicationsMaster", this.ComponentNumber);

                // A missing communications master is written as a typed null rather than left out.
                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }

                writer.Write("DisplayInfo", (byte)this.DisplayInfo);
                writer.Write("SetPointDisplayTimeout", this.SetPointDisplayTimeout);
                // The project's stored unit is persisted, not DefaultTemperatureUnit.
                writer.Write("DisplayTemperatureUnit", (byte) this.DisplayTemperatureUnit);
                // A missing display LED is written as a typed null rather than left out.
                if (this.DisplayLed != null)
                {
                    writer.Write("DisplayLedId", this.DisplayLed.Id);
                }
                else
                {
                    writer.Write("DisplayLedId", (int?)null);
                }
            }
        }

        /// <summary>
        /// Sets the parent, also it takes care of setting the appropriate deviceclass based on parent
        /// </summary>
        /// <param name="parentObjectType"></param>
        /// <param name="parentID"></param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            if (parentObjectType == ObjectType.ControlStationDevice)
            {
                // The parent is loaded on demand through ControlStationDevice.Fetch rather than
                // during this load.
                this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
            }
            else
            {
                // Any other parent type throws, which stops InitializeFromDatabase for that row.
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObjects_Parent_Type_Object_Type_Not_Consistent, parentObjectType, this.ObjectType);
            }
        }

        internal override void InitializeDefaultValuesFromPreference()
        {
            PreferenceDomainObjectBase preferenceSetPointDisplayTimeout = GetProjectPreference(PreferenceInfoType.PalladiomThermostat_SetPoint_DisplayTimeout);
            PreferenceDomainObjectBase preferenceDisplayInfo = GetProjectPreference(PreferenceInfoType.PalladiomThermostat_DefaultDisplay);

            // Preferences apply only when a ControlStationDevice ancestor exists and its device
            // class passes the thermostat check. Otherwise the field defaults stay.
            ControlStationDevice ancestorDevice = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

            //set default preference values for thermostat ancestor
            if (ancestorDevice != null && ancestorDevice.DeviceClassType.IsDeviceClassForPalladiomThermostat())
            {
                if (preferenceSetPointDisplayTimeout != null)
                {
                    // The value is written to the field directly, so no change event or dirty mark
                    // follows and the setter's path is skipped. byte.Parse throws FormatException
                    // for non-numeric text and OverflowException for values above 255, for example
                    // 300.
                    setPointDisplayTimeout = byte.Parse(preferenceSetPointDisplayTimeout.PreferenceValue.ToString());
                }

                if (preferenceDisplayInfo != null)
                {
                    // Enum.Parse accepts a member name or a number and throws ArgumentException
                    // for other text. A numeric string that matches no defined member is still
                    // accepted.
                    displayInfo = (DisplayComponentDisplayType)Enum.Parse(typeof(DisplayComponentDisplayType), preferenceDisplayInfo.PreferenceValue.ToString());
                }
            }

        }
        #endregion
    }
}
