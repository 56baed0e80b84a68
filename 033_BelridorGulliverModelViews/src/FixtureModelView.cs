/*
 * Wraps one Fixture domain object for WPF binding. Most properties read and write straight through
 * to the fixture, while the rest derive values, skip writes that change nothing, and raise change
 * notifications for dependent properties and for related switch legs, links, zones, devices and
 * smart lamps. The chosen ballast and interface are held in a cached ModelInterfaceInfoPair. That
 * pair is loaded at initialization and whenever the fixture's ballast fields change, and it is
 * written back to the fixture through EditModelInterfaceInfoPair under a suppress flag, so the two
 * paths do not trigger each other. Changes coming from the domain object arrive in
 * DomainObject_PropertyChanged, which fans them out. Related model views always come from
 * ModelViewCache, and this view removes itself from that cache when the fixture is deleted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.ModelViews;
using System;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
  /// <summary>
  /// View model for a single fixture. The IParentModelViewType declarations list the four kinds of
  /// parent model view it can sit under: project, switch-leg assignment, emitter assignment and
  /// smart lamp.
  /// </summary>
  public class FixtureModelView : DomainObjectModelViewBase, 
    IParentModelViewType<ProjectModelView, Project>, 
    IParentModelViewType<FixtureAssignmentModelView, SwitchLegFixtureAssignment>, 
    IParentModelViewType<FixtureAssignmentModelView, EmitterFixtureAssignment>, 
    IParentModelViewType<SmartLampModelView, SmartLamp>
  {
    /// <summary>
    /// Set only while EditModelInterfaceInfoPair writes BallastInterface and BallastInfo to the
    /// fixture. While it is set, DomainObject_PropertyChanged does not reload the pair, and a
    /// nested EditModelInterfaceInfoPair call returns at once.
    /// </summary>
    private bool suppressModelInterfaceInfoPairUpdate;
    /// <summary>
    /// Cached ballast/interface pair backing ModelInterfaceInfoPair, SelectedBallast and
    /// SelectedBallastInterface. It is null when no pair applies, which includes every
    /// non-fluorescent load type after LoadModelInterfaceInfoPair runs.
    /// </summary>
    private ModelInterfaceInfoPair modelInterfaceInfoPair;

    /// <summary>
    /// Unchecked cast of the base DomainObject; this view is always built over a Fixture.
    /// </summary>
    public Fixture Fixture => (Fixture) DomainObject;

    public LoadTypePropertiesType CurrentLoadTypePropertiesType
    {
      get
      {
        return this.Fixture.CurrentLoadTypePropertiesType;
      }
    }

    public bool IsWhiteTunableFixture
    {
      get => this.Fixture.IsWhiteTunableFixture;
    }

    public bool IsOblaniaLinearOrSmartLampFixture
    {
      get => this.Fixture.IsOblaniaLinearOrSmartLampFixture;
    }

    public bool IsOrvisFloorWashFixture => this.Fixture.IsOrvisFloorWashFixture;

    public bool IsBelridorLight
    {
      get => this.Fixture.IsBelridorLight;
    }

    public bool IsHighEndEditable
    {
      get
      {
        // Fixtures for which IsBelridorSmartLoadFixture is true allow high-end editing only for the
        // CoastalSourcesOutdoorFixture product type. All other fixtures take the answer from the
        // load type's default table.
        return this.Fixture.IsBelridorSmartLoadFixture ? this.Fixture.FixtureProductType == SmartLampFixtureType.CoastalSourcesOutdoorFixture : LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(this.Fixture.LoadType);
      }
    }

    public bool IsBelridorSmartLoadFixture
    {
      get => this.Fixture.IsBelridorSmartLoadFixture;
    }

    public bool IsDaliCCTFixture
    {
      get => this.Fixture.LoadType.IsDALIType8();
    }

    public bool IsColorTempFixture => this.Fixture.IsColorTempFixture;

    /// <summary>
    /// Product of the two lighting-only properties, so it is 0 whenever the load type is not
    /// lighting; for example, 4 lamps at 32 gives 128.
    /// </summary>
    public uint TotalWatts => this.LampQuantity * this.LampWattage;

    public uint LampQuantity
    {
      get
      {
        // Non-lighting load types always report 0, whatever the fixture stores.
        return this.CurrentLoadTypePropertiesType.IsLighting() ? this.Fixture.LampQuantity : 0U;
      }
      set
      {
        // Writes are dropped silently for non-lighting load types. TotalWatts is notified because
        // it is derived from this value.
        if (!this.CurrentLoadTypePropertiesType.IsLighting())
          return;
        this.Fixture.LampQuantity = value;
        this.OnPropertyChanged("TotalWatts");
      }
    }

    public int FixtureSize
    {
      get => this.Fixture.FixtureSize;
      set
      {
        this.Fixture.FixtureSize = value;
        // The trim list and value depend on fixture size, so bound trim controls must re-read
        // after a size change.
        this.OnPropertyChanged("OblaniaLightBarTrim");
      }
    }

    public SmartLampFixtureType FixtureProductType
    {
      get => this.Fixture.FixtureProductType;
      set
      {
        SmartLampFixtureType fixtureProductType = this.FixtureProductType;
        // Equal values return early, so the dependent notifications below fire only on a real
        // change.
        if (fixtureProductType == value)
          return;
        this.Fixture.SetProperty("FixtureProductType", (object) value);
        // Voltages, lens styles, trims and form factors are all derived from the product type, so
        // every dependent list and current selection is told to refresh.
        this.OnPropertyChanged("AvailableVoltageTypes");
        this.OnPropertyChanged("AvailableLensStyles");
        this.OnPropertyChanged("AvailableTrims");
        this.OnPropertyChanged("AvailableFormFactors");
        this.OnPropertyChanged("OblaniaLightBarLensStyle");
        this.OnPropertyChanged("OblaniaLightBarTrim");
        this.OnPropertyChanged("FormFactor");
      }
    }

    public string ProductReferenceKey
    {
      get => this.Fixture.ProductReferenceKey;
      set
      {
        // Writes only when the key actually differs, so setting the same key again never touches
        // the fixture.
        if (!(this.Fixture.ProductReferenceKey != value))
          return;
        this.Fixture.ProductReferenceKey = value;
      }
    }

    public SmartLampFormFactor FormFactor
    {
      get => this.Fixture.FormFactor;
      set
      {
        SmartLampFormFactor formFactor = this.FormFactor;
        // Skips the named-property write when the value is unchanged.
        if (formFactor == value)
          return;
        this.Fixture.SetProperty("FormFactor", (object) value);
      }
    }

    public IEnumerable<SmartLampFormFactor> AvailableFormFactors
    {
      // Computed from the current product type on every read, so it changes whenever
      // FixtureProductType changes.
      get => this.FixtureProductType.GetFormFactors();
    }

    public uint LampWattage
    {
      get
      {
        return this.CurrentLoadTypePropertiesType.IsLighting() ? this.Fixture.LampWattage : 0U;
      }
      set
      {
        // Ignored for non-lighting load types or an unchanged value; otherwise stores it and
        // refreshes TotalWatts.
        if (!this.CurrentLoadTypePropertiesType.IsLighting() || (int) this.Fixture.LampWattage == (int) value)
          return;
        this.Fixture.LampWattage = value;
        this.OnPropertyChanged("TotalWatts");
      }
    }

    public OblaniaLightBarTrim OblaniaLightBarTrim
    {
      get => this.Fixture.OblaniaLightBarTrim;
      set
      {
        OblaniaLightBarTrim oblaniaLightBarTrim = this.OblaniaLightBarTrim;
        // Skips the write when the trim is unchanged.
        if (oblaniaLightBarTrim == value)
          return;
        this.Fixture.SetProperty("OblaniaLightBarTrim", (object) value);
      }
    }

    public OblaniaLightBarLensStyle OblaniaLightBarLensStyle
    {
      get => this.Fixture.OblaniaLightBarLensStyle;
      set
      {
        OblaniaLightBarLensStyle oblaniaLightBarLensStyle = this.OblaniaLightBarLensStyle;
        // Skips the write when the lens style is unchanged.
        if (oblaniaLightBarLensStyle == value)
          return;
        this.Fixture.SetProperty("OblaniaLightBarLensStyle", (object) value);
      }
    }

    public LoadType LoadType
    {
      get => this.Fixture.LoadType;
      set
      {
        // The new load type is stored first, because the checks below read it back from the
        // fixture.
        this.Fixture.LoadType = value;
        // When a fixture that is not user defined sits in a zone whose control type is a shade
        // control type, changing the load type sets that zone's number to 999. A missing zone
        // skips this step.
        if (!this.IsUserDefined && this.AssignedZone != null && this.AssignedZone.ControlType.IsShadeControlType())
          this.AssignedZone.ZoneNumber = 999U;
        // PhaseControl and VoltageCompensationAlgorithm are refreshed only when the new load type
        // is not a non-adaptive type. AvailableVoltageTypes is refreshed in every case.
        if (!this.Fixture.LoadType.IsNonAdaptiveLoadType())
        {
          this.OnPropertyChanged("PhaseControl");
          this.OnPropertyChanged("VoltageCompensationAlgorithm");
        }
        this.OnPropertyChanged("AvailableVoltageTypes");
      }
    }

    public VoltageTypes Voltage
    {
      get => this.Fixture.Voltage;
      set
      {
        // Skips the write when the voltage is unchanged. A real change reaches zones and devices
        // through the "Voltage" case in DomainObject_PropertyChanged.
        if (this.Fixture.Voltage == value)
          return;
        this.Fixture.Voltage = value;
      }
    }

    public bool IsSmartLoadFixture => this.Fixture.IsSmartLoadFixture;

    public bool IsSmartLoadType => this.LoadType.IsSmartLoadType();

    public bool CanHaveSingleFixtureOnly => !this.Fixture.CanAllowMultipleFixtures;

    public LampType FixtureLampType
    {
      get
      {
        // Non-lighting load types get a freshly constructed default LampType rather than the
        // stored one.
        return this.Fixture.CurrentLoadTypePropertiesType.IsLighting() ? this.Fixture.FixtureLampType : new LampType();
      }
      set => this.Fixture.FixtureLampType = value;
    }

    public DimmingRangeType DimmingRange
    {
      get => this.Fixture.DimmingRange;
      set
      {
        // The old range is captured first so it can be restored if validation rejects the new one.
        DimmingRangeType dimmingRange = this.Fixture.DimmingRange;
        try
        {
          // Writes only on a real change.
          if (dimmingRange != value)
            this.Fixture.DimmingRange = value;
        }
        catch (PreValidationException ex) when (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationFailedForSelectedDimmingRange)
        {
          // On this validation error code, the previous range is put back, and a change event is
          // raised so a bound control shows the restored value. The exception is then rethrown to
          // the caller. Any other exception propagates without the restore.
          this.Fixture.DimmingRange = dimmingRange;
          this.RaisePropertyChangedEvent("DimmingRange");
          throw;
        }
      }
    }

    public bool IsZeroPointOneSupported
    {
      get
      {
        // False when no ballast is set or the ballast carries no BallastInfo; otherwise it asks
        // BallastCalculator whether this load type and ballast id support the 0.1% range.
        return this.BallastInfo != null && this.BallastInfo.BallastInfo != null && BallastCalculator.IsDimmingRangeSupported(this.LoadType, this.BallastInfo.BallastInfo.Id, DimmingRangeType.ZeroPointOne);
      }
    }

    public ModelInfo BallastInfo
    {
      get => this.Fixture.BallastInfo;
      set => this.Fixture.BallastInfo = value;
    }

    public ModelInfo BallastInterface
    {
      get => this.Fixture.BallastInterface;
      set => this.Fixture.BallastInterface = value;
    }

    public float BallastFactor
    {
      get => this.Fixture.BallastFactor;
      set => this.Fixture.BallastFactor = value;
    }

    public string Notes
    {
      get => this.Fixture.Notes;
      set => this.Fixture.Notes = value;
    }

    public string ManufacturerName
    {
      get => this.Fixture.ManufacturerName;
      set => this.Fixture.ManufacturerName = value;
    }

    public string ManufacturerModel
    {
      get => this.Fixture.ManufacturerModel;
      set
      {
        this.Fixture.ManufacturerModel = value;
        // Raises its own change notification after passing the value through to the fixture.
        this.OnPropertyChanged("ManufacturerModel");
      }
    }

    public bool IsUserDefined => this.Fixture.IsUserDefined;

    public PhaseControl PhaseControl
    {
      get => this.Fixture.PhaseControl;
      set => this.Fixture.PhaseControl = value;
    }

    public BlipTimeOffset BlipTimeOffset
    {
      get => this.Fixture.BlipTimeOffset;
      set => this.Fixture.BlipTimeOffset = value;
    }

    public BlipWidth BlipWidth
    {
      get => this.Fixture.BlipWidth;
      set => this.Fixture.BlipWidth = value;
    }

    public float JogTime
    {
      // Stored as a byte and scaled on read: a stored 25 reads as 25 * 80 / 1000 = 2.0.
      get => (float) this.Fixture.JogTime * 80f / 1000f;
      // The inverse scaling goes through decimal, which truncates toward zero and throws
      // OverflowException outside 0 to 255. For example, 1.99 gives 24.875, which stores 24 and
      // reads back as 1.92.
      set => this.Fixture.JogTime = (byte) (decimal) (value * 1000f / 80f);
    }

    public float TimeToOff
    {
      // Stored as a byte and scaled on read: a stored 50 reads as 50 * 1024 / 100 = 512.
      get => (float) this.Fixture.TimeToOff * 1024f / 100f;
      // Same truncating decimal-to-byte conversion: entering 100 gives 9.765, which stores 9 and
      // reads back as 92.16. Results above 255 throw OverflowException.
      set => this.Fixture.TimeToOff = (byte) (decimal) (value * 100f / 1024f);
    }

    public InterlockDelay InterlockDelay
    {
      get => this.Fixture.InterlockDelay;
      set => this.Fixture.InterlockDelay = value;
    }

    public JogToLatchTime JogToLatchTime
    {
      get => this.Fixture.JogToLatchTime;
      set => this.Fixture.JogToLatchTime = value;
    }

    public bool VoltageCompensationAlgorithm
    {
      get => this.Fixture.VoltageCompensationAlgorithm;
      set => this.Fixture.VoltageCompensationAlgorithm = value;
    }

    public bool SoftStart
    {
      get => this.Fixture.SoftStart;
      set => this.Fixture.SoftStart = value;
    }

    public Slushing Slushing
    {
      get => this.Fixture.Slushing;
      set => this.Fixture.Slushing = value;
    }

    public SoftwarePll SoftwarePll
    {
      get => this.Fixture.SoftwarePll;
      set => this.Fixture.SoftwarePll = value;
    }

    public FixtureGroupModelView AssociatedFixtureGroup
    {
      get
      {
        // The group's view comes from ModelViewCache, and the result is null when the fixture has
        // no group.
        return this.Fixture.AssociatedFixtureGroup != null ? ModelViewCache.GetModelView<FixtureGroupModelView>((IDomainObject) this.Fixture.AssociatedFixtureGroup) : (FixtureGroupModelView) null;
      }
    }

    public int SortOrder => this.Fixture.SortOrder;

    public ModelInfo FixtureControllerModelInfo
    {
      get => this.Fixture.FixtureControllerModelInfo;
      set => this.Fixture.FixtureControllerModelInfo = value;
    }

    public Dictionary<ModelInfo, string> AvailableIntegratedControls
    {
      get => this.Fixture.AvailableIntegratedControls;
    }

    public IEnumerable<int> AvailableFixtureLengths => this.Fixture.AvailableFixtureLengths;

    /// <summary>
    /// Like the trim and lens lists, it is derived from FixtureProductType on each read.
    /// </summary>
    public IEnumerable<uint> AvailableWattages => this.FixtureProductType.GetFixtureWattages();

    public IEnumerable<OblaniaLightBarTrim> AvailableTrims
    {
      get => this.FixtureProductType.GetTrimValues();
    }

    public IEnumerable<OblaniaLightBarLensStyle> AvailableLensStyles
    {
      get => this.FixtureProductType.GetLensStyles();
    }

    public byte EcoOffset
    {
      get => this.Fixture.EcoOffset;
      set => this.Fixture.EcoOffset = value;
    }

    public sbyte OperatingTemperatureOffset
    {
      get => this.Fixture.OperatingTemperatureOffset;
      set => this.Fixture.OperatingTemperatureOffset = value;
    }

    public sbyte OperatingTemperatureAnticipator
    {
      get => this.Fixture.OperatingTemperatureAnticipator;
      set => this.Fixture.OperatingTemperatureAnticipator = value;
    }

    public ushort FilterChangeInterval
    {
      get => this.Fixture.FilterChangeInterval;
      set => this.Fixture.FilterChangeInterval = value;
    }

    public ushort MaintenanceInterval
    {
      get => this.Fixture.MaintenanceInterval;
      set => this.Fixture.MaintenanceInterval = value;
    }

    public byte MinimumRunTime
    {
      get => this.Fixture.MinimumRunTime;
      set => this.Fixture.MinimumRunTime = value;
    }

    public byte MinimumOffTime
    {
      get => this.Fixture.MinimumOffTime;
      set => this.Fixture.MinimumOffTime = value;
    }

    public byte NumberHeatStages
    {
      get => this.Fixture.NumberHeatStages;
      set => this.Fixture.NumberHeatStages = value;
    }

    public byte NumberCoolStages
    {
      get => this.Fixture.NumberCoolStages;
      set => this.Fixture.NumberCoolStages = value;
    }

    public byte SetPointHeatCoolDelta
    {
      get => this.Fixture.SetPointHeatCoolDelta;
      set => this.Fixture.SetPointHeatCoolDelta = value;
    }

    public byte HeatDeltaStage1On
    {
      get => this.Fixture.HeatDeltaStage1On;
      set => this.Fixture.HeatDeltaStage1On = value;
    }

    public byte HeatDeltaStage2On
    {
      get => this.Fixture.HeatDeltaStage2On;
      set => this.Fixture.HeatDeltaStage2On = value;
    }

    public byte HeatDeltaStage3On
    {
      get => this.Fixture.HeatDeltaStage3On;
      set => this.Fixture.HeatDeltaStage3On = value;
    }

    public byte CoolDeltaStage1On
    {
      get => this.Fixture.CoolDeltaStage1On;
      set => this.Fixture.CoolDeltaStage1On = value;
    }

    public byte CoolDeltaStage2On
    {
      get => this.Fixture.CoolDeltaStage2On;
      set => this.Fixture.CoolDeltaStage2On = value;
    }

    public double MinCoolSetpoint
    {
      get => this.Fixture.MinCoolSetpoint;
      set
      {
        this.Fixture.MinCoolSetpoint = value;
        // In single-setpoint mode the heat minimum mirrors the cool minimum. It copies the value
        // read back from the fixture, so any adjustment the fixture made to the stored value
        // carries over.
        if (!this.DoesSupportSingleSetPoint)
          return;
        this.MinHeatSetpoint = this.MinCoolSetpoint;
      }
    }

    public double MaxCoolSetpoint
    {
      get => this.Fixture.MaxCoolSetpoint;
      set
      {
        this.Fixture.MaxCoolSetpoint = value;
        // Same mirroring for the maximum. The heat setters never copy back into cool.
        if (!this.DoesSupportSingleSetPoint)
          return;
        this.MaxHeatSetpoint = this.MaxCoolSetpoint;
      }
    }

    public double MinHeatSetpoint
    {
      get => this.Fixture.MinHeatSetpoint;
      set => this.Fixture.MinHeatSetpoint = value;
    }

    public double MaxHeatSetpoint
    {
      get => this.Fixture.MaxHeatSetpoint;
      set => this.Fixture.MaxHeatSetpoint = value;
    }

    public bool DoesSupportSingleSetPoint => this.Fixture.DoesSupportSingleSetPoint;

    public FanType FanType
    {
      get => this.Fixture.FanType;
      set => this.Fixture.FanType = value;
    }

    public TemperatureUnitType TemperatureUnits
    {
      get => this.Fixture.TemperatureUnits;
      set => this.Fixture.TemperatureUnits = value;
    }

    public OperatingModes AvailableOperatingModes
    {
      get => this.Fixture.AvailableOperatingModes;
      set
      {
        this.Fixture.AvailableOperatingModes = value;
        // The warning text depends on the available modes, so it is re-evaluated after each write.
        this.OnPropertyChanged("OperatingModesWarning");
      }
    }

    public string OperatingModesWarning
    {
      get
      {
        string operatingModesWarning = (string) null;
        // Null means no warning. A warning is given only when the assigned zone is an HVAC zone
        // view and no operating mode is available.
        if (this.AssignedZone is HVACZoneModelView && this.AvailableOperatingModes == OperatingModes.Unknown)
          operatingModesWarning = VisualIdManager.GetManager().GetString(I18NStringKey.HVACZone_AvailableOperatingModesWarningMsg);
        return operatingModesWarning;
      }
    }

    public FanSpeeds AvailableFanSpeeds
    {
      get => this.Fixture.AvailableFanSpeeds;
      set
      {
        this.Fixture.AvailableFanSpeeds = value;
        // The warning depends on the available speeds, so it is re-evaluated after each write.
        this.OnPropertyChanged("FanSpeedsWarning");
      }
    }

    public string FanSpeedsWarning
    {
      get
      {
        string fanSpeedsWarning = (string) null;
        // Phantom HVAC zones warn either when no speed is set or when every speed in
        // HVACZoneModelView.AllFanSpeeds is set. The flag test (value & v) == v must hold for each
        // listed speed. Any other zone warns only when the value is exactly Always, and a
        // combination containing Always does not qualify.
        if (this.IsAssociatedWithPhantomHVACZone())
        {
          if (this.AvailableFanSpeeds == FanSpeeds.Unknown)
            fanSpeedsWarning = VisualIdManager.GetManager().GetString(I18NStringKey.HVACZone_AvailableFanSpeedsWarningMsg);
          else if (HVACZoneModelView.AllFanSpeeds.All<FanSpeeds>((Func<FanSpeeds, bool>) (v => (this.AvailableFanSpeeds & v) == v)))
            fanSpeedsWarning = VisualIdManager.GetManager().GetString(I18NStringKey.HVACZone_HasAllAvailableFanSpeedWarningMsg);
        }
        else if (this.AvailableFanSpeeds == FanSpeeds.Always)
          fanSpeedsWarning = VisualIdManager.GetManager().GetString(I18NStringKey.HVACZone_FanTypeAlwaysAvailableSpeedWarningMsg);
        // Null means no warning applies.
        return fanSpeedsWarning;
      }
    }

    public MiscModes AvailableMiscModes
    {
      get => this.Fixture.AvailableMiscModes;
      set => this.Fixture.AvailableMiscModes = value;
    }

    public FixtureAssignmentModelView FixtureAssignmentModelView
    {
      // Null when the parent is not a fixture assignment, for example when the fixture sits
      // directly under the project or a smart lamp.
      get => this.ParentModelView as FixtureAssignmentModelView;
    }

    public SwitchLegModelView AssignedSwitchLegModelView
    {
      get
      {
        // Null when there is no fixture-assignment parent.
        return this.FixtureAssignmentModelView != null ? this.FixtureAssignmentModelView.SwitchLegModelView : (SwitchLegModelView) null;
      }
    }

    public ZoneModelView AssignedZone
    {
      get
      {
        // Walks assignment, then switch leg, then that leg's zone; a null at any step yields null.
        return this.AssignedSwitchLegModelView != null ? this.AssignedSwitchLegModelView.AssociatedZone : (ZoneModelView) null;
      }
    }

    public bool Visibility => this.CurrentLoadTypePropertiesType.IsLighting();

    public bool IsWattageAndQuantityEditableFixture
    {
      get
      {
        // Editable for lighting, Hvac and SceneController property types, except when the load
        // type is Generic.
        return (this.CurrentLoadTypePropertiesType.IsLighting() || this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning || this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SceneController) && this.LoadType != LoadType.Generic;
      }
    }

    public uint FixtureWattage
    {
      get => this.Fixture.FixtureWattage;
      set
      {
        // Skips the write when the wattage is unchanged. A real change reaches smart lamps through
        // the "FixtureWattage" case below.
        if ((int) this.Fixture.FixtureWattage == (int) value)
          return;
        this.Fixture.SetProperty("FixtureWattage", (object) value);
      }
    }

    public byte AbsoluteMinimumLevel
    {
      get => this.Fixture.AbsoluteMinimumLevel;
      set => this.Fixture.AbsoluteMinimumLevel = value;
    }

    public ushort LowEnd
    {
      get => this.Fixture.LowEnd;
      set
      {
        // Skips the write when the value is unchanged.
        if ((int) this.Fixture.LowEnd == (int) value)
          return;
        this.Fixture.LowEnd = value;
      }
    }

    public ushort HighEnd
    {
      get => this.Fixture.HighEnd;
      set
      {
        // Skips the write when the value is unchanged, and raises HighEnd itself after storing.
        if ((int) this.Fixture.HighEnd == (int) value)
          return;
        this.Fixture.HighEnd = value;
        this.RaisePropertyChangedEvent("HighEnd");
      }
    }

    public ushort PhysicalLowEnd
    {
      get => this.Fixture.PhysicalLowEnd;
      set => this.Fixture.PhysicalLowEnd = value;
    }

    public ushort PhysicalHighEnd
    {
      get => this.Fixture.PhysicalHighEnd;
      set => this.Fixture.PhysicalHighEnd = value;
    }

    public ModelInterfaceInfoPair ModelInterfaceInfoPair
    {
      get => this.modelInterfaceInfoPair;
      // Writes go through EditModelInterfaceInfoPair, which also pushes the pair's ballast and
      // interface into the fixture.
      set => this.EditModelInterfaceInfoPair(value);
    }

    public ModelInfo SelectedBallast
    {
      get
      {
        return this.ModelInterfaceInfoPair == null ? (ModelInfo) null : this.ModelInterfaceInfoPair.ModelInfo;
      }
      set
      {
        // Setting null never changes anything. A non-null ballast is applied when no pair exists
        // yet or when it differs from the current pair's ballast, and the current interface is
        // kept when the new ballast supports it. The null check on the pair comes first, so
        // ModelInfo is never read from a missing pair.
        if (this.ModelInterfaceInfoPair == null && value != null || value != null && !this.ModelInterfaceInfoPair.ModelInfo.Equals((object) value))
          this.UpdateBallastAndInterface(value, this.SelectedBallastInterface);
      }
    }

    public ModelInfo SelectedBallastInterface
    {
      get
      {
        return this.ModelInterfaceInfoPair == null ? (ModelInfo) null : this.ModelInterfaceInfoPair.InterfaceModelInfo;
      }
      set
      {
        // Ignored until a ballast pair exists, or when the interface is the same (compared with
        // ==). Otherwise the pair is rebuilt around the current ballast.
        if (this.ModelInterfaceInfoPair == null || this.ModelInterfaceInfoPair.InterfaceModelInfo == value)
          return;
        this.UpdateBallastAndInterface(this.SelectedBallast, value);
      }
    }

    public bool IsFixtureMountInterfacesAvailable
    {
      get
      {
        // The ballast check comes first because GetFilteredBallastInterfaces reads the cached pair
        // without a null check.
        if (!this.LoadType.SupportsBallastInterfaces() || this.SelectedBallast == null)
          return false;
        return this.GetFilteredBallastInterfaces(InterfaceType.FixtureMount).Count > 0;
      }
    }

    public bool IsStairwellFixture => this.Fixture.IsStairwellFixture;

    public WiringControlType WiringControlType => this.Fixture.WiringControlType;

    /// <summary>
    /// The ballast must be non-null and carry BallastInfo, because both are read without checks.
    /// The pair is chosen in order: the requested interface if this ballast supports it; otherwise
    /// the load type's default pair for this ballast; otherwise the ballast with no interface. The
    /// result is assigned through ModelInterfaceInfoPair, so it is also written to the fixture.
    /// </summary>
    private void UpdateBallastAndInterface(ModelInfo ballast, ModelInfo interfaceBallast)
    {
      // Interface models this ballast can take; the requested interface must appear here to be
      // kept.
      ReadOnlyCollection<ModelInfo> list = ballast.BallastInfo.BallastInterfaceInfoList.Select<BallastInterfaceInfo, ModelInfo>((Func<BallastInterfaceInfo, ModelInfo>) (i => i.InterfaceModelInfo)).ToList<ModelInfo>().AsReadOnly();
      // Default pair for the same ballast under the current load type, matched with ==.
      ModelInterfaceInfoPair ballastInfoByModelInfo = BallastCalculator.GetDefaultBallastCollectionForLoadType(this.LoadType).FirstOrDefault<ModelInterfaceInfoPair>((Func<ModelInterfaceInfoPair, bool>) (b => b.ModelInfo == ballast));
      if (interfaceBallast != null && list.Contains(interfaceBallast))
        this.ModelInterfaceInfoPair = BallastCalculator.GetBallast(ballast, interfaceBallast, this.LoadType, ballast.BallastInfo.IsObsolete);
      else if (ballastInfoByModelInfo != null)
        this.ModelInterfaceInfoPair = ballastInfoByModelInfo;
      else
        this.ModelInterfaceInfoPair = BallastCalculator.GetBallast(ballast, (ModelInfo) null, this.LoadType, ballast.BallastInfo.IsObsolete);
      // Link ballast totals are recalculated only after the new pair has been written to the
      // fixture, so the links see the new ballast.
      this.RecalculateActivatedBallasts();
      // The project-level ballast flag may change when a ballast is added, so the singleton
      // project view is notified.
      ProjectModelView.GetInstance.OnPropertyChanged("IsBallastsAndDriversAdded");
    }

    /// <summary>
    /// Collects the link of each switch leg that holds one of this fixture's assignments. Only legs
    /// assigned to a link contribute, through the enclosure device that owns the leg's controller.
    /// Distinct makes each link recalculate once, and nulls from unlinked legs are skipped.
    /// </summary>
    private void RecalculateActivatedBallasts()
    {
      this.AllFixtureAssignments.Select<FixtureAssignmentModelView, LinkModelView>((Func<FixtureAssignmentModelView, LinkModelView>) (fixtureAssignment =>
      {
        if (((SwitchLegModelView) fixtureAssignment.ParentModelView).IsAssignedToLink)
          return ((EnclosureDeviceModelView) ((SwitchLegModelView) fixtureAssignment.ParentModelView).SwitchLegControllerAssignedTo.ParentModelView).LinkToCommunicationsMasterDevice;
        return (LinkModelView) null;
      })).Distinct<LinkModelView>().ToList<LinkModelView>().ForEach((Action<LinkModelView>) (link =>
      {
        if (link == null)
          return;
        link.RecalculateBallast();
      }));
    }

    public string FixtureDescription
    {
      get => this.Fixture.FixtureDescription;
      set
      {
        // Writes only on a real change, then refreshes NameWithDescription, which includes the
        // description.
        if (!(this.Fixture.FixtureDescription != value))
          return;
        this.Fixture.FixtureDescription = value;
        this.OnPropertyChanged("NameWithDescription");
      }
    }

    public string NameWithDescription => this.Fixture.NameWithDescription;

    public IEnumerable<string> AvailableVoltageTypes
    {
      get
      {
        // When IsBelridorLight is true, the list is computed for this fixture; otherwise the
        // project-wide list is reused. The result is the sorted list's keys, so entries come out
        // in key order.
        SortedList<string, VoltageTypes> sortedList = this.IsBelridorLight ? DomainUtilityFunctions.GetCompatibleVoltageTypesForOblaniaFixtures(this.Fixture) : ProjectModelView.GetInstance.CompatibleVoltagesForOblaniaFixtures;
        return (IEnumerable<string>) sortedList.Keys;
      }
    }

    public ConfigurationValidationStatus? ValidationStatus
    {
      get
      {
        // Null when the fixture is not a configurable product; otherwise the validation status of
        // its configuration.
        return this.Fixture.IsConfigurableProduct ? new ConfigurationValidationStatus?(this.Fixture.ConfigurationInformation.ValidationStatus) : new ConfigurationValidationStatus?();
      }
    }

    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
      base.InitializeMyself(domainObject);
      // The base initialization runs first, so the domain object is in place before the ballast
      // pair is derived from it.
      this.LoadModelInterfaceInfoPair();
    }

    public void ResetOperatingModesToDefaultValue() => this.Fixture.ResetOperatingModesToDefaultValue();

    public List<FixtureAssignmentModelView> AllFixtureAssignments
    {
      get
      {
        // A new list is built on every read from the fixture's current assignments, so changing it
        // never affects the fixture.
        List<FixtureAssignmentModelView> fixtureAssignments = new List<FixtureAssignmentModelView>();
        foreach (FixtureAssignment allFixtureAssignment in this.Fixture.GetAllFixtureAssignments())
          fixtureAssignments.Add(FixtureAssignmentModelView.GetModelView(allFixtureAssignment));
        return fixtureAssignments;
      }
    }

    public IEnumerable<SmartLampModelView> AssociatedSmartLamps
    {
      get
      {
        // Each smart lamp's view is fetched from ModelViewCache lazily as the sequence is
        // enumerated.
        return this.Fixture.ObservableAssociatedSmartLamps.Select<SmartLampBase, SmartLampModelView>(new Func<SmartLampBase, SmartLampModelView>(ModelViewCache.GetModelView<SmartLampModelView>));
      }
    }

    public bool AreValidHeatCoolSetPoints(
      double heatSetPoint,
      double coolSetPoint,
      bool doesSetPointHaveMultiplyFactor = false)
    {
      return this.Fixture.AreValidHeatCoolSetPoints(heatSetPoint, coolSetPoint, doesSetPointHaveMultiplyFactor);
    }

    /// <summary>
    /// Only fluorescent load types get a pair. The filtered catalogue for the current wattage, lamp
    /// quantity, dimming range, lamp type and obsolete setting is searched first. If no entry
    /// matches but a ballast is set, a pair is built directly from the stored ballast and
    /// interface. Every other case clears the pair.
    /// </summary>
    private void LoadModelInterfaceInfoPair()
    {
      if (BallastCalculator.IsLoadTypeFluorescent(this.LoadType))
      {
        ProjectModelView instance = ProjectModelView.GetInstance;
        foreach (ModelInterfaceInfoPair matchBallast in BallastCalculator.GetFilteredBallastList(this.LoadType, (int) this.LampWattage, (int) this.LampQuantity, this.DimmingRange, this.FixtureLampType, instance.ShowObsoleteBallast))
        {
          // An entry matches on the same ballast and the same interface. An entry also matches
          // when no interface is stored, the load type is an eco-system load for QSGEco, and the
          // fixture is not yet assigned to a device.
          if (matchBallast.ModelInfo == this.BallastInfo && (matchBallast.InterfaceModelInfo == this.BallastInterface || this.BallastInterface == null && (this.LoadType.IsEcoSystemLoadForQSGEco() && !this.Fixture.IsFixtureAssignedToDevice())))
          {
            this.ModelInterfaceInfoPair = matchBallast;
            return;
          }
        }
        if (this.BallastInfo != null)
        {
          this.ModelInterfaceInfoPair = BallastCalculator.GetBallast(this.BallastInfo, this.BallastInterface, this.LoadType);
          return;
        }
      }
      // The cleared pair is assigned through the property, so the fixture's ballast and interface
      // are also set to null.
      this.ModelInterfaceInfoPair = (ModelInterfaceInfoPair) null;
    }

    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The base handler runs before the fan-out below.
      base.DomainObject_PropertyChanged(sender, e);
      if (e.PropertyName == "BallastInfo" || e.PropertyName == "BallastInterface")
      {
        // Skipped while EditModelInterfaceInfoPair is writing the ballast fields, so the pair
        // being applied is not rebuilt mid-update.
        if (!this.suppressModelInterfaceInfoPairUpdate)
          this.LoadModelInterfaceInfoPair();
      }
      // A group change alters how assignments group by fixture type and quantity, so every
      // assignment view refreshes those properties.
      if (e.PropertyName == "AssociatedFixtureGroup")
      {
        foreach (FixtureAssignmentModelView allFixtureAssignment in this.AllFixtureAssignments)
        {
          allFixtureAssignment.OnPropertyChanged("FixtureTypeAndQtyGroupingProperty");
          allFixtureAssignment.OnPropertyChanged("SwitchLegGroupModelView");
        }
      }
      switch (e.PropertyName)
      {
        // BallastInterface also triggered the pair reload above. Here each switch leg holding one
        // of this fixture's assignments refreshes its interfaces, collections and smart-load flag.
        case "BallastInterface":
          foreach (SwitchLeg belridorParent in this.Fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>().Select<SwitchLegFixtureAssignment, SwitchLeg>((Func<SwitchLegFixtureAssignment, SwitchLeg>) (fa => (SwitchLeg) fa.BelridorParent)))
          {
            SwitchLegModelView modelView = ModelViewCache.GetModelView<SwitchLegModelView>((IDomainObject) belridorParent);
            modelView.RefreshInterfacesAndCollections();
            modelView.OnPropertyChanged("IsSmartLoad");
          }
          this.OnPropertyChanged("AvailableIntegratedControls");
          break;
        // Load-type category changes alter visibility, wattage editability and product type.
        case "CurrentLoadTypePropertiesType":
          this.OnPropertyChanged("Visibility");
          this.OnPropertyChanged("IsWattageAndQuantityEditableFixture");
          this.OnPropertyChanged("FixtureProductType");
          break;
        case "FixtureControllerModelInfo":
          // Only assignments with a switch leg are told, because the single-fixture rule shows on
          // the leg.
          foreach (FixtureAssignmentModelView assignmentModelView in this.AllFixtureAssignments.Where<FixtureAssignmentModelView>((Func<FixtureAssignmentModelView, bool>) (fa => fa.SwitchLegModelView != null)))
            assignmentModelView.SwitchLegModelView.OnPropertyChanged("CanAllowSingleFixtureOnly");
          break;
        case "IsDeleted":
          // A deleted fixture's view leaves the cache, so later lookups do not return a stale
          // view.
          ModelViewCache.Remove(this);
          break;
        // Quantity and wattage read as 0 for non-lighting types, and ballast, controls and DALI
        // flags also depend on the load type, so all of them refresh.
        case "LoadType":
          this.OnPropertyChanged("LampQuantity");
          this.OnPropertyChanged("LampWattage");
          this.OnPropertyChanged("IsSmartLoadType");
          this.OnPropertyChanged("BallastInfo");
          this.OnPropertyChanged("AvailableIntegratedControls");
          this.OnPropertyChanged("FixtureControllerModelInfo");
          this.OnPropertyChanged("IsDaliCCTFixture");
          break;
        case "Name":
          this.OnPropertyChanged("NameWithDescription");
          break;
        case "Voltage":
          // Finds the remote zone control UIs of every zone this fixture's assignments reach. Each
          // parent is cast to ControlStationDeviceModelView and moved to a compatible model when
          // its model's voltage list lacks the new voltage.
          foreach (ZoneControlUIModelView cg in this.AllFixtureAssignments.Select<FixtureAssignmentModelView, IZonableModelView>((Func<FixtureAssignmentModelView, IZonableModelView>) (fixAssgn => (IZonableModelView) fixAssgn.ParentModelView)).Where<IZonableModelView>((Func<IZonableModelView, bool>) (z => z.AssociatedZone != null)).SelectMany<IZonableModelView, ZoneControlUIModelView>((Func<IZonableModelView, IEnumerable<ZoneControlUIModelView>>) (z => z.AssociatedZone.GetRemoteZoneControlUIs())))
          {
            ControlStationDeviceModelView associatedDevice = cg.ParentModelView as ControlStationDeviceModelView;
            if (!associatedDevice.ModelInfo.VoltageTypeList.Any<VoltageTypes>((Func<VoltageTypes, bool>) (voltagetype => voltagetype == this.Voltage)))
              associatedDevice.ChangeModelToCompatibleVoltage(this.Voltage);
          }
          // Switch legs then refresh their own Voltage display.
          foreach (SwitchLegFixtureAssignment belridorParent in this.Fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
            ModelViewCache.GetModelView<SwitchLegModelView>((IDomainObject) (SwitchLeg) (belridorParent).BelridorParent).OnPropertyChanged("Voltage");
          break;
        case "AvailableOperatingModes":
          this.OnPropertyChanged("OperatingModesWarning");
          break;
        case "AvailableFanSpeeds":
          this.OnPropertyChanged("FanSpeedsWarning");
          break;
        case "Size":
          this.OnPropertyChanged("FixtureSize");
          break;
        case "FixtureWattage":
          // Each smart lamp's TotalWattage depends on the fixture wattage, so each lamp's view is
          // notified.
          this.Fixture.GetSmartLamps().ForEach((Action<SmartLampBase>) (sl => ModelViewCache.GetModelView<SmartLampModelView>((IDomainObject) sl).OnPropertyChanged("TotalWattage")));
          break;
      }
    }

    public bool IsFixtureUsedWithMultipleFixtureQty()
    {
      return this.Fixture.IsFixtureUsedWithMultipleFixtureQty();
    }

    /// <summary>
    /// Static, so callers can check a load type and interface pair before any fixture view exists.
    /// </summary>
    public static bool CanAllowMultipleFixtures(LoadType loadType, ModelInfo ballastInterface)
    {
      return Fixture.CanAllowMultipleFixtureQuantity(loadType, ballastInterface);
    }

    private bool IsAssociatedWithPhantomHVACZone()
    {
      // True only when a zone is assigned and its object type is PhantomHVACZone.
      return this.AssignedZone != null && this.AssignedZone.ObjectType == ObjectType.PhantomHVACZone;
    }

    private void EditModelInterfaceInfoPair(ModelInterfaceInfoPair modelInterfacePair)
    {
      // Returns early for the same pair instance or while an update is already running. This stops
      // the reload in DomainObject_PropertyChanged from writing the pair again.
      if (this.ModelInterfaceInfoPair == modelInterfacePair || this.suppressModelInterfaceInfoPairUpdate)
        return;
      try
      {
        this.suppressModelInterfaceInfoPairUpdate = true;
        if (modelInterfacePair != null)
        {
          // The interface is written before the ballast, and a null pair clears both fields.
          this.Fixture.BallastInterface = modelInterfacePair.InterfaceModelInfo;
          this.Fixture.BallastInfo = modelInterfacePair.ModelInfo;
        }
        else
        {
          this.Fixture.BallastInterface = (ModelInfo) null;
          this.Fixture.BallastInfo = (ModelInfo) null;
        }
        // The cache is updated only after both fixture writes succeed; if one throws, the old pair
        // stays cached.
        this.modelInterfaceInfoPair = modelInterfacePair;
        this.OnPropertyChanged("ModelInterfaceInfoPair");
        this.OnPropertyChanged("SelectedBallast");
        this.OnPropertyChanged("SelectedBallastInterface");
        this.OnPropertyChanged("IsFixtureMountInterfacesAvailable");
        // BallastFactor is included because it follows the chosen ballast.
        this.OnPropertyChanged("BallastFactor");
      }
      finally
      {
        // The flag is cleared even when a write throws, so later ballast changes are not ignored.
        this.suppressModelInterfaceInfoPairUpdate = false;
      }
    }

    public void CalibrateSetPointsForCelsius(ref double heat, ref double cool)
    {
      this.Fixture.CalibrateSetPointsForCelsius(ref heat, ref cool);
    }

    public void CopyFixtureTo(FixtureModelView targetFixture)
    {
      this.Fixture.CopyFixtureTo(targetFixture.Fixture);
    }

    public ReadOnlyCollection<ModelInfo> GetFilteredBallastInterfaces()
    {
      // Requires a current pair with BallastInfo. It takes every interface the ballast supports,
      // then filters them by the project settings.
      return FixtureModelView.GetFilteredBallastInterfacesBasedOnProjectSetting(this.ModelInterfaceInfoPair.ModelInfo.BallastInfo.BallastInterfaceInfoList.Select<BallastInterfaceInfo, ModelInfo>((Func<BallastInterfaceInfo, ModelInfo>) (b => b.InterfaceModelInfo)).ToList<ModelInfo>());
    }

    public ReadOnlyCollection<ModelInfo> GetFilteredBallastInterfaces(
      InterfaceType interfaceType)
    {
      // Same as the overload above, but limited to interfaces the ballast supports for the given
      // interface type.
      return FixtureModelView.GetFilteredBallastInterfacesBasedOnProjectSetting(this.ModelInterfaceInfoPair.ModelInfo.BallastInfo.GetSupportedBallastInterfaceInfoList(interfaceType).Select<BallastInterfaceInfo, ModelInfo>((Func<BallastInterfaceInfo, ModelInfo>) (b => b.InterfaceModelInfo)).ToList<ModelInfo>());
    }

    private static ReadOnlyCollection<ModelInfo> GetFilteredBallastInterfacesBasedOnProjectSetting(
      List<ModelInfo> ballastInterfaces)
    {
      ProjectModelView projectMV = ProjectModelView.GetInstance;
      // An interface is kept only when it is allowed for the user channel and the project's
      // IsModelFiltered check also returns true.
      ballastInterfaces = ballastInterfaces.Where<ModelInfo>((Func<ModelInfo, bool>) (modelInfo => ProductInfoHelper.IsModelInfoAllowedForUserChannel(modelInfo) && projectMV.IsModelFiltered(modelInfo))).ToList<ModelInfo>();
      return ballastInterfaces.AsReadOnly();
    }

    public List<KeyValuePair<FixtureDimension, bool>> DimensionValues(
      FixtureDimensionType dimensionType,
      params FixtureFamily[] families)
    {
      return this.Fixture.GetAllPossibleDimensionValues(dimensionType, families).ToList<KeyValuePair<FixtureDimension, bool>>();
    }

    public List<FixtureDimension> GetDependentDimensionsThatNeedChange(
      FixtureDimension changedValue)
    {
      return this.Fixture.GetDependentDimensionsThatNeedChange(changedValue).ToList<FixtureDimension>();
    }

    public void UpdateFixtureWithLastUsedProperties()
    {
      this.Fixture.UpdateFixtureWithLastUsedProperties();
    }

    public void ToggleFanTypeBetweenGasAndNoFan()
    {
      // Gas becomes None with Always, and None becomes Gas with Auto and Low. Other fan types are
      // left unchanged. Setting AvailableFanSpeeds also refreshes FanSpeedsWarning.
      switch (this.FanType)
      {
        case FanType.Gas:
          this.FanType = FanType.None;
          this.AvailableFanSpeeds = FanSpeeds.Always;
          break;
        case FanType.None:
          this.FanType = FanType.Gas;
          this.AvailableFanSpeeds = FanSpeeds.Auto | FanSpeeds.Low;
          break;
      }
    }

    public Fixture DuplicateFixture()
    {
      // Pastes a copy into the fixture's current parent; the as-cast yields null if the pasted
      // object is not a Fixture.
      return this.Fixture.PasteObjectIn(this.Fixture.BelridorParent) as Fixture;
    }

    public bool IsDuplicateOf(FixtureModelView duplicateFixture)
    {
      return this.Fixture.IsCloneOf((DomainObjectBase) duplicateFixture.Fixture);
    }

    public void DeleteFixtureAndAssociatedLoadsFromProject()
    {
      this.Fixture.DeleteFixtureAndAssociatedLoadsFromProject();
    }

    public List<SwitchLegModelView> GetCustomizedOrLinkedSwitchLegs(bool isCustomized = false)
    {
      return this.Fixture.GetLinkedOrCustomSwitchLeg(isCustomized).Select<SwitchLeg, SwitchLegModelView>((Func<SwitchLeg, SwitchLegModelView>) (swl => ModelViewCache.GetModelView<SwitchLegModelView>((IDomainObject) swl))).ToList<SwitchLegModelView>();
    }

    public List<EmitterModelView> GetLinkedEmitters()
    {
      return this.Fixture.GetLinkedEmitter().Select<Emitter, EmitterModelView>((Func<Emitter, EmitterModelView>) (emitter => ModelViewCache.GetModelView<EmitterModelView>((IDomainObject) emitter))).ToList<EmitterModelView>();
    }

    public bool ValidateSetPoint(
      bool adjustTarget,
      int targetSetPoint,
      int negativeDeltaValue,
      int positiveDeltaValue)
    {
      return this.Fixture.ValidateSetPoint(adjustTarget, targetSetPoint, negativeDeltaValue, positiveDeltaValue);
    }

    public WhiteTuneFixtureType WhiteTuneFixtureType => this.Fixture.GetWhiteTuneFixtureType();

    public void ChangeZoneType(LoadType selectedLoadType)
    {
      this.Fixture.ChangeZoneType(selectedLoadType);
    }

    /// <summary>
    /// The constructor does no work; state is attached later through InitializeMyself.
    /// </summary>
    public FixtureModelView()
    {
    }
  }
}
