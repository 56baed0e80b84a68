/*
 * Holds one set of lighting automation criteria: a guest presence-detection mode, an automation
 * flag, start and end times of day with offsets, a start and end month/day range, and one attached
 * programming model. Public setters hand a property name to SetProperty, and SetPropertyInternal
 * prevalidates the value, stores it only when it differs and raises a change that marks the object
 * dirty. New objects come from the internal Create factories. Stored ones come through
 * FetchInternal, which checks the delete list and the cache before reading a row, and
 * WriteProperties writes the same columns back. Public change methods wrap their Internal
 * counterparts in commands.
 */
#define TRACE
using System.Text;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

	public class RentableSpaceProgrammingCriteria : ProjectDomainObjectBase, IProgrammableItem
	{
		/// <summary>
		/// Used only by FetchInternal before InitializeFromDatabase fills the fields; it sets
		/// ObjectType itself because no base constructor taking the type runs here.
		/// </summary>
		private RentableSpaceProgrammingCriteria()
		{
			ObjectType = (ObjectType)402;
		}

		/// <summary>
		/// Leaves every field at its default and attaches no programming model; the container is
		/// created lazily on first access.
		/// </summary>
		private RentableSpaceProgrammingCriteria(string name, ProjectDomainObjectBase belridorParent)
			: base((ObjectType)402, name, belridorParent)
		{
		}

		/// <summary>
		/// Unlike the two-argument constructor, this one creates the container at once and gives it
		/// a single-action model from the factory, so SingleActionProgrammingModel has a model to
		/// cast right after creation.
		/// </summary>
		private RentableSpaceProgrammingCriteria(string name, ProjectDomainObjectBase belridorParent, PresenceDetectionProgrammingType presenceDetectionProgrammingType)
			: base((ObjectType)402, name, belridorParent)
		{
			GuestPresenceDetectionProgrammingType = presenceDetectionProgrammingType;
			programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
			ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.SingleActionProgrammingModel);
		}

		static RentableSpaceProgrammingCriteria()
		{
			// Runs once per type load and registers the start-time validation against
			// UpdateRSProgrammingCriteriaTimeCommand, the command that
			// UpdateProgrammingCriteriaTime executes.
			RSProgrammingCriteriaStartTimeValidation.Create(typeof(UpdateRSProgrammingCriteriaTimeCommand), typeof(RentableSpaceProgrammingCriteria), I18NStringKey.Room_Tracking_Programming_Criteria_Validation_Message);
		}

		/// <summary>
		/// Each setter passes its name as a string; it must match a case in SetPropertyInternal, or
		/// the value falls through to the base implementation.
		/// </summary>
		public PresenceDetectionProgrammingType GuestPresenceDetectionProgrammingType
	{
		get
		{
			return guestPresenceDetectionProgrammingType;
		}
		set
		{
			SetProperty("GuestPresenceDetectionProgrammingType", value);
		}
	}

		public bool? IsAutomationEnabled
		{
			get
			{
				return isAutomationEnabled;
			}
			set
			{
				SetProperty("IsAutomationEnabled", value);
			}
		}

		/// <summary>
		/// Null means no start time, and GetTimeStandard then returns null. Loaded values come from
		/// a UInt16 column, while the offsets are read as Int32 and may be negative.
		/// </summary>
		public int? TimeOfDayStartTime
		{
			get
			{
				return timeOfDayStartTime;
			}
			set
			{
				SetProperty("TimeOfDayStartTime", value);
			}
		}

		public int? TimeOfDayStartOffset
		{
			get
			{
				return timeOfDayStartOffset;
			}
			set
			{
				SetProperty("TimeOfDayStartOffset", value);
			}
		}

		public int? TimeOfDayEndTime
		{
			get
			{
				return timeOfDayEndTime;
			}
			set
			{
				SetProperty("TimeOfDayEndTime", value);
			}
		}

		public int? TimeOfDayEndOffset
		{
			get
			{
				return timeOfDayEndOffset;
			}
			set
			{
				SetProperty("TimeOfDayEndOffset", value);
			}
		}

	/// <summary>
	/// The month/day range fields are stored and written as given; nothing in this class checks
	/// that a month or day is in range.
	/// </summary>
	public int? StartMonthOfYear
	{
		get
		{
			return startMonthOfYear;
		}
		set
		{
			SetProperty("StartMonthOfYear", value);
		}
	}

	public int? StartDayOfMonth
	{
		get
		{
			return startDayOfMonth;
		}
		set
		{
			SetProperty("StartDayOfMonth", value);
		}
	}

	public int? EndMonthOfYear
	{
		get
		{
			return endMonthOfYear;
		}
		set
		{
			SetProperty("EndMonthOfYear", value);
		}
	}

	public int? EndDayOfMonth
	{
		get
		{
			return endDayOfMonth;
		}
		set
		{
			SetProperty("EndDayOfMonth", value);
		}
	}

		/// <summary>
		/// Never returns null, so objects built by the parameterless or two-argument constructor
		/// still get a container on first use.
		/// </summary>
		private ProgrammingModelContainer ProgrammingModelContainer
		{
			get
			{
				if (programmingModelContainer == null)
				{
					programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
				}
				return programmingModelContainer;
			}
		}

		public ProgrammingModel ProgrammingModel
		{
			get
			{
				return ProgrammingModelContainer.ProgrammingModel;
			}
			set
			{
				SetProperty("ProgrammingModel", value);
			}
		}

		/// <summary>
		/// Null when the current model is of another type, such as the one made by
		/// CreateSimpleConditionalProgrammingModel.
		/// </summary>
		public SingleActionProgrammingModel SingleActionProgrammingModel => ProgrammingModelContainer.ProgrammingModel as SingleActionProgrammingModel;

		/// <summary>
		/// Null when no programming model is attached.
		/// </summary>
		public uint? ProgrammingModelID => ProgrammingModel?.Id;

		public void UpdateProgrammingCriteriaTime(CriteriaTimeRange timeToUpdate, int? minutes, int? offset)
		{
			UpdateRSProgrammingCriteriaTimeCommand c = new UpdateRSProgrammingCriteriaTimeCommand(this, timeToUpdate, minutes, offset);
			c.Execute();
		}

		/// <summary>
		/// Any value other than StartTime updates the end pair. Example: (StartTime, 480, 15) sets
		/// TimeOfDayStartTime to 480 and TimeOfDayStartOffset to 15 and leaves both end fields
		/// unchanged.
		/// </summary>
		internal void UpdateProgrammingCriteriaTimeInternal(CriteriaTimeRange timeToUpdate, int? minutes, int? offset)
		{
			if (timeToUpdate == CriteriaTimeRange.StartTime)
			{
				TimeOfDayStartTime = minutes;
				TimeOfDayStartOffset = offset;
				return;
			}
			TimeOfDayEndTime = minutes;
			TimeOfDayEndOffset = offset;
		}

		/// <summary>
		/// The presence type stays at its StandardEntry default and no programming model is
		/// created.
		/// </summary>
		internal static RentableSpaceProgrammingCriteria Create(string name, ProjectDomainObjectBase belridorParent)
		{
			return new RentableSpaceProgrammingCriteria(name, belridorParent);
		}

		internal static RentableSpaceProgrammingCriteria Create(string name, ProjectDomainObjectBase belridorParent, PresenceDetectionProgrammingType presenceDetectionProgrammingType)
		{
			return new RentableSpaceProgrammingCriteria(name, belridorParent, presenceDetectionProgrammingType);
		}

		/// <summary>
		/// Passes a null reader so FetchInternal runs the select procedure itself.
		/// </summary>
		public static RentableSpaceProgrammingCriteria Fetch(uint id)
		{
			return FetchInternal(id, (IBelridorDataReader)null);
		}

		/// <summary>
		/// The reader must already be positioned on a row; the id is taken from that row.
		/// </summary>
		internal static RentableSpaceProgrammingCriteria CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			return FetchInternal(GetObjectIdFromReader(reader), reader);
		}

		private static uint GetObjectIdFromReader(IBelridorDataReader reader)
		{
			// Throws if the ID column is null, because Value is read from the nullable result.
			return reader.GetUInt32("RentableSpaceProgrammingCriteriaID").Value;
		}

		private static RentableSpaceProgrammingCriteria FetchInternal(uint id, IBelridorDataReader reader)
		{
			// An object on the delete list returns null even when it is still cached.
			if (DeleteManager.IsContained((ObjectType)402, id))
			{
				return null;
			}
			// On a cache hit the reader row is ignored, so the cached fields are not refreshed
			// from it.
			RentableSpaceProgrammingCriteria rentableSpaceProgrammingCriteria = (RentableSpaceProgrammingCriteria)Cache.GetCache().Get((ObjectType)402, id);
			if (rentableSpaceProgrammingCriteria == null)
			{
				rentableSpaceProgrammingCriteria = new RentableSpaceProgrammingCriteria();
				if (reader == null)
				{
					using IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_RentableSpaceProgrammingCriteria");
					dBProvider.Add("@RentableSpaceProgrammingCriteriaID", (uint?)id);
					reader = dBProvider.ExecuteReader();
					// When no row comes back, the object keeps its constructor defaults and is not
					// cached, since only InitializeFromDatabase adds it to the cache.
					if (reader.Read())
					{
						rentableSpaceProgrammingCriteria.InitializeFromDatabase(reader);
					}
				}
				else
				{
					rentableSpaceProgrammingCriteria.InitializeFromDatabase(reader);
				}
			}
			return DomainObjectBase.ValidateAndReturn(rentableSpaceProgrammingCriteria);
		}

		/// <summary>
		/// Walks every row of every result set; each row goes through the cache check, so an id
		/// that repeats is built only once.
		/// </summary>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.Exception_SupplyArgumentAs, "reader");
			}
			while (true)
			{
				while (reader.Read())
				{
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
				if (!reader.NextResult())
				{
					break;
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Saves the caller's SuppressEvent value and restores it afterwards, instead of
			// forcing it back to false.
			bool suppressEvent = SuppressEvent;
			SuppressEvent = true;
			// Fields are assigned directly, which skips prevalidation and change events.
			id = reader.GetUInt32("RentableSpaceProgrammingCriteriaID").Value;
			name = reader.GetNotNullString("Name");
			// Called before the later columns are read, so a row with an unsupported parent type
			// throws with only id and name set.
			SetParent((ObjectType)reader.GetUInt32("ParentType").Value, reader.GetUInt32("ParentID"));
			sortOrder = reader.GetInt32("SortOrder").Value;
			isAutomationEnabled = reader.GetNullableBool("IsAutomationEnabled");
		timeOfDayStartTime = (int?)reader.GetUInt16("TimeOfDayStartTime");
		timeOfDayStartOffset = reader.GetInt32("TimeOfDayStartOffset");
		timeOfDayEndTime = (int?)reader.GetUInt16("TimeOfDayEndTime");
		timeOfDayEndOffset = reader.GetInt32("TimeOfDayEndOffset");
		startMonthOfYear = (int?)reader.GetUInt16("StartMonthOfYear");
		startDayOfMonth = (int?)reader.GetUInt16("StartDayOfMonth");
		endMonthOfYear = (int?)reader.GetUInt16("EndMonthOfYear");
		endDayOfMonth = (int?)reader.GetUInt16("EndDayOfMonth");
			guestPresenceDetectionProgrammingType = PresenceDetectionProgrammingType.FromID(reader.GetNotNullInt32("GuestPresenceDetectionProgrammingType"));
			MarkOld();
			// A row without an Xid gets a newly generated one, with suppress set.
			xid = reader.GetString("Xid");
			if (xid == null)
			{
				generateXID(suppressEvent: true);
			}
			SuppressEvent = suppressEvent;
			// The object is cached after SuppressEvent is restored and before its programming
			// model is fetched.
			Cache.GetCache().Add(this);
			// Only rows with a ProgrammingModelID fetch a model and subscribe the preset handler.
			uint? num = reader.GetUInt32("ProgrammingModelID");
			if (num.HasValue)
			{
				ProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("ProgrammingModelID").Value);
				ProgrammingModel.PropertyChanged += SAPMPreset_PropertyChanged;
			}
		}

		protected override void SetParent(ObjectType parentObjectType, uint? parentID)
		{
			// Accepts only parent type 400, loaded lazily through RentableSpace.Fetch; any other
			// type throws.
			if (parentObjectType == (ObjectType)400)
			{
				SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, (ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod)RentableSpace.Fetch));
				return;
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.Exception_ParentIDTypeModelLoad, parentObjectType, ObjectType);
		}

		protected override void DeleteDescendants()
		{
			// The getter never returns null, so the container is always cleared.
			ProgrammingModelContainer?.Clear();
		}

		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// Prevalidation runs before the switch for every property name, including the ones
			// passed to the base class.
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			object result;
			switch (propertyName)
			{
				case "GuestPresenceDetectionProgrammingType":
				{
					// Each case returns the previous value and raises a change only when the new
					// value differs, so setting an equal value leaves the object clean.
					result = GuestPresenceDetectionProgrammingType;
					PresenceDetectionProgrammingType presenceDetectionProgrammingType = (PresenceDetectionProgrammingType)propertyValue;
					// Compares references, so two distinct instances with the same ID count as a
					// change.
					if ((object)guestPresenceDetectionProgrammingType != presenceDetectionProgrammingType)
					{
						guestPresenceDetectionProgrammingType = presenceDetectionProgrammingType;
						RaisePropertyChangeAndMarkDirty("GuestPresenceDetectionProgrammingType");
					}
					break;
				}
				case "IsAutomationEnabled":
				{
					result = IsAutomationEnabled;
					// A null value becomes a null bool?, and a boxed value of another type throws
					// InvalidCastException.
					bool? val10 = (bool?)propertyValue;
					if (isAutomationEnabled != val10)
					{
						isAutomationEnabled = val10;
						RaisePropertyChangeAndMarkDirty("IsAutomationEnabled");
					}
					break;
				}
				case "TimeOfDayStartTime":
				{
					result = TimeOfDayStartTime;
					int? val6 = (int?)propertyValue;
					if (timeOfDayStartTime != val6)
					{
						timeOfDayStartTime = val6;
						RaisePropertyChangeAndMarkDirty("TimeOfDayStartTime");
					}
					break;
				}
				case "TimeOfDayStartOffset":
				{
					result = TimeOfDayStartOffset;
					int? val5 = (int?)propertyValue;
					if (timeOfDayStartOffset != val5)
					{
						timeOfDayStartOffset = val5;
						RaisePropertyChangeAndMarkDirty("TimeOfDayStartOffset");
					}
					break;
				}
				case "TimeOfDayEndTime":
				{
					result = TimeOfDayEndTime;
					int? val2 = (int?)propertyValue;
					if (timeOfDayEndTime != val2)
					{
						timeOfDayEndTime = val2;
						RaisePropertyChangeAndMarkDirty("TimeOfDayEndTime");
					}
					break;
				}
				case "TimeOfDayEndOffset":
				{
					result = TimeOfDayEndOffset;
					int? val7 = (int?)propertyValue;
					if (timeOfDayEndOffset != val7)
					{
						timeOfDayEndOffset = val7;
						RaisePropertyChangeAndMarkDirty("TimeOfDayEndOffset");
					}
					break;
				}
			case "StartMonthOfYear":
			{
				result = StartMonthOfYear;
				int? val9 = (int?)propertyValue;
				if (startMonthOfYear != val9)
				{
					startMonthOfYear = val9;
					RaisePropertyChangeAndMarkDirty("StartMonthOfYear");
				}
				break;
			}
			case "StartDayOfMonth":
			{
				result = StartDayOfMonth;
				int? val3 = (int?)propertyValue;
				if (startDayOfMonth != val3)
				{
					startDayOfMonth = val3;
					RaisePropertyChangeAndMarkDirty("StartDayOfMonth");
				}
				break;
			}
			case "EndMonthOfYear":
			{
				result = EndMonthOfYear;
				int? val5 = (int?)propertyValue;
				if (endMonthOfYear != val5)
				{
					endMonthOfYear = val5;
					RaisePropertyChangeAndMarkDirty("EndMonthOfYear");
				}
				break;
			}
			case "EndDayOfMonth":
			{
				result = EndDayOfMonth;
				int? val8 = (int?)propertyValue;
				if (endDayOfMonth != val8)
				{
					endDayOfMonth = val8;
					RaisePropertyChangeAndMarkDirty("EndDayOfMonth");
				}
				break;
			}
			case "ProgrammingModel":
				{
					result = ProgrammingModel;
					ProgrammingModel programmingModel = (ProgrammingModel)propertyValue;
					if (ProgrammingModelContainer.ProgrammingModel != programmingModel)
					{
						// The new model is stored in the container without subscribing the preset
						// handler, unlike CreateProgrammingModelInternal.
						ProgrammingModelContainer.ProgrammingModel = programmingModel;
						RaisePropertyChangeAndMarkDirty("ProgrammingModel");
					}
					break;
				}
				default:
					// Names not handled above are passed to the base implementation, and its
					// result is returned.
					result = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return result;
		}

		/// <summary>
		/// The column names match those read by InitializeFromDatabase, so a save and a reload give
		/// back the same values; BelridorParent must be set, because its Id and ObjectType are read
		/// here.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", Id);
			writer.Write("Name", Name);
			writer.Write("ParentID", BelridorParent.Id);
			writer.Write("ParentType", (int)BelridorParent.ObjectType);
			writer.Write("SortOrder", SortOrder);
			writer.Write("GuestPresenceDetectionProgrammingType", GuestPresenceDetectionProgrammingType.ID);
			writer.Write("IsAutomationEnabled", IsAutomationEnabled);
			writer.Write("TimeOfDayStartTime", TimeOfDayStartTime);
			writer.Write("TimeOfDayStartOffset", TimeOfDayStartOffset);
			writer.Write("TimeOfDayEndTime", TimeOfDayEndTime);
			writer.Write("TimeOfDayEndOffset", TimeOfDayEndOffset);
		writer.Write("StartMonthOfYear", StartMonthOfYear);
		writer.Write("StartDayOfMonth", StartDayOfMonth);
		writer.Write("EndMonthOfYear", EndMonthOfYear);
		writer.Write("EndDayOfMonth", EndDayOfMonth);
			writer.Write("Xid", Xid);
			writer.Write("ProgrammingModelID", ProgrammingModelID);
		}

		/// <summary>
		/// Only the start time is checked. Example: a start of 2000 or 2001 gives CELESTIAL, 480
		/// gives CLOCK_TIME, and null gives null; the end time never affects the result.
		/// </summary>
		public TimeStandard? GetTimeStandard()
		{
			if (!TimeOfDayStartTime.HasValue)
			{
				return null;
			}
			if (TimeOfDayStartTime == 2000 || TimeOfDayStartTime == 2001)
			{
				return TimeStandard.Astronomic;
			}
			return TimeStandard.FixedTime;
		}

		public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
		{
		    // Casts the command's Execute result to this class, so Execute must return the
		    // criteria object or the cast throws.
		    return ((RentableSpaceProgrammingCriteria)new CreateProgrammingModelCommand(this, objectType).Execute()).ProgrammingModel;
		}

		/// <summary>
		/// Replaces the model only when there is none or its type differs. Asking again for the
		/// current type returns the existing model and raises no change.
		/// </summary>
		internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
		{
			if (ProgrammingModel == null || ProgrammingModel.ObjectType != objectType)
			{
				ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
				// The new model is subscribed so that a change to its preset can delete these
				// criteria.
				ProgrammingModel.PropertyChanged += SAPMPreset_PropertyChanged;
				RaisePropertyChangeAndMarkDirty("ProgrammingModel");
			}
			return ProgrammingModel;
		}

		public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject)
		{
		    return ((RentableSpaceProgrammingCriteria)new CreateSimpleConditionalProgrammingModelCommand(this, associatedVariableObject).Execute()).ProgrammingModel;
		}

		/// <summary>
		/// Always replaces the model, with no type check and no preset subscription.
		/// </summary>
		internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject)
		{
			ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject);
			RaisePropertyChangeAndMarkDirty("ProgrammingModel");
			return ProgrammingModel;
		}

		private void SAPMPreset_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A null preset makes the comparison false, so only a preset whose IsShared is false
			// triggers deletion.
			if ((e.PropertyName == "Preset") && (SingleActionProgrammingModel.Preset?.IsShared == false))
			{
				// Detaches before Delete so the handler runs at most once for this model.
				ProgrammingModel.PropertyChanged -= SAPMPreset_PropertyChanged;
				Delete();
			}
		}

		/// <summary>
		/// These initial values apply only to new objects; InitializeFromDatabase overwrites both
		/// from the row.
		/// </summary>
		private PresenceDetectionProgrammingType guestPresenceDetectionProgrammingType = PresenceDetectionProgrammingType.StandardEntry;

		private bool? isAutomationEnabled = true;

	    private int? timeOfDayStartTime;

	    private int? timeOfDayStartOffset;

	    private int? timeOfDayEndTime;

	    private int? timeOfDayEndOffset;

		private int? startMonthOfYear;

		private int? startDayOfMonth;

		private int? endMonthOfYear;

		private int? endDayOfMonth;

	    /// <summary>
	    /// Stays null until the first container access unless the three-argument constructor
	    /// created it.
	    /// </summary>
	    private ProgrammingModelContainer programmingModelContainer;
	}
