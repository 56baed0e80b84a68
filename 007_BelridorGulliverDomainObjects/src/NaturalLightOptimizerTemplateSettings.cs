/*
 * Persists one area template's shade-show settings as a project domain object: six lift and tilt
 * levels, a template override and a tilt-support flag. Objects come either from a database row or
 * from Create, and loaded rows are registered in the shared cache so a later fetch of the same ID
 * returns that instance, while IDs on the delete list yield null. Every public setter is paired
 * with a case in SetPropertyInternal that pre-validates, stores only a differing value and marks
 * the object dirty. WriteProperties emits the same columns that InitializeFromDatabase reads.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

public class NaturalLightOptimizerTemplateSettings : ProjectDomainObjectBase
{
    private int privacyLiftLevel;
    private int privacyTiltLevel;
    private bool nloTemplateSupportsTilt;
    private NaturalLightOptimizerTemplateOverride nloTemplateOverride;

    /// <summary>
    /// Registers one range rule per level property, keyed by the property name; this runs once,
    /// before the type is first used.
    /// </summary>
    static NaturalLightOptimizerTemplateSettings()
    {
        RangeValidationOfNLOShowLevel.Create(nameof(FadefighterLiftLevel), I18NStringKey.NaturalLightOptimizerTemplateLiftLevelMinMustBeLessThanMaxStringKey);
        RangeValidationOfNLOShowLevel.Create(nameof(FadefighterTiltLevel), I18NStringKey.NaturalLightOptimizerTemplateLiftLevelMinMustBeLessThanMaxStringKey);
        RangeValidationOfNLOShowLevel.Create(nameof(ViewLiftLevel), I18NStringKey.NaturalLightOptimizerTemplateLiftLevelMinMustBeLessThanMaxStringKey);
        RangeValidationOfNLOShowLevel.Create(nameof(ViewTiltLevel), I18NStringKey.NaturalLightOptimizerTemplateLiftLevelMinMustBeLessThanMaxStringKey);
        RangeValidationOfNLOShowLevel.Create(nameof(PrivacyLiftLevel), I18NStringKey.NaturalLightOptimizerTemplateLiftLevelMinMustBeLessThanMaxStringKey);
        RangeValidationOfNLOShowLevel.Create(nameof(PrivacyTiltLevel), I18NStringKey.NaturalLightOptimizerTemplateLiftLevelMinMustBeLessThanMaxStringKey);
    }

    public bool NLOTemplateSupportsTilt
    {
        get => nloTemplateSupportsTilt;
        // The backing field is written only by the matching case in SetPropertyInternal and by the
        // database load, never directly by a setter.
        set => SetProperty(nameof(NLOTemplateSupportsTilt), value);
    }

    public NaturalLightOptimizerTemplateOverride NLOTemplateOverride
    {
        get => nloTemplateOverride;
        set => SetProperty(nameof(NLOTemplateOverride), value);
    }

    public int FadefighterLiftLevel
    {
        get => fadefighterLiftLevel;
        set => SetProperty(nameof(FadefighterLiftLevel), value);
    }
    public int FadefighterTiltLevel
    {
        get => fadefighterTiltLevel;
        set => SetProperty(nameof(FadefighterTiltLevel), value);
    }
    public int ViewLiftLevel
    {
        get => viewLiftLevel;
        set => SetProperty(nameof(ViewLiftLevel), value);
    }
    public int ViewTiltLevel
    {
        get => viewTiltLevel;
        set => SetProperty(nameof(ViewTiltLevel), value);
    }
    public int PrivacyLiftLevel
    {
        get => privacyLiftLevel;
        set => SetProperty(nameof(PrivacyLiftLevel), value);
    }
    public int PrivacyTiltLevel
    {
        get => privacyTiltLevel;
        set => SetProperty(nameof(PrivacyTiltLevel), value);
    }

    public override int SortOrder
    {
        get => sortOrder;
        // Raises a change only when the value differs and, unlike the level properties, does not
        // mark the object dirty.
        internal set
        {
            if (sortOrder != value)
            {
                sortOrder = value;
                OnPropertyChanged(nameof(SortOrder));
            }
        }
    }

    /// <summary>
    /// New objects start at the shipped fade-fighter and view defaults; the privacy fields stay at
    /// 0, which equals the privacy defaults, and a database load overwrites all six.
    /// </summary>
    private int fadefighterLiftLevel = NLOShowParameters.DefaultFadeFighterLiftLevel;
    private int fadefighterTiltLevel = NLOShowParameters.DefaultFadeFighterTiltLevel;
    private int viewLiftLevel = NLOShowParameters.DefaultViewLiftLevel;
    private int viewTiltLevel = NLOShowParameters.DefaultViewTiltLevel;

    /// <summary>
    /// Used only by FetchInternal for objects that are then filled from a row; it sets just the
    /// object type.
    /// </summary>
    private NaturalLightOptimizerTemplateSettings()
    {
        ObjectType = ObjectType.NaturalLightOptimizerTemplateSettings;
    }

    /// <summary>
    /// Used by Create for a new, unsaved object under the given parent.
    /// </summary>
    private NaturalLightOptimizerTemplateSettings(string name, ProjectDomainObjectBase belridorParent)
        : base(ObjectType.NaturalLightOptimizerTemplateSettings, name, belridorParent)
    { }

    /// <summary>
    /// Resolution order is the delete list first, so a deleted ID returns null even if still
    /// cached, then the cache, and only then the database, either by ID or from the row the reader
    /// already points at.
    /// </summary>
    private static NaturalLightOptimizerTemplateSettings? FetchInternal(uint id, IBelridorDataReader? reader)
    {
        if (DeleteManager.IsContained(ObjectType.NaturalLightOptimizerTemplateSettings, id))
        {
            return null;
        }

        if (Cache.GetCache().Get(ObjectType.NaturalLightOptimizerTemplateSettings, id) is not NaturalLightOptimizerTemplateSettings aNaturalLightOptimizerTemplateSettings)
        {
            aNaturalLightOptimizerTemplateSettings = new NaturalLightOptimizerTemplateSettings();
            if (reader == null)
            {
                // If the ID has no row, DBFetch leaves the object uninitialised and uncached
                // before it reaches ValidateAndReturn.
                aNaturalLightOptimizerTemplateSettings.DBFetch(id);
            }
            else
            {
                aNaturalLightOptimizerTemplateSettings.InitializeFromDatabase(reader);
            }
        }

        return ValidateAndReturn(aNaturalLightOptimizerTemplateSettings);
    }

    internal static NaturalLightOptimizerTemplateSettings Create(string name, ProjectDomainObjectBase belridorParent)
    {
        return new NaturalLightOptimizerTemplateSettings(name, belridorParent);
    }

    /// <summary>
    /// The reader must be positioned on a row; a cached instance is returned as is, without
    /// refreshing it from that row.
    /// </summary>
    internal static NaturalLightOptimizerTemplateSettings? CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        return FetchInternal(GetNaturalLightOptimizerTemplateSettingsIdFromReader(reader), reader);
    }

    public static NaturalLightOptimizerTemplateSettings? Fetch(uint id)
    {
        return FetchInternal(id, null);
    }

    private static uint GetNaturalLightOptimizerTemplateSettingsIdFromReader(IBelridorDataReader reader)
    {
        // The ID column must hold a value; reading Value of a null result throws
        // InvalidOperationException.
        return reader.GetUInt32("NaturalLightOptimizerTemplateSettingsID")!.Value;
    }

    protected void DBFetch(uint id)
    {
        using IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerTemplateSettings");
        dBProvider.Add("@InpID", id);
        IBelridorDataReader reader = dBProvider.ExecuteReader();
        if (reader.Read())
        {
            InitializeFromDatabase(reader);
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Events are suppressed and backing fields written directly, so loading neither runs the
        // pre-validation in SetPropertyInternal nor marks the object dirty.
        SuppressEvent = true;
        this.id = GetNaturalLightOptimizerTemplateSettingsIdFromReader(reader);
        name = reader.GetNotNullString("Name");
        fadefighterLiftLevel = reader.GetNotNullInt32("FadefighterLiftLevel");
        fadefighterTiltLevel = reader.GetNotNullInt32("FadefighterTiltLevel");
        viewLiftLevel = reader.GetNotNullInt32("ViewLiftLevel");
        viewTiltLevel = reader.GetNotNullInt32("ViewTiltLevel");
        privacyLiftLevel = reader.GetNotNullInt32("PrivacyLiftLevel");
        privacyTiltLevel = reader.GetNotNullInt32("PrivacyTiltLevel");
        // Stored as a byte; WriteProperties writes the same byte cast, so enum values and stored
        // numbers must stay in step.
        nloTemplateOverride = (NaturalLightOptimizerTemplateOverride)reader.GetByte("NLOTemplateOverride");
        nloTemplateSupportsTilt = reader.GetBool("NLOTemplateSupportsTilt");
        // The parent is given as an ID plus AreaTemplate.Fetch, so the area template is resolved
        // through that fetch rather than loaded inline here.
        SetParent(new(reader.GetUInt32("ParentAreaTemplateId"),
            AreaTemplate.Fetch));
        // After MarkOld and caching, the instance counts as persisted and unchanged, and every
        // later fetch of this ID returns this same object.
        MarkOld();
        Cache.GetCache().Add(this);
        SuppressEvent = false;
    }

    protected override void DeleteDescendants()
    {
    }

    /// <summary>
    ///   Return a clone of this ProjectDomainObjectBase
    /// </summary>
    /// <param name="parent">The parent.
    /// </param>
    protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
    {
        ProjectDomainObjectBase? cloned = null;

        // Only an AreaTemplate parent is handled: its shade template type is set first, then the
        // settings object it exposes is filled with this object's values; for any other parent
        // null is returned.
        if (parent is AreaTemplate)
        {
            AreaTemplate clonedAreaTemplate = (AreaTemplate)parent;
            clonedAreaTemplate.AutoControlShadeTemplateType = AreaTemplateType.NaturalLightOptimizer;
            cloned = clonedAreaTemplate.NaturalLightOptimizerTemplateSettings;
            CopySingleChildPropertyInternal(cloned);
        }

        return cloned!;
    }

    ////  <summary>
    ////    Copy property of this from original
    ////  </summary>
    ////  <param name="target">A target</param>
    protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
    {
        // Values go through the target's public setters, so each is pre-validated and the target
        // is marked dirty only for values that actually change.
        NaturalLightOptimizerTemplateSettings targetNloTemplateSettings = (NaturalLightOptimizerTemplateSettings)target;
        targetNloTemplateSettings.FadefighterLiftLevel = FadefighterLiftLevel;
        targetNloTemplateSettings.FadefighterTiltLevel = FadefighterTiltLevel;
        targetNloTemplateSettings.ViewLiftLevel = ViewLiftLevel;
        targetNloTemplateSettings.ViewTiltLevel = ViewTiltLevel;
        targetNloTemplateSettings.PrivacyLiftLevel = PrivacyLiftLevel;
        targetNloTemplateSettings.PrivacyTiltLevel = PrivacyTiltLevel;

        targetNloTemplateSettings.NLOTemplateOverride = NLOTemplateOverride;
        targetNloTemplateSettings.NLOTemplateSupportsTilt = NLOTemplateSupportsTilt;
    }

    /// <summary>
    ///   Create link between association and target objec.
    /// </summary>
    internal override void CloneAssociations()
    {
    }

    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Validation runs before the switch, ahead of any change to the object.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

        object retVal;
        // Each case returns the value held before the call, unboxes the incoming object to the
        // property's type, and raises the change and marks dirty only when the value differs; for
        // example, setting ViewLiftLevel to 10000 while it holds 10000 returns 10000 and changes
        // nothing. A value boxed as another type fails at the cast.
        switch (propertyName)
        {
            case nameof(FadefighterLiftLevel):
                retVal = FadefighterLiftLevel;
                if (fadefighterLiftLevel != (int)propertyValue)
                {
                    fadefighterLiftLevel = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(FadefighterLiftLevel));
                }

                break;

            case nameof(FadefighterTiltLevel):
                retVal = FadefighterTiltLevel;
                if (fadefighterTiltLevel != (int)propertyValue)
                {
                    fadefighterTiltLevel = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(FadefighterTiltLevel));
                }

                break;

            case nameof(ViewLiftLevel):
                retVal = ViewLiftLevel;
                if (viewLiftLevel != (int)propertyValue)
                {
                    viewLiftLevel = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(ViewLiftLevel));
                }

                break;

            case nameof(ViewTiltLevel):
                retVal = ViewTiltLevel;
                if (viewTiltLevel != (int)propertyValue)
                {
                    viewTiltLevel = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(ViewTiltLevel));
                }

                break;

            case nameof(PrivacyLiftLevel):
                retVal = PrivacyLiftLevel;
                if (privacyLiftLevel != (int)propertyValue)
                {
                    privacyLiftLevel = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(PrivacyLiftLevel));
                }

                break;

            case nameof(PrivacyTiltLevel):
                retVal = PrivacyTiltLevel;
                if (privacyTiltLevel != (int)propertyValue)
                {
                    privacyTiltLevel = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(PrivacyTiltLevel));
                }

                break;

            case nameof(NLOTemplateOverride):
                retVal = NLOTemplateOverride;
                if (nloTemplateOverride != (NaturalLightOptimizerTemplateOverride)propertyValue)
                {
                    nloTemplateOverride = (NaturalLightOptimizerTemplateOverride)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(NLOTemplateOverride));
                }

                break;

            case nameof(NLOTemplateSupportsTilt):
                retVal = NLOTemplateSupportsTilt;
                if (nloTemplateSupportsTilt != (bool)propertyValue)
                {
                    nloTemplateSupportsTilt = (bool)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(NLOTemplateSupportsTilt));
                }
                break;
                
            default:
                // Any other property name is handled by the base implementation.
                retVal = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        return retVal;
    }

    ////WriteProperties
    internal override void WriteProperties(IWriter visitor)
    {
        // Id is written even for a deleted object; the remaining columns only while it is not
        // deleted.
        visitor.Write("Id", Id);
        if (!IsDeleted)
        {
            visitor.Write("Name", Name);
            // Requires a parent; with none set this access throws.
            visitor.Write("ParentAreaTemplateId", BelridorParent!.Id);
            visitor.Write("NLOTemplateSupportsTilt", NLOTemplateSupportsTilt);
            visitor.Write("NLOTemplateOverride", (byte)NLOTemplateOverride);
            visitor.Write("FadefighterLiftLevel", FadefighterLiftLevel);
            visitor.Write("FadefighterTiltLevel", FadefighterTiltLevel);
            visitor.Write("ViewLiftLevel", ViewLiftLevel);
            visitor.Write("ViewTiltLevel", ViewTiltLevel);
            visitor.Write("PrivacyLiftLevel", PrivacyLiftLevel);
            visitor.Write("PrivacyTiltLevel", PrivacyTiltLevel);
        }
    }

    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        // A null reader is rejected before any row is read.
        if (reader == null)
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.ProjectProxyLoadAllObjectsFromDBSpParamException, nameof(reader));
        }

        // Reads every result set the reader returns, not just the first; rows for deleted IDs are
        // skipped by FetchInternal and rows already cached keep their cached instance.
        while (true)
        {
            while (reader.Read())
            {
                _ = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }

            if (!reader.NextResult())
            {
                break;
            }
        }
    }
}
