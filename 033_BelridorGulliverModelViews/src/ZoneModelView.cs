/*
 * Presents one zone to the WPF views by wrapping its Zone domain object, its runtime object for
 * live level and identify state, and lazily built wrappers over the zonables and zone control UIs
 * assigned to it. Most settings are folded from the assigned switch legs or their fixture
 * assignments: the getter returns the one value they all share, or null or a sentinel enum value
 * when they differ, and the setter pushes a new value to every leg or every non-user-defined
 * fixture. InitializeMyself must run first. It subscribes the handlers for the zone, the runtime
 * object and this view's own changes, and it seeds the integration ID counts, the row index and
 * the descendant counts. Collection-changed handlers then keep those counts, the area's
 * assigned-zone count and many derived properties in step as loads and control UIs come and go,
 * while fixture, link, lamp type and area-association requests are forwarded to the Zone or the
 * parent area view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews.Interfaces;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews.ModelViews;
using Debug = System.Diagnostics.Debug;
using LoadType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType;

namespace Belridor.Gulliver.ModelViews
{
  /// <summary>
  /// Represents a model view object for zone
  /// </summary>
  public class ZoneModelView : AssignableObjectModelViewBase, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<LoadControlStationDeviceModelView, LoadControlStationDevice>
  {
    #region Private Members

    /// <summary>
    /// Backing field for AssociatedZonableModelViewCollection; it stays null until the first read
    /// creates it, and the same wrapper is reused after that.
    /// </summary>
    private ZonableModelViewCollection zonableModelViewCollection;
    /// <summary>
    /// Backing field for AssociatedZoneControlUIModelViewCollection; it is created lazily in the
    /// same way over the zone's observable zone control UI list.
    /// </summary>
    private ZoneControlUIModelViewCollection zoneControlUIModelViewCollection;
    private HvacZoneAreaAssociationModelViewCollection hvacZoneAreaAssociationModelViewCollection;
    /// <summary>
    /// Cache for the EmergencyModeType getter. The getter overwrites it on each read when at least
    /// one leg exists, and the setter compares against a fresh read rather than this field.
    /// </summary>
    private bool? emergencyModeType;
    /// <summary>
    /// Holds the last fixture wattage folded by FixtureWattage; the getter clears it to null before
    /// each fold and the setter compares new values against it.
    /// </summary>
    private uint? fixtureWattage;
    /// <summary>
    /// Holds the last lamp wattage folded by LampWattage; the getter clears it to null before each
    /// fold and the setter compares new values against it.
    /// </summary>
    private uint? lampWattage;
    /// <summary>
    /// Holds the jog time folded by JogTime from each leg's fixture; the setter skips a write when
    /// the new value equals it.
    /// </summary>
    private float? jogTime;
    /// <summary>
    /// Holds the last time-to-off value folded by TimeToOff; the getter clears it to null before
    /// each fold.
    /// </summary>
    private float? timeToOff;
    /// <summary>
    /// Holds the folded interlock delay. InterlockDelay.Ignore serves both as the starting value
    /// and as the result when legs disagree.
    /// </summary>
    private InterlockDelay interlock;
    /// <summary>
    /// Holds the folded jog-to-latch time. JogToLatchTime.NotApplicable is both the starting value
    /// and the mixed result.
    /// </summary>
    private JogToLatchTime jogToLatchTime;
    /// <summary>
    /// Holds the folded phase control. PhaseControl.Ignore is both the starting value and the mixed
    /// result.
    /// </summary>
    private PhaseControl phaseControl;
    /// <summary>
    /// Holds the folded voltage compensation flag; null means the legs disagree or no leg is
    /// assigned.
    /// </summary>
    private bool? voltageComp;
    /// <summary>
    /// Holds the high end folded by HighEnd; the setter compares against it before writing to the
    /// zone.
    /// </summary>
    private ushort? highEnd;
    /// <summary>
    /// Holds the low end folded by LowEnd; the setter compares against it before writing to the
    /// zone.
    /// </summary>
    private ushort? lowEnd;
    /// <summary>
    /// Holds the manual override level folded by ManualOverrideLevel, and the value most recently
    /// set through it.
    /// </summary>
    private byte? manualOverrideLevel;
    /// <summary>
    /// Holds the absolute minimum level folded by AbsoluteMinimumLevel, and the value most recently
    /// set through it.
    /// </summary>
    private byte? absoluteMinimumLevel;
    /// <summary>
    /// Holds the folded fixture voltage. VoltageTypes.NotAssigned is both the starting value and
    /// the mixed result.
    /// </summary>
    private VoltageTypes voltage;
    /// <summary>
    /// Touchscreen zone currently paired with this zone in the view. When it is set,
    /// TouchScreenZoneUserInterfaceDisplayName appends that touchscreen zone's name.
    /// </summary>
    private TouchScreenZoneUserInterfaceModelView currentTouchScreenZone;


    /// <summary>
    /// Last identify state set through Identify. The setter writes it to the runtime object as
    /// well, so this field mirrors what was last sent.
    /// </summary>
    private DeviceComponentIdentifyEnum identify;

    /// <summary>
    /// Starts at -1, but the NightlightLevel getter resets it to null before folding. The -1 is
    /// only seen by a setter call made before any read.
    /// </summary>
    private int? nightlightLevel = -1;

    /// <summary>
    /// Backing field for IsAnySwitchLegUnassigned, which only internal code sets and which raises a
    /// change notification only when the value actually changes.
    /// </summary>
    private bool isAnySwitchLegUnassigned;

    /// <summary>
    /// Starts at -1, but the EmergencyLevel getter resets it to null before folding.
    /// EmergencyModeType also writes -1 here through the EmergencyLevel setter when emergency mode
    /// is turned off.
    /// </summary>
    private int? emergencyLevel = -1;

    /// <summary>
    /// Starts at 0 and is replaced by the LampQuantity fold on every read; the setter compares
    /// against it but never writes it.
    /// </summary>
    private uint? lampQty = 0;

    /// <summary>
    /// Number of daylightable zonables of this zone that sit in a gain group. Initialization counts
    /// it, UpdateDescendantSensorAssignedDaylightableCountProperty recounts it, and collection
    /// changes adjust it by one.
    /// </summary>
    private int descendantSensorAssignedSwitchLegCount;

    /// <summary>
    /// Number of zonables of this zone that are assigned to any DALI group; it is maintained the
    /// same way as the sensor count above.
    /// </summary>
    private int descendantDaliGroupAssignedZonableCount;
    /// <summary>
    /// True while the row index is unknown or while the daylightable loads sit in gain groups with
    /// different sort orders; see UpdateSelectedRowIndex.
    /// </summary>
    private bool isVaryingRowIndex;
    /// <summary>
    /// Leg list that the view fills after applying display options. When a leg leaves the zone, the
    /// zonable collection handler removes it from this list as well.
    /// </summary>
    private ObservableCollection<SwitchLegModelView> filteredSwitchLegModelViewBasedOnDisplayOptionCollection;
    /// <summary>
    /// Legs the view offers for assignment. AreAllFilteredSwitchLegAssignedToZonableController
    /// reads it, and removal of a leg from the zone also removes it here.
    /// </summary>
    private ObservableCollection<SwitchLegModelView> assignableSwitchLegModelViewCollection;
    /// <summary>
    /// These two bounds build the two-entry SetDmx level list that a DMX track zone falls back to
    /// when the zone supplies no display values.
    /// </summary>
    private static readonly int MIN_DMXValue = 0;
    private static readonly int MAX_DMXValue = 255;

    protected const int UNAFFECTED = 65280;

    #endregion

    #region IDPortFixtureModelView Implementation

    /// <summary>
    /// Address on link part of unique identifier for a domain object using the link to identity a domain object.
    /// </summary>
    public uint? AddressOnLink
    {
      // Reads and writes the zone's link address directly. This view raises no change notification
      // of its own for it.
      get { return this.Zone.AddressOnLink; }
      set { this.Zone.AddressOnLink = value; }
    }

    #endregion
    
    /// <summary>
    /// Zone as domain object.
    /// </summary>
    public Zone Zone => (Zone)this.DomainObject;

    /// <summary>
    /// Zone Number.
    /// </summary>
    public uint ZoneNumber
    {
      get { return this.Zone.ZoneNumber; }
      set { this.Zone.ZoneNumber = value; }
    }

    /// <summary>
    /// The areas the HVAC zone is associated with, built on first read over its observable associations.
    /// </summary>
    public HvacZoneAreaAssociationModelViewCollection HvacZoneAreaAssociationModelViewCollection
    {
      get
      {
        if (this.hvacZoneAreaAssociationModelViewCollection == null)
        {
          this.hvacZoneAreaAssociationModelViewCollection = new HvacZoneAreaAssociationModelViewCollection(this.Zone.ObservableHvacZoneAreaAssociations, this);
          this.hvacZoneAreaAssociationModelViewCollection.CollectionChanged += hvacZoneAreaAssociationModelViewCollection_CollectionChanged;
        }
        return this.hvacZoneAreaAssociationModelViewCollection;
      }
    }

    /// <summary>
    /// Gets/sets the RaiseLowerConfiguration property on the ZoneModelView
    /// </summary>
    public RaiseLowerConfiguration RaiseLowerConfiguration
    {
      get { return this.Zone.RaiseLowerConfiguration; }
      set
      {
        // Unchanged values are skipped, and the write goes through the zone's SetProperty by
        // property name rather than through the zone's setter.
        if (this.Zone.RaiseLowerConfiguration != value)
        {
          this.Zone.SetProperty("RaiseLowerConfiguration", value);
         
        }
      }
    }

    /// <summary>
    /// Gets the Xid
    /// </summary>
    public string Xid => this.Zone.Xid;

    /// <summary>
    /// Gets whether the Control Type belongs to Dimmable Daylight Control Type collection or not
    /// </summary>
    public bool IsDimmableControl
    { get { return this.ControlType.IsDimmedDaylightControlType(); } }

    /// <summary>
    /// Gets whether the control type of the zone supports load shed
    /// </summary>
    public bool DoesSupportLoadShed => this.ControlType.DoesSupportLoadShed();


    /// <summary>
    /// Determines whether at least one assigned load belong to non-system devices.
    /// </summary>
    /// <returns>True - if at least one assigned load belongs to non-system device else false.</returns>
    private bool IsAnySwitchLegAssignedToNonSystemDevice()
    {
      // Returns at the first leg that sits on a non-system device. With no assigned legs the loop
      // never runs and the result is false.
      foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
      {
        if (switchLeg.IsAssignedToNonSystemDevice())
        {
          return true;
        }
      }

      return false;
    }



    /// <summary>
    /// Get switch legs assigned to the current zone.
    /// Note: Do not optimize since AssociatedZonableModelViewCollection is cached based on DB updates.
    /// </summary>
    /// <returns>collection of switch leg object.</returns>
    public IEnumerable<SwitchLegModelView> GetAssignedSwitchLegModelViews()
    {
      // Only switch legs pass this filter, so every per-leg fold in this class ignores other
      // zonable kinds. The LINQ query is deferred, so each enumeration reads the collection's
      // current members.
      return this.AssociatedZonableModelViewCollection.OfType<SwitchLegModelView>();
    }

    /// <summary>
    /// Get Daylightable objects assigned to zone
    /// </summary>
    public virtual IEnumerable<IDaylightableModelView> GetAssignedDaylightableModelViews()
    {
      // Keeps only legs whose SupportsDaylighting is true. HaveIncompatibleDaylightSensorLoad
      // applies the opposite test to the same legs.
      return this.GetAssignedSwitchLegModelViews().Where(switchLeg => switchLeg.SupportsDaylighting());
    }

    /// <summary>
    /// Determines whether the zone can be assigned by the user.
    /// </summary>
    public bool IsUserAssignable()
    {
      // Loads wired to a non-system device block user assignment before the control type is even
      // looked at.
      if (IsAnySwitchLegAssignedToNonSystemDevice())
      {
        return false;
      }

      // An unassigned control type is never user-assignable. The two receiver CCO types depend on
      // a preference, and every other type falls through to true.
      switch (this.ControlType)
      {
        case ControlType.Unassigned:
          return false;

        case ControlType.VisorControlReceiverCco:
        case ControlType.VisorControlReceiverLowVoltageCco:
          // For the two receiver CCO types, the answer is the programming preference named here,
          // converted to bool and read again on every call, so a change to the preference applies
          // immediately.
          return Convert.ToBoolean(Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(
            "ProgrammingPreferences", "EnableVisorControlReceiverCCOProgramming"));
      }

      return true;
    }

    /// <summary>
    /// Can the zone have multiple fixtures
    /// </summary>
    public bool CanAllowMultipleFixtures
    {
      get { return this.Zone.CanAllowMultipleFixtures; }
    }


    /// <summary>
    /// Gets the ZoneLayer ModelView for this ZoneModelView.
    /// </summary>
    public ZoneLayerModelView ZoneLayerModelView
    {
      // Looks the layer view up in the area's layer collection by the zone's current ZoneLayer, so
      // the result follows a layer change without any cached reference.
      get { return this.AreaModelView.ZoneLayerModelViewCollection.GetZoneLayerModelView(this.Zone.ZoneLayer); }
    }

    /// <summary>
    /// Gets or sets Unique ID of this domain object
    /// </summary>
    public string UniqueID
    {
      get
      {
        var id = string.Empty;
        // Only a PhantomHVACZone carries a unique ID; every other kind of zone reads as an empty
        // string.
        if (this.Zone is PhantomHVACZone)
        {
          id = ((PhantomHVACZone)Zone).UniqueID;
        }

        return id;
      }

      set
      {
        if (this.Zone is PhantomHVACZone)
        {
          var phantomHvacZone = (PhantomHVACZone)Zone;
          // The phantom zone is written only when the ID actually changes.
          if (phantomHvacZone.UniqueID != value)
          {
            phantomHvacZone.UniqueID = value;
          }
        }
        else
        {
          // Setting a unique ID on any zone that is not a PhantomHVACZone throws instead of being
          // silently ignored.
          throw new BelridorException(I18NStringKey.InvalidOperationException_UnableToAssignUniqueIDForRCClosure);
        }
      }
    }

    /// <summary>
    /// Gets or sets the EmergencyLevel of each SwitchLegModelViews belonging to this zone.
    /// </summary>
    public int? EmergencyLevel
    {
      get
      {
        // Recomputed from scratch on every read. The first leg seeds the value, and any later leg
        // that differs clears it to null and stops the loop. Example: legs at 40, 40 and 10 give
        // 40 after two legs and null at the third. No legs also gives null.
        this.emergencyLevel = null;
        foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
        {
          if (this.emergencyLevel == null)
          {
            this.emergencyLevel = segment.EmergencyLevel;
          }

          if (this.emergencyLevel != segment.EmergencyLevel)
          {
            this.emergencyLevel = null;
            break;
          }
        }

        return this.emergencyLevel;
      }

      set
      {
        // Null, meaning the mixed state, is ignored, and so is the value from the last read.
        // Otherwise every leg gets the new level and is asked to re-raise its IsDimmedLoad.
        if (value != null && this.emergencyLevel != value)
        {
          foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
          {
            segment.EmergencyLevel = (int)value;
            segment.OnPropertyChanged("IsDimmedLoad");
          }

          // Caches the new value and notifies, so setting the same value again before the next
          // read is a no-op.
          this.emergencyLevel = value;
          this.RaisePropertyChangedEvent("EmergencyLevel");
        }
      }
    }

    /// <summary>
    /// Gets or sets the NightLight Level of each SwitchLegModelViews belonging to this zone.
    /// </summary>
    public int? NightlightLevel
    {
      get
      {
        // Uses the same fold as EmergencyLevel, over each leg's nightlight level: null when the
        // legs differ or when there are none.
        this.nightlightLevel = null;
        foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
        {
          if (this.nightlightLevel == null)
          {
            this.nightlightLevel = segment.NightlightLevel;
          }

          if (this.nightlightLevel != segment.NightlightLevel)
          {
            this.nightlightLevel = null;
            break;
          }
        }

        return this.nightlightLevel;
      }

      set
      {
        // Null and the last read value are ignored. Unlike EmergencyLevel, no per-leg IsDimmedLoad
        // notification is raised here.
        if (value != null && this.nightlightLevel != value)
        {
          foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
          {
            segment.NightlightLevel = (int)value;
          }

          this.nightlightLevel = value;
          this.RaisePropertyChangedEvent("NightlightLevel");
        }
      }
    }

    /// <summary>
    /// The current programmed level of the zone
    /// </summary>
    public virtual ushort? LightLevel => ((ZoneRuntimeDomainObject)this.RuntimeDomainObject).LightLevel;

    /// <summary>
    /// To Determine whether Emergency is supported by the loads
    /// If the ZonedLoadType is ZoneDefault, then it is always supported assume Emergency is supported 
    /// as we are not sure what load to be zoned with, emergency support will be checked during on/off level when it is saved/sending.
    /// </summary>
    public bool IsEmergencyModeSupported
    {
      get
      {
        // The zone's own LoadType decides here, not the individual legs; ZoneLoadDefault
        // short-circuits to true.
        return this.LoadType == LoadType.ZoneLoadDefault ||
               this.LoadType.SupportsEmergencyMode();
      }
    }


    /// <summary>
    /// To Determine whether NightLight is supported by the loads
    /// If the ZonedLoadType is ZoneDefault, then it is always supported assume NightLight is supported 
    /// as we are not sure what load to be zoned with, NightLight support will be checked during on/off level when it is saved/sending.
    /// </summary>
    public bool IsNightLight
    {
      get
      {
        // Apart from ZoneLoadDefault, only the first assigned leg's IsNightLight is consulted; the
        // other legs do not affect the result.
        return this.LoadType == LoadType.ZoneLoadDefault ||
               this.GetAssignedSwitchLegModelViews().FirstOrDefault().IsNightLight;
      }
    }


    /// <summary>
    /// To Determine whether NightLight is supported by the zone loads
    /// Zone will support Nightlight, only if the Zone is of single fixture type and the fixture supports nightlight.
    /// </summary>
    public bool IsNightlightCompatible
    {
      get
      {
        // Apart from ZoneLoadDefault, only the first fixture associated with the first zonable
        // decides, through its load type's nightlight support.
        return this.LoadType == LoadType.ZoneLoadDefault ||
               ZonableModelViewExtensionMethods.GetAssociatedFixtures(
                   this.AssociatedZonableModelViewCollection.FirstOrDefault()).First().LoadType.SupportsNightlight();

      }
    }

    /// <summary>
    /// To Determine whether Zone is programmed or not
    /// </summary>
    public override bool IsProgrammed => base.IsProgrammed ||
                                    this.Zone.GetAssignedTouchscreenZoneUserInterface().Count > 0;

    /// <summary>
    /// Wrapper over the zone's observable zonable list, owned by this view. It is built once and
    /// reused, so later membership changes arrive through the wrapper's own change events.
    /// </summary>
    public ZonableModelViewCollection AssociatedZonableModelViewCollection
    {
      get
      {
        // Built on first access rather than during initialization. The first code to read it,
        // including the row index setup in InitializeMyself, creates it.
        if (this.zonableModelViewCollection == null)
        {
          this.zonableModelViewCollection = new ZonableModelViewCollection(this.Zone.ObservableAssignedZonables, this);
        }

        return this.zonableModelViewCollection;
      }
    }

    /// <summary>
    /// Wrapper over the zone's observable zone control UI list; GetControllingProcessors,
    /// IsZoneRemotelyAssigned and the control UI handler all read it.
    /// </summary>
    public ZoneControlUIModelViewCollection AssociatedZoneControlUIModelViewCollection
    {
      get
      {
        // Built lazily, like the zonable wrapper, the first time anything asks for it.
        if (this.zoneControlUIModelViewCollection == null)
        {
          this.zoneControlUIModelViewCollection = new ZoneControlUIModelViewCollection(this.Zone.ObservableAssignedZoneControlUIs, this);
        }

        return this.zoneControlUIModelViewCollection;
      }
    }

    /// <summary>
    /// HvacZoneAreaAssociationName and AssociatedAreas are both computed from the association
    /// collection, so any change to it re-raises both.
    /// </summary>
    private void hvacZoneAreaAssociationModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      this.OnPropertyChanged("HvacZoneAreaAssociationName");
      this.OnPropertyChanged("AssociatedAreas");
    }

    /// <summary>
    /// To Determine whether this zone has multiple SwitchLeg
    /// </summary>
    public bool HasMultipleSwitchLeg => this.GetAssignedSwitchLegModelViews().Count() > 1;

    /// <summary>
    /// First assigned leg, or null when the zone has none. EmergencyModeType, fixture assignment
    /// and the control UI handler all take their reference leg from here.
    /// </summary>
    public SwitchLegModelView FirstSwitchLegModelView => this.GetAssignedSwitchLegModelViews().FirstOrDefault();

    /// <summary>
    /// Builds "area name &gt; zone name". Zone_PropertyChanged re-raises it when the zone's name or
    /// parent changes.
    /// </summary>
    public override string DisplayName => $"{this.AreaModelView.Name} > {this.Name}";

    /// <summary>
    /// Determines whether it has Daylighting load Assigned to IFS
    /// </summary>
    public bool HasDaylightingLoadAssignedToIFS =>
        // check whether it has Daylightable SwitchLeg 
        this.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>()
            .Any(d => d.DaylightingDesignType == DaylightingDesignType.InternalSensor);

    /// <summary>
    /// To Determine whether this zone has Emergency Mode Type 0
    /// </summary>
    public bool? EmergencyModeType
    {
      get
      {
        // Seeds from the first leg only when one exists. With no legs the loop below does nothing,
        // and the value cached by the previous read is returned.
        if (this.FirstSwitchLegModelView != null)
        {
          this.emergencyModeType = this.FirstSwitchLegModelView.EmergencyModeType;
        }

        foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
        {
          // A leg keeps the seed only if it has no mixed emergency fixtures and its mode type
          // matches. One mixed leg or one mismatch makes the result null. Example: legs (true,
          // unmixed) and (true, mixed) give null.
          if (!segment.ContainsMixedEmergencyFixtures && this.emergencyModeType == segment.EmergencyModeType)
          {
            continue;
          }

          this.emergencyModeType = null;
          break;
        }

        return this.emergencyModeType;
      }

      set
      {
        // Compares against a fresh read of the getter, not the cache, so the decision reflects the
        // legs' current state.
        if (this.EmergencyModeType != value)
        {
          foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
          {
            // Every assigned leg gets the value; unlike the fixture setters, user-defined fixtures
            // are not skipped here.
            segment.EmergencyModeType = (bool)value;
          }

          this.emergencyModeType = value;
          // Turning emergency mode off also resets the zone's emergency level to -1 through the
          // EmergencyLevel setter, which writes -1 to every leg.
          if (!value.Value)
          {
            this.EmergencyLevel = -1;
          }

          this.RaisePropertyChangedEvent("EmergencyModeType");
        }
      }
    }

    /// <summary>
    /// Assigned fixture model view
    /// </summary>
    /// <remarks>
    /// generic watch the first switch leg relation
    /// </remarks>
    public FixtureModelView AssignedFixtureModelView
    {
      
      get
      {
        // Only the first assigned fixture becomes a view; the rest are used only to decide whether
        // the zone has one consistent fixture.
        var firstAssignedFixture = this.Zone.AssignedFixture.FirstOrDefault();
        if (firstAssignedFixture != null)
        {
          // Three cases count as consistent: every fixture is the same user-defined fixture as the
          // first, every fixture shares the first one's fixture group, or none is user-defined.
          // Example: two legs on different catalog fixtures pass the third test and show the first
          // fixture. A user-defined fixture next to a catalog fixture fails all three, so the
          // result is null.
          if (this.Zone.AssignedFixture.All(fixture => fixture.IsUserDefined && fixture.Equals(firstAssignedFixture))
            || this.Zone.AssignedFixture.All(fixture => fixture.AssociatedFixtureGroup != null && fixture.AssociatedFixtureGroup.Equals(firstAssignedFixture.AssociatedFixtureGroup))
            || this.Zone.AssignedFixture.All(fixture => !fixture.IsUserDefined))
          {
            // Selects the cached view subtype from the fixture's ObjectType, so bindings get the
            // type-specific view. Any other type gets a plain FixtureModelView from the cache.
            switch (firstAssignedFixture.ObjectType)
            {
              case ObjectType.ShadeFixture:
              case ObjectType.HiddenShadeFixture:
                return ModelViewCache.GetModelView<ShadeFixtureModelView>(firstAssignedFixture);
              case ObjectType.LedFixture:
                return ModelViewCache.GetModelView<LedFixtureModelView>(firstAssignedFixture);
              case ObjectType.BelridorFixture:
                return ModelViewCache.GetModelView<BelridorFixtureModelView>(firstAssignedFixture);
              case ObjectType.EcosystemEmbeddedFixture:
                return ModelViewCache.GetModelView<EcosystemEmbeddedFixtureModelView>(firstAssignedFixture);
              case ObjectType.LedClassicFixture:
                return ModelViewCache.GetModelView<LedClassicFixtureModelView>(firstAssignedFixture);
              case ObjectType.LSIFixture:
                return ModelViewCache.GetModelView<LSIFixtureModelView>(firstAssignedFixture);
              case ObjectType.LimelightFixture:
                return ModelViewCache.GetModelView<LimelightFixtureModelView>(firstAssignedFixture);
              default:
                return ModelViewCache.GetModelView<FixtureModelView>(firstAssignedFixture);
            }
          }

        }
          

        // Reached when no fixture is assigned or when the fixtures are mixed; the view then shows
        // no single fixture.
        return null;
      }

      // Setting routes through SetAssignedFixtureModeView, which decides between a direct zone
      // update and a grouped update through the area.
      set => SetAssignedFixtureModeView(value);

    }

    /// <summary>
    /// Assigns a fixture to the whole zone. When a multi-control-type fixture group is involved, it
    /// reassigns every linked leg through the area; otherwise it sets the zone's fixture directly.
    /// </summary>
    private void SetAssignedFixtureModeView(FixtureModelView value)
    {
      // The grouped path is taken when the new fixture, or any fixture now assigned, belongs to a
      // fixture group whose control-type map has more than one entry.
      if ((value != null && value.AssociatedFixtureGroup != null && value.AssociatedFixtureGroup.ControlTypeToFixtureListMap.Count > 1)
          || this.Zone.AssignedFixture.Any(fixture => fixture != null && fixture.AssociatedFixtureGroup != null && fixture.AssociatedFixtureGroup.ControlTypeToFixtureListMap.Count > 1))
      {
        // In the grouped path the fixture group itself is passed on instead of the single fixture,
        // and a null value stays null.
        DomainObjectModelViewBase newFixture = value;
        if (newFixture != null && value.AssociatedFixtureGroup != null)
        {
          newFixture = value.AssociatedFixtureGroup;
        }

        // Starts with the zone's own legs and then adds every group and leg reachable from the
        // first leg's first switch leg group, so loads linked through groups are reassigned
        // together.
        var switchLegGroupList = new List<SwitchLegGroupModelView>();
        var switchLegsModelView = new List<SwitchLegModelView>();
        switchLegsModelView.AddRange(this.GetAssignedSwitchLegModelViews());

        AddMovingSwitchLegGroupsAndSwitchLegs(switchLegsModelView, switchLegGroupList, this.FirstSwitchLegModelView?.AssociatedSwitchLegGroupModelViews.FirstOrDefault());


        // The area updates every fixture assignment of the collected legs in one call, then its
        // NonShadeFixtureAssignmentUIs list is refreshed for the views.
        this.AreaModelView.UpdateMultipleZoneFixtureAssignment(
            switchLegsModelView.SelectMany(swlMv => swlMv.AssociatedFixtureAssignmentModelViewCollection).ToList(),
            switchLegGroupList, newFixture);

        this.AreaModelView.OnPropertyChanged("NonShadeFixtureAssignmentUIs");
      }
      else
      {
        // The simple path sets AssignedFixture on the zone by property name; a null view passes a
        // null fixture.
        Fixture newFixtureObject = null;
        if (value != null)
        {
          newFixtureObject = value.Fixture;
        }

        Zone.SetProperty("AssignedFixture", newFixtureObject);
      }
    }

    /// <summary>
    /// Walks switch leg groups depth first. It adds a group and its legs, then recurses into every
    /// group of those legs, and the Contains check on groups ends the walk. Example: G1 holds L1
    /// and L2, and L2 is also in G2 with L3. The lists end with G1 and G2, and with L1, L2 and L3
    /// next to any legs already present.
    /// </summary>
    private static void AddMovingSwitchLegGroupsAndSwitchLegs(List<SwitchLegModelView> switchLegsModelView,
      List<SwitchLegGroupModelView> switchLegGroupList, SwitchLegGroupModelView movingSwitchLegGroup)
    {
      if (movingSwitchLegGroup != null && !switchLegGroupList.Contains(movingSwitchLegGroup))
      {
        switchLegGroupList.Add(movingSwitchLegGroup);
        // Iterates over a copy of the group's legs, and legs already in the list are not added
        // twice.
        movingSwitchLegGroup.AssociatedSwitchLegModelViews.ToList().ForEach(swl =>
            {
              if (!switchLegsModelView.Contains(swl))
              {
                switchLegsModelView.Add(swl);
              }
            });
        // The groups of each leg include the current group itself; the Contains check at the top
        // stops that revisit from recursing again.
        movingSwitchLegGroup.AssociatedSwitchLegModelViews.ToList().SelectMany(swl => swl.AssociatedSwitchLegGroupModelViews.ToList()).ToList().ForEach(swlg =>
        {
          AddMovingSwitchLegGroupsAndSwitchLegs(switchLegsModelView, switchLegGroupList, swlg);
        });
      }
    }

    /// <summary>
    /// Gets total wattage of the zone.
    /// </summary>
    public uint TotalWattage => this.Zone.TotalWattage;

    /// <summary>
    /// Reads the zone's load type. Writing goes through UpdateLoadType, which also refreshes the
    /// first control station placeholder that shows this zone.
    /// </summary>
    public LoadType LoadType
    {
      get
      {
        return this.Zone.LoadType;
      }

      set
      {
        this.UpdateLoadType(value);
      }
    }

    /// <summary>
    /// Derived from the zone's LoadType alone; UpdateEmergencyAndNightlight queues a notification
    /// for it after load changes.
    /// </summary>
    public bool IsDimmedLoad => this.LoadType.IsLoadTypeDimmable();

    /// <summary>
    /// Gets or sets the the manual override level of the zone
    /// </summary>
    public byte? ManualOverrideLevel
    {
      get 
      {
        // Same fold as EmergencyLevel over each leg's manual override level: the shared byte, or
        // null when legs differ or none exist.
        this.manualOverrideLevel = null;

        foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
        {
          if (this.manualOverrideLevel == null)
          {
            this.manualOverrideLevel = segment.ManualOverrideLevel;
          }

          if (this.manualOverrideLevel != segment.ManualOverrideLevel)
          {
            this.manualOverrideLevel = null;
            break;
          }
        }

        return this.manualOverrideLevel; 
      }

      set 
      {
        // Ignores null and the value from the last read, comparing both as int?, then writes the
        // level to every leg and caches it.
        if (value.HasValue && (int?)value != (int?)this.manualOverrideLevel)
        {
          foreach (SwitchLegModelView segment in this.GetAssignedSwitchLegModelViews())
          {
            segment.ManualOverrideLevel = (byte)value;
          }

          this.manualOverrideLevel = value;
        }
      }
    }

    /// <summary>
    /// Gets and sets electronic bypass level(Emergency level) of the first fixture assignment value for all associateed zonable.
    /// </summary>
    public byte? ElectronicBypassLevel
    {
      get
      {
        // Starts at 0. The emergency level passes through its string form into byte.TryParse, so a
        // null, negative or above-255 level reads as 0. Example: -1 gives 0, 80 gives 80 and 300
        // gives 0.
        byte electronicBypass = 0;
        if (this.EmergencyLevel != null)
        {
          byte.TryParse(this.EmergencyLevel.ToString(), out electronicBypass);
        }

        return electronicBypass;
      }

      // The byte? widens implicitly to int?. A null value is then ignored by the EmergencyLevel
      // setter, and any byte value is written to every leg.
      set => this.EmergencyLevel = value;
    }

    /// <summary>
    /// Gets and sets LampQuantity of assigned fixture for all associateed zonable.
    /// </summary>
    public uint? LampQuantity
    {
      get
      {
        // Folds over every fixture assignment of every leg, not one value per leg, using each
        // assignment's fixture lamp quantity. Example: assignments with 2, 2 and 3 lamps give
        // null, and three with 2 give 2.
        this.lampQty = null;

        foreach (FixtureAssignmentModelView segment in this.GetAssignedSwitchLegModelViews().SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection))
        {
          if (this.lampQty == null)
          {
            this.lampQty = segment.AssignedFixtureModelView.LampQuantity;
          }

          if (this.lampQty != segment.AssignedFixtureModelView.LampQuantity)
          {
            this.lampQty = null;
            break;
          }
        }

        return this.lampQty;
      }

      set
      {
        // Writes to every assignment's fixture except user-defined ones. The cache is left alone,
        // so the next read recomputes from the fixtures.
        if (this.lampQty != value && value != null)
        {
          foreach (FixtureAssignmentModelView segment in this.GetAssignedSwitchLegModelViews().SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection))
          {
            if (!segment.AssignedFixtureModelView.IsUserDefined)
            {
              segment.AssignedFixtureModelView.LampQuantity = (uint)value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the fixture wattage of first fixture assignment for all associateed zonable.
    /// </summary>
    public uint? FixtureWattage
    {
      get
      {
        // Same fold over all fixture assignments, using each fixture's wattage; null when wattages
        // differ or when there are no assignments.
        this.fixtureWattage = null;
        foreach (FixtureAssignmentModelView segment in this.GetAssignedSwitchLegModelViews().SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection))
        {
          if (this.fixtureWattage == null)
          {
            this.fixtureWattage = segment.AssignedFixtureModelView.FixtureWattage;
          }

          if (this.fixtureWattage != segment.AssignedFixtureModelView.FixtureWattage)
          {
            this.fixtureWattage = null;
            break;
          }
        }

        return this.fixtureWattage;
      }

      set
      {
        // Null and the last read value are ignored, and user-defined fixtures keep their own
        // wattage.
        if (this.fixtureWattage != value && value != null)
        {

          foreach (FixtureAssignmentModelView segment in this.GetAssignedSwitchLegModelViews().SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection))
          {
            if (!segment.AssignedFixtureModelView.IsUserDefined)
            {
              segment.AssignedFixtureModelView.FixtureWattage = (uint)value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets lamp wattage of first fixture assignment for all associateed zonable.
    /// lamp wattage of Fixture assignment defaults to Zero and is assigned only for the distinct load shed fixture.
    /// </summary>
    public uint? LampWattage
    {
      get
      {
        // Same fold over all fixture assignments, using each fixture's lamp wattage.
        this.lampWattage = null;
        foreach (FixtureAssignmentModelView segment in this.GetAssignedSwitchLegModelViews().SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection))
        {
          if (this.lampWattage == null)
          {
            this.lampWattage = segment.AssignedFixtureModelView.LampWattage;
          }

          if (this.lampWattage != segment.AssignedFixtureModelView.LampWattage)
          {
            this.lampWattage = null;
            break;
          }
        }

        return this.lampWattage;
      }

      set
      {
        // User-defined fixtures are skipped, so after a set the fold can still read null if such a
        // fixture holds a different lamp wattage.
        if (this.lampWattage != value && value != null)
        {
          foreach (FixtureAssignmentModelView segment in this.GetAssignedSwitchLegModelViews().SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection))
          {
            if (!segment.AssignedFixtureModelView.IsUserDefined)
            {
              segment.AssignedFixtureModelView.LampWattage = (uint)value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the JogTime property on the FixtureModelView
    /// </summary>
    public float? JogTime
    {
      get
      {
        // Folds the jog time of the fixture behind each leg's FixtureAssignmentModelView, one
        // fixture per leg, rather than every assignment of the leg.
        this.jogTime = null;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.jogTime == null)
          {
            this.jogTime = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.JogTime;
          }

          if (this.jogTime != switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.JogTime)
          {
            this.jogTime = null;
            break;
          }
        }

        return this.jogTime;
      }

      set
      {
        // Writes every leg's non-user-defined fixture, skipping null and a value equal to the
        // current cache.
        if (this.jogTime != value && value != null)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            if (!switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
            {
              switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.JogTime = (float)value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the TimeToOff property on the FixtureModelView
    /// </summary>
    public float? TimeToOff
    {
      get
      {
        // Cleared to null and then folded across each leg's fixture time-to-off, in the same way
        // as the other per-leg folds.
        this.timeToOff = null;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.timeToOff == null)
          {
            this.timeToOff = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.TimeToOff;
          }

          if (this.timeToOff != switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.TimeToOff)
          {
            this.timeToOff = null;
            break;
          }
        }

        return this.timeToOff;
      }

      set
      {
        // User-defined fixtures keep their own time-to-off; all other leg fixtures receive the new
        // value.
        if (this.timeToOff != value && value != null)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            if (!switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
            {
              switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.TimeToOff = (float)value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the InterlockDelay property on the FixtureModelView
    /// </summary>
    public InterlockDelay InterlockDelay
    {
      get
      {
        // Ignore is both the start value and the mixed result, so a leg whose delay is Ignore does
        // not fix the seed and the next leg seeds instead. Example: Ignore, D, D gives D, and D, E
        // gives Ignore.
        interlock = InterlockDelay.Ignore;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.interlock == InterlockDelay.Ignore)
          {
            this.interlock = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.InterlockDelay;
          }

          if (this.interlock != switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.InterlockDelay)
          {
            this.interlock = InterlockDelay.Ignore;
            break;
          }
        }

        return this.interlock;
      }

      set
      {
        // Compares against the last folded value. Ignore is written like any other value to every
        // non-user-defined fixture.
        if (this.interlock != value)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            if (!switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
            {
              switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.InterlockDelay = value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the JogToLatch property on the FixtureModelView
    /// </summary>
    public JogToLatchTime JogToLatchTime
    {
      get
      {
        // NotApplicable plays the same double role as Ignore does for InterlockDelay: leading
        // NotApplicable legs are passed over, and any disagreement returns NotApplicable.
        jogToLatchTime = JogToLatchTime.NotApplicable;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.jogToLatchTime == JogToLatchTime.NotApplicable)
          {
            this.jogToLatchTime = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.JogToLatchTime;
          }

          if (this.jogToLatchTime != switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.JogToLatchTime)
          {
            this.jogToLatchTime = JogToLatchTime.NotApplicable;
            break;
          }
        }

        return this.jogToLatchTime;
      }

      set
      {
        // Writes the value to every leg's non-user-defined fixture when it differs from the last
        // fold.
        if (this.jogToLatchTime != value)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            if (!switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
            {
              switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.JogToLatchTime = value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets PhaseControl as forward/reverse for all associated zonables
    /// </summary>
    public PhaseControl PhaseControl
    {
      get
      {
        // PhaseControl.Ignore starts the fold and marks disagreement, so legs set to Ignore do not
        // seed the result.
        this.phaseControl = PhaseControl.Ignore;

        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.phaseControl == PhaseControl.Ignore)
          {
            this.phaseControl = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.PhaseControl;
          }

          if (this.phaseControl != switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.PhaseControl)
          {
            this.phaseControl = PhaseControl.Ignore;
            break;
          }
        }

        return this.phaseControl;
      }

      set
      {
        // Forward or reverse phase is written to every non-user-defined leg fixture when it
        // differs from the last fold.
        if (this.phaseControl != value)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            if (!switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
            {
              switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.PhaseControl = value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the voltage compensation algorithm setting
    /// </summary>
    public bool? VoltageCompensationAlgorithm
    {
      get
      {
        // Cleared to null and folded across each leg's fixture flag; null means legs disagree or
        // none exist.
        this.voltageComp = null;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.voltageComp == null)
          {
            this.voltageComp = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.VoltageCompensationAlgorithm;
          }

          if (this.voltageComp != switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.VoltageCompensationAlgorithm)
          {
            this.voltageComp = null;
            break;
          }
        }

        return this.voltageComp;
      }

      set
      {
        // Compares against the cached fold, then writes each leg's fixture unless that fixture is
        // user-defined.
        if (this.voltageComp != value)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            if (!switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
            {
              switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.VoltageCompensationAlgorithm = (bool)value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the total fixture quantity of controlled by one Non-Hybrid SmartLamp fixture
    /// </summary>
    public int TotalFixtureQuantity
    {
      get
      {
        // The zone stores an unsigned count; it is cast to int for the view.
        return (int)Zone.TotalFixtureQuantity;
      }
      set
      {
        // Only a positive value that differs from the current count reaches the zone; zero and
        // negative inputs are dropped without notice.
        if (this.TotalFixtureQuantity != value && value > 0)
        {
          Zone.TotalFixtureQuantity = (uint)value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the LowEnd property on the ZoneModelView
    /// </summary>
    public ushort? LowEnd
    {
      get
      {
        // Cleared and folded across each leg's low end, giving the shared value or null.
        lowEnd = null;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.lowEnd == null)
          {
            this.lowEnd = switchLeg.LowEnd;
          }
          
          if (this.lowEnd != switchLeg.LowEnd)
          {
            this.lowEnd = null;
            break;
          }
        }

        return lowEnd;
      }
      
      set
      {
        // Unlike most setters here, the value goes to the zone itself rather than to each leg, and
        // only when it is non-null and differs from the last read.
        if (value.HasValue && this.lowEnd != value)
        {
          this.Zone.LowEnd = (ushort)value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the HighEnd property on the ZoneModelView
    /// </summary>
    public ushort? HighEnd
    {
      get
      {
        // Cleared and folded across each leg's high end, giving the shared value or null.
        highEnd = null;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.highEnd == null)
          {
            this.highEnd = switchLeg.HighEnd;
          }

          if (this.highEnd != switchLeg.HighEnd)
          {
            this.highEnd = null;
            break;
          }
        }

        return highEnd;
      }
      
      set
      {
        // Written to the zone itself, not per leg, when non-null and different from the last
        // folded value; the allowed range is exposed by the Min/MaxAllowableHighEnd properties.
        if (value.HasValue && this.highEnd != value)
        {
          this.Zone.HighEnd = (ushort)value;
        }
      }
    }

    /// <summary>
    /// The minimum high end of zone
    /// </summary>
    public ushort MinimumHighEnd => this.Zone.MinValueOfHighEnd();


    /// <summary>
    /// Gets minimum value zone's HighEnd is allowed to be assigned
    /// </summary>
    public ushort MinAllowableHighEnd => this.Zone.MinAllowableHighEnd;

    /// <summary>
    /// Gets maximum value zone's HighEnd is allowed to be assigned
    /// </summary>
    public ushort MaxAllowableHighEnd => this.Zone.MaxAllowableHighEnd;


    /// <summary>
    /// Gets minimum value zone's LowEnd is allowed to be assigned
    /// </summary>
    public ushort MinAllowableLowEnd => this.Zone.MinAllowableLowEnd;

    /// <summary>
    /// Gets maximum value zone's LowEnd is allowed to be assigned
    /// </summary>
    public ushort MaxAllowableLowEnd => this.Zone.MaxAllowableLowEnd;

    /// <summary>
    /// The maximum low end of zone
    /// </summary>
    public ushort MaximumLowEnd => this.Zone.MaxValueOfLowEnd();

    /// <summary>
    /// Gets or sets the AbsoluteMinimumLevel property on the ZoneModelView
    /// </summary>
    public byte? AbsoluteMinimumLevel
    {
      get
      {
        // Cleared and folded across each leg's absolute minimum level, giving the shared value or
        // null.
        absoluteMinimumLevel = null;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.absoluteMinimumLevel == null)
          {
            this.absoluteMinimumLevel = switchLeg.AbsoluteMinimumLevel;
          }

          if (this.absoluteMinimumLevel != switchLeg.AbsoluteMinimumLevel)
          {
            this.absoluteMinimumLevel = null;
            break;
          }
        }

        return this.absoluteMinimumLevel;
      }
      
      set
      {
        // Writes to every leg directly and caches the value, so a repeated set of the same level
        // is skipped.
        if (value.HasValue && this.absoluteMinimumLevel != value)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            switchLeg.AbsoluteMinimumLevel = (byte)value;
          }

          this.absoluteMinimumLevel = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the Voltage property on the FixtureModelView
    /// </summary>
    /// <returns>Type of voltage</returns>
    public VoltageTypes Voltage
    {
      get
      {
        // NotAssigned starts the fold and marks disagreement, in the same way as the other enum
        // folds.
        voltage = VoltageTypes.NotAssigned;
        foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
        {
          if (this.voltage == VoltageTypes.NotAssigned)
          {
            this.voltage = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage;
          }

          if (this.voltage != switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage)
          {
            this.voltage = VoltageTypes.NotAssigned;
            break;
          }
        }

        return this.voltage;
      }

      set
      {
        // Every non-user-defined leg fixture receives the new voltage when it differs from the
        // last fold.
        if (this.voltage != value)
        {
          foreach (SwitchLegModelView switchLeg in this.GetAssignedSwitchLegModelViews())
          {
            if (!switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
            {
              switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage = value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Is atleast one switch leg assigned to controller
    /// </summary>
    public bool IsAnySwitchLegAssignedForZone => this.GetAssignedSwitchLegModelViews().Any(s => s.IsAssignedOnController());

    public bool IsAnySwitchLegUnassigned
    {
      get { return this.isAnySwitchLegUnassigned; }
      internal set
      {
        // Raises IsAnySwitchLegUnassigned only on a real change, so repeated internal updates with
        // the same value stay silent.
        if (this.isAnySwitchLegUnassigned != value)
        {
          this.isAnySwitchLegUnassigned = value;
          this.OnPropertyChanged("IsAnySwitchLegUnassigned");
        }
      }
    }

    public TouchScreenZoneUserInterfaceModelView CurrentTouchScreenZone
    {
      get
      {
        return currentTouchScreenZone;
      }
      set
      {
        // A change also re-raises TouchScreenZoneUserInterfaceDisplayName, because that text
        // depends on the current touchscreen zone.
        if (this.currentTouchScreenZone != value)
        {
          this.currentTouchScreenZone = value;
          this.OnPropertyChanged("CurrentTouchScreenZone");
          this.OnPropertyChanged("TouchScreenZoneUserInterfaceDisplayName");
        }
      }
    }

    public string TouchScreenZoneUserInterfaceDisplayName
    {
      get
      {
        // Shows "zone name : touchscreen zone name" when a touchscreen zone is current, and only
        // the zone name otherwise.
        return (this.CurrentTouchScreenZone != null) ? string.Format("{0} : {1}", this.Zone.Name, this.CurrentTouchScreenZone.DisplayZoneName) : this.Zone.Name;
      }
    }

    /// <summary>
    /// Is atleast one switch leg is activated
    /// </summary>
    public virtual bool IsActivated => this.GetAssignedSwitchLegModelViews().Any(s => s.IsActivated);

    /// <summary>
    /// Is atleast one switch leg associated to hwi-cco
    /// </summary>
    public bool IsHwiCcoAssociated
    {
      get
      {
        // True when any leg's controller device has enclosure info of type HybridElvCco; legs
        // without a controller are passed over by the null-conditional.
        return this.GetAssignedSwitchLegModelViews()
          .Any(s => s.ZonableControllerModelView?.DeviceModelView.EnclosureDeviceInfo != null
                    && s.ZonableControllerModelView.DeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HybridElvCco);
      }
    }

    /// <summary>
    /// Gets or sets zone light level
    /// </summary>
    public ParameterValueDisplayObject ZoneLightLevel
    {
      get
      {
        // Returns null until the runtime object reports a light level.
        ParameterValueDisplayObject parameterValueDisplayObject = null;
          var zoneDomainObj = this.RuntimeDomainObject as ZoneRuntimeDomainObject;
        if (zoneDomainObj.LightLevel != null)
        {

          // Each branch first tries to reuse the matching entry of LevelParameterValueCollection,
          // so the view can select a listed item instead of a new object.
          switch (this.AssignedLoadType)
          {
            case AssignLoadType.DmxTrackWhiteZone:

              // Matches on DisplayValue equal to the level, and the first match wins.
              var filteredParameterValues = this.LevelParameterValueCollection.Where(parameterValues => parameterValues.DisplayValue == (int)zoneDomainObj.LightLevel);
              if (filteredParameterValues.Count() > 0)
              {
                parameterValueDisplayObject = filteredParameterValues.ElementAt(0);
              }
              else
              {
                // An unlisted DMX level becomes a SetDmx object whose text is the raw level.
                // Example: level 128 with no entry of DisplayValue 128 yields text "128" with
                // SetDmx.
                parameterValueDisplayObject = GetParameterValueDisplayObject(
                    zoneDomainObj, AssignmentCommandType.SetDmx);
              }

              break;
            case AssignLoadType.BelridorAdaptivePhysicalZone:
              // Adaptive physical zones never consult the list; the level is always wrapped with
              // GoToLevel.
              parameterValueDisplayObject = GetParameterValueDisplayObject(
                 zoneDomainObj, AssignmentCommandType.GotoLevel);
              break;
            default:
              var look = this.LevelParameterValueCollection?.Where(parameterValues => parameterValues.DisplayValue == (int)zoneDomainObj.LightLevel);
              if (look != null && look.Count() > 0)
              {
                parameterValueDisplayObject = look.ElementAt(0);
              }
              else
              {
                // Any other load shows an unlisted level as a percentage. Example: level 37 with
                // no entry gives "37 %" with the culture's percent sign and the GoToLevel command.
                parameterValueDisplayObject = new ParameterValueDisplayObject(
                    ConvertLevelValueFromInt32ToString(zoneDomainObj.LightLevel.Value), (int)zoneDomainObj.LightLevel, AssignmentCommandType.GotoLevel);
              }

              break;
          }
        }

        return parameterValueDisplayObject;
      }

      set
      {
        // Setting sends the chosen object's command and value through SetAssignableObjectLevel;
        // the runtime level changes only when a new report arrives.
        if (value != null)
        {
          this.SetAssignableObjectLevel(value.DisplayObjectCommand, value.DisplayValue);
        }
      }
    }
    public DeviceComponentIdentifyEnum Identify
    {
      get
      {
        return this.identify;
      }
      set
      {
        // The field caches the state, and the runtime object receives it before the change is
        // announced.
        this.identify = value;
        ((ZoneRuntimeDomainObject)this.RuntimeDomainObject).Identify = value;
        this.OnPropertyChanged("Identify");
      }
    }

    /// <summary>
    ///   Sets the level to which the load assigned to this level should be raised/lowered.
    /// </summary>
    public AssignmentCommandType MotorDirectionValue
    {
      // A motor direction command is sent through the zone-level real-time update with level 0.
      set { this.UpdateLevelInRealTime(value, 0); }
    }
    /// <summary>
    /// Gets the state of whether there is a processor at the end of the chain that is responding.
    /// </summary>
    public virtual bool IsProcessorResponding => 
        this.GetAssignedSwitchLegModelViews().Any(s => s.ZonableControllerModelView?.DeviceModelView != null 
        && s.ZonableControllerModelView.DeviceModelView.LinkToCommunicationsMasterDevice != null &&
        ((s.ZonableControllerModelView.DeviceModelView.ControllingProcessor != null && s.ZonableControllerModelView.DeviceModelView.ControllingProcessor.ResponseReceived == DeviceResponseStateEnum.Responding) ||
        (s.ZonableControllerModelView.DeviceModelView.EnclosureDeviceInfo != null && ((EnclosureModelView)s.ZonableControllerModelView.DeviceModelView.ParentModelView).DeviceModelViewCollection[0].LinkToCommunicationsMasterDevice != null
        && ((EnclosureModelView)s.ZonableControllerModelView.DeviceModelView.ParentModelView).DeviceModelViewCollection[0].LinkToCommunicationsMasterDevice.LinkType == LinkType.WiredLink
        && ((EnclosureModelView)s.ZonableControllerModelView.DeviceModelView.ParentModelView).DeviceModelViewCollection[0].LinkToCommunicationsMasterDevice.ProcessorModelView != null 
        && ((EnclosureModelView)s.ZonableControllerModelView.DeviceModelView.ParentModelView).DeviceModelViewCollection[0].LinkToCommunicationsMasterDevice.ProcessorModelView.ResponseReceived == DeviceResponseStateEnum.Responding)));
    
    /// <summary>
    /// Rebuilt on each read from AssignedLoadType. Load types without a case return null.
    /// </summary>
    public ReadOnlyCollection<ParameterValueDisplayObject> LevelParameterValueCollection
    {
      get
      {
        ReadOnlyCollection<ParameterValueDisplayObject> levelParameterValueCollection = null;
        switch (this.AssignedLoadType)
        {
          case AssignLoadType.Incandescent:
          case AssignLoadType.NeonCcfl:
            // Incandescent and neon/CCFL loads share one default list, built for GoToLevel.
            levelParameterValueCollection = new ReadOnlyCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GotoLevel));
            break;
          case AssignLoadType.Fluorescent:
            levelParameterValueCollection = new ReadOnlyCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmed));
            break;
          case AssignLoadType.Relay:
            levelParameterValueCollection = new ReadOnlyCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Switched));
            break;
          case AssignLoadType.DmxTrackWhiteZone:
           // DMX track zones use the zone's own display values, and an empty result falls back to
           // a two-entry 0 and 255 SetDmx list.
           levelParameterValueCollection = DMXZoneDisplayParameterValues;
           if (levelParameterValueCollection.Count == 0)
            {
              levelParameterValueCollection = new ReadOnlyCollection<ParameterValueDisplayObject>(new List<ParameterValueDisplayObject>()
                         {
                           new ParameterValueDisplayObject(MIN_DMXValue.ToString(), MIN_DMXValue, AssignmentCommandType.SetDmx),
                           new ParameterValueDisplayObject(MAX_DMXValue.ToString(), MAX_DMXValue, AssignmentCommandType.SetDmx)
                         });
            }

            break;
          case AssignLoadType.MotorRollerShade:
            // Roller shades use the extended go-to-level command in their default list.
            levelParameterValueCollection = new ReadOnlyCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.QSShade, AssignmentCommandType.GoToShadeLevel));
            break;
          case AssignLoadType.BelridorPhysicalZone:
            {
                // Physical zones pick their list by ControlType; any control type other than the
                // two handled throws.
                if (this.ControlType == ControlType.BelridorAdaptivePhysicalZone)
                {
                  levelParameterValueCollection = new ReadOnlyCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.BelridorAdaptivePhysicalZone, AssignmentCommandType.ExtendedAdaptiveLevelSelect));
                }
                else if (this.ControlType == ControlType.BelridorHelotropePhysicalZone)
                {                  
                    levelParameterValueCollection = new ReadOnlyCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.BelridorHelotropePhysicalZone));
                }
                else
                {
                  throw new BelridorException(I18NStringKey.BelridorException_UnableToAssignControlTypeForUnknownZoneType);
                }
              }
            break;
        }

      return levelParameterValueCollection;
      }
    }

    /// <summary>
    /// Gets the name of the zone based on following conditions
    ///     1) If the zone is switched zone then returns zone name
    ///     2) If the zone has only one SwitchLeg assigned then zone name is affixed with load name.
    ///     3) if mutiple switchlegs are assigned then  returns only zone name
    /// </summary>
    public string ZoneNameWithLoadName
    {
      get
      {
        string zoneNameWithLoadName = string.Empty;
        // Switched loads, and non-dimmed loads whose kind cannot be determined, show only the zone
        // name.
        if (this.LoadType == LoadType.Switched || this.LoadType == LoadType.NonDimmedButCannotDetermine)
        {
          zoneNameWithLoadName = this.Name;
        }
        else if (this.AssociatedZonableModelViewCollection.Count == 1)
        {
          // Exactly one zonable gives a localized label built from the zone name and that
          // zonable's load name.
          zoneNameWithLoadName = BelridorI18NReader.GetReader()
                                         .GetInstance()
                                         .GetString(
                                             I18NStringKey.OneSwitchLegAssignedZoneLabel,
                                             this.Name,
                                             this.AssociatedZonableModelViewCollection.First().GetAssociatedLoadName());
        }
        else
        {
          // Reached with zero zonables as well as with several, so an empty zone also gets the
          // multiple-loads label.
          zoneNameWithLoadName = BelridorI18NReader.GetReader()
                                         .GetInstance()
                                         .GetString(I18NStringKey.MultipleSwitchLegAssignedZoneLabel, this.Name);
        }

        return zoneNameWithLoadName;
      }
    }

    /// <summary>
    /// Is Stairwell Load Zone
    /// </summary>
    public bool IsStairwellLoadZone => this.Zone.IsStairwellLoadZone;


    /// <summary>
    /// Does the zone have any receptacle control station device associated with its fixture assignments
    /// </summary>
    public bool DoesContainsReceptacleDevice =>
      this.GetAssignedSwitchLegModelViews()
        .SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection)
        .Any(fa => fa.AssociatedReceptacleControlStationDevices.Any());
      

    /// <summary>
    /// Determines whether the zone is controlled by daylight sensor or not
    /// </summary>
    public bool CanControlledByDaylightSensor => this.GetAssignedDaylightableModelViews().Any();


    /// <summary>
    /// Determines whether any assigned load of the zone does not support daylighting
    /// </summary>
    public virtual bool HaveIncompatibleDaylightSensorLoad =>
        this.GetAssignedSwitchLegModelViews().Any(switchleg => !switchleg.SupportsDaylighting());
    
    /// <summary>
    /// Filtered switchleg model view after applying display options
    /// </summary>
    public ObservableCollection<SwitchLegModelView> FilteredSwitchLegModelViewBasedOnDisplayOptionCollection
    {
      get
      {
        return this.filteredSwitchLegModelViewBasedOnDisplayOptionCollection;
      }

      set
      {
        // Replacing the list notifies the view; removals of legs from the zone are mirrored into
        // it by the collection handler.
        this.filteredSwitchLegModelViewBasedOnDisplayOptionCollection = value;
        this.OnPropertyChanged("FilteredSwitchLegModelViewBasedOnDisplayOptionCollection");
      }
    }

    /// <summary>
    /// Gets assignable switchleg model view collection
    /// </summary>
    public ObservableCollection<SwitchLegModelView> AssignableSwitchLegModelViewCollection
    {
      get
      {
        return this.assignableSwitchLegModelViewCollection;
      }

      set
      {
        // Replacing the list notifies the view; AreAllFilteredSwitchLegAssignedToZonableController
        // reads whatever list is current.
        this.assignableSwitchLegModelViewCollection = value;
        this.OnPropertyChanged("AssignableSwitchLegModelViewCollection");
      }
    }

    /// <summary>
    /// Gets or sets the value for the DescendantSensorAssignedSwitchLegCount
    /// </summary>
    /// <value>The DescendantSensorAssignedSwitchLegCount</value>
    public int DescendantSensorAssignedSwitchLegCount
    {
      get { return this.descendantSensorAssignedSwitchLegCount; }

      private set
      {
        // The ++ and -- in the collection handlers go through this setter, so each adjustment
        // raises a notification.
        if (this.descendantSensorAssignedSwitchLegCount != value)
        {
          this.descendantSensorAssignedSwitchLegCount = value;
          this.OnPropertyChanged("DescendantSensorAssignedSwitchLegCount");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value for the DescendantDaliGroupAssignedZonableCount
    /// </summary>
    /// <value>The DescendantDaliGroupAssignedZonableCount</value>
    public int DescendantDaliGroupAssignedZonableCount
    {
      get 
      { 
        return this.descendantDaliGroupAssignedZonableCount; 
      }

      private set
      {
        // Only real changes notify; the incremental updates on collection changes route through
        // here.
        if (this.descendantDaliGroupAssignedZonableCount != value)
        {
          this.descendantDaliGroupAssignedZonableCount = value;
          this.OnPropertyChanged("DescendantDaliGroupAssignedZonableCount");
        }
      }
    }

    /// <summary>
    /// Gets wiring control type of all assigned switch legs so it can be displayed in model out of sync window.
    /// </summary>
    public WiringControlType? WiringControlType
    {
      get
      {
        // Folds over every fixture assignment of every leg, returning the shared wiring control
        // type or null when they differ or none exist.
        WiringControlType? wiringControlType = null;
        foreach (FixtureAssignmentModelView segment in this.GetAssignedSwitchLegModelViews().SelectMany(swl => swl.AssociatedFixtureAssignmentModelViewCollection))
        {
          if (wiringControlType == null)
          {
            wiringControlType = segment.AssignedFixtureModelView.WiringControlType;
          }

          if (wiringControlType != segment.AssignedFixtureModelView.WiringControlType)
          {
            wiringControlType = null;
            break;
          }
        }

        return wiringControlType;
      }
    }


    /// <summary>
    /// Gets the flag to indicate weather assigned load is accessory with zone or not.
    /// </summary>
    public bool IsAccessoryWithZone
    {
      get
      {
        // Only the first assigned switch leg decides. Its controller's parent must be a control
        // station device, otherwise the answer is false.
        if (this.Zone.GetAssignedSwitchLegs().Any())
        {
          var controlStationDevice = this.Zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo
              ?.BelridorParent as ControlStationDevice;
          if (controlStationDevice != null)
          {
            return controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType
              .IsAccessoryWithZone();
          }
        }

        return false;
      }
    }

    /// <summary>
    /// Determines whether the zone is a smart load zone
    /// </summary>
    public bool IsSmartLoadZone()
    {
      return this.Zone.IsSmartLoadZone();
    }


    /// <summary>
    /// Gets/sets the discription for the ZoneModelView
    /// </summary>
    public string ZoneDescription
    {
      get
      {
        return this.Zone.ZoneDescription;
      }

      set
      {
        // A null description is ignored, while an empty string is written through.
        if(value != null)
        this.Zone.ZoneDescription = value;
      }
    }

    /// <summary>
    /// Gets whether the Raise Lower Configuration feature is supported by the remote or not
    /// </summary>
    public bool IsRaiseLowerConfigurationSupported
    {
      get
      {
        // Starts true, so a zone with no legs, or with no legs on the checked remote, supports
        // raise/lower configuration.
        bool isRaiseLowerConfigSupported = true;
        foreach (SwitchLegModelView swlMV in GetAssignedSwitchLegModelViews())
        {
          if (swlMV.ZonableControllerModelView != null)
          {
            var controlStationDevice = swlMV.ZonableControllerModelView.ParentModelView as ControlStationDeviceModelView;

            // One leg whose controller sits on the low-voltage remote device type tested here
            // makes the whole zone unsupported.
            if (controlStationDevice != null && (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PicoLowVoltageRemote))
            {
              isRaiseLowerConfigSupported = false;
              break;
            }
          }
        }

        return isRaiseLowerConfigSupported;
      }
    }

        public void UpdateRaiseLowerConfigurationIfRequired()
        {
            // An unsupported zone is forced to None. A supported zone left at None is
            // re-initialized from user preferences, and a zone with another setting is kept.
            if (this.IsRaiseLowerConfigurationSupported == false)
            {
                this.RaiseLowerConfiguration = RaiseLowerConfiguration.None;
            }
            else if (this.RaiseLowerConfiguration == RaiseLowerConfiguration.None)
        {
          this.InitializeZoneWithUserPreferences();
        }

            // Raised in every case, so the view re-reads support after any change of the zone's
            // legs.
            this.OnPropertyChanged("IsRaiseLowerConfigurationSupported");
        }

        public List<ControlStationDeviceModelView> GetRemoteDimmerOrSwitches(BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
        {
            // Keeps control UIs whose device is a remote dimmer or switch, then keeps only the
            // devices for which the model-number change call with the given error code returns
            // true.
            return this.AssociatedZoneControlUIModelViewCollection.Where(zoneControlUI => zoneControlUI.DeviceModelView.ControlStationDeviceInfo != null && zoneControlUI.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch())
                .Select(p => p.DeviceModelView as ControlStationDeviceModelView)
                .Where(csd => csd.ChangeRemoteMaestroModelNumber(businessRulesErrorCodeEnum, true)).ToList();

        }

    /// <summary>
    /// Gets/sets the ZoneConfiguration for the ZoneModelView
    /// </summary>
    public ZoneConfigurations ZoneConfiguration
    {
      get
      {
        return this.Zone.ZoneConfiguration;
      }

      set
      {
        // Written straight to the zone; UpdateZoneConfiguration maps its leaf flag onto this
        // property.
        this.Zone.ZoneConfiguration = value;
      }
    }

    #region Initialization
    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
      // The base call runs first because it sets the domain and runtime objects that every later
      // step here reads through Zone and RuntimeDomainObject.
      base.InitializeMyself(domainObject);
      // Recorded before the handlers are attached, so the first ControlType change handled in
      // ZoneModelView_PropertyChanged can compare against the starting type.
      this.PreviousControlType = this.ControlType;
      this.PropertyChanged += this.ZoneModelView_PropertyChanged;
      this.Zone.PropertyChanged += this.Zone_PropertyChanged;
      this.SetUpZoneForLinkAssignment();
      this.RuntimeDomainObject.PropertyChanged += this.RuntimeDomainObject_PropertyChanged;
      // A zone with an integration ID and a default zone control type adds one to the area's
      // integration ID zone count. HVAC zones add to a separate count, and the HasIntegrationId
      // and delete paths adjust the same counts by one.
      if (this.HasIntegrationId && this.ControlType != ControlType.Unassigned &&
          this.ControlType.IsDefaultZoneControlType())
      {
        this.AreaModelView.UpdateIntegrationIDZoneCount(1, this.Id);
      }
    
      else if (this.HasIntegrationId && this.ControlType == ControlType.HVACSystem)
        {
          this.AreaModelView.UpdateIntegrationIDHVACComponentCount(1, this.Id);
        }
      
      // Both helpers write the backing fields of the descendant counts directly, so initialization
      // raises no count change notifications.
      InitializeSelectedRowIndexAndDescendantSensorAssignedSwitchLegCountForZone();
      InitializeDescendantDaliGroupAssignedZonableCountForZone();    
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Update the real-time level in case of individual load.
    /// </summary>
    /// <param name="assignmentCommandType">Actual command type.</param>
    /// <param name="presetAssignmentModelView">preset assignment</param>
    public override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
    {
      // Forwards to the real-time helper with this zone and the preset, so preset-based level
      // changes are sent for the whole zone.
      UpdateLoadInRealTimeViaLeap.UpdateLevelInRealTimeForZonePreset(this, assignmentCommandType, presetAssignmentModelView);
      
    }


    /// <summary>
    /// Update the real-time level for load with level.
    /// </summary>
    /// <param name="assignmentCommandType">Actual command type.</param>
    /// <param name="level">Target level.</param>
    protected override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, int level)
    {
      // Forwards a direct level and command to the same helper's zone-level path.
      UpdateLoadInRealTimeViaLeap.UpdateLevelInRealTimeForZoneLevel(this, assignmentCommandType, level);
    }

    /// <summary>
    /// Checks the processors, if they are not responding it updates all the associated zones in real-time.
    /// </summary>
    /// <returns>Determines if all the processors are responding/not</returns>
    public bool CheckIfProcessorResponding()
    {
      // ANDs every processor's state, so one non-responding processor makes the result false. With
      // no processors the result stays true.
      var isResponding = true;
      foreach (var processor in this.GetControllingProcessors())
      {
        var isProcessorResponding = processor.ResponseReceived == DeviceResponseStateEnum.Responding;
        isResponding &= isProcessorResponding;
        if (!isProcessorResponding)
        {
          // A non-responding processor refreshes the real-time status of all its zones, and the
          // loop still visits every remaining processor.
          processor.UpdateRealTimeStatusForAllAssociatedZones();
        }
      }

      return isResponding;
    }

    /// <summary>
    /// Gets the processors at the end of all the chains affecting the assigned loads.
    /// </summary>
    /// <returns>Returns the processors of all the chains.</returns>
    public List<ProcessorModelView> GetControllingProcessors()
    {
      var processors = new List<ProcessorModelView>();

      // Control UIs take precedence. Only those whose device has a link node whose own device is a
      // processor contribute.
      if (this.AssociatedZoneControlUIModelViewCollection.Any())
      {
        processors = this.AssociatedZoneControlUIModelViewCollection.Where(p => p.DeviceModelView != null 
                                                                           && p.DeviceModelView.LinkNodeOnControllingProcessor != null
                                                                           && p.DeviceModelView.LinkNodeOnControllingProcessor.DeviceModelView.IsProcessor)
        .Select(p => p.DeviceModelView.LinkNodeOnControllingProcessor.DeviceModelView as ProcessorModelView).ToList();
      }
      else
      {
        // Without control UIs, only the first assigned leg's controller supplies a processor. No
        // legs or no controller gives an empty list.
        SwitchLegModelView switchLeg = this.GetAssignedSwitchLegModelViews().FirstOrDefault();
        if (switchLeg != null)
        {
          IZonableControllerModelView zonableController = switchLeg.ZonableControllerModelView;
          if (zonableController != null && zonableController.DeviceModelView.ControllingProcessor != null)
          {
            processors = new List<ProcessorModelView> {zonableController.DeviceModelView.ControllingProcessor};
          }
        }
      }

      return processors;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Handle the zone propert changed event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">Additional event arguments</param>
    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "LightLevel":
        {
            // A light level report is proof the zone answered, so it is marked Responding before
            // the area status is recomputed.
            this.CurrentRealTimeStatus = RealTimeStatus.Responding;
            // The area is NotResponding while any of its zones with an area-scene control type is
            // NotResponding. Example: three such zones, one not responding, leaves the area
            // NotResponding even though this zone just answered.
            this.AreaModelView.CurrentRealTimeStatus = this.AreaModelView.ZoneModelViewCollection.Where(p => Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes().Contains(p.ControlType) &&
                                                                                                                    p.CurrentRealTimeStatus == RealTimeStatus.NotResponding).Count() > 0
              ? RealTimeStatus.NotResponding
              : RealTimeStatus.Responding;

          // Pushes the new level to the gain group of every daylightable leg that has one.
          foreach (IDaylightableModelView daylightableModelView in GetAssignedDaylightableModelViews())
            {
            if (daylightableModelView.GainGroupAssignedTo != null)
            {
              daylightableModelView.GainGroupAssignedTo.LightLevel = LightLevel;
            }
          }
          break;
        }

        case "ZoneLayer":
          // The old layer is captured before the reassignment, because template reapplication
          // needs both the new state and the layer the zone left.
          var zoneLayerModelViewLastLayer = this.AreaModelView.ZoneLayerModelViewCollection
              .FirstOrDefault(zoneLayer => zoneLayer.ZoneCollection.Contains(this));
          this.AreaModelView.ZoneLayerModelViewCollection.ChangeZoneLayerAssignmentForZone(this);
          this.AreaModelView.OnPropertyChanged("ZoneLayerModelViewCollection");

          Utilities.CuratedContentTemplateWriter.ReapplyTemplatesForZoneLayerChange(this, zoneLayerModelViewLastLayer);
          break;

        case "BelridorParent":
          // A parent change can move the zone away from its default room, so that derived flag is
          // re-raised.
          this.OnPropertyChanged("IsZoneLocationDifferentFromTheDefaultRoom");
          break;
        case "Name":
          // A renamed zone changes the combined touchscreen display text.
          this.OnPropertyChanged("TouchScreenZoneUserInterfaceDisplayName");
          break;
      }

      // The base handler runs after the zone-specific cases, so they finish before it starts.
      base.DomainObject_PropertyChanged(sender, e);
    }

    #endregion

    #region Link Related
    /// <summary>
    /// True when any assigned control UI is a remote zone; LocalZoneControlUIs and
    /// GetRemoteZoneControlUIs split the same collection.
    /// </summary>
    public bool IsZoneRemotelyAssigned => this.AssociatedZoneControlUIModelViewCollection.Any(zoneControlUI => zoneControlUI.IsRemoteZone);

        /// <summary>
        /// Determines whether the zone has any multiple fixture load.
        /// </summary>
        public bool ContainsMultipleFixtureLoad => this.Zone.ContainsMultipleFixtureLoad;

    /// <summary>
    /// Determines whether the zone contains multiple fixture load of same load type
    /// </summary>
    public bool ContainsMultipleFixtureLoadOfSameLoadType => this.GetAssignedSwitchLegModelViews().Any(swl => swl.ContainsMultipleFixtureLoadOfSameLoadType);

    /// <summary>
    /// Determines whether at least one assigned switchleg is not assigned to link or not
    /// </summary>
    /// <returns>Returns true if at least one assigned switchleg is not assigned to link.</returns>
    public bool IsAnySwitchLegNotAssignedToLink()
    {
      // True when at least one leg is not on a link; no legs gives false.
      return this.GetAssignedSwitchLegModelViews().Any(slc => !slc.IsAssignedToLink);
    }

    /// <summary>
    /// Determines whether the zone can be assigned to link or not
    /// </summary>
    /// <param name="linkModelView">link model view</param>
    /// <param name="addressOnLink">address on link</param>
    /// <param name="prevalidateAllRules">Determines whether the pre-validation is required or not</param>
    /// <returns>Returns true if zone can be assigned to link, else returns false</returns>
    public bool CanAssignToLink(LinkModelView linkModelView, uint? addressOnLink, bool prevalidateAllRules)
    {
      // The link domain object is fetched by the view's Id, and the zone applies its own rules to
      // it.
      return this.Zone.CanAssignToLink(Link.Fetch(linkModelView.Id), addressOnLink, prevalidateAllRules);
    }

        /// <summary>
        /// Determines whether the white tunable zone having loads assigned on same devices
        /// </summary>
        /// <returns>True if white tunable zone having loads assigned on same devices, else false.</returns>
        public bool IsWhiteTunableZoneHavingLoadsAssignedOnSameDevice(bool isDeviceLocation)
        {
            return this.Zone.IsWhiteTunableZoneHavingLoadsAssignedOnSameDevice(isDeviceLocation);
        }
    /// <summary>
    /// Determines whether at least one assigned switchleg is not assigned on controller
    /// </summary>
    /// <returns>Returns true if at least one assigned switchleg is not assigned on controller.</returns>
    public bool IsAnyUnassignedSwitchLegExist()
    {
      // True when any leg lacks a controller assignment, the negation of the per-leg test behind
      // IsAnySwitchLegAssignedForZone.
      return this.GetAssignedSwitchLegModelViews().Any(slc => !slc.IsAssignedOnController());
    }

    /// <summary>
    /// Assigns zone to link and for assigning the zone address on link will be given.
    /// </summary>
    /// <param name="linkModelView">link model view</param>
    /// <param name="addressOnLink">address on link</param> 
    public void AssignZoneToLink(LinkModelView linkModelView, uint addressOnLink)
    {
      // After the zone is assigned to the link, IsAnySwitchLegAssignedForZone is raised so bound
      // views re-evaluate assignment.
      this.Zone.AssignZoneToLink(Link.Fetch(linkModelView.Id), addressOnLink);
      this.OnPropertyChanged("IsAnySwitchLegAssignedForZone");
    }

    /// <summary>
    /// Unassigns a zone from link.
    /// </summary>
    public void UnassignZoneToLink()
    {
      // Mirrors AssignZoneToLink: the zone is removed from its link, then the same assignment flag
      // is re-raised.
      this.Zone.UnAssignZoneFromLink();
      this.OnPropertyChanged("IsAnySwitchLegAssignedForZone");
    }

    /// <summary>
    /// Delete the zone and the associated zonable objects
    /// </summary>
    public void DeleteZoneAndAssociatedZonables()
    {
      // The control type is captured before deletion, and the follow-up counter and flag updates
      // use that captured value.
      var selectedControlType = this.ControlType;
      this.Zone.DeleteZoneAndAssociatedZonables();

      if (selectedControlType == ControlType.HVACSystem)
      {
        // Takes back the HVAC integration ID count that initialization added for HVAC zones.
        this.AreaModelView.UpdateIntegrationIDHVACComponentCount(-1, this.Id);

      }

      if (selectedControlType.IsWhiteTuneSmartLamp())
      {
        // Deleting a white-tune smart lamp zone makes the area re-raise HasCustomizedLoads.
        this.AreaModelView.OnPropertyChanged("HasCustomizedLoads");
      }
    }

    #endregion


    /// <summary>
    /// Adds a new switchleg and assigns it to this zone
    /// </summary>
    /// <param name="loadType">Loadtype of the new switchleg</param>
    /// <returns>SwitchLeg modelview of the created switchleg.</returns>
    public SwitchLegModelView AddNewSwitchLegAndAssign(LoadType loadType)
    {
      // The parent area creates the leg and assigns it to this zone, then its view is taken from
      // this zone's zonable wrapper. The zone's parent must be an Area for the cast.
      return this.AssociatedZonableModelViewCollection.GetModelView(
                                                          ((Area)this.Zone.BelridorParent).AddNewSwitchLegAndAssign(
                                                                                            this.Zone,
                                                                                            loadType, 
                                                                                            true)) as SwitchLegModelView;
    }


    /// <summary>
    /// Adds a new switchleg and assigns it to this zone
    /// </summary>
    /// <param name="loadType">Loadtype of the new switchleg</param>
    /// <param name="voltage">Voltage of the new switchleg fixture</param>
    /// <param name="wattage">Wattage of the new switchleg fixture</param>
    /// <returns>SwitchLeg modelview of the created switchleg.</returns>
    public SwitchLegModelView AddNewSwitchLegAndAssign(LoadType loadType, VoltageTypes voltage, uint wattage)
    {
      // Same as the one-argument overload, but the area also gets the voltage and wattage for the
      // new leg's fixture.
      return this.AssociatedZonableModelViewCollection.GetModelView(
                                                          ((Area)this.Zone.BelridorParent).AddNewSwitchLegAndAssign(
                                                                                            this.Zone,
                                                                                            loadType,
                                                                                            voltage,
                                                                                            wattage,
                                                                                            true)) as SwitchLegModelView;
    }

    /// <summary>
    /// Adds a new switchleg and assigns it to this zone
    /// </summary>
    /// <returns>SwitchLeg modelview of the created switchleg.</returns>
    public SwitchLegModelView AddNewSwitchLegAndAssign()
    {
      // Lets the area pick the new leg's defaults and assigns it to this zone.
      return this.AssociatedZonableModelViewCollection.GetModelView(
                                                          ((Area)this.Zone.BelridorParent).AddNewSwitchLegAndAssign(
                                                                                             this.Zone,
                                                                                             true)) as SwitchLegModelView;
    }

    /// <summary>
    /// Assigns an existing switchleg to this zone
    /// </summary>
    /// <param name="switchLegModelView">ModelView of the switchLeg to be assigned</param>
    public void AssignSwitchLeg(SwitchLegModelView switchLegModelView)
    {
      // The leg's previous zone is read before the move, so that zone can refresh its name label
      // once the leg has left.
      ZoneModelView zoneModelView = switchLegModelView.AssociatedZone;
      this.Zone.AssignZonable(switchLegModelView.SwitchLeg);

      // Queues the emergency and nightlight notifications, because the set of legs behind those
      // folds has changed.
      this.UpdateEmergencyAndNightlight();

      if (zoneModelView != null)
      {
        zoneModelView.OnPropertyChanged("ZoneNameWithLoadName");
      }
    }

    /// <summary>
    /// Assigns an existing zonable to this zone
    /// </summary>
    /// <param name="zonable">ModelView of the zonable to be assigned</param>
    public void AssignZonable(IZonableModelView zonable)
    {
      ZoneModelView zoneModelView = zonable.AssociatedZone;
      // Same sequence as AssignSwitchLeg, for any zonable kind.
      this.Zone.AssignZonable(zonable.Zonable);

      this.UpdateEmergencyAndNightlight();

      if (zoneModelView != null)
      {
        zoneModelView.OnPropertyChanged("ZoneNameWithLoadName");
      }
    }

    public void UpdateEmergencyAndNightlight()
    {
      // Queued at Render priority on the dispatcher rather than raised at once, so the bindings
      // re-read the folds after the current work completes.
      this.RaisePropertyChangedEventAsync("IsNightLight", DispatcherPriority.Render);
      this.RaisePropertyChangedEventAsync("EmergencyLevel", DispatcherPriority.Render);
      this.RaisePropertyChangedEventAsync("NightlightLevel", DispatcherPriority.Render);
      this.RaisePropertyChangedEventAsync("EmergencyModeType", DispatcherPriority.Render);
      this.RaisePropertyChangedEventAsync("IsDimmedLoad", DispatcherPriority.Render);
    }



    /// <summary>
    /// Unassigns an existing zonable from this zone
    /// </summary>
    /// <param name="zonableModelView">ModelView of the zonable to be unassigned</param>
    public void UnassignSwitchLeg(IZonableModelView zonableModelView)
    {
      // The zonable is removed from the zone, then the same queued emergency and nightlight
      // notifications follow.
      this.Zone.UnassignZonable(zonableModelView.Zonable);

      this.UpdateEmergencyAndNightlight();
    }

    /// <summary>
    /// Updates the number of fixtures configured for the zone
    /// </summary>
    public void UpdateLoadInterface()
    {
      this.Zone.UpdateLoadInterface();
    }

    /// <summary>
    /// Gives list of display parameter values for the DMX load's Zone
    /// </summary>
    public ReadOnlyCollection<ParameterValueDisplayObject> DMXZoneDisplayParameterValues => this.Zone.GetDMXZoneDisplayParameterValues(true);

    /// <summary>
    /// This method checks whether all the filtered SwitchlegModelViews are assigned to ZonableControllerModelView
    /// </summary>
    /// <returns>True - If the no of SwitchlegModelView with no ZonableControllerModelView is zero. Else returns false</returns>
    public bool AreAllFilteredSwitchLegAssignedToZonableController()
    {
      // To avoid out of sync properties, making sure, the list is not null or empty 
      if (this.AssignableSwitchLegModelViewCollection != null && this.AssignableSwitchLegModelViewCollection.Count > 0)
      {
        // Counts legs with no zonable controller; a count of zero gives true.
        return this.AssignableSwitchLegModelViewCollection.Where(
                               switchlegModelView => switchlegModelView.ZonableControllerModelView == null).Count() == 0;
      }

      return false;
    }
    /// <summary>
    /// Determines whether all daylightable loads assigned to an IFS row or none.
    /// </summary>
    /// <returns>True - If all daylightble loads are not assigned to row/no daylightable loads else false.</returns>
    public bool AreAllDaylightableLoadsAssignedToRow()
    {
      // Starts true, so a zone with no daylightable loads counts as fully assigned. One load
      // without a gain group makes it false.
      var allDaylightableLoadsAssignedToRow = true;
      foreach (IDaylightableModelView daylightableModelView in this.GetAssignedDaylightableModelViews())
      {
        if (daylightableModelView.GainGroupAssignedTo == null)
        {
          allDaylightableLoadsAssignedToRow = false;
          break;
        }
      }

      return allDaylightableLoadsAssignedToRow;
    }

    /// <summary>
    /// Updates DescendantSensorAssignedDaylightableCount property.
    /// To be used when DmxTrack is assigned/unassigned.
    /// </summary>
    public void UpdateDescendantSensorAssignedDaylightableCountProperty()
    {
      // A full recount that sets the property, so listeners are notified when the number changes.
      this.DescendantSensorAssignedSwitchLegCount =
        this.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>()
         .Count(p => p.GainGroupAssignedTo != null);
    }


    /// <summary>
    /// Updates DescendantDaliGroupAssignedZonableCount property.
    /// To be used when DmxTrack is assigned/unassigned.
    /// </summary>
    public void UpdateDescendantDaliGroupAssignedZonableCountProperty()
    {
        // A full recount of zonables assigned to any DALI group, set through the notifying
        // property.
        this.DescendantDaliGroupAssignedZonableCount = this.AssociatedZonableModelViewCollection.OfType<IZonableModelView>().Count(zonable => zonable.IsLoadAssignedToAnyDAliGroup);
    }

    /// <summary>
    /// Gets or sets the value for the IsVaryingRowIndex
    /// </summary>
    /// <value>The IsVaryingRowIndex</value>
    public bool IsVaryingRowIndex
    {
      get
      {
        return this.isVaryingRowIndex;
      }

      set
      {
        // Only a real change notifies.
        if (this.isVaryingRowIndex != value)
        {
          this.isVaryingRowIndex = value;
          this.RaisePropertyChangedEvent("IsVaryingRowIndex");
        }
      }
    }

    /// <summary>
    /// int.MinValue means no row has been seen yet, and -1 means the loads sit in rows with
    /// different sort orders.
    /// </summary>
    private int selectedRowIndex = int.MinValue;

    /// <summary>
    /// Gets or sets the value for the SelectedRowIndex
    /// </summary>
    /// <value>The SelectedRowIndex</value>
    public int SelectedRowIndex
    {
      get
      {
        return this.selectedRowIndex;
      }

      set
      {
        // Only a real change notifies.
        if (this.selectedRowIndex != value)
        {
          this.selectedRowIndex = value;
          this.OnPropertyChanged("SelectedRowIndex");
        }
      }
    }

    /// <summary>
    /// A new list of the five row indexes 0 to 4 is built on every read.
    /// </summary>
    public static IList<int> RowIndexCollection =>
        Enumerable.Range(0, 5).ToList();

        /// <summary>
        /// Update the SelectedRowIndex based on the selectedIndex 
        /// </summary>
        /// <param name="selectedIndex">selected index</param>
        public void UpdateSelectedRowIndex(int selectedIndex)
    {
      // From the unset state, the first real index is taken and marks the row as not varying. An
      // input of -1 is always ignored.
      if (this.SelectedRowIndex == int.MinValue)
      {
        if (selectedIndex != -1)
        {
          this.SelectedRowIndex = selectedIndex;
          this.IsVaryingRowIndex = false;
        }
      }
      else
      {
        // A later index that differs switches to -1 and varying, and -1 then absorbs every further
        // index. Example: sort orders 2, 2, 3 give 2 with varying false, then 2 again, then -1
        // with varying true.
        if (selectedIndex != -1 && this.SelectedRowIndex != selectedIndex)
        {
          this.SelectedRowIndex = -1;
          this.IsVaryingRowIndex = true;
        }
      }
    }

    /// <summary>
    /// Update the SelectedRowIndex based on what gain group switchlegs are assigned to.
    /// </summary>
    public void UpdateSelectedRowIndexForZone()
    {
      // Resets to the unset state, then feeds the sort order of every daylightable zonable that
      // sits in a gain group.
      this.ResetSelectedRowIndex();

      foreach (IDaylightableModelView daylightableModelView in this.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>())
      {
        if (daylightableModelView.GainGroupAssignedTo != null)
        {
          int selectedIndex = daylightableModelView.GainGroupAssignedTo.SortOrder;

          this.UpdateSelectedRowIndex(selectedIndex);
        }
      }
    }
    /// <summary>
    /// Control UIs that are not remote zones, copied into a new read-only list on each read.
    /// </summary>
    public ReadOnlyCollection<ZoneControlUIModelView> LocalZoneControlUIs => this.AssociatedZoneControlUIModelViewCollection.Where(zcUI => !zcUI.IsRemoteZone).ToList().AsReadOnly();

    /// <summary>
    /// Resets the SelectedRowIndex so that radio button row 1 can be selected.
    /// </summary>
    public void ResetSelectedRowIndex()
    {
      // Unset and varying together make no row appear chosen until UpdateSelectedRowIndex receives
      // a real index.
      this.SelectedRowIndex = int.MinValue;
      this.IsVaryingRowIndex = true;
    }

    /// <summary>
    /// InitializeSelectedRowIndexAndDescendantSensorAssignedSwitchLegCountForZone
    /// </summary>
    private void InitializeSelectedRowIndexAndDescendantSensorAssignedSwitchLegCountForZone()
    {
      // Performs the same row fold as UpdateSelectedRowIndexForZone and also counts the
      // gain-grouped loads into the backing field.
      this.ResetSelectedRowIndex();
      this.descendantSensorAssignedSwitchLegCount = 0;

      foreach (IDaylightableModelView daylightableModelView in this.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>())
      {
        if (daylightableModelView.GainGroupAssignedTo != null)
        {
          int selectedIndex = daylightableModelView.GainGroupAssignedTo.SortOrder;
          this.UpdateSelectedRowIndex(selectedIndex);
          // The field is incremented directly, so no change notification is raised during
          // initialization.
          this.descendantSensorAssignedSwitchLegCount++;
        }
      }
    }

    /// <summary>
    /// InitializeDaliGroupAssignedZonableCountForZone
    /// </summary>
    private void InitializeDescendantDaliGroupAssignedZonableCountForZone()
    {
        // Counts the zonables assigned to any DALI group into the backing field, so initialization
        // stays silent.
        this.descendantDaliGroupAssignedZonableCount = this.AssociatedZonableModelViewCollection.OfType<IZonableModelView>().Count(zonable => zonable.IsLoadAssignedToAnyDAliGroup);
    }


    /// <summary>
    /// Method to update the quantity of a fixture assigned to the zone.
    /// </summary>
    /// <param name="fixtureModelViewObject">fixture model view</param>
    /// <param name="newFixtureQty">new fixture quantity</param>
    public void UpdateFixtureQuantity(DomainObjectModelViewBase fixtureModelViewObject, uint newFixtureQty)
    {
      //The fixture zoned to the zone may be in idle state.
      this.Zone.UpdateFixtureQuantity(fixtureModelViewObject.DomainObject, newFixtureQty);
        // The zone's total fixture quantity may have changed, so it is re-raised.
        this.OnPropertyChanged(nameof(TotalFixtureQuantity));

    }

    /// <summary>
    /// oldFixtureObject must be non-null because its domain object is always read. A null new
    /// fixture uses the single-argument overload on the zone.
    /// </summary>
    public void UpdateAssignedFixture(DomainObjectModelViewBase oldFixtureObject, DomainObjectModelViewBase newFixtureObject)
    {
      if (newFixtureObject != null)
      {
        //The fixture zoned to the zone may be in idle state.
        this.Zone.UpdateAssignedFixture(oldFixtureObject.DomainObject, newFixtureObject.DomainObject);
      }
      else
      {
         this.Zone.UpdateAssignedFixture(oldFixtureObject.DomainObject);
      }
    }

    public void UpdateAssignedFixture(List<FixtureAssignmentModelView> fixtureAssignmentModelViewsToUpdate, DomainObjectModelViewBase newFixtureObject)
    {
      // Keeps only the domain objects that really are FixtureAssignment; other kinds are dropped
      // by OfType.
      var fixtureAssignmentsToUpdate = new List<FixtureAssignment>(fixtureAssignmentModelViewsToUpdate.Select(fa => fa.DomainObject).OfType<FixtureAssignment>());
      if (newFixtureObject != null)
      {
        //The fixture zoned to the zone may be in idle state.
        this.Zone.UpdateAssignedFixture(fixtureAssignmentsToUpdate, newFixtureObject.DomainObject);
      }
      else
      {
        // The cast to DomainObjectBase selects the zone overload that takes a fixture object when
        // no new fixture is given.
        this.Zone.UpdateAssignedFixture(fixtureAssignmentsToUpdate, (DomainObjectBase)null);
      }
    }

    /// <summary>
    /// Utility method to update NTSHVAC fan speed available fan speeds
    /// </summary>
    public void UpdateSupportedFanSpeeds(FanSpeeds currentFanSpeed)
    {
      // Unknown (no speed) clears every available fan speed. Any other speed is toggled, added when absent and
      // removed when present. Example: available Low|High with Medium toggled gives
      // Low|Medium|High, and toggling High then gives Low|Medium.
      if (currentFanSpeed == FanSpeeds.Unknown)
      {
        this.AssignedFixtureModelView.AvailableFanSpeeds = FanSpeeds.Unknown;
      }
      else
      {
        if ((this.AssignedFixtureModelView.AvailableFanSpeeds & currentFanSpeed) == FanSpeeds.Unknown)
        {
          this.AssignedFixtureModelView.AvailableFanSpeeds |= currentFanSpeed;
        }
        else
        {
          this.AssignedFixtureModelView.AvailableFanSpeeds &= ~currentFanSpeed;
        }
      }
    }

    /// <summary>
    /// Utility method to update NTSHVAC available operating modes
    /// </summary>
    public void UpdateSupportedOperatingModes(OperatingModes currentOperatingMode)
    {
      // Toggles one operating mode flag in the same way, with Unknown as the no-flag value in the
      // test. There is no clear-all case here.
      if ((this.AssignedFixtureModelView.AvailableOperatingModes & currentOperatingMode) == OperatingModes.Unknown)
      {
        this.AssignedFixtureModelView.AvailableOperatingModes |= currentOperatingMode;
      }
      else
      {
        this.AssignedFixtureModelView.AvailableOperatingModes &= ~currentOperatingMode;
      }
    }

    /// <summary>
    /// Returns the minimum value of highend depending on the project control type property state
    /// </summary>
    /// <returns>Minimum value of highend</returns>
    public ushort MinValueOfHighEnd()
    {
      // Passes through to the zone. The MinimumHighEnd property returns the same value.
      return this.Zone.MinValueOfHighEnd();
    }

    /// <summary>
    /// Returns the m ax value of Lowend depending on the project control type property state
    /// </summary>
    /// <returns>Max Value of lowend</returns>
    public ushort MaxValueOfLowEnd()
    {
      return this.Zone.MaxValueOfLowEnd();
    }

    /// <summary>
    /// Gives list of color temp display values for All the Tunable White loads zone
    /// </summary>
    public ReadOnlyCollection<ParameterValueDisplayObject> ColorTempDisplayParameterValues => this.Zone.GetColorTempDisplayParameterValues();

        /// <summary>
        /// Updates zone configuration of a Zone. Leaf zone in case of stairwell. Non leaf in case of normal zone.
        /// </summary>
        /// <param name="isLeaf">is Leaf Zone True/False</param>
        public void UpdateZoneConfiguration(bool isLeaf)
        {
            // True gives LeafZone and false gives Normal; no other configuration is reachable
            // through this method.
            this.ZoneConfiguration = isLeaf ? ZoneConfigurations.Leaf : ZoneConfigurations.Normal;
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues()
        {
            return this.Zone.GetListOfDisplayParameterValues();
        }

    #region Internal APIs

    /// <summary>
    /// Gets the zone model out of the given zone domain object
    /// </summary>
    /// <param name="domainObject">zone domain object.</param>
    internal static ZoneModelView GetModelView(Zone domainObject)
    {
      // Tests the most specific zone kinds first, so a shade, HVAC or chroma zone gets its own
      // cached view type. Any other zone gets a plain ZoneModelView.
      var shadeZone = domainObject as ShadeZone;
      if (shadeZone != null)
      {
        return ModelViewCache.GetModelView<ShadeZoneModelView>(shadeZone);
      }

      var hvacZone = domainObject as HVACZone;
      if (hvacZone != null)
      {
        return ModelViewCache.GetModelView<HVACZoneModelView>(hvacZone);
      }

      var chromaZone = domainObject as ChromaZone;
      if (chromaZone != null)
      {
        return ModelViewCache.GetModelView<ChromaZoneModelView>(chromaZone);
      }

      return ModelViewCache.GetModelView<ZoneModelView>(domainObject);
    }

    #endregion

    /// <summary>
    /// Gets remote zone control user interface belonging to this zone
    /// </summary>
    internal IList<ZoneControlUIModelView> GetRemoteZoneControlUIs()
    {
      // Control UIs that are remote zones, copied into a new list.
      return this.AssociatedZoneControlUIModelViewCollection.Where(p => p.IsRemoteZone).ToList();
    }

    /// <summary>
    /// Readonly navigable collection of SwitchLegGroupModelView objects that are assigned to this zone.
    /// </summary>
    public ReadOnlyCollection<SwitchLegGroupModelView> AssociatedSwitchLegGroupModelViews
    {
      get
      {
        // Each switch leg group is wrapped through the view cache, and a new read-only list is
        // built on every read.
        return this.Zone.GetAssignedSwitchLegGroups().Select(swlg => ModelViewCache.GetModelView<SwitchLegGroupModelView>(swlg)).ToList().AsReadOnly();
      }
    }

    protected virtual void AssociatedZonableModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Every fold and count that depends on the set of assigned zonables is re-raised, because
      // any add or remove can change them.
      this.OnPropertyChanged("NightlightLevel");
      this.OnPropertyChanged("EmergencyLevel");
      this.OnPropertyChanged("IsNightLight");
      this.OnPropertyChanged("IsNightlightCompatible");
      this.OnPropertyChanged("TotalFixtureQuantity");
      this.OnPropertyChanged("AssignedFixtureModelView");
      this.OnPropertyChanged("EmergencyModeType");
      this.OnPropertyChanged("FixtureWattage");
      this.OnPropertyChanged("LampWattage");
      this.OnPropertyChanged("LampQuantity");
      this.OnPropertyChanged("JogTime");
      this.OnPropertyChanged("InterlockDelay");
      this.OnPropertyChanged("JogToLatchTime");
      this.OnPropertyChanged("TimeToOff");
      this.OnPropertyChanged("LoadType");
      this.OnPropertyChanged("HighEnd");
      this.OnPropertyChanged("LowEnd");
      this.OnPropertyChanged("AbsoluteMinimumLevel");
      this.OnPropertyChanged("Voltage");
      this.OnPropertyChanged("TotalWattage");
      this.OnPropertyChanged("ManualOverrideLevel");
      this.OnPropertyChanged("ElectronicBypassLevel");
      this.OnPropertyChanged("FirstSwitchLegModelView");
      this.OnPropertyChanged("InterfaceSolution");
      this.OnPropertyChanged("IsAnyInterfaceAssignedToZone");
      this.OnPropertyChanged("InterfaceQuantity");
      this.OnPropertyChanged("HasMultipleSwitchLeg");
      this.OnPropertyChanged("IsAnySwitchLegAssignedForZone");
      this.OnPropertyChanged("IsZoneAssignedOnDMXInputLink");

      // On a remove, the leg also leaves the view's assignable and filtered lists, and the row
      // index is recomputed from the remaining loads.
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        // Only the first removed item is examined.
        var switchlegModelView = e.OldItems[0] as SwitchLegModelView;
        if (switchlegModelView != null)
        {
          if (this.AssignableSwitchLegModelViewCollection != null && this.AssignableSwitchLegModelViewCollection.Contains(switchlegModelView))
          {
            this.AssignableSwitchLegModelViewCollection.Remove(switchlegModelView);
          }

          if (this.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null &&
              this.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Contains(switchlegModelView))
          {
            this.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Remove(switchlegModelView);
          }
        }

        this.UpdateSelectedRowIndexForZone();
      }

      // Both descendant counts are adjusted by one for the single item the change reports.
      this.UpdateDescendantSensorAssignedSwitchLegCountOnCollectionChanged(e);
      this.UpdateDescendantDaliGroupAssignedZonableCountOnCollectionChanged(e);
    }

    /// <summary>
    /// Changes the Lamp Type of assigned fixtures.
    /// </summary>
    /// <param name="selectedLoadType">load type to change to.</param>
    public void ChangeLampType(LoadType selectedLoadType)
    {
      // Passes through to the zone, which changes the lamp type of its assigned fixtures to the
      // given load type.
      this.Zone.ChangeLampType(selectedLoadType);
    }


    /// <summary>
    /// Changes the Lamp Type
    /// </summary>
    /// <param name="fixtureToSet">fixture on which the lamp type change is invoked.</param>
    public void ChangeLampType(FixtureModelView fixtureToSet)
    {
      // Passes through to the zone with the fixture's domain object, so that fixture drives the
      // lamp type change.
      this.Zone.ChangeLampType(fixtureToSet.Fixture);
    }

    /// <summary>
    /// Changes the Lamp type
    /// </summary>
    /// <param name="selectedLoadType">load type to change to</param>
    /// <param name="smartLampFixtureType">smart lamp fixture type</param>
    public void ChangeLampType(LoadType selectedLoadType, SmartLampFixtureType smartLampFixtureType)
    {
      // Passes through to the zone with both the load type and the smart lamp fixture type.
      this.Zone.ChangeLampType(selectedLoadType, smartLampFixtureType);
    }

    /// <summary>
    /// Updates Descendant Sensor Assigned Switch Leg Count On Collection Changed
    /// </summary>
    /// <param name="e">NotifyCollectionChangedEventArgs</param>
    private void UpdateDescendantSensorAssignedSwitchLegCountOnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      // Only Add and Remove supply an item. Any other action leaves it null, and the count stays
      // unchanged.
      var daylightableModelView = (IDaylightableModelView)null;
      var isAdded = true;
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          isAdded = true;
          // Only the first new item is examined, and a non-daylightable item becomes null.
          daylightableModelView = e.NewItems[0] as IDaylightableModelView;
          break;
        case NotifyCollectionChangedAction.Remove:
          isAdded = false;
          daylightableModelView = e.OldItems[0] as IDaylightableModelView;
          break;
      }

      this.UpdateDescendantSensorAssignedSwitchLegCountOnCollectionChanged(daylightableModelView, isAdded);
    }

    /// <summary>
    /// Updates Descendant Sensor Assigned Switch Leg Count On Collection Changed
    /// </summary>
    /// <param name="daylightableModelView">Daylightable ModelView</param>
    /// <param name="isAdded">True - if the daylightable modelview is added to the collection
    ///                       False - if the daylightable modelview is removed from the collection</param>
    private void UpdateDescendantSensorAssignedSwitchLegCountOnCollectionChanged(IDaylightableModelView daylightableModelView, bool isAdded)
    {
      // Only loads that sit in a gain group move the count. Example: a count of 3 and the removal
      // of such a leg gives 2, while removing an ungrouped leg leaves 3.
      if (daylightableModelView != null && daylightableModelView.GainGroupAssignedTo != null)
      {
        if (isAdded)
        {
          ++this.DescendantSensorAssignedSwitchLegCount;
        }
        else
        {
          --this.DescendantSensorAssignedSwitchLegCount;
        }
      }
    }

    
    /// <summary>
    /// Updates Descendant DaliGroup Assigned Zonable Count On Collection Changed
    /// </summary>
    /// <param name="e">NotifyCollectionChangedEventArgs</param>
    private void UpdateDescendantDaliGroupAssignedZonableCountOnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      // Only Add and Remove supply an item, and only the first one; other actions leave the DALI
      // count unchanged.
      var zonableModelView = (IZonableModelView)null;
      var isAdded = true;
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          isAdded = true;
          zonableModelView = e.NewItems[0] as IZonableModelView;
          break;
        case NotifyCollectionChangedAction.Remove:
          isAdded = false;
          zonableModelView = e.OldItems[0] as IZonableModelView;
          break;
      }

      this.UpdateDescendantDaliGroupAssignedZonableCountOnCollectionChanged(zonableModelView, isAdded);
    }

    /// <summary>
    /// Updates Descendant DaliGroup Assigned Zonable Count On Collection Changed
    /// </summary>
    /// <param name="zonableModelView">IZonableModelView</param>
    /// <param name="isAdded">True - if the zonableModelView is added to the collection
    ///                       False - if the zonableModelView is removed from the collection</param>
    private void UpdateDescendantDaliGroupAssignedZonableCountOnCollectionChanged(IZonableModelView zonableModelView, bool isAdded)
    {
      // Only zonables assigned to a DALI group move the count, one per add or remove.
      if (zonableModelView != null && zonableModelView.IsLoadAssignedToAnyDAliGroup)
      {
        if (isAdded)
        {
          ++this.DescendantDaliGroupAssignedZonableCount;
        }
        else
        {
          --this.DescendantDaliGroupAssignedZonableCount;
        }
      }
    }

    /// <summary>
    /// Keeps the area's count of zones with a control UI (the link assignment filter) following
    /// this zone's control UIs; calling it again does not attach the handler twice.
    /// </summary>
    internal void SetUpZoneForLinkAssignment()
    {
      this.AssociatedZoneControlUIModelViewCollection.CollectionChanged -= this.AssociatedZoneControlUIModelViewCollection_CollectionChanged;
      this.AssociatedZoneControlUIModelViewCollection.CollectionChanged += this.AssociatedZoneControlUIModelViewCollection_CollectionChanged;
    }

    private void AssociatedZoneControlUIModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // The owning area holds the count of zones that have any control UI.
      var areaModelView = this.GetAncestorObject(ObjectType.Area) as AreaModelView;
      ZoneControlUIModelView zoneUI = null;
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // The area count rises only when the zone goes from no control UIs to one, so a zone
          // counts once however many UIs it has. Example: adding a second UI leaves the area count
          // unchanged.
          if (this.AssociatedZoneControlUIModelViewCollection.Count == 1)
          {
            areaModelView.AssignedZoneObjectCount = areaModelView.AssignedZoneObjectCount + 1;
          }
          this.OnPropertyChanged("AssociatedZoneControlUICollectionChange");
          this.OnPropertyChanged("IsAnySwitchLegAssignedForZone");

          // Remembers whether a remote zone UI was among the new items, for the enclosure
          // notification below.
          zoneUI = e.NewItems.Cast<ZoneControlUIModelView>().Where(p => p.IsRemoteZone).FirstOrDefault();

          if (e.NewItems.OfType<DMXChannelZoneControlUIModelView>().Any())
          {
            this.OnPropertyChanged("IsZoneAssignedOnDMXInputLink");
          }

          break;
        case NotifyCollectionChangedAction.Remove:
          // The area count falls only when the last control UI leaves.
          if (this.AssociatedZoneControlUIModelViewCollection.Count == 0)
          {
            areaModelView.AssignedZoneObjectCount = areaModelView.AssignedZoneObjectCount - 1;
          }
          this.OnPropertyChanged("AssociatedZoneControlUICollectionChange");
          this.OnPropertyChanged("IsAnySwitchLegAssignedForZone");
          // Removing a UI refreshes interface properties and compatible interface lists.
          this.RefreshInterfacesAndCollections();

          zoneUI = e.OldItems.Cast<ZoneControlUIModelView>().Where(p => p.IsRemoteZone).FirstOrDefault();

          if (e.OldItems.OfType<DMXChannelZoneControlUIModelView>().Any())
          {
            this.OnPropertyChanged("IsZoneAssignedOnDMXInputLink");
          }
          break;
      }

      // Notify ControlUI property in enclosure
      if (zoneUI != null && this.FirstSwitchLegModelView != null && this.FirstSwitchLegModelView.ZonableControllerModelView != null)
      {
        (this.FirstSwitchLegModelView.ZonableControllerModelView.ParentModelView.ParentModelView as EnclosureModelView)?.OnPropertyChanged("IsAllDMXZonesRemotelyAssigned");
      }
    }

    #region Zone Property Changed Events

    private void Zone_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only a name or parent change affects DisplayName and ZoneNameWithLoadName, so only those
      // two are re-raised.
      if (e.PropertyName == "Name" || e.PropertyName == "BelridorParent")
      {
        this.OnPropertyChanged("DisplayName");
        this.OnPropertyChanged("ZoneNameWithLoadName");
      }
    }

    private void RuntimeDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // A new runtime light level re-raises both the display object and the raw level.
      if (e.PropertyName == "LightLevel")
      {
        this.OnPropertyChanged("ZoneLightLevel");
        this.OnPropertyChanged("LightLevel");
      }
    }

    private void ZoneModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // A different fixture can change the stairwell flag and the emergency mode type, so both
        // are re-raised.
        case "AssignedFixtureModelView":
          this.OnPropertyChanged("IsStairwellLoadZone");
          this.OnPropertyChanged("EmergencyModeType");
          break;

        case "ControlType":
          // A control type change updates the area's load-type counts and its user-assignable
          // state first.
          this.AreaModelView.UpdateLoadTypeTotalAndActiveCountPropertiesForAllAreas(this);
          this.AreaModelView.UpdateHasUserAssignableObjects();
          var shadeZoneModelView = sender as ShadeZoneModelView;
          if (shadeZoneModelView != null)
          {
            // For shade zones, becoming Shade takes one from the area's link-assignable QS object
            // count, and going from Shade to HiddenShade adds one back.
            if (shadeZoneModelView.ControlType == ControlType.Shade)
            {
              this.AreaModelView.UpdateLinkAssignableQSObjectCount(-1);
            }
            else if (shadeZoneModelView.ControlType == ControlType.HiddenShade && shadeZoneModelView.PreviousControlType == ControlType.Shade)
            {
              this.AreaModelView.UpdateLinkAssignableQSObjectCount(1);
            }
          }

          this.AreaModelView.UpdateZoneAndShadeCollection(this);
          // Updated only after the shade check, which must still read the old previous control
          // type.
          this.PreviousControlType = this.ControlType;

          // A zone that is neither lighting nor HVAC loses every touchscreen zone user interface
          // assigned to it.
          if (!this.ControlType.IsLightingControlType() && this.ControlType != ControlType.HVACSystem)
          {
            var zoneUserInterfaces = new List<TouchscreenZoneUserInterface>();
      // The delete loop runs over a copy taken before any deletion.
      zoneUserInterfaces.AddRange(this.Zone.GetAssignedTouchscreenZoneUserInterface());
            foreach (TouchscreenZoneUserInterface loadControlStationDevice in zoneUserInterfaces)
            {
              loadControlStationDevice.Delete();
            }
          }

          this.AreaModelView.UpdateDescendantDimmedAndSwitchedZones();
          break;

        case "HasIntegrationId":
          // One physical-zone object type is excluded. For all others, the HVAC or zone
          // integration ID count moves by one in the direction of the new flag.
          if (this.ObjectType != ObjectType.BelridorHelotropePhysicalZone)
          {
            if (this.ControlType != ControlType.HVACSystem)
            {
              this.AreaModelView.UpdateIntegrationIDZoneCount(this.HasIntegrationId ? 1 : -1, this.Id);
            }
            else
            {
              this.AreaModelView.UpdateIntegrationIDHVACComponentCount(this.HasIntegrationId ? 1 : -1, this.Id);
            }
          }
          break;
        case "Name":

        case "ZoneNumber":

          // Name falls through to ZoneNumber, so either change makes each leg's controller device
          // re-raise its Name.
          foreach (var switchlegModelView in this.GetAssignedSwitchLegModelViews())
          {
            if (switchlegModelView.ZonableControllerModelView != null)
            {
              switchlegModelView.ZonableControllerModelView.DeviceModelView.OnPropertyChanged("Name");
            }
          }
          break;
      }
    }

    /// <summary>
    /// Convert level to string
    /// </summary>
    /// <param name="expectedValue">expected value may be range depends on load types</param>
    /// <returns>Level string</returns>
    private static string ConvertLevelValueFromInt32ToString(int expectedValue)
    {
      // Appends a space and the current culture's percent symbol. Example: 40 gives "40 %".
      return expectedValue.ToString() + " " +
             I18NManager.CurrentCulture.NumberFormat.PercentSymbol;
    }

    /// <summary>
    /// Update Load Type in ModelVIew and notify CSUIPlaceHolder update
    /// </summary>
    /// <param name="loadType"></param>
    private void UpdateLoadType(LoadType loadType)
    {
      // Sets the zone's load type, then finds the first control station placeholder whose control
      // UI belongs to this zone. The parent must be an AreaModelView.
      this.Zone.LoadType = loadType;
      var firstCSUIPlaceHolder = (this.ParentModelView as AreaModelView).ControlStationModelViewCollection
                                                          .SelectMany(p => p.AllDevicesZoneControlUIPlaceHolderCollection)
                                                          .Where(p => this.AssociatedZoneControlUIModelViewCollection.Contains(p.ZoneControlUIModelView)).FirstOrDefault();
      if (firstCSUIPlaceHolder != null)
      {
        // Only that first placeholder is told to refresh its device view.
        firstCSUIPlaceHolder.OnPropertyChanged("DeviceModelView");
      }
    }
    #endregion

    #region BallUI Refresh extension methods added
    public ReadOnlyCollection<ModelInfo> CompatibleBallastInterfaceModelInfos => this.Zone.GetCompatibleBallastInterfaceList();

    public ReadOnlyCollection<ModelInfo> CompatibleInterfaceSolutionModelInfos => this.Zone.CompatibleInterfaceSolutionModelInfos;

    internal void RefreshInterfacesAndCollections()
    {
      // Refreshes the interface properties, then the two compatible-interface lists.
      this.RefreshInterfaces();
      this.OnPropertyChanged("CompatibleBallastInterfaceModelInfos");
      this.OnPropertyChanged("CompatibleInterfaceSolutionModelInfos");
    }

    internal void RefreshInterfaces()
    {
      this.OnPropertyChanged("IsAnyInterfaceAssignedToZone");
      this.OnPropertyChanged("InterfaceSolution");
      this.OnPropertyChanged("InterfaceQuantity");
    }

    public ModelInfo InterfaceSolution
    {
      get
      {
        // A leg with no interface solution is skipped. Two different non-null solutions give null.
        // Example: A, null, A gives A, A then B gives null, and null then A gives A.
        ModelInfo currentInterfaceSolutionModelInfo = null;
        ModelInfo previousInterfaceSolutionModelInfo = null;
        foreach (SwitchLegModelView switchlegModelView in this.GetAssignedSwitchLegModelViews())
        {
          previousInterfaceSolutionModelInfo = switchlegModelView.InterfaceSolution;
          if (currentInterfaceSolutionModelInfo == null)
          {
            currentInterfaceSolutionModelInfo = previousInterfaceSolutionModelInfo;
          }
          else if (previousInterfaceSolutionModelInfo != null && previousInterfaceSolutionModelInfo != currentInterfaceSolutionModelInfo)
          {
            currentInterfaceSolutionModelInfo = null;
            break;
          }
        }

        return currentInterfaceSolutionModelInfo;
      }
    }

    /// <summary>
    /// True when any leg has a non-null interface solution.
    /// </summary>
    public bool IsAnyInterfaceAssignedToZone => this.GetAssignedSwitchLegModelViews().FirstOrDefault(swl => swl.InterfaceSolution != null) != null;

    public int InterfaceQuantity
    {
      get
      {
        int totalInterfaceQty = 0;

        foreach (SwitchLegModelView switchlegModelView in this.GetAssignedSwitchLegModelViews())
        {
          // Sums the interface quantity of every assigned leg; no legs gives 0.
          totalInterfaceQty += switchlegModelView.InterfaceQuantity;
        }

        return totalInterfaceQty;
      }
    }
    #endregion

    private static ParameterValueDisplayObject GetParameterValueDisplayObject(ZoneRuntimeDomainObject zoneRuntimeDomainObject, AssignmentCommandType assignmentCommandType)
    {
      string lightLevel = string.Empty;
      // The one level value 65283 shows as empty text, and any other level shows as its digits.
      // The numeric value is kept either way.
      if (zoneRuntimeDomainObject.LightLevel != 65283)
      {
        lightLevel = zoneRuntimeDomainObject.LightLevel.ToString();
      }

      return new ParameterValueDisplayObject(
                lightLevel, (int)zoneRuntimeDomainObject.LightLevel, assignmentCommandType);
    }

    /// <summary>
    /// Initializes the model view with parameters from the UserPreferences
    /// </summary>
    public void InitializeZoneWithUserPreferences()
    {
      // Passes through to the zone, which reapplies user preference defaults;
      // UpdateRaiseLowerConfigurationIfRequired calls it when the raise/lower setting is None.
      this.Zone.InitializeZoneWithUserPreferences();
    }

    /// <summary>
    /// Adds the zone to the WhereProgrammed list of its assigned touchscreen zone user interfaces
    /// </summary>
    /// <param name="child"></param>
    public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
    {
      // Both arguments are ignored; this zone is registered as a Devices entry with each
      // touchscreen zone user interface assigned to it.
      var touchscreenZoneUserInterfaceModelViews = this.Zone.GetAssignedTouchscreenZoneUserInterface().Select(
                                               zoneUserInterface =>
                                               ModelViewCache.GetModelView<TouchScreenZoneUserInterfaceModelView>(
                                                     zoneUserInterface));

      foreach (TouchScreenZoneUserInterfaceModelView touchScreenZone in touchscreenZoneUserInterfaceModelViews)
      {
        touchScreenZone.AddChildToList(this, WhereProgrammedDisplayObjectType.Devices);
      }
    }

    public override void ClearWhereProgrammedChildList()
    {
      // Clears the where-programmed list of every assigned touchscreen zone user interface, which
      // mirrors AddChildToList.
      var touchscreenZoneUserInterfaceModelViews = this.Zone.GetAssignedTouchscreenZoneUserInterface().Select(
                                               zoneUserInterface =>
                                               ModelViewCache.GetModelView<TouchScreenZoneUserInterfaceModelView>(
                                                      zoneUserInterface));

      foreach (TouchScreenZoneUserInterfaceModelView touchScreenZone in touchscreenZoneUserInterfaceModelViews)
      {
        touchScreenZone.ClearWhereProgrammedChildList();
      }
    }
    #region Mechanical Control Support
   
    /// <summary>
    /// Gets whether zone has the valid property value combination to program for lock/unlock command
    /// </summary>
    public virtual bool IsLockUnlockProgrammingValid => this.Zone.IsLockUnlockProgrammingValid;

    /// <summary>
    /// Gets whether zone has the valid property value combination to program for Security Mode / Not Occupied Mode command
    /// </summary>
    public virtual bool CanApplySecurityModeProgramming => this.Zone.CanApplySecurityModeProgramming;

    /// <summary>
    /// Gets whether zone is assigned to devices who has at least one ControlInterfaceModeType property other than RemoteOnlyLocalDisabled
    /// </summary>
    public bool IsZoneAttachedToDeviceThatCanBeLocked =>
        this.Zone.IsZoneAttachedToDeviceThatCanBeLocked;

    /// <summary>
    /// Gets whether zone is assigned to a device that is capable of controlling the load locally
    /// (Local lock/unlock and local mechanical control)
    /// </summary>
    public bool DoesSupportLocalLockControl => this.Zone.DoesSupportLocalLockControl;
    #endregion

    #region HVAC Zone Association Methods

    /// <summary>
    /// Call this on zone when it needs to be associated with a area object
    /// </summary>
    /// <param name="associatedArea">area to be associated with</param>
    public void CreateAssociationWithArea(AreaModelView associatedArea)
    {
      // Passes the area's domain object to the zone, which adds the association.
      this.Zone.CreateAreaAssociation(associatedArea.Area);
    }

    /// <summary>
    /// Call this to delete the association of the zone with area
    /// </summary>
    /// <param name="associatedArea">area to deassociate from</param>
    public void DeleteAssociationWithArea(AreaModelView associatedArea)
    {
      // Passes the area's domain object to the zone, which removes the association.
      this.Zone.DeleteAreaAssociation(associatedArea.Area);
    }

    /// <summary>
    /// Call this on zone to know whether it is associated with given area
    /// </summary>
    /// <param name="area">area to check for association</param>
    /// <returns>association status with the area</returns>
    public HvacZoneAreaAssociationStatus IsAssociatedWithArea(AreaModelView area)
    {
      // The zone returns the association status for the area's domain object.
      return this.Zone.GetAssociationStatusWithArea(area.Area);
    }

    /// <summary>
    /// Call this on zone to know whether it is associated with given processor
    /// </summary>
    /// <param name="processor">processor to check for association</param>
    /// <returns>association status with the processor</returns>
    public HvacZoneAreaAssociationStatus IsAssociatedWithProcessor(ProcessorModelView processor)
    {
      // The zone returns the association status for the processor's domain object.
      return this.Zone.GetAssociationStatusWithProcessor(processor.Processor);
    }

    /// <summary>
    /// Call this to get zone to area association name
    /// </summary>
    public string HvacZoneAreaAssociationName
    {
      get
      {
        var name = string.Empty;

        // With no associations the name stays empty.
        var associations = this.HvacZoneAreaAssociationModelViewCollection;
        if (associations.Count > 0)
        {
          // An association with the project's root area shows the project name instead of any area
          // path.
          if (this.Zone.GetAssociationStatusWithArea(ProjectModelView.GetInstance.RootAreaModelView.Area) == HvacZoneAreaAssociationStatus.Associated)
          {
            name = ProjectModelView.GetInstance.Name;
          }
          else
          {
            // Otherwise the first association's area path is shown, and ",..." is appended when
            // there are more. Example: two associated areas give "first area path,...".
            name = associations.First().AssociatedArea.FullPathWithoutAreaWithAngleSeparator;
            if (associations.Count > 1)
            {
              name += ",...";
            }
          }
        }

        return name;
      }
    }

    /// <summary>
    /// Call this to get areas to which the zone is assigned
    /// </summary>
    public List<AreaModelView> AssociatedAreas =>
        this.HvacZoneAreaAssociationModelViewCollection.Select(association => association.AssociatedArea).ToList();
    #endregion HVACZoneAreaAssociation

    #region ZoneControlUI Internal Methods

    /// <summary>
    /// Assoicates the zone with root area
    /// </summary>
    internal void CreateAssociationWithRootArea()
    {
      // Passes through to the zone, which associates itself with the root area.
      this.Zone.CreateAssociationWithRootArea();
    }

    /// <summary>
    /// Gets all the devices that are assigned to this zone
    /// </summary>
    public ReadOnlyCollection<DomainDeviceBase> DevicesAssignedTo => this.Zone.GetDevicesAssignedTo();

    #endregion

    /// <summary>
    /// Editable only when the load type's defaults allow it, the load type is not DALI type 8 and
    /// the object type is not a shade. Derived views can override this rule.
    /// </summary>
    public virtual bool IsHighEndLowEndEditable => LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(this.LoadType) 
      && LoadType.IsDALIType8().Equals(false) 
      && ObjectType.IsShade().Equals(false);
  }
}
