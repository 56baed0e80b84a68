/*
 * SensorModeUtility holds the reading limits for temperature and non-temperature sensors, and it
 * throws PreValidationException when a single value or a low/high pair falls outside them.
 * SensorMode holds a low and a high reading, a system-mode flag and a lazily loaded link to a
 * VariableState. A mode is built in one of three ways: created new through Create, which picks or
 * adds a variable state on the parent manager's variable; taken from the cache; or read from a
 * data reader, with a single-row query when no reader is given. Property writes pass business-rule
 * prevalidation before they touch the fields. Temperature limits are stored in the unit that the
 * converters treat as Fahrenheit, and they are shown in Celsius at 0.5 steps when the manager
 * supports it.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Utility class to validate sensor reading limits
    /// </summary>
    public static class SensorModeUtility
    {
        /// <summary>
        /// Temperature limits in the stored unit; their Celsius counterparts are derived once in
        /// the static constructor.
        /// </summary>
        public const ushort TempSensorMin = 40;
        public const ushort TempSensorMax = 100;
        /// <summary>
        /// Not const because the values are computed at type initialization from the
        /// Fahrenheit-side limits.
        /// </summary>
        public static readonly double TempSensorMinCelcius;
        public static readonly double TempSensorMaxCelcius;
        /// <summary>
        /// Used for every sensor type that IsTemperatureSensor does not report as temperature.
        /// </summary>
        public const ushort ShadowSensorMin = 0;
        public const ushort ShadowSensorMax = 10000;

        /// <summary>
        /// Calling a static method of SensorMode here also triggers SensorMode's static
        /// constructor, so its business rules are registered by the time these limits exist.
        /// </summary>
        static SensorModeUtility()
        {
            TempSensorMinCelcius = SensorMode.GetCelsiusValueInPointFivePrecision(TempSensorMin);
            TempSensorMaxCelcius = SensorMode.GetCelsiusValueInPointFivePrecision(TempSensorMax);
        }

        /// <summary>
        /// Never returns false: a value outside the range throws PreValidationException with the
        /// limits used, so callers can use it as a guard. For temperature sensors, the project is
        /// fetched on every call to choose between the rounded Celsius limits and the stored
        /// limits.
        /// </summary>
        public static bool ValidateHighEndLowEndLimit(double unitValue, SensorTypes sensorTypes)
        {
            double minLimit, maxLimit;

            if (sensorTypes.IsTemperatureSensor())
            {
                if (Project.Fetch().TemperatureUnits == TemperatureUnitType.Celsius)
                {
                    minLimit = TempSensorMinCelcius;
                    maxLimit = TempSensorMaxCelcius;
                }

                else
                {
                    minLimit = TempSensorMin;
                    maxLimit = TempSensorMax;
                }
            }
            else
            {
                minLimit = ShadowSensorMin;
                maxLimit = ShadowSensorMax;
            }

            // Both bounds are inclusive: with non-temperature limits, 0 and 10000 pass, while -1
            // and 10001 throw.
            if (unitValue < minLimit || unitValue > maxLimit)
            {
                throw new PreValidationException(I18NStringKey.I_ENTEREDVALUE_SHOULD_BE_BW_MIN_AND_MAX_VALUE, minLimit, maxLimit);
            }

            return true;
        }

        /// <summary>
        /// Equal values are allowed, so low 50 with high 50 passes, and low 50 with high 49 throws.
        /// </summary>
        public static bool ValidateHighEndLowEndEquality(double lowEnd, double highEnd)
        {
            if (highEnd < lowEnd)
            {
                throw new PreValidationException(I18NStringKey.HIGH_LIMIT_MUST_NOT_BE_LESS_THAN_THE_LOW_LIMIT);
            }

            return true;
        }
    }

    /// <summary>
    /// The SensorMode domain object is used to define sensor modes for shadow, day/night, and light sensors.
    /// </summary>
    /// <remarks>
    /// The SensorMode is a child to the SensorModeManager.
    /// </remarks>
    public class SensorMode : ProjectDomainObjectBase, IAssociationObject<SensorMode, VariableState>
    {
        /// <summary>
        /// Raw stored limits. The constructor, InitializeFromDatabase and SetPropertyInternal write
        /// these fields directly, so creation and loading skip prevalidation and change events.
        /// </summary>
        private double highEnd;
        private double lowEnd;
        /// <summary>
        /// Stays null until a variable state is associated or a non-null id is loaded;
        /// AssociatedVariableState returns null in that case.
        /// </summary>
        private ReferenceLazyLoad<uint, Gulliver.Infrastructure.DomainObjectFramework.ObjectType, VariableState> associatedVariableState;

        #region ctor

        /// <summary>
        /// Registers rules once per type: name uniqueness, a guard on DeleteCommand, and the
        /// reading-limit rule on both LowEnd and HighEnd. PreValidate in SetPropertyInternal runs
        /// these rules.
        /// </summary>
        static SensorMode()
        {
            UniqueName.Create(typeof(SensorMode), "Name", I18NStringKey.SENSOR_MODE_NAME_MUST_BE_UNIQUE);
            CannotDeleteSensorMode.Create(typeof(DeleteCommand), typeof(SensorMode), I18NStringKey.CANNOT_DELETE_SENSOR_MODE);
            SensorModeReadingLimitValidation.Create(typeof(SensorMode), "LowEnd", I18NStringKey.I_ENTEREDVALUE_SHOULD_BE_BW_MIN_AND_MAX_VALUE);
            SensorModeReadingLimitValidation.Create(typeof(SensorMode), "HighEnd", I18NStringKey.I_ENTEREDVALUE_SHOULD_BE_BW_MIN_AND_MAX_VALUE);
        }

        /// <summary>
        /// Used only by FetchInternal before the instance is filled from the database; it sets no
        /// limits and no variable state association.
        /// </summary>
        protected SensorMode()
        {
            ObjectType = Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SensorMode;
        }

        /// <summary>
        /// AssociateVariableState runs last because it reaches the parent manager through
        /// SensorEventHandler and names the variable state after this mode. Both of these need the
        /// parent and name that the base constructor sets.
        /// </summary>
        protected SensorMode(string name, ProjectDomainObjectBase belridorParent, double lowEnd, double highEnd, bool isSystemMode)
            : base(Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SensorMode, name, belridorParent)
        {
            this.lowEnd = lowEnd;
            this.highEnd = highEnd;
            IsSystemMode = isSystemMode;
            AssociateVariableState();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Chooses the Q8.7 conversion in GetLevelValueForProcessor. It throws if the parent is not
        /// a SensorModeManager, because SensorEventHandler is then null.
        /// </summary>
        private bool TransferReadingsInQ87Format
        {
            get { return SensorEventHandler.IsParentTemperatureSensor; }
        }

        /// <summary>
        /// Returns the sensor event handler
        /// </summary>
        public SensorModeManager SensorEventHandler
        {
            // The "as" cast yields null for a parent of any other type; the members in this file
            // dereference it without a check.
            get { return BelridorParent as SensorModeManager; }
        }

        /// <summary>
        /// Gets or sets the high end limit
        /// </summary>
        public double HighEnd
        {
            get
            {
                return highEnd;
            }
            set
            {
                // Goes through SetProperty rather than the field, so outside writes take the
                // validated property path instead of the direct assignment used during loading.
                SetProperty("HighEnd", value);
            }
        }

        /// <summary>
        /// Gets or sets the low end limit
        /// </summary>
        public double LowEnd
        {
            get
            {
                return lowEnd;
            }
            set
            {
                SetProperty("LowEnd", value);
            }
        }

        /// <summary>
        /// Returns whether the sensor mode is a system mode or user defined mode
        /// </summary>
        public bool IsSystemMode { get; private set; }

        /// <summary>
        /// Gets or sets the low end limit in temperature units. If half degree celsius is supported, the low end
        /// is converted to celsius with a precision of 0.5. Otherwise the low end is returned rounded.
        /// </summary>
        public double LowEndInTemperatureUnits
        {
            get
            {
                // With half-degree support, the stored value is shown in Celsius rounded to 0.5.
                // Otherwise it is rounded to a whole number, for example 20.4 is shown as 20.
                return ConvertValueInTemperatureUnitsIfApplicable(LowEnd, SensorEventHandler.DoesSupportHalfDegreeCelsius);
            }
            set
            {
                // The setter is not the exact inverse of the getter. Without half-degree support,
                // 20.4 is stored unrounded but read back as 20. With support, the input is taken
                // as Celsius and converted back to the stored unit.
                if (SensorEventHandler.DoesSupportHalfDegreeCelsius)
                {
                    LowEnd = Convert.ToDouble(TemperatureConverter.GetAbsoluteFahrenheit(value));
                }

                else
                {
                    LowEnd = value;
                }

            }
        }

        /// <summary>
        /// Gets or sets the high end limit in temperature units. If half degree celsius is supported, the high end
        /// is converted to celsius with a precision of 0.5. Otherwise the high end is returned rounded.
        /// </summary>
        public double HighEndInTemperatureUnits
        {
            get
            {
                return ConvertValueInTemperatureUnitsIfApplicable(HighEnd, SensorEventHandler.DoesSupportHalfDegreeCelsius);
            }
            set
            {
                if (SensorEventHandler.DoesSupportHalfDegreeCelsius)
                {
                    HighEnd = Convert.ToDouble(TemperatureConverter.GetAbsoluteFahrenheit(value));
                }

                else
                {
                    HighEnd = value;
                }
            }
        }
        #endregion

        #region Population methods
        /// <summary>
        /// Iterate through all the records read from database and create business objects for multiple recordsets
        /// </summary>
        /// <param name="reader">IBelridorDataReader from which to create all objects</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Callers must pass an open reader; a null reader is rejected before any row is read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NO0_ARGUMENT_CANNOT_BE_NULL, "reader");
            }

            // The outer loop walks every result set, and the inner loop walks every row. Each row
            // goes through the cache check, so modes already loaded are reused and not rebuilt.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Fetch the sensor mode from the database (if not already loaded)
        /// </summary>
        /// <param name="id">The sensor mode id</param>
        /// <returns>The sensor mode</returns>
        public static SensorMode Fetch(uint id)
        {
            // Passing no reader makes FetchInternal run its own query when the id is not cached.
            return FetchInternal(id, null);
        }

        internal static SensorMode Create(string name, ProjectDomainObjectBase belridorParent, double lowEnd, double highEnd, bool isSystemMode = false)
        {
            // Creates the mode without validation; AddNewSenorMode in the list trims overlapping
            // modes before it calls this.
            return new SensorMode(name, belridorParent, lowEnd, highEnd, isSystemMode);
        }

        internal static SensorMode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // SensorModeID must be non-null in the row, because .Value on an empty nullable throws
            // InvalidOperationException.
            return FetchInternal(reader.GetUInt32("SensorModeID").Value, reader);
        }

        #endregion

        #region Methods
        /// <summary>
        /// The steps run in a fixed order. A mode pending deletion yields null even when it is
        /// cached. Otherwise the cached instance wins, and only a cache miss builds a new object.
        /// InitializeFromDatabase is the step that adds that new object to the cache.
        /// </summary>
        private static SensorMode FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Check to see if the object is to be deleted

            if (DeleteManager.IsContained(Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SensorMode, id))
            {
                // Object is to be deleted!  Return null!
                return null;
            }

            // Check to see if the object has already been loaded and is in the cache

            SensorMode instance = Cache.GetCache().Get(Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SensorMode, id) as SensorMode;

            // If the object is not in the cache, create a new instance, place it in the cache, and return it.

            if (instance == null)
            {
                instance = new SensorMode();

                if (reader == null)
                {
                    // If the query returns no row, the new instance stays uninitialized and is
                    // never added to the cache.
                    instance.DBFetch(id);
                }
                else
                {
                    instance.InitializeFromDatabase(reader);
                }
            }

            // Return the object from the cache

            return ValidateAndReturn(instance);
        }


        /// <summary>
        /// Create a duplicate of the requested object type
        /// </summary>
        /// <param name="target">The target object of the class</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            (target as SensorMode).Name = this.Name;
            (target as SensorMode).IsSystemMode = this.IsSystemMode;
            (target as SensorMode).LowEnd = this.LowEnd;
            (target as SensorMode).HighEnd = this.HighEnd;
        }

        /// <summary>
        /// Determines if this instance is identical to target instance
        /// </summary>     
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            // The target must be a SensorMode, or the cast throws InvalidCastException.
            var sensorMode = (SensorMode)target;

            // The link counts as matching when both sides have no variable state, or when both
            // have one and the states are clones. A mode with a state never matches a mode without
            // one.
            if ((AssociatedVariableState == null && sensorMode.AssociatedVariableState == null) ||
                (AssociatedVariableState != null && sensorMode.AssociatedVariableState != null && AssociatedVariableState.IsCloneOf(sensorMode.AssociatedVariableState)))
            {
                // The limits are compared with exact double equality, so 20.0 and 20.0000001 count
                // as different. Name is not compared here.
                if (IsSystemMode == sensorMode.IsSystemMode && LowEnd == sensorMode.LowEnd && HighEnd == sensorMode.HighEnd)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Fetch the object from the database
        /// </summary>
        /// <param name="id">The object id</param>
        private void DBFetch(uint id)
        {
            // Only the first row of the result is used.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SensorMode"))
            {
                // Pass the arguments and execute query
                dbProvider.Add("@InpSensorModeID", new uint?(id));
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // If the query returns data, use it to populate the object
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initialize the object from the database while loading the object
        /// </summary>
        /// <param name="reader">The open data reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Suppresses events so the field assignments below raise no notifications. The flag is
            // cleared before the object is cached.
            SuppressEvent = true;

            // Set class var from db row
            id = reader.GetUInt32("SensorModeID").Value;
            // The where-used id is read first so SetWhereUsed can apply it after the template ids
            // are set.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent is resolved lazily through SensorModeManager.Fetch, so loading a mode
            // does not load its manager until something asks for the parent.
            SetParent(new ReferenceLazyLoad<uint, Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), SensorModeManager.Fetch));
            lowEnd = reader.GetDouble("LowEnd");
            highEnd = reader.GetDouble("HighEnd");
            IsSystemMode = reader.GetBool("IsSystemMode");
            // A null column leaves associatedVariableState null, so the mode loads with no
            // variable state.
            uint? associatedVariableStateId = reader.GetUInt32("AssociatedVariableState");
            if (associatedVariableStateId != null)
            {
                associatedVariableState = new ReferenceLazyLoad<UInt32, Gulliver.Infrastructure.DomainObjectFramework.ObjectType, VariableState>(associatedVariableStateId, VariableState.Fetch);
            }

            this.MarkOld();

            SuppressEvent = false;
            // Caching comes last, so a later FetchInternal for the same id finds this fully
            // populated instance.
            Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
            // The shared variable state is deleted only when exactly one sensor mode observes it.
            // A state that still serves other modes is left in place.
            if (AssociatedVariableState != null && AssociatedVariableState.ObservableSensorModes.Count() == 1)
            {
                AssociatedVariableState.Delete();
            }
        }

        /// <summary>
        /// Called to set the specified value into the specified property.
        /// </summary>
        /// <param name="propertyName">The property name</param>
        /// <param name="propertyValue">The property value</param>
        /// <returns>The old property value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before the switch for every property, base ones included. If a
            // rule throws, no field has been changed yet.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;

            #region Validate and Update property
            switch (propertyName)
            {
                case "HighEnd":
                    oldValue = this.HighEnd;
                    // The cast needs a boxed double, so a boxed int throws InvalidCastException.
                    // Assigning an equal value raises no event and leaves the object clean.
                    if (highEnd != (double)propertyValue)
                    {
                        // Perform set
                        highEnd = (double)propertyValue;
                        // Mark as dirty and fire event
                        RaisePropertyChangeAndMarkDirty("HighEnd");
                    }
                    break;
                case "LowEnd":
                    oldValue = this.LowEnd;
                    if (lowEnd != (double)propertyValue)
                    {
                        // Perform set
                        lowEnd = (double)propertyValue;
                        // Mark as dirty and fire event
                        RaisePropertyChangeAndMarkDirty("LowEnd");
                    }
                    break;
                default:
                    // Any other property name is handled by the base class, which supplies the old
                    // value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            #endregion
            return oldValue;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Renaming a mode renames its variable state too, so the two names stay matched as
            // AssociateVariableState first made them.
            if (propertyName == "Name" && AssociatedVariableState != null)
            {
                AssociatedVariableState.Name = Name;
            }
        }

        /// <summary>
        /// Provides an interface for concrete objects to write their properties.
        /// </summary>
        /// <remarks>Only properties should be written in this method.  Children should be written in WriteChildren.</remarks>
        /// <param name="writer">A data writer to write the properties with.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // A deleted mode writes only its Id. All other columns are written only for live
            // objects.
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Template ids are refreshed from the current parent before they are written, so
                // they reflect any change of parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("SortOrder", new int?(SortOrder));
                writer.Write("Name", Name);
                // The mode number comes from SortOrder; see GetModeNumber for the out-of-range
                // case.
                writer.Write("ModeNumber", GetModeNumber());
                writer.WriteDouble("LowEnd", LowEnd);
                writer.WriteDouble("HighEnd", HighEnd);
                // The processor columns are written next to the raw doubles, as Q8.7 for
                // temperature sensors or as truncated integers for other sensors.
                writer.Write("LowEnd_Processor", GetLevelValueForProcessor(LowEnd));
                writer.Write("HighEnd_Processor", GetLevelValueForProcessor(HighEnd));
                writer.Write("IsSystemMode", IsSystemMode);
                if (AssociatedVariableState != null)
                {
                    writer.Write("AssociatedVariableState", AssociatedVariableState.Id);
                }
                else
                {
                    // A missing association is written as an explicit null instead of leaving the
                    // column out.
                    writer.Write("AssociatedVariableState", (UInt32?)null);
                }
            }
        }

        internal byte GetModeNumber()
        {
            byte modeNumber = 0;
            // SortOrder 3 gives mode 3, while -1 or 256 falls outside a byte and gives 0.
            if (this.SortOrder >= 0 && this.SortOrder <= 255)
            {
                modeNumber = (byte)this.SortOrder;
            }
            return modeNumber;
        }

        /// <summary>
        /// Used to get the processor acceptible sensor values.
        /// </summary>
        /// <remarks>Send values in Q8.7 format for temperature sensors and the value as such for other sensors.
        /// </remarks>
        /// <param name="levelValue">Unit level value</param>
        /// <returns>Processor acceptable sensor value</returns>
        internal ushort GetLevelValueForProcessor(double levelValue)
        {
            // The choice comes from the parent manager, so the same limit value is encoded
            // differently for temperature sensors and for other sensors.
            if (this.TransferReadingsInQ87Format)
            {
                // Convert value to Q8.7 format
                return Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertToQ87Format(levelValue);
            }
            else
            {
                //Use the value as such
                return (ushort)levelValue;
            }
        }
        #endregion

        #region abstract methods

        /// <summary>
        /// Associates a variable state with a sensor mode based on the following algorithm
        /// if variable state with no sensor mode already exist, then assign to the already existing variablestate
        /// else create a new variable and assign it to the newly created variable state
        /// </summary>
        private void AssociateVariableState()
        {
            // Get a variable state which has no sensor mode, or create one if there is none
            VariableState vs = SensorEventHandler.AssociatedVariable.GetChildVariableStates().FirstOrDefault(vs1 => !vs1.HasAssignedSensorMode);

            // When every child state already has a sensor mode, a new state named after this mode
            // is added to the parent manager's variable.
            if (vs == null)
            {
                vs = SensorEventHandler.AssociatedVariable.AddNewVariableState(Name);
            }

            // If the variable state that we are going to assign to this sensor mode has a 
            // different name, then rename it to match the name of the sensor mode.  This can
            // occur if the existing variable state (no sensor mode) already existed and we
            // repurposed it rather than creating one.

            if (vs.Name != Name)
            {
                // A reused state may carry an older name, so it is renamed to match this mode.
                vs.Name = Name;
            }

            vs.AssignItemInternal(this);
        }

        #endregion

        #region IAssociationObject<SensorMode, VariableState> Members

        public VariableState AssociatedVariableState
        {
            get
            {
                if (associatedVariableState != null)
                {
                    // Reading Value may load the state through VariableState.Fetch on first
                    // access.
                    return associatedVariableState.Value;
                }
                return null;
            }
            private set
            {
                // Reuses the existing lazy reference when there is one; otherwise it wraps the
                // given state in a new reference.
                if (associatedVariableState != null)
                {
                    associatedVariableState.Value = value;
                }
                else
                {
                    associatedVariableState = new ReferenceLazyLoad<UInt32, Gulliver.Infrastructure.DomainObjectFramework.ObjectType, VariableState>(value);
                }
            }
        }

        void IAssociationObject<SensorMode, VariableState>.SetAssociationCallback(AssociationCallbackMethods<SensorMode, VariableState> callbackMethods)
        {
            // The unassign delegate is chosen at the moment of this call: NullUnassignDelegate
            // when there is no state, otherwise the current state's UnassignSensorMode. A later
            // change of state does not rebind it.
            callbackMethods.SetCallbackMethods(
                                            GetAssociatedVariableState,
                                            SetAssociatedVariableState,
                                            AssociatedVariableState == null ? callbackMethods.NullUnassignDelegate : AssociatedVariableState.UnassignSensorMode,
                                            LoadAssociatedVariableState);
        }

        private VariableState GetAssociatedVariableState()
        {
            return this.AssociatedVariableState;
        }

        private void SetAssociatedVariableState(VariableState newVariableState)
        {
            // The setter path marks the object dirty and raises a change, unlike
            // LoadAssociatedVariableState below, which assigns silently.
            if (this.AssociatedVariableState != newVariableState)
            {
                this.AssociatedVariableState = newVariableState;
                RaisePropertyChangeAndMarkDirty("AssociatedVariableState");
            }
        }

        private void LoadAssociatedVariableState(VariableState newVariableState)
        {
            if (this.AssociatedVariableState != newVariableState)
            {
                // Assigns without an event or dirty flag, so the link can be restored without
                // recording a change.
                this.AssociatedVariableState = newVariableState;
            }
        }

        #endregion

        #region Helpers
        public static double GetCelsiusValueInPointFivePrecision(double fahrenheit)
        {
            // Doubling, rounding and halving gives 0.5 steps: a converted 4.44 becomes 8.89,
            // rounds to 9, and halves to 4.5. Math.Round uses banker's rounding, so 0.25 doubles
            // to 0.5 and rounds to 0.
            return Math.Round(Convert.ToDouble(TemperatureConverter.GetAbsoluteCelsius(fahrenheit)) * 2) / 2;
        }

        public static double ConvertValueInTemperatureUnitsIfApplicable(double fahrenheit, bool isTemperatureUnitsApplicable)
        {
            if (isTemperatureUnitsApplicable)
            {
                return GetCelsiusValueInPointFivePrecision(fahrenheit);
            }

            // Banker's rounding applies here as well, so 2.5 gives 2 and 3.5 gives 4.
            return Math.Round(fahrenheit);
        }
        #endregion
    }
}
