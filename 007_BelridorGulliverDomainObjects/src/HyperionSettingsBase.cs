/*
 * Implements every shade setting by delegating to four sub-setting objects held in the
 * type-parameter fields: shade-movement behaviour, manual override, nighttime schedule and work
 * environment. Getters read straight from those objects. Setters hand their name to SetProperty,
 * and SetPropertyInternal pre-validates the raw value, converts it, stores it only when it
 * differs, then raises the change and marks the object dirty. Work-surface height and sunlight
 * penetration are stored in inches and converted to centimetres whenever the culture is not
 * exactly en-US, in both the values and their static limits. Loading and saving are shared here,
 * and subclasses supply the creation, reading and writing hooks.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A, B, C and D are constrained to the four setting interfaces, so each subclass chooses the
    /// concrete sub-setting types while this class works only through the interface members.
    /// </summary>
    public abstract class HyperionSettingsBase<A, B, C, D> : BaseHyperionSettings
        where A : HyperionSettingProperties.IHyperionBehaviorSettingProperties
        where B : HyperionSettingProperties.IHyperionManualOverrideSettingProperties
        where C : HyperionSettingProperties.IHyperionNighttimeSettingProperties
        where D : HyperionSettingProperties.IHyperionWorkEnvironmentSettingProperties
    {
        /// <summary>
        /// Limits in US units; the two length ranges are inches and are converted for other
        /// cultures by the static properties below, while the movement limits are returned as they
        /// stand.
        /// </summary>
        private const ushort WORK_SURFACE_HEIGHT_MIN_VALUE = 0;
        private const ushort WORK_SURFACE_HEIGHT_MAX_VALUE = 84;
        private const ushort MAX_SUNLIGHT_PENETRATION_MIN_VALUE = 0;
        private const ushort MAX_SUNLIGHT_PENETRATION_MAX_VALUE = 6000;
        private const ushort MIN_TIME_BETWEEN_SHADE_MOVEMENTS_MIN_VALUE = 5;
        private const ushort MIN_TIME_BETWEEN_SHADE_MOVEMENTS_MAX_VALUE = 120;
        private const ushort MAX_SHADE_MOVEMENTS_PER_DAY_MIN_VALUE = 3;
        private const ushort MAX_SHADE_MOVEMENTS_PER_DAY_MAX_VALUE = 50;

        /// <summary>
        /// Multiplies inches into centimetres on read and divides centimetres back into inches on
        /// write.
        /// </summary>
        private const double INCHES_TO_CENTIMETER_FACTOR = 2.54;
        /// <summary>
        /// Compared by exact culture name, so en-GB, en-CA or a neutral en culture all get
        /// centimetres.
        /// </summary>
        private const string cultureNameUS = "en-US";

        /// <summary>
        /// Protected and assigned by subclasses; every getter below goes through these fields, so
        /// they must be set before any property is read.
        /// </summary>
        protected A shadeMovementBehavior;
        protected B manualOverrideSettings;
        protected C nighttimeSettings;
        protected D workEnvironmentSettings;

        /// <summary>
        /// Does not call CreateLocalSettings, so the four sub-setting fields stay unassigned unless
        /// a subclass sets them.
        /// </summary>
        protected HyperionSettingsBase()
        {
        }

        protected HyperionSettingsBase(string name, DomainControlBase belridorParent)
            : base(name, belridorParent)
        {
            // Runs from the base constructor, before the subclass constructor body, so an override
            // can rely only on state set by field initializers or by base classes.
            CreateLocalSettings();
        }


        /// <summary>
        /// The stored value is inches; outside en-US it is multiplied by 2.54 and rounded to two
        /// decimals, e.g. a stored 39.37 gives 99.9998, which reads as 100.
        /// </summary>
        public override double WorkSurfaceHeight
        {
            get
            {
                double workSurfaceHeight = 0;
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    workSurfaceHeight = WorkEnvironmentSettings.WorkSurfaceHeight;
                }
                else
                {
                    workSurfaceHeight = Math.Round((WorkEnvironmentSettings.WorkSurfaceHeight * INCHES_TO_CENTIMETER_FACTOR), 2);
                }
                return workSurfaceHeight;
            }

            // The value is taken in the current culture's unit; SetPropertyInternal converts it
            // back to inches.
            set
            {
                SetProperty("WorkSurfaceHeight", value);
            }
        }

        /// <summary>
        /// Same rule as WorkSurfaceHeight, e.g. a stored 12 inches reads as 30.48 outside en-US.
        /// </summary>
        public override double MaxSunlightPenetration
        {
            get
            {
                double maxSunlight = 0;
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    maxSunlight = WorkEnvironmentSettings.MaxSunlightPenetration;
                }
                else
                {
                    maxSunlight = Math.Round((WorkEnvironmentSettings.MaxSunlightPenetration * INCHES_TO_CENTIMETER_FACTOR), 2);
                }
                return maxSunlight;
            }
            set
            {
                SetProperty("MaxSunlightPenetration", value);
            }
        }

        /// <summary>
        /// Passed through unchanged in every culture.
        /// </summary>
        public override double CivilTwilight
        {
            get
            {
                return WorkEnvironmentSettings.CivilTwilight;
            }
            set
            {
                SetProperty("CivilTwilight", value);
            }
        }

        public override ushort? MinTimeBetweenShadeMovements
        {
            get { return ShadeMovementBehaviorSettings.MinTimeBetweenShadeMovements; }
            set
            {
                SetProperty("MinTimeBetweenShadeMovements", value);
            }
        }

        public override byte? MaxShadeMovementsPerDay
        {
            get
            {
                return ShadeMovementBehaviorSettings.MaxShadeMovementsPerDay;
            }
            set
            {
                SetProperty("MaxShadeMovementsPerDay", value);
            }
        }

        /// <summary>
        /// Limits follow the same culture rule as the values; a minimum of 0 is 0 in either unit.
        /// </summary>
        public static ushort WorkSurfaceHeightMinValue
        {
            get
            {
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    return WORK_SURFACE_HEIGHT_MIN_VALUE;
                }
                else
                {
                    return Convert.ToUInt16(Math.Round(WORK_SURFACE_HEIGHT_MIN_VALUE * INCHES_TO_CENTIMETER_FACTOR));
                }
            }
        }

        /// <summary>
        /// 84 in en-US; elsewhere 84 × 2.54 = 213.36, rounded to the whole number 213.
        /// </summary>
        public static ushort WorkSurfaceHeightMaxValue
        {
            get
            {
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    return WORK_SURFACE_HEIGHT_MAX_VALUE;
                }
                else
                {
                    return Convert.ToUInt16(Math.Round(WORK_SURFACE_HEIGHT_MAX_VALUE * INCHES_TO_CENTIMETER_FACTOR));
                }
            }
        }

        public static ushort MaxSunlightPenetrationMinValue
        {
            get
            {
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    return MAX_SUNLIGHT_PENETRATION_MIN_VALUE;
                }
                else
                {
                    return Convert.ToUInt16(Math.Round(MAX_SUNLIGHT_PENETRATION_MIN_VALUE * INCHES_TO_CENTIMETER_FACTOR));
                }
            }
        }

        /// <summary>
        /// 6000 in en-US; elsewhere 6000 × 2.54 = 15240, which still fits in a ushort.
        /// </summary>
        public static ushort MaxSunlightPenetrationMaxValue
        {
            get
            {
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    return MAX_SUNLIGHT_PENETRATION_MAX_VALUE;
                }
                else
                {
                    return Convert.ToUInt16(Math.Round(MAX_SUNLIGHT_PENETRATION_MAX_VALUE * INCHES_TO_CENTIMETER_FACTOR));
                }
            }
        }

        /// <summary>
        /// This limit and the three after it get no culture conversion.
        /// </summary>
        public static ushort MinTimeBetweenShadeMovementsMinValue
        {
            get
            {
                return MIN_TIME_BETWEEN_SHADE_MOVEMENTS_MIN_VALUE;
            }
        }

        public static ushort MinTimeBetweenShadeMovementsMaxValue
        {
            get
            {
                return MIN_TIME_BETWEEN_SHADE_MOVEMENTS_MAX_VALUE;
            }
        }

        public static ushort MaxShadeMovementsPerDayMinValue
        {
            get
            {
                return MAX_SHADE_MOVEMENTS_PER_DAY_MIN_VALUE;
            }
        }

        public static ushort MaxShadeMovementsPerDayMaxValue
        {
            get
            {
                return MAX_SHADE_MOVEMENTS_PER_DAY_MAX_VALUE;
            }
        }

        public override HyperionBehavior? HyperionBehavior
        {
            get
            {
                return ShadeMovementBehaviorSettings.HyperionBehavior;
            }
            set
            {
                SetProperty("HyperionBehavior", value);
            }
        }

        public override ushort? OverrideTime
        {
            get
            {
                return ManualOverrideSettings.OverrideTime;
            }
            set
            {
                SetProperty("OverrideTime", value);
            }
        }

        public override byte? OverrideIndividualShadeGroup
        {
            get
            {
                return ManualOverrideSettings.OverrideIndividualShadeGroup;
            }
            set
            {
                SetProperty("OverrideIndividualShadeGroup", value);
            }
        }



        public override ushort? HyperionStartTimeOfDay
        {
            get
            {
                return NighttimeSettings.HyperionStartTimeOfDay;
            }
            set
            {
                SetProperty("HyperionStartTimeOfDay", value);
            }
        }

        public override ushort? HyperionEndTimeOfDay
        {
            get
            {
                return NighttimeSettings.HyperionEndTimeOfDay;
            }
            set
            {
                SetProperty("HyperionEndTimeOfDay", value);
            }
        }

        public override short? OffsetStartTimeOfDay
        {
            get
            {
                return NighttimeSettings.OffsetStartTimeOfDay;
            }
            set
            {
                SetProperty("OffsetStartTimeOfDay", value);
            }
        }

        public override short? OffsetEndTimeOfDay
        {
            get
            {
                return NighttimeSettings.OffsetEndTimeOfDay;
            }
            set
            {
                SetProperty("OffsetEndTimeOfDay", value);
            }
        }

        public override HyperionEndBehaviourEnum? HyperionEndBehaviour
        {
            get
            {
                return NighttimeSettings.HyperionEndBehaviour;
            }
            set
            {
                SetProperty("HyperionEndBehaviour", value);
            }
        }

        /// <summary>
        /// Internal views of the protected fields: other types in the assembly can read the
        /// sub-settings through these but cannot reassign the fields.
        /// </summary>
        internal A ShadeMovementBehaviorSettings
        {
            get
            {
                return shadeMovementBehavior;
            }
        }

        internal B ManualOverrideSettings
        {
            get
            {
                return manualOverrideSettings;
            }
        }

        internal C NighttimeSettings
        {
            get
            {
                return nighttimeSettings;
            }
        }

        internal D WorkEnvironmentSettings
        {
            get
            {
                return workEnvironmentSettings;
            }
        }

        /// <summary>
        /// Called only from the named constructor, to build the sub-setting objects for a new
        /// instance.
        /// </summary>
        protected abstract void CreateLocalSettings();

        /// <summary>
        /// Initializes the object from the database reader and adds it to the cache.
        /// </summary>
        /// <param name="reader">database reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled from the row and are turned back
            // on just before the object is cached.
            SuppressEvent = true;

            id = GetHyperionSettingsIdFromReader(reader);

            // WhereUsedId and the template ids are read and SetWhereUsed runs before the subclass
            // reads its own columns.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            needsTransfer = reader.GetBool("NeedsTransfer");
            // Subclass hook for the setting columns; it runs while events are still suppressed.
            InitializeHyperionSettingsProperties(reader);
     
            // ParentID may be null; an unexpected parent type throws here, before the object is
            // added to the cache.
            SetParent((ObjectType)(int)reader.GetByte("ParentObjectType"), reader.GetUInt32("ParentID"));

            // MarkOld and re-enabling events come before Cache.Add, so the instance is complete
            // when it is cached; that Add is what lets FetchInternal find this id later without a
            // query.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }



        /// <summary>
        ///To initialise the Hyperion Settings properties from Database
        /// </summary>
        /// <param name="reader"></param>
        protected abstract void InitializeHyperionSettingsProperties(IBelridorDataReader reader);

        /// <summary>
        /// Hooked in to the base DeleteDescendantsInternal method.  Overriding the
        /// descedant implementation from base class.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Returns the previous value, or the base class result for names not handled here.
        /// Business rules are checked against the raw incoming value before any unit conversion, so
        /// outside en-US they see centimetres for the length properties.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            //Validate the rules for the property.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {

                // Example outside en-US: an input of 100 becomes 100 / 2.54 = 39.370..., rounded
                // to 39.37 inches; nothing is stored or raised when that equals the current stored
                // inches.
                case "WorkSurfaceHeight":
                    double workSurfaceHeightValue = 0;
                    if (I18NManager.CurrentCulture.Name == cultureNameUS)
                    {
                        workSurfaceHeightValue = Convert.ToDouble(propertyValue);
                    }
                    else
                    {
                        workSurfaceHeightValue = Math.Round(Convert.ToDouble(propertyValue) / INCHES_TO_CENTIMETER_FACTOR, 2);
                    }
                    // The old value returned is the stored inch value, not the centimetre value
                    // the getter shows.
                    oldValue = WorkEnvironmentSettings.WorkSurfaceHeight;


                    if (Convert.ToDouble(oldValue) != workSurfaceHeightValue)
                    {
                        WorkEnvironmentSettings.WorkSurfaceHeight = workSurfaceHeightValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                // Same conversion and compare as WorkSurfaceHeight, e.g. 30.48 cm becomes 12
                // inches.
                case "MaxSunlightPenetration":
                    double maxSunlightValue = 0;
                    if (I18NManager.CurrentCulture.Name == cultureNameUS)
                    {
                        maxSunlightValue = Convert.ToDouble(propertyValue);
                    }
                    else
                    {
                        maxSunlightValue = Math.Round(Convert.ToDouble(propertyValue) / INCHES_TO_CENTIMETER_FACTOR, 2);
                    }
                    oldValue = WorkEnvironmentSettings.MaxSunlightPenetration;


                    if (Convert.ToDouble(oldValue) != maxSunlightValue)
                    {
                        WorkEnvironmentSettings.MaxSunlightPenetration = maxSunlightValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "CivilTwilight":
                    oldValue = WorkEnvironmentSettings.CivilTwilight;
                    double civilTwilightValue = Convert.ToDouble(propertyValue);
                    if (WorkEnvironmentSettings.CivilTwilight != civilTwilightValue)
                    {
                        WorkEnvironmentSettings.CivilTwilight = civilTwilightValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                // Convert.ToUInt16 throws OverflowException for negative values or values above
                // 65535, and turns null into 0.
                case "MinTimeBetweenShadeMovements":
                    oldValue = MinTimeBetweenShadeMovements;
                    ushort minTimeBetweenShadeMovementsValue = Convert.ToUInt16(propertyValue);

                    if (ShadeMovementBehaviorSettings.MinTimeBetweenShadeMovements != minTimeBetweenShadeMovementsValue)
                    {
                        ShadeMovementBehaviorSettings.MinTimeBetweenShadeMovements = minTimeBetweenShadeMovementsValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                // Convert.ToByte throws OverflowException above 255, so a count of 300 fails here
                // before anything is stored.
                case "MaxShadeMovementsPerDay":
                    oldValue = MaxShadeMovementsPerDay;
                    byte maxShadeMovementsPerDayValue = Convert.ToByte(propertyValue);

                    if (ShadeMovementBehaviorSettings.MaxShadeMovementsPerDay != maxShadeMovementsPerDayValue)
                    {
                        ShadeMovementBehaviorSettings.MaxShadeMovementsPerDay = maxShadeMovementsPerDayValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                // Unboxing cast: the value must already be a boxed HyperionBehavior or a value of
                // its underlying type; null throws NullReferenceException and another type throws
                // InvalidCastException.
                case "HyperionBehavior":
                    oldValue = ShadeMovementBehaviorSettings.HyperionBehavior;
                    HyperionBehavior newHyperionBehaviorValue = (HyperionBehavior)propertyValue;
                    if (ShadeMovementBehaviorSettings.HyperionBehavior != newHyperionBehaviorValue)
                    {
                        ShadeMovementBehaviorSettings.HyperionBehavior = newHyperionBehaviorValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                // Uses the manualOverrideSettings field directly, which is the same object the
                // ManualOverrideSettings property returns.
                case "OverrideTime":
                    oldValue = manualOverrideSettings.OverrideTime;
                    ushort overrideTimeValue = Convert.ToUInt16(propertyValue);
                    if (manualOverrideSettings.OverrideTime != overrideTimeValue)
                    {
                        manualOverrideSettings.OverrideTime = overrideTimeValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                case "OverrideIndividualShadeGroup":
                    oldValue = manualOverrideSettings.OverrideIndividualShadeGroup;
                    byte overrideIndividualShadeGroupValue = Convert.ToByte(propertyValue);
                    if (manualOverrideSettings.OverrideIndividualShadeGroup != overrideIndividualShadeGroupValue)
                    {
                        manualOverrideSettings.OverrideIndividualShadeGroup = overrideIndividualShadeGroupValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                // Start and end times are unsigned and the offsets signed, so an offset of -30
                // converts while a negative start time throws OverflowException.
                case "HyperionStartTimeOfDay":
                    oldValue = NighttimeSettings.HyperionStartTimeOfDay;
                    ushort hyperionStartTimeOfDayValue = Convert.ToUInt16(propertyValue);
                    if (NighttimeSettings.HyperionStartTimeOfDay != hyperionStartTimeOfDayValue)
                    {
                        NighttimeSettings.HyperionStartTimeOfDay = hyperionStartTimeOfDayValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                case "HyperionEndTimeOfDay":
                    oldValue = NighttimeSettings.HyperionEndTimeOfDay;
                    ushort hyperionEndTimeOfDayValue = Convert.ToUInt16(propertyValue);
                    if (NighttimeSettings.HyperionEndTimeOfDay != hyperionEndTimeOfDayValue)
                    {
                        NighttimeSettings.HyperionEndTimeOfDay = hyperionEndTimeOfDayValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                case "OffsetStartTimeOfDay":
                    oldValue = NighttimeSettings.OffsetStartTimeOfDay;
                    short offsetStartTimeOfDayValue = Convert.ToInt16(propertyValue);
                    if (NighttimeSettings.OffsetStartTimeOfDay != offsetStartTimeOfDayValue)
                    {
                        NighttimeSettings.OffsetStartTimeOfDay = offsetStartTimeOfDayValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                case "OffsetEndTimeOfDay":
                    oldValue = NighttimeSettings.OffsetEndTimeOfDay;
                    short offsetEndTimeOfDayValue = Convert.ToInt16(propertyValue);
                    if (NighttimeSettings.OffsetEndTimeOfDay != offsetEndTimeOfDayValue)
                    {
                        NighttimeSettings.OffsetEndTimeOfDay = offsetEndTimeOfDayValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                // Same unboxing rule as HyperionBehavior.
                case "HyperionEndBehaviour":
                    oldValue = NighttimeSettings.HyperionEndBehaviour;
                    HyperionEndBehaviourEnum hyperionEndBehaviourValue = (HyperionEndBehaviourEnum)propertyValue;
                    if (NighttimeSettings.HyperionEndBehaviour != hyperionEndBehaviourValue)
                    {
                        NighttimeSettings.HyperionEndBehaviour = hyperionEndBehaviourValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;

                // Names not handled here go to the base class, and its return value is passed back
                // unchanged.
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Writes the properties.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id and NeedsTransfer are written for every object; a deleted object stops after
            // them.
            writer.Write("Id", Id);
            writer.Write("NeedsTransfer", NeedsTransfer);

            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Called before the template ids are written, so any change it makes to them is
            // included.
            SetTemplateIDBasedOnParent();                        
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            writer.Write("ObjectType", (ushort)ObjectType);
            // The parent must be set, since both its id and its object type are written.
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentObjectType", (ushort)BelridorParent.ObjectType);
            writer.Write("Name", Name);
            // DesignRevision is always written as 1.
            writer.Write("DesignRevision", (ushort)1);
            writer.Write("DatabaseRevision", DatabaseRevision);

            writer.Write("SortOrder", SortOrder);

            // The subclass writes its own setting columns last, after the shared columns.
            WriteHyperionSettingsProperties(writer);
        }

        /// <summary>
        /// Serializes the Hyperion condion setting properties to Database
        /// </summary>
        /// <param name="writer"></param>
        protected abstract void WriteHyperionSettingsProperties(IWriter writer);
    }
}
