/*
 * Models a schedule that fires on one calendar date and owns exactly one OneTimeRoutine. A
 * schedule created in code gets a new routine and today's date at once. A schedule loaded through
 * FetchInternal gets its date and parent from the database, and fetches its routine only when the
 * child property is first read. The year is held as four digits in memory and as two digits in
 * storage and transfer: InitializeFromDatabase adds 2000 and WriteProperties subtracts it.
 * Children cannot be added by type; the routine is attached only through the single child.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// A one-time schedule references one({1}) daily {DailyRoutine(1)}. A sample design report of a OneTimeSchedule is given below...
	/// (<c> - </c> denotes indentation for better readability.)
	/// <para/>
	/// OneTimeSchedule
	/// Day of the Month: 17
	/// Month: Nov
	/// Year: 2008
	/// - DailyRoutine(1) - properties
	/// </summary>
	public class OneTimeSchedule : ProjectDomainObjectBase
	{
		/// <summary>
		/// Used by FetchInternal for loading. The routine child is left null, so it is fetched
		/// lazily on first access.
		/// </summary>
		private OneTimeSchedule() =>ObjectType = ObjectType.OneTimeSchedule;


		/// <summary>
		/// Initializes an instance of the schedule object prior to saving to the database.
		/// </summary>
		/// <param name="name">The name of the object.</param>
		/// <param name="belridorParent">The parent (where used) object of this object.</param>
		private OneTimeSchedule(string name, Schedule belridorParent)
			: base(ObjectType.OneTimeSchedule, name, belridorParent)
		{
			// The child is created and given a new routine at once, so a schedule built here has
			// its routine without a database fetch.
			oneTimeRoutineSingleChild = new OneTimeRoutineSingleChild(this, "OneTimeRoutine");
			oneTimeRoutineSingleChild.SetNew();
		
			// Setting the date params to current date
			dayOfMonth = (uint)DateTime.Now.Day;
			// The date parts come from the local clock: the day, the month number cast to
			// MonthOfYear, and the four-digit year.
			month = (MonthOfYear)DateTime.Now.Month;
			year = (uint)DateTime.Now.Year;
		}

		/// <summary>Specifies the day of da month</summary>
		///<remarks>1-31 for all months</remarks>
		private uint dayOfMonth;

		/// <summary>Gets or sets the day of month.</summary>
		/// <value>The day of month.</value>
		///<remarks>Initial value for dayOfMonth is set to current day</remarks>
		public uint DayOfMonth
		{
			get
			{
				return dayOfMonth;
			}
			internal set
			{
				// Notification and the dirty mark happen only on a real change; the 1-31 range in
				// the remarks is not checked here.
				if (dayOfMonth != value)
				{
					dayOfMonth = value;
					RaisePropertyChangeAndMarkDirty(DomainConstants.GetPropertyName<OneTimeSchedule>(m => m.DayOfMonth));
				}
			}
		}



		/// <summary>Specifies the month</summary>
		///<remarks>User can enter (1)-(12) or '(JAN)-'(DEC)</remarks>
		private MonthOfYear month;
		/// <summary>Gets or sets the month.</summary>
		/// <value>The month.</value>
		///<remarks>Initial value for month is set to current month</remarks>
		public MonthOfYear Month
		{
			get
			{
				return month;
			}
			internal set
			{
				// Follows the same change-only rule as DayOfMonth.
				if (month != value)
				{
					month = value;
					RaisePropertyChangeAndMarkDirty(DomainConstants.GetPropertyName<OneTimeSchedule>(m => m.Month));
				}
			}
		}

		/// <summary>Specifies the year </summary>
		///<remarks>4 digits. For our purposes- 2000 = '00, 2027= '27</remarks>
		private uint year;

		/// <summary>
		/// Gets or sets the year.
		/// </summary>
		/// <value>The year.</value>
		///<remarks>Initial value for year is set to current year</remarks>
		public uint Year
		{
			get
			{
				return year;
			}
			internal set
			{
				// Held as four digits; only loading and writing convert to and from two digits.
				if (year != value)
				{
					year = value;
					RaisePropertyChangeAndMarkDirty(DomainConstants.GetPropertyName<OneTimeSchedule>(m => m.Year));
				}
			}
		}
	
		/// <summary>
		/// Single child of the OnTimeSchedule is the single daily routine
		/// because of memory issues loading may be better not to load at once
		/// </summary>
		private OneTimeRoutineSingleChild oneTimeRoutineSingleChild;

		/// <summary>
		/// Gets DailyRoutineSingleChild instance
		/// </summary>
		/// <remarks>Since this is a 1:1 relationship, just return the first item</remarks>
		private OneTimeRoutineSingleChild OneTimeRoutineSingleChild
		{
			get
			{
				// A loaded schedule reaches here with a null field. The child is then created with
				// the localized default routine name and filled from the database on this first
				// access.
				if (oneTimeRoutineSingleChild == null)
				{
					oneTimeRoutineSingleChild = new OneTimeRoutineSingleChild(this, DomainObjectBase.stringManager.GetString(I18NStringKey.PROJECT_SCHEDULER_DAILY_ROUTINE_DEFAULT_NAME, null));
					oneTimeRoutineSingleChild.Fetch();
				}
				return oneTimeRoutineSingleChild;
			}
		}

		/// <summary>
		/// Gets instance of OneTimeRoutine
		/// </summary>
		public OneTimeRoutine ChildOneTimeRoutine
		{
			get
			{
				return OneTimeRoutineSingleChild.Value;
			}
			internal set
			{
				// Compares references, so assigning the routine already held does nothing.
				if (OneTimeRoutineSingleChild.Value != value)
				{
					OneTimeRoutineSingleChild.Set(value);
					RaisePropertyChangeAndMarkDirty(DomainConstants.GetPropertyName<OneTimeSchedule>(m => m.ChildOneTimeRoutine));
				}
			}
		}

		#region Private Methods
		/// <summary>
		/// Fetch representation inner
		/// </summary>
		/// <param name="id"></param>
		/// <param name="reader"></param>
		private static OneTimeSchedule FetchInternal(uint id, IBelridorDataReader reader)
		{
			OneTimeSchedule oneTimeSchedule = null;
			// An id pending deletion yields null.
			if (DeleteManager.IsContained(ObjectType.OneTimeSchedule, id))
				return oneTimeSchedule;
			oneTimeSchedule = Cache.GetCache().Get(ObjectType.OneTimeSchedule, id) as OneTimeSchedule;

			if (oneTimeSchedule == null)
			{
				oneTimeSchedule = new OneTimeSchedule();
				if (reader == null)
				{
					// Just get what's in the database
					oneTimeSchedule.DBFetch(id);
				}
				else
				{
					// Uses the reader's current row without advancing it.
					oneTimeSchedule.InitializeFromDatabase(reader);
				}
			}
			return ValidateAndReturn(oneTimeSchedule);
		}

		#endregion

		#region Internal Methods
		/// <summary>
		/// Factory method to create OneTimeSchedule
		/// </summary>
		/// <param name="name"></param>
		/// <param name="belridorParent"></param>
		/// <returns></returns>
		internal static OneTimeSchedule Create(string name, Schedule belridorParent)
		{
			return new OneTimeSchedule(name, belridorParent);
		}
		
		/// <summary>
		/// Create a OneTimeSchedule from the data reader, or get it from the cache if it exists
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		internal static OneTimeSchedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			// The reader must be on a row; the OneTimeScheduleID column gives the id used for the
			// cache lookup.
			return FetchInternal(GetOneTimeScheduleIdFromReader(reader), reader);
		}
		#endregion

		#region Public factory methods
		/// <summary>
		/// Get OneTimeSchedule object with specified id from cache or database -lazy fetch
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>
		/// returns cached version if present or constructor initialized with id
		/// </returns>
		public static OneTimeSchedule Fetch(uint id)
		{
			return FetchInternal(id, null);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Get the OneTimeSchedule ID from the supplied reader
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static uint GetOneTimeScheduleIdFromReader(IBelridorDataReader reader)
		{
			return (uint)reader.GetUInt32("OneTimeScheduleID");
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Initialize custom object from database using the object id.
		/// </summary>
		/// <param name="id"></param>
		protected void DBFetch(uint id)
		{

			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_OneTimeSchedule"))
			{
				provider.Add("@InpOneTimeScheduleID", id);
				IBelridorDataReader reader = provider.ExecuteReader();
				// When no row matches, the instance stays uninitialized and is still passed to
				// ValidateAndReturn.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			SuppressEvent = true;
			 // Fields are assigned directly rather than through the property setters, so loading
			 // raises no change events and marks nothing dirty.
			 id = GetOneTimeScheduleIdFromReader(reader);
			var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			SetWhereUsed(whereUsedId);
			name = reader.GetNotNullString("Name");
			databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			sortOrder = reader.GetNotNullInt32("SortOrder");
			
			dayOfMonth = reader.GetNotNullUInt32("DayOfMonth");
            
            // A null Month column leaves month at the enum's default value.
            if (reader.GetInt32("Month").HasValue)
            {
                // The stored number is parsed as the enum member with that value; for example, 11
                // becomes the member whose value is 11. The invariant culture keeps the digits
                // free of culture formatting.
                month = (MonthOfYear)Enum.Parse(typeof(MonthOfYear), reader.GetNotNullInt32("Month").ToString(I18NManager.InvariantCulture));
            }
            
            // For example, a stored 27 becomes the year 2027.
            year = reader.GetNotNullUInt32("Year") + 2000; //DB stores this value only with last two digits. We need to save it as four digits.
			needsTransfer = reader.GetBool("NeedsTransfer");
			// The parent Schedule is resolved lazily from ParentScheduleID through Schedule.Fetch.
			SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentScheduleID"), Schedule.Fetch));
			MarkOld();
			SuppressEvent = false;
			// Cached last, so a cached schedule is already initialized.
			Cache.GetCache().Add(this);
		}

		protected override void DeleteDescendants()
		{
			// Goes through the property, so a routine not yet loaded is fetched first and then
			// cleared.
			this.OneTimeRoutineSingleChild.Clear();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Internal method to set the value of a property by name
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="propertyValue"></param>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			switch (propertyName)
			{
				case "DayOfMonth":
					object oldDayOfMonth = this.DayOfMonth;
					// Convert.ToUInt32 accepts any convertible number, so a boxed int 17 becomes
					// 17u. The month, by contrast, must arrive as a MonthOfYear.
					this.DayOfMonth = Convert.ToUInt32(propertyValue);
					return oldDayOfMonth;
				case "Month":
					object oldMonth = this.Month;
					this.Month = (MonthOfYear)propertyValue;
					return oldMonth;
				case "Year":
					object oldYear = this.Year;
					this.Year = Convert.ToUInt32(propertyValue);
					return oldYear;
				case "ChildOneTimeRoutine":
					// Each case returns the value held before the call. The setter raises a change
					// only when the new value or reference differs.
					OneTimeRoutine oldChildDailyRoutine = ChildOneTimeRoutine;
					ChildOneTimeRoutine = (OneTimeRoutine)propertyValue;
					return oldChildDailyRoutine;
				default:
					return base.SetPropertyInternal(propertyName, propertyValue);
			}
		}
		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
		{
			// No child can be added by type. The single routine is either created with the
			// schedule or attached through ChildOneTimeRoutine or LoadChildInternal.
			throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_UNSUPPORTED_CHILD_TYPE_FOR_OBJECT, typeof(TimeClock).ToString());
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
		{
			throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_UNSUPPORTED_CHILD_TYPE_FOR_OBJECT, typeof(TimeClock).ToString());
		}

		/// <summary>
		/// Writes properties of schedule
		/// </summary>
		/// <param name="writer"></param>
		internal override void WriteProperties(IWriter writer)
		{		
			writer.Write("Id", Id);
			// A deleted schedule writes only its Id and NeedsTransfer.
			if (!IsDeleted)
			{
				writer.Write("WhereUsedId", GetWhereUsedId());
				writer.Write("ObjectType", (ushort)ObjectType);
				writer.Write("ParentScheduleID", BelridorParent.Id);
				writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
				ushort designRevision = 1;
				writer.Write("DesignRevision", designRevision);
				writer.Write("DatabaseRevision", DatabaseRevision);
				writer.Write("SortOrder", SortOrder);
				writer.Write("Name", Name);
				// The date parts are written as bytes: the month number, the day, and the year
				// less 2000, so 2027 is written as 27.
				writer.Write("Month", (byte)Month);
				writer.Write("DayOfMonth", (byte)DayOfMonth);
				writer.Write("Year", (byte)(Year - 2000));
			}
			writer.Write("NeedsTransfer", NeedsTransfer);
		}
		
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			// Walks every result set. Each row is cached, and the returned objects are discarded.
			while (true)
			{
				while (reader.Read())
				{
					OneTimeSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}

				if (!reader.NextResult())
					break;
			}
		}

		internal override void LoadChildInternal(DomainObjectBase child)
		{
			// Only a OneTimeRoutine is accepted and placed in the single child; any other type
			// throws.
			if (child.ObjectType == ObjectType.OneTimeRoutine)
			{
				OneTimeRoutineSingleChild.Set((OneTimeRoutine)child);
				return;
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_UNSUPPORTED_CHILD_TYPE_FOR_OBJECT, typeof(TimeClock).ToString());
		}
	#endregion
	}
}
