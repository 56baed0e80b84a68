/*
 * Holds the four fan speed presets of a control station device, checks each one against a fan
 * speed rule, and moves them to and from the project database. Instances are looked up in the
 * shared cache first and read from the `sel_FanSpeedConfiguration` stored procedure or from a
 * caller's reader only when absent. Loading fills the fields directly with events suppressed, then
 * marks the object old and adds it to the cache. User edits go through the property setters and
 * `SetPropertyInternal`, which validate first and then mark the object dirty. `WriteProperties`
 * writes the speeds back as bytes.
 */
using System.Text.Json.Serialization;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// This class represents FanSpeedConfiguration instance in the database.
/// </summary>
public class FanSpeedConfiguration : ProjectDomainObjectBase
{
    /// <summary>
    /// Backing fields for the presets. The load and copy paths assign them directly, which skips
    /// validation and change events.
    /// </summary>
    private InlineFanControllerSpeed lowSpeed;
    private InlineFanControllerSpeed mediumSpeed;
    private InlineFanControllerSpeed mediumHighSpeed;
    private InlineFanControllerSpeed highSpeed;

    #region Constants.
    // Constants denoting database fields.
    internal const string IdDBFieldName = "Id";
    /// <summary>
    /// These names are used both as reader column names and as the property keys that
    /// `SetPropertyInternal` switches on, so each must match in both places.
    /// </summary>
    internal const string XIdDBFieldName = "XId";
    internal const string ParentIdDBFieldName = "ParentId";
    internal const string LowSpeedDBFieldName = "LowSpeed";
    internal const string MediumSpeedDBFieldName = "MediumSpeed";
    internal const string MediumHighSpeedDBFieldName = "MediumHighSpeed";
    internal const string HighSpeedDBFieldName = "HighSpeed";
    #endregion

    /// <summary>
    /// Static constructor registering the fan speed validation rules.
    /// </summary>
    static FanSpeedConfiguration()
    {
        // Runs once, before the type is first used. It registers one speed rule per preset field,
        // each paired with the localized label for that preset.
        FanSpeedValidationRule.Create(typeof(FanSpeedConfiguration), LowSpeedDBFieldName, I18NStringKey.LOW);
        FanSpeedValidationRule.Create(typeof(FanSpeedConfiguration), MediumSpeedDBFieldName, I18NStringKey.MEDIUM);
        FanSpeedValidationRule.Create(typeof(FanSpeedConfiguration), MediumHighSpeedDBFieldName, I18NStringKey.MEDIUM_HIGH);
        FanSpeedValidationRule.Create(typeof(FanSpeedConfiguration), HighSpeedDBFieldName, I18NStringKey.HIGH);
    }

    /// <summary>
    /// Default protected constructor.
    /// </summary>
    protected FanSpeedConfiguration() : base()
    {
        // Used only when an object is about to be filled from the database, so it sets no default
        // speeds.
        ObjectType = ObjectType.FanConfiguration;
    }

    /// <summary>
    /// Constructor for creating new instance.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="belridorParent"></param>
    protected FanSpeedConfiguration(string name, DomainDeviceBase belridorParent) : base(ObjectType.FanConfiguration, name, belridorParent)
    {
        // A newly created configuration starts at Two, Three, Five and Six for low, medium,
        // medium-high and high.
        lowSpeed = InlineFanControllerSpeed.Two;
        mediumSpeed = InlineFanControllerSpeed.Three;
        mediumHighSpeed = InlineFanControllerSpeed.Five;
        highSpeed = InlineFanControllerSpeed.Six;
    }

    /// <summary>
    /// Provides aliasing to the communications master device of the parent device.
    /// </summary>
    public DomainDeviceBase CommunicationsMasterDevice => ((DomainDeviceBase)(object)BelridorParent).CommunicationsMasterDevice;

    #region Public properties

    public InlineFanControllerSpeed LowSpeed
    {
        get { return lowSpeed; }
        // Passes the field-name key to `SetProperty`, and `SetPropertyInternal` switches on that
        // same key.
        set { SetProperty(LowSpeedDBFieldName, value); }
    }

    public InlineFanControllerSpeed MediumSpeed
    {
        get { return mediumSpeed; }
        set { SetProperty(MediumSpeedDBFieldName, value); }
    }

    public InlineFanControllerSpeed MediumHighSpeed
    {
        get { return mediumHighSpeed; }
        set { SetProperty(MediumHighSpeedDBFieldName, value); }
    }

