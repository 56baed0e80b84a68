/*
 * Represents one city under a LocationState, holding its coordinates, a lazily loaded time zone,
 * and electrical and radio settings. Instances come from FetchInternal, which checks the delete
 * list and the cache, and otherwise loads the city from the reference database (read-only) or the
 * global database (editable). InitializeFromDatabase fills the fields directly and registers the
 * object in the cache. Every later change passes through SetPropertyInternal, which refuses
 * read-only cities and runs the business rules registered in the static constructor before
 * assigning. The city's values are then pushed into a Project, into preference defaults, or out
 * through WriteProperties.
 */
using Belridor.Gulliver.DomainObjects.ApplicationData.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.GlobalData;
using Belridor.Gulliver.DomainObjects.Preferences;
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
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    public class LocationCity : LocationDataDomainObjectBase
    {
        #region fields

        /// <summary>
        /// Holds the time zone by id until it is first read; null when the loaded row carried no
        /// usable time-zone id.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, LocationTimeZone> locationTimeZone;
        private int latitude;
        private int longitude;
        /// <summary>
        /// Not read from the database and not settable through SetPropertyInternal; the range rule
        /// and the Min/Max constants below still cover the property name
        /// "DaylightSavingsTimeChangeAmount".
        /// </summary>
        private int? daylightSavingsTimeChangeAmount = null;
        private const int MinDayLightSavingsTimeChangeAmount = 1;
        private const int MaxDaylightSavingsTimeChangeAmount = 120;
        private const int MinLatitude = -90;
        private const int MaxLatitude = 90;
        private const int MinLongitude = -180;
        private const int MaxLongitude = 180;
        private VoltageTypes intlVoltGuide;
        private VoltageTypes secondVoltage;
        private BreakerSizeTypes intlBreakerSize;
        /// <summary>
        /// Filled on first read of TransformerPlugModels, for the plug type current at that moment.
        /// </summary>
        private List<TransformerPlugModelDetail> supportedTransformerPlugs;
        /// <summary>
        /// Filled on first read of AllTransformerPlugModels and reused afterwards.
        /// </summary>
        private List<TransformerPlugModelDetail> allTransformerPlugs;
        private TransformerPlugType transformerPlugType;
        private FrequencyType frequency;
        private RFFrequencyType rfFrequency;
        /// <summary>
        /// Keeps the last value chosen by DefaultRFFrequency, so it is returned again when
        /// rfFrequency matches neither checked flag.
        /// </summary>
        private RFFrequencyType defaultRfFrequency;
        #endregion

        #region Static Constructor
        /// <summary>
        /// Registers the rules that BusinessRuleManager.PreValidate applies in SetPropertyInternal.
        /// City names must be unique among siblings, both when Name is set and when a state runs
        /// AddNewLocationCityCommand. The DST amount must lie in 1..120, latitude in -90..90 and
        /// longitude in -180..180.
        /// </summary>
        static LocationCity()
        {
            CityNameUniqueAtSameLevel.Create(typeof(LocationCity), "Name", (I18NStringKey)15575);// Duplicate City Names aren't allowed. City name not applied.
            CityNameUniqueAtSameLevel.Create(typeof(LocationState), typeof(AddNewLocationCityCommand), (I18NStringKey)15575);  // Duplicate City Names within the State are not allowed.  The City was not added.
            RangeValidationRules<int>.Create(typeof(LocationCity), "DaylightSavingsTimeChangeAmount", MinDayLightSavingsTimeChangeAmount, MaxDaylightSavingsTimeChangeAmount);
            LatitudeAndLongitudeRangeValidationRule.Create(typeof(LocationCity), "Latitude", MinLatitude, MaxLatitude);
            LatitudeAndLongitudeRangeValidationRule.Create(typeof(LocationCity), "Longitude", MinLongitude, MaxLongitude);
        }

        #endregion

        #region Ctor
        /// <summary>
        /// Used only by FetchInternal, which fills the instance from a reader afterwards.
        /// </summary>
        private LocationCity()
        {
            ObjectType = ObjectType.LocationCity;
        }

        /// <summary>
        /// Create a New City
        /// </summary>
        /// <param name="name">Name of the City to be created</param>
        /// <param name="belridorParent"> Parent Object</param>
        /// <param name="timeZone">Time zone for the City</param>
        protected LocationCity(string name, LocationState belridorParent, LocationTimeZone timeZone) : base(ObjectType.LocationCity, name, belridorParent)
        {
            // Goes through the property setter, so the city must already be editable and the time
            // zone passes PreValidate; otherwise SetPropertyInternal throws.
            LocationTimeZone = timeZone;
        }

        /// <summary>
        /// Copy a City - Including all its fields to a new city
        /// </summary>
        /// <param name="name">Name of the newly created City</param>
        /// <param name="belridorParent">State in which the city is to be created</param>
        /// <param name="cityToCopy">City to be copied</param>
        protected LocationCity(string name, LocationState belridorParent, LocationCity cityToCopy) : base(ObjectType.LocationCity, name, belridorParent)
        {
            // Every value is assigned through the public setters, so each one is validated and
            // marks the new city dirty.
            CopyFromCity(cityToCopy);
        }

        #endregion

        #region Properties

        public LocationState LocationState
        {
            // Null when the parent is not a LocationState.
            get { return this.BelridorParent as LocationState; }
        }

        public LocationTimeZone LocationTimeZone
        {
            get {
                // A city loaded without a time-zone id has no lazy reference, so null is returned
                // instead of fetching.
                if (locationTimeZone == null)
                    return null;                
                else
                    return locationTimeZone.Value;
            }
            // SetPropertyInternal compares against the current zone and replaces the lazy
            // reference only when the zone differs.
            set { SetPropertyInternal("LocationTimeZone", value); }
        }

        public int Latitude
        {
            get { return latitude; }
            // Range -90..90 is enforced by the rule registered in the static constructor before
            // the value is stored.
            set { SetPropertyInternal("Latitude", value); }
        }

        public int Longitude
        {
            get { return longitude; }
            // Range -180..180 is enforced the same way as Latitude.
            set { SetPropertyInternal("Longitude", value); }
        }

        public VoltageTypes IntlVoltGuide
        {
            get { return intlVoltGuide; }
            set
            {
                SetPropertyInternal("IntlVoltGuide", value);
            }
        }

        public VoltageTypes SecondVoltage
        {
            get { return secondVoltage; }
            set
            {
                SetPropertyInternal("SecondVoltage", value);
            }
        }

        public BreakerSizeTypes IntlBreakerSize
        {
            get { return intlBreakerSize; }
            set
            {
                SetPropertyInternal("IntlBreakerSize", value);
            }
        }
        
        public TransformerPlugType TransformerPlugType
        {
            get { return transformerPlugType; }
            set
            {
                // The cached TransformerPlugModels list was fetched for the type current at its
                // first read.
                SetPropertyInternal("TransformerPlugType", value);
            }
        }

        public List<TransformerPlugModelDetail> AllTransformerPlugModels
        {
            get
            {
                // Lazily loaded once per city instance; later reads return the same list object.
                if(allTransformerPlugs == null)
                {
                    allTransformerPlugs = TransformerPlugModelDetail.FetchAllTransformerPlugs();
                }
                return allTransformerPlugs;
            }
        }

        public List<TransformerPlugModelDetail> TransformerPlugModels
        {
            get
            {
                if (supportedTransformerPlugs == null)
                {
                    // Fetched for the plug type held at the time of the first read.
                    supportedTransformerPlugs = TransformerPlugModelDetail.FetchTransformerPlugs(transformerPlugType);
                }
                return supportedTransformerPlugs;
            }
        }

        public FrequencyType Frequency
        {
            get
            {
                return frequency;
            }
            set
            {
                SetPropertyInternal("Frequency", value);
            }
        }

        public RFFrequencyType RFFrequency
        {
            get
            {
                return rfFrequency;
            }
            set
            {
                SetPropertyInternal("RFFrequency", value);
            }
        }

        public RFFrequencyType DefaultRFFrequency
        {
            get
            {
                // rfFrequency is treated as a bit set. If both region flags are present,
                // North_America_and_AsiaPacific wins because it is tested first; if neither is
                // present, the previously stored default is returned unchanged.
                if(((int)rfFrequency & (int)RFFrequencyType.North_America_and_AsiaPacific) == (int)RFFrequencyType.North_America_and_AsiaPacific)
                {
                    defaultRfFrequency = RFFrequencyType.North_America_and_AsiaPacific;
                }
                else if(((int)rfFrequency & (int)RFFrequencyType.Central_and_South_America) == (int)RFFrequencyType.Central_and_South_America)
                {
                    defaultRfFrequency = RFFrequencyType.Central_and_South_America;
                }

                return defaultRfFrequency;
            }
        }

        public string InvariantCultureName
        {
            get {
                // Read-only (reference) cities take their description in the invariant culture;
                // editable cities return Name as entered.
                if (Editable == false)
                    return BelridorI18NReader.GetReader().GetInstance().GetString(DescriptionStringKey, CultureInfo.InvariantCulture);
                return Name; 
            }
        }

        #endregion

        #region Factory Methods
        private static LocationCity FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A city queued for deletion is reported as absent even if it is still in the cache.
            if (DeleteManager.IsContained(ObjectType.LocationCity, id))
                return null;

            LocationCity city = Cache.GetCache().Get(ObjectType.LocationCity, id) as LocationCity;
            // On a cache miss the city is loaded: from the supplied reader when there is one,
            // otherwise by id through DBFetch, which also registers the city in the cache.
            if (city == null)
            {
                city = new LocationCity();
                if (reader == null)
                    city.DBFetch(id);
                else
                    city.InitializeFromDatabase(reader);
                // A city with no valid id after loading means no matching row was found in either
                // database, so null is returned.
                if (!city.HasValidId)
                    city = null;
            }
            return ValidateAndReturn(city)
                ;
        }

        /// <summary>
        /// Throws BelridorInvalidArgumentException when the parent state is null; otherwise builds a
        /// new city with the given time zone.
        /// </summary>
        internal static LocationCity Create(string name, LocationState belridorParent, LocationTimeZone timeZone)
        {
            if (belridorParent != null)
            {
                return new LocationCity(name, belridorParent, timeZone);
            }
            throw new BelridorInvalidArgumentException((I18NStringKey)7883/* Invalid parameters specified when creating a custom {0}.*/, ObjectType.LocationCity);
        }

        /// <summary>
        /// Same null-parent check as the overload above, but copies the settings of cityToCopy
        /// through CopyFromCity.
        /// </summary>
        internal static LocationCity Create(string name, LocationState belridorParent, LocationCity cityToCopy)
        {
            if (belridorParent != null)
            {
                return new LocationCity(name, belridorParent, cityToCopy);
            }
            throw new BelridorInvalidArgumentException((I18NStringKey)7883/* Invalid parameters specified when creating a custom {0}.*/, ObjectType.LocationCity.ToString());
        }

        /// <summary>
        /// Called by the I18N Decorator to create an instance of the city from the application database
        /// reader in case of a copy operation or create a new one from Global DB reader.
        /// </summary>
        internal static LocationCity CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader, bool editable)
        {
            // The editable flag passed in is applied even to a cached instance, overriding
            // whatever DBFetch set when that instance was first loaded. A city queued for deletion
            // comes back null, and the list skips it.
            var loc = FetchInternal(GetLocationCityIdFromReader(reader), reader);
            if (loc != null)
                loc.Editable = editable;
            return loc;
        }

        /// <summary>
        /// Fetch a city by its id. The reference database is searched first, then the Global database.
        /// </summary>
        public static LocationCity Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetLocationCityIdFromReader(IBelridorDataReader reader)
        {
            // Throws if the reader's LocationCityID column holds no value, because .Value is read
            // directly.
            return reader.GetUInt32("LocationCityID").Value;
        }

        protected void DBFetch(uint id)
        {
            // The reference database is queried first; a row found there yields a read-only city
            // (Editable = false).
            using (IDBProvider db = DataAccessManager.NewReferenceInfoProvider("sel_LocationCityInfo", true))
            {
                db.Add(@"@InpLocationCityInfoID", id);
                var reader = db.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                    Editable = false;
                }
                else
                {
                    // Only when the reference database has no row is the global database tried; a
                    // city found there is editable. If neither returns a row, the object stays
                    // uninitialised and FetchInternal's HasValidId check turns it into null.
                    using (LocationCityDataProvider dp = new LocationCityDataProvider())
                    {
                        using (IBelridorDataReader globalReader = dp.GetLocationCityReader(id))
                        {
                            if (globalReader.Read())
                            {
                                InitializeFromDatabase(globalReader);
                                Editable = true;
                            }
                        }
                    }
                }
            } 
        }

        protected override I18NStringKey GetDescriptionStringKeyFromInfoDatabase()
        {
            // Returns null when LocationCityInfo has no record for this id.
            var cityInfo = LocationCityInfo.Fetch(id);
            return cityInfo?.DescriptionStringKey;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while loading, so the direct field assignments below raise no
            // change notifications. The fields are also set without going through
            // SetPropertyInternal, so neither editability nor the business rules are checked
            // during load.
            SuppressEvent = true;
            id = GetLocationCityIdFromReader(reader);
            name = reader.GetNotNullString("Description");
            latitude = reader.GetNotNullInt32("Latitude");
            longitude = reader.GetNotNullInt32("Longitude");

            if (daylightSavingsTimeChangeAmount != null && daylightSavingsTimeChangeAmount == 0)
            {
                daylightSavingsTimeChangeAmount = null;
            }
            // Reference and global readers name these columns differently, so ColumnExists chooses
            // between the two spellings; the same applies to SecondVoltage and IntlBreakerSize.
            intlVoltGuide = (VoltageTypes)(reader.ColumnExists("IntlVoltGuide") ? reader.GetNotNullInt32("IntlVoltGuide") : reader.GetNotNullInt32("IntlVoltageGuideID"));
            secondVoltage = (VoltageTypes)(reader.ColumnExists("SecondVoltage") ? reader.GetNotNullInt32("SecondVoltage") : reader.GetNotNullInt32("SecondVoltageID"));
            intlBreakerSize = (BreakerSizeTypes)(reader.ColumnExists("IntlBreakerSize") ? reader.GetByte("IntlBreakerSize") : reader.GetByte("IntlBreakerSizeID"));
            frequency = (FrequencyType)reader.GetByte("Frequency");
            rfFrequency = (RFFrequencyType)reader.GetByte("RFFrequency");
            transformerPlugType = (TransformerPlugType)reader.GetByte("TransformerType");
            // The parent state is fetched immediately, not lazily, and set as this object's
            // parent.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(LocationState.Fetch(reader.GetNotNullUInt32("locationStateID"))));
            
            // The time-zone id is likewise read from whichever column the reader provides and
            // wrapped for lazy loading through LocationTimeZone.Fetch.
            if (reader.ColumnExists("TIMEZONEINFOID"))
            {
                locationTimeZone = new ReferenceLazyLoad<uint, ObjectType, LocationTimeZone>(reader.GetNotNullUInt32("TIMEZONEINFOID"), LocationTimeZone.Fetch);
            }
            else if (reader.GetInt32("LocationTimeZoneInfoID") != -1 && reader.GetInt32("LocationTimeZoneInfoID").HasValue)
            {
                locationTimeZone = new ReferenceLazyLoad<uint, ObjectType, LocationTimeZone>(reader.GetNotNullUInt32("LocationTimeZoneInfoID"), LocationTimeZone.Fetch);
            }
            // Marks the freshly loaded object as unchanged, turns events back on and registers it
            // in the cache, so later calls to FetchInternal return this instance.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }
        protected override void DeleteDescendants()
        {
            
        }
        #endregion

        #region Business methods

        /// <summary>
        /// Each case returns the previous value. When the new value equals the current one, nothing
        /// is stored, no event is raised and the object is not marked dirty. Unknown property names
        /// fall through to the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Reference cities are read-only, so any edit of them throws before validation.
            if (Editable == false)
                throw new ReadOnlyException((I18NStringKey)7917); // Unable to save changes.  The location data base is read-only. 

            // Runs the registered rules (unique name, coordinate and DST ranges) before any field
            // is changed; only after this passes is a value assigned.
            BusinessRuleManager.GetInstance().PreValidate
                (GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "LocationTimeZone":
                    {
                        var val = LocationTimeZone;
                        // The comparison uses the loaded value, so reading it here can trigger the
                        // lazy fetch of the current zone.
                        if (locationTimeZone != null && locationTimeZone.Value == (LocationTimeZone)propertyValue)
                            return val;
                        locationTimeZone = new ReferenceLazyLoad<uint, ObjectType, LocationTimeZone>((LocationTimeZone)propertyValue);
                        RaisePropertyChangeAndMarkDirty(propertyName);
                        return val;
                    }
                case "Latitude":
                    {
                        int val = Latitude;
                        if (latitude == (int)propertyValue)
                            return val;
                        latitude = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                        return val;
                    }
                case "Longitude":
                                        {
                        int val = Longitude;
                        if (longitude == (int)propertyValue)
                            return val;
                        longitude = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                        return val;
                    }
                case "IntlVoltGuide":
                    {
                        var val = IntlVoltGuide;
                        if (IntlVoltGuide == (VoltageTypes)propertyValue)
                            return val;
                        intlVoltGuide = (VoltageTypes)propertyValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                        return val;
                    }
                case "SecondVoltage":
                    {
                        VoltageTypes val = SecondVoltage;
                        if (SecondVoltage == (VoltageTypes)propertyValue)
                            return val;
                        secondVoltage = (VoltageTypes)propertyValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                        return val;
                    }
                case "IntlBreakerSize":
                    {
                        BreakerSizeTypes val = IntlBreakerSize;
                        if (IntlBreakerSize == (BreakerSizeTypes)propertyValue)
                            return val;
                        intlBreakerSize = (BreakerSizeTypes)propertyValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                        return val;
                    }
                case "Frequency":
                    {
                        FrequencyType val = Frequency;
                        if (Frequency == (FrequencyType)propertyValue)
                        {
                            return val;
                        }
                        else
                        {
                            frequency = (FrequencyType)propertyValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                            return val;
                        }
                    }
                case "RFFrequency":
                    {
                        RFFrequencyType val = RFFrequency;
                        if (rfFrequency == (RFFrequencyType)propertyValue)
                        {
                            return val;
                        }
                        else
                        {
                            rfFrequency = (RFFrequencyType)propertyValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                            return val;
                        }
                    }
                case "TransformerPlugType":
                    {
                        var val = transformerPlugType;
                        if (transformerPlugType == (TransformerPlugType)propertyValue)
                            return val;
                        transformerPlugType = (TransformerPlugType)propertyValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                        return val;
                    }
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        #region Save To Project
        public void SaveToProject(Project project)
        {
            // Copies state, city name, coordinates and time zone into the project through the
            // project's own SetPropertyInternal; the electrical and radio settings are not
            // transferred.
            project.SetPropertyInternal("SelectedState", LocationState);
            project.SetPropertyInternal("SelectedCityName", Name);
            project.SetPropertyInternal("Latitude", Latitude);
            project.SetPropertyInternal("Longitude", Longitude);
            project.SetPropertyInternal("TimeZone", LocationTimeZone);
        }

        #endregion 

        #region Save As Global Preference

        /// <summary>
        /// Writes the whole city selection to the ApplicationDefaults preferences. Read-only cities
        /// are stored by their invariant-culture description rather than by Name.
        /// </summary>
        public void SetGlobalPreferenceForLocationCity()
        {
            SetGlobalPreferenceValue(PreferenceInfoType.Location_SelectedStateID, (int)LocationState.Id);
            SetGlobalPreferenceValue(PreferenceInfoType.Location_SelectedCityName, Editable ? Name : InvariantCultureName);
            SetGlobalPreferenceValue(PreferenceInfoType.Location_CustomCityLatitude, Latitude);
            SetGlobalPreferenceValue(PreferenceInfoType.Location_CustomCityLongitude, Longitude);
            SetGlobalPreferenceValue(PreferenceInfoType.Location_CustomCityTimeZone, (int)LocationTimeZone.Id);
        }

        /// <summary>
        /// Updates only the preference matching the changed property. The "Direction" names map to
        /// the same latitude or longitude value; any other name is ignored.
        /// </summary>
        public void SaveAsGlobalPreference(string propertyName)
        {
            switch (propertyName)
            {
                case "LocationTimeZone":
                    {
                        SetGlobalPreferenceValue(PreferenceInfoType.Location_CustomCityTimeZone, (int)LocationTimeZone.Id);
                    }
                    break;
                case "CityName":
                    {
                        SetGlobalPreferenceValue(PreferenceInfoType.Location_SelectedStateID, (int)LocationState.Id);
                        SetGlobalPreferenceValue(PreferenceInfoType.Location_SelectedCityName, Editable ? Name : InvariantCultureName);
                        // Changing the city also resets the faceplate group preferences at
                        // application-default level.
                        ResetFaceplateGroupPreferencesOnLocationCityChanged(PreferenceTypes.ApplicationDefaults);
                    }
                    break;
                case "Latitude":
                case "LatitudeDirection":
                    {
                        SetGlobalPreferenceValue(PreferenceInfoType.Location_CustomCityLatitude, Latitude);
                    }
                    break;
                case "Longitude":
                case "LongitudeDirection":
                    {
                        SetGlobalPreferenceValue(PreferenceInfoType.Location_CustomCityLongitude, Longitude);
                    }
                    break;
                default:
                    {
                        break;
                    }
            }
        }

        private void SetGlobalPreferenceValue(PreferenceInfoType preferenceInfoType, object value)
        {
            PreferenceManager.Instance.SetPreferenceValue(preferenceInfoType, PreferenceTypes.ApplicationDefaults, value);
        }

        #endregion

        #region Methods for DST


        /// <summary>
        /// Returns the application city named by the project in its selected state, creating it
        /// when it is missing. An existing read-only city is returned untouched, because its
        /// setters would throw ReadOnlyException.
        /// </summary>
        public static LocationCity CreateFromProject(Project project)
        {
            LocationCity city = project.SelectedState.GetApplicationCityByNameAndState(project.SelectedCityName);
            if (city == null)
            {
                city = project.SelectedState.AddNewLocationCity(project.SelectedCityName, project.TimeZone);
            }
            else
            {
                if (city.Editable == false)
                    return city;
            }
            // Coordinates and time zone come from the project; the plug type, voltages, breaker
            // size and RF band are taken from the first child city of the selected state.
            city.Latitude = project.Latitude;
            city.Longitude = project.Longitude;
            city.LocationTimeZone = project.TimeZone;
            city.TransformerPlugType = project.SelectedState.GetChildLocationCities()[0].TransformerPlugType;
            city.IntlVoltGuide = project.SelectedState.GetChildLocationCities()[0].IntlVoltGuide;
            city.IntlBreakerSize = project.SelectedState.GetChildLocationCities()[0].IntlBreakerSize;
            city.RFFrequency = project.SelectedState.GetChildLocationCities()[0].RFFrequency;
            city.SecondVoltage = project.SelectedState.GetChildLocationCities()[0].SecondVoltage;
            return city;
        }
        #endregion

        /// <summary>
        /// Copies the properties of the city passed in to all its properties
        /// </summary>
        protected void CopyFromCity(LocationCity city)
        {
            // A null source leaves this city unchanged.
            if (city == null)
                return;

            Latitude = city.Latitude;
            Longitude = city.Longitude;
            LocationTimeZone = city.LocationTimeZone;
            TransformerPlugType = city.TransformerPlugType;
            RFFrequency = city.RFFrequency;
            Frequency = city.Frequency;
            IntlVoltGuide = city.IntlVoltGuide;
            SecondVoltage = city.SecondVoltage;
        }

        /// <summary>
        /// Exposes the same 1..120 bounds that the range rule in the static constructor enforces.
        /// </summary>
        public static void GetMinMaxDaylightSavingTimeChangeAmount(out int minDaylightSavingTime, out int maxDaylightSavingTime)
        {
            minDaylightSavingTime = MinDayLightSavingsTimeChangeAmount;
            maxDaylightSavingTime = MaxDaylightSavingsTimeChangeAmount;
        }
        private static void ResetFaceplateGroupPreferencesOnLocationCityChanged(PreferenceTypes preferenceType)
        {
            Project.ResetFaceplateGroupPreferences(preferenceType);
            // Only for the Model level are the current project's colour defaults reinitialised
            // from preferences after the reset.
            if (preferenceType == PreferenceTypes.Model)
            {
                Project.Fetch().InitializeColorDefaultValuesFromPreference();
            }
        }
        #endregion
        internal override void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            // The id is written under two keys, and a deleted city writes nothing else.
            writer.Write("Id", Id);
            writer.Write("LocationCityId", Id);
            if (IsDeleted)
            {
                return;
            }
            writer.Write("Description", Name);
            // Description visual and string ids are written as fixed values, not taken from the
            // object.
            var visualID = 30;
            writer.Write("DescriptionVisualID", visualID);
            var stringID = 0;
            writer.Write("DescriptionStringID", stringID);
            writer.Write("LocationStateID", LocationState.Id);
            // Both time-zone columns are omitted when the city has no time zone; the id is written
            // under both names, matching the two column names that InitializeFromDatabase accepts.
            if (LocationTimeZone != null)
            {
                writer.Write("LocationTimeZoneInfoID", LocationTimeZone.Id);
                writer.Write("TimeZoneInfoID", LocationTimeZone.Id);
            }
            writer.Write("Latitude", Latitude);
            writer.Write("Longitude", Longitude);
            // Enums are written as Int32 or Byte, matching the widths InitializeFromDatabase reads
            // back: GetNotNullInt32 for voltages and GetByte for the rest.
            writer.Write("IntlVoltageGuideID", Convert.ToInt32(IntlVoltGuide));
            writer.Write("SecondVoltageID", Convert.ToInt32(SecondVoltage));
            writer.Write("IntlBreakerSizeID", Convert.ToByte(IntlBreakerSize));
            writer.Write("TransformerType", Convert.ToByte(TransformerPlugType));
            writer.Write("Frequency", Convert.ToByte(Frequency));
            writer.Write("RFFrequency", Convert.ToByte(RFFrequency));
        }

        /// <summary>
        /// Same values as SetGlobalPreferenceForLocationCity, but at Model (current-project) level.
        /// It then resets faceplate group preferences, which at this level also reinitialises the
        /// project's colour defaults.
        /// </summary>
        public void SetCurrentProjectPreferenceForLocationCity()
        {
            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.Location_SelectedStateID, PreferenceTypes.Model, (int)LocationState.Id);
            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.Location_SelectedCityName, PreferenceTypes.Model, Editable ? Name : InvariantCultureName);
            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.Location_CustomCityLatitude, PreferenceTypes.Model, Latitude);
            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.Location_CustomCityLongitude, PreferenceTypes.Model, Longitude);
            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.Location_CustomCityTimeZone, PreferenceTypes.Model, (int)LocationTimeZone.Id);
            ResetFaceplateGroupPreferencesOnLocationCityChanged(PreferenceTypes.Model);
        }
    }
}
