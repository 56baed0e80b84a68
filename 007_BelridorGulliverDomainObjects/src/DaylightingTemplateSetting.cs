/*
 * Holds the daylight harvesting settings that belong to an area template: desired light level,
 * work surface height, target set point and four on/off flags. Create builds new instances.
 * FetchInternal loads them: it returns null for ids queued for deletion, reuses cached objects, or
 * else reads a row from a reader or the sel_DaylightingTemplateSettings procedure and caches the
 * result. Every public setter goes through SetProperty into SetPropertyInternal, which
 * prevalidates, updates only fields whose value changed and marks the object dirty. CloneInternal,
 * CopySingleChildPropertyInternal and IsCloneOfInternal copy and compare the same seven values
 * between templates. WriteProperties emits them, with the identity columns, for saving.
 */
using System;
using System.Runtime.InteropServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// Created Class for DaylightingTemplateSetting and perform CRUD operations.
  /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public class DaylightingTemplateSetting : ProjectDomainObjectBase
    {
        #region Variables
        /// <summary>
        /// These are defaults for a newly created object; InitializeFromDatabase overwrites every
        /// one of them from the row.
        /// </summary>
        private ushort desiredLightLevel = 50;
        private ushort workSurfaceHeight = 32;
        private bool hasAdvancedSettings = false;
        private short targetSetPoint = 100;
        private bool isAlwaysEnabled = true;
        private bool hasDaylightToOff = false;
        private bool isDaylightHarvestingEnabled = false;
        #endregion

        #region Static constructor

        /// <summary>
        /// No validation rules are registered here, unlike the Level range rule of the set-point
        /// level assignment.
        /// </summary>
        static DaylightingTemplateSetting()
        {
        }

        #endregion

        #region Construction

        /// <summary>
        /// Parameterless constructors . only to be used by specialized constructors.
        /// </summary>
        private DaylightingTemplateSetting()
        {
            // Only FetchInternal uses this constructor, and it fills the remaining state from the
            // database right after.
            ObjectType = ObjectType.DaylightingTemplateSettings;
        }

        /// <summary>
        /// Used by Create for new settings; the parent is the owning template object.
        /// </summary>
        private DaylightingTemplateSetting(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.DaylightingTemplateSettings, name, belridorParent)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the desired light level.
        /// </summary>
        public ushort DesiredLightLevel
        {
            get
            {
                return this.desiredLightLevel;
            }
            set
            {
                // No setter here assigns a field directly; each hands its name and value to
                // SetProperty. The matching case in SetPropertyInternal checks for a change,
                // stores the value and marks the object dirty, and the six other setters follow
                // the same pattern.
                this.SetProperty("DesiredLightLevel", value);
            }
        }

        /// <summary>
        /// Gets or sets whether advanced settings are used.
        /// </summary>
        public bool HasAdvancedSettings
        {
            get
            {
                return this.hasAdvancedSettings;
            }
            set
            {
                this.SetProperty("HasAdvancedSettings", value);
            }
        }

        /// <summary>
        /// Gets or sets the work surface height.
        /// </summary>
        public ushort WorkSurfaceHeight
        {
            get
            {
                return this.workSurfaceHeight;
            }
            set
            {
                this.SetProperty("WorkSurfaceHeight", value);
            }
        }

        /// <summary>
        /// Gets or sets the target set point.
        /// </summary>
        public short TargetSetPoint
        {
            get
            {
                return this.targetSetPoint;
            }
            set
            {
                this.SetProperty("TargetSetPoint", value);
            }
        }

        /// <summary>
        /// Gets or sets whether the setting is always enabled.
        /// </summary>
        public bool IsAlwaysEnabled
        {
            get
            {
                return this.isAlwaysEnabled;
            }
            set
            {
                this.SetProperty("IsAlwaysEnabled", value);
            }
        }

        /// <summary>
        /// Gets or sets whether daylight may turn the lights off.
        /// </summary>
        public bool HasDaylightToOff
        {
            get
            {
                return this.hasDaylightToOff;
            }
            set
            {
                this.SetProperty("HasDaylightToOff", value);
            }
        }

        /// <summary>
        /// Gets or sets whether daylight harvesting is enabled.
        /// </summary>
        public bool IsDaylightHarvestingEnabled
        {
            get
            {
                return this.isDaylightHarvestingEnabled;
            }
            set
            {
                this.SetProperty("IsDaylightHarvestingEnabled", value);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fetch a DaylightingTemplateSetting
        /// </summary>
        /// <param name="id">The DaylightingTemplateSetting to fetch</param>
        /// <returns>The requested DaylightingTemplateSetting</returns>
        private static DaylightingTemplateSetting FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued in DeleteManager return null, so callers get nothing rather than a
            // deleted object.
            if (DeleteManager.IsContained(ObjectType.DaylightingTemplateSettings, id))
                return null;

            // A cached instance wins over the reader's row, which is then not parsed into it.
            DaylightingTemplateSetting daylightHarvestSettings = Cache.GetCache().Get(ObjectType.DaylightingTemplateSettings, id) as DaylightingTemplateSetting;
            if (daylightHarvestSettings == null)
            {
                daylightHarvestSettings = new DaylightingTemplateSetting();
                // Without a reader the row is queried by id. With one, its current row is parsed,
                // so the caller must already have called Read.
                if (reader == null)
                    daylightHarvestSettings.DBFetch(id);
                else
                    daylightHarvestSettings.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(daylightHarvestSettings);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// This static method returns the newly created DaylightingTemplateSetting.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="belridorParent">Parent.</param>
        /// <returns>Returns the DaylightingTemplateSetting.</returns>
        internal static DaylightingTemplateSetting Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // Builds the object in memory only; nothing is read from the database.
            return new DaylightingTemplateSetting(name, belridorParent);
        }

        /// <summary>
        /// This is a static method used to create a new DaylightingTemplateSetting or return an existing one if its already in the cache.
        /// </summary>
        /// <param name="reader">The database reader.</param>
        /// <returns>returns an existing DaylightingTemplateSetting from cache or a new one </returns>
        internal static DaylightingTemplateSetting CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read first so the cache lookup can happen before the rest of the row is
            // parsed.
            return FetchInternal(DaylightingTemplateSetting.GetDaylightHarvestSettingsIdFromReader(reader), reader);
        }


        /// <summary>
        /// This returns the DaylightingTemplateSetting based on a given id.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <returns>Returns the DaylightingTemplateSetting.</returns>
        public static DaylightingTemplateSetting Fetch(uint id)
        {
            // This is a lookup by id only. It gives null for an id queued for deletion and the
            // cached instance when there is one.
            return FetchInternal(id, null);
        }
        /// <summary>
        /// This method is typically called during a BelridorView->Root Retrieval.
        /// Entire DaylightingTemplateSetting object list is loaded to the current cache from the reader specified.
        /// </summary>
        /// <param name="reader">The reader from which the DaylightingTemplateSetting will be retrieved.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with a localized argument exception.
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.SCCF_EXCEPTION_NO_ARG_SHOULD_BE_NULL, "reader");

            // Walks every result set. The returned objects are not kept here, because each one
            // built anew is already cached by InitializeFromDatabase.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        private static uint GetDaylightHarvestSettingsIdFromReader(IBelridorDataReader reader)
        {
            // The explicit cast throws if the column is null, so every row must carry a
            // DaylightingTemplateSettingsID.
            return (uint)reader.GetUInt32("DaylightingTemplateSettingsID");
        }


        /// <summary>
        /// Retrives the DaylightingTemplateSetting from DB based on a given id and initializes the properties.
        /// The output of this procedure should contain only the columns mapped in DatabaseMapFile.
        /// </summary>
        /// <param name="id">DaylightingTmplSettings Id</param>
        protected void DBFetch(uint id)
        {
            uint areaDaylightHarvestSettingsIdInput = id;
            // The provider is disposed after the block. When no row comes back, the object keeps
            // its defaults and is not cached.
            using (IDBProvider selDaylightingTemplateSettingsProvider = DataAccessManager.NewProjectProvider("sel_DaylightingTemplateSettings"))
            {
                selDaylightingTemplateSettingsProvider.Add("@InpDaylightingTmplSettingsID", areaDaylightHarvestSettingsIdInput);

                IBelridorDataReader reader = selDaylightingTemplateSettingsProvider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays on while the row is applied and, in this class, until after the
            // object has been added to the cache.
            this.SuppressEvent = true;
            id = DaylightingTemplateSetting.GetDaylightHarvestSettingsIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            // SortOrder is read as a nullable value and cast, so a null SortOrder throws here.
            this.sortOrder = (int)reader.GetInt32("SortOrder");
            // The parent is an area template held as an id plus AreaTemplate.Fetch, so it is not
            // loaded until first accessed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));
            this.desiredLightLevel = reader.GetNotNullUInt16("DesiredLightLevel");
            this.workSurfaceHeight = reader.GetNotNullUInt16("WorkSurfaceHeight");
            this.hasAdvancedSettings = reader.GetBool("HasAdvancedSettings");
            this.targetSetPoint = reader.GetNotNullInt16("TargetSetPoint");
            this.isAlwaysEnabled = reader.GetBool("IsAlwaysEnabled");
            this.hasDaylightToOff = reader.GetBool("HasDaylightToOff");
            this.isDaylightHarvestingEnabled = reader.GetBool("IsDaylightHarvestingEnabled");
            this.MarkOld();
            // Adding to the cache is what makes later fetches of this id return this same
            // instance.
            Cache.GetCache().Add(this);
            this.SuppressEvent = false;
        }

        /// <summary>
        /// DaylightingTemplateSetting doesn't have children.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Clones the data of the object and all of its descendent objects to another parent.
        /// </summary>
        /// <param name="parent">Object to clone to.</param>
        /// <returns>An object that is a clone of the original object.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Stays null, and is returned as null, for any parent that is not an AreaTemplate.
            ProjectDomainObjectBase cloneObj = null;

            if (parent is AreaTemplate)
            {
                AreaTemplate areaTemplateClone = (AreaTemplate)parent;
                // The target template's harvesting flag is set before its DaylightHarvestSettings
                // is read. The clone is that existing settings object, not a new instance.
                areaTemplateClone.IsDaylightHarvestingEnabled = true;

                cloneObj = areaTemplateClone.DaylightHarvestSettings;
                // Copies this object's seven values into the target's settings through their
                // public setters.
                this.CopySingleChildPropertyInternal(cloneObj);
            }

            return cloneObj;
        }

        /// <summary>
        /// copies the single child property of a daylighting template setting
        /// </summary>
        /// <param name="target">object to copy to</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The cast throws InvalidCastException when the target is another type. Only the seven
            // settings values are copied; name, sort order and parent are not.
            DaylightingTemplateSetting cloneObj = (DaylightingTemplateSetting)target;

            // Each assignment goes through the public setter and SetPropertyInternal, so only
            // values that actually differ mark the target dirty and raise a change.
            cloneObj.DesiredLightLevel = this.DesiredLightLevel;
            cloneObj.WorkSurfaceHeight = this.WorkSurfaceHeight;
            cloneObj.HasAdvancedSettings = this.HasAdvancedSettings;
            cloneObj.TargetSetPoint = this.TargetSetPoint;
            cloneObj.IsAlwaysEnabled = this.IsAlwaysEnabled;
            cloneObj.HasDaylightToOff = this.HasDaylightToOff;
            cloneObj.IsDaylightHarvestingEnabled = this.IsDaylightHarvestingEnabled;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Compares the same seven values that CopySingleChildPropertyInternal copies; name, id
            // and parent play no part. Example: two settings that differ only in Name count as
            // clones.
            DaylightingTemplateSetting cloneObj = (DaylightingTemplateSetting)cloneDomainObject;

            if (cloneObj.DesiredLightLevel == this.DesiredLightLevel &&
              cloneObj.WorkSurfaceHeight == this.WorkSurfaceHeight &&
              cloneObj.HasAdvancedSettings == this.HasAdvancedSettings &&
              cloneObj.TargetSetPoint == this.TargetSetPoint &&
              cloneObj.IsAlwaysEnabled == this.IsAlwaysEnabled &&
              cloneObj.HasDaylightToOff == this.HasDaylightToOff &&
              cloneObj.IsDaylightHarvestingEnabled == this.IsDaylightHarvestingEnabled
              )
                return true;

            return false;
        }

        /* Property setter */

        /// <summary>
        /// To Allow setting of specific property in this object using C# reflection
        /// </summary>
        /// <param name="propertyName">name of the property to set</param>
        /// <param name="propertyValue">data to to use for setting</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);          // Validate first to see if any of the defined business rules are broken.

            switch (propertyName)
            {
                case "DesiredLightLevel":
                    // Convert.ToUInt16 takes any convertible value and throws OverflowException
                    // outside 0 to 65535, for example on -1 or 70000. Example: setting 75 when the
                    // field holds 50 stores 75, marks the object dirty and returns 50. Setting 50
                    // again returns 50 and does nothing else.
                    ushort desiredLightLevelValue = Convert.ToUInt16(propertyValue);
                    ushort oldDesiredLightLevelValue = this.DesiredLightLevel;
                    if (oldDesiredLightLevelValue != desiredLightLevelValue)
                    {
                        this.desiredLightLevel = desiredLightLevelValue;
                        this.RaisePropertyChangeAndMarkDirty("DesiredLightLevel");
                    }

                    return oldDesiredLightLevelValue;

                case "WorkSurfaceHeight":
                    ushort workSurfaceHeightValue = Convert.ToUInt16(propertyValue);
                    ushort oldWorkSurfaceHeightValue = this.WorkSurfaceHeight;
                    if (oldWorkSurfaceHeightValue != workSurfaceHeightValue)
                    {
                        this.workSurfaceHeight = workSurfaceHeightValue;
                        this.RaisePropertyChangeAndMarkDirty("WorkSurfaceHeight");
                    }

                    return oldWorkSurfaceHeightValue;

                case "HasAdvancedSettings":
                    // The boolean cases cast directly, so a value that is not a boxed bool, such
                    // as the string "true", throws InvalidCastException.
                    bool hasAdvancedSettingsValue = (bool)propertyValue;
                    bool oldHasAdvancedSettingsValue = this.HasAdvancedSettings;
                    if (oldHasAdvancedSettingsValue != hasAdvancedSettingsValue)
                    {
                        this.hasAdvancedSettings = hasAdvancedSettingsValue;
                        this.RaisePropertyChangeAndMarkDirty("HasAdvancedSettings");
                    }

                    return oldHasAdvancedSettingsValue;

                case "TargetSetPoint":
                    // Signed, unlike the other numeric settings: Convert.ToInt16 accepts -32768 to
                    // 32767 and throws OverflowException outside that range.
                    short targetSetPointValue = Convert.ToInt16(propertyValue);
                    short oldTargetSetPointValue = this.TargetSetPoint;
                    if (oldTargetSetPointValue != targetSetPointValue)
                    {
                        this.targetSetPoint = targetSetPointValue;
                        this.RaisePropertyChangeAndMarkDirty("TargetSetPoint");
                    }

                    return oldTargetSetPointValue;

                case "IsAlwaysEnabled":
                    bool isAlwaysEnabledValue = (bool)propertyValue;
                    bool oldIsAlwaysEnabledValue = this.IsAlwaysEnabled;
                    if (oldIsAlwaysEnabledValue != isAlwaysEnabledValue)
                    {
                        this.isAlwaysEnabled = isAlwaysEnabledValue;
                        this.RaisePropertyChangeAndMarkDirty("IsAlwaysEnabled");
                    }

                    return oldIsAlwaysEnabledValue;

                case "HasDaylightToOff":
                    bool hasDaylightToOffValue = (bool)propertyValue;
                    bool oldHasDaylightToOffValue = this.HasDaylightToOff;
                    if (oldHasDaylightToOffValue != hasDaylightToOffValue)
                    {
                        this.hasDaylightToOff = hasDaylightToOffValue;
                        this.RaisePropertyChangeAndMarkDirty("HasDaylightToOff");
                    }

                    return oldHasDaylightToOffValue;

                case "IsDaylightHarvestingEnabled":
                    bool isDaylightHarvestingEnabled = (bool)propertyValue;
                    bool oldIsDaylightHarvestingEnabled = this.IsDaylightHarvestingEnabled;
                    if (oldIsDaylightHarvestingEnabled != isDaylightHarvestingEnabled)
                    {
                        this.isDaylightHarvestingEnabled = isDaylightHarvestingEnabled;
                        this.RaisePropertyChangeAndMarkDirty("IsDaylightHarvestingEnabled");
                    }

                    return oldIsDaylightHarvestingEnabled;

                default:
                    // Names not handled here are passed to the base class implementation.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }


        /// <summary>
        /// Id is always written; the rest only while the object is not deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are recomputed from the parent right before they are written, so
                // the saved values follow the current parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("Name", this.Name);
                // The design revision is always written as 1.
                ushort productDesignRevisionLevel = 1;
                writer.Write("DesignRevision", productDesignRevisionLevel);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                // The parent's id is written under ParentAreaTemplateId, the same column
                // InitializeFromDatabase reads it back from.
                writer.Write("ParentAreaTemplateId", this.BelridorParent.Id);
                // Values are written through the public getters, which return the fields
                // unchanged.
                writer.Write("DesiredLightLevel", this.DesiredLightLevel);
                writer.Write("WorkSurfaceHeight", this.WorkSurfaceHeight);
                writer.Write("HasAdvancedSettings", this.HasAdvancedSettings);
                writer.Write("TargetSetPoint", this.TargetSetPoint);
                writer.Write("IsAlwaysEnabled", this.IsAlwaysEnabled);
                writer.Write("HasDaylightToOff", this.HasDaylightToOff);
                writer.Write("IsDaylightHarvestingEnabled", this.IsDaylightHarvestingEnabled);
            }
        }
        #endregion
    }
}
