/*
 * Represents one faceplate group's colour choice within a project: the group it belongs to, the
 * chosen colour and whether a translucent lid is used. Objects are either created new with the
 * group's default colour, or built from a data-reader row through FetchInternal, which checks the
 * delete list and the cache before reading. Loading a row caches the object, attaches it to its
 * parent project and copies its colour into the project's colour preference. Changes go through
 * SetPropertyInternal, which keeps the lid preference in step and marks the object dirty.
 * WriteProperties produces the field set used when saving.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Only the private constructors build instances, so callers use Create for new objects and
    /// Fetch or the reader-based loaders for stored ones.
    /// </summary>
    public class FaceplateSystemGroupColor : ProjectDomainObjectBase
    {
        private FaceplateSystemGroupInfo faceplateSystemGroupInfo;
        private ColorInfo colorInfo;
        private bool hasTranslucentLid;
 
        private FaceplateSystemGroupColor() : base()
        {
            this.ObjectType = ObjectType.FaceplateSystemGroupColor;
        }

        /// <summary>
        /// A new object starts with the group's default colour and no translucent lid, because the
        /// bool field is left at false.
        /// </summary>
        private FaceplateSystemGroupColor(string name, FaceplateSystemGroupInfo faceplateSystemGroupInfo, Project belridorParent) : base (ObjectType.FaceplateSystemGroupColor, name, belridorParent)
        {
            this.faceplateSystemGroupInfo = faceplateSystemGroupInfo;

            this.colorInfo = faceplateSystemGroupInfo.DefaultColor;
        }

        public FaceplateSystemGroupInfo FaceplateSystemGroupInfo
        {
            get { return faceplateSystemGroupInfo; }
        }

        public ColorInfo ColorInfo
        {
            get { return colorInfo; }
            // Goes through SetProperty instead of writing the field; the field itself is only
            // assigned in SetPropertyInternal or while loading.
            set { SetProperty(nameof(ColorInfo), value); }
        }

        public bool HasTranslucentLid
        {
            get { return this.hasTranslucentLid; }
            set { SetProperty(nameof(HasTranslucentLid), value); }
        }

        /// <summary>
        /// Gets the result in three steps: a null return if the id is on the delete list for this
        /// type, then the cached instance if there is one, and only otherwise a new object filled
        /// from the given row, or from the database when reader is null. For example, Fetch(42)
        /// with nothing cached runs sel_FacePlateSystemGroupColor for id 42; if that query returns
        /// no row, the object is never initialised but is still passed to ValidateAndReturn.
        /// </summary>
        private static FaceplateSystemGroupColor FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.FaceplateSystemGroupColor, id))
            {
                return null;
            }
            else
            {
                FaceplateSystemGroupColor fetchedObject = Cache.GetCache().Get(ObjectType.FaceplateSystemGroupColor, id) as FaceplateSystemGroupColor;

                if (fetchedObject == null)
                {
                    // The parameterless constructor sets only ObjectType; every other field comes
                    // from InitializeFromDatabase.
                    fetchedObject = new FaceplateSystemGroupColor();
                    if (reader == null)
                    {
                        fetchedObject.DBFetch(id);
                    }
                    else
                    {
                        fetchedObject.InitializeFromDatabase(reader);
                    }
                }

                return ValidateAndReturn(fetchedObject);
            }
        }

        internal static FaceplateSystemGroupColor Create(string name, FaceplateSystemGroupInfo faceplateSystemGroupInfo, Project belridorParent)
        {
            return new FaceplateSystemGroupColor(name, faceplateSystemGroupInfo, belridorParent);
        }

        /// <summary>
        /// This method is used by the lutronparent lazy loading just before it is initialized.
        /// It might or might not return a object that is initialized.
        /// It provides a condient peek into the cache with out the hassel in Parent class.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static FaceplateSystemGroupColor CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // When the id in the current row is already cached, the cached object is returned and
            // the row's values are not applied to it.
            return FaceplateSystemGroupColor.FetchInternal(GetFacePlateSystemColorIdFromReader(reader), reader);
        }
 
        /// <summary>
        /// This method creates a new FaceplateSystemGroupColor object based on the id fed. if the given object
        /// is already in the cache then the cached FaceplateSystemGroupColor object is returned.
        /// </summary>
        /// <param name="id">Id of the FaceplateSystemGroupColor object to be Fetched</param>
        /// <returns>FaceplateSystemGroupColor object fetched from database</returns>
        public static FaceplateSystemGroupColor Fetch(uint id)
        {
            return FaceplateSystemGroupColor.FetchInternal(id, null);
        }

        public static uint GetFacePlateSystemColorIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value, so a null FacePlateSystemGroupColorID column
            // throws here instead of yielding 0.
            return reader.GetUInt32("FacePlateSystemGroupColorID").Value;
        }

        /// <summary>
        /// This method is used to fetch the FaceplateSystemGroupColor object from database
        /// </summary>
        /// <param name="id">id of the FaceplateSystemGroupColor object to be fetched</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_FacePlateSystemGroupColor"))
            {
                dbProvider.Add("@InpFacePlateSystemGroupColorID", new uint?(id));
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used; with no row, the object keeps its constructor
                // defaults.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This method is used to initialize the object from database
        /// </summary>
        /// <param name="reader">Instance of a IBelridorDataReader which is currently reading the FaceplateSystemGroupColor view</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields, where-used and parent are set, and are turned
            // back on before the object is cached or attached to its parent.
            this.SuppressEvent = true;

            this.id = GetFacePlateSystemColorIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The group and colour are fetched by id, so both depend on those info objects being
            // loadable.
            this.faceplateSystemGroupInfo = FaceplateSystemGroupInfo.Fetch(reader.GetNotNullUInt32("FaceplateSystemGroupInfoID"));
            this.colorInfo = ColorInfo.Fetch(reader.GetNotNullUInt32("ColorInfoID"));
            this.hasTranslucentLid = reader.GetBool("HasTranslucentLid");
            
            // The parent is given as a lazy reference, so Project.Fetch runs only when the parent
            // is first needed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectID"), Project.Fetch));

            this.MarkOld();
            this.SuppressEvent = false;

            // Caching happens before LoadChildInternal, so any lookup of this id made while the
            // parent attaches it finds this instance instead of creating a second one.
            Cache.GetCache().Add(this);


            this.BelridorParent.LoadChildInternal(this);

            // Each load overwrites the project's colour preference for this group with the stored
            // colour's id, so the preference follows whatever the database holds.
            Singleton<PreferenceManager>.Instance.UpdateProjectPreference(FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(this.faceplateSystemGroupInfo), System.Convert.ToInt32(this.colorInfo.Id));
        }

        protected override void DeleteDescendants()
        {

        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property, including those passed on to the base class,
            // before any value changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                case "ColorInfo":
                    oldValue = this.ColorInfo;
                    // This compares object references, so passing the same ColorInfo instance
                    // again raises no change event.
                    if (oldValue != propertyValue)
                    {
                        if (propertyValue == null)
                        {
                            // Null does not clear the colour: it falls back to the group's default
                            // colour, so ColorInfo never becomes null this way.
                            this.colorInfo = this.faceplateSystemGroupInfo.DefaultColor;
                        }
                        else
                        {
                            this.colorInfo = (ColorInfo)propertyValue;
                        }

                        this.RaisePropertyChangeAndMarkDirty("ColorInfo");
                    }
                    break;

                case "HasTranslucentLid":
                    oldValue = this.HasTranslucentLid;
                    // propertyValue must be a boxed bool; a null value throws when it is unboxed.
                    if ((bool)oldValue != (bool)propertyValue)
                    {
                        this.hasTranslucentLid = (bool)propertyValue;

                        // Not every group has a lid preference; only when the manager returns a
                        // type for this group is the matching project preference set to the new
                        // value.
                        if(FaceplateSystemGroupManager.GetManager().GetTransculentLidPreferenceInfoType(this.faceplateSystemGroupInfo) != null)
                        {
                            PreferenceDomainObjectBase translucentLid = GetProjectPreference((PreferenceInfoType)FaceplateSystemGroupManager.GetManager().GetTransculentLidPreferenceInfoType(this.faceplateSystemGroupInfo));
                            if(translucentLid!= null)
                            {
                                translucentLid.PreferenceValue = hasTranslucentLid;
                            }
                        }
                        this.RaisePropertyChangeAndMarkDirty("HasTranslucentLid");
                    }
                    break;

                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }

            // The previous value is returned even when nothing changed.
            return oldValue;
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The Id is always written, and a deleted object writes nothing else, so deletes need
            // only the id.
            writer.Write("Id", this.Id);

            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());

            // Template ids are refreshed from the parent before they are written.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            writer.Write("ParentProjectID_Processor", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            writer.Write("SortOrder_Processor", this.SortOrder);
            writer.Write("Name", this.Name);

            // Design revision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);

            // A missing group is written as id 0.
            if (this.FaceplateSystemGroupInfo != null)
            {
                writer.Write("FaceplateSystemGroupInfo", this.FaceplateSystemGroupInfo.Id);
            }
            else
            {
                writer.Write("FaceplateSystemGroupInfo", 0u);
            }

            writer.Write("ColorInfo", this.ColorInfo.Id);
            writer.Write("ParentProjectID", this.BelridorParent.Id);
            writer.Write("HasTranslucentLid", this.HasTranslucentLid);
        }

        /// <summary>
        /// This method is used to load all the FaceplateSystemGroupColor objects from the database into cache
        /// </summary>
        /// <param name="reader">A IBelridorDataReader which has the FaceplateSystemGroupColor view</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(Constants.InvalidCreateObjectParameter, new object[] { "reader" });
            }

            // The outer loop moves through every result set and the inner loop through every row,
            // so one reader can carry several batches of rows. Each row is loaded or taken from
            // the cache, and rows whose ids are on the delete list are skipped.
            do
            {
                while (reader.Read())
                {
                    // This method will read the data from reader create a new FaceplateSystemGroupColor object
                    // and add that object to the cache
                    FaceplateSystemGroupColor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
    }
}
