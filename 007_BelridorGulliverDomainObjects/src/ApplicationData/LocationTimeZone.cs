/*
 * Loads time zones from the reference database, caches them, and exposes their UTC offsets and
 * daylight-saving rules. A fetch looks in the cache first. On a miss it builds the zone either
 * from its own query by id or from the current row of a caller's reader. Loading fills fixed
 * fields, reads the daylight-saving fields only when the row's adjust flag is set, sets the
 * country as parent, and caches the object. Two lists use the same cache-or-build step: one fills
 * the zones of a single country, the other fills every zone under ApplicationData.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.ApplicationData {
#pragma warning disable 72 // The ambiguity warning has been suppressed, as it ought to be ok here.
    /// <summary>
    /// The domain object responsible for LocationTimeZone related functionalities.
    /// </summary>
    public class LocationTimeZone : LocationDataDomainObjectBase {
        /// <summary>
        /// The hour and minute offsets are stored as two separate integers and are never combined
        /// here.
        /// </summary>
        private int hourOffsetFromGreenwichTime;
        private int minuteOffsetFromGreenwichTime;
        private String timeZoneString;
        private int locationCountryInfoId;
        /// <summary>
        /// Null when the row has no daylight-saving city id. The city itself is fetched only when
        /// the property is first read.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, LocationCity> daylightSavingsTimeLocationCity;
        /// <summary>
        /// Controls whether the daylight-saving start, end and change-amount fields below are
        /// loaded at all.
        /// </summary>
        private bool adjustForDaylightSavingsTime;
        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear daylightSavingsTimeStartMonthOfYear;
        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.WeekOfMonth daylightSavingsTimeStartWeekOfMonth;
        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType daylightSavingsTimeStartDayOfWeek;
        /// <summary>
        /// The nullable fields stay null, and the enum fields keep their default values, when the
        /// zone does not adjust for daylight saving.
        /// </summary>
        private int? daylightSavingsTimeStartTimeOfDay;
        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear daylightSavingsTimeEndMonthOfYear;
        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.WeekOfMonth daylightSavingsTimeEndWeekOfMonth;
        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType daylightSavingsTimeEndDayOfWeek;
        private int? daylightSavingsTimeEndTimeOfDay;
        private int? daylightSavingsTimeChangeAmount;



        /// <summary>
        /// Private, so zones come only through FetchInternal and its cache.
        /// </summary>
        private LocationTimeZone() {
            this.ObjectType = ObjectType.LocationTimeZone;
        }

        /// <summary>
        /// Gets the hours offset from Greenwich time.
        /// </summary>
        /// <value>The hours offset from Greenwich time.</value>
        public int HourOffsetFromGreenwichTime {
            get {
                return this.hourOffsetFromGreenwichTime;
            }
        }

        /// <summary>
        /// Gets the minutes offset from Greenwich time.
        /// </summary>
        /// <value>The minutes offset from Greenwich time.</value>
        public int MinuteOffsetFromGreenwichTime {
            get {
                return this.minuteOffsetFromGreenwichTime;
            }
        }

        /// <summary>
        /// Gets the city whose daylight saving time rules apply. null if there is none.
        /// </summary>
        /// <value>The daylight saving time city.</value>
        public LocationCity DaylightSavingsTimeLocationCity {
            get {
                // No daylight-saving city reference was loaded, so return null without trying a
                // fetch.
                if(daylightSavingsTimeLocationCity == null) {
                    return null;
                }

                // Reading Value runs LocationCity.Fetch on first use.
                return daylightSavingsTimeLocationCity.Value;
            }
        }

        /// <summary>
        /// Gets the time zone string.
        /// </summary>
        /// <value>The time zone string.</value>
        public String TimeZoneString {
            get {
                return this.timeZoneString;
            }
        }

        /// <summary>
        /// Gets the location country info id 
        /// of the location country that this LocationTimeZone belongs to
        /// This directly corresponds to LocationCountryInfoid in the Locationinfo database
        /// </summary>
        /// <value>The location country info id.</value>
        public int LocationCountryInfoId {
            get {
                return this.locationCountryInfoId;
            }
        }

        /// <summary>
        /// Gets the adjust for daylight savings time.
        /// </summary>
        /// <value> The adjust for daylight savings time. </value>
        public bool AdjustForDaylightSavingsTime {
            get {
                return this.adjustForDaylightSavingsTime;
            }
        }

        /// <summary>
        /// Gets daylight savings time start month of year.
        /// </summary>
        /// <value> Daylight savings time start month of year. </value>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear DaylightSavingsTimeStartMonthOfYear {
            get {
                return this.daylightSavingsTimeStartMonthOfYear;
            }
        }

        /// <summary>
        /// Gets daylight savings time start week of month.
        /// </summary>
        /// <value> Daylight savings time start week of month. </value>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.WeekOfMonth DaylightSavingsTimeStartWeekOfMonth {
            get {
                return this.daylightSavingsTimeStartWeekOfMonth;
            }
        }

        /// <summary>
        /// Gets daylight savings time start day of week.
        /// </summary>
        /// <value> Daylight savings time start day of week. </value>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType DaylightSavingsTimeStartDayOfWeek {
            get {
                return this.daylightSavingsTimeStartDayOfWeek;
            }
        }

        /// <summary>
        /// Gets daylight savings time start time of day.
        /// </summary>
        /// <value> Daylight savings time start time of day. </value>
        public int? DaylightSavingsTimeStartTimeOfDay {
            get {
                return this.daylightSavingsTimeStartTimeOfDay;
            }
        }

        /// <summary>
        /// Gets daylight savings time end month of year.
        /// </summary>
        /// <value> Daylight savings time end month of year. </value>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear DaylightSavingsTimeEndMonthOfYear {
            get {
                return this.daylightSavingsTimeEndMonthOfYear;
            }
        }

        /// <summary>
        /// Gets daylight savings time end week of month.
        /// </summary>
        /// <value> Daylight savings time end week of month. </value>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.WeekOfMonth DaylightSavingsTimeEndWeekOfMonth {
            get {
                return this.daylightSavingsTimeEndWeekOfMonth;
            }
        }

        /// <summary>
        /// Gets daylight savings time end day of week.
        /// </summary>
        /// <value> Daylight savings time end day of week. </value>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType DaylightSavingsTimeEndDayOfWeek {
            get {
                return this.daylightSavingsTimeEndDayOfWeek;
            }
        }

        /// <summary>
        /// Gets daylight savings time end time of day.
        /// </summary>
        /// <value> Daylight savings time end time of day. </value>
        public int? DaylightSavingsTimeEndTimeOfDay {
            get {
                return this.daylightSavingsTimeEndTimeOfDay;
            }
        }

        /// <summary>
        /// Gets daylight savings time change amount.
        /// </summary>
        /// <value> Daylight savings time amount. </value>
        public int? DaylightSavingsTimeChangeAmount {
            get {
                return this.daylightSavingsTimeChangeAmount;
            }
        }
        /// <summary>
        /// Checks the cache and, on a miss, loads from the database. Unlike LocationState, this
        /// fetch does not consult the delete list.
        /// </summary>
        private static LocationTimeZone FetchInternal(uint id, IBelridorDataReader reader) {
            LocationTimeZone locationTimeZone = Cache.GetCache().Get(ObjectType.LocationTimeZone, id) as LocationTimeZone;

            if(locationTimeZone == null) {
                locationTimeZone = new LocationTimeZone();

                // With no reader, the zone runs its own query by id. With a reader, it reads the
                // caller's current row.
                if(reader == null) {
                    locationTimeZone.DBFetch(id);
                }
                else {
                    locationTimeZone.InitializeFromDatabase(reader);
                }

                // A freshly built zone without a valid id is dropped. Cache hits skip this check.
                if(!locationTimeZone.HasValidId) {
                    locationTimeZone = null;
                }
            }

            return locationTimeZone;
        }

        /// <summary>
        /// The id is read first so the cache is checked before the row is parsed. Editable is then
        /// set on whichever instance comes back.
        /// </summary>
        internal static LocationTimeZone CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader, bool editable) {
            LocationTimeZone locationTimeZone = FetchInternal(GetTimeZoneIdFromReader(reader), reader);
            locationTimeZone.Editable = editable;
            return locationTimeZone;
        }

        /// <summary>
        /// Fetches a Location Time Zone.
        /// </summary>
        /// <param name="id"> The id of the location Time zone which needs to be fetched. </param>
        /// <returns> An instance of the <see cref="LocationTimeZone"/> class. </returns>
        public static LocationTimeZone Fetch(uint id) {
            // Passing a null reader makes a cache miss run a database query.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Get the LocationTimeZoneInfoID from reader
        /// </summary>
        /// <param name="reader">
        /// The data reader.
        /// </param>
        /// <returns>
        /// The LocationTimeZoneInfoID.
        /// </returns>
        public static uint GetTimeZoneIdFromReader(IBelridorDataReader reader) {
            // Reading .Value on a null LocationTimeZoneInfoID column throws
            // InvalidOperationException.
            return reader.GetUInt32("LocationTimeZoneInfoID").Value;
        }

        /// <summary>
        /// Fetches the location time zone from the database.
        /// </summary>
        /// <param name="id">
        /// The id of the Location Time Zone that needs to be fetched.
        /// </param>
        protected void DBFetch(uint id) {
            // The using block disposes the provider after the single-row read.
            using(IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LocationTimeZoneInfo", true)) {
                dbProvider.Add("@InpLocationTimeZoneInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Only the first row is used. If there is no row, the zone stays unloaded and
                // FetchInternal's HasValidId check decides the result.
                if(reader.Read()) {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Gets the description string key from the info database.
        /// </summary>
        /// <returns>
        /// The description string key.
        /// </returns>
        protected override I18NStringKey GetDescriptionStringKeyFromInfoDatabase() {
            // Returns null when no info object exists for this id.
            LocationTimeZoneInfo ourInfoObject = LocationTimeZoneInfo.Fetch(this.id);

            return ourInfoObject == null ? null : ourInfoObject.DescriptionStringKey;
        }

        /// <summary>
        /// Initializes the location Time Zone from the database.
        /// </summary>
        /// <param name="reader">
        /// data reader.
        /// </param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader) {
            // Events are suppressed during loading and turned back on just before caching.
            this.SuppressEvent = true;

            this.id = GetTimeZoneIdFromReader(reader);

            this.hourOffsetFromGreenwichTime = reader.GetNotNullInt32("HourOffsetFromGreenwichTime");
            this.minuteOffsetFromGreenwichTime = reader.GetNotNullInt32("MinuteOffsetFromGreenwichTime");

            // The city id column is nullable. When it is null, the field stays null.
            if(reader.GetUInt32("DLSavingsTimeLocationCityInfoID").HasValue) {
                // The reference holds the id together with LocationCity.Fetch, so the city loads
                // only when it is first needed.
                daylightSavingsTimeLocationCity = new ReferenceLazyLoad<uint, ObjectType, LocationCity>(reader.GetNotNullUInt32("DLSavingsTimeLocationCityInfoID"), new ReferenceLazyLoad<uint, ObjectType, LocationCity>.TypeFetchMethod(LocationCity.Fetch));
            }

            this.timeZoneString = reader.GetString("TimeZoneString");
            // Stored as an int, then cast to uint when the parent country is fetched.
            this.locationCountryInfoId = reader.GetNotNullInt32("LocationCountryInfoId");
            this.adjustForDaylightSavingsTime = reader.GetBool("AdjustForDaylightSavingsTime");

            // When the flag is false, none of the daylight-saving columns are read, whatever they
            // contain.
            if(this.adjustForDaylightSavingsTime) {
                // Each id is read as a uint, cast to int, then cast to the enum. Example: a stored
                // 3 becomes the enum member whose value is 3.
                daylightSavingsTimeStartMonthOfYear = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear)(int)reader.GetNotNullUInt32("DLSavingsTimeStartMonthOfYearID");
                daylightSavingsTimeStartWeekOfMonth = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.WeekOfMonth)(int)reader.GetNotNullUInt32("DLSavingsTimeStartWeekOfMonthID");
                daylightSavingsTimeStartDayOfWeek = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType)(int)reader.GetNotNullUInt32("DLSavingsTimeStartDayOfWeekID");
                // Time of day and change amount are cast from uint to int without any range check.
                daylightSavingsTimeStartTimeOfDay = (int)reader.GetNotNullUInt32("DLSavingsTimeStartTimeOfDay");

                daylightSavingsTimeEndMonthOfYear = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear)(int)reader.GetNotNullUInt32("DLSavingsTimeEndMonthOfYearID");
                daylightSavingsTimeEndWeekOfMonth = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.WeekOfMonth)(int)reader.GetNotNullUInt32("DLSavingsTimeEndWeekOfMonthID");
                daylightSavingsTimeEndDayOfWeek = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType)(int)reader.GetNotNullUInt32("DLSavingsTimeEndDayOfWeekID");
                daylightSavingsTimeEndTimeOfDay = (int)reader.GetNotNullUInt32("DaylightSavingsTimeEndTimeOfDay");
                daylightSavingsTimeChangeAmount = (int)reader.GetNotNullUInt32("DaylightSavingsTimeChangeAmount");
            }

            // The parent country is fetched immediately and wrapped as the parent reference.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(LocationCountry.Fetch((uint)locationCountryInfoId)));

            this.MarkOld();
            this.SuppressEvent = false;
            // The zone is added to the cache last, after every field and the parent are set.
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter writer) {
            // Reference data from the info database, like ApplicationData: never written back.
            throw new NotSupportedException();
        }

        /// <summary>
        /// A time zone has no descendants to delete.
        /// </summary>
        protected override void DeleteDescendants() {
        }
    }

    /// <summary>
    /// Holds the time zones of one country. Its items come from the shared cache or are built from
    /// query rows.
    /// </summary>
    internal class LocationTimeZoneForCountryList : DomainObjectListBase<LocationTimeZone, LocationCountry> {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocationTimeZoneForCountryList"/> class.
        /// </summary>
        /// <param name="parent">
        /// The parent of the list object.
        /// </param>
        /// <param name="listName">
        /// Assigns a name to the list object.
        /// </param>
        public LocationTimeZoneForCountryList(LocationCountry parent, string listName)
            : base(parent, listName) {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultLocationTimeZone);
        }

        /// <summary>
        /// Fetches all the location time zones associated with a country.
        /// </summary>
        public override void Fetch() {
            // The country id is taken from the list's owner before the query runs.
            uint parentLocationCountryId = this.OwnerOfTheList.Id;

            using(IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_LOCATIONTIMEZONEBYCOUNTRY", true)) {
                dbProvider.Add("@INPLOCATIONCOUNTRYINFOID", parentLocationCountryId);

                IBelridorDataReader locTimeZoneByCountryReader = dbProvider.ExecuteReader();

                // List-changed events on the owner are off while rows are added and come back on
                // after the loop.
                this.OwnerOfTheList.SuppressListChangedEvent = true;

                while(locTimeZoneByCountryReader.Read()) {
                    // Every zone added through this list is marked not editable.
                    LocationTimeZone locationTimezone = LocationTimeZone.CreateNewIfNotInCacheElseReturnCachedVersion(locTimeZoneByCountryReader, false);
                    this.Add(locationTimezone);
                }

                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
    }
#pragma warning restore 72

    /// <summary>
    /// Holds every time zone and is owned by ApplicationData, not by a country.
    /// </summary>
    internal class LocationTimeZoneList : DomainObjectListBase<LocationTimeZone, ApplicationData> {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocationTimeZoneList"/> class.
        /// </summary>
        /// <param name="parent">The parent of the list object.</param>
        /// <param name="listName">Assigns a name to the list object.</param>
        public LocationTimeZoneList(ApplicationData parent, string listName)
            : base(parent, listName) {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultLocationTimeZone);
        }

        /// <summary>
        /// Fetches all the location time zones.
        /// </summary>
        public override void Fetch() {
            // The query takes no parameters and returns every time zone row.
            using(IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LocationTimeZoneAll", true)) {
                IBelridorDataReader locTimeZoneByCountryReader = dbProvider.ExecuteReader();

                this.OwnerOfTheList.SuppressListChangedEvent = true;

                while(locTimeZoneByCountryReader.Read()) {
                    // Shares the cache-or-build step, so a zone already loaded for a country list
                    // is reused here, not duplicated.
                    LocationTimeZone locationTimezone = LocationTimeZone.CreateNewIfNotInCacheElseReturnCachedVersion(locTimeZoneByCountryReader, false);
                    this.Add(locationTimezone);
                }

                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
    }
}
