/*
 * Represents one link between a shade group and a sensor, and moves it between the project
 * database, the shared object cache and the write-out stream. New links are built through Create.
 * Create has the sensor bind the link, then fills the parent group's override settings with
 * defaults and sets their enabled flags from the configured defaults. Loaded links come through
 * FetchInternal, which checks the delete manager first, then the cache, and reads a row only after
 * both miss. The sensor stays a lazy reference until it is first read. Deleting the group's last
 * link detaches the group from each override settings object and resets two of its flags to
 * Unknown.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

public class ShadeGroupSensorAssociation : ProjectDomainObjectBase, IAssociationObject<ShadeGroupSensorAssociation, SensorBase>
{
    /// <summary>
    /// Registers the business rule for links that span multiple systems; per the existing comment
    /// it must run before any flyweights are created.
    /// </summary>
    static ShadeGroupSensorAssociation()
    {
        //Business Rules are setup in the static constructor
        //and this constructor runs when the first reference to any of
        //the static members.
        //So make sure this is done before FlyWeights Creation.
        ShadeGroupSensorAssociationSpanningMultipleSystems.Create();
    }

    /// <summary>
    /// Used only by FetchInternal: it sets the object type, and all other state comes later from
    /// InitializeFromDatabase or DBFetch.
    /// </summary>
    private ShadeGroupSensorAssociation()
    {
        ObjectType = ObjectType.ShadeGroupSensorAssociation;
    }

    /// <summary>
    /// Order matters here: the sensor is null-checked and binds this link first, then all four
    /// settings types get defaults on the parent, and only then are three override flags set.
    /// Indirect brightness settings receive defaults but no flag.
    /// </summary>
    private ShadeGroupSensorAssociation(string name, SensorBase sensor, ShadeGroup belridorParent) : base(ObjectType.ShadeGroupSensorAssociation, name, belridorParent)
    {
        if (sensor == null)
        {
            throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.Constraints_APC_FeatureFlags_PickPOPPMsg);
        }

        //only sensor knows the binding between association.Id and parent.Id
        //so it is better of sensor to establish the relationship
        sensor.AssignItemInternal(this);

        // Each call fills the parent group's settings of that type with default values, before any
        // enabled flag below is set.
        HyperionFlyWeightFactory<HyperionShadowSettings>.UpdateWithDefaultValues(belridorParent);
        HyperionFlyWeightFactory<HyperionBrightnessSettings>.UpdateWithDefaultValues(belridorParent);
        HyperionFlyWeightFactory<HyperionIndirectBrightnessSettings>.UpdateWithDefaultValues(belridorParent);
        HyperionFlyWeightFactory<HyperionHoldVisorOverrideSettings>.UpdateWithDefaultValues(belridorParent);

        // Each flag becomes either Enabled or Disabled from configuration, so a newly created link
        // never leaves a group's flag at Unknown.
        if (HyperionDefaultsConfiguration.Instance.DarkOverrideEnabled)
        {
            ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)belridorParent).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Enabled;
        }
        else
        {
            ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)belridorParent).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Disabled;
        }

        if (HyperionDefaultsConfiguration.Instance.BrightOverrideEnabled)
        {
            ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)belridorParent).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Enabled;
        }
        else
        {
            ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)belridorParent).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Disabled;
        }

        if (HyperionDefaultsConfiguration.Instance.HoldVisorOverrideEnabled)
        {
            ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)belridorParent).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Enabled;
        }
        else
        {
            ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)belridorParent).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Disabled;
        }
    }

    public SensorBase SensorAssignedTo
    {
        get { return LazyLoadedSensorAssignedTo; }
    }

    /// <summary>
    /// The getter returns null when no lazy reference exists yet. The setter creates the reference
    /// on first assignment and afterwards replaces only its value, so assigning null keeps the
    /// reference object but empties its value.
    /// </summary>
    private SensorBase LazyLoadedSensorAssignedTo
    {
        get
        {
            if (sensorAssignedTo != null)
            {
                return sensorAssignedTo.Value;
            }

            return null;
        }
        set
        {
            if (sensorAssignedTo == null)
            {
                sensorAssignedTo = new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, SensorBase>(value);
            }
            else
            {
                sensorAssignedTo.Value = value;
            }
        }
    }
    /// <summary>
    /// Reads SensorAssignedTo directly, so it throws when no sensor is assigned; WriteProperties
    /// calls it only for links that are not deleted.
    /// </summary>
    internal ObjectType SensorBaseType
    {
        get
        {
            return SensorAssignedTo.ObjectType;
        }
    }

    /// <summary>
    /// Returns null for an id the delete manager holds and the cached instance when there is one.
    /// Otherwise it builds a new instance, loaded from the given reader or, when the reader is
    /// null, by running its own query. Every non-null result passes through ValidateAndReturn.
    /// </summary>
    private static ShadeGroupSensorAssociation FetchInternal(uint id, IBelridorDataReader reader)
    {
        //Added For Delete Manager
        //State Check to determine if the object was deleted
        if (DeleteManager.IsContained(ObjectType.ShadeGroupSensorAssociation, id) == true)
        {
            return null;
        }

        ShadeGroupSensorAssociation association = Cache.GetCache().Get(ObjectType.ShadeGroupSensorAssociation, id) as ShadeGroupSensorAssociation;

        if (association == null)
        {
            association = new ShadeGroupSensorAssociation();
            if (reader == null)
            {
                // If the query returns no row, DBFetch leaves the new instance uninitialized.
                association.DBFetch(id);
            }
            else
            {
                association.InitializeFromDatabase(reader);
            }
        }
        return ValidateAndReturn<ShadeGroupSensorAssociation>(association);
    }

    internal static ShadeGroupSensorAssociation Create(string name, SensorBase sensor, ShadeGroup belridorParent)
    {
        return new ShadeGroupSensorAssociation(name, sensor, belridorParent);
    }

    /// <summary>
    /// The reader must already be positioned on a row; the id and all fields are read from that
    /// same row.
    /// </summary>
    internal static ShadeGroupSensorAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        return FetchInternal(GetShadeGroupSensorAssociationIdFromReader(reader), reader);
    }

    public static ShadeGroupSensorAssociation Fetch(uint id)
    {
        return FetchInternal(id, null);
    }

    public static uint GetShadeGroupSensorAssociationIdFromReader(IBelridorDataReader reader)
    {
        // Takes the nullable value directly, so a null id column throws instead of yielding zero.
        return reader.GetUInt32("ShadeGroupSensorAssnID").Value;
    }

    protected void DBFetch(uint id)
    {
        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShadeGroupSensorAssn"))
        {
            provider.Add("@InpShadeGroupSensorAssnID", id);
            IBelridorDataReader reader = provider.ExecuteReader();

            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }
    }

    /// <summary>
    /// When both the sensor and the parent group have target processors, the two lists are merged
    /// with sensor ids first and duplicates dropped. The first sensor processor is passed as the
    /// third argument. For example, sensor {4,7} and group {7,9} give {4,7,9}, with 4 passed. If
    /// either list is empty, the link is mapped with no processor list.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
        List<uint> items = new List<uint>();

        ReadOnlyCollection<uint> sensorAssignedToProcessorIds = SensorAssignedTo.ProcessorsToTransferToIds;
        ReadOnlyCollection<uint> shadeGroupParentProcessorIds = ((ShadeGroup)BelridorParent).ProcessorsToTransferToIds;



        if (sensorAssignedToProcessorIds.Count > 0 && shadeGroupParentProcessorIds.Count > 0)
        {
            foreach (var id in sensorAssignedToProcessorIds)
            {
                items.Add(id);
            }

            foreach (var id in shadeGroupParentProcessorIds)
            {
                if (items.Contains(id) == false)
                {
                    items.Add(id);
                }
            }
            ObjectToProcessorMap.Add(this, items, items[0]);
        }
        else
        {
            ObjectToProcessorMap.Add(this);
        }
    }

    /// <summary>
    /// SuppressEvent stays true for the whole load, so none of these assignments raises events.
    /// Neither the parent nor the sensor is loaded here: both become lazy references, resolved
    /// later through ShadeGroup.Fetch and SensorBase.FetchItem.
    /// </summary>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        SuppressEvent = true;

        id = GetShadeGroupSensorAssociationIdFromReader(reader);

        uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

        templateID = reader.GetUInt32("TemplateID");
        templateUsedID = reader.GetUInt32("TemplateUsedID");
        templateReferenceID = reader.GetUInt32("TemplateReferenceID");
        templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
        SetWhereUsed(whereUsedId);
        name = reader.GetString("Name");
        databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
        sortOrder = reader.GetNotNullInt32("SortOrder");
        needsTransfer = reader.GetBool("NeedsTransfer");


        // The stored sensor type tells the lazy reference which kind of sensor to fetch for the
        // stored id.
        ObjectType sensorType = (ObjectType)reader.GetNotNullUInt16("SensorBaseType");

        SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentShadeGroupID"), ShadeGroup.Fetch));

        MarkOld();

        // Adding to the cache here means later FetchInternal calls for this id return this same
        // instance.
        Cache.GetCache().Add(this);

        sensorAssignedTo = new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, SensorBase>(reader.GetNotNullUInt32("SensorAssignedToID"), sensorType, SensorBase.FetchItem);

        MarkOld();

        SuppressEvent = false;
    }

    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Every property change passes business rule pre-validation for this type before the base
        // class applies it.
        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

        return base.SetPropertyInternal(propertyName, propertyValue);
    }

    /// <summary>
    /// Left empty because a link owns no child objects.
    /// </summary>
    protected override void DeleteDescendants()
    {
    }

    /// <summary>
    /// When the count is one, this link is the last one in the parent's list, so the group is
    /// detached from each of its four override settings that exist. Only the shadow and brightness
    /// flags are reset to Unknown; the indirect brightness and hold-visor flags are left as they
    /// are.
    /// </summary>
    protected override void DeleteInternal()
    {
        ShadeGroup shadeGroup = BelridorParent as ShadeGroup;
        if (shadeGroup.ObservableChildShadeGroupSensorAssociations.Count == 1)
        {
            HyperionShadowSettings hyperionShadowSettings = (shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>).Settings;
            if(hyperionShadowSettings != null)
            hyperionShadowSettings.UnassignHyperionOverrideSettingsOwner<HyperionShadowSettings>(shadeGroup);
            (shadeGroup as IHyperionOverrideSettingsOwner<HyperionShadowSettings>).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Unknown;

            HyperionBrightnessSettings hyperionBrightnessSettings = (shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>).Settings;
            if(hyperionBrightnessSettings != null)
            hyperionBrightnessSettings.UnassignHyperionOverrideSettingsOwner<HyperionBrightnessSettings>(shadeGroup);
            (shadeGroup as IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>).IsHyperionSensorOverrideEnabled = HyperionSensorOverrideStatus.Unknown;

            HyperionIndirectBrightnessSettings hyperionIndirectBrightnessSettings = (shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>).Settings;
            if(hyperionIndirectBrightnessSettings != null)
            hyperionIndirectBrightnessSettings.UnassignHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>(shadeGroup);

            HyperionHoldVisorOverrideSettings hyperionHVSettings = (shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>).Settings;
            if(hyperionHVSettings != null)
            hyperionHVSettings.UnassignHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>(shadeGroup);
        }
        base.DeleteInternal();

        // The sensor is cleared after the base delete and through SetAssociatedSensor, so the
        // change is raised and the object is marked dirty.
        if (LazyLoadedSensorAssignedTo != null)
        {
            SetAssociatedSensor(null);     //used to fire change notification also
        }
    }
    /// <summary>
    /// A deleted link writes only Id and NeedsTransfer; a live link writes the full row.
    /// </summary>
    internal override void WriteProperties(IWriter writer)
    {
        writer.Write("Id", Id);
        if (!IsDeleted)
        {
            writer.Write("WhereUsedId", GetWhereUsedId());
            // This must run before TemplateID is written, so the written value follows the parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)ObjectType);
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentType",(ushort)BelridorParent.ObjectType);
            writer.Write("DesignRevision", (ushort)1);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Name", Name);
            writer.Write("SensorAssignedToID", SensorAssignedTo.Id);
            writer.Write("SensorBaseType", (ushort)SensorBaseType);
        }
        writer.Write("NeedsTransfer", NeedsTransfer);
    }

    /// <summary>
    /// Walks every row of every result set. Return values are discarded because the useful effect
    /// is that newly read links are placed in the cache.
    /// </summary>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        do
        {
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        } while (reader.NextResult());
    }

    #region Sensor Accociation

    Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, SensorBase> sensorAssignedTo;

    /// <summary>
    /// Hands the association framework its getter, setter, unassign and load delegates. The
    /// unassign delegate is chosen at the moment of this call: the current sensor's
    /// UnassignItemInternal, or the framework's null delegate when no sensor is set. A later sensor
    /// change does not update it.
    /// </summary>
    void IAssociationObject<ShadeGroupSensorAssociation, SensorBase>.SetAssociationCallback(AssociationCallbackMethods<ShadeGroupSensorAssociation, SensorBase> callbackMethods)
    {
        callbackMethods.SetCallbackMethods(GetAssociatedSensor, SetAssociatedSensor, LazyLoadedSensorAssignedTo == null ? callbackMethods.NullUnassignDelegate : LazyLoadedSensorAssignedTo.UnassignItemInternal, LoadAssociatedSensor);
    }

    public SensorBase GetAssociatedSensor()
    {
        return SensorAssignedTo;
    }

    /// <summary>
    /// Compares by reference, so setting the same sensor again neither raises a change nor marks
    /// the object dirty.
    /// </summary>
    public void SetAssociatedSensor(SensorBase sensor)
    {
        if (LazyLoadedSensorAssignedTo != sensor)
        {
            LazyLoadedSensorAssignedTo = sensor;
            RaisePropertyChangeAndMarkDirty("SensorAssignedTo");
        }
    }

    /// <summary>
    /// Same assignment as SetAssociatedSensor, but without a change notification or dirty mark, so
    /// loading a link does not count as an edit.
    /// </summary>
    private void LoadAssociatedSensor(SensorBase sensor)
    {
        if (LazyLoadedSensorAssignedTo != sensor)
        {
            LazyLoadedSensorAssignedTo = sensor;
        }
    }
    #endregion // Sensor Accociation
}
