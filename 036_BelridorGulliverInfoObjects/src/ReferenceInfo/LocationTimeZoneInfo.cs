/*
 * Loads one time zone row from the reference database, with its offset from Greenwich time and its
 * daylight-saving rule, and keeps it in the shared reference cache. Fetch checks the cache and
 * otherwise builds an empty instance and runs DBFetch, which hands the first result row to
 * InitializeFromDatabase. Objects without a valid Id are returned as null and are not cached. The
 * daylight-saving rule is held as a start and an end month, week of month, day of week and time of
 * day, plus a change amount. Every daylight-saving column may be null, and a null leaves the
 * matching field at its default.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public class LocationTimeZoneInfo : ReferenceInfoObjectBase
	{
		#region Fields

		/// <summary>
		/// Hours and minutes come from two separate columns and are exposed separately, with no
		/// combined offset computed here.
		/// </summary>
		private int hourOffsetFromGreenwichTime;
		private int minuteOffsetFromGreenwichTime;
		private string timeZoneString;
		private int locationCountryInfoId;
		private ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCityInfo> daylightSavingsTimeLocationCityInfo;
		private bool adjustForDaylightSavingsTime;
		/// <summary>
		/// When their column is null, the enum fields keep their default enum value, while the int?
		/// fields stay null.
		/// </summary>
		private MonthOfYear daylightSavingsTimeStartMonthOfYear;
		private WeekOfMonth daylightSavingsTimeStartWeekOfMonth;
		private DayOfWeekType daylightSavingsTimeStartDayOfWeek;
		private int? daylightSavingsTimeStartTimeOfDay;
		private MonthOfYear daylightSavingsTimeEndMonthOfYear;
		private WeekOfMonth daylightSavingsTimeEndWeekOfMonth;
		private DayOfWeekType daylightSavingsTimeEndDayOfWeek;
		private int? daylightSavingsTimeEndTimeOfDay;
		private int? daylightSavingsTimeChangeAmount;

		#endregion

		#region Properties

		public LocationCityInfo DaylightSavingsTimeLocationCityInfo
		{
			// Null when the row had no daylight-saving city id; otherwise reading this resolves
			// the city through LocationCityInfo.Fetch by way of the lazy wrapper.
			get { return daylightSavingsTimeLocationCityInfo is not null ? daylightSavingsTimeLocationCityInfo.Value : null; }
		}

		public int HourOffsetFromGreenwichTime
		{
			get { return hourOffsetFromGreenwichTime; }
		}

		public int MinuteOffsetFromGreenwichTime
		{
			get { return minuteOffsetFromGreenwichTime; }
		}

		public string TimeZoneString
		{
			get { return timeZoneString; }
		}

		public int LocationCountryInfoId
		{
			get { return locationCountryInfoId; }
		}

		public bool AdjustForDaylightSavingsTime
		{
			get { return adjustForDaylightSavingsTime; }
		}

		public MonthOfYear DaylightSavingsTimeStartMonthOfYear
		{
			get { return daylightSavingsTimeStartMonthOfYear; }
		}

		public WeekOfMonth DaylightSavingsTimeStartWeekOfMonth
		{
			get { return daylightSavingsTimeStartWeekOfMonth; }
		}

		public DayOfWeekType DaylightSavingsTimeStartDayOfWeek
		{
			get { return daylightSavingsTimeStartDayOfWeek; }
		}

		public int? DaylightSavingsTimeStartTimeOfDay
		{
			get { return daylightSavingsTimeStartTimeOfDay; }
		}

		public MonthOfYear DaylightSavingsTimeEndMonthOfYear
		{
			get { return daylightSavingsTimeEndMonthOfYear; }
		}

		public WeekOfMonth DaylightSavingsTimeEndWeekOfMonth
		{
			get { return daylightSavingsTimeEndWeekOfMonth; }
		}

		public DayOfWeekType DaylightSavingsTimeEndDayOfWeek
		{
			get { return daylightSavingsTimeEndDayOfWeek; }
		}

		public int? DaylightSavingsTimeEndTimeOfDay
		{
			get { return daylightSavingsTimeEndTimeOfDay; }
		}

		public int? DaylightSavingsTimeChangeAmount
		{
			get { return daylightSavingsTimeChangeAmount; }
		}

		#endregion

		#region Constructors

		private LocationTimeZoneInfo() : base(ReferenceInfoObjectType.LocationTimeZoneInfo)
		{
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// A cached object is returned without any query; only a cache miss reaches the database.
		/// </summary>
		public static LocationTimeZoneInfo Fetch(uint id)
		{
			LocationTimeZoneInfo locationTimeZoneInfo = (LocationTimeZoneInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.LocationTimeZoneInfo, id);
			if (locationTimeZoneInfo == null) // Not in memory, go get it
			{
				locationTimeZoneInfo = new LocationTimeZoneInfo();
				locationTimeZoneInfo.DBFetch(id);

				// An invalid Id yields null and nothing is cached, so a repeated call with that id
				// queries again.
				if (!locationTimeZoneInfo.HasValidId)
				{
					locationTimeZoneInfo = null;
				}
				else
				{
					ReferenceInfoObjectCache.GetCache().Cache.Add(locationTimeZoneInfo);
				}
			}

			return locationTimeZoneInfo;
		}

		#endregion

		#region Database Methods

		protected void DBFetch(uint id)
		{
			using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("sel_LocationTimeZoneInfo"))
			{
				dataProvider.Add("@InpLocationTimeZoneInfoID", id);
				IBelridorDataReader reader = dataProvider.ExecuteReader();
				// Only the first row is used. With no row nothing is initialized, and the
				// HasValidId check in Fetch decides the result.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("LocationTimeZoneInfoID");
			DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
			// Each optional column is first tested with the nullable GetUInt32 before
			// GetNotNullUInt32 reads it, so a null column just skips the assignment.
			if (reader.GetUInt32("DLSavingsTimeLocationCityInfoID") != null)
			{
				daylightSavingsTimeLocationCityInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCityInfo>(reader.GetNotNullUInt32("DLSavingsTimeLocationCityInfoID"), LocationCityInfo.Fetch);
			}
			hourOffsetFromGreenwichTime = reader.GetNotNullInt32("HourOffsetFromGreenwichTime");
			minuteOffsetFromGreenwichTime = reader.GetNotNullInt32("MinuteOffsetFromGreenwichTime");
			timeZoneString = reader.GetString("TimeZoneString");
			// The country is kept as a plain id here, not as a lazy reference.
			locationCountryInfoId = reader.GetNotNullInt32("LocationCountryInfoId");
			adjustForDaylightSavingsTime = reader.GetBool("AdjustForDaylightSavingsTime");
			if (reader.GetUInt32("DLSavingsTimeStartMonthOfYearID").HasValue)
			{
				// Stored ids are cast straight to the enum with no range check, so an id with no
				// named member still becomes an enum value.
				daylightSavingsTimeStartMonthOfYear = (MonthOfYear)reader.GetNotNullUInt32("DLSavingsTimeStartMonthOfYearID");
			}
			if (reader.GetUInt32("DLSavingsTimeStartWeekOfMonthID").HasValue)
			{
				daylightSavingsTimeStartWeekOfMonth = (WeekOfMonth)reader.GetNotNullUInt32("DLSavingsTimeStartWeekOfMonthID");
			}
			if (reader.GetUInt32("DLSavingsTimeStartDayOfWeekID").HasValue)
			{
				daylightSavingsTimeStartDayOfWeek = (DayOfWeekType)reader.GetNotNullUInt32("DLSavingsTimeStartDayOfWeekID");
			}
			if (reader.GetUInt32("DLSavingsTimeStartTimeOfDay").HasValue)
			{
				// The unsigned value is cast to int as read; no unit conversion is done here.
				daylightSavingsTimeStartTimeOfDay = (int)reader.GetNotNullUInt32("DLSavingsTimeStartTimeOfDay");
			}
			if (reader.GetUInt32("DLSavingsTimeEndMonthOfYearID").HasValue)
			{
				daylightSavingsTimeEndMonthOfYear = (MonthOfYear)reader.GetNotNullUInt32("DLSavingsTimeEndMonthOfYearID");
			}
			if (reader.GetUInt32("DLSavingsTimeEndWeekOfMonthID") != null)
			{
				daylightSavingsTimeEndWeekOfMonth = (WeekOfMonth)reader.GetNotNullUInt32("DLSavingsTimeEndWeekOfMonthID");
			}
			if (reader.GetUInt32("DLSavingsTimeEndDayOfWeekID") != null)
			{
				daylightSavingsTimeEndDayOfWeek = (DayOfWeekType)reader.GetNotNullUInt32("DLSavingsTimeEndDayOfWeekID");
			}
			if (reader.GetUInt32("DaylightSavingsTimeEndTimeOfDay") != null)
			{
				daylightSavingsTimeEndTimeOfDay = (int)reader.GetNotNullUInt32("DaylightSavingsTimeEndTimeOfDay");
			}
			if (reader.GetUInt32("DaylightSavingsTimeChangeAmount") != null)
			{
				// The change amount is kept as the raw stored number; nothing here applies it to a
				// time.
				daylightSavingsTimeChangeAmount = (int)reader.GetNotNullUInt32("DaylightSavingsTimeChangeAmount");
			}
		}

		#endregion
	}
}
