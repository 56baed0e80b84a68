/*
 * Models one fixture whose behaviour depends on its load type. The constructors pick a load type
 * and pass it to SetLoadTypeProperties, and that properties object backs most of the lighting,
 * motor, contact-closure and fan values below. Getters fetch that object through helpers such as
 * LightingProperties or HighVoltage3WireMotorProperties, passing their own name. Setters go
 * through SetProperty, SetPropertyInternal or SetInternalIf. Assignment queries walk each
 * assignment up to its control station, and the integrated-controller lookup hands zone parameters
 * built from this fixture to FixtureControllerCalculator. Several lists and dictionaries are built
 * on first read and kept in fields.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects;

public partial class Fixture :
    ProjectDomainObjectBase,
    IAssociationObject<Fixture, FixtureGroup>,
    IConfigurableProduct
{
    #region MEMBER VARIABLES
    /// <summary>
    /// These start as empty strings, so the getters return an empty string rather than null until a
    /// setter runs.
    /// </summary>
    private string manufacturerModel = string.Empty;
    private string manufacturerName = string.Empty;
    private string notes = string.Empty;
    private string priceCurrency = string.Empty;

    /// <summary>
    /// Backing value for FixtureDescription. The getter returns it except for a RobinBulb fixture
    /// under the Incandescent product type, where generated text is shown instead.
    /// </summary>
    private string fixtureDescription = string.Empty;
    #endregion

    #region CONSTRUCTORS
    /// <summary>
    /// Sets only the object type. It chooses no load type and does not call SetLoadTypeProperties,
    /// unlike the named constructors.
    /// </summary>
    protected Fixture()
    {
        ObjectType = ObjectType.Fixture;
    }

    protected Fixture(string name, ProjectDomainObjectBase parent)
        : base(ObjectType.Fixture, name, parent)
    {
        // A new named fixture starts as LoadType.Inch with phase control on auto-detect. The field
        // is assigned directly rather than through the LoadType setter, so construction raises no
        // change notifications.
        loadType = LoadType.Inch;
        phaseControl = PhaseControl.AutoDetect;
        // Runs after loadType is assigned, because it is given that value to build the matching
        // properties object.
        SetLoadTypeProperties(loadType);
    }

    protected Fixture(ObjectType objectType, string name, ProjectDomainObjectBase parent)
        : base(objectType, name, parent)
    {
        // Only the two project object types map to a load type here. Any other object type leaves
        // loadType at its current field value, which is still passed to SetLoadTypeProperties.
        switch (objectType)
        {
            case ObjectType.ProjectFixture:
                loadType = LoadType.ProjectFixture;
                break;

            case ObjectType.ProjectLedFixture:
                loadType = LoadType.ProjectLedFixture;
                break;
        }
        SetLoadTypeProperties(loadType);
    }
    #endregion

    /// <summary>
    /// Chooses the controller category that AvailableIntegratedControls passes to the compatibility
    /// search. The legacy test comes first, so a load type that passes both tests gets
    /// ControlIntegratedLampController. Anything that is neither legacy nor DALI emergency gets
    /// FixtureIntegratedLampController. The method is virtual, so derived fixtures may override the
    /// mapping.
    /// </summary>
    internal virtual FixtureControllerType GetFixtureControllerType(LoadType loadType)
    {
        if (loadType.IsLegacyOblania())
            return FixtureControllerType.ControlIntegratedLampController;

        if (loadType.IsDALIEmergency())
            return FixtureControllerType.FixtureIntegratedEmergencyController;

        return FixtureControllerType.FixtureIntegratedLampController;
    }

    /// <summary>
    /// True when at least one assignment sits under a SwitchLeg whose assigned zonable controller
    /// belongs to a GraffikTELVDimmableDevice control station. Other parents, switch legs with no
    /// controller, and controllers without a ControlStationDevice ancestor are skipped. The loop
    /// stops at the first match, and a fixture with no assignments gives false.
    /// </summary>
    public bool IsAssignedToGrafikTELVDimmer
    {
        get
        {
            bool isAssigned = false;

            foreach (FixtureAssignment f in GetAllFixtureAssignments())
            {
                if (f.BelridorParent is SwitchLeg)
                {
                    ZonableControllerBase? zonableControllerBase = ((SwitchLeg)f.BelridorParent).ZonableControllerAssignedTo;
                    if (zonableControllerBase != null)
                    {
                        // The as cast gives null when the ControlStation ancestor is missing or is
                        // not a ControlStationDevice, and the null check then skips that
                        // assignment.
                        ControlStationDevice? controlStationDevice = zonableControllerBase.GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
                        if (controlStationDevice != null && controlStationDevice.DeviceClassType == DeviceClassType.GraffikTELVDimmableDevice)
                        {
                            isAssigned = true;
                            break;
                        }
                    }
                }
            }
            return isAssigned;
        }
    }

    /// <summary>
    /// Same walk as IsAssignedToGrafikTELVDimmer, but it accepts either the D8RSVikingDevice or the
    /// D8PSVikingDevice class type.
    /// </summary>
    public bool IsAssignedToVikingDimmer
    {
        get
        {
            bool isAssigned = false;

            foreach (FixtureAssignment f in GetAllFixtureAssignments())
            {
                if (f.BelridorParent is SwitchLeg)
                {
                    ZonableControllerBase? zonableControllerBase = ((SwitchLeg)f.BelridorParent).ZonableControllerAssignedTo;
                    if (zonableControllerBase != null)
                    {
                        ControlStationDevice? controlStationDevice = zonableControllerBase.GetAncestorObject(ObjectType.ControlStation) as ControlStationDevice;
                        if (controlStationDevice != null)
                        {
                            if (controlStationDevice.DeviceClassType == DeviceClassType.D8RSVikingDevice ||
                                controlStationDevice.DeviceClassType == DeviceClassType.D8PSVikingDevice)
                            {
                                isAssigned = true;
                                break;
                            }
                        }
                    }
                }
            }
            return isAssigned;
        }
    }


    #region PUBLIC PROPERTIES
    /// <summary>
    /// Created on first read by CreateAssociatedFixtureAssignmentsList. The null-forgiving return
    /// relies on that call having set the field.
    /// </summary>
    private AssociationList<FixtureAssignment, Fixture> AssociatedFixtureAssignments
    {
        get
        {
            if (associatedFixtureAssignments == null)
                CreateAssociatedFixtureAssignmentsList();

            return associatedFixtureAssignments!;
        }
    }
    /// <summary>
    /// Same lazy pattern as the assignment list, using CreateAssociatedSmartLampsList.
    /// </summary>
    private AssociationList<SmartLampBase, Fixture> AssociatedSmartLamps
    {
        get
        {
            if (associatedSmartLamps == null)
                CreateAssociatedSmartLampsList();

            return associatedSmartLamps!;
        }
    }

    /// <summary>
    /// Reading this observable view also triggers the lazy creation of the underlying list.
    /// </summary>
    public BelridorObservableReadOnlyCollection<FixtureAssignment> ObservableAssociatedFixtureAssignments
    {
        get
        {
            return AssociatedFixtureAssignments.GetObservableContents();
        }
    }
    public BelridorObservableReadOnlyCollection<SmartLampBase> ObservableAssociatedSmartLamps
    {
        get { return AssociatedSmartLamps.GetObservableContents(); }
    }
    /// <summary>
    /// Keys are the names that may appear in import or export data, and values are the matching
    /// properties on this class. For example, VoltageCompensationDisabled maps to
    /// VoltageCompensationAlgorithm. The dictionary is built on first read and held statically, so
    /// every caller gets the same instance.
    /// </summary>
    public static Dictionary<string, string> RenamedPropertiesForImportExport
    {
        get
        {
            if (renamedPropertiesForImportExport == null)
            {
                renamedPropertiesForImportExport = new Dictionary<string, string>();
                renamedPropertiesForImportExport.Add("VoltageCompensationDisabled", "VoltageCompensationAlgorithm");
                renamedPropertiesForImportExport.Add("FixtureTypeDescription", "FixtureProductType");
            }

            return renamedPropertiesForImportExport;
        }
    }

    /// <summary>
    /// IsWhiteTunableFixture - 
    /// Used to identify WT fixtures...not sure why we keep this when we can determine
    /// if it is WT by checking fixture group ( GameCube or MultiChannel)
    /// </summary>
    public bool IsWhiteTunableFixture
    {
        // Gives false when no fixture group is associated; otherwise the group's
        // IsWhiteTunableFixtureGroup flag decides.
        get { return (AssociatedFixtureGroup != null && AssociatedFixtureGroup.IsWhiteTunableFixtureGroup); }
    }

    /// <summary>
    /// ****DO NOT USE THIS PROPERTY TO DETERMINE PRODUCT 
    /// Returns the flag to indicate if the fixture group is a Oblania Linear or SmartLamp fixture
    /// </summary>
    public bool IsOblaniaLinearOrSmartLampFixture
    {
        // This and the following flags are derived only from the load type, not from the group or
        // the properties object.
        get { return loadType.IsOblaniaLinearOrSmartLamp(); }
    }

    public bool IsBelridorLight
    {
        get { return loadType.IsBelridorLight(); }
    }

    public bool IsLumarisWhiteTuneFixture
    {
        get { return loadType.IsLumarisOrMultiChannelWhiteTune(); }
    }

    public bool IsOrvisFloorWashFixture
    {
        get { return loadType == LoadType.OrvisFloorWash; }
    }

    public bool IsColorTempFixture
    {
        get { return LoadType.IsColorTempLoad(); }
    }

    public bool IsUserDefined
    {
        // A fixture whose direct parent is the Project counts as user-defined. Any other parent,
        // or none, gives false.
        get { return BelridorParent is Project; }
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Method is called by derived classes to update the fixture info value apart from tthe specified changed value property 
    /// Ex: Family change results in the update of fixture type and vice versa.
    /// It notifies both the updated fixture type and family property changes 
    /// as it is an exportable property
    /// </summary>
    /// <param name="changingValue"></param>
    protected void UpdateFixtureInfo(Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimension changingValue)
    {
        // The previous info is kept so that Family is notified only when the family actually
        // changed. ManufacturerModel and FixtureType are always notified, after the new info is
        // stored, so listeners read the new values.
        var fixtureInfoBeforeUpdate = fixtureInfo;
        fixtureInfo = GetFixtureInfo(changingValue);
        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
        if (fixtureInfoBeforeUpdate!.Family != fixtureInfo!.Family)
        {
            RaisePropertyChangeAndMarkDirty("Family");
        }
        RaisePropertyChangeAndMarkDirty("FixtureType");
    }

    /// <summary>
    /// Resolves a valid family and type pair after one dimension changes. A family change keeps the
    /// current fixture type. For other changes, the current family is kept if the new value lists
    /// it in DimensionFamily; otherwise the first listed family that GetAvailableFamilies allows
    /// for this ObjectType is used. Example: with a new type listing families [A, B], a current
    /// family of B stays B, while a current family of C becomes A if A is available.
    /// </summary>
    protected Belridor.Gulliver.InfoObjects.ModelInfo.FixtureInfo GetFixtureInfo(Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimension changingValue)
    {
        Belridor.Gulliver.InfoObjects.ModelInfo.FixtureInfo updatedFixtureInfo;

        if (changingValue.GetDimensionType() == Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimensionType.Family)
        {
            updatedFixtureInfo = Belridor.Gulliver.InfoObjects.ModelInfo.FixtureInfo.GetValidFixtureInfo((Belridor.Gulliver.InfoObjects.ModelInfo.FixtureFamily)changingValue, fixtureInfo!.FixtureType, typeof(Belridor.Gulliver.InfoObjects.ModelInfo.FixtureFamily));
        }
        else
        {
            // When none of the listed families is available, FirstOrDefault yields the enum's
            // default value, and that value is passed on as the family.
            Belridor.Gulliver.InfoObjects.ModelInfo.FixtureFamily fixtureFamily = ((IList<Belridor.Gulliver.InfoObjects.ModelInfo.FixtureFamily>)changingValue.DimensionFamily).Contains(FixtureInfo.Family) ?
            /* if it does set the resultant fixture to current fixture family */
            FixtureInfo.Family :
            /* otherwise use the first one from available families*/
               changingValue.DimensionFamily.FirstOrDefault(family => GetAvailableFamilies(ObjectType).Contains(family));

            if (changingValue.GetDimensionType() == Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimensionType.FixtureType)
            {
                updatedFixtureInfo = Belridor.Gulliver.InfoObjects.ModelInfo.FixtureInfo.GetValidFixtureInfo(fixtureFamily, (Belridor.Gulliver.InfoObjects.ModelInfo.FixtureType)changingValue, typeof(Belridor.Gulliver.InfoObjects.ModelInfo.FixtureType));
            }
            else
            {
                // Any other dimension type keeps the current fixture type and only re-resolves the
                // family.
                updatedFixtureInfo = Belridor.Gulliver.InfoObjects.ModelInfo.FixtureInfo.GetValidFixtureInfo(fixtureFamily, fixtureInfo!.FixtureType, typeof(Belridor.Gulliver.InfoObjects.ModelInfo.FixtureFamily));
            }
        }
        return updatedFixtureInfo;
    }


    [Exportable]
    public virtual uint FixtureWattage
    {
        get { return fixtureWattage; }
        set { SetProperty(value, nameof(FixtureWattage)); }
    }

    /// <summary>
    /// Contains the information of the associated load type which is mapped to a particular fixture.
    /// </summary>
    [Exportable]
    [PolarisProductTranslatorProperty("LoadType")]
    public LoadType LoadType
    {
        get { return loadType; }
        set
        {
            // Notifications are raised only on a real change, and only after the base setter has
            // stored the new load type. The four motor timing names are raised only when
            // CurrentLoadTypePropertiesType, read after that store, is HighVoltage3WireMotor.
            if (loadType != value)
            {
                base.SetProperty(nameof(LoadType), value);
                RaisePropertyChangeAndMarkDirty("CurrentLoadTypePropertiesType");
                RaisePropertyChangeAndMarkDirty("DimmingRange");

                if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.HighVoltage3WireMotor)
                {
                    RaisePropertyChangeAndMarkDirty("JogTime");
                    RaisePropertyChangeAndMarkDirty("JogToLatchTime");
                    RaisePropertyChangeAndMarkDirty("InterlockDelay");
                    RaisePropertyChangeAndMarkDirty("TimeToOff");
                }
            }
        }
    }

    [Exportable]
    public virtual string ManufacturerModel
    {
        get { return manufacturerModel; }
        set { SetProperty(value, nameof(ManufacturerModel)); }
    }

    [Exportable]
    public string ManufacturerName
    {
        get { return manufacturerName; }
        set { SetProperty(value, nameof(ManufacturerName)); }
    }

    [Exportable]
    public string Notes
    {
        get { return notes; }
        set { SetProperty(value, nameof(Notes)); }
    }

    /// <summary>
    /// The price setters are private, so only this class changes these values, through
    /// SetAndMarkDirty on the backing fields.
    /// </summary>
    public string PriceCurrency
    {
        get
        {
            return priceCurrency;
        }
        private set
        {
            SetAndMarkDirty(ref priceCurrency, value);
        }
    }

    public decimal PriceValue
    {
        get
        {
            return priceValue;
        }
        private set
        {
            SetAndMarkDirty(ref priceValue, value);
        }
    }

    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    public uint? LampLifeExpectancy
    {
        get
        {
            // Like the other lighting-backed getters, this passes its own name to
            // LightingProperties and reads the value from the returned lighting properties object.
            return LightingProperties(nameof(LampLifeExpectancy)).LampLifeExpectancy;
        }
        set { SetProperty(value, nameof(LampLifeExpectancy)); }
    }

    [Exportable]
    public Belridor.Gulliver.InfoObjects.ModelInfo.FixtureInfo? FixtureInfo
    {
        get
        {
            // Only object types for which HasFixtureInfo is true expose fixture info. For others
            // the getter throws InvalidLoadTypePropertyException naming FixtureInfo, rather than
            // returning null.
            if (ObjectType.HasFixtureInfo())
            {
                return fixtureInfo;
            }
            throw new InvalidLoadTypePropertyException(loadType, nameof(FixtureInfo));
        }
    }

    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    [Exportable]
    public Belridor.Gulliver.InfoObjects.ModelInfo.DimmingRangeType DimmingRange
    {
        get
        {
            return LightingProperties(nameof(DimmingRange)).DimmingRange;
        }
        set
        {
            SetPropertyInternal(value, nameof(DimmingRange));
        }
    }
    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    [Exportable]
    public Belridor.Gulliver.InfoObjects.ModelInfo.LampType FixtureLampType
    {
        get
        {
            return LightingProperties(nameof(FixtureLampType)).FixtureLampType;
        }
        set
        {
            // The write happens only when the current properties type is lighting; SetInternalIf
            // is given that condition first.
            SetInternalIf(CurrentLoadTypePropertiesType.IsLighting(), value, nameof(FixtureLampType));
        }
    }

    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    [Exportable]
    public float BallastFactor
    {
        get { return LightingProperties(nameof(BallastFactor)).BallastFactor; }
        set { SetPropertyInternal(value, nameof(BallastFactor)); }
    }

    public byte AbsoluteMinimumLevel
    {
        get
        {
            return LightingProperties(nameof(AbsoluteMinimumLevel)).AbsoluteMinimumLevel;
        }
        set
        {
            SetPropertyInternal(value, nameof(AbsoluteMinimumLevel));
        }
    }

    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    [Exportable]
    public ushort LowEnd
    {
        get
        {
            return LightingProperties(nameof(LowEnd)).LowEnd;
        }
        set
        {
            SetPropertyInternal(value, nameof(LowEnd)); 
        }
    }

   

    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    [Exportable]
    public ushort HighEnd
    {
        get
        {
            return LightingProperties(nameof(HighEnd)).HighEnd;
        }
        set
        {
            SetPropertyInternal(value, nameof(HighEnd));
        }
    }

    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    [Exportable]
    public ushort PhysicalHighEnd
    {
        get
        {
            return LightingProperties(nameof(PhysicalHighEnd)).PhysicalHighEnd;
        }
        set
        {
            SetPropertyInternal(value, nameof(PhysicalHighEnd));
        }
    }

    /// <summary>
    /// This property is only when a light property is accessed
    /// </summary>
    [Exportable]
    public ushort PhysicalLowEnd
    {
        get
        {
            return LightingProperties(nameof(PhysicalLowEnd)).PhysicalLowEnd;
        }
        set
        {
            SetPropertyInternal(value, nameof(PhysicalLowEnd));
        }
    }

    [Exportable]
    [PolarisProductTranslatorProperty("Voltage")]
    public VoltageTypes Voltage
    {
        get { return voltage; }
        set { SetProperty(value, nameof(Voltage)); }
    }

    public bool CanAllowMultipleFixtures
    {
        // Multiple fixtures are allowed only when the fixture is not smart-load and has no
        // integrated controller model selected. Either condition alone makes this false.
        get { return !IsSmartLoadFixture && FixtureControllerModelInfo == null; }
    }
    /// <summary>
    /// Gets and sets the Fixture Description.
    /// In case of Robin Bulb mode, user input is discarded.
    /// And instead, the Fixture Description is constructed from the "Family - Shape "
    /// fixture info.
    /// </summary>
    [Exportable]
    public string FixtureDescription
    {
        get
        {
            // Generated text from FullBelridorModelNumber replaces the stored description only when
            // the product type is RobinBulb and the configured product type is Incandescent. The
            // setter stores input in every case, so in that case the stored value is hidden, not
            // lost.
            if (FixtureProductType == SmartLampFixtureType.RobinBulb)
            {
                if (GulliverConfiguration.Instance.ProductType == ProductType.Incandescent)
                {
                    return FullBelridorModelNumber.GetFixtureDescription(this);
                }

            }
            return fixtureDescription;
        }
        set
        {
            SetPropertyInternal(value, nameof(FixtureDescription));
        }
    }

    public string? ProductReferenceKey
    {
        get
        {
            // The key exists only on lighting properties. The getter yields null for any other
            // load type, and the setter does nothing then. Writes go straight to the properties
            // object, skip equal values, and raise no notification from this class.
            var props = CurrentLoadTypeProperties as LightingLoadTypeProperties;
            return props?.ProductReferenceKey;
        }
        set
        {
            var props = CurrentLoadTypeProperties as LightingLoadTypeProperties;
            if (props != null)
            {
                if (props.ProductReferenceKey != value)
                {
                    props.ProductReferenceKey = value;
                }
            }
        }
    }
    public virtual Dictionary<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo, string> AvailableIntegratedControls
    {
        get
        {

            // Computed on first read and cached; the getter recomputes only while the field is
            // null. For lighting types, the calculator derives zone parameters from this fixture
            // and returns the controllers that match them and the category from
            // GetFixtureControllerType. Non-lighting types get an empty dictionary, so callers can
            // enumerate the result without a null check.
            if (availableIntegratedControls == null)
            {
                if (CurrentLoadTypePropertiesType.IsLighting())
                {
                    ZoneParameters zoneParameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(this);
                    availableIntegratedControls = FixtureControllerCalculator.GetCalculator().GetCompatibleFixtureControllers(zoneParameters, GetFixtureControllerType(LoadType));

                }
                else
                {
                    availableIntegratedControls = new Dictionary<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo, string>();
                }
            }

            return availableIntegratedControls;
        }
    }

    [Exportable]
    public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo? FixtureControllerModelInfo
    {
        get { return fixtureControllerModelInfo; }
        set { base.SetProperty(nameof(FixtureControllerModelInfo), value); }
    }

    /// <summary>
    /// This property is exposed in import/export
    /// </summary>
    [Exportable]
    public uint LampQuantity
    {
        get
        {
            return LightingProperties(nameof(LampQuantity)).LampQuantity;
        }
        set
        {
            SetInternalIf(CurrentLoadTypePropertiesType.IsLighting(), value, nameof(LampQuantity));
        }
    }

    /// <summary>
    /// LampWattage is an exportable 
    /// </summary>
    [Exportable]
    [PolarisProductTranslatorProperty("LampWattage")]
    public uint LampWattage
    {
        get { return LightingProperties(nameof(LampWattage)).LampWattage; }
        set { SetInternalIf(CurrentLoadTypePropertiesType.IsLighting(), value, nameof(LampWattage)); }
    }


    [Exportable]
    public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo LoadInterface
    {
        get { return LightingProperties(nameof(LoadInterface)).LoadInterface; }
        // The value is written straight to the lighting properties object rather than through
        // SetProperty, so the setter helpers in this class are bypassed.
        set { LightingProperties(nameof(LoadInterface)).LoadInterface = value; }
    }

    [Exportable]
    public uint LoadInterfaceQuantity
    {
        get
        {
            return LightingProperties(nameof(LoadInterfaceQuantity)).LoadInterfaceQuantity;
        }
        set
        {
            LightingProperties(nameof(LoadInterfaceQuantity)).LoadInterfaceQuantity = value;
        }
    }
    /// <summary>
    /// Returns the name and including the description.
    /// Used for updating the tree.
    /// </summary>
    public string NameWithDescription
    {
        get
        {
            var name = Name;
            // Uses the FixtureDescription getter, so a generated RobinBulb description also
            // appears here. Name and description are joined by the Fmt_TwoParams_CommaNoSpace
            // format from VisualIdManager; with an empty description the plain name is returned.
            if (!FixtureDescription.Equals(string.Empty))
            {
                name = VisualIdManager.GetManager().GetString(IStrKey.Fmt_TwoParams_CommaNoSpace, Name, FixtureDescription)!;
            }

            return name;
        }
    }

    public LoadTypePropertiesType CurrentLoadTypePropertiesType
    {
        get
        {
            // Gives None when there is no properties object, so the IsLighting and motor checks
            // elsewhere evaluate to false instead of dereferencing null.
            if (currentLoadTypeProperties != null)
            {
                return currentLoadTypeProperties.LoadTypePropertiesType;
            }
            else
            {
                return LoadTypePropertiesType.None;
            }
        }
    }

    public bool IsLightingFixture
    {
        get
        {
            // RobinPicoRemote is counted as a lighting fixture regardless of its properties type.
            return CurrentLoadTypePropertiesType.IsLighting() || LoadType == LoadType.RobinPicoRemote;
        }
    }

    public bool IsSmartLoadFixture

    {
        get
        {
            // A fixture is smart-load in two cases: any lighting fixture whose ballast interface
            // carries enclosure device info, or a lighting fixture with a smart-load load type
            // whose ballast info carries it. The IsLighting test is evaluated first, so the cast
            // runs only for lighting types. Null-conditional access turns a missing interface or
            // ballast into false.
            var isGeneric = CurrentLoadTypePropertiesType.IsLighting() && ((LightingLoadTypeProperties)CurrentLoadTypeProperties!).BallastInterface?.EnclosureDeviceInfo != null;
            var isSmartLoadProductLoad = CurrentLoadTypePropertiesType.IsLighting() && LoadType.IsSmartLoadType()
                && ((LightingLoadTypeProperties)CurrentLoadTypeProperties!).BallastInfo?.EnclosureDeviceInfo != null;

            return isGeneric || isSmartLoadProductLoad;
        }

    }

    /// <summary>
    /// Indicates if the fixture is a SmartLamp fixture.
    /// </summary>
    public bool IsBelridorSmartLoadFixture
    {
        get
        {
            return loadType.SupportsSmartLamp();
        }
    }

    public bool IsStairwellFixture
    {
        get
        {
            // Both the object type and the family must match. The cast to BelridorFixture is
            // reached only after the object type check passes.
            return ObjectType == ObjectType.StairwellFixture && ((BelridorFixture)this).Family == Belridor.Gulliver.InfoObjects.ModelInfo.FixtureFamily.Stairwell;
        }
    }

    public bool HasIntegratedController
    {
        // A stairwell fixture counts as having an integrated controller even when no controller
        // model is set.
        get { return FixtureControllerModelInfo != null || IsStairwellFixture; }
    }

    /// <summary>
    /// .. Logic needed because we removed the concept of Hercules high watt controllers.  
    /// These will be skipped over in any Polaris export. 
    /// We stopped supporting the Hercules high watt controller hardware for this release.  
    /// Vampire HWLED+ always supports ALCR so we are ok with this.
    /// </summary>
    internal bool HasHerculesController
    {
        get
        {
            // Gives false when no controller model is chosen; otherwise the model's
            // IsHerculesController decides.
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo? interfaceInfo = FixtureControllerModelInfo;
            return interfaceInfo == null ? false : interfaceInfo.IsHerculesController();
        }
    }

    /// <summary>
    /// This property is the complete determination of whether or not this fixture supports the concept of adaptive constant light
    /// regardless of is it is legacy, or omni or polaris
    /// </summary>
    internal virtual bool SupportsALCR
    {
        get
        {
            // True for a Hercules controller model. Otherwise it is true only when no controller
            // model is set, ELCDCalculator supports the load type, and the load type is not
            // color-temperature. So a fixture with any other controller model always gives false.
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo? interfaceInfo = FixtureControllerModelInfo;
            return (interfaceInfo == null ? false : interfaceInfo.IsHerculesController()) ||
                    (ELCD.ELCDCalculator.AreELCDSupportedFor(LoadType) && !LoadType.IsColorTempLoad() && FixtureControllerModelInfo == null);
        }

    }

    /// <summary>
    /// Indicates whether the fixture is always an emergency fixture, which is the case for DALI emergency load types.
    /// </summary>
    internal virtual bool IsAlwaysEmergency
    {
        get { return LoadType.IsDALIEmergency(); }
    }

    #endregion

    #region MOTOR EXPORTABLE PROPERTIES
    /// <summary>
    /// Indicates if the fixture is a MotorFixture
    /// </summary>
    public bool IsMotorFixture
    {
        get { return (CurrentLoadTypePropertiesType == LoadTypePropertiesType.HighVoltage3WireMotor); }
    }

    /// <summary>
    /// Gets or sets the Jog Time
    /// </summary>
    [Exportable]
    public byte JogTime
    {
        get
        {
            // Motor fixtures read JogTime from their motor properties. Every other load type falls
            // through to QedShadeProperties, so this property serves both kinds.
            if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.HighVoltage3WireMotor)
            {
                return ((HighVoltage3WireMotorLoadTypeProperties)currentLoadTypeProperties!).JogTime;
            }
            return QedShadeProperties(nameof(JogTime)).JogTime;
        }
        set
        {
            SetProperty(value, nameof(JogTime));
        }
    }

    /// <summary>
    /// ..Gets or sets the Time to Off
    /// </summary>
    [Exportable]
    public byte TimeToOff
    {
        get
        {
            // Unlike JogTime, this reads only the motor properties, with no shade fallback.
            return HighVoltage3WireMotorProperties(nameof(TimeToOff)).TimeToOff;
        }
        set
        {
            SetProperty(value, nameof(TimeToOff));
        }
    }

    /// <summary>
    /// Gets or sets the Interlock Delay
    /// </summary>
    [Exportable]
    public InterlockDelay InterlockDelay
    {
        get
        {
            return HighVoltage3WireMotorProperties(nameof(InterlockDelay)).InterlockDelay;
        }
        set
        {
            SetProperty(value, nameof(InterlockDelay));
        }
    }

    /// <summary>
    /// Gets or sets the Jog To Latch Time
    /// </summary>
    [Exportable]
    public JogToLatchTime JogToLatchTime
    {
        get
        {
            return HighVoltage3WireMotorProperties(nameof(JogToLatchTime)).JogToLatchTime;
        }
        set
        {
            SetProperty(value, nameof(JogToLatchTime));
        }
    }
    #endregion

    #region CONTACTCLOSURE EXPORTABLE PROPERTIES
    /// <summary>
    /// Gets or sets the DefaultPulseTime
    /// </summary>
    public uint DefaultPulseTime
    {
        get
        {
            return ContactClosureOutputProperties(nameof(DefaultPulseTime)).DefaultPulseTime;
        }
        set
        {
            // Contact-closure values are written directly to the properties object returned for
            // this name, bypassing SetProperty.
            ContactClosureOutputProperties(nameof(DefaultPulseTime)).DefaultPulseTime = value;
        }
    }

    /// <summary>
    /// Gets or set the Normal state
    /// </summary>
    public ContactNormalState NormalState
    {
        get
        {
            return ContactClosureOutputProperties(nameof(NormalState)).NormalState;
        }
        set
        {
            ContactClosureOutputProperties(nameof(NormalState)).NormalState = value;
        }
    }

    /// <summary>
    /// Gets or set the contactclosureout put type
    /// </summary>
    public ContactClosureOutputType ContactClosureOutputType
    {
        get
        {
            return ContactClosureOutputProperties(nameof(ContactClosureOutputType)).ContactClosureOutputType;
        }
        set
        {
            ContactClosureOutputProperties(nameof(ContactClosureOutputType)).ContactClosureOutputType = value;
        }
    }
    #endregion

    #region EXPORTABLE FAN PROPERTIES

    /// <summary>
    /// Boolean value that indicates whether a fan-type load should have hard starting enabled. 
    /// </summary>
    public bool HardStart
    {
        get
        {
            // Read from the fan properties object, but written through SetProperty like the motor
            // values.
            return FanProperties(nameof(HardStart)).HardStart;
        }
        set
        {
            SetProperty(value, nameof(HardStart));
        }
    }
    #endregion

    #region EXPORTABLE BALLAST VALIDATION PROPERTIES
    /// <summary>
    /// ...This property is exposed in import/export
    /// </summary>
    [Exportable]
    public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo BallastInfo
    {
        get
        {
            return LightingProperties(nameof(BallastInfo)).BallastInfo;
        }
        set
        {
            // Compares with the current lighting value first, so SetProperty runs only when the
            // ballast actually changes.
            if (LightingProperties(nameof(BallastInfo)).BallastInfo != value)
            {
                SetProperty(value, nameof(BallastInfo));
            }
        }
    }

    [Exportable]
    public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo? BallastInterface
    {
        get
        {
            // Unlike the other lighting getters, a non-lighting load type returns null here and
            // logs an informational message naming the load type.
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                return ((LightingLoadTypeProperties)currentLoadTypeProperties!).BallastInterface;
            }
            else
            {
                string message = string.Format("Ballast interface is not valid property for the load type : {0}", loadType);
                Log.LogInformation("{MessageToLog}", message);
                return null;
            }
        }
        set
        {
            if (LightingProperties(nameof(BallastInterface)).BallastInterface != value)
            {
                SetProperty(value, nameof(BallastInterface));
            }
        }
    }

    public BlankingPulse BlankingPulse
    {
        get { return LightingProperties(nameof(BlankingPulse)).BlankingPulse; }
        set { SetProperty(value, nameof(BlankingPulse)); }
    }
    public BlipTimeOffset BlipTimeOffset
    {
        get { return LightingProperties(nameof(BlipTimeOffset)).BlipTimeOffset; }
        set { SetProperty(value, nameof(BlipTimeOffset)); }
    }

    public BlipWidth BlipWidth
    {
        get { return LightingProperties(nameof(BlipWidth)).BlipWidth; }
        set { SetProperty(value, nameof(BlipWidth)); }
    }

    public byte ElectronicBypassTime
    {
        get
        {
            return LightingProperties(nameof(ElectronicBypassTime)).ElectronicBypassTime;
        }
        set
        {

            LightingProperties(nameof(ElectronicBypassTime)).ElectronicBypassTime = value;
        }
    }

    public FrequencyFiltering FrequencyFiltering
    {
        get { return LightingProperties(nameof(FrequencyFiltering)).FrequencyFiltering; }
        set { SetProperty(value, nameof(FrequencyFiltering)); }
    }

    /// <summary>
    /// Identifies whether Phase control property required to be displayed or not
    /// Only to the fluorescent with electronic ballast and not LVHV ballast (or non electronic substitution)
    /// </summary>
    [Exportable]
    [I18NInformation(IStrKey.FixPhaseControl)]
    public PhaseControl PhaseControl
    {
        // Phase control is kept on the fixture itself, not in the lighting properties, so it can
        // be read for every load type. A named fixture starts with AutoDetect.
        get
        {
            return phaseControl;
        }
        set
        {
            SetProperty(value, nameof(PhaseControl));
        }
    }
    public Slushing Slushing
    {
        get { return LightingProperties(nameof(Slushing)).Slushing; }
        set { SetProperty(value, nameof(Slushing)); }
    }

    public bool SoftStart
    {
        get { return LightingProperties(nameof(SoftStart)).SoftStart; }
        set { SetProperty(value, nameof(SoftStart)); }
    }

    public SoftwarePll SoftwarePll
    {
        get { return LightingProperties(nameof(SoftwarePll)).SoftwarePll; }
        set { SetProperty(value, nameof(SoftwarePll)); }
    }

    /// <summary>
    /// VoltageCompensationAlgorithm is an exportable onlty for Ippp and Superippp
    /// </summary>
    [Exportable]
    public bool VoltageCompensationAlgorithm
    {
        // Import or export data naming VoltageCompensationDisabled is mapped to this property
        // through RenamedPropertiesForImportExport.
        get { return LightingProperties(nameof(VoltageCompensationAlgorithm)).VoltageCompensationAlgorithm; }
        set { SetProperty(value, nameof(VoltageCompensationAlgorithm)); }
    }

    [Exportable]
    [PolarisProductTranslatorProperty("Length")]
    public int FixtureSize
    {
        get
        {
            // Backed by the properties' Size value, so the helper call and the exception both use
            // the name Size rather than FixtureSize.
            return LightingProperties("Size").Size;
        }
        set
        {
            // Non-lighting types throw InvalidLoadTypePropertyException. The return after storing
            // the value keeps a lighting write from reaching the throw.
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                base.SetPropertyInternal(nameof(FixtureSize), value);
                return;
            }
            throw new InvalidLoadTypePropertyException(loadType, "Size");
        }
    }

    /// <summary>
    /// FixtureProductType is an exportable property
    ///  fixture type codes used by SAM that we are not expossoing in any UIs but is required for import of SmartLamp fixture 
    /// </summary>
    [Exportable]
    [PolarisProductTranslatorProperty("SmartLampProductType")]
    public SmartLampFixtureType FixtureProductType
    {
        get
        {
            // Only OblaniaLightingLoadTypeProperties carry a product type; every other properties
            // object reports None. This value also controls the generated text in
            // FixtureDescription.
            return (CurrentLoadTypeProperties is OblaniaLightingLoadTypeProperties properties) ? properties.FixtureType : SmartLampFixtureType.None;
        }
    }
    #endregion

}
