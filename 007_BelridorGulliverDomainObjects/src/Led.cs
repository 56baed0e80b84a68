/*
 * Holds one keypad or device LED: its on and off states, its status-on and nightlight intensities,
 * its number within the parent model and its optional backlight components. An instance is either
 * built new through Create, which takes intensities from the parent's LED controller and, for a
 * device's first LED, from building preferences, or loaded through FetchInternal, which checks the
 * delete list and the cache before reading a row and picking the subclass by LedType.
 * InitializeFromDatabase fills the fields from a row and adds the instance to the cache, and
 * WriteProperties writes them back. Property changes go through SetProperty or
 * SetPropertyInternal, which raise change events and mark the object dirty.
 * CompileProcessorsToTransferTo decides whether the LED goes to the parent's processors or is
 * recorded by id only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
///   The class representing the control station device led
/// </summary>
[BelridorLogging]
public class Led : ConditionDomainObjectBase
{
    /// <summary>
    /// Number of the LED within the parent's model; the LedInfo property looks it up on every
    /// access, and ChangeLedInfo is the only place besides construction and loading that changes
    /// it.
    /// </summary>
    protected uint ledNumber;
    /// <summary>
    /// Keeps the enum's default value until a database load, SetPropertyInternal or a copy sets it.
    /// </summary>
    private LedState inactiveLedState;
    /// <summary>
    /// Nullable because InitializeFromDatabase only overwrites it when the column is not null, so
    /// an LED built with the parameterless constructor keeps null if the column is empty.
    /// </summary>
    protected uint? ledInfoId;
    /// <summary>
    /// Created and fetched lazily by ChildBacklightComponents on first access; always read through
    /// that property, never this field directly.
    /// </summary>
    private BacklightComponentList childBacklightComponents;

    /// <summary>
    /// Initial values only; the LedInfo constructor replaces both from the parent's LED controller,
    /// and a database load replaces both from the row.
    /// </summary>
    private byte nightlightIntensity = 8;
    private byte statusOnIntensity = 255;

    /// <summary>
    /// Changed only by a database load, SetPropertyInternal or CopySingleChildPropertyInternal,
    /// since the property setter is private.
    /// </summary>
    private ushort ledNumberOnLink = 0xFFFF;

    /// <summary>
    /// Used as is by LEDs built through either protected constructor until a load or a property set
    /// replaces it.
    /// </summary>
    private LedState activeLedState = LedState.On;

    /// <summary>
    /// USed by <see cref="DynamicLed"/>
    /// </summary>
    protected LedType ledType = LedType.PhysicalLed;
    /// <summary>
    /// For pre-creation of light display led.
    /// </summary>
    protected Led () {
        // The parameterless constructor does not pass a type to the base, so the type is set here;
        // FetchInternal uses this constructor and then relies on InitializeFromDatabase to fill
        // every other field.
        ObjectType = Infrastructure.DomainObjectFramework.ObjectType.Led;
    }

    /// <summary>
    /// Constructs an instance of led from its respective led info
    /// </summary>
    /// <param name="name">Name for the led</param>
    /// <param name="ledInfo">Led info with the properties</param>
    /// <param name="belridorParent">Parent, usually control station device,Enclosure device or control station channel</param>
    private Led (string name, LedInfo ledInfo, DomainDeviceBase belridorParent) : base(Infrastructure.DomainObjectFramework.ObjectType.Led, name, belridorParent) {
        // The check comes before ledInfo.Number and ledInfo.Id are read, so a null info fails with
        // a localized argument exception instead of a null dereference.
        if (ledInfo is null) {
            throw new BelridorInvalidArgumentException(I18NStringKey.LAP_InternalLedInfoNullExceptionMsg);
        }
        ledNumber = ledInfo.Number;
        ledInfoId = ledInfo.Id;

        #region LogicDirect

        // For a parent with IsPalladiomKeypad the nightlight goes to 0 through the property, so
        // the change event is raised and the LED is marked dirty when the value differs from the
        // field's initial value; other parents get the controller default written straight into
        // the field, with no event.
        if (belridorParent.IsPalladiomKeypad) {
            NightlightIntensity = 0;
        } else {
            nightlightIntensity = belridorParent.LedController.DefaultNightlightIntensity;
        }

        // The controller default is only a starting value: a sibling's intensity or a building
        // preference below may replace it.
        statusOnIntensity = belridorParent.LedController.DefaultStatusOnIntensity;
        #endregion

        // For a thermostat parent, one backlight component of the type named by the LedInfo is
        // added; reading ChildBacklightComponents creates and fetches the list first, so AddNew
        // works on a loaded list.
        if ((belridorParent is ControlStationDevice cs) && cs.IsPalladiomThermostat) {
            if (ledInfo.BacklightComponentTypeId != null) {
                ChildBacklightComponents.AddNew(BacklightComponentType);
            }
        }

        // When the parent already has LEDs, this one takes the device's StatusOnIntensity so it
        // matches its siblings, and the preference defaults are skipped by returning early.
        if ((belridorParent is ControlStationDevice csd) && csd.ChildLeds.Any()) {
            statusOnIntensity = (byte)csd.StatusOnIntensity;
            return;
        }

        // Reached only when the parent is not a ControlStationDevice or has no LEDs yet; this may
        // overwrite statusOnIntensity again with a value chosen from the model family.
        InitializeDefaultValuesFromPreference();
    }

    /// <summary>
    /// Leaves the intensity, state and link fields at their initializers and ledNumber at zero; the
    /// caller must set them.
    /// </summary>
    protected Led ( string name, ProjectDomainObjectBase belridorParent )
        : base( Infrastructure.DomainObjectFramework.ObjectType.Led,name,belridorParent ) {

    }

    /// <summary>
    /// Child backlight components
    /// </summary>
    internal BacklightComponentList ChildBacklightComponents {
        // The list is created and fetched on the first read only; later reads return the same
        // instance, so adding, loading and deleting children all work on one list.
        get {
            if (childBacklightComponents == null) {
                childBacklightComponents = new BacklightComponentList(this, "BacklightComponentList");
                childBacklightComponents.Fetch();
            }
            return childBacklightComponents;
        }
    }

    /// <summary>
    /// Backlight component type applicable only to Palladiom/Sivoia thermostat
    /// </summary>
    public BacklightComponentType BacklightComponentType {
        // Gives Off when there is no LedInfo for this LED or the info has no backlight type id;
        // otherwise the stored id is cast straight to the enum.
        get {
            var type = BacklightComponentType.Off;

            if (LedInfo != null) {
                if (LedInfo.BacklightComponentTypeId != null) {
                    type = (BacklightComponentType)LedInfo.BacklightComponentTypeId.Value;
                }
            }

            return type;
        }
    }

    /// <summary>
    /// Identify if Physical or Phantom or Dynamic keypad LEDs
    /// </summary>
    public LedType LedType {
        get {
            return ledType;
        }
    }

    /// <summary>
    /// Button group assigned to led
    /// </summary>
    public ButtonGroup? ButtonGroupAssignedTo {
        // Found by scanning the parent's buttons in GetCorrespondingButton; null when no button
        // maps to this LED.
        get {
            var button = GetCorrespondingButton();
            return button?.ButtonGroupAssignedTo;
        }
    }

    /// <summary>
    /// Night light intensity property
    /// </summary>
    public byte NightlightIntensity {
        get {
            return nightlightIntensity;
        }
        // Assigning the same value does nothing, so no event is raised and the LED is not marked
        // dirty.
        set {
            if (nightlightIntensity != value) {
                nightlightIntensity = value;
                RaisePropertyChangeAndMarkDirty("NightlightIntensity");
            }
        }
    }
    /// <summary>
    /// Status On intensity property
    /// </summary>
    public byte StatusOnIntensity {
        get {
            return statusOnIntensity;
        }
        // Unlike NightlightIntensity, this goes through SetProperty by name; the matching case in
        // SetPropertyInternal writes the field and raises the change.
        set {
            this.SetProperty("StatusOnIntensity", value);
        }
    }

    /// <summary>
    /// Led info for the model of the parent device
    /// </summary>
    protected virtual LedInfo LedInfo {
        // Resolved on each access from the parent's ModelInfo by ledNumber, not by ledInfoId, so
        // ChangeLedInfo redirects it; requires the parent to be a DomainDeviceBase.
        get {
            return ( (DomainDeviceBase)BelridorParent ).ModelInfo.GetLedInfo(ledNumber);
        }
    }

    /// <summary>
    /// Contents for the backlight components list
    /// </summary>
    public BelridorObservableReadOnlyCollection<BacklightComponent> ObservableBacklightComponents {
        // Reading this triggers the lazy creation and fetch of the backlight component list.
        get {
            return this.ChildBacklightComponents.GetObservableContents();
        }
    }

    /// <summary>
    /// You can only retrieve led number for the parent device using this property. ComponentNumber property will return the actual component needed at Lap side.
    /// So use this property when you want to distinguish led within its parent. For example data delivery as parameter, to find line number, etc.
    /// </summary>
    public uint LedNumber {
        get { return ledNumber; }
    }

    /// <summary>
    /// The mapped LedInfo's Id. Only needed for internal operations (example: setting isfactoryused flag).
    /// Please do not use outside design tool.
    /// </summary>
    public uint? LedInfoId {
        get { return ledInfoId; }
    }

    /// <summary>
    /// The number for this led to be used at Belridor Application Processor. 
    /// This is computed independent of <see cref="EnclosureDevice"/>
    /// or <see cref="ControlStationDevice"/> this led belongs to.
    /// </summary>
    public virtual ushort ComponentNumber {
        // When no LedInfo exists for ledNumber, the type, id and number are logged at information
        // level and the led number stands in, as DynamicLed does without a button.
        get {
            if (LedInfo == null) {
                Log.LogInformation(null, "No corresponding LedInfo for {TypeName} led id {LedId}, led number {LedNumber} !",
                    GetType().Name, this.Id, this.ledNumber);
                return (ushort)this.ledNumber;
            }

            return (ushort)LedInfo.ComponentNumber;
        }
    }

    /// <summary>
    /// Led Number On Link
    /// </summary>
    public ushort LedNumberOnLink {
        // The setter is private: outside this class the value changes only through
        // SetPropertyInternal, loading or copying, and only a real change raises the event.
        get { return ledNumberOnLink; }
        private set {
            if (ledNumberOnLink != value) {
                this.ledNumberOnLink = value;
                RaisePropertyChangeAndMarkDirty("LedNumberOnLink");
            }
        }
    }

    /// <summary>
    /// Overriddden to lookup the ancestor that can hold the Led.
    /// </summary>
    public virtual DomainDeviceBase? CommunicationsMasterDevice {
        // Delegates to the parent device, so it requires the parent to be a DomainDeviceBase;
        // derived LEDs override it to choose another ancestor.
        get {
            return ((DomainDeviceBase)BelridorParent).CommunicationsMasterDevice;
        }
    }

    /// <summary>
    /// Backlight state
    /// </summary>
    public LedState ActiveLedState {
        get {
            return this.activeLedState; 
        }
        // Routed through SetProperty by name; the ActiveLedState case in SetPropertyInternal
        // writes the field and raises the change only when the value differs.
        set {
            this.SetProperty("ActiveLedState", value);
        }
    }

    /// <summary>
    /// Backlight state
    /// </summary>
    public LedState InactiveLedState {
        get {
            return this.inactiveLedState;
        }
        // Same routing as ActiveLedState, through the InactiveLedState case in
        // SetPropertyInternal.
        set {
            this.SetProperty("InactiveLedState", value); 
        }
    }

    #region Derived Preference Default Values

    /// <summary>
    /// The delete list is checked first so that a deleted LED is not returned from the cache or
    /// read back from the database; the cache is checked next, and the database is queried only
    /// when the cache has no entry.
    /// </summary>
    private static Led? FetchInternal ( uint id ) {
        if (DeleteManager.IsContained(Infrastructure.DomainObjectFramework.ObjectType.Led, id)) {
            return null;
        }
        Led? led = Cache.GetCache().Get(Infrastructure.DomainObjectFramework.ObjectType.Led, id) as Led;

        // When the query returns no row, led stays null and that null is what goes to
        // ValidateAndReturn.
        if (led is null) {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_Led");
            dbProvider.Add("@InpLedID", id);
            IBelridorDataReader reader = dbProvider.ExecuteReader();

            if (reader.Read()) {
                // The stored LedType byte picks the concrete class, so a row saved for a derived
                // LED is loaded as that class rather than as a plain Led.
                LedType type = (LedType)reader.GetByte("LedType");
                //S3INTEG-15917
                switch(type) {
                    case LedType.DynamicKeypadLed:
                        led = new DynamicLed();
                        break;
                    case LedType.PhysicalLed:
                        led = new Led();
                        break;
                    case LedType.PhantomLed:
                        led = new PhantomLed();
                        break;
                    case LedType.VoiceCommandLed:
                        led = new VoiceCommandLed();
                        break;
                    default:
                        // Any other stored type value stops loading with a localized
                        // NotSupportedException naming the type.
                        throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.LED_UnsupportedLedTypeExceptionMsg,type.ToString()));

                }
                // Called on the subclass just created, so a derived override of
                // InitializeFromDatabase runs; that method also adds the instance to the cache.
                led.InitializeFromDatabase(reader);
            }
        }
        return ValidateAndReturn<Led>(led);

    }

    /// <summary>
    /// Constructor for the led type
    /// </summary>
    /// <param name="name"> name of the led</param>
    /// <param name="ledInfo"> Led info object for that particular led type</param>
    /// <param name="belridorParent"> Parent object: buschassis,virtualtransformerbushassis,buskeypad or keypad</param>
    /// <returns>A fully populate led object</returns>
    internal static Led Create ( string name, LedInfo ledInfo, DomainDeviceBase belridorParent) {
        // The only way outside this class to build a new LED from model info; all the
        // default-intensity rules live in the private constructor it calls.
        return new Led( name, ledInfo, belridorParent );
    }

    /// <summary>
    /// Creates a new led from the reader if led is not in cache, else returns the existing cached instance.
    /// </summary>
    /// <param name="reader">Database reader containing the led properties</param>
    /// <returns>Led instance from the database or from the cache</returns>
    internal static Led? CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) {
        // Only the id is taken from the reader's current row; FetchInternal then uses the cache or
        // runs its own query, so the other columns of this row are not read here.
        return Led.FetchInternal(Led.GetLedIdFromReader(reader));
    }

    /// <summary>
    /// Fetches Led from cache if it is in cache otherwise fetches it from the database and adds it to cache.
    /// If it is not in cache and not in DB then returns null.
    /// </summary>
    /// <param name="id"></param>
    /// <returns>Led instance</returns>
    public static Led Fetch( uint id ) {
        // Can return null, when the LED is on the delete list or no row exists for the id.
        return FetchInternal( id );
    }

    /// <summary>
    /// Which id column to consider 
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    public static uint GetLedIdFromReader( IBelridorDataReader reader ) {
        // A null LedID column becomes 0.
        return reader.GetUInt32("LedID") ?? 0;
    }

    /// <summary>
    /// Fetches led from database
    /// </summary>
    /// <param name="id">The Id of the led to fetch from the database</param>
    protected void DBFetch (uint id) {
        using IDBProvider dbProvider = DataAccessManager.NewProjectProvider( "sel_Led" );
        // Fills this existing instance in place; unlike FetchInternal it checks neither the delete
        // list nor the cache, and leaves the instance untouched when no row is found.
        dbProvider.Add( "@InpLedID", id);
       
        IBelridorDataReader reader = dbProvider.ExecuteReader();

        if (reader.Read()) {
            InitializeFromDatabase(reader);
        }
    }

    /// <summary>
    /// Initializes the led instance from the reader
    /// </summary>
    /// <param name="reader">Database reader containing all the led properties</param>
    protected override void InitializeFromDatabase( IBelridorDataReader reader ) {
        // Events stay suppressed from here until the end of the load, so setting the parent, the
        // where-used id and a generated XID does not raise property changes.
        SuppressEvent = true;
        id = GetLedIdFromReader( reader );
        uint parentId = reader.GetNotNullUInt32(DataBaseColumnNames.Led.WhereUsedId);

        templateID = reader.GetUInt32( DatabaseTableColumnNames.LED_TABLE.TEMPLATE_ID_COL_NAME );
        templateUsedID = reader.GetUInt32( DatabaseTableColumnNames.LED_TABLE.TEMPLATE_USED_ID_COL_NAME );
        templateReferenceID = reader.GetUInt32( DatabaseTableColumnNames.LED_TABLE.TEMPLATE_REFERENCE_ID_COL_NAME );
        templateInstanceNumber = reader.GetUInt32( DatabaseTableColumnNames.LED_TABLE.TEMPLATE_INSTANCE_NUMBER_COL_NAME );

        // The where-used id is set from the non-null column before the name and the intensities
        // are read.
        SetWhereUsed(parentId);
        
        name = reader.GetNotNullString(DataBaseColumnNames.Led.Name);
        databaseRevision = reader.GetNotNullUInt16(DataBaseColumnNames.Led.DatabaseRevision);
        sortOrder = reader.GetNotNullInt32( DataBaseColumnNames.Led.SortOrder);
        nightlightIntensity = reader.GetByte(DataBaseColumnNames.Led.NightlightIntensity);
        statusOnIntensity = reader.GetByte(DataBaseColumnNames.Led.StatusOnIntensity);
        ledType = (LedType)reader.GetByte(DataBaseColumnNames.Led.LedType);
        ledNumber = reader.GetNotNullUInt32(DataBaseColumnNames.Led.LedNumber);
        // A null LedInfoId column leaves ledInfoId as it was rather than clearing it.
        if (reader.GetUInt32(DataBaseColumnNames.Led.LedInfoId) != null) {
            ledInfoId = reader.GetUInt32(DataBaseColumnNames.Led.LedInfoId);
        }
        this.ledNumberOnLink = reader.GetNotNullUInt16(DataBaseColumnNames.Led.LedNumberOnLink);
        this.activeLedState = (LedState)reader.GetByte(DataBaseColumnNames.Led.ActiveLedState);
        this.inactiveLedState = (LedState)reader.GetByte(DataBaseColumnNames.Led.InactiveLedState);

        // The stored parent type decides which fetch method the lazy parent reference uses; see
        // SetParent, which throws for unsupported types.
        ObjectType parentDeviceType = (ObjectType)reader.GetUInt16(DataBaseColumnNames.Led.ParentDeviceType) ;
        SetParent(parentDeviceType,reader.GetUInt32(DataBaseColumnNames.Led.ParentId));
        // MarkOld runs after all stored fields are read and before the XID is read or generated.
        MarkOld();
        // The XID is read through a keypad button table column constant; when it is null a new XID
        // is generated with true passed.
        xid = reader.GetString( DatabaseTableColumnNames.CSKEYPAD_BUTTON_TABLE.XID_COL );
        if (xid == null) {
            this.generateXID( true );
        }
        SuppressEvent = false;
        // The instance goes into the cache only after it is fully initialized, so later lookups in
        // FetchInternal find it instead of querying again.
        Cache.GetCache().Add(this);
    }

    /// <summary>
    /// Updates Led State
    /// </summary>
    internal void UpdateLedState() {
        // Does nothing when the LED has no matching button or that button has no programming
        // model.
        ProgrammingModel? pm = GetCorrespondingProgrammingModel();
        if(pm is not null) {
            pm.UpdateLedState();
        }
        
    }

    private ProgrammingModel? GetCorrespondingProgrammingModel()
    {
        ProgrammingModel? pm = null;
        var button = GetCorrespondingButton();
        if(button is not null) {
            pm = button.ProgrammingModel;
        }
        return pm;
    }

    /// <summary>
    /// Determines which preference setting to use for StatusOnIntensity
    /// </summary>
    internal override void InitializeDefaultValuesFromPreference() {
        // Base defaults are applied first; then the first matching model family sets
        // statusOnIntensity and returns, so at most one family rule applies, and a parent without
        // ModelInfo keeps only the base defaults.
        base.InitializeDefaultValuesFromPreference();

        if((BelridorParent is DomainDeviceBase controlStation) && (controlStation.ModelInfo is not null)) {
            if(controlStation.ModelInfo.IsPalladiomKeypad()) {
                this.InitializePalladiomKeypadActiveRingIntensity();
                return;
            }

            if(controlStation.ModelInfo.IsAlisseKeypad()) {
                this.InitializeAlisseKeypadActiveRingIntensity();
                return;
            }

            if (controlStation.ModelInfo.IsRFDartKeypad()) {
                this.InitializeRFDarterKeypadActiveRingIntensity();
                return;
            }

            if (controlStation.ModelInfo.IsSunnataFanControl()) {
                this.InitializeSunnataFanControlActiveRingIntensity();
                return;
            }

            // Unlike the checks above, this one asks the device and not its ModelInfo.
            if (controlStation.IsViertiKeypad) {
                this.InitializeViertiKeypadActiveRingIntensity();
                return;
            }
        }
    }

    /// <summary>
    /// Sets the Palladiom StatusOnIntensity to the preference value.
    /// </summary>
    public void InitializePalladiomKeypadActiveRingIntensity() {
        // The preference value is cast to PalladiomBacklightIntensity, then to int, and mapped by
        // IntensityHelperMethods.GetCorrespondingStatusIntensity; the result is truncated to a
        // byte, and a missing preference leaves the intensity unchanged.
        PreferenceDomainObjectBase? preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.Palladiom_BacklightIntensity, PreferenceTypes.BuildingPreferences);
        if(preference is not null) {
            this.statusOnIntensity = (byte)IntensityHelperMethods.GetCorrespondingStatusIntensity((int)(PalladiomBacklightIntensity)preference.PreferenceValue);
        }
    }

    /// <summary>
    /// Sets the Alisse StatusOnIntensity to the preference value.
    /// </summary>
    public void InitializeAlisseKeypadActiveRingIntensity() {
        // The preference value is converted straight to a byte; Convert.ToByte throws
        // OverflowException for values outside 0 to 255.
        PreferenceDomainObjectBase ? preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.AlisseKeypadActiveRingIntensity, PreferenceTypes.BuildingPreferences);
        if(preference is not null) {
            this.statusOnIntensity = Convert.ToByte(preference.PreferenceValue);
        }
    }

    /// <summary>
    /// Sets the RF Darter StatusOnIntensity to the preference value.
    /// </summary>
    public void InitializeRFDarterKeypadActiveRingIntensity() {
        // When the preference value carries CCXDeviceRingIntensityLevelAttribute, the attribute's
        // IntensityValue is used; otherwise the value itself is converted, and a missing
        // preference leaves the intensity unchanged.
        PreferenceDomainObjectBase? preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.DarterKeypadActiveIntensity, PreferenceTypes.BuildingPreferences);
        if(preference is not null) {
            if((preference.PreferenceValue as Enum)?.GetAttribute<CCXDeviceRingIntensityLevelAttribute>() != null) {
                this.statusOnIntensity = Convert.ToByte(((Enum)preference.PreferenceValue).GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue);
            } else {
                this.statusOnIntensity = Convert.ToByte(preference.PreferenceValue);
            }
        }
    }

    /// <summary>
    /// Sets the Sunnata Fan Control StatusOnIntensity to the preference value.
    /// </summary>
    public void InitializeSunnataFanControlActiveRingIntensity() {
        // Same attribute-first rule as the RF keypad method, read from the fan control preference.
        PreferenceDomainObjectBase? preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.SunnataFanControlActiveIntensity, PreferenceTypes.BuildingPreferences);
        if(preference is not null) {
            if((preference.PreferenceValue as Enum)?.GetAttribute<CCXDeviceRingIntensityLevelAttribute>() != null) {
                this.statusOnIntensity = Convert.ToByte(((Enum)preference.PreferenceValue).GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue);
            } else {
                this.statusOnIntensity = Convert.ToByte(preference.PreferenceValue);
            }
        }
    }

    /// <summary>
    /// Sets the Vierti StatusOnIntensity to the preference value.
    /// </summary>
    public void InitializeViertiKeypadActiveRingIntensity() {
        // Same attribute-first rule again, read from the keypad preference for this family.
        PreferenceDomainObjectBase? preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ViertiKeypadActiveIntensity, PreferenceTypes.BuildingPreferences);
        if (preference is not null) {
            if ((preference.PreferenceValue as Enum)?.GetAttribute<CCXDeviceRingIntensityLevelAttribute>() != null) {
                this.statusOnIntensity = Convert.ToByte(((Enum)preference.PreferenceValue).GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue);
            } else {
                this.statusOnIntensity = Convert.ToByte(preference.PreferenceValue);
            }
        }
    }

    #endregion

    /// <summary>
    /// Set the values directly on the private fields. This will not do cross property validation and setting properties that are internal to the led
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="propertyValue"></param>
    public override object? SetPropertyInternal(string propertyName, object? propertyValue) {
        // Pre-validation runs before any case, so it covers every property name, including those
        // passed on to the base class.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

        // Each case saves the current value before writing, and that saved value is what the
        // method returns.
        object? propertyOriginalValue;
        switch (propertyName) {
            case("NightlightIntensity"):
                propertyOriginalValue = NightlightIntensity;
                // Goes through the property setter, which raises the change only when the value
                // differs.
                NightlightIntensity = Convert.ToByte(propertyValue);
                break;
            case("StatusOnIntensity"):
                propertyOriginalValue = StatusOnIntensity;
                // The field is written here rather than through the public setter, which itself
                // goes through SetProperty; the event is raised only on a real change.
                byte value = Convert.ToByte(propertyValue);
                if (StatusOnIntensity != value) {
                    statusOnIntensity = value;
                    RaisePropertyChangeAndMarkDirty("StatusOnIntensity");
                }
                break;
            case("LedNumberOnLink"):
                propertyOriginalValue = LedNumberOnLink;
                // This is an unboxing cast, so the value must be a boxed ushort; an int or any
                // other boxed type throws InvalidCastException.
                LedNumberOnLink = (ushort)propertyValue;
                break;
            case("ActiveLedState"):
                propertyOriginalValue = ActiveLedState;
                // The unboxing cast accepts a boxed LedState or a value of its underlying type;
                // other types throw InvalidCastException.
                LedState value1 = (LedState)propertyValue;
                if (activeLedState != value1) {
                    this.activeLedState = value1;
                    RaisePropertyChangeAndMarkDirty("ActiveLedState");
                }
                break;
            case("InactiveLedState"):
                propertyOriginalValue = InactiveLedState;
                LedState value2 = (LedState)propertyValue;
                if (inactiveLedState != value2) {
                    this.inactiveLedState = value2;
                    RaisePropertyChangeAndMarkDirty("InactiveLedState");
                }
                break;
            default:
                // Names not handled here are passed to the base class, and its returned original
                // value is passed back.
                propertyOriginalValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }
        return propertyOriginalValue;
    }

    /// <summary>
    /// Overridden method to set the parent id for the processor to be transferred to for button group model to be associated
    /// with this led. This is needed only for logic direct scenario.
    /// </summary>
    public override void CompileProcessorsToTransferTo() {
        // An LED on a GUI-only component is recorded by id alone, with no processors.
        ControlStationDevice? csd = this.BelridorParent as ControlStationDevice;
        if ((csd is not null) && (csd.ChildComponentForGUIOnly)) {
            ObjectToProcessorMap.Add(this.Id);
        } else {
            // The parent's processor ids and master processor id are used only if both are present
            // and a programming model can be tied to this LED.
            ReadOnlyCollection<uint>? belridorParentProcessIds = ( (ProjectDomainObjectBase)BelridorParent ).ProcessorsToTransferToIds;
            uint? belridorParentMasterProcessorId = ( (ProjectDomainObjectBase)BelridorParent ).MasterProcessorId;
         
            // A model counts as tied when the matching button is in a valid button group, or the
            // parent is a thermostat or a hybrid keypad; for example, a plain keypad LED with no
            // button group is recorded by id only, even when the parent has processors.
            bool isButtonGroupModelAssociatedWithLed = ( ButtonGroupAssignedTo is not null && ButtonGroupAssignedTo.IsValid ) ||
                   (csd is not null && ( csd.IsPalladiomThermostat || csd.IsGrafikTHybridKeypad));
            if ( ( belridorParentProcessIds.Count > 0 && belridorParentMasterProcessorId != null ) && isButtonGroupModelAssociatedWithLed ) {
                ObjectToProcessorMap.Add( this, belridorParentProcessIds, belridorParentMasterProcessorId );
            } else {
                ObjectToProcessorMap.Add( this.Id );
            }
        }
    }

    /// <summary>
    /// Changes the led information
    /// </summary>
    /// <param name="info">New led information</param>
    internal void ChangeLedInfo (LedInfo info) {
        // ledNumber changes first, so the LedInfo property resolves to the new info; the name is
        // rebuilt from the number, for example 3 gives "Led 3".
        this.ledNumber = info.Number;
        this.ledInfoId = info.Id;
        this.Name = "Led " + ledNumber.ToString();
        RaisePropertyChangeAndMarkDirty("LedInfo");
    }

    /// <summary>
    /// Calculates component number independent of <see cref="ControlStationDevice"/>/> 
    /// and <see cref="EnclosureDevice"/>/>
    /// This will be used for all gulliver operations foucusing at the design side.
    /// </summary>
    /// <returns>Component number of this led</returns>
    public ushort CalculateComponentNumberInCommunicationsMaster() {
        // In this class both numbers come from CalculateComponentNumber, so a derived override of
        // that method changes both values.
        return CalculateComponentNumber();
    }
    /// <summary>
    /// Calculates component number in the context of <see cref="EnclosureDevice"/>/> 
    /// and <see cref="ControlStationDevice"/> this led is within.
    /// This will be used for all gulliver operations foucusing at the device side.
    /// </summary>
    /// <returns>Component number of this led</returns>
    public virtual ushort CalculateComponentNumber() {
        // Virtual so that derived LEDs can compute the number differently; here it is the model's
        // component number from LedInfo.
        return ComponentNumber;
    }

    /// <summary>
    /// Always reports false for this class.
    /// </summary>
    public override bool CanBeDeletedExternally() {
        return false;
    }

    /// <summary>
    /// Returns the corresponding button associated with this led if any
    /// </summary>
    /// <returns>The corresponding button; otherwise null</returns>
    public virtual KeypadButton? GetCorrespondingButton() {
        // Scans the parent's buttons in order and matches by Id, returning the first button whose
        // corresponding LED has this Id, or null; requires the parent to be a DomainDeviceBase.
        Led? correspondingLed;
        foreach (KeypadButton button in ( (DomainDeviceBase)BelridorParent ).GetChildButtons()) {
            correspondingLed = button.GetCorrespondingLed();
            if (correspondingLed != null) {
                if (correspondingLed.Id == this.Id) {
                    return button;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Delete all children in this object's hierarchy
    /// </summary>
    protected override void DeleteDescendants() {
        // Reading ChildBacklightComponents loads the list first, so children stored in the
        // database are deleted too.
        ChildBacklightComponents.DeleteAll();
    }

    /// <summary>
    /// Presistence of led to database
    /// </summary>
    /// <param name="writer"> Database writer to write the led properties</param>
    internal sealed override void  WriteProperties (IWriter writer) {
        // The id is written even for a deleted LED; every other column is written only when the
        // LED is not deleted.
        writer.Write(DataBaseColumnNames.Led.ID, Id);

        if (!IsDeleted) {
            writer.Write(DataBaseColumnNames.Led.WhereUsedId, GetWhereUsedId());
            // Template ids are refreshed from the parent before they are written, so the row
            // reflects the current parent.
            SetTemplateIDBasedOnParent();
            writer.Write(DataBaseColumnNames.Led.TemplateID, this.TemplateID);
            writer.Write(DataBaseColumnNames.Led.TemplateUsedID, this.TemplateUsedID);
            writer.Write(DataBaseColumnNames.Led.TemplateReferenceID, this.TemplateReferenceID);
            writer.Write(DataBaseColumnNames.Led.TemplateInstanceNumber, this.TemplateInstanceNumber);
            writer.Write(DataBaseColumnNames.Led.ObjectType, (ushort)ObjectType);
            writer.Write(DataBaseColumnNames.Led.ParentDeviceId, BelridorParent.Id);
            writer.Write(DataBaseColumnNames.Led.ParentDeviceType, (ushort)BelridorParent.ObjectType);
            writer.Write(DataBaseColumnNames.Led.LedType, (byte)ledType);
            // The design revision is always the application's current database version, while the
            // database revision column keeps the value loaded with the LED.
            ushort designRevision = AppConstants.CurrentDBVersion;
            writer.Write(DataBaseColumnNames.Led.DesignRevision, designRevision);
            writer.Write(DataBaseColumnNames.Led.DatabaseRevision, DatabaseRevision);
            writer.Write(DataBaseColumnNames.Led.SortOrder, this.SortOrder);
            // Both component numbers are stored; in this class they are equal, and derived classes
            // may make them differ.
            writer.Write(DataBaseColumnNames.Led.ComponentNumberForProcessor, CalculateComponentNumber());
            writer.Write(DataBaseColumnNames.Led.ComponentNumberInCommunicationsMaster,
                CalculateComponentNumberInCommunicationsMaster());
            // A null column is written when no communications master device exists.
            if (CommunicationsMasterDevice != null) {
                writer.Write(DataBaseColumnNames.Led.CommunicationsMasterDeviceId,
                    CommunicationsMasterDevice.Id);
            } else {
                writer.Write(DataBaseColumnNames.Led.CommunicationsMasterDeviceId, (uint?)null);
            }
            writer.Write(DataBaseColumnNames.Led.Name, Name);
            writer.Write(DataBaseColumnNames.Led.StatusOnIntensity, StatusOnIntensity);
            writer.Write(DataBaseColumnNames.Led.NightlightIntensity, NightlightIntensity);
            writer.Write(DataBaseColumnNames.Led.LedNumber, LedNumber);
            writer.Write(DataBaseColumnNames.Led.LedInfoId, this.ledInfoId);
            writer.Write(DataBaseColumnNames.Led.LedNumberOnLink, this.LedNumberOnLink);
            writer.Write(DataBaseColumnNames.Led.ActiveLedState, (byte)this.ActiveLedState);
            writer.Write(DataBaseColumnNames.Led.InactiveLedState, (byte)this.InactiveLedState);
            // Written as 0 when the LED has no button or the button has no programming model.
            writer.Write(DataBaseColumnNames.Led.ProgrammingModelId, GetProgrammingModelId());
            writer.Write(DataBaseColumnNames.Led.LedTypeProcessor, (byte)this.ledType);
            writer.Write( DataBaseColumnNames.Led.Xid, Xid );

            // Derived-class columns are written last; the default writes the virtual LED columns
            // as nulls.
            WritePropertiesInternal(writer);
        }
    }

    /// <summary>
    /// Gets the Programming Model Id
    /// </summary>
    /// <returns>Programming Model Id</returns>
    internal uint? GetProgrammingModelId() {
        // Starts at 0, so the result is 0 rather than null when no button or no programming model
        // is found.
        uint programmingModelId = 0;
        var button = this.GetCorrespondingButton();
        if(button != null) {
            if(button.ProgrammingModel != null) {
                programmingModelId = button.ProgrammingModel.Id;
            }
        }

        return programmingModelId;
    }

    /// <summary>
    /// All the derived class can override this method to add specific virtual properties
    /// </summary>
    /// <param name="writer"></param>
    protected virtual void WritePropertiesInternal(IWriter writer) {
        // Plain LEDs have no virtual properties, so the shared routine writes nulls for those
        // columns.
        VirtualLed.WriteNullProperties(writer);
    }

    /// <summary>
    /// Loads all the led from database reader instance
    /// </summary>
    /// <param name="reader"> Database reader containing all the led properties</param>
    public static void LoadAllObjectsFromDB (IBelridorDataReader reader) {
        // A null reader throws a localized argument exception before any read.
        if(reader is null) {
            throw new BelridorInvalidArgumentException(I18NStringKey.ARG_InputParameterNullMsg, "reader");
        }
        // Walks every result set and every row; each row only supplies an id, and the loaded LEDs
        // are discarded, since the aim is to fill the cache.
        do {
            while (reader.Read()) {
                Led.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        } while (reader.NextResult());
    }

    /// <summary>
    /// Copies over the led properties from current led object to the target led object
    /// </summary>
    /// <param name="target">The led to copy over the properties</param>
    protected override void CopySingleChildPropertyInternal(DomainObjectBase target) {
        // The target must be a Led or the cast throws; values are copied through setters, so each
        // changed value raises an event and marks the target dirty, and backlight components are
        // left to CopyBacklightComponents.
        Led led = (Led)target;
        led.ActiveLedState = this.ActiveLedState;
        led.InactiveLedState = this.InactiveLedState;
        led.LedNumberOnLink = this.LedNumberOnLink;
        led.StatusOnIntensity = this.StatusOnIntensity;
        led.NightlightIntensity = this.NightlightIntensity;
    }

    /// <summary>
    /// Copies over backlight component properties to the target
    /// </summary>
    /// <param name="target">The led to copy over the backlight components</param>
    public void CopyBacklightComponents(DomainObjectBase target) {
        // The target must be a Led; both lists are loaded lazily before their children's
        // properties are copied.
        Led led = (Led)target;
        this.ChildBacklightComponents.CopyChildrenProperties(led.ChildBacklightComponents);
    }

    /// <summary>
    /// Determines whether a clonedDomainObject is within this hierarchy
    /// </summary>
    /// <param name="cloneDomainObject">The cloneDomainObject object to compare this hierarchy against</param>
    /// <returns>True if a clone</returns>
    protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject) {
        // Unlike the property copy, this also compares the backlight components; name, number and
        // ids are not compared.
        Led led = (Led)cloneDomainObject;
        if (this.ActiveLedState != led.ActiveLedState || this.InactiveLedState != led.InactiveLedState ||
            this.LedNumberOnLink != led.LedNumberOnLink || this.StatusOnIntensity != led.StatusOnIntensity ||
            !this.ChildBacklightComponents.IsCloneOf(led.ChildBacklightComponents) || this.NightlightIntensity != led.NightlightIntensity) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Loads a child object at creation time.  Derived classes override to handle own children.
    /// </summary>
    /// <param name="child">Child to load</param>
    internal override void LoadChildInternal(DomainObjectBase child) {
        // Backlight components go into the lazily loaded list; any other child type is passed to
        // the base class.
        switch (child.ObjectType) {
            case ObjectType.BacklightComponent:
                ChildBacklightComponents.LoadItem((BacklightComponent)child);
                break;
            default:
                base.LoadChildInternal(child);
                break;
        }
    }

    #region OverrideFromLIDO
    /// <summary>
    /// Set the parent
    /// </summary>
    /// <param name="parentObjectType"> parent's object type</param>
    /// <param name="parentID">Parent's id property </param>
    protected override void SetParent(ObjectType parentObjectType, uint? parentID) {
        // Each supported parent type gets a lazy reference with the matching fetch method;
        // Enclosure, BusKeypad, TemplateDevice and RFKeypad all load through
        // ControlStationDevice.Fetch, and any other type throws a localized argument exception.
        switch (parentObjectType) {
            case ObjectType.Enclosure:
            case ObjectType.BusKeypad:
            case ObjectType.TemplateDevice:
            case ObjectType.RFKeypad:
                SetParent(new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(parentID,
                    new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>.TypeFetchMethod(ControlStationDevice.Fetch)));
                break;
            case ObjectType.TouchscreenKeypadUserInterface:
                SetParent(new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(parentID,
                    new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>.TypeFetchMethod(TouchscreenKeypadUserInterface.Fetch)));
                break;
            case ObjectType.EnclosureDevice:
                SetParent(new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(parentID,
                    new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>.TypeFetchMethod(EnclosureDevice.Fetch)));
                break;
            case ObjectType.Processor:
                SetParent(new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(parentID,
                    new ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>.TypeFetchMethod(Processor.FetchProcessor)));
                break;
            default:
                //S3INTEG-16807
                throw new BelridorInvalidArgumentException(I18NStringKey.ARG_InvalidObjectTypeParentRelationshipExceptionMsg, parentObjectType, this.ObjectType);
        }
    }
    #endregion

    /// <summary>
    /// Get the value of the writable property from the Domain Object instance
    /// </summary>
    /// <param name="propertyEnum">Enum of the property to get</param>
    /// <param name="conditionType">Type of condition</param>
    /// <returns>An instance of <see cref="ConditionOperandValueBase"/> subtype</returns>
    public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType) {
        // For ActiveLedState, a condition can choose from exactly four states; other properties
        // are passed to the base class.
        if (propertyEnum == RuntimePropertyNumberEnum.ActiveLedState) {
            List<object> values = new List<object> {
                LedState.On, LedState.Off, LedState.FlashSlow, LedState.FlashFast
            };
            return new EnumBasedConditionOperand(values);
        }
        return base.GetConditionOperandValue(propertyEnum, conditionType);
    }

    /// <summary>
    /// Static accessor for the shared logger of this class, used when ComponentNumber finds no
    /// LedInfo.
    /// </summary>
    private static ILogger<Led> Log {
        get {
            return BelridorLogging<Led>.Log;
        }
    }
}
