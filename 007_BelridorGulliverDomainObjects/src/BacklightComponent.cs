/*
 * Holds the backlight settings of one backlight on an Led: an active intensity byte, an idle
 * brightness level and an active timeout in seconds, plus a quarter-second timeout derived for
 * saving. New objects come from the factory Create, which applies keypad and thermostat defaults.
 * Stored objects come from database rows through FetchInternal, which checks the shared cache
 * first and adds each newly read object to it. Every edit goes through SetPropertyInternal, which
 * runs business-rule pre-validation and marks the object dirty. For a display backlight it also
 * passes the change to the owning control station device. WriteProperties then emits the stored
 * fields for persistence.
 */
using System;
using System.Text;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects
{
    public class BacklightComponent : ProjectDomainObjectBase
    {
        #region Variables

        /// <summary>
        /// Default active intensity for objects built without preferences or database data;
        /// InitializeDefaultValuesFromPreference may replace it, even with 0.
        /// </summary>
        private byte activeBacklightIntensity = 0x40;
        /// <summary>
        /// Keeps the enum's default value unless the constructor picks Low for a keypad backlight
        /// or a database row supplies a value.
        /// </summary>
        private LevelValuesForKeypadBacklightBrightness idleBacklightIntensity;
        /// <summary>
        /// Active timeout in seconds; the default 10 lies inside the MinTimeout..MaxTimeout range
        /// registered below.
        /// </summary>
        private byte activeBacklightTimeout = 10;

        public const int MinTimeout = 2;
        public const int MaxTimeout = 30;
        #endregion

        #region Constructor/Initialization

        /// <summary>
        /// Registers the 2..30 range rule for ActiveBacklightTimeout with the business-rule
        /// framework once per type. The direct field writes in InitializeFromDatabase and
        /// InitializeDefaultValuesFromPreference do not go through property setting.
        /// </summary>
        static BacklightComponent() 
        {
            RangeValidationRules<byte>.Create(typeof(BacklightComponent), "ActiveBacklightTimeout", (byte)MinTimeout, (byte)MaxTimeout);
        }

        /// <summary>
        /// Creation path for a new object. The base constructor attaches the parent first, so the
        /// preference lookup below can already walk the ancestors and read the parent Led's
        /// backlight type.
        /// </summary>
        protected BacklightComponent(string name, ProjectDomainObjectBase belridorParent, BacklightComponentType componentType) : base(ObjectType.BacklightComponent, name, belridorParent)
        {
            if (componentType == BacklightComponentType.KeypadBacklight)
            {
                this.idleBacklightIntensity = LevelValuesForKeypadBacklightBrightness.Low;
            }
            InitializeDefaultValuesFromPreference();
        }

        /// <summary>
        /// Used only when building an object from a database row; InitializeFromDatabase fills the
        /// fields afterwards and no preference defaults are applied.
        /// </summary>
        protected BacklightComponent()
        {
            this.ObjectType = ObjectType.BacklightComponent;
        }

        #endregion

        #region Bindable Properties
        /// <summary>
        /// True only when the parent is an Led whose BacklightComponentType is DisplayBacklight;
        /// false for any other parent or no parent.
        /// </summary>
        private bool IsDisplayBacklightComponentType
        {
            get
            {
                bool isDisplayBacklightComponent = false;
                Led parentObject = BelridorParent as Led;
                if (parentObject != null)
                {
                    isDisplayBacklightComponent = parentObject.BacklightComponentType == BacklightComponentType.DisplayBacklight ? true : false;
                }
                return isDisplayBacklightComponent;
            }
        }
        /// <summary>
        /// Setters hand the value to SetProperty by name; the handling for each property is in
        /// SetPropertyInternal.
        /// </summary>
        public byte ActiveBacklightIntensity
        {
            get
            {
                return this.activeBacklightIntensity;
            }
            set
            {
                SetProperty("ActiveBacklightIntensity", value);
            }
        }
        public LevelValuesForKeypadBacklightBrightness IdleBacklightIntensity
        {
            get
            {
                return this.idleBacklightIntensity;
            }
            set
            {
                SetProperty("IdleBacklightIntensity", value);
            }
        }
        public byte ActiveBacklightTimeout
        {
            get
            {
                return this.activeBacklightTimeout;
            }
            set
            {
                SetProperty("ActiveBacklightTimeout", value);
            }
        }
        /// <summary>
        /// Derived from the seconds value for saving: a 10-second timeout gives 40, and the largest
        /// allowed value, 30, gives 120, which still fits in a byte.
        /// </summary>
        public byte ActiveBacklightTimeoutInQuarterSeconds
        {
            get
            {
                return (byte)(this.activeBacklightTimeout * 4);
            }
        }
        #endregion

        #region Fetch/Save Methods

        /// <summary>
        /// The only factory for brand-new components; BacklightComponentList.AddNew calls it.
        /// </summary>
        internal static BacklightComponent Create(string name, ProjectDomainObjectBase belridorParent, BacklightComponentType backlightComponentType)
        {
            return new BacklightComponent(name, belridorParent, backlightComponentType);
        }

        /// <summary>
        /// Reads the BacklightComponentId column of the reader's current row, converts it to text
        /// and parses it back as a uint.
        /// </summary>
        public static uint GetBacklightComponentIdFromReader(IBelridorDataReader reader)
        {
            return uint.Parse(reader.GetUInt32("BacklightComponentId").Value.ToString());
        }

        /// <summary>
        /// Builds from the reader's current row only on a cache miss; on a hit the row is ignored
        /// and the cached object is returned.
        /// </summary>
        internal static BacklightComponent CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetBacklightComponentIdFromReader(reader);
            return BacklightComponent.FetchInternal(id, reader);
        }

        /// <summary>
        /// Looks up by id and queries sel_BacklightComponent only when the cache holds no object
        /// for that id.
        /// </summary>
        public static BacklightComponent Fetch(uint id)
        {
            return BacklightComponent.FetchInternal(id, null);
        }

        /// <summary>
        /// Checks the cache first. On a miss it either runs a single-row query by id (when reader
        /// is null) or builds from the caller's current row. If the query finds no row, null is
        /// passed to ValidateAndReturn.
        /// </summary>
        private static BacklightComponent FetchInternal(uint id, IBelridorDataReader reader)
        {
            BacklightComponent backlightComponent = Cache.GetCache().Get(ObjectType.BacklightComponent, id) as BacklightComponent;
            if (backlightComponent == null)
            {
                backlightComponent = null;
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_BacklightComponent"))
                    {
                        dbProvider.Add("@InpBacklightComponentId", id);
                        reader = dbProvider.ExecuteReader();

                        if (reader.Read())
                        {
                            // InitializeFromDatabase adds the new object to the cache, so later
                            // fetches with the same id return this instance.
                            backlightComponent = BacklightComponent.FetchBacklightComponent(reader);
                        }
                    }
                }
                else
                {
                    backlightComponent = BacklightComponent.FetchBacklightComponent(reader);
                }
            }
            return ValidateAndReturn<BacklightComponent>(backlightComponent);
        }

        /// <summary>
        /// Creates an empty object and fills every field from the current row of the reader.
        /// </summary>
        private static BacklightComponent FetchBacklightComponent(IBelridorDataReader reader)
        {
            BacklightComponent backlightComponent = new BacklightComponent();
            backlightComponent.InitializeFromDatabase(reader);
            return backlightComponent;
        }

        /// <summary>
        /// Walks every row of every result set the reader holds and caches each component. Rows
        /// whose ids are already cached leave those objects unchanged. A null reader throws
        /// BelridorInvalidArgumentException.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(BelridorExceptions.ArgumentNullExceptionKey, new object[] { "reader" });
            }

            do
            {
                while (reader.Read())
                {
                    BacklightComponent.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion

        #region Framework Properties and Methods

        /// <summary>
        /// Returns the previous value of the named property, and PreValidate runs before any field
        /// changes. A value equal to the current one changes nothing, raises no event and is not
        /// forwarded.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object result;
            switch (propertyName)
            {
                case "ActiveBacklightIntensity":
                    result = this.ActiveBacklightIntensity;
                    // This is an unboxing cast, so propertyValue must be a boxed byte; a boxed int
                    // holding the same number throws InvalidCastException.
                    byte val = (byte)propertyValue;
                    if (this.activeBacklightIntensity != val)
                    {
                        this.activeBacklightIntensity = val;
                        this.RaisePropertyChangeAndMarkDirty("ActiveBacklightIntensity");
                        // Does something only for a display backlight; see
                        // SyncDisplayBacklightWithKeypadBacklightComponentProperty.
                        SyncDisplayBacklightWithKeypadBacklightComponentProperty("ActiveBacklightIntensity", propertyValue);
                    }
                    break;

                case "IdleBacklightIntensity":
                    result = this.IdleBacklightIntensity;
                    LevelValuesForKeypadBacklightBrightness val2 = (LevelValuesForKeypadBacklightBrightness)propertyValue;
                    if (this.idleBacklightIntensity != val2)
                    {
                        this.idleBacklightIntensity = val2;
                        this.RaisePropertyChangeAndMarkDirty("IdleBacklightIntensity");
                        SyncDisplayBacklightWithKeypadBacklightComponentProperty("IdleBacklightIntensity", propertyValue);
                    }
                    break;

                case "ActiveBacklightTimeout":
                    result = this.ActiveBacklightTimeout;
                    byte val3 = (byte)propertyValue;
                    if (this.activeBacklightTimeout != val3)
                    {
                        this.activeBacklightTimeout = val3;
                        this.RaisePropertyChangeAndMarkDirty("ActiveBacklightTimeout");
                        SyncDisplayBacklightWithKeypadBacklightComponentProperty("ActiveBacklightTimeout", propertyValue);
                    }
                    break;
                default:
                    // The base class handles any other property name.
                    result = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Events are suppressed while the fields are filled, so loading raises no change
        /// notifications. MarkOld then flags the object as stored, and the object is added to the
        /// cache before events are turned back on.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.SuppressEvent = true;
            this.id = BacklightComponent.GetBacklightComponentIdFromReader(reader);
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            base.SetWhereUsed(whereUsedID);

            this.name = reader.GetString("Name");

            // ParentType is read as a number and cast to ObjectType; SetParent uses it to decide
            // how to load the parent.
            ObjectType objectType = (ObjectType)reader.GetInt16("ParentType").Value;
            this.SetParent(objectType, reader.GetUInt32("ParentID"));

            this.activeBacklightIntensity = reader.GetByte("ActiveBacklightIntensity");
            // The stored byte is cast straight to the enum, so any stored number is accepted
            // without a range check.
            this.idleBacklightIntensity = (LevelValuesForKeypadBacklightBrightness)reader.GetByte("IdleBacklightIntensity");
            this.activeBacklightTimeout = reader.GetByte("ActiveBacklightTimeout");

            this.sortOrder = reader.GetInt32("SortOrder").Value;

            this.MarkOld();
            Cache.GetCache().Add(this);
            base.SuppressEvent = false;
        }

        protected override void DeleteDescendants()
        {
            //No Childrens
        }

        /// <summary>
        /// Id is written even for a deleted object; all other columns are written only while the
        /// object is not deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!base.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Refreshes the template fields from the parent before they are written.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);

                // Save the current state
                writer.Write("Name", this.name);
                // The type comes from the parent Led at save time; this object does not store it.
                writer.Write("BacklightComponentType", (byte)this.GetBacklightComponentType());
                writer.Write("ActiveBacklightIntensity", this.ActiveBacklightIntensity);
                writer.Write("IdleBacklightIntensity", (byte)this.IdleBacklightIntensity);
                writer.Write("ActiveBacklightTimeout", this.ActiveBacklightTimeout);
                // Both the seconds and the derived quarter-second timeout are written from the
                // same field, so the stored row always holds matching values.
                writer.Write("ActiveBacklightTimeoutInQuarterSeconds", this.ActiveBacklightTimeoutInQuarterSeconds);
            }
        }
        /// <summary>
        /// Only an Led parent is accepted. The parent is wrapped for lazy loading through
        /// Led.Fetch, so it is not read until first accessed. Any other parent type throws
        /// BelridorInvalidArgumentException.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Led:
                    ReferenceLazyLoad<uint, ObjectType, DomainObjectBase> parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Led.Fetch);
                    SetParent(parent);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(BelridorExceptions.InvalidParentType, new object[] { parentObjectType, this.ObjectType });
            }
        }

        /// <summary>
        /// Copies the three settings through the public setters, so the target gets validation,
        /// dirty marking and display syncing. A target that is not a BacklightComponent is left
        /// untouched.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            BacklightComponent targetBacklightComponent = target as BacklightComponent;
            if (targetBacklightComponent != null)
            {
                targetBacklightComponent.ActiveBacklightIntensity = this.ActiveBacklightIntensity;
                targetBacklightComponent.IdleBacklightIntensity = this.IdleBacklightIntensity;
                targetBacklightComponent.ActiveBacklightTimeout = this.ActiveBacklightTimeout;
            }
        }

        /// <summary>
        /// Compares only the three backlight settings, not name or id; the cast throws
        /// InvalidCastException if the clone is not a BacklightComponent.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            BacklightComponent cloneBacklightComponent = (BacklightComponent)cloneDomainObject;
            if (this.ActiveBacklightTimeout != cloneBacklightComponent.ActiveBacklightTimeout ||
                this.IdleBacklightIntensity != cloneBacklightComponent.IdleBacklightIntensity ||
                this.ActiveBacklightIntensity != cloneBacklightComponent.ActiveBacklightIntensity)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies project preferences only when an ancestor ControlStationDevice is a Palladiom
        /// thermostat; otherwise the construction defaults stand. Fields are set directly and
        /// bypass SetPropertyInternal, so no change events, range rule or syncing apply.
        /// </summary>
        internal override void InitializeDefaultValuesFromPreference()
        {

            ControlStationDevice DeviceObject = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

            if (DeviceObject != null && DeviceObject.IsPalladiomThermostat)
            {
                PreferenceDomainObjectBase ThermostatIdleTimeoutPreference = DomainObjectBase.GetProjectPreference(PreferenceInfoType.PalladiomThermostat_Active_BacklightTimeout);

                if (ThermostatIdleTimeoutPreference != null && this.GetBacklightComponentType() == BacklightComponentType.DisplayBacklight)
                {
                    // The preference value is turned into text and parsed; text that is not a
                    // whole number from 0 to 255 throws.
                    this.activeBacklightTimeout = Byte.Parse(ThermostatIdleTimeoutPreference.PreferenceValue.ToString());
                }

                PreferenceDomainObjectBase AmbientLightOptionPreference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.PalladiomThermostat_ALD, PreferenceTypes.Project);
                if (AmbientLightOptionPreference != null)
                {
                    PreferenceEnumerations.PalladiomTStatAmbientLightOptions PalladiomTStatAmbientLightOption = (PreferenceEnumerations.PalladiomTStatAmbientLightOptions)AmbientLightOptionPreference.PreferenceValue;

                    // Applies to every backlight type. For a keypad backlight, or for any option
                    // other than Fixed, the result is 0, which replaces the 0x40 default.
                    this.activeBacklightIntensity = GetDefaultActiveBacklightIntensity(PalladiomTStatAmbientLightOption, this.GetBacklightComponentType());
                }
            }
        }

        /// <summary>
        /// Returns Unknown when the parent is not an Led.
        /// </summary>
        private BacklightComponentType GetBacklightComponentType()
        {
            Led owner = BelridorParent as Led;
            BacklightComponentType backlightComponentType = BacklightComponentType.Unknown;
            if (owner != null)
            {
                backlightComponentType = owner.BacklightComponentType;
            }
            return backlightComponentType;
        }

        /// <summary>
        /// For a display backlight whose Led sits under a ControlStationDevice, passes the changed
        /// property to that device; in every other case nothing happens.
        /// </summary>
        private void SyncDisplayBacklightWithKeypadBacklightComponentProperty(string propertyName, object propertyValue)
        {
            if (this.IsDisplayBacklightComponentType && BelridorParent != null)
            {
                var parentObject = BelridorParent.BelridorParent as ControlStationDevice;
                if (parentObject != null)
                {
                    parentObject.SyncDisplayBacklightWithKeypadBacklightComponentProperty(propertyName, propertyValue);
                }
            }
        }

        /// <summary>
        /// Leaves keypad backlights alone. Other types get the default intensity through the
        /// property setter, so the change is validated, marked dirty and synced like a user edit.
        /// </summary>
        public void SetInensityValues(PreferenceEnumerations.PalladiomTStatAmbientLightOptions palladiomTStatAmbientLightOption)
        {
            //make sure that it is not keypad backlight
            if (GetBacklightComponentType() != BacklightComponentType.KeypadBacklight)
            {
                this.ActiveBacklightIntensity = GetDefaultActiveBacklightIntensity(palladiomTStatAmbientLightOption, GetBacklightComponentType());
            }
        }

        /// <summary>
        /// Returns a nonzero value only for the Fixed option: an IndicatorBacklight gets 0x2D and a
        /// DisplayBacklight gets 0x14. Any other type or option returns 0.
        /// </summary>
        public static byte GetDefaultActiveBacklightIntensity(PreferenceEnumerations.PalladiomTStatAmbientLightOptions option, BacklightComponentType backlightComponentType)
        {
            byte intensityValue = 0;

            if (option == PreferenceEnumerations.PalladiomTStatAmbientLightOptions.Fixed)
            {
                if (backlightComponentType == BacklightComponentType.IndicatorBacklight)
                {
                    intensityValue = 0x2D;//45
                }
                else if (backlightComponentType == BacklightComponentType.DisplayBacklight)
                {
                    intensityValue = 0x14;
                }
            }
            return intensityValue;
        }
        #endregion
    }
}