    public InlineFanControllerSpeed HighSpeed
    {
        get { return highSpeed; }
        set { SetProperty(HighSpeedDBFieldName, value); }
    }

    public override int SortOrder
    {
        get
        {
            return this.sortOrder;
        }

        internal set
        {
            // Raises `SortOrder` only on a real change, so setting the same value again is silent.
            if (this.sortOrder != value)
            {
                this.sortOrder = value;
                OnPropertyChanged("SortOrder");
            }
        }
    }
    #endregion

    #region Overriden methods.
    /// <summary>
    /// Internal method to create object from cache.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="reader">database reader instance</param>
    /// <returns></returns>
    private static FanSpeedConfiguration FetchInternal(uint id, IBelridorDataReader reader)
    {
        // Check if object is deleted and removed from cache as well.
        if (DeleteManager.IsContained(ObjectType.FanConfiguration, id))
            return null;

        // Only objects that `InitializeFromDatabase` added to the cache are found here; instances
        // made through `Create` are never cached.
        FanSpeedConfiguration instance = Cache.GetCache().Get(ObjectType.FanConfiguration, id) as FanSpeedConfiguration;

        if (instance == null)
        {
            instance = new FanSpeedConfiguration();

            // Set to database.
            if (reader == null)
                instance.DBFetch(id);
            else
                instance.InitializeFromDatabase(reader);
        }

        return ValidateAndReturn(instance);
    }

    /// <summary>
    /// Method to create and return a new instance.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="belridorParent"></param>
    /// <returns></returns>
    internal static FanSpeedConfiguration Create(string name, DomainDeviceBase belridorParent)
    {
        // The new instances are not cached.
        return new FanSpeedConfiguration(name, belridorParent);
    }

