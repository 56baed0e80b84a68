/*
 * Keeps a lighting load's settings consistent and moves them to and from the project database.
 * Several property setters cascade into each other. Lamp quantity, lamp wattage, dimming range and
 * lamp type re-run UpdateBallast, and a new ballast or ballast interface re-runs
 * UpdateBallastDependentProperties. The shared suppressUpdateCall flag stops these cascades from
 * re-entering one another while one of them runs. WriteProperties and InitializeFromDatabase
 * persist the fields under different column names. IsValidForMergingInLoad, IsCloneOf,
 * CopySingleChildProperty and CopyProperties compare or transfer values between two instances.
 * Both transfer methods keep the ballast cascades from running while values are copied.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadTypeExtensionMethods;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// Lighting variant of the load-type properties attached to a Fixture. It reads load type,
  /// voltage and phase control from OwnerFixture and writes FixtureWattage back to it.
  /// </summary>
  internal class LightingLoadTypeProperties : LoadTypePropertiesBase
  {
    /// <summary>
    /// The default lamp life expectancy value.
    /// </summary>
    public const uint DefaultLampLifeExpectancy = 20000;
    /// <summary>
    /// Lower and upper bounds for lamp life expectancy values, paired with
    /// DefaultLampLifeExpectancy above.
    /// </summary>
    public const ushort LampLifeExpectancyMinValue = 1000;
    public const uint LampLifeExpectancyMaxValue = 65000;
    /// <summary>
    /// Ballast model, or null when the load type is not fluorescent or no ballast has been chosen.
    /// </summary>
    private ModelInfo ballastInfo = null;
    private ModelInfo ballastInterface = null;
    private BlankingPulse blankingPulse = BlankingPulse.BlankingPulse2;
    private BlipTimeOffset blipTimeOffset;
    private BlipWidth blipWidth = BlipWidth.BlipWidth2;
    private byte electronicBypassTime;
    private FrequencyFiltering frequencyFiltering = FrequencyFiltering.VariableFrequency;
    /// <summary>
    /// Starts at one lamp of zero watts, so a new fixture's computed wattage is 0 until a wattage
    /// is set.
    /// </summary>
    private uint lampQuantity = 1;
    private uint lampWattage = 0;
    private ModelInfo loadInterface = null;
    private uint loadInterfaceQuantity = 0;
    private bool softStart = false;
    private Slushing slushing;
    private SoftwarePll softwarePll;
    /// <summary>
    /// Re-entrancy guard shared by UpdateBallast, UpdateBallastDependentProperties and
    /// UpdateLoadDependentProperties. Each sets it true while it runs, so setters it calls that
    /// would start another cascade return at once. Each clears it again at the end.
    /// </summary>
    private bool suppressUpdateCall = false;
    private bool voltageCompensationAlgorithm = false;
    /// <summary>
    /// Always written as the VoltageCompensationDisabled column; no member of this class changes
    /// it.
    /// </summary>
    internal const bool VoltageCompensationDisabledDefault = false;
    /// <summary>
    /// Default dimmer range is 0 to 100. UpdateHighAndLowEnd recalculates both from product data,
    /// the ballast or the load type.
    /// </summary>
    private ushort lowEnd = 0;
    private ushort highEnd = 100;
    /// <summary>
    /// Protected so derived classes can change these defaults; SetHighEndLowEndForCCT replaces them
    /// with 1400 and 10000.
    /// </summary>
    protected ushort physicalLowEnd = 2700;
    protected ushort physicalHighEnd = 6000;
    /// <summary>
    /// Nullable because the database column may be empty; the property getter turns a null into the
    /// default on first read.
    /// </summary>
    protected uint? lampLifeExpectancy = DefaultLampLifeExpectancy;
    private byte absoluteMinimumLevel = 0;
    private DimmingRangeType dimmingRange = DimmingRangeType.Undefined;
    private float ballastFactor;
    private LampType lampType = LampType.Undefined;
    private int size;
    private FixtureDefaultControls defaultControls;
    private FixtureOptions options;
    private FixtureMountingType mountingType;
    private string productReferenceKey;
    public LightingLoadTypeProperties(Fixture fixture)
      : base(fixture)
    {
      // The ballast factor has no field initializer, so it takes the calculator's default here.
      ballastFactor = BallastCalculator.DefaultBallastFactorValue;
    }
    /// <summary>
    /// To Set the Higher end Low end Values for CCT
    /// </summary>
    public void SetHighEndLowEndForCCT()
    {
      // Writes the fields directly, so no PhysicalHighEnd or PhysicalLowEnd change notification is
      // raised.
      physicalHighEnd = 10000;
      physicalLowEnd = 1400;
    }
    public override LoadTypePropertiesType LoadTypePropertiesType
    {
      get { return LoadTypePropertiesType.Lighting; }
    }
    /// <summary>
    /// BallastUniqueID - unique ID by which the ballast is identified
    /// </summary>
    [I18NInformation(TextID.BallastInfo_Caption)]
    public ModelInfo BallastInfo
    {
      get { return ballastInfo; }
      internal set
      {
        // Setting the same reference again does nothing. Otherwise the ballast-dependent values
        // are recalculated before the change is announced, unless a cascade is already running.
        if (ballastInfo != value)
        {
          ballastInfo = value;
          UpdateBallastDependentProperties(false);
          LoadTypePropertyHasChanged("BallastInfo");
        }
      }
    }
    /// <summary>
    /// Property used to display Ballast Interface Name
    /// </summary>
    [I18NInformation(TextID.BallastInterface_DisplayName)]
    public ModelInfo BallastInterface
    {
      get { return ballastInterface; }
      internal set
      {
        // Same cascade as BallastInfo, because the interface also feeds GetValuesForBallast and
        // the high and low end lookup.
        if (ballastInterface != value)
        {
          ballastInterface = value;
          UpdateBallastDependentProperties(false);
          LoadTypePropertyHasChanged("BallastInterface");
        }
      }
    }

    /// <summary>
    /// This and the similar plain settings below only store a differing value and raise a change
    /// notification; they trigger no recalculation.
    /// </summary>
    public BlankingPulse BlankingPulse
    {
      get { return blankingPulse; }
      internal set
      {
        if (blankingPulse != value)
        {
          blankingPulse = value;
          LoadTypePropertyHasChanged("BlankingPulse");
        }
      }
    }
    public BlipTimeOffset BlipTimeOffset
    {
      get { return blipTimeOffset; }
      internal set
      {
        if (blipTimeOffset != value)
        {
          blipTimeOffset = value;
          LoadTypePropertyHasChanged("BlipTimeOffset");
        }
      }
    }
    public BlipWidth BlipWidth
    {
      get { return blipWidth; }
      internal set
      {
        if (blipWidth != value)
        {
          blipWidth = value;
          LoadTypePropertyHasChanged("BlipWidth");
        }
      }
    }
    public byte ElectronicBypassTime
    {
      get { return electronicBypassTime; }
      internal set
      {
        if (electronicBypassTime != value)
        {
          electronicBypassTime = value;
          LoadTypePropertyHasChanged("ElectronicBypassTime");
        }
      }
    }
    public FrequencyFiltering FrequencyFiltering
    {
      get { return frequencyFiltering; }
      internal set
      {
        if (frequencyFiltering != value)
        {
          frequencyFiltering = value;
          LoadTypePropertyHasChanged("FrequencyFiltering");
        }
      }
    }
    /// <summary>
    /// Lamp Count per Fixture - used to calculate fixture wattage
    /// </summary>
    public uint LampQuantity
    {
      get { return lampQuantity; }
      internal set
      {
        // The fixture wattage is recalculated first so listeners see it in step. Example: 2 lamps
        // at 32 W give 64 W. UpdateBallast then re-filters the ballast list with the new lamp
        // count.
        if (lampQuantity != value)
        {
          lampQuantity = value;
          OwnerFixture.FixtureWattage = LampQuantity * LampWattage;
          UpdateBallast();
          LoadTypePropertyHasChanged("LampQuantity");
        }
      }
    }
    /// <summary>
    /// Wattage per lamp - used to calculate fixture wattage.
    /// </summary>
    public uint LampWattage
    {
      get { return lampWattage; }
      internal set
      {
        if (lampWattage != value)
        {
          // Mirrors LampQuantity: updates FixtureWattage, then reselects the ballast, since
          // wattage is one of the ballast filter inputs.
          lampWattage = value;
          OwnerFixture.FixtureWattage = LampQuantity * LampWattage;
          UpdateBallast();
          LoadTypePropertyHasChanged("LampWattage");
        }
      }
    }
    /// <summary>
    /// Load interface of the load.
    /// </summary>
    public ModelInfo LoadInterface
    {
      get { return loadInterface; }
      internal set
      {
        if (loadInterface != value)
        {
          loadInterface = value;
          LoadTypePropertyHasChanged("LoadInterface");
        }
      }
    }
    /// <summary>
    /// Load interface quantity - used to calculate ballast quantity.
    /// </summary>
    public uint LoadInterfaceQuantity
    {
      get { return loadInterfaceQuantity; }
      internal set
      {
        if (loadInterfaceQuantity != value)
        {
          loadInterfaceQuantity = value;
          LoadTypePropertyHasChanged("LoadInterfaceQuantity");
        }
      }
    }
    public Slushing Slushing
    {
      get { return slushing; }
      internal set
      {
        if (slushing != value)
        {
          slushing = value;
          LoadTypePropertyHasChanged("Slushing");
        }
      }
    }
    public bool SoftStart
    {
      get { return softStart; }
      internal set
      {
        if (softStart != value)
        {
          softStart = value;
          LoadTypePropertyHasChanged("SoftStart");
        }
      }
    }
    public SoftwarePll SoftwarePll
    {
      get { return softwarePll; }
      internal set
      {
        if (softwarePll != value)
        {
          softwarePll = value;
          LoadTypePropertyHasChanged("SoftwarePll");
        }
      }
    }

    /// <summary>
    /// Voltage compensation algorithm - automatic load compensation, used only on electronic low voltage (ELV).
    /// </summary>
    [I18NInformation(TextID.VoltageCompensationAlgorithm_Caption)]
    public bool VoltageCompensationAlgorithm
    {
      get { return voltageCompensationAlgorithm; }
      internal set
      {
        if (voltageCompensationAlgorithm != value)
        {
          voltageCompensationAlgorithm = value;
          LoadTypePropertyHasChanged("VoltageCompensationAlgorithm");
        }
      }
    }
    [I18NInformation(TextID.DimmingRange_Display_Name)]
    public DimmingRangeType DimmingRange
    {
      get { return dimmingRange; }
      internal set
      {
        // Dimming range filters the ballast list, so a change may select another ballast.
        if (dimmingRange != value)
        {
          dimmingRange = value;
          UpdateBallast();
          LoadTypePropertyHasChanged("DimmingRange");
        }
      }
    }

    public LampType FixtureLampType
    {
      get { return lampType; }
      internal set
      {
        // Lamp type is also a ballast filter input, hence the UpdateBallast call.
        if (lampType != value)
        {
          lampType = value;
          UpdateBallast();
          LoadTypePropertyHasChanged("FixtureLampType");
        }
      }
    }

    public float BallastFactor
    {
      get { return ballastFactor; }
      internal set
      {
        // Exact float comparison; any difference at all counts as a change.
        if (ballastFactor != value)
        {
          ballastFactor = value;
          LoadTypePropertyHasChanged("BallastFactor");
        }
      }
    }

    public byte AbsoluteMinimumLevel
    {
      get { return absoluteMinimumLevel; }
      internal set
      {
        if (absoluteMinimumLevel != value)
        {
          absoluteMinimumLevel = value;
          LoadTypePropertyHasChanged("AbsoluteMinimumLevel");
        }
      }
    }

    /// <summary>
    /// Low END value of a dimmer 
    /// </summary>
    public ushort LowEnd
    {
      get { return lowEnd; }
      internal set
      {
        if (lowEnd != value)
        {
          lowEnd = value;
          LoadTypePropertyHasChanged("LowEnd");
        }
      }
    }

    /// <summary>
    /// High END value of a dimmer 
    /// </summary>
    public ushort HighEnd
    {
      get { return highEnd; }
      internal set
      {
        if (highEnd != value)
        {
          highEnd = value;
          LoadTypePropertyHasChanged("HighEnd");
        }
      }
    }

    /// <summary>
    /// Physical Low End value of a CCT load
    /// </summary>
    public ushort PhysicalLowEnd
    {
      get { return physicalLowEnd; }
      // Public setter, unlike most properties here, which are internal.
      set
      {
        if (physicalLowEnd != value)
        {
          physicalLowEnd = value;
          LoadTypePropertyHasChanged("PhysicalLowEnd");
        }
      }
    }

    /// <summary>
    /// Physical HIGH End value of a dimmer 
    /// </summary>
    public ushort PhysicalHighEnd
    {
      get { return physicalHighEnd; }
      set
      {
        if (physicalHighEnd != value)
        {
          physicalHighEnd = value;
          LoadTypePropertyHasChanged("PhysicalHighEnd");
        }
      }
    }

    /// <summary>
    /// The Size ID
    /// </summary>
    public int Size
    {
      get
      {
        return size;
      }
      internal set
      {
        // Size announces its change through the virtual OnSizeUpdated instead of calling
        // LoadTypePropertyHasChanged directly.
        if (size != value)
        {
          size = value;
          OnSizeUpdated();
        }
      }
    }

    /// <summary>
    /// The fixture's edit of its size (Fixture.SetPropertyInternal, "FixtureSize") goes through here:
    /// returns the previous value for Size, and null for any other property name, which is ignored.
    /// </summary>
    internal object SetPropertyInternal(string propertyName, object propertyValue)
    {
      object oldValue = null;
      if (propertyName == nameof(Size))
      {
        oldValue = Size;
        Size = Convert.ToInt32(propertyValue);
      }
      return oldValue;
    }

    /// <summary>
    /// The Default Controls property to be set from the fixture dimension.
    /// </summary>
    public FixtureDefaultControls DefaultControls
    {
      get
      {
        return defaultControls;
      }
      internal set
      {
        if (defaultControls != value)
        {
          defaultControls = value;
          LoadTypePropertyHasChanged("DefaultControls");
        }
      }
    }

    /// <summary>
    /// The options property to be set from the fixture dimension.
    /// </summary>
    public FixtureOptions Options
    {
      get { return options; }
      internal set
      {
        if (options != value)
        {
          options = value;
          LoadTypePropertyHasChanged("Options");
        }
      }
    }

    /// <summary>
    /// The mouning type property to be set from the fixture dimension.
    /// </summary>
    public FixtureMountingType MountingType
    {
      get { return mountingType; }
      internal set
      {
        if (mountingType != value)
        {
          mountingType = value;
          LoadTypePropertyHasChanged("MountingType");
        }
      }
    }
    /// <summary>
    /// Lamp life expectancy for AY ballast.
    /// </summary>
    public uint? LampLifeExpectancy
    {
      get
      {
        // Lazily replaces a null loaded from the database with the default and stores it, so from
        // the first read on the field holds a value.
        if (lampLifeExpectancy == null)
        {
          lampLifeExpectancy = DefaultLampLifeExpectancy;
        }

        return lampLifeExpectancy.Value;
      }

      internal set
      {
        // Nullable comparison: going from null to a value counts as a change.
        if (lampLifeExpectancy != value)
        {
          lampLifeExpectancy = value;
          LoadTypePropertyHasChanged("LampLifeExpectancy");
        }
      }
    }
    public string ProductReferenceKey
    {
      get { return productReferenceKey; }
      set
      {
        if (productReferenceKey != value)
        {
          productReferenceKey = value;
          LoadTypePropertyHasChanged("ProductReferenceKey");
        }
      }
    }
    /// <summary>
    /// Derived classes that override this take over raising the Size change notification.
    /// </summary>
    protected virtual void OnSizeUpdated()
    {
      LoadTypePropertyHasChanged("Size");
    }
    /// <summary>
    /// Lets CopySingleChildProperty switch off the target instance's cascades while it copies into
    /// it.
    /// </summary>
    private void SetSuppressUpdateCall(bool suppress)
    {
      suppressUpdateCall = suppress;
    }
    internal override void WriteProperties(IWriter writer)
    {
      // Columns that belong to other load kinds are written as zero or false, so every row carries
      // the full column set.
      writer.Write("DefaultPulseTime", (uint)0);
      writer.Write("NormalState", (byte)0);
      writer.Write("ContactClosureOutputType", (byte)0);
      writer.Write("HardStart", false);
      writer.Write("InterlockDelay", (byte)0);
      writer.Write("JogTime", (byte)0);
      writer.Write("JogToLatchTime", (byte)0);
      writer.Write("TimeToOff", (byte)0);

      // Model references are stored by Id, and a missing model is stored as a null int.
      if (BallastInfo != null)
      {
        writer.Write("BallastInfoId", BallastInfo.Id);
      }
      else
      {
        writer.Write("BallastInfoId", (int?)null);
      }

      if (BallastInterface != null)
      {
        writer.Write("BallastInterfaceId", BallastInterface.Id);
      }
      else
      {
        writer.Write("BallastInterfaceId", (int?)null);
      }

      writer.Write("BlankingPulse", (byte)BlankingPulse);
      writer.Write("BlipTimeOffset", (byte)BlipTimeOffset);
      writer.Write("BlipWidth", (byte)BlipWidth);
      writer.Write("ElectronicBypassTime", ElectronicBypassTime);
      writer.Write("FrequencyFiltering", (byte)FrequencyFiltering);
      writer.Write("LampQuantity", LampQuantity);
      writer.Write("LampWattage", LampWattage);

      if (LoadInterface != null)
      {
        writer.Write("LoadInterfaceId", LoadInterface.Id);
      }
      else
      {
        writer.Write("LoadInterfaceId", (int?)null);
      }

      writer.Write("LoadInterfaceQuantity", LoadInterfaceQuantity);
      writer.Write("SoftStart", SoftStart);
      // Phase control is held by the owning fixture, not by this object.
      writer.Write("PhaseControl", OwnerFixture.GetPhaseControl());
      writer.Write("Slushing", (byte)Slushing);
      writer.Write("SoftwarePll", (byte)SoftwarePll);
      writer.Write("VoltageCompensationAlgorithm", VoltageCompensationAlgorithm);
      writer.Write("VoltageCompensationDisabled", VoltageCompensationDisabledDefault);
      // Uses the effective end values, so 0-10 V loads save their load type's allowed limits
      // instead of the stored LowEnd and HighEnd. The value is cast to a byte column.
      writer.Write("LowEnd", (byte)GetLowEndValue());
      writer.Write("HighEnd", (byte)GetHighEndValue());
      writer.Write("PhysicalLowEnd", PhysicalLowEnd);
      writer.Write("PhysicalHighEnd", PhysicalHighEnd);
      writer.Write("AbsoluteMinimumLevel", AbsoluteMinimumLevel);
      writer.Write("FixtureLampType", (byte)FixtureLampType);
      writer.Write("DimmingRange", (byte)DimmingRange);
      writer.WriteDouble("BallastFactor", BallastFactor);

      writer.Write("SizeID", (int?)Size);
      // The three fixture descriptors are only meaningful when the object type carries fixture
      // info; otherwise 0 is stored for each.
      if (OwnerFixture.ObjectType.HasFixtureInfo())
      {
        writer.Write("DefaultControlsID", (uint)DefaultControls.ID);
        writer.Write("MountingTypeID", (uint)MountingType.ID);
        writer.Write("OptionsID", (uint)Options.ID);
      }
      else
      {
        writer.Write("DefaultControlsID", 0u);
        writer.Write("MountingTypeID", 0u);
        writer.Write("OptionsID", 0u);
      }

      // Goes through the getter, so a null field is saved as DefaultLampLifeExpectancy.
      writer.Write("LampLifeExpectancy", LampLifeExpectancy);
      writer.Write("ProductReferenceKey", ProductReferenceKey);

      // The remaining load-type families are filled with their null values so their columns exist
      // in this row too.
      HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);
      writer.Write("JogTypeDistance", (byte)0);
      QSShadeLoadTypeProperties.WriteNullProperties(writer);
      VenetianBlindLoadTypeProperties.WriteNullProperties(writer);
      // This class reports Lighting, so the Oblania columns are written as nulls unless a derived
      // class reports Oblania.
      if (LoadTypePropertiesType != LoadTypePropertiesType.Oblania)
      {
        OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);
      }
    }
    /// <summary>
    /// Assigns the backing fields directly, so loading raises no change notifications and runs no
    /// ballast or wattage recalculation. It reads the Fl-prefixed column names, which differ from
    /// the names WriteProperties uses.
    /// </summary>
    internal override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      // A null id column leaves the model null; otherwise the id is resolved through the
      // model-info controller.
      if (reader.GetUInt32("FlBallastInfoModelInfoID") != null)
      {
        ballastInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("FlBallastInfoModelInfoID"));
      }
      else
      {
        ballastInfo = null;
      }

      if (reader.GetUInt32("FlBallastInterfaceModelInfoID") != null)
      {
        ballastInterface = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("FlBallastInterfaceModelInfoID"));
      }
      else
      {
        ballastInterface = null;
      }

      blankingPulse = (BlankingPulse)reader.GetByte("FlBlankingPulse");
      blipTimeOffset = (BlipTimeOffset)reader.GetByte("FlBlipTimeOffset");
      blipWidth = (BlipWidth)reader.GetByte("FlBlipWidth");
      electronicBypassTime = reader.GetByte("FlElectronicBypassTime");
      frequencyFiltering = (FrequencyFiltering)reader.GetByte("FlFrequencyFiltering");

      if (reader.GetUInt32("FlLoadInterfaceModelInfoID") != null)
      {
        loadInterface = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("FlLoadInterfaceModelInfoID"));
      }
      else
      {
        loadInterface = null;
      }

      lampQuantity = reader.GetNotNullUInt32("FlLampQuantity");
      lampWattage = reader.GetNotNullUInt32("FlLampWattage");
      loadInterfaceQuantity = reader.GetNotNullUInt32("FlLoadInterfaceQuantity");
      slushing = (Slushing)reader.GetByte("FlSlushing");
      softStart = reader.GetBool("FlSoftstart");
      softwarePll = (SoftwarePll)reader.GetByte("FlSoftwarePll");
      // The stored byte becomes true for any non-zero value.
      voltageCompensationAlgorithm = System.Convert.ToBoolean(reader.GetByte("FlVoltageCompensationAlgorithm"));
      dimmingRange = (DimmingRangeType)reader.GetByte("FlDimmingRange");
      lampType = (LampType)reader.GetByte("FlLampType");
      ballastFactor = (float)reader.GetDouble("FlBallastFactor");
      lowEnd = reader.GetNotNullUInt16("FlLowEnd");
      highEnd = reader.GetNotNullUInt16("FlHighEnd");
      physicalLowEnd = reader.GetNotNullUInt16("FlPhysicalLowEnd");
      physicalHighEnd = reader.GetNotNullUInt16("FlPhysicalHighEnd");
      absoluteMinimumLevel = reader.GetByte("FlAbsoluteMinimumLevel");
      size = reader.GetNotNullInt32("SizeID");

      // Without fixture info these three fields keep whatever values they already had.
      if (OwnerFixture.ObjectType.HasFixtureInfo())
      {
        defaultControls = FixtureDefaultControls.FromID(reader.GetNotNullInt32("DefaultControlsID"));
        mountingType = FixtureMountingType.FromID(reader.GetNotNullInt32("MountingTypeID"));
        options = FixtureOptions.FromID(reader.GetNotNullInt32("OptionsID"));
      }

      // May load null; the LampLifeExpectancy getter replaces it with the default.
      lampLifeExpectancy = reader.GetUInt32("LampLifeExpectancy");
      productReferenceKey = reader.GetString("ProductReferenceKey");
    }

    /// <summary>
    /// Writes the lighting columns for a row whose load is not lighting. Everything is zero, null
    /// or a default except the phase control passed in. The column names and order match the
    /// instance WriteProperties.
    /// </summary>
    internal static void WriteProperties(IWriter writer, byte phaseControlValue)
    {
      writer.Write("BallastInfoId", (int?)null);
      writer.Write("BallastInterfaceId", (int?)null);
      writer.Write("BlankingPulse", (byte)0);
      writer.Write("BlipTimeOffset", (byte)0);
      writer.Write("BlipWidth", (byte)0);
      writer.Write("ElectronicBypassTime", (byte)0);
      writer.Write("FrequencyFiltering", (byte)0);
      writer.Write("LampQuantity", 0u);
      writer.Write("LampWattage", 0u);
      writer.Write("LoadInterfaceId", (int?)null);
      writer.Write("LoadInterfaceQuantity", 0u);
      writer.Write("SoftStart", false);
      writer.Write("PhaseControl", phaseControlValue);
      writer.Write("Slushing", (byte)0);
      writer.Write("SoftwarePll", (byte)0);
      writer.Write("VoltageCompensationAlgorithm", (byte)0);
      writer.Write("VoltageCompensationDisabled", VoltageCompensationDisabledDefault);
      writer.Write("LowEnd", (byte)0);
      writer.Write("HighEnd", (byte)0);
      writer.Write("PhysicalLowEnd", (ushort)0);
      writer.Write("PhysicalHighEnd", (ushort)0);
      writer.Write("AbsoluteMinimumLevel", (byte)0);
      writer.Write("FixtureLampType", (byte)LampType.Undefined);
      writer.Write("DimmingRange", (byte)DimmingRangeType.Undefined);
      writer.WriteDouble("BallastFactor", BallastCalculator.DefaultBallastFactorValue);
      writer.Write("SizeID", 0u);
      writer.Write("DefaultControlsID", 0u);
      writer.Write("MountingTypeID", 0u);
      writer.Write("OptionsID", 0u);
      writer.Write("LampLifeExpectancy", 0u);
      writer.Write("ProductReferenceKey", (string)null);
    }
    /// <summary>
    /// The argument must be a LightingLoadTypeProperties; the cast throws otherwise. Only settings
    /// that block a merge are compared; lamp count, wattage and end values are not. Some mismatches
    /// are reported by localized display name and the rest by their property name. The method
    /// returns true only when the list is empty.
    /// </summary>
    internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out IReadOnlyList<string> mismatchedProperties)
    {
      LightingLoadTypeProperties lighting = ((LightingLoadTypeProperties)(loadTypePropertiesBase));
      List<string> misMatchedPropertyNames = new List<string>();

      if (lighting.BallastInfo != BallastInfo)
      {
        misMatchedPropertyNames.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(LightingLoadTypeProperties), "BallastInfo"));
      }

      if (lighting.BallastInterface != BallastInterface)
      {
        misMatchedPropertyNames.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(LightingLoadTypeProperties), "BallastInterface"));
      }

      if (lighting.BlankingPulse != BlankingPulse)
      {
        misMatchedPropertyNames.Add("BlankingPulse");
      }

      if (lighting.BlipTimeOffset != BlipTimeOffset)
      {
        misMatchedPropertyNames.Add("BlipTimeOffset");
      }

      if (lighting.BlipWidth != BlipWidth)
      {
        misMatchedPropertyNames.Add("BlipWidth");
      }

      if (lighting.DimmingRange != DimmingRange)
      {
        misMatchedPropertyNames.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(LightingLoadTypeProperties), "DimmingRange"));
      }

      if (lighting.FrequencyFiltering != FrequencyFiltering)
      {
        misMatchedPropertyNames.Add("FrequencyFiltering");
      }

      if (lighting.Slushing != Slushing)
      {
        misMatchedPropertyNames.Add("Slushing");
      }

      if (lighting.SoftStart != SoftStart)
      {
        misMatchedPropertyNames.Add("SoftStart");
      }

      if (lighting.SoftwarePll != SoftwarePll)
      {
        misMatchedPropertyNames.Add("SoftwarePll");
      }

      if (lighting.VoltageCompensationAlgorithm != VoltageCompensationAlgorithm)
      {
        misMatchedPropertyNames.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(LightingLoadTypeProperties), "VoltageCompensationAlgorithm"));
      }

      // Phase control is compared only for non-switched load types, and it is read from each
      // instance's own owning fixture.
      if ((!OwnerFixture.LoadType.IsLoadTypeSwitched()) && (lighting.OwnerFixture.PhaseControl != OwnerFixture.PhaseControl))
      {
        misMatchedPropertyNames.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(Fixture), "PhaseControl"));
      }

      mismatchedProperties = misMatchedPropertyNames;
      return (misMatchedPropertyNames.Count == 0);
    }

    /// <summary>
    /// For load types controlled by 0-10 V, the stored LowEnd is ignored and the load type's
    /// minimum allowable low end is returned. Example: a LowEnd of 20 on such a load is saved as
    /// that minimum instead of 20.
    /// </summary>
    internal ushort GetLowEndValue()
    {
      ushort returnLowEnd = LowEnd;
      if (LoadTypeReference.Instance.GetControlTypeForGivenLoadType(OwnerFixture.LoadType) == ControlType.ZeroTenVolts)
      {
        returnLowEnd = LoadTypeDefaultValues.GetMinAllowableLowEnd(OwnerFixture.LoadType);
      }

      return returnLowEnd;
    }

    /// <summary>
    /// Counterpart of GetLowEndValue: 0-10 V load types report their maximum allowable high end.
    /// </summary>
    internal ushort GetHighEndValue()
    {
      ushort returnHighEnd = HighEnd;
      if (LoadTypeReference.Instance.GetControlTypeForGivenLoadType(OwnerFixture.LoadType) == ControlType.ZeroTenVolts)
      {
        returnHighEnd = LoadTypeDefaultValues.GetMaxAllowableHighEnd(OwnerFixture.LoadType);
      }

      return returnHighEnd;
    }

    /// <summary>
    /// Picks a ballast that fits the current lamp wattage, quantity, dimming range, lamp type and
    /// fixture voltage. While it runs the guard is set. So when it assigns BallastInfo or
    /// BallastInterface, those setters skip UpdateBallastDependentProperties and only raise change
    /// notifications.
    /// </summary>
    internal void UpdateBallast()
    {
      if (!suppressUpdateCall)
      {
        suppressUpdateCall = true;
        bool ballastExists = false;
        ReadOnlyCollection<ModelInterfaceInfoPair> validBallastList = null;
        ModelInterfaceInfoPair ballastToAssign = null;

        // Only fluorescent load types use ballasts; every other type has both ballast fields
        // cleared at the end.
        if (BallastCalculator.IsLoadTypeFluorescent(OwnerFixture.LoadType))
        {
          Project currentProject = Project.Fetch();
          validBallastList = BallastCalculator.GetFilteredBallastList(OwnerFixture.LoadType, (int)LampWattage, (int)LampQuantity, DimmingRange,
              FixtureLampType, OwnerFixture.Voltage, currentProject.ShowObsoleteBallast);

          // An existing ballast is kept when it is still in the filtered list, matched by model
          // Id.
          if (BallastInfo != null)
          {
            foreach (ModelInterfaceInfoPair modelInfoPair in validBallastList)
            {
              if (BallastInfo.Id == modelInfoPair.ModelInfo.Id)
              {
                ballastExists = true;
                ballastToAssign = modelInfoPair;
                break;
              }
            }
          }

          // Otherwise the calculator's smart choice is used; if it returns none, the first entry
          // of the filtered list is taken. An empty list leaves ballastToAssign null, so the later
          // steps are skipped.
          if (!ballastExists && (validBallastList != null) && (validBallastList.Count > 0))
          {
            ModelInterfaceInfoPair smartBallast = BallastCalculator.GetSmartBallast(validBallastList, OwnerFixture.LoadType);
            if (smartBallast != null)
            {
              ballastToAssign = smartBallast;
              BallastInfo = ballastToAssign.ModelInfo;
            }
            else
            {
              BallastInfo = validBallastList[0].ModelInfo;
              ballastToAssign = validBallastList[0];
            }
          }

          if (ballastToAssign != null)
          {
            int lampWattageResult = (int)LampWattage;
            int lampQuantityResult = (int)LampQuantity;
            DimmingRangeType dimmingRangeResult = DimmingRange;
            LampType lampTypeResult = lampType;
            float ballastFactorResult = BallastFactor;
            // Only the ballast factor from this call is applied; the other ref results stay in
            // locals and are discarded.
            BallastCalculator.GetValuesForBallast(ballastToAssign, OwnerFixture.LoadType, ref lampWattageResult, ref lampQuantityResult, ref dimmingRangeResult,
                ref lampTypeResult, ref ballastFactorResult);

            BallastFactor = ballastFactorResult;
          }

          // Keeps the current interface when the chosen ballast lists it. A null BallastInterface
          // never matches, so a freshly chosen ballast always brings the interface paired with it.
          if ((ballastToAssign != null) && (BallastInfo.BallastInfo.BallastInterfaceInfoList.FirstOrDefault(b => b.InterfaceModelInfo.Equals(BallastInterface)) == null))
          {
            BallastInterface = ballastToAssign.InterfaceModelInfo;
          }
          else if (!OwnerFixture.LoadType.SupportsBallastInterfaces() &&
                   ((!OwnerFixture.LoadType.IsEcoSystemLoadForQSGEco()) || OwnerFixture.BallastInterface.EnclosureDeviceInfo.IsFixtureMount))
          {
            BallastInterface = null;
          }
        }
        else
        {
          BallastInterface = null;
          BallastInfo = null;
        }

        suppressUpdateCall = false;
      }
    }

    /// <summary>
    /// Derives dimming range, lamp type, lamp quantity, possibly lamp wattage, and the ballast
    /// factor from the chosen ballast, then recalculates the high and low ends. Setters it calls
    /// would normally start UpdateBallast, but the guard stops them. With force false, nothing is
    /// recalculated when the ballast is the load type's default one.
    /// </summary>
    internal void UpdateBallastDependentProperties(bool forceUpdateBallastDependentProperties = false)
    {
      if (!suppressUpdateCall)
      {
        this.suppressUpdateCall = true;
        int lampQuantityResult = (int)this.LampQuantity;
        DimmingRangeType dimmingRangeResult = this.DimmingRange;
        LampType lampTypeResult = this.FixtureLampType;
        LoadType loadType = this.OwnerFixture.LoadType;
        float ballastFactorResult = BallastCalculator.DefaultBallastFactorValue;
        if (BallastCalculator.IsLoadTypeFluorescent(loadType) && this.BallastInfo != null)
        {
          bool getValuesForBallast = true;
          // Only an unspecified ballast passes the current lamp wattage to the calculator; any
          // other ballast starts from 0 and gets its wattage from the calculator.
          int lampWattageSignal = this.BallastInfo.BallastInfo.IsUnspecifiedBallast ? ((int)this.LampWattage) : 0;
          ModelInterfaceInfoPair defaultBallastProperties = BallastCalculator.GetDefaultBallastForLoadType(loadType);
          if (!forceUpdateBallastDependentProperties && defaultBallastProperties != null && defaultBallastProperties.ModelInfo.Id == this.BallastInfo.Id)
            getValuesForBallast = false;
          if (getValuesForBallast)
          {
            BallastCalculator.GetValuesForBallast(this.BallastInfo.Id, this.BallastInterface == null ? 0U : this.BallastInterface.Id, loadType, ref lampWattageSignal, ref lampQuantityResult, ref dimmingRangeResult, ref lampTypeResult, ref ballastFactorResult);
            this.DimmingRange = dimmingRangeResult;
            this.FixtureLampType = lampTypeResult;
            this.LampQuantity = (uint)lampQuantityResult;
            int minFixtureWattage = BallastCalculator.GetMinFixtureWattage(this.BallastInfo.Id, ref lampWattageSignal, ref lampQuantityResult, ref dimmingRangeResult, ref lampTypeResult);
            // Lamp wattage is replaced only for non-color-temperature loads. It changes when the
            // calculated value is below the current wattage, or the current wattage is below the
            // minimum fixture wattage. Example: a calculated 28 with a current 32 sets 28.
            if (!this.OwnerFixture.LoadType.IsColorTempLoad() && (lampWattageSignal < (long)this.LampWattage || (long)this.LampWattage < minFixtureWattage))
              this.LampWattage = (uint)lampWattageSignal;
            this.BallastFactor = ballastFactorResult;
          }
        }
        else
        {
          // Without a fluorescent ballast these receive their own current values, so they stay
          // unchanged.
          this.DimmingRange = dimmingRangeResult;
          this.FixtureLampType = lampTypeResult;
        }
        // In the non-recalculated paths the ballast factor returns to the calculator default.
        this.BallastFactor = ballastFactorResult;
        this.UpdateHighAndLowEnd(loadType);
        this.suppressUpdateCall = false;
      }
    }

    /// <summary>
    /// The end values come from the first available source. Product data overrides are used only
    /// when both are present. Otherwise the chosen ballast and interface pair is used, and failing
    /// that the load type's defaults.
    /// </summary>
    private void UpdateHighAndLowEnd(LoadType loadType)
    {
      var prodDataHighEnd = ProductInfo.Instance.GetProductOverriddenHighEnd(loadType);
      var prodDataLowEnd = ProductInfo.Instance.GetProductOverriddenLowEnd(loadType);
      if (prodDataHighEnd != null && prodDataLowEnd != null)
      {
        HighEnd = prodDataHighEnd.Value;
        LowEnd = prodDataLowEnd.Value;
      }
      else if (BallastInfo != null && BallastInterface != null)
      {
        HighEnd = LoadTypeDefaultValues.GetHighEnd(BallastInterface, BallastInfo);
        LowEnd = LoadTypeDefaultValues.GetLowEnd(BallastInterface, BallastInfo);
      }
      else
      {
        HighEnd = LoadTypeDefaultValues.GetHighEnd(loadType);
        ushort lowEnd = LoadTypeDefaultValues.GetLowEnd(loadType);

        // convert DimmingRange enum value to string and remove '%' char to get a double value
        if (DimmingRange != DimmingRangeType.Undefined)
        {
          var dimmingRangeValue = System.Convert.ToDouble(BelridorEnum.GetValueString(DimmingRange).Replace(I18NUtilities.PercentSymbol, " "));

          // The default low end is raised to the dimming range percentage, rounded up, when it is
          // lower. Example: a default of 1 and a range string of 10% give a low end of 10. A
          // default of 15 with the same range stays 15.
          lowEnd = ((lowEnd < dimmingRangeValue) ? System.Convert.ToUInt16(System.Math.Ceiling(dimmingRangeValue)) : lowEnd);
        }

        LowEnd = lowEnd;
      }
    }

    /// <summary>
    /// Resets the lighting settings after the owning fixture's load type changes, then reapplies
    /// ballast, end values, taper limits, slushing, soft start and phase control. Derived classes
    /// may override it.
    /// </summary>
    internal virtual void UpdateLoadDependentProperties(PhaseControl? phaseControl)
    {
      if (!suppressUpdateCall)
      {
        suppressUpdateCall = true;
        LoadType loadType = OwnerFixture.LoadType;

        // Lamp type is cleared for non-fluorescent loads, and for LED loads on objects without
        // fixture info.
        if (!BallastCalculator.IsLoadTypeFluorescent(loadType)
          || (!OwnerFixture.ObjectType.HasFixtureInfo() && loadType.IsLEDLoadType()))
        {
          FixtureLampType = LampType.Undefined;
        }

        BallastFactor = BallastCalculator.DefaultBallastFactorValue;
        // The guard is released before UpdateBallast, because UpdateBallast does nothing while it
        // is set. From here on the setters below run their normal cascades.
        suppressUpdateCall = false;
        UpdateBallast();

        // An unspecified ballast keeps its current dependent values. Any other ballast has them
        // recalculated, and force makes this happen even for the default ballast.
        if (BallastInfo != null && (!BallastInfo.BallastInfo.IsUnspecifiedBallast))
        {
          UpdateBallastDependentProperties(true);
        }

        // set default ballast and ballast interface (if not user defined)
        if (!OwnerFixture.IsUserDefined)
        {
          ModelInterfaceInfoPair defaultBallastProperties = BallastCalculator.GetDefaultBallastForLoadType(loadType);
          if (defaultBallastProperties != null)
          {
            BallastInterface = defaultBallastProperties.InterfaceModelInfo;
            BallastInfo = defaultBallastProperties.ModelInfo;
          }
          else
          {
            BallastInterface = null;
            BallastInfo = null;
          }
        }

        UpdateHighAndLowEnd(loadType);

        byte minTaperValue = LoadTypeDefaultValues.GetMinAllowableAbsoluteMinimumLevel(loadType);
        byte maxTaperValue = LoadTypeDefaultValues.GetMaxAllowableAbsoluteMinimumLevel(loadType);

        // A level of 0 is left as it is even when below the minimum. Example: with limits 5 and
        // 50, a level of 3 becomes 5, 0 stays 0 and 60 becomes 50.
        if ((AbsoluteMinimumLevel < minTaperValue) && (AbsoluteMinimumLevel != 0))
        {
          AbsoluteMinimumLevel = minTaperValue;
        }
        else if (AbsoluteMinimumLevel > maxTaperValue)
        {
          AbsoluteMinimumLevel = maxTaperValue;
        }

        Slushing = (Slushing)(loadType.IsLoadTypeDimmable() ? 3 : 0);
        SoftStart = true;

        // The PhaseControl setter can throw a PreValidationException.
        try
        {
          if (phaseControl != null)
          {
            OwnerFixture.PhaseControl = phaseControl.Value;
          }
          else
          {
            OwnerFixture.PhaseControl = PhaseControlHelper.GetDefaultPhaseControl(loadType);
          }
        }
        catch (PreValidationException ex)
        {
          // A phase-control validation failure falls back to Reverse; any other business-rule
          // error is rethrown.
          if ((int)ex.BusinessRulesErrorCodeEnum == (int)BusinessRulesErrorCodes.PhaseControlValid)
          {
            OwnerFixture.PhaseControl = PhaseControl.Reverse;
          }
          else
          {
            throw;
          }
        }
      }
    }
    /// <summary>
    /// Writes the field directly, so UpdateBallast is not started; a notification is raised only
    /// when the value actually changes.
    /// </summary>
    internal void UpdateDimmingRangeOnLoadTypeChange()
    {
      DimmingRangeType newDimmingRangeValue = GetConstantDimmingRange();
      if (newDimmingRangeValue != dimmingRange)
      {
        dimmingRange = newDimmingRangeValue;
        LoadTypePropertyHasChanged("DimmingRange");
      }
    }
    /// <summary>
    /// Lighting loads report false; derived classes may override this.
    /// </summary>
    internal virtual bool CanChangeToCompatibleVoltageType()
    {
      return false;
    }

    private DimmingRangeType GetConstantDimmingRange()
    {
      // HID switched loads get the fixed OffOn range; every other load type gets Undefined.
      if (OwnerFixture.LoadType == LoadType.HIDSwitched) 
      {
        return DimmingRangeType.OffOn;    // for HID load, for now, have a fixed dimming range
      }

      return DimmingRangeType.Undefined;
    }
    /// <summary>
    /// To get Max Color Tunable Min High End Low End by Load Type
    /// </summary>
    /// <param name="loadType"></param>
    /// <returns></returns>
    public static ushort GetMaxColorTempHighEndLowEnd(LoadType loadType)
    {
      // Returns 6500 for KeypadColorTunableLED and 10000 for every other load type.
      ushort colorTemp = 10000;
      if (loadType == LoadType.KeypadColorTunableLED)
      {
        colorTemp = 6500;
      }

      return colorTemp;
    }
    /// <summary>
    /// To get Min Color Tunable Min High End Low End by Load Type
    /// </summary>
    /// <param name="loadType"></param>
    /// <returns></returns>
    public static ushort GetMinColorTempHighEndLowEnd(LoadType loadType)
    {
      // Returns 1500 for KeypadColorTunableLED, 1400 for OblaniaKeypadZepbyr and 0 otherwise.
      ushort colorTemp = 0;
      if (loadType == LoadType.KeypadColorTunableLED)
      {
        colorTemp = 1500;
      }
      else if (loadType == LoadType.OblaniaKeypadZepbyr)
      {
        colorTemp = 1400;
      }

      return colorTemp;
    }

    /// <summary>
    /// The target must be a LightingLoadTypeProperties, or the cast throws. It returns false at the
    /// first difference. Size, the fixture descriptors, lamp life expectancy and the product
    /// reference key are not compared. BallastFactor is compared as an exact float.
    /// </summary>
    public override bool IsCloneOf(LoadTypePropertiesBase target)
    {
      LightingLoadTypeProperties lighting = ((LightingLoadTypeProperties)(target));
      if (lighting.AbsoluteMinimumLevel != AbsoluteMinimumLevel) return false;
      if (lighting.BallastFactor != BallastFactor) return false;
      if (lighting.BallastInfo != BallastInfo) return false;
      if (lighting.BallastInterface != BallastInterface) return false;
      if (lighting.BlankingPulse != BlankingPulse) return false;
      if (lighting.BlipTimeOffset != BlipTimeOffset) return false;
      if (lighting.BlipWidth != BlipWidth) return false;
      if (lighting.DimmingRange != DimmingRange) return false;
      if (lighting.ElectronicBypassTime != ElectronicBypassTime) return false;
      if (lighting.FixtureLampType != FixtureLampType) return false;
      if (lighting.FrequencyFiltering != FrequencyFiltering) return false;
      if (lighting.HighEnd != HighEnd) return false;
      if (lighting.PhysicalHighEnd != PhysicalHighEnd) return false;
      if (lighting.PhysicalLowEnd != PhysicalLowEnd) return false;
      if (lighting.LampQuantity != LampQuantity) return false;
      if (lighting.LampWattage != LampWattage) return false;
      if (lighting.LoadInterface != LoadInterface) return false;
      if (lighting.LoadInterfaceQuantity != LoadInterfaceQuantity) return false;
      if (lighting.LowEnd != LowEnd) return false;
      if (lighting.OwnerFixture.PhaseControl != OwnerFixture.PhaseControl) return false;
      if (lighting.Slushing != Slushing) return false;
      if (lighting.SoftStart != SoftStart) return false;
      if (lighting.SoftwarePll != SoftwarePll) return false;
      if (lighting.VoltageCompensationAlgorithm != VoltageCompensationAlgorithm) return false;
      return true;
    }
    /// <summary>
    /// Copies this instance into the target. The target's guard is set for the whole copy, so its
    /// setters raise change notifications but reselect no ballast and recalculate no dependent
    /// values. The LampQuantity and LampWattage setters still update the target fixture's wattage.
    /// Lamp life expectancy, the fixture descriptors and the product reference key are not copied.
    /// </summary>
    public override void CopySingleChildProperty(LoadTypePropertiesBase target)
    {
      LightingLoadTypeProperties lighting = ((LightingLoadTypeProperties)(target));
      lighting.SetSuppressUpdateCall(true);
      lighting.AbsoluteMinimumLevel = AbsoluteMinimumLevel;
      lighting.Size = Size;
      lighting.BallastFactor = BallastFactor;
      lighting.BallastInfo = BallastInfo;
      lighting.BallastInterface = BallastInterface;
      lighting.BlankingPulse = BlankingPulse;
      lighting.BlipTimeOffset = BlipTimeOffset;
      lighting.BlipWidth = BlipWidth;
      lighting.DimmingRange = DimmingRange;
      lighting.ElectronicBypassTime = ElectronicBypassTime;
      lighting.FixtureLampType = FixtureLampType;
      lighting.FrequencyFiltering = FrequencyFiltering;
      lighting.HighEnd = HighEnd;
      lighting.PhysicalHighEnd = PhysicalHighEnd;
      lighting.PhysicalLowEnd = PhysicalLowEnd;
      lighting.LampQuantity = LampQuantity;
      lighting.LampWattage = LampWattage;
      lighting.LoadInterface = LoadInterface;
      lighting.LoadInterfaceQuantity = LoadInterfaceQuantity;
      lighting.LowEnd = LowEnd;
      lighting.Slushing = Slushing;
      lighting.SoftStart = SoftStart;
      lighting.SoftwarePll = SoftwarePll;
      lighting.VoltageCompensationAlgorithm = VoltageCompensationAlgorithm;
      lighting.SetSuppressUpdateCall(false);
    }

    /// <summary>
    /// Copies from the source into this instance. Dimming range, lamp type, lamp quantity and lamp
    /// wattage are written to their fields to avoid the UpdateBallast cascade. Their notifications
    /// are raised explicitly, even when the value did not change. Ballast and ballast interface are
    /// not copied here.
    /// </summary>
    public override void CopyProperties(LoadTypePropertiesBase sourceObject)
    {
      LightingLoadTypeProperties lighting = ((LightingLoadTypeProperties)sourceObject);
      AbsoluteMinimumLevel = lighting.AbsoluteMinimumLevel;
      Size = lighting.Size;
      BallastFactor = lighting.BallastFactor;
      this.BlankingPulse = lighting.BlankingPulse;
      this.BlipTimeOffset = lighting.BlipTimeOffset;
      this.BlipWidth = lighting.BlipWidth;
      this.dimmingRange = lighting.DimmingRange;
      LoadTypePropertyHasChanged("DimmingRange");
      this.ElectronicBypassTime = lighting.ElectronicBypassTime;
      lampType = lighting.FixtureLampType;
      LoadTypePropertyHasChanged("FixtureLampType");
      this.FrequencyFiltering = lighting.FrequencyFiltering;
      this.HighEnd = lighting.HighEnd;
      this.PhysicalHighEnd = lighting.PhysicalHighEnd;
      this.PhysicalLowEnd = lighting.PhysicalLowEnd;
      this.lampQuantity = lighting.LampQuantity;
      LoadTypePropertyHasChanged("LampQuantity");
      this.lampWattage = lighting.LampWattage;
      LoadTypePropertyHasChanged("LampWattage");
      // Fixture wattage is recalculated once, after both lamp values are in place, because the
      // field writes above skip the setters that normally do it.
      this.OwnerFixture.FixtureWattage = LampQuantity * LampWattage;
      this.LoadInterface = lighting.LoadInterface;
      this.LoadInterfaceQuantity = lighting.LoadInterfaceQuantity;
      this.LowEnd = lighting.LowEnd;
      this.Slushing = lighting.Slushing;
      this.SoftStart = lighting.SoftStart;
      this.SoftwarePll = lighting.SoftwarePll;
      this.VoltageCompensationAlgorithm = lighting.VoltageCompensationAlgorithm;
    }
  }
}
