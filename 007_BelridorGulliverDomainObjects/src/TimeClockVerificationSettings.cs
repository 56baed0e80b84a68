/*
 * Models the single time-clock verification setting an area can own, which links one daylight
 * sensor and optionally one verified time clock and holds a light-level threshold in lux.
 * Instances come into being two ways: Create wires a new one to its sensor, while FetchInternal
 * and InitializeFromDatabase rebuild stored rows, reuse cached objects and restore both
 * associations. A lazily filled static registry tracks every live instance and is kept in step by
 * the constructors, the database initializer and DeleteInternal. WriteProperties sends the
 * threshold both as stored lux and as ticks. TimeClockVerificationSettingsSingleChild lets the
 * owning area fetch, set or replace its one setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// This class represents the business entity "TimeClockVerificationSettings".
	/// </summary>
	public class TimeClockVerificationSettings : ProjectDomainObjectBase,
		IAssociationObject<TimeClockVerificationSettings, TimeClock>, IAssociationObject<TimeClockVerificationSettings, Sensor>, IObjectActivationState
	{
		#region Keys

		/// <summary>
		/// Stays null until a sensor is first assigned or loaded, so readers of
		/// LazyLoadedDayLightSensor must expect null.
		/// </summary>
		private ReferenceLazyLoad<UInt32, ObjectType, Sensor> dayLightSensor = null;

		/// <summary>
		/// Null means no time clock is verified yet; a stored row may legitimately have no time
		/// clock.
		/// </summary>
		private ReferenceLazyLoad<UInt32, ObjectType, TimeClock> verifiedTimeClock = null;

		/// <summary>
		/// Backing list for AllTimeClockVerificationSettings; it is left null until the first
		/// access or LoadAllObjectsFromDB creates it.
		/// </summary>
		private static IList<TimeClockVerificationSettings> allTimeClockVerificationSettings = null;

		#endregion Keys

		#region Class Properties

		/// <summary>
		/// Sensor light level to detect night in Lux if daylight sensor is being used 
		/// </summary>
		internal const UInt16 DefaultSensorLightLevelThreshold = 300;

		/// <summary>
		/// Default name for the TimeClockVerificationSettings
		/// </summary>
		internal const string TimeClockVerificationSettingsDefaultName = "TimeClockVerificationSettings";


		/// <summary>
		/// Sensor light level threshold minimum value.
		/// </summary>
		const UInt16 SensorThresholdMinValue = 0;

		/// <summary>
		/// Sensor light level threshold maximum value. Converts to 65279.9 ticks. 
		/// </summary>
		const UInt16 SensorThresholdMaxValue = 65279;


		/// <summary>
		/// Sensor light level threshold property name.
		/// </summary>
		const String SensorThresholdPropertyName = "SensorLightLevelThreshold";

		/// <summary>
		/// Time clock assignment property name. 
		/// </summary>
		const String TimeClockPropertyName = "VerifiedTimeClock";

		/// <summary>
		/// Day light sensor property name.
		/// </summary>
		const String SensorPropertyName = "DayLightSensor";

		/// <summary>
		/// Child object identifier property name.
		/// </summary>
		const String SensorIDPropertyName = "SensorID";

		/// <summary>
		/// Time clock object identifier property name.
		/// </summary>
		const String TimeClockIDPropertyName = "TimeClockID";

		/// <summary>
		/// Object type name.
		/// </summary>
		const String ObjectTypeNameForProcessor = "ObjectType";

		/// <summary>
		/// Database revision name.
		/// </summary>
		const String DatabaseRevisionPropertyName = "DatabaseRevision";

		/// <summary>
		/// Parent area identifier property name.
		/// </summary>
		const String ParentAreaIDPropertyName = "ParentAreaID";

		/// <summary>
		/// Propertyname for the parent ID on the writer.
		/// </summary>
		const String ParentAreaIDPropertyNameForProcessor = "ParentID";

		/// <summary>
		/// Propertyname for the parenttype on the writer.
		/// </summary>
		const string ParentObjectTypePropertNameForProcessor = "ParentType";

		/// <summary>
		/// Sortorder property name.
		/// </summary>
		const String SortOrderPropertyName = "SortOrder";

		/// <summary>
		/// Timeclock VS identifier property name.
		/// </summary>
		const String TimeClockVerificationSettingsIDName = "TimeClockVerificationSettingsID";

		/// <summary>
		/// Stored procedure name for time clock verification settings.
		/// </summary>
		const string StoredProcForSelectTimeClockVerificationSettings = "sel_TimeClockVS";

		/// <summary>
		/// Stored procedure input paramater name for time clock verification settings. 
		/// </summary>
		const string StoredProcInputParamaterName = "@InpTimeClockVSID";


		/// <summary>
		/// Name for the input parameter reader.
		/// </summary>
		private const string ReaderParameterName = "reader";


		/// <summary>
		/// Holds the value of the PUS sensor light level threshold property.
		/// </summary>
		private UInt16 sensorLightLevelThreshold = DefaultSensorLightLevelThreshold;


		/// <summary>
		/// Property name to store Lux to Tick(s) converted value to database.
		/// </summary>
		private const string SensorThresholdName = "SensorThreshold";

		/// <summary>
		/// Property name to store Lux to Tick(s) converted value to processor.
		/// </summary>
		private const string SensorThresholdName_Processor = "SensorThreshold_Processor";


		/// <summary>
		/// Property name for the "need to resend" property.
		/// </summary>
		private const string NeedsTransferPropertyName = "NeedsTransfer";



		/// <summary>
		/// Name for the list for all the associated time clock assignable object associations.
		/// </summary>
		private const string TimeClockAssignableObjectAssociationsListName = "ChildTimeclockAssignableObjectAssociations";

		/// <summary>
		/// TimeClock event list name.
		/// </summary>
		private const string TimeClockEventList = "TimeClockEvent";

		/// <summary>
		///  Holds the value of the actual load assignment action on this association.
		/// </summary>
		private const string PresetAssignmentAssignmentCommandTypePropertyName = "AssignmentCommandType";


		/// <summary>
		/// Property name to read/write ObjectActivationState
		/// </summary>
		private const string ObjectActivationStatePropertyName = "ObjectActivationState";

		/// <summary>
		/// Holds the value of the object activation state
		/// </summary>
		private ObjectActivationState objectActivationState;

		#endregion Class Properties

		#region Constructors

		/// <summary>
		/// Static constructor.
		/// </summary>
		static TimeClockVerificationSettings()
		{
			// The threshold range check (0 to 65279) is keyed by the same property name that
			// SetPropertyInternal passes to PreValidate, so both names must stay equal.
			RangeValidationRules<UInt16>.Create(typeof(TimeClockVerificationSettings), SensorThresholdPropertyName, I18NStringKey.TimeClock_TimeClockVerificationSettings_SensorThreshold, SensorThresholdMinValue, SensorThresholdMaxValue);
			TimeClockVerificationSettingsHasValidSensorAssigned.Create(typeof(TimeClockVerificationSettings));
			ValidateObjectActivationState.Create(typeof(TimeClockVerificationSettings), ObjectActivationStatePropertyName, I18NStringKey.ObjectActivationState_Error);
		}

		/// <summary>
		/// Default constructor - hide default padding
		/// </summary>
		private TimeClockVerificationSettings() { ObjectType = ObjectType.TimeClockVerificationSettings; }

		/// <summary>
		/// Constructs a new time clock verification setting instance
		/// </summary>
		/// <param name="belridorParent">the parent object (Area)</param>
		/// <param name="sensor">The day light sensor to which this will be applied</param>
		private TimeClockVerificationSettings(Area belridorParent, Sensor sensor)
			: base(ObjectType.TimeClockVerificationSettings, TimeClockVerificationSettingsDefaultName, belridorParent)
		{
			// Rejecting a null sensor before any linking keeps a half-built object out of the
			// sensor and out of the registry.
			if (sensor == null) 
				throw new BelridorInvalidArgumentException(I18NStringKey.CommonError_Null);
			
			// this will link the Sensor and set up the correct owner data
			sensor.AssignTimeClockVerificationSettings(this);

			// Runs after the sensor link so only a fully wired instance is registered; the
			// Contains check keeps the registry free of duplicates.
			if (!AllTimeClockVerificationSettings.Contains(this)) AllTimeClockVerificationSettings.Add(this);
		}

		#endregion Constructors

		#region Lazy loaded proeprties

		/// <summary>
		/// Wraps the sensor reference; the getter yields null when no wrapper exists yet.
		/// </summary>
		private Sensor LazyLoadedDayLightSensor
		{
			get => dayLightSensor?.Value;
			set
			{
				// An existing wrapper is reused and only its value replaced; a new wrapper is
				// built only on the first assignment.
				if (dayLightSensor != null)
					dayLightSensor.Value = value;
				else
					dayLightSensor = new ReferenceLazyLoad<UInt32, ObjectType, Sensor>(value);
			}
		}

		/// <summary>
		/// Same lazy-wrapper pattern as the sensor, for the verified time clock.
		/// </summary>
		private TimeClock LazyLoadedVerifiedTimeClock
		{
			get => verifiedTimeClock?.Value;
			set
			{
				if (verifiedTimeClock != null)
					verifiedTimeClock.Value = value;
				else
					verifiedTimeClock = new ReferenceLazyLoad<UInt32, ObjectType, TimeClock>(value);
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the sensor light level threshold property for these settings
		/// </summary>
		public UInt16 SensorLightLevelThreshold
		{
			get
			{
				return sensorLightLevelThreshold;
			}
			set
			{
				// The field is only ever written in SetPropertyInternal, which prevalidates the
				// value and marks the object dirty only when it changes.
				SetProperty(SensorThresholdPropertyName, value);
			}
		}


		///<summary>
		/// Property to read/write ObjectActivationState
		/// </summary>
		public ObjectActivationState ObjectActivationState
		{
			get { return objectActivationState; }
			// Routed the same way as the threshold, so the activation-state rule registered in the
			// static constructor is applied.
			set { SetProperty(ObjectActivationStatePropertyName, value); }
		}

		/// <summary>
		/// Gets the DAYLIGHTING day light sensor for this time clock
		/// </summary>
		public Sensor DayLightSensor => LazyLoadedDayLightSensor;

		/// <summary>
		/// Gets the sensorLightLevelThreshold value converted from Lux to Tick(s) that goes to processor
		/// </summary>
		public UInt16 SensorThresholdToTransfer => LightIntensityUnitConverter.ConvertLuxToTicks(SensorLightLevelThreshold, SensorTypes.EnergiPuckLightLevel);

		/// <summary>
		/// Gets the time clock verified by these settings
		/// </summary>
		public TimeClock VerifiedTimeClock => LazyLoadedVerifiedTimeClock;

		#endregion Public Properties


		#region Overridden public properties

		/// <summary>
		/// PropertyChange the reference property.
		/// </summary>
		protected override void OnNeedsTransferChanged()
		{
			base.OnNeedsTransferChanged();
			// Raises a NeedsTransfer property-change event after the base handling, so bound views
			// refresh the transfer flag.
			OnPropertyChanged(NeedsTransferPropertyName);
		}

		#endregion

		#region Private class Properties

		private static IList<TimeClockVerificationSettings> AllTimeClockVerificationSettings
		{
			get
			{
				// The first access creates the list and then asks the cache loader for every
				// stored setting of this type.
				if (allTimeClockVerificationSettings == null)
				{
					// The list is assigned before loading starts, so any re-entry into this getter
					// during loading sees a non-null list and does not begin loading again.
					allTimeClockVerificationSettings = new List<TimeClockVerificationSettings>();
					CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.TimeClockVerificationSettings);
				}

				return allTimeClockVerificationSettings;
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Association setter used by the time-clock callbacks; assigning null clears the link.
		/// </summary>
		private void SetAssociatedTimeClock(TimeClock newTimeClock)
		{
			// Marks the object dirty only on a real change, so reassigning the same time clock
			// does not flag it for saving.
			if (LazyLoadedVerifiedTimeClock != newTimeClock)
			{
				LazyLoadedVerifiedTimeClock = newTimeClock;
				RaisePropertyChangeAndMarkDirty(TimeClockPropertyName);
			}
		}

		/// <summary>
		/// Load path used while the association is rebuilt from the database; it sets the reference
		/// without raising change events or marking the object dirty.
		/// </summary>
		private void LoadAssociatedTimeClock(TimeClock newTimeClock) => LazyLoadedVerifiedTimeClock = newTimeClock;

		public TimeClock GetAssociatedTimeClock() => LazyLoadedVerifiedTimeClock;

		private void SetAssociatedDayLightSensor(Sensor newSensor)
		{
			// A null sensor is ignored, so this path can replace the sensor but never clear it.
			if (LazyLoadedDayLightSensor != newSensor && newSensor != null)
			{
				LazyLoadedDayLightSensor = newSensor;

				RaisePropertyChangeAndMarkDirty(SensorPropertyName);
			}

		}

		private void LoadAssociatedSensor(Sensor newSensor) => LazyLoadedDayLightSensor = newSensor;

		public Sensor GetAssociatedDayLightSensor() => LazyLoadedDayLightSensor;

		/// <summary>
		/// Hands the association framework its get, set, unassign and load delegates; the unassign
		/// delegate is chosen at the moment of this call, from whichever time clock is assigned
		/// then, or the null delegate when none is.
		/// </summary>
		void IAssociationObject<TimeClockVerificationSettings, TimeClock>.SetAssociationCallback(AssociationCallbackMethods<TimeClockVerificationSettings, TimeClock> callbackMethods)
			=> callbackMethods.SetCallbackMethods(GetAssociatedTimeClock, SetAssociatedTimeClock, LazyLoadedVerifiedTimeClock == null ? callbackMethods.NullUnassignDelegate : LazyLoadedVerifiedTimeClock.UnassignItemInternal, LoadAssociatedTimeClock);

		/// <summary>
		/// Same wiring for the sensor association, with the unassign target fixed from the sensor
		/// assigned when the callback is set.
		/// </summary>
		void IAssociationObject<TimeClockVerificationSettings, Sensor>.SetAssociationCallback(AssociationCallbackMethods<TimeClockVerificationSettings, Sensor> callbackMethods)
			=> callbackMethods.SetCallbackMethods(GetAssociatedDayLightSensor, SetAssociatedDayLightSensor, LazyLoadedDayLightSensor == null ? callbackMethods.NullUnassignDelegate : LazyLoadedDayLightSensor.UnassignItemInternal, LoadAssociatedSensor);

		protected override void DeleteInternal()
		{
			// Leaves the registry before the base delete runs, so GetAll no longer returns an
			// object that is being deleted.
			AllTimeClockVerificationSettings.Remove(this);
			base.DeleteInternal();
		}

		protected override void DeleteDescendants()
		{
			// nothing to do
		}

		#endregion

		#region static fetch methods

		/// <summary>
		/// Decides which processors receive this object, based on the product type and the daylight
		/// sensor's processors.
		/// </summary>
		public override void CompileProcessorsToTransferTo()
		{
			if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
			{
				// For that product type the object is registered by Id alone, with no processor
				// list or master processor.
				ObjectToProcessorMap.Add(Id);
			}
			else
			{
				// Null-conditional reads cover a sensor that is already gone; both values then
				// become null and the Id-only branch is taken.
				ReadOnlyCollection<uint> ProcessorsToTransferTo = this.LazyLoadedDayLightSensor?.ProcessorsToTransferToIds;
				uint? MasterProcessor = this.LazyLoadedDayLightSensor?.MasterProcessorId;
					/*
					 DevNotes: 
					 processor ids are empty if the sensor is not connected to an HWQS
					 MasterProcessor will be set by the sensor's CompileProcessorsToTransferTo call when the sensor is attached to an HWQS
						if sensor not attached, no need to transfer this object anyway as it will delete the task

					 DayLightSensor can be null if the sensor it is associated with is marked for deletion (this object is between delete and truly deleted), 
					  in which case, don't need to transfer this object anyway as it will delete the task
					 */

				if (ProcessorsToTransferTo != null && ProcessorsToTransferTo.Count > 0 && MasterProcessor != null)
					ObjectToProcessorMap.Add(this, ProcessorsToTransferTo, MasterProcessor);
				else
					ObjectToProcessorMap.Add(Id);
			}
		}

		/// <summary>
		/// Initializes this object from a database fetch.
		/// </summary>
		/// <param name="reader">The reader containing the row data.</param>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// tell parent not to update this child until it has been fully initialized
			SuppressEvent = true;

			// The id is set first because the cache, the where-used record and later lookups are
			// all keyed by it.
			id = GetTimeClockVerificationSettingsIDFromReader(reader);

			var pk = reader.GetNotNullUInt32("WhereUsedId");
			SetWhereUsed(pk);

			name = TimeClockVerificationSettingsDefaultName;

			// The parent area is not loaded here; it is wrapped with Area.Fetch so it loads on
			// first use.
			SetParent(new ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentAreaIDPropertyName),
			new ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>.TypeFetchMethod(Area.Fetch)));


			// These assignments write backing fields directly, bypassing SetProperty, so loading
			// neither runs validation nor marks the object dirty.
			databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);
			sortOrder = reader.GetInt32(SortOrderPropertyName).Value;
			// The stored value is the lux threshold; the tick value sent to processors is computed
			// again on each write.
			sensorLightLevelThreshold = reader.GetUInt16(SensorThresholdName).Value;
			needsTransfer = reader.GetBool(NeedsTransferPropertyName);
			// The activation state is stored as a byte and cast straight back to the enum.
			objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);

			// because this is an initialize from object, newly created object is old until modified
			MarkOld();

			// The object is cached before the sensor and time clock are touched, so if their
			// association setup fetches this id, FetchInternal returns this instance instead of
			// building a second one.
			Cache.GetCache().Add(this);

			// now initialize and register all children

			// load the sensors
			var obj = Sensor.Fetch(reader.GetNotNullUInt32(SensorIDPropertyName));

			// will initialize the association
			if (obj != null && !obj.IsDeleted)
			{
				// Called only for its side effect; a missing or deleted sensor leaves the sensor
				// association unset.
				obj.GetAssignedTimeClockVerificationSettings();
			}

			// A null time-clock column means no clock is verified, and that association is
			// skipped.
			if (reader.GetUInt32(TimeClockIDPropertyName).HasValue)
			{
				// load the Time Clock
				var timeClock = TimeClock.Fetch(reader.GetUInt32(TimeClockIDPropertyName).Value);

				// will initialize this association
				if (timeClock != null && !timeClock.IsDeleted)
				{
					// Return value discarded; like the sensor call, it is made only to rebuild the
					// association.
					timeClock.GetAssignedTimeClockVerificationSettingsAssociations();
				}
			}


			// Events resume only after every field and association has been restored.
			SuppressEvent = false;

			// Added to the registry last, after the object is fully initialized.
			if (!AllTimeClockVerificationSettings.Contains(this)) AllTimeClockVerificationSettings.Add(this);
		}

		#endregion

		#region write properties for processor

		/// <summary>
		/// Writes the properties to a writer for transfer to a processor.
		/// </summary>
		/// <param name="writer">The writer.</param>
		internal override void WriteProperties(IWriter writer)
		{
			// Id and NeedsTransfer are always written; a deleted object sends only these two
			// values.
			writer.Write("Id", Id);

			if (!IsDeleted)
			{
				writer.Write("WhereUsedId", this.GetWhereUsedId());
				writer.Write(ObjectTypeNameForProcessor, (UInt16)ObjectType);
				writer.Write(ParentAreaIDPropertyNameForProcessor, BelridorParent.Id);
				writer.Write(ParentObjectTypePropertNameForProcessor, (UInt16)ObjectType.Area);
				writer.Write(SortOrderPropertyName, SortOrder);
				// With no verified time clock, an explicit null is written instead of leaving the
				// field out.
				if (LazyLoadedVerifiedTimeClock != null)
					writer.Write(TimeClockIDPropertyName, LazyLoadedVerifiedTimeClock.Id);
				else
					writer.Write(TimeClockIDPropertyName, default(int?));
				writer.Write(SensorIDPropertyName, LazyLoadedDayLightSensor.Id);
				// The threshold goes out twice: the raw lux value under the database name, and the
				// tick value under the processor name.
				writer.Write(SensorThresholdName, this.SensorLightLevelThreshold);
				writer.Write(SensorThresholdName_Processor, this.SensorThresholdToTransfer);
				writer.Write(DatabaseRevisionPropertyName, DatabaseRevision);
				writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
			}

			writer.Write(NeedsTransferPropertyName, NeedsTransfer);

		}

		#endregion

		#region internal methods

		/// <summary>
		/// sets the value of the object identified by the propertyname to propertyvalue
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="propertyValue"></param>
		public override object SetPropertyInternal(string propertyName, Object propertyValue)
		{
			// prevalidate the set call
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

			// Returns the previous value in every case; when the new value equals the current one
			// nothing is marked dirty.
			switch (propertyName)
			{
				case SensorThresholdPropertyName:
					object oldValue = this.SensorLightLevelThreshold;
					// Unboxing requires the boxed value to be exactly UInt16, otherwise an
					// InvalidCastException is thrown.
					UInt16 newValue = (UInt16)propertyValue;
					if (this.sensorLightLevelThreshold != newValue)
					{
						this.sensorLightLevelThreshold = newValue;
						RaisePropertyChangeAndMarkDirty(SensorThresholdPropertyName);
					}
					return oldValue;

				case ObjectActivationStatePropertyName:
					oldValue = this.ObjectActivationState;
					ObjectActivationState newState = (ObjectActivationState)propertyValue;
					if (this.ObjectActivationState != newState)
					{
						this.objectActivationState = newState;
						RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
					}
					return oldValue;

				default:
					// Any other property name, such as Name, falls through to the base class.
					return base.SetPropertyInternal(propertyName, propertyValue);
			}

		}

		/// <summary>
		/// Only the id is read first, so a cached object is reused and the rest of the row is
		/// ignored.
		/// </summary>
		internal static TimeClockVerificationSettings CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) => FetchInternal(GetTimeClockVerificationSettingsIDFromReader(reader), reader);

		internal static TimeClockVerificationSettings Create(Area belridorParent, Sensor sensor) => new TimeClockVerificationSettings(belridorParent, sensor);

		/// <summary>
		/// Throws through .Value if the id column is null.
		/// </summary>
		public static uint GetTimeClockVerificationSettingsIDFromReader(IBelridorDataReader reader)
		{
			return reader.GetUInt32(TimeClockVerificationSettingsIDName).Value;
		}

		/// <summary>
		/// This returns a TimeClockVerification identified by the passed in id
		/// </summary>
		/// <param name="id">the id of the time clock verification to return</param>
		/// <param name="reader"> Data reader </param>
		/// <returns>A time clock verification identified by id</returns>
		private static TimeClockVerificationSettings FetchInternal(UInt32 id, IBelridorDataReader reader)
		{
			// Objects already queued in the DeleteManager are reported as absent even if they are
			// still cached.
			if (DeleteManager.IsContained(ObjectType.TimeClockVerificationSettings, id))
				return null;

			TimeClockVerificationSettings obj = Cache.GetCache().Get(ObjectType.TimeClockVerificationSettings, id) as TimeClockVerificationSettings;
			if (obj == null)
			{
				// The private constructor leaves fields at their defaults; they are filled either
				// from the given reader row or by DBFetch with its own query.
				obj = new TimeClockVerificationSettings();
				if (reader == null)
					obj.DBFetch(id);
				else
					obj.InitializeFromDatabase(reader);
			}

			return DomainObjectBase.ValidateAndReturn(obj);
		}

		/// <summary>
		/// This returns a TimeClockVerification identified by the passed in id
		/// </summary>
		/// <param name="id">the id of the time clock verification to return</param>
		/// <returns>A time clock verification identified by id</returns>
		public static TimeClockVerificationSettings Fetch(UInt32 id) => FetchInternal(id, null);

		/// <summary>
		/// Fetches this object from the database
		/// </summary>
		/// <param name="id">the id of the object to fetch</param>
		protected void DBFetch(UInt32 id)
		{
			using (var provider = DataAccessManager.NewProjectProvider(StoredProcForSelectTimeClockVerificationSettings))
			{
				provider.Add(StoredProcInputParamaterName, id);
				var reader = provider.ExecuteReader();
				// Only the first row of the query result is read.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		/// <summary>
		/// Loads all objects from db.
		/// </summary>
		/// <param name="reader">Instance of reader.</param>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			// Null args check
			if (reader == null)
				throw new BelridorInvalidArgumentException(I18NStringKey.CommonError_ArgumentCannotBeNull, ReaderParameterName);

			// Walks every result set the reader holds; within each set, every row is created or
			// taken from the cache.
			do
			{
				// Allocate memory to the cache
				allTimeClockVerificationSettings = (allTimeClockVerificationSettings ?? new List<TimeClockVerificationSettings>());

				while (reader.Read())
				{
					// Initialize those objects
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
			}
			while (reader.NextResult());
		}

		/// <summary>
		/// A utility method to determine if a sensor is capable of being a time clock /photocell sensor.  
		/// </summary>
		/// <param name="sensorBase">
		/// The Sensor base to check for compatibility.
		/// </param>
		/// <returns>
		/// True if it can be used as a time clock sensor, false otherwise.
		/// </returns>
		public static bool IsSensorCompatibleForTimeClockVerificationSetting(SensorBase sensorBase)
		{
			bool isSensorCompatible = false;

			// Only the concrete Sensor type qualifies; other SensorBase kinds always return false.
			if (sensorBase is Sensor)
			{
				Sensor sensor = (Sensor)sensorBase;

				// Check if the sensor is of type daylight and is connected
				if (sensor.IsDaylightSensor && sensor.SensorConnectionAssignedTo != null && (sensor.SensorConnectionAssignedTo.BelridorParent as DomainDeviceBase).LinkNodeOnControllingProcessor != null)
				{
					isSensorCompatible = true;
				}
			}
			return isSensorCompatible;
		}

		/// <summary>
		/// This method returns an enumerable collection of time clock verification settings.
		/// </summary>
		/// <returns>An enumerable collection of time clock verification settings.</returns>
		public static IEnumerable<TimeClockVerificationSettings> GetAll() => AllTimeClockVerificationSettings;

		#endregion

		#region V2

		/// <summary>
		/// Add Or Update the time clock verification settings of an area
		/// </summary>
		/// <param name="areaId">Area Id</param>
		/// <param name="sensorId">Sensor Id</param>
		/// <param name="timeClockId">TimeClock Id</param>
		/// <param name="thresholdValue">threshold Value</param>
		public static TimeClockVerificationSettings AddUpdateTimeClockVerificationSettings(UInt32 areaId, UInt32 sensorId, UInt32? timeClockId, UInt16 thresholdValue)
		{
			Area area = Area.Fetch(areaId);
			Sensor sensor = Sensor.Fetch(sensorId);

			// Create-or-update entry point; after this call the area's setting is the one whose
			// threshold and time clock are applied below.
			area.CreateTimeClockVerificationSettings(sensor);

			// Set through the public property, so the 0 to 65279 range rule applies.
			area.TimeClockVerificationSettings.SensorLightLevelThreshold = thresholdValue;

			// A null timeClockId leaves any current time clock assignment as it is; it does not
			// clear it.
			if (timeClockId != null)
			{
				TimeClock timeClock = TimeClock.Fetch((uint)timeClockId);

				// The clock is assigned only when none is set or a different one is, so repeating
				// the call with the same ids does not reassign it.
				if (area.TimeClockVerificationSettings.VerifiedTimeClock == null || timeClock != area.TimeClockVerificationSettings.VerifiedTimeClock)
				{
					timeClock.AssignTimeClockVerificationSettings(area.TimeClockVerificationSettings);
				}
			}

			return area.TimeClockVerificationSettings;
		}

		/// <summary>
		/// Deletes the time clock verification settings.
		/// </summary>
		/// <param name="areaId">Area Id</param>
		public static void DeleteTimeClockVerificationSettings(UInt32 areaId)
		{
			// Looks up the area's setting and deletes it, which also removes it from the registry
			// through DeleteInternal.
			Area.Fetch(areaId).TimeClockVerificationSettings.Delete();
		}

		#endregion
	}

	#region Single Child

	/// <summary>
	/// This class represents a single child of type time clock verification settings managed by its parent area.
	/// </summary>
	internal class TimeClockVerificationSettingsSingleChild : DomainObjectSingleChildBase<TimeClockVerificationSettings, Area>
	{
		/// <summary>
		/// Name for stored proc
		/// </summary>
		private const string StoredProcNameForSelectChildsInArea = "sel_TimeClockVSInArea";

		/// <summary>
		/// Stored procedure input parameter name - Area Id
		/// </summary>
		private const string StoredProcInputParameterName = "@InpParentAreaID";

		/// <summary>
		/// Constructs a new instance of this class.
		/// </summary>
		/// <param name="parent">Parent of this class.</param>
		public TimeClockVerificationSettingsSingleChild(Area parent) : base(parent, "TimeClockVerificationSettings") { }

		/// <summary>
		/// Fetches objects from the database which will be loaded as children of the owner area.
		/// </summary>
		public override void Fetch()
		{
			// A new, unsaved area has no stored rows, so the query is skipped.
			if (Owner.IsNew)
				return;

			using (var provider = DataAccessManager.NewProjectProvider(StoredProcNameForSelectChildsInArea))
			{
				provider.Add(StoredProcInputParameterName, Owner.Id);

				var reader = provider.ExecuteReader();

				// The owner's current flag is saved and restored afterwards, so an outer caller
				// that had already suppressed list events keeps that state.
				bool suppressListChangedEvent = Owner.SuppressListChangedEvent;
				Owner.SuppressListChangedEvent = true;

				while (reader.Read())
				{
					// Each row goes through the cache-aware factory, so an already loaded setting
					// is reused rather than duplicated.
					var obj = TimeClockVerificationSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
					this.Set(obj);
				}

				Owner.SuppressListChangedEvent = suppressListChangedEvent;
			}
		}

		/// <summary>
		/// Sets the "sensor" passed as the only child of owner area. 
		/// </summary>
		/// <param name="sensor"> Sensor. </param>
		/// <returns>Time clock verification settings instance.</returns>
		public TimeClockVerificationSettings SetNew(Sensor sensor)
		{
			// Create links the sensor and registers the new object before it is set as the area's
			// child.
			TimeClockVerificationSettings timeClockVerificationSettings = TimeClockVerificationSettings.Create(Owner, sensor);
			Set(timeClockVerificationSettings);

			return timeClockVerificationSettings;
		}

		/// <summary>
		/// Replace the current child with a new one. 
		/// </summary>
		/// <param name="sensor"> Sensor. </param>
		/// <returns>Time clock verification settings instance.</returns>
		public TimeClockVerificationSettings ReplaceNew(Sensor sensor)
		{
			TimeClockVerificationSettings timeClockVerificationSettings = TimeClockVerificationSettings.Create(Owner, sensor);
			// Same construction as SetNew, but the existing child is replaced instead of set.
			Replace(timeClockVerificationSettings);

			return timeClockVerificationSettings;
		}
	}
	#endregion
}