    /// <summary>
    /// Method to create and return a new instance from a database query result.
    /// </summary>
    /// <param name="reader">database reader instance</param>
    /// <returns></returns>
    internal static FanSpeedConfiguration CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        // The Id column must be non-null, because `.Value` is read directly.
        return FetchInternal(reader.GetUInt32(IdDBFieldName).Value, reader);
    }

    /// <summary>
    /// Method to fetch an instance from database.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static new FanSpeedConfiguration Fetch(uint id)
    {
        return FetchInternal(id, null);
    }

    /// <summary>
    /// Internal method to fetch an instance from database.
    /// </summary>
    /// <param name="id"></param>
    protected void DBFetch(uint id)
    {
        using (IDBProvider accessor = DataAccessManager.NewProjectProvider("sel_FanSpeedConfiguration"))
        {
            // Add parameters.
            accessor.Add("@Id", id);

            // Execute the stored procedure.
            IBelridorDataReader reader = accessor.ExecuteReader();

            // Read the result set and set fields of object.
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }
    }

    /// <summary>
    /// Method to initialize fields from FanSpeedConfiguration result set.
    /// </summary>
    /// <param name="reader">database reader instance</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)        
    {
        // Events stay off while the fields are filled, so loading raises no change notifications.
        SuppressEvent = true;

        id = reader.GetUInt32(IdDBFieldName).Value;
        xid = reader.GetString(XIdDBFieldName);
        // The parent is not fetched now. It is resolved later through `ControlStationDevice.Fetch`
        // from the stored parent id.
        SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentIdDBFieldName), ControlStationDevice.Fetch));
        // Speeds are stored as bytes and cast straight to the enum, with no range check.
        lowSpeed = (InlineFanControllerSpeed)reader.GetByte(LowSpeedDBFieldName);
        mediumSpeed = (InlineFanControllerSpeed)reader.GetByte(MediumSpeedDBFieldName);
        mediumHighSpeed = (InlineFanControllerSpeed)reader.GetByte(MediumHighSpeedDBFieldName);
        highSpeed = (InlineFanControllerSpeed)reader.GetByte(HighSpeedDBFieldName);

        // Mark object as old.
        MarkOld();

        // Adding to the cache here lets later fetches of the same id return this instance.
        Cache.GetCache().Add(this);

        SuppressEvent = false;
    }

    protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
    {
        if (target is FanSpeedConfiguration copyTarget)
        {
            copyTarget.lowSpeed = lowSpeed;
            copyTarget.mediumSpeed = mediumSpeed;
            copyTarget.mediumHighSpeed = mediumHighSpeed;
            // Copies the presets onto another configuration. The last one is assigned through the
            // public property, so it goes through `SetProperty`.
            copyTarget.HighSpeed = HighSpeed;
        }
    }

    protected override void DeleteDescendants()
    {
        // A speed configuration owns no child objects, so there is nothing further to delete.
        return;
    }

    /// <summary>
    /// Sets the specified property on the domain object.
    /// </summary>
    /// <param name="propertyName">The name of the property to set.</param>
    /// <param name="propertyValue">The value to set the property to.</param>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Validate rules.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

        object oldPropertyValue;

        // Validation passed, now set the property and mark the PC as dirty.
        switch (propertyName)
        {
            case LowSpeedDBFieldName:
                {
                    oldPropertyValue = lowSpeed;

                    // Unboxing throws if `propertyValue` is null or is not a compatible boxed enum
                    // value. An equal value is kept without raising an event or marking the object
                    // dirty.
                    if (lowSpeed != (InlineFanControllerSpeed)propertyValue)
                    {
                        lowSpeed = (InlineFanControllerSpeed)propertyValue;

                        // Raise PropertyChanged event.
                        RaisePropertyChangeAndMarkDirty(FanSpeedConfiguration.LowSpeedDBFieldName);
                    }

                    break;
                }
            case MediumSpeedDBFieldName:
                {
                    oldPropertyValue = mediumSpeed;

                    if (mediumSpeed != (InlineFanControllerSpeed)propertyValue)
                    {
                        mediumSpeed = (InlineFanControllerSpeed)propertyValue;

                        // Raise PropertyChanged event.
                        RaisePropertyChangeAndMarkDirty(FanSpeedConfiguration.MediumSpeedDBFieldName);
                    }

                    break;
                }
            case MediumHighSpeedDBFieldName:
                {
                    oldPropertyValue = mediumHighSpeed;

                    if (mediumHighSpeed != (InlineFanControllerSpeed)propertyValue)
                    {
                        mediumHighSpeed = (InlineFanControllerSpeed)propertyValue;

                        // Raise PropertyChanged event.
                        RaisePropertyChangeAndMarkDirty(FanSpeedConfiguration.MediumHighSpeedDBFieldName);
                    }

                    break;
                }
            case HighSpeedDBFieldName:
                {
                    oldPropertyValue = highSpeed;

                    if (highSpeed != (InlineFanControllerSpeed)propertyValue)
                    {
                        highSpeed = (InlineFanControllerSpeed)propertyValue;

                        // Raise PropertyChanged event.
                        RaisePropertyChangeAndMarkDirty(FanSpeedConfiguration.HighSpeedDBFieldName);
                    }

                    break;
                }
            default:
                {
                    // Keys other than the four speeds are passed to the base class, which supplies
                    // the old value.
                    oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
                }
        }

        // The old value is returned even when nothing changed.
        return oldPropertyValue;
    }

    /// <summary>
    /// Write properties(internal and domain) to processor database.
    /// </summary>
    /// <param name="writer">database writer instance</param>
    internal sealed override void WriteProperties(IWriter writer)
    {
        // The id is always written. A deleted object writes only its id.
        writer.Write(FanSpeedConfiguration.IdDBFieldName, Id);

        if (!IsDeleted)
        {
            writer.Write(FanSpeedConfiguration.XIdDBFieldName, xid);
            // The parent must be set at this point, because its id is read directly.
            writer.Write(FanSpeedConfiguration.ParentIdDBFieldName, BelridorParent.Id);

            //Write public data

            writer.Write(FanSpeedConfiguration.LowSpeedDBFieldName, (byte)lowSpeed);
            // Each speed is cast to byte, which matches the `GetByte` reads in
            // `InitializeFromDatabase`.
            writer.Write(FanSpeedConfiguration.MediumSpeedDBFieldName, (byte)mediumSpeed);
            writer.Write(FanSpeedConfiguration.MediumHighSpeedDBFieldName, (byte)mediumHighSpeed);
            writer.Write(FanSpeedConfiguration.HighSpeedDBFieldName, (byte)highSpeed);
        }
    }

    /// <summary>
    /// Static method to create the object instances using a reader.
    /// </summary>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        if (reader == null)
            throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_ARGUMENT_EXCEPTION, new object[] { "reader" });

        // Walks every row of every result set. Each row is either materialized and cached or
        // already found in the cache, and deleted ids are skipped.
        do
        {
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        }
        while (reader.NextResult());
    }
    #endregion
}
