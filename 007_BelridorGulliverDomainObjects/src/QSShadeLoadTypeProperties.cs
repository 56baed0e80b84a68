/*
 * Holds the editable settings of one shade load and the lists of choices each setting may take,
 * which are derived from the owning fixture's shade type. Property setters store a value only when
 * it differs and then raise LoadTypePropertyHasChanged. The choice lists are built lazily from
 * ShadeTypeInfo.Fetch on first read and rebuilt by UpdateShadeTypeDependentProperties after the
 * shade type changes. A draw side change cascades into the closure list, and a communication type
 * change cascades into the fixture's load type and the power list. Loading fills fields directly,
 * without notifications, while writing emits a fixed sequence of named values followed by a second
 * copy tagged for processors.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Every choice list is cached in a private field that stays null until its property is first read.
/// Loading from the database and the constructors assign fields directly, so they neither raise
/// notifications nor touch those caches.
/// </summary>
internal class QSShadeLoadTypeProperties : LoadTypePropertiesBase
{
    #region Constructor(s)

    /// <summary>
    /// The communication type is chosen from the fixture's load type: UDPShadeWired gives FQSS, and
    /// any other load type gives Standard. The field is assigned directly, so SetLoadType and the
    /// change notification do not run during construction.
    /// </summary>
    public QSShadeLoadTypeProperties(ShadeFixture fixture)
        : base(fixture)
    {

        if (fixture.LoadType == LoadType.UDPShadeWired)
        {
            this.shadeCommunicationType = ShadeCommunicationType.FQSS;
        }
        else
        {
            this.shadeCommunicationType = ShadeCommunicationType.Standard;
        }
    }

    /// <summary>
    /// Takes the given communication type as it is, without reconciling it with the fixture's
    /// LoadType. The fixture's load type is only brought in line later, when the
    /// ShadeCommunicationType setter is used.
    /// </summary>
    public QSShadeLoadTypeProperties(ShadeFixture fixture, ShadeCommunicationType shadeCommunicationType)
        : base(fixture)
    {
        this.shadeCommunicationType = shadeCommunicationType;
    }
    #endregion

    #region LoadTypePropertiesBase Members

    /// <summary>
    /// Derived on every read from the stored communication type, so it can never disagree with it:
    /// FQSS maps to QSShadeWired, and every other value maps to QSShade.
    /// </summary>
    public override LoadTypePropertiesType LoadTypePropertiesType
    {
        get
        {
            LoadTypePropertiesType loadTypePropertiesType = LoadTypePropertiesType.QSShade;
            if (shadeCommunicationType == ShadeCommunicationType.FQSS)
            {
                loadTypePropertiesType = LoadTypePropertiesType.QSShadeWired;
            }
            return loadTypePropertiesType;
        }
    }

    #endregion

    #region Properties

    public ShadeCommunicationType ShadeCommunicationType
    {
        get => shadeCommunicationType;
        set
        {
            // The field is updated first so that SetLoadType and FillPowerTypeList both see the
            // new value. The power list is rebuilt before listeners are notified. Assigning the
            // current value does nothing at all.
            if (shadeCommunicationType != value)
            {
                shadeCommunicationType = value;
                SetLoadType();
                FillPowerTypeList();
                LoadTypePropertyHasChanged(nameof(ShadeCommunicationType));
            }
        }
    }

    /// <summary>
    /// Asks the shade type for the load type that matches the current communication type and writes
    /// it to the fixture only when it differs. The owner must be a ShadeFixture, because the `as`
    /// cast is dereferenced without a null check.
    /// </summary>
    private void SetLoadType()
    {
        var shadeFixture = OwnerFixture as ShadeFixture;

        var correspondingLoadType = this.ShadeType.GetCorrespondingLoadType(this.shadeCommunicationType);
        if (shadeFixture.LoadType != correspondingLoadType)
        {
            shadeFixture.LoadType = correspondingLoadType;
        }
    }

    /// <summary>
    /// Read live from the owning fixture rather than stored here. The cached choice lists therefore
    /// reflect the shade type at the time they were built, until UpdateShadeTypeDependentProperties
    /// rebuilds them.
    /// </summary>
    public ShadeType ShadeType => (OwnerFixture as ShadeFixture).ShadeType;

    /// <summary>
    /// This setter, like the similar ones below, compares before assigning. It raises a change only
    /// for a real difference, so copying an identical value raises nothing.
    /// </summary>
    public ushort TubeRadius
    {
        get => tubeRadius;
        set
        {
            if (tubeRadius != value)
            {
                tubeRadius = value;
                LoadTypePropertyHasChanged(nameof(TubeRadius));
            }
        }
    }

    public ushort FabricThickness
    {
        get => fabricThickness;
        set
        {
            if (fabricThickness != value)
            {
                fabricThickness = value;
                LoadTypePropertyHasChanged(nameof(FabricThickness));
            }
        }
    }

    public ushort DefaultSpeed
    {
        get => defaultSpeed;
        set
        {
            if (defaultSpeed != value)
            {
                defaultSpeed = value;
                LoadTypePropertyHasChanged(nameof(DefaultSpeed));
            }
        }
    }

    public ushort CurrentSpeed
    {
        get => currentSpeed;
        set
        {
            if (currentSpeed != value)
            {
                currentSpeed = value;
                LoadTypePropertyHasChanged(nameof(CurrentSpeed));
            }
        }
    }

    public ushort ShadeSize
    {
        get => shadeSize;
        set
        {
            if (shadeSize != value)
            {
                shadeSize = value;
                LoadTypePropertyHasChanged(nameof(ShadeSize));
            }
        }
    }

    public ushort ShadeJogTime
    {
        get => shadeJogTime;
        set
        {
            if (shadeJogTime != value)
            {
                shadeJogTime = value;
                LoadTypePropertyHasChanged(nameof(ShadeJogTime));
            }
        }
    }

    public ushort ShadeJogDistance
    {
        get => shadeJogDistance;
        set
        {
            if (shadeJogDistance != value)
            {
                shadeJogDistance = value;
                LoadTypePropertyHasChanged(nameof(ShadeJogDistance));
            }
        }
    }

    internal PowerType PowerType
    {
        get => powerType;
        set
        {
            if (powerType != value)
            {
                powerType = value;
                LoadTypePropertyHasChanged(nameof(PowerType));
            }
        }
    }

    /// <summary>
    /// Doubles are compared exactly, so values that differ only by rounding still count as a change
    /// and raise a notification.
    /// </summary>
    internal double WindowHeight
    {
        get => windowHeight;
        set
        {
            if (windowHeight != value)
            {
                windowHeight = value;
                LoadTypePropertyHasChanged(nameof(WindowHeight));
            }
        }
    }

    internal double WindowWidth
    {
        get => windowWidth;
        set
        {
            if (windowWidth != value)
            {
                windowWidth = value;
                LoadTypePropertyHasChanged(nameof(WindowWidth));
            }
        }
    }

    internal DriveType DriveType
    {
        get => driveType;
        set
        {
            if (driveType != value)
            {
                driveType = value;
                LoadTypePropertyHasChanged(nameof(DriveType));
            }
        }
    }

    /// <summary>
    /// String inequality here compares by value, but null and the empty string are different values
    /// and count as a change.
    /// </summary>
    internal string MountType
    {
        get => mountType;
        set
        {
            if (mountType != value)
            {
                mountType = value;
                LoadTypePropertyHasChanged(nameof(MountType));
            }
        }
    }

    public int WindowCount
    {
        get => windowCount;
        set
        {
            if (windowCount != value)
            {
                windowCount = value;
                LoadTypePropertyHasChanged(nameof(WindowCount));
            }
        }
    }

    public string OtherShadeDetails
    {
        get => otherShadeDetails;
        set
        {
            if (otherShadeDetails != value)
            {
                otherShadeDetails = value;
                LoadTypePropertyHasChanged(nameof(OtherShadeDetails));
            }
        }
    }


    internal TopTreatment TopTreatment
    {
        get => topTreatment;
        set
        {
            if (topTreatment != value)
            {
                topTreatment = value;
                LoadTypePropertyHasChanged(nameof(TopTreatment));
            }
        }
    }

    internal SideChannelTypes SideChannels
    {
        get => sideChannels;
        set
        {
            if (sideChannels != value)
            {
                sideChannels = value;
                LoadTypePropertyHasChanged(nameof(SideChannels));
            }
        }
    }


    /// <summary>
    /// Only fabrics allowed both by the shade type and by ProductInfo are kept. Intersect keeps the
    /// order of the shade type's list and drops duplicates. For example, a shade list {A, B, C} and
    /// a product list {C, A} give {A, C}.
    /// </summary>
    internal ReadOnlyCollection<FabricType> FabricTypes
    {
        get
        {
            // The list is built on first read only. This relies on ShadeTypeInfo.Fetch finding the
            // current shade type, because otherwise the field stays null when AsReadOnly is
            // called.
            if (shadeFabricTypeList == null)
            {
                FillShadeFabricTypeList();
            }

            return shadeFabricTypeList.AsReadOnly();
        }
    }

    internal ReadOnlyCollection<DriveType> DriveTypes
    {
        get
        {
            if (shadeDriveTypeList == null)
            {
                FillShadeDriveTypeList();
            }

            return shadeDriveTypeList.AsReadOnly();
        }
    }

    internal ReadOnlyCollection<ShadeCommunicationType> ShadeCommunicationTypes
    {
        get
        {
            if (shadeCommunicationTypeList == null)
            {
                FillShadeCommunicationTypeList();
            }

            return shadeCommunicationTypeList.AsReadOnly();
        }
    }

    /// <summary>
    /// The power choices depend on both the shade type and the communication type, which is why the
    /// ShadeCommunicationType setter also refills this list.
    /// </summary>
    internal ReadOnlyCollection<PowerType> PowerTypes
    {
        get
        {
            if (shadePowerTypes == null)
            {
                FillPowerTypeList();
            }

            return shadePowerTypes.AsReadOnly();
        }
    }

    internal ReadOnlyCollection<ShadeDrawSide> DrawSides
    {
        get
        {
            if (shadeDrawSides == null)
            {
                FillShadeDrawSideList();
            }

            return shadeDrawSides.AsReadOnly();
        }
    }

    /// <summary>
    /// Notification comes first, and then the closure list is rebuilt. That rebuild may move
    /// ClosureType, so one draw side change can raise DrawSide, ClosureTypes and ClosureType in
    /// that order.
    /// </summary>
    internal ShadeDrawSide DrawSide
    {
        get => drawSide;
        set
        {
            if (drawSide != value)
            {
                drawSide = value;
                LoadTypePropertyHasChanged(nameof(DrawSide));
                UpdateShadeDrawSideDependentProperties();
            }
        }
    }

    /// <summary>
    /// The closure list depends on DrawSide, not on the shade type. It is rebuilt whenever DrawSide
    /// changes.
    /// </summary>
    internal ReadOnlyCollection<ShadeClosureType> ClosureTypes
    {
        get
        {
            if (shadeClosureTypes == null)
            {
                FillShadeClosureTypeList();
            }

            return shadeClosureTypes.AsReadOnly();
        }
    }

    internal ReadOnlyCollection<TopTreatment> TopTreatments
    {
        get
        {
            if (topTreatments == null)
            {
                FillTopTreatmentsList();
            }

            return topTreatments.AsReadOnly();
        }
    }

    internal ShadeClosureType ClosureType
    {
        get => closureType;
        set
        {
            if (closureType != value)
            {
                closureType = value;
                LoadTypePropertyHasChanged(nameof(ClosureType));
            }
        }
    }
    #endregion

    #region IApplicationCleaning Members

    /// <summary>
    /// When Fetch returns null, the previous list, or null, is left in place. The same holds for
    /// the other Fill methods that use ShadeTypeInfo.
    /// </summary>
    private void FillShadeDriveTypeList()
    {
        ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)ShadeType);

        if (shadeTypeInfo != null)
        {
            this.shadeDriveTypeList = shadeTypeInfo.DriveTypes;
        }
    }

    private void FillPowerTypeList()
    {
        ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)ShadeType);
        if (shadeTypeInfo != null)
        {
            // Filtered by the communication type in effect at the time of the call, so it must run
            // after shadeCommunicationType has been updated.
            this.shadePowerTypes = shadeTypeInfo.GetPowerTypes(ShadeCommunicationType).ToList();
        }
    }
    private void FillShadeCommunicationTypeList()
    {
        ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)ShadeType);

        if (shadeTypeInfo != null)
        {
            this.shadeCommunicationTypeList = shadeTypeInfo.ShadeCommunicationTypes;
        }
    }

    private void FillShadeFabricTypeList()
    {
        ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)ShadeType);

        if (shadeTypeInfo != null)
        {
            this.shadeFabricTypeList = shadeTypeInfo.FabricTypes.Intersect(ProductInfo.Instance.FabricTypes).ToList();
        }
    }

    private void FillShadeDrawSideList()
    {
        ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)ShadeType);
        if (shadeTypeInfo != null)
        {
            this.shadeDrawSides = shadeTypeInfo.DrawSides;
        }
    }

    /// <summary>
    /// A new list is built on every call. Closed allows every ShadeClosureType except
    /// NotApplicable, in ascending enum value order. Any other draw side allows only NotApplicable,
    /// which in turn forces ClosureType to NotApplicable in UpdateShadeDrawSideDependentProperties.
    /// </summary>
    private void FillShadeClosureTypeList()
    {
        shadeClosureTypes = new List<ShadeClosureType>();

        if (this.DrawSide == ShadeDrawSide.Closed)
        {
            shadeClosureTypes.AddRange(Enum.GetValues(typeof(ShadeClosureType)).OfType<ShadeClosureType>());
            shadeClosureTypes.Remove(ShadeClosureType.NotApplicable);
        }
        else
        {
            shadeClosureTypes.Add(ShadeClosureType.NotApplicable);
        }
    }

    private void FillTopTreatmentsList()
    {
        topTreatments = new List<TopTreatment>();

        // The shade type's group decides support. An unsupported group gets the single entry
        // NotApplicable, so that list is never empty.
        bool isTopTreatmentSupported = this.ShadeType.GetShadeGroupTypeForShadeType().IsTopTreatmentSupported();

        if (isTopTreatmentSupported)
        {
            topTreatments.AddRange(this.ShadeType.GetSupportedTopTreatments());
        }
        else
        {
            topTreatments.Add(TopTreatment.NotApplicable);
        }
    }

    /// <summary>
    /// Call this after the fixture's ShadeType changes, so that every type-driven list is rebuilt.
    /// Only FabricTypes, DrawSides and TopTreatments announce their new lists. Only DrawSide and
    /// TopTreatment are moved into their new lists, and the other selections keep their values.
    /// </summary>
    internal void UpdateShadeTypeDependentProperties()
    {
        FillShadeDriveTypeList();
        FillShadeFabricTypeList();
        LoadTypePropertyHasChanged(nameof(FabricTypes));
        FillShadeCommunicationTypeList();
        FillPowerTypeList();
        // This may change DrawSide, which in turn rebuilds the closure list and may reset
        // ClosureType.
        UpdateShadeDrawSideProperties();
        UpdateTopTreatmentsList();
    }

    private void UpdateShadeDrawSideProperties()
    {
        FillShadeDrawSideList();
        LoadTypePropertyHasChanged(nameof(DrawSides));

        // If the current draw side is no longer offered, the first offered one is selected. First
        // throws InvalidOperationException if the shade type offers no draw sides.
        if (!DrawSides.Contains(DrawSide))
        {
            // Assigned through the property rather than the field, so that the closure list and
            // ClosureType follow the new draw side.
            DrawSide = DrawSides.First();
        }
    }

    private void UpdateTopTreatmentsList()
    {
        FillTopTreatmentsList();
        LoadTypePropertyHasChanged(nameof(TopTreatments));

        // The same rule applies as for draw sides. A supported group whose list of top treatments
        // is empty would make First throw.
        if (!TopTreatments.Contains(TopTreatment))
        {
            TopTreatment = TopTreatments.First();
        }
    }
    private void UpdateShadeDrawSideDependentProperties()
    {
        FillShadeClosureTypeList();
        LoadTypePropertyHasChanged(nameof(ClosureTypes));

        // Keeps ClosureType inside the rebuilt list. For example, a change away from Closed leaves
        // only NotApplicable, so ClosureType becomes NotApplicable.
        if (!ClosureTypes.Contains(ClosureType))
        {
            ClosureType = ClosureTypes.First();
        }
    }

    /// <summary>
    /// The order of the writes forms the layout. Zero values come first for fields other load kinds
    /// use, then the shared lighting values, then the empty HVAC and Oblania blocks, then this
    /// load's values, then the processor copies, and finally the empty venetian blind block.
    /// </summary>
    internal override void WriteProperties(IWriter writer)
    {
        // These are written to format delivered by ReadLoadTypeProperties for backward compatibility
        writer.Write("DefaultPulseTime", 0u);
        writer.Write("NormalState", (byte)0);
        writer.Write("ContactClosureOutputType", (byte)0);
        writer.Write("HardStart", false);
        writer.Write("InterlockDelay", (byte)0);
        writer.Write("JogTime", (byte)0);
        writer.Write("JogToLatchTime", (byte)0);
        writer.Write("TimeToOff", (byte)0);
        // The lighting values are taken from the owner's phase control rather than from anything
        // stored here.
        LightingLoadTypeProperties.WriteProperties(writer, OwnerFixture.GetPhaseControl());

        HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);

        OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);

        writer.Write("JogTypeDistance", (byte)0);

        // The enums are written narrowed, as single bytes, except TopTreatment, which is written
        // as a short. ShadeType comes from the fixture.
        writer.Write("ShadeType", (byte)ShadeType);
        writer.Write("TubeRadius", tubeRadius);
        writer.Write("FabricThickness", fabricThickness);
        writer.Write("DefaultSpeed", defaultSpeed);
        writer.Write("CurrentSpeed", currentSpeed);
        writer.Write("ShadeSize", shadeSize);
        writer.Write("ShadeJogTime", shadeJogTime);
        writer.Write("ShadeJogDistance", shadeJogDistance);
        writer.Write("ShadeCommunicationType", (byte)shadeCommunicationType);
        writer.WriteDouble("WindowHeight", WindowHeight);
        writer.WriteDouble("WindowWidth", WindowWidth);
        writer.Write("DriveType", (byte)DriveType);
        writer.Write("MountType", MountType);
        writer.Write("WindowCount", WindowCount);
        writer.Write("OtherShadeDetails", OtherShadeDetails);
        writer.Write("TopTreatment", (short)TopTreatment);
        writer.Write("SideChannels", (byte)SideChannels);
        writer.Write("PowerType", (byte)PowerType);
        writer.Write("DrawSide", (byte)DrawSide);
        writer.Write("ClosureType", (byte)ClosureType);

        // Write Properties to be delivered to Processors
        writer.Write("JogTypeDistance_PROCESSOR", (byte)0);
        // The processor block repeats most settings under a _PROCESSOR suffix. It leaves out
        // PowerType, DrawSide and ClosureType, and it adds the fixture's fabric.
        writer.Write("ShadeType_PROCESSOR", (byte)ShadeType);
        // A hard cast is used here, so an owner that is not a ShadeFixture throws
        // InvalidCastException at this point.
        writer.Write("Fabric_PROCESSOR", (short)((ShadeFixture)OwnerFixture).Fabric);
        writer.Write("TubeRadius_PROCESSOR", tubeRadius);
        writer.Write("FabricThickness_PROCESSOR", fabricThickness);
        writer.Write("DefaultSpeed_PROCESSOR", defaultSpeed);
        writer.Write("CurrentSpeed_PROCESSOR", currentSpeed);
        writer.Write("ShadeSize_PROCESSOR", shadeSize);
        writer.Write("ShadeJogTime_PROCESSOR", shadeJogTime);
        writer.Write("ShadeJogDistance_PROCESSOR", shadeJogDistance);
        writer.Write("ShadeCommunicationType_PROCESSOR", (byte)shadeCommunicationType);
        writer.WriteDouble("WindowHeight_PROCESSOR", WindowHeight);
        writer.WriteDouble("WindowWidth_PROCESSOR", WindowWidth);
        writer.Write("DriveType_PROCESSOR", (byte)DriveType);
        writer.Write("MountType_PROCESSOR", MountType);
        writer.Write("WindowCount_PROCESSOR", WindowCount);
        writer.Write("OtherShadeDetails_PROCESSOR", OtherShadeDetails);
        writer.Write("TopTreatment_PROCESSOR", (short)TopTreatment);
        writer.Write("SideChannels_PROCESSOR", (byte)SideChannels);

        // The record is closed with the empty venetian blind block, so the sequence of keys is the
        // same as for other load kinds.
        VenetianBlindLoadTypeProperties.WriteNullProperties(writer);
    }

    /// <summary>
    /// Used by other load kinds so that their records carry the same shade keys with empty values:
    /// zero, empty string or NotApplicable. nameof gives plain key names, such as "FabricType" and
    /// "TubeRadius".
    /// </summary>
    internal static void WriteNullProperties(IWriter writer)
    {
        writer.Write(nameof(ShadeType), (byte)ShadeType.NotApplicable);
        writer.WriteDouble("OpennessFactor", 0d);
        writer.Write(nameof(FabricType), (byte)FabricType.Unspecified);
        writer.Write("FabricModelNumber", String.Empty);
        writer.Write("FabricFamily", String.Empty);
        writer.Write("FabricColor", String.Empty);
        writer.Write(nameof(TubeRadius), (ushort)0);
        writer.Write(nameof(FabricThickness), (ushort)0);
        writer.Write(nameof(DefaultSpeed), (ushort)0);
        writer.Write(nameof(CurrentSpeed), (ushort)0);
        writer.Write(nameof(ShadeSize), (ushort)0);
        writer.Write(nameof(ShadeJogTime), (ushort)0);
        writer.Write(nameof(ShadeJogDistance), (ushort)0);
        // The communication type, like PowerType below, is written as a null byte rather than
        // zero, so "none" stays distinct from the enum member whose value is zero.
        writer.Write(nameof(ShadeCommunicationType), (byte?)null);
        writer.Write(nameof(WindowHeight), (ushort)0);
        writer.Write(nameof(WindowWidth), (ushort)0);
        writer.Write(nameof(DriveType), (byte)DriveType.NotApplicable);
        writer.Write(nameof(MountType), string.Empty);
        writer.Write(nameof(WindowCount), (ushort)0);
        writer.Write(nameof(OtherShadeDetails), string.Empty);
        writer.Write(nameof(TopTreatment), (byte)TopTreatment.NotApplicable);
        writer.Write(nameof(SideChannels), (byte)SideChannelTypes.NotApplicable);
        writer.Write(nameof(PowerType), (byte?)null);
        writer.Write(nameof(DrawSide), (byte)ShadeDrawSide.NotApplicable);
        writer.Write(nameof(ClosureType), (byte)ShadeClosureType.NotApplicable);
    }

    /// <summary>
    /// Reads the Fqs-prefixed columns straight into fields, so no notifications fire and neither
    /// SetLoadType nor the list caches run. Columns read with GetNotNullUInt16 are required. For
    /// nullable columns, a NULL keeps the field's current value; for example, a NULL
    /// FqsWindowHeight leaves windowHeight at 0 on a new object.
    /// </summary>
    internal override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        tubeRadius = reader.GetNotNullUInt16("FqsTubeRadius");
        fabricThickness = reader.GetNotNullUInt16("FqsFabricThickness");
        defaultSpeed = reader.GetNotNullUInt16("FqsDefaultSpeed");
        currentSpeed = reader.GetNotNullUInt16("FqsCurrentSpeed");
        shadeSize = reader.GetNotNullUInt16("FqsShadeSize");
        shadeJogTime = reader.GetNotNullUInt16("FqsShadeJogTime");
        shadeJogDistance = reader.GetNotNullUInt16("FqsShadeJogDistance");
        // This replaces the communication type that the constructor derived from the fixture's
        // load type, and the fixture's LoadType is not resynced here.
        shadeCommunicationType = (ShadeCommunicationType)reader.GetByte("FqsShadeCommunicationType");

        if (!reader.IsNull("FqsWindowHeight"))
        {
            this.windowHeight = reader.GetDouble("FqsWindowHeight");
        }

        if (!reader.IsNull("FqsWindowWidth"))
        {
            this.windowWidth = reader.GetDouble("FqsWindowWidth");
        }

        short? driveType = reader.GetInt16("FqsDriveType");
        if (driveType.HasValue)
        {
            this.driveType = (DriveType)driveType.Value;
        }

        // A NULL mount type keeps the initializer's empty string, so MountType is not null after a
        // load from a fresh object.
        if (reader.GetString("FqsMountType") != null)
        {
            this.mountType = reader.GetString("FqsMountType");
        }

        short? windowCount = reader.GetInt16("FqsWindowCount");
        if (windowCount.HasValue)
        {
            this.windowCount = windowCount.Value;
        }

        if (reader.GetString("FqsOtherShadeDetails") != null)
        {
            this.otherShadeDetails = reader.GetString("FqsOtherShadeDetails");
        }

        short? topTreatment = reader.GetInt16("FqsTopTreatment");
        if (topTreatment.HasValue)
        {
            this.topTreatment = (TopTreatment)topTreatment.Value;
        }

        // A NULL maps to Unspecified rather than to the NotApplicable value set by the field
        // initializer. Any non-null byte is cast straight to SideChannelTypes.
        byte? sideChannels = reader.GetNullableByte("FqsSideChannels");
        if (sideChannels.HasValue)
        {
            this.sideChannels = (SideChannelTypes)reader.GetByte("FqsSideChannels");
        }
        else
        {
            // FqsSideChannels column value is NULL instead of zero when it is not specified
            this.sideChannels = SideChannelTypes.Unspecified;
        }

        // These columns are required and are cast to the enums without checking that the value is
        // a defined member.
        this.powerType = (PowerType)reader.GetNotNullUInt16("FqsPowerType");
        this.drawSide = (ShadeDrawSide)reader.GetNotNullUInt16("FqsDrawSide");
        this.closureType = (ShadeClosureType)reader.GetNotNullUInt16("FqsClosureType");
    }

    internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out IReadOnlyList<string> mismatchedProperties)
    {
        // The QSShadeLoadTypeProperties class does not have any properties to verify mergeability.
        // Overriding to bypass the default verifications.
        mismatchedProperties = Array.Empty<string>();
        return true;
    }

    #endregion

    #region IEquatable<LoadTypePropertiesBase> Members

    /// <summary>
    /// The hard cast throws InvalidCastException if the target is another load-properties kind.
    /// ShadeType is compared through each object's owning fixture, and the doubles are compared
    /// exactly.
    /// </summary>
    public override bool IsCloneOf(LoadTypePropertiesBase target)
    {
        QSShadeLoadTypeProperties loadType = (QSShadeLoadTypeProperties)target;
        if (loadType.CurrentSpeed != CurrentSpeed || loadType.DefaultSpeed != DefaultSpeed || loadType.FabricThickness != FabricThickness
            || loadType.ShadeCommunicationType != ShadeCommunicationType || loadType.ShadeJogDistance != ShadeJogDistance || loadType.ShadeJogTime != ShadeJogTime
            || loadType.ShadeSize != ShadeSize || loadType.ShadeType != ShadeType || loadType.TubeRadius != TubeRadius || loadType.WindowHeight != WindowHeight
            || loadType.WindowWidth != WindowWidth || loadType.WindowCount != WindowCount || loadType.DriveType != DriveType || loadType.MountType != MountType
            || loadType.OtherShadeDetails != OtherShadeDetails || loadType.TopTreatment != TopTreatment || loadType.SideChannels != SideChannels
            || loadType.PowerType != PowerType || loadType.DrawSide != DrawSide || loadType.ClosureType != ClosureType)
        {
            return false;
        }

        return true;
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Writes into the target through its setters, so the target raises its own notifications.
    /// Setting its communication type may change the target fixture's load type, which is worked
    /// out from the target's own ShadeType.
    /// </summary>
    public override void CopySingleChildProperty(LoadTypePropertiesBase target)
    {
        QSShadeLoadTypeProperties loadType = (QSShadeLoadTypeProperties)target;
        loadType.CurrentSpeed = this.CurrentSpeed;
        loadType.DefaultSpeed = this.DefaultSpeed;
        loadType.FabricThickness = this.FabricThickness;
        loadType.ShadeCommunicationType = this.ShadeCommunicationType;
        loadType.ShadeJogDistance = this.ShadeJogDistance;
        loadType.ShadeJogTime = this.ShadeJogTime;
        loadType.ShadeSize = this.ShadeSize;
        loadType.TubeRadius = this.TubeRadius;
        loadType.WindowHeight = this.WindowHeight;
        loadType.WindowWidth = this.WindowWidth;
        loadType.WindowCount = this.WindowCount;
        loadType.DriveType = this.DriveType;
        loadType.MountType = this.MountType;
        loadType.OtherShadeDetails = this.OtherShadeDetails;
        loadType.TopTreatment = this.TopTreatment;
        loadType.SideChannels = this.SideChannels;
        loadType.PowerType = this.PowerType;
        // DrawSide must precede ClosureType. Setting DrawSide rebuilds the closure list and may
        // reset ClosureType, so assigning ClosureType afterwards makes the copied value win
        // whenever it is allowed.
        loadType.DrawSide = this.DrawSide;
        loadType.ClosureType = this.ClosureType;
    }

    /// <summary>
    /// Mirrors CopySingleChildProperty in the opposite direction, through this object's setters, so
    /// this object raises the notifications and may update its own fixture's load type.
    /// </summary>
    public override void CopyProperties(LoadTypePropertiesBase sourceObject)
    {
        QSShadeLoadTypeProperties sourceType = (QSShadeLoadTypeProperties)sourceObject;

        this.CurrentSpeed = sourceType.CurrentSpeed;
        this.DefaultSpeed = sourceType.DefaultSpeed;
        this.FabricThickness = sourceType.FabricThickness;
        this.ShadeCommunicationType = sourceType.ShadeCommunicationType;
        this.ShadeJogDistance = sourceType.ShadeJogDistance;
        this.ShadeJogTime = sourceType.ShadeJogTime;
        this.ShadeSize = sourceType.ShadeSize;
        this.TubeRadius = sourceType.TubeRadius;
        this.WindowHeight = sourceType.WindowHeight;
        this.WindowWidth = sourceType.WindowWidth;
        this.WindowCount = sourceType.WindowCount;
        this.DriveType = sourceType.DriveType;
        this.MountType = sourceType.MountType;
        this.OtherShadeDetails = sourceType.OtherShadeDetails;
        this.TopTreatment = sourceType.TopTreatment;
        this.SideChannels = sourceType.SideChannels;
        this.PowerType = sourceType.PowerType;
        // ClosureType is assigned after DrawSide so that the reset triggered by the draw side
        // change cannot overwrite the copied value.
        this.DrawSide = sourceType.DrawSide;
        this.ClosureType = sourceType.ClosureType;
    }
    #endregion

    #region Private Fields

    /// <summary>
    /// Set by the constructors and by loading. It selects LoadTypePropertiesType and filters the
    /// power choices.
    /// </summary>
    protected ShadeCommunicationType shadeCommunicationType;

    /// <summary>
    /// Maximum tube radius allowed.  Measured in inches.
    /// </summary>
    protected ushort tubeRadius = 0;

    /// <summary>
    /// Thickness of the fabric in thousandths of an inch
    /// </summary>
    protected ushort fabricThickness = 0;

    /// <summary>
    /// Full Step, maximum speed
    /// </summary>
    protected ushort defaultSpeed = 0;

    /// <summary>
    /// Starts nonzero, unlike defaultSpeed, and InitializeFromDatabase always replaces it.
    /// </summary>
    protected ushort currentSpeed = 9119;

    /// <summary>
    /// Maximum diameter of the shade.  Measured in inches.
    /// </summary>
    protected ushort shadeSize = 133;

    /// <summary>
    /// The jog time and distance start at zero and are replaced when loaded.
    /// </summary>
    protected ushort shadeJogTime;

    protected ushort shadeJogDistance;

    protected DriveType driveType = DriveType.NotApplicable;

    protected string mountType = string.Empty;

    protected TopTreatment topTreatment = TopTreatment.NotApplicable;

    protected int windowCount = 0;

    protected double windowHeight = 0;

    protected double windowWidth = 0;

    protected SideChannelTypes sideChannels = SideChannelTypes.NotApplicable;

    protected string otherShadeDetails = string.Empty;
    /// <summary>
    /// These list caches stay null until first read and are replaced, not edited, by the Fill
    /// methods, except the closure and top treatment lists, which are rebuilt as new lists on each
    /// fill.
    /// </summary>
    private List<FabricType> shadeFabricTypeList;
    private List<DriveType> shadeDriveTypeList;
    private List<ShadeCommunicationType> shadeCommunicationTypeList;
    private List<PowerType> shadePowerTypes;
    private List<ShadeDrawSide> shadeDrawSides;
    private List<ShadeClosureType> shadeClosureTypes;
    private List<TopTreatment> topTreatments;
    /// <summary>
    /// Defaults to the enum's zero value until loaded or set.
    /// </summary>
    protected PowerType powerType;
    /// <summary>
    /// Both start as NotApplicable. Because NotApplicable is not Closed, the closure list built for
    /// this draw side is exactly [NotApplicable], which matches the default closureType.
    /// </summary>
    private ShadeDrawSide drawSide = ShadeDrawSide.NotApplicable;
    private ShadeClosureType closureType = ShadeClosureType.NotApplicable;

    #endregion
}
