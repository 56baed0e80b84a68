/*
 * Holds one area template's shade settings and moves them between the project database, an object
 * cache and writers. The settings are work surface height, maximum sunlight penetration, facade
 * angle, minimum interval, override time, open and closed shade heights, and an override flag. A
 * new object comes either from Create, keeping the field defaults, or from FetchInternal, which
 * checks pending deletes, then the cache, then reads a row. Every property setter funnels into
 * SetPropertyInternal, which converts the value, ignores an unchanged value, and otherwise updates
 * the field and marks the object dirty. HyperionTemplateSettingsSingleChild lets an owner hold
 * exactly one instance, loaded by the owner's id or newly created.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class HyperionTemplateSettings : ProjectDomainObjectBase
    {
        static HyperionTemplateSettings()
        {
        }

        /// <summary>
        /// The field initial values are the defaults a newly created object keeps;
        /// InitializeFromDatabase overwrites all of them when loading. facadeAngle starts at 0.
        /// </summary>
        ushort workSurfaceHeight = 40;

        ushort maxSunlightPenetration = 60;

        ushort facadeAngle;

        ushort minInterval = 60;

        ushort overrideTime = 60;

        ushort shadeOpenHeight = 200;

        ushort shadeClosedHeight = 30;

        bool hyperionOverride = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperionTemplateSettings"/> class.
        /// </summary>
        HyperionTemplateSettings()
        {
            // This private constructor is used only by FetchInternal, so it sets just the object
            // type and leaves name, parent and values to InitializeFromDatabase.
            ObjectType=ObjectType.HyperionTemplateSettings;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperionTemplateSettings"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        HyperionTemplateSettings(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.HyperionTemplateSettings, name, belridorParent)
        {
        }

        /// <summary>
        /// Gets the instance of work surface.
        /// </summary>
        /// <value>
        /// The instance of work surface.
        /// </value>
        public ushort WorkSurfaceHeight
        {
            get { return workSurfaceHeight; }
            // The setter never writes workSurfaceHeight itself. The matching case in
            // SetPropertyInternal updates the field and marks the object dirty, and every setter
            // below follows the same pattern.
            set 
            {
                this.SetProperty("WorkSurfaceHeight", value);
            }
        }

        /// <summary>
        /// Gets the instance of max sunlight penetration.
        /// </summary>
        /// <value>
        /// The instance of max sunlight penetration.
        /// </value>
        public ushort MaxSunlightPenetration
        {
            get { return maxSunlightPenetration; }
            set 
            {
                this.SetProperty("MaxSunlightPenetration", value);
            }
        }

        /// <summary>
        /// Gets the instance of facadeAngle.
        /// </summary>
        /// <value>
        /// The instance of facadeAngle.
        /// </value>
        public ushort FacadeAngle
        {
            get { return facadeAngle; }
            set 
            {
                this.SetProperty("FacadeAngle", value);
            }
        }

        /// <summary>
        /// Gets the instance of minimum interval calculation.
        /// </summary>
        /// <value>
        /// The instance of minimum interval calculation.
        /// </value>
        public ushort MinInterval
        {
            get { return minInterval; }
            set 
            {
                this.SetProperty("MinInterval", value);
            }
        }

        /// <summary>
        /// Gets the instance of over ride time.
        /// </summary>
        /// <value>
        /// The instance of over ride time.
        /// </value>
        public ushort OverrideTime
        {
            get { return overrideTime; }
            set 
            {
                this.SetProperty("OverrideTime", value);
            }
        }

        /// <summary>
        /// Gets the instance of shade open height.
        /// </summary>
        /// <value>
        /// The instance of shade open height.
        /// </value>
        public ushort ShadeOpenHeight
        {
            get { return shadeOpenHeight; }
            set 
            {
                this.SetProperty("ShadeOpenHeight", value);
            }
        }

        /// <summary>
        /// Gets the instance of shade close height.
        /// </summary>
        /// <value>
        /// The instance of shade close height.
        /// </value>
        public ushort ShadeClosedHeight
        {
            get { return shadeClosedHeight; }
            set 
            {
                this.SetProperty("ShadeClosedHeight", value);
            }
        }

        /// <summary>
        /// Gets the instance of override level calculation.
        /// </summary>
        /// <value>
        /// The instance of override.
        /// </value>
        public bool HyperionOverride
        {
            get { return hyperionOverride; }
            // Changing this flag also revalidates the parent area template's assigned areas; see
            // SetPropertyInternal.
            set 
            {
                this.SetProperty("HyperionOverride", value);
            }
        }

        #region Create,Fetch
        /// <summary>
        /// Fetches the internal.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>HyperionTemplateSettings.</returns>
        static HyperionTemplateSettings FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion yields null, instead of bringing the object back from the
            // cache or the database.
            if (DeleteManager.IsContained(ObjectType.HyperionTemplateSettings, id))
            {
                return null;
            }

            // A cached instance is returned as it is, without reading the reader's current row
            // into it.
            HyperionTemplateSettings result = Cache.GetCache().Get(ObjectType.HyperionTemplateSettings, id) as HyperionTemplateSettings;
            if (result == null)
            {
                result = new HyperionTemplateSettings();
                // With no reader, the row is read by id. With a reader, its current row is used,
                // as when many rows are loaded at once.
                if (reader == null)
                {
                    // If no row matches, the object keeps its field defaults and is not cached,
                    // because only InitializeFromDatabase adds it to the cache.
                    result.DBFetch(id);
                }
                else
                {
                    result.InitializeFromDatabase(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn(result);
        }

        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <returns>HyperionTemplateSettings.</returns>
        internal static HyperionTemplateSettings Create(string name, ProjectDomainObjectBase belridorParent)
        {
            HyperionTemplateSettings result = new HyperionTemplateSettings(name, belridorParent);
            return result;
        }

        /// <summary>
        /// Creates the new if not in cache else return cached version.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>HyperionTemplateSettings.</returns>
        internal static HyperionTemplateSettings CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is taken from the same row first, so the cache can be checked before a new
            // object is built from that row.
            return FetchInternal(GetHyperionTemplateIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>HyperionTemplateSettings.</returns>
        public static HyperionTemplateSettings Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the hyperion template identifier from reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>System.UInt32.</returns>
        static uint GetHyperionTemplateIdFromReader(IBelridorDataReader reader)
        {
            // The id column must hold a value, since its Value is read without a null check.
            return reader.GetUInt32("HyperionTemplateSettingsID").Value;
        }

        /// <summary>
        /// Inline function for DB Fetch
        /// </summary>
        /// <param name="id">id of the object to be fetched</param>
        protected void DBFetch(uint id)
        {
            uint localId = id;
            using (IDBProvider handle = DataAccessManager.NewProjectProvider("sel_HyperionTemplateSettings"))
            {
                handle.Add("@InpHyperionTemplateSettingsID", localId);
                IBelridorDataReader reader = handle.ExecuteReader();
                // Only the first returned row is used; with no row the object is left as
                // constructed.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Method to Initialize from Database
        /// </summary>
        /// <param name="reader">datareader handle</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled, so loading raises no change
            // notifications. Fields are assigned directly rather than through the properties, so
            // loading marks nothing dirty.
            SuppressEvent = true;

            base.id = HyperionTemplateSettings.GetHyperionTemplateIdFromReader(reader);

            uint parentReferenceId = reader.GetNotNullUInt32("WhereUsedId");

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetWhereUsed(parentReferenceId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            // The parent is not loaded now: a lazy reference holding ParentAreaTemplateId calls
            // AreaTemplate.Fetch when the parent is first needed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));

            this.workSurfaceHeight = reader.GetNotNullUInt16("WorkSurfaceHeight");

            this.maxSunlightPenetration = reader.GetNotNullUInt16("MaxSunlightPenetration");

            this.facadeAngle = reader.GetNotNullUInt16("FacadeAngle");

            this.minInterval = reader.GetNotNullUInt16("MinInterval");

            this.overrideTime = reader.GetNotNullUInt16("OverrideTime");

            this.shadeOpenHeight = reader.GetNotNullUInt16("ShadeOpenHeight");

            // The column is named ShadeCloseHeight while the property is ShadeClosedHeight;
            // WriteProperties uses the same column name.
            this.shadeClosedHeight = reader.GetNotNullUInt16("ShadeCloseHeight");

            this.hyperionOverride = reader.GetBool("HyperionOverride");

            // The object is marked old after all fields are set and before caching, so the cached
            // instance counts as already saved. Events are switched back on last.
            this.MarkOld();

            Cache.GetCache().Add(this);

            SuppressEvent = false;
        }

        /// <summary>
        /// Deletes nothing; the settings have no descendants of their own.
        /// </summary>
        protected override void DeleteDescendants()
        {
            //No children to actually delete,Deletion is performed along with AreaTemplate.
        }
        #endregion
        #region CloneandCopy

        /// <summary>
        /// Values are copied through the public setters, so each changed value raises a change
        /// event on the target and marks it dirty; equal values leave the target untouched.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            HyperionTemplateSettings hypTemplateSettingsTarget = (HyperionTemplateSettings)target;
            hypTemplateSettingsTarget.WorkSurfaceHeight = this.WorkSurfaceHeight;
            hypTemplateSettingsTarget.MaxSunlightPenetration =this.MaxSunlightPenetration;
            hypTemplateSettingsTarget.FacadeAngle = this.FacadeAngle;
            hypTemplateSettingsTarget.MinInterval = this.MinInterval;
            hypTemplateSettingsTarget.OverrideTime = this.OverrideTime;
            hypTemplateSettingsTarget.ShadeOpenHeight = this.ShadeOpenHeight;
            hypTemplateSettingsTarget.ShadeClosedHeight = this.ShadeClosedHeight;
            hypTemplateSettingsTarget.HyperionOverride = this.HyperionOverride;
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // HyperionTemplateSettings are always owned by an AreaTemplate, and the cloning gets kicked off by the Areatemplate.  Therefore, this shouldn't kick off
            // its own cloning - that's redundant.  This returns a new HyperionTemplateSettings.

            Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase target = null;
            // Any other parent type copies nothing and returns null.
            if (parent is AreaTemplate)
            {
                AreaTemplate areaTemplateTarget = (AreaTemplate)parent;
                // The parent's type is set to Hyperion before its settings are read, and values
                // are copied onto the instance the parent already holds rather than onto a new
                // one.
                areaTemplateTarget.AutoControlShadeTemplateType = AreaTemplateType.Hyperion;
                target = areaTemplateTarget.HyperionTemplateSettings;

                CopySingleChildPropertyInternal(target);
            }

            return target;
        }
        #endregion

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The cast throws for any other type. The result is true when all seven numeric
            // settings and the override flag match.
            HyperionTemplateSettings cloneDomainObjectCast = (HyperionTemplateSettings)cloneDomainObject;
            if (cloneDomainObjectCast.WorkSurfaceHeight == this.WorkSurfaceHeight &&
                cloneDomainObjectCast.MaxSunlightPenetration == this.MaxSunlightPenetration &&
                cloneDomainObjectCast.FacadeAngle == this.FacadeAngle &&
                cloneDomainObjectCast.MinInterval == this.MinInterval &&
                cloneDomainObjectCast.OverrideTime == this.OverrideTime &&
                cloneDomainObjectCast.ShadeOpenHeight == this.ShadeOpenHeight &&
                cloneDomainObjectCast.ShadeClosedHeight == this.ShadeClosedHeight &&
                cloneDomainObjectCast.HyperionOverride == this.HyperionOverride
                )
            {
                return true;
            }

            return false;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the proposed value before any field is changed.
            Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;

            // Each case converts the incoming value and compares it with the stored one. Only on a
            // change does it update the field and mark the object dirty; the previous value is
            // returned either way. Convert.ToUInt16 throws OverflowException for values outside 0
            // to 65535, such as -1 or 70000.
            switch (propertyName)
            {
                case "WorkSurfaceHeight":
                    {
                        ushort newValue = Convert.ToUInt16(propertyValue);
                        oldValue = workSurfaceHeight;
                        if ((ushort)oldValue != newValue)
                        {
                            workSurfaceHeight = newValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                case "MaxSunlightPenetration":
                    {
                        ushort newValue = Convert.ToUInt16(propertyValue);
                        oldValue = maxSunlightPenetration;
                        if ((ushort)oldValue != newValue)
                        {
                            maxSunlightPenetration = newValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                case "FacadeAngle":
                    {
                        ushort newValue = Convert.ToUInt16(propertyValue);
                        oldValue = facadeAngle;
                        if ((ushort)oldValue != newValue)
                        {
                            facadeAngle = newValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                case "MinInterval":
                    {
                        ushort newValue = Convert.ToUInt16(propertyValue);
                        oldValue = minInterval;
                        if ((ushort)oldValue != newValue)
                        {
                            minInterval = newValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                case "OverrideTime":
                    {
                        ushort newValue = Convert.ToUInt16(propertyValue);
                        oldValue = overrideTime;
                        if ((ushort)oldValue != newValue)
                        {
                            overrideTime = newValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                case "ShadeOpenHeight":
                    {
                        ushort newValue = Convert.ToUInt16(propertyValue);
                        oldValue = shadeOpenHeight;
                        if ((ushort)oldValue != newValue)
                        {
                            shadeOpenHeight = newValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                case "ShadeClosedHeight":
                    {
                        ushort newValue = Convert.ToUInt16(propertyValue);
                        oldValue = shadeClosedHeight;
                        if ((ushort)oldValue != newValue)
                        {
                            shadeClosedHeight = newValue;
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                case "HyperionOverride":
                    {
                        // Convert.ToBoolean accepts a bool or the strings True and False in any
                        // case; other strings throw FormatException.
                        bool newValue = Convert.ToBoolean(propertyValue);
                        oldValue = hyperionOverride;
                        if ((bool)oldValue != newValue)
                        {
                            hyperionOverride = newValue;
                            // The field is updated before revalidating, so the parent's areas are
                            // checked against the new flag for both the override and the plain
                            // Hyperion item types, and only then is the change raised.
                            AreaTemplate parentAreaTemplate = this.BelridorParent as AreaTemplate;
                            parentAreaTemplate.ValidateAssignedAreas(AreaItemType.HyperionOverride);
                            parentAreaTemplate.ValidateAssignedAreas(AreaItemType.Hyperion);
                            RaisePropertyChangeAndMarkDirty(propertyName);
                        }
                        break;
                    }
                default:
                    {
                        // Property names not handled here go to the base class, which supplies the
                        // old value.
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    }
                    break;
            }

            return oldValue;
        }   

        /// <summary>
        /// Writes the object properties to the provided writer(xml or sql)
        /// </summary>
        /// <param name="writer">Writer to be used to write the properties</param>
        internal override void WriteProperties(IWriter writer)
        {
            // A deleted object writes only its id; every other column is written only while the
            // object is not deleted.
            writer.Write("Id", this.Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());

                // Template ids are refreshed from the current parent just before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("Name", Name);
                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                // A parent must be set here. Its id is stored as ParentAreaTemplateId, the column
                // InitializeFromDatabase reads back.
                writer.Write("ParentAreaTemplateId", BelridorParent.Id);
                // The ushort settings are written as short values.
                writer.Write("WorkSurfaceHeight", (short)this.WorkSurfaceHeight);
                writer.Write("MaxSunlightPenetration", (short)this.MaxSunlightPenetration);
                writer.Write("FacadeAngle", (short)this.FacadeAngle);
                writer.Write("MinInterval", (short)this.MinInterval);
                writer.Write("OverrideTime", (short)this.OverrideTime);
                writer.Write("ShadeOpenHeight", (short)this.ShadeOpenHeight);
                writer.Write("ShadeCloseHeight", (short)this.ShadeClosedHeight);
                writer.Write("HyperionOverride", this.HyperionOverride);
            }
        }

        /// <summary>
        /// Loads all objects from the database using the reader
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with an exception before any reading starts.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.row403, new object[] { "reader" });
            }
            // Walks every result set, not just the first, and creates or reuses one object per
            // row.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
    }

    /// <summary>
    /// Holds an owner's single settings object, loaded from the database on demand or created
    /// fresh.
    /// </summary>
    class HyperionTemplateSettingsSingleChild : DomainObjectSingleChildBase<HyperionTemplateSettings, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HyperionTemplateSettingsSingleChild"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="defaultName">The default name.</param>
        public HyperionTemplateSettingsSingleChild(ProjectDomainObjectBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        public override void Fetch()
        {
            // An owner that has not been saved has no rows to load.
            if (!Owner.IsNew)
            {
                using (IDBProvider handle = DataAccessManager.NewProjectProvider("sel_HyperionTmpSettingsInParent"))
                {
                    handle.Add("@InpParentID", Owner.Id);
                    IBelridorDataReader reader = handle.ExecuteReader();
                    // The owner's current suppression flag is saved and later restored, so
                    // list-changed events stay off during the load and the earlier setting
                    // survives it.
                    bool suppressListChangeEvent = Owner.SuppressListChangedEvent;
                    Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row goes through the cache, so an instance that is already loaded
                        // is reused rather than duplicated.
                        HyperionTemplateSettings childInstance = HyperionTemplateSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(childInstance);
                    }

                    Owner.SuppressListChangedEvent = suppressListChangeEvent;
                }
            }
        }

        /// <summary>
        /// Creates an instance named DefaultName with the owner as parent and installs it with Set;
        /// ReplaceNew does the same through Replace. Both return the created instance.
        /// </summary>
        public HyperionTemplateSettings SetNew()
        {
            HyperionTemplateSettings instance = HyperionTemplateSettings.Create(DefaultName, Owner);
            Set(instance);
            return instance;
        }

        public HyperionTemplateSettings ReplaceNew()
        {
            HyperionTemplateSettings instance = HyperionTemplateSettings.Create(DefaultName, Owner);
            Replace(instance);
            return instance;
        }
    }
}
