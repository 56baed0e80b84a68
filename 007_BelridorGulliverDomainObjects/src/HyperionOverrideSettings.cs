/*
 * Base for the four kinds of sensor override settings (brightness, indirect brightness, shadow and
 * hold visor), which are read from one project query. Loading goes through FetchInternal. It
 * returns null for deleted ids and reuses cached objects. Otherwise it reads a row, picks the
 * subclass from the row's ObjectType column and fills it in InitializeFromDatabase, which also
 * adds it to the cache. The values live in a HyperionOverrideParameters instance in user units;
 * the processor helpers convert them to controller values, and WriteProperties writes both forms.
 * Per-type constants are looked up by runtime type, so an entry must be registered for every
 * concrete subclass before it is loaded or written.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

public abstract class HyperionOverrideSettings : ProjectDomainObjectBase
{
    private HyperionOverrideParameters hyperionOverrideParameters;
    internal HyperionOverrideParameters Parameters
    {
        get
        {
            return hyperionOverrideParameters;
        }
        set
        {
            // Compared by reference, so assigning a new parameters object marks the settings dirty
            // and raises a change for "Parameters" even if its values equal the old ones. Changing
            // a property on the existing object does neither.
            if (!ReferenceEquals(value, hyperionOverrideParameters))
            {
                hyperionOverrideParameters = value;
                RaisePropertyChangeAndMarkDirty("Parameters");
            }
        }
    }

    protected uint lightLevel;
    protected uint sunnyThreshold;
    public const ushort MinutesToSecondsUnitMultiplier = 60;
    /// <summary>
    /// A visor position equal to this value is passed to the processor unchanged instead of being
    /// converted as a shade level.
    /// </summary>
    private const uint VisorPositionTrackOn = 65280;

    protected HyperionOverrideSettings(ObjectType objectType)
    {
        ObjectType = objectType;
    }

    protected HyperionOverrideSettings(ObjectType objectType, string name, Domain belridorParent)
        : base(objectType, name, belridorParent)
    {
    }

    /// <summary>
    /// The reader must already be positioned on a row; its HyperionOverrideSettingsID column
    /// decides which object is looked up or built.
    /// </summary>
    internal static HyperionOverrideSettings CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        return FetchInternal(GetHyperionOverrideSettingsIdFromReader(reader), reader);
    }
    /// <summary>
    /// Looks in the cache first and queries the database only on a miss. Returns null for a deleted
    /// id.
    /// </summary>
    public static HyperionOverrideSettings Fetch(uint id)
    {
        return FetchInternal(id, null);
    }
    private static HyperionOverrideSettings FetchInternal(uint id, IBelridorDataReader reader)
    {
        // The deleted-object and cache lookups search all four override types at once, so an id is
        // found whichever subclass holds it.
        ObjectType[] types = { ObjectType.HyperionBrightnessSettings, ObjectType.HyperionIndirectBrightnessSettings, ObjectType.HyperionShadowSettings, ObjectType.HyperionHoldVisorOverrideSettings };
        if (DeleteManager.IsContained(types, id))
        {
            return null;
        }
        HyperionOverrideSettings item = (HyperionOverrideSettings)Cache.GetCache().Get(types, id);
        if (item == null)
        {
            // With no reader, the row is queried by id. If the query returns no row, item stays
            // null and null is passed to ValidateAndReturn.
            if (reader == null)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_HyperionOverrideSettings"))
                {
                    provider.Add("@InpHyperionOverrideSettingsID", id);
                    reader = provider.ExecuteReader();
                    if (reader.Read())
                    {
                        item = FetchHyperionOverrideSettings(reader);
                    }
                }
            }
            else
            {
                // A reader supplied by the caller is used at its current row without calling Read.
                item = FetchHyperionOverrideSettings(reader);
            }
        }
        return DomainObjectBase.ValidateAndReturn(item);
    }

    private static HyperionOverrideSettings FetchHyperionOverrideSettings(IBelridorDataReader reader)
    {
        HyperionOverrideSettings hyperionOverrideSettings;
        // The ObjectType column decides the concrete subclass, and any other value throws
        // BelridorInvalidArgumentException.
        ObjectType objectType = (ObjectType)reader.GetUInt16("ObjectType").Value;
        switch (objectType)
        {
            case ObjectType.HyperionBrightnessSettings:
                hyperionOverrideSettings = new HyperionBrightnessSettings();
                break;
            case ObjectType.HyperionShadowSettings:
                hyperionOverrideSettings = new HyperionShadowSettings();
                break;
            case ObjectType.HyperionIndirectBrightnessSettings:
                hyperionOverrideSettings = new HyperionIndirectBrightnessSettings();
                break;
            case ObjectType.HyperionHoldVisorOverrideSettings:
                hyperionOverrideSettings = new HyperionHoldVisorOverrideSettings();
                break;
            default:
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidObjectType);
        }
        hyperionOverrideSettings.InitializeFromDatabase(reader);
        return hyperionOverrideSettings;
    }

    /// <summary>
    /// Walks every row of every result set and builds or reuses only the rows whose ObjectType
    /// matches; rows of other types are skipped. A null reader throws.
    /// </summary>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader, ObjectType objectType)
    {
        if (reader == null)
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.ParametersCannotBeNothing, new object[] { "reader" });
        }
        do
        {
            while (reader.Read())
            {
                if (reader.GetUInt16("ObjectType").Value == (ushort)objectType)
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        } while (reader.NextResult());
    }

    /// <summary>
    /// The ramp getters convert the stored angles with ConvertToProcessorReadableDegrees, while
    /// loading applies ConvertToUIReadableDegrees to the same columns.
    /// </summary>
    internal ushort GetSunriseDarkRampStart()
    {
        return Utilities.ConvertToProcessorReadableDegrees(Parameters.RampSlopeParameter.sunriseDarkRampStart);
    }
    internal ushort GetSunriseDarkLowAngleCutOff()
    {
        return Utilities.ConvertToProcessorReadableDegrees(Parameters.RampSlopeParameter.sunriseDarkLowAngleCutOff);
    }
    internal ushort GetSunriseDarkRampEnd()
    {
        return Utilities.ConvertToProcessorReadableDegrees(Parameters.RampSlopeParameter.sunriseDarkRampEnd);
    }
    internal ushort GetSunsetDarkRampStart()
    {
        return Utilities.ConvertToProcessorReadableDegrees(Parameters.RampSlopeParameter.sunsetDarkRampStart);
    }
    internal ushort GetSunsetDarkLowAngleCutOff()
    {
        return Utilities.ConvertToProcessorReadableDegrees(Parameters.RampSlopeParameter.sunsetDarkLowAngleCutOff);
    }
    internal ushort GetSunsetDarkRampEnd()
    {
        return Utilities.ConvertToProcessorReadableDegrees(Parameters.RampSlopeParameter.sunsetDarkRampEnd);
    }
    private static uint GetHyperionOverrideSettingsIdFromReader(IBelridorDataReader reader)
    {
        return reader.GetUInt32("HyperionOverrideSettingsID").Value;
    }

    /// <summary>
    /// Converts the lux threshold to sensor ticks for the Altitude sensor type.
    /// </summary>
    internal ushort GetLightLevelThreshholdForProcessor()
    {
        return LightIntensityUnitConverter.ConvertLuxToTicks(hyperionOverrideParameters.LightLevelThresholdValue, Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Altitude);
    }

    /// <summary>
    /// Uses the same conversion on the derived sunny threshold, so the concrete type's hysteresis
    /// direction is applied before converting.
    /// </summary>
    internal ushort GetSunnyLevelThreshholdForProcessor()
    {
        return LightIntensityUnitConverter.ConvertLuxToTicks(hyperionOverrideParameters.SunnyThreshold, Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Altitude);
    }

    internal ushort GetTimeUntilOverride()
    {
        return Utilities.CalculateProcessorLevelForOverrideTimeout(hyperionOverrideParameters.TimeUntilOverride);
    }

    /// <summary>
    /// Not stored per object: the value comes from the constants registered for the runtime type.
    /// </summary>
    internal ushort GetSunnyTimeout()
    {
        return HyperionOverrideConstants.GetHyperionOverrideConstants(this.GetType()).SunnyTimeOut;
    }

    /// <summary>
    /// When VisorPosition equals VisorPositionTrackOn, it is cast and returned as is. Any other
    /// value goes through CalculateShadeLevelForProcessor.
    /// </summary>
    internal ushort GetVisorPositionForProcessor()
    {
        ushort visorPosition = (ushort)hyperionOverrideParameters.VisorPosition;
        if (hyperionOverrideParameters.VisorPosition != VisorPositionTrackOn)
        {
            visorPosition = Utilities.CalculateShadeLevelForProcessor(hyperionOverrideParameters.VisorPosition);
        }
        return visorPosition;
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Events are suppressed while the fields are set, so loading does not raise change
        // notifications. They are re-enabled just before the object goes into the cache.
        SuppressEvent = true;

        id = GetHyperionOverrideSettingsIdFromReader(reader);
        uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
        templateID = reader.GetUInt32("TemplateID");
        templateUsedID = reader.GetUInt32("TemplateUsedID");
        templateReferenceID = reader.GetUInt32("TemplateReferenceID");
        templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
        SetWhereUsed(whereUsedId);
        name = reader.GetNotNullString("Name");
        sortOrder = reader.GetNotNullInt32("SortOrder");
        needsTransfer = reader.GetBool("NeedsTransfer");
        // The parent Domain is not fetched here. It is loaded through Domain.Fetch when first
        // needed.
        SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Domain.Fetch));

        // The database holds the processor timeout level. It is converted to minutes for the
        // parameters object, and GetTimeUntilOverride turns it back into a processor level on
        // write.
        uint timeUntilOverride = Utilities.GetOverrideTimeOutValueInMinutes((ushort)reader.GetNotNullUInt32("TimeUntilOverride"));
        // The ramp columns are read as ushort processor degrees and kept in UI degrees.
        RampSlopeParameters rampSlopeParameter = new RampSlopeParameters();
        rampSlopeParameter.sunriseDarkRampStart = Utilities.ConvertToUIReadableDegrees(reader.GetUInt16("SunriseDarkRampStart"));
        rampSlopeParameter.sunriseDarkLowAngleCutOff = Utilities.ConvertToUIReadableDegrees(reader.GetUInt16("SunriseDarkLowAngleCutOff"));
        rampSlopeParameter.sunriseDarkRampEnd = Utilities.ConvertToUIReadableDegrees(reader.GetUInt16("SunriseDarkRampEnd"));
        rampSlopeParameter.sunsetDarkRampStart = Utilities.ConvertToUIReadableDegrees(reader.GetUInt16("SunsetDarkRampStart"));
        rampSlopeParameter.sunsetDarkLowAngleCutOff = Utilities.ConvertToUIReadableDegrees(reader.GetUInt16("SunsetDarkLowAngleCutOff"));
        rampSlopeParameter.sunsetDarkRampEnd = Utilities.ConvertToUIReadableDegrees(reader.GetUInt16("SunsetDarkRampEnd"));
        // The hysteresis direction is not a column; it comes from the constants registered for
        // this concrete type.
        hyperionOverrideParameters = new HyperionOverrideParameters(reader.GetNotNullUInt32("LightLevelThreshold"),
            timeUntilOverride, reader.GetNotNullUInt32("Hysteresis"), reader.GetNotNullUInt32("VisorPosition"),
            rampSlopeParameter, HyperionOverrideConstants.GetHyperionOverrideConstants(GetType()).HysteresisType);
        MarkOld();

        SuppressEvent = false;
        // Adding to the cache last means later FetchInternal calls return this instance instead of
        // reading the row again.
        Cache.GetCache().Add(this);
    }

    protected virtual void InitializeSpecificPropertiesFromDatabase(IBelridorDataReader reader)
    {
        reader.GetUInt16("SunriseDarkRampStart");
        reader.GetUInt16("SunriseDarkLowAngleCutOff");
        reader.GetUInt16("SunriseDarkRampEnd");
        reader.GetUInt16("SunsetDarkRampStart");
        reader.GetUInt16("SunsetDarkLowAngleCutOff");
        reader.GetUInt16("SunsetDarkRampEnd");
    }

    internal override void WriteProperties(IWriter writer)
    {
        writer.Write("Id", Id);
        writer.Write("NeedsTransfer", NeedsTransfer);
        // A deleted object writes only Id and NeedsTransfer.
        if (IsDeleted)
        {
            return;
        }

        writer.Write("WhereUsedId", GetWhereUsedId());
        // Called before the template ids are written, so any change it makes to them is included.
        SetTemplateIDBasedOnParent();
        writer.Write("TemplateID", TemplateID);
        writer.Write("TemplateUsedID", TemplateUsedID);
        writer.Write("TemplateReferenceID", TemplateReferenceID);
        writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
        writer.Write("ObjectType", (ushort)ObjectType);
        writer.Write("ParentID", BelridorParent.Id);
        writer.Write("ParentObjectType", (ushort)BelridorParent.ObjectType);
        writer.Write("Name", Name);

        writer.Write("DesignRevision", (ushort)1);
        writer.Write("DatabaseRevision", DatabaseRevision);
        writer.Write("SortOrder", SortOrder);

        // The threshold is written both in lux and as processor ticks, while the SunnyThreshold
        // column receives ticks only.
        writer.Write("LightLevelThreshold", hyperionOverrideParameters.LightLevelThresholdValue);
        writer.Write("LightLevelThreshold_PROCESSOR", GetLightLevelThreshholdForProcessor());
        writer.Write("SunnyThreshold", GetSunnyLevelThreshholdForProcessor());
        // TimeUntilOverride is written as the processor level, the same form it is read in.
        // Hysteresis and VisorPosition are written unconverted.
        writer.Write("TimeUntilOverride", GetTimeUntilOverride());
        writer.Write("SunnyTimeOut", GetSunnyTimeout());
        writer.Write("Hysteresis", hyperionOverrideParameters.Hysteresis);
        writer.Write("VisorPosition", hyperionOverrideParameters.VisorPosition);
        writer.Write("VisorPositionForProcessor", GetVisorPositionForProcessor());
        WriteSpecificProperties(writer);
    }

    /// <summary>
    /// The base version writes nulls for the six ramp columns; subclasses may override it to write
    /// their own values.
    /// </summary>
    internal virtual void WriteSpecificProperties(IWriter writer)
    {
        writer.Write("SunriseDarkRampStart", (ushort?)null);
        writer.Write("SunriseDarkLowAngleCutOff", (ushort?)null);
        writer.Write("SunriseDarkRampEnd", (ushort?)null);
        writer.Write("SunsetDarkRampStart", (ushort?)null);
        writer.Write("SunsetDarkLowAngleCutOff", (ushort?)null);
        writer.Write("SunsetDarkRampEnd", (ushort?)null);
    }

    protected override void DeleteDescendants()
    {
    }
    public override void CompileProcessorsToTransferTo()
    {
        base.CompileProcessorsToTransferTo();
    }
    /// <summary>
    /// The owner must derive from ProjectDomainObjectBase, or the cast throws InvalidCastException.
    /// The unassignment runs as an UnassignItemCommand.
    /// </summary>
    public void UnassignHyperionOverrideSettingsOwner<HOS>(IHyperionOverrideSettingsRealOwner<HOS> owner) where HOS : HyperionOverrideSettings
    {
        UnassignItemCommand unassignItemCommad = new UnassignItemCommand(this, (ProjectDomainObjectBase)owner);
        unassignItemCommad.Execute();
    }
    /// <summary>
    /// Has the same cast requirement. The assignment runs as an AssignItemCommand.
    /// </summary>
    public void AssignHyperionOverrideSettingsOwner<HOS>(IHyperionOverrideSettingsRealOwner<HOS> owner) where HOS : HyperionOverrideSettings
    {
        AssignItemCommand assignItemCommad = new AssignItemCommand(this, (ProjectDomainObjectBase)owner);
        assignItemCommad.Execute();
    }
}
