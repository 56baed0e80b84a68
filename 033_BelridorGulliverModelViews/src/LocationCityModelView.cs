/*
 * Binds a location city for project setup. It lazily resolves the city's reference info and the
 * list of radio channels allowed by its frequency mask, and derives two default radio channels
 * from that list. It converts the stored signed tenths-of-a-degree coordinates into a magnitude
 * plus a compass direction for editing. When the domain object reports a coordinate change, it
 * re-raises change notices for the derived properties. The time zone is resolved through the
 * parent state and its country.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
namespace Belridor.Gulliver.ModelViews;

public class LocationCityModelView : DomainObjectModelViewBase, IParentModelViewType<LocationStateModelView, LocationState>
{
    internal LocationCity LocationCity => (LocationCity)DomainObject;
    public uint LocationCityID { get { return Id; } }

    private LocationCityInfo locationCityInfo;

    public LocationCityInfo LocationCityInfo
    {
        get
        {
            // ??= caches only a non-null result, so if Fetch returns null it is tried again on the
            // next read.
            this.locationCityInfo ??= LocationCityInfo.Fetch(this.LocationCity.Id);
            return this.locationCityInfo;
        }
    }

    private ReadOnlyCollection<ChannelInfo> rfChannels;

    public ReadOnlyCollection<ChannelInfo> RfChannels
    {
        get
        {
            if (this.rfChannels == null)
            {
                // The override mask, when set, wins over the city's own RFFrequency; the result is
                // cached until the RFFrequency or OverrideRFFrequency setter clears it.
                if (OverrideRFFrequency != null)
                {
                    this.rfChannels = new ReadOnlyCollection<ChannelInfo>(RFChannelInfoDataProvider.GetProvider().GetRFChannelsForFrequencyMask(OverrideRFFrequency.Value).ToList());
                }
                else
                {
                    this.rfChannels = new ReadOnlyCollection<ChannelInfo>(RFChannelInfoDataProvider.GetProvider().GetRFChannelsForFrequencyMask(this.RFFrequency).ToList());
                }
            }

            return this.rfChannels;
        }
    }

    private byte? defaultRfChannel1;

    public byte DefaultRfChannel1
    {
        get
        {
            // Computed once and cached as a nullable, so null means not yet computed. The value
            // starts at 255 and keeps it when no branch below applies.
            if (this.defaultRfChannel1 == null)
            {
                this.defaultRfChannel1 = 255;
                // For the country whose CountryInfo Id is 1, the configured main repeater
                // frequency is used instead of the channel list. This reads the grandparent view
                // as a LocationCountryModelView.
                if ((this.ParentModelView.ParentModelView as LocationCountryModelView).CountryInfo.Id == 1)
                {
                    this.defaultRfChannel1 = GulliverConfiguration.Instance.DefaultMainRepeaterFrequency;
                }
                else if (this.RfChannels.Count > 0)
                {
                    this.defaultRfChannel1 = this.RfChannels[0].Channel;
                }
            }

            return (byte)this.defaultRfChannel1;
        }
    }

    private byte? defaultRfChannel2;
    public byte DefaultRfChannel2
    {
        get
        {
            if (this.defaultRfChannel2 == null)
            {
                this.defaultRfChannel2 = 255;
                // With no channels the value stays 255. Reading DefaultRfChannel1 here may compute
                // and cache that value first.
                if (this.RfChannels.Count > 0)
                {
                    // This avoids repeating channel 1. For channels [A, B], if channel 1 is A then
                    // channel 2 becomes B; if channel 1 is anything else, channel 2 is A. For a
                    // single channel equal to channel 1, it stays 255.
                    if (this.RfChannels[0].Channel == this.DefaultRfChannel1)
                    {
                        if (this.RfChannels.Count > 1)
                        {
                            this.defaultRfChannel2 = this.RfChannels[1].Channel;
                        }
                    }
                    else
                    {
                        this.defaultRfChannel2 = this.RfChannels[0].Channel;
                    }
                }
            }

            return (byte)this.defaultRfChannel2;
        }
    }

    public LocationTimeZoneModelView LocationTimeZoneModelView
    {
        // Time zones are held by the country, so the lookup goes city to state to country.
        get { return this.LocationStateModelView.GetTimeZoneModelView(this.LocationCity.LocationTimeZone); }
        set
        {
            // A null value is ignored. Otherwise both the city and the current project's time zone
            // are updated together.
            if (value != null)
            {
                this.LocationCity.LocationTimeZone = value.LocationTimeZone;
                ProjectModelView.GetInstance.TimeZone = value;
            }
        }
    }

    public LocationStateModelView LocationStateModelView { get { return (LocationStateModelView)ParentModelView; } }

    /// <summary>
    /// Indicates whether properties on this domain object can be edited
    /// </summary>
    public bool Editable { get { return LocationCity.Editable; } }

    /// <summary>
    /// Gets or sets the frequency mask that applies to this Location City.
    /// </summary>
    public RFFrequencyType RFFrequency
    {
        get { return LocationCity.RFFrequency; }
        set
        {
            LocationCity.RFFrequency = value;
            // Clearing the three caches makes the channel list and both defaults recompute from
            // the new mask on their next read.
            this.rfChannels = null;
            this.defaultRfChannel1 = null;
            this.defaultRfChannel2 = null;
        }
    }

    private RFFrequencyType? overrideRFFrequency;

    public RFFrequencyType? OverrideRFFrequency
    {
        get
        {
            return this.overrideRFFrequency;
        }
        set
        {
            this.overrideRFFrequency = value;
            this.rfChannels = null;
            this.defaultRfChannel1 = null;
            this.defaultRfChannel2 = null;
            this.OnPropertyChanged("OverrideRFFrequency");
        }
    }

    /// <summary>
    /// The Latitude Value presented to the user
    /// </summary>
    public double LatitudeValue
    {
        get
        {
            // Latitude is stored as a signed integer in tenths of a degree, so -423 reads back as
            // 42.3 with direction South.
            return Math.Abs(this.Latitude) / 10.0;
        }
        set
        {
            // The sign comes from the current direction, so changing the value keeps North or
            // South as it was.
            Latitude = GetCoordinate(value, LatitudeDirection);
        }
    }

    /// <summary>
    /// The Latitude Direction presented to the user
    /// </summary>
    public DirectionType LatitudeDirection
    {
        // Zero counts as North, so setting South while the magnitude is 0 stores 0, which still
        // reads as North.
        get { return this.Latitude >= 0 ? DirectionType.North : DirectionType.South; }
        // The current magnitude is kept and only the sign is changed.
        set { Latitude = GetCoordinate(LatitudeValue, value); }
    }

    /// <summary>
    /// The Longitude Value presented to the user
    /// </summary>
    public double LongitudeValue
    {
        get
        {
            return Math.Abs(this.Longitude) / 10.0;
        }
        set
        {
            Longitude = GetCoordinate(value, LongitudeDirection);
        }
    }

    /// <summary>
    /// The Longitude Direction presented to the user
    /// </summary>
    public DirectionType LongitudeDirection
    {
        get { return this.Longitude >= 0 ? DirectionType.East : DirectionType.West; }
        set { Longitude = GetCoordinate(LongitudeValue, value); }
    }

    public static int GetCoordinate(double latitudeLongitudeValue, DirectionType latitudeLongitudeDirection)
    {
        // North and East give a positive result; any other direction gives a negative one. For
        // example, 42.36 with South gives Math.Round(-423.6) = -424, which reads back as 42.4
        // South.
        if ((latitudeLongitudeDirection == DirectionType.North) || (latitudeLongitudeDirection == DirectionType.East))
        {
            return (int)Math.Round(latitudeLongitudeValue * 10);
        }
        else
        {
            return (int)Math.Round(latitudeLongitudeValue * -10);
        }
    }

    internal int Latitude
    {
        get { return this.LocationCity.Latitude; }
        set { this.LocationCity.Latitude = value; }
    }

    internal int Longitude
    {
        get { return this.LocationCity.Longitude; }
        set { this.LocationCity.Longitude = value; }
    }

    public VoltageTypes IntlVoltGuide
    {
        get { return this.LocationCity.IntlVoltGuide; }
        set { this.LocationCity.IntlVoltGuide = value; }
    }

    public VoltageTypes SecondVoltage
    {
        get { return this.LocationCity.SecondVoltage; }
        set { this.LocationCity.SecondVoltage = value; }
    }

    public BreakerSizeTypes IntlBreakerSize
    {
        get { return this.LocationCity.IntlBreakerSize; }
        set { this.LocationCity.IntlBreakerSize = value; }
    }
    public FrequencyType Frequency
    {
        get { return this.LocationCity.Frequency; }
        set { this.LocationCity.Frequency = value; }
    }
    public TransformerPlugType TransformerPlugType
    {
        get { return this.LocationCity.TransformerPlugType; }
        set { this.LocationCity.TransformerPlugType = value; }
    }
    public List<TransformerPlugModelDetail> TransformerPlugs
    {
        get { return LocationCity.TransformerPlugModels; }
    }

    /// <summary>
    /// Gets the DisplayName in locale.
    /// </summary>
    public string DisplayName
    {
        get
        {
            // Falls back to the domain Name when no reference info exists for this city id, such
            // as a city that is not in the reference data.
            if (this.LocationCityInfo is null)
                return this.Name;
            else
                return this.LocationCityInfo.Description;
        }
    }

    /// <summary>
    /// Gets invariant culture name in country.
    /// </summary>
    public string InvariantCultureName
    {
        get { return this.LocationCity.InvariantCultureName; }
    }

    public void SaveToProject(ProjectModelView projectModelView)
    {
        // The city is saved into the project held by the static ProjectModelView.Project.
        this.LocationCity.SaveToProject(ProjectModelView.Project);
    }

    public void SaveAsGlobalPreference(string propertyName)
    {
        this.LocationCity.SaveAsGlobalPreference(propertyName);
    }

    public void SetGlobalPreferenceForLocationCity()
    {
        this.LocationCity.SetGlobalPreferenceForLocationCity();
    }

    public static LocationCityModelView Fetch(uint id)
    {
        LocationCity locationCity = LocationCity.Fetch(id);
        // Returns null when the domain fetch finds no city; otherwise the view is obtained through
        // ModelViewCache for that domain object.
        if (locationCity != null)
        {
            return ModelViewCache.GetModelView<LocationCityModelView>(locationCity);
        }
        return null;
    }

    public void InitializeDefaultValuesForCustomCityFromPreferences()
    {
        Project.InitializeDefaultValuesForCustomCityFromPreferences(this.LocationCity);
    }

    public static LocationCityModelView CreateFromProject()
    {
        // A city is built from the current project's data and then wrapped through ModelViewCache.
        return ModelViewCache.GetModelView<LocationCityModelView>(LocationCity.CreateFromProject(ProjectModelView.Project));
    }

    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // The base handler runs first. Then the derived value and direction properties are
        // announced, because bindings watch those and not the raw Latitude or Longitude.
        base.DomainObject_PropertyChanged(sender, e);

        // Update appropriate ModelView properties when Domain Object changes
        if (e.PropertyName == "Latitude")
        {
            this.OnPropertyChanged("LatitudeValue");
            this.OnPropertyChanged("LatitudeDirection");
        }
        else if (e.PropertyName == "Longitude")
        {
            this.OnPropertyChanged("LongitudeValue");
            this.OnPropertyChanged("LongitudeDirection");
        }
    }

    public void SetCurrentProjectPreferenceForLocationCity()
    {
        LocationCity.SetCurrentProjectPreferenceForLocationCity();
    }
}
