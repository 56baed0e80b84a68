/*
 * Defines the cloud template that holds the line width, line style, line color and description
 * shared by clouds, and moves it between memory, the object cache and the project database.
 * Fetches first check the delete manager, then the cache, and build a new instance only when
 * neither has it, filling it either by its own query or from a reader already positioned on a row.
 * InitializeFromDatabase fills fields directly with events suppressed, caches the object and
 * creates the user list; users are loaded later by querying the clouds that reference this
 * template. Property changes go through SetPropertyInternal, which validates and marks dirty only
 * on a real change.
 */
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This template contains the properties which define the cloud icon and its style
    /// As user changes the line width, color or style in the UI we update the respective properties
    /// so it is persisted to the database
    /// This Annotation is autocreated and this template will be used for all clouds
    /// </summary>
    public class CloudAnnotationTemplate : AnnotationTemplate
    {
        #region Private Data Members

        /// <summary>
        /// These defaults match what AddDefaultAnnotationTemplates sets, so a fresh template and
        /// the seeded default agree.
        /// </summary>
        private int lineWidth = 2;
        private int style = 2;
        private Color lineColor = Colors.Black;
        private string description = string.Empty;

        #endregion

        #region Constructors
        /// <summary>
        /// Required for child classes to create new instance of child class if needed.
        /// </summary>
        protected CloudAnnotationTemplate()
        {
            // Sets ObjectType itself because this path skips the base constructor that takes a
            // type; it is the constructor used when rebuilding from the database.
            ObjectType = ObjectType.CloudAnnotationTemplate;
        }

        /// <summary>
        /// Required for child classes to create new instance of child class if needed.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="belridorParent"></param>
        protected CloudAnnotationTemplate(string name, Project belridorParent)
            : base(ObjectType.CloudAnnotationTemplate, name, belridorParent)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// All four setters go through SetProperty, and the change lands in SetPropertyInternal
        /// below.
        /// </summary>
        public int LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                SetProperty("LineWidth", value);
            }
        }

        public int Style
        {
            get
            {
                return style;
            }
            set
            {
                SetProperty("Style", value);
            }
        }

        public Color LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                SetProperty("LineColor", value);
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                SetProperty("Description", value);
            }
        }

        #endregion

        #region Factory methods
        /// <summary>
        /// Creates an unsaved template with the given name and parent; nothing is read from the
        /// database.
        /// </summary>
        internal static CloudAnnotationTemplate Create(string name, Project parent)
        {
            return new CloudAnnotationTemplate(name, parent);
        }

        /// <summary>
        /// Creates a new CloudAnnotationTemplate Or Returns a cached version of it.
        /// </summary>
        /// <param name="reader">Reader object which contains details about the instance</param>
        /// <returns>a new CloudAnnotationTemplate Or Returns a cached version of it</returns>
        static internal CloudAnnotationTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id column from the current row and lets FetchInternal reuse a cached
            // object; a cached object is returned as is, without re-reading the row.
            return FetchInternal(reader.GetNotNullUInt32("CloudAnnotationTemplateId"), reader);
        }

        /// <summary>
        /// Fetches an instance of CloudAnnotationTemplate from database.
        /// </summary>
        /// <param name="id">Id of the instance to be fetched</param>
        /// <returns>an instance of CloudAnnotationTemplate from database.</returns>
        static public CloudAnnotationTemplate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        static private CloudAnnotationTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A template already held by the delete manager is reported as absent with null, even
            // if it is still cached.
            if (DeleteManager.IsContained(ObjectType.CloudAnnotationTemplate, id))
            {
                return null;
            }

            CloudAnnotationTemplate instance = Cache.GetCache().Get(ObjectType.CloudAnnotationTemplate, id) as CloudAnnotationTemplate;
            if (null == instance)
            {
                // With no reader the instance runs its own query by id; with a reader it reads the
                // reader's current row.
                instance = new CloudAnnotationTemplate();
                if (null == reader)
                {
                    instance.DBFetch(id);
                }
                else
                {
                    instance.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(instance);
        }

        /// <summary>
        /// Loads all the instances of CloudAnnotationTemplate using the reader object passed.
        /// </summary>
        /// <param name="reader">Reader object which will contain many instances of CloudAnnotationTemplate</param>
        static public void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every row of every result set; each row becomes or reuses a cached template,
            // and the return values are dropped because InitializeFromDatabase already caches new
            // instances.
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.CannotBeNullPlaceholder1, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        protected void DBFetch(uint id)
        {
            // If the query returns no row, the instance stays unfilled and is not added to the
            // cache.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_CloudAnnotationTemplate"))
            {
                dbProvider.Add("@InpCloudAnnotationTemplateId", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void FetchUsersUsingThisTemplate()
        {
            // Remembers the dirty flag before loading so that, if the template was clean,
            // MarkClean undoes any dirtiness caused by adding users; a template that was already
            // dirty stays dirty.
            bool localIsDirty = false;
            bool localSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            localIsDirty = this.IsDirty;

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalCloudsForTemplate"))
            {
                dbProvider.Add("@InpTemplateID", Id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    // Each row becomes a cloud, reused from the cache when present; a null result
                    // is skipped.
                    GraphicalCloud obj = GraphicalCloud.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (null != obj)
                    {
                        LoadItemInternal(obj);
                    }

                }
            }

            if (localIsDirty == false)
            {
                MarkClean();
            }

            SuppressEvent = localSuppressEvent;
        }
        #endregion
        #region IDomainObject interface methods and implementation
        internal override void WriteProperties(IWriter writer)
        {
            // The Id is always written; for a deleted template only the Id is written.
            writer.Write("Id", Id);
            if (false == IsDeleted)
            {
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentProjectId", BelridorParent.Id);
                writer.Write("Name", Name);
                writer.Write("Description", Description);
                // Comes from the SortOrder getter, so it is the derived value 3 for a cloud
                // template rather than the stored field.
                writer.Write("SortOrder", SortOrder);
                // The color is stored as a packed ARGB integer and read back with
                // ConvertARGBToColor in InitializeFromDatabase.
                writer.Write("LineColor", DomainUtilityFunctions.ConvertColorToARGB(LineColor));
                writer.Write("LineWidth", LineWidth);
                writer.Write("Style", Style);
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("DisplayState", (byte)DisplayState);
                writer.Write("ReportDisplayState", (byte)ReportDisplayState);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly rather than through the properties, so no change events
            // or dirty marks are raised while loading.
            SuppressEvent = true;

            // The .Value reads throw if the column is null, so these columns must hold values.
            id = reader.GetUInt32("CloudAnnotationTemplateId").Value;

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);

            name = reader.GetString("Name");
            description = reader.GetString("Description");
            sortOrder = reader.GetInt32("SortOrder").Value;
            lineColor = DomainUtilityFunctions.ConvertARGBToColor(reader.GetNotNullInt32("LineColor"));
            lineWidth = reader.GetInt32("LineWidth").Value;
            style = reader.GetInt32("Style").Value;
            displayState = (LayerState)reader.GetByte("DisplayState");
            reportDisplayState = (LayerState)reader.GetByte("ReportDisplayState");
            
            // The parent project is resolved lazily by id through Project.Fetch, so loading a
            // template does not load its project.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectId"),
                   new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Project.Fetch)));

            MarkOld();

            SuppressEvent = false;

            // The object is cached only after all its fields are set, and the user list is built
            // last.
            Cache.GetCache().Add(this);
            CreateTemplateUserList();
        }
        
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the proposed value before any field changes; the old value is
            // returned in every case, even when nothing changed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                case "Description":
                    oldValue = Description;
                    // The cast assumes the value matches the property type; a value of another
                    // type throws InvalidCastException.
                    string newDescription = (string)propertyValue;
                    // Only a real change updates the field and raises the change event with the
                    // dirty mark; setting the same value again does nothing.
                    if (Description != newDescription)
                    {
                        description = newDescription;
                        RaisePropertyChangeAndMarkDirty("Description");
                    }
                    break;

                case "LineColor":
                    oldValue = LineColor;
                    Color newLineColor = (Color)(propertyValue);
                    if (LineColor != newLineColor)
                    {
                        lineColor = newLineColor;
                        RaisePropertyChangeAndMarkDirty("LineColor");
                    }
                    break;

                case "LineWidth":
                    oldValue = LineWidth;
                    int newLineWidth = (int)propertyValue;
                    if (LineWidth != newLineWidth)
                    {
                        lineWidth = newLineWidth;
                        RaisePropertyChangeAndMarkDirty("LineWidth");
                    }
                    break;

                case "Style":
                    oldValue = Style;
                    int newStyle = (int)propertyValue;
                    if (Style != newStyle)
                    {
                        style = newStyle;
                        RaisePropertyChangeAndMarkDirty("Style");
                    }
                    break;

                case "DisplayState":
                    oldValue = DisplayState;
                    LayerState newDisplayState = (LayerState)propertyValue;
                    if (DisplayState != newDisplayState)
                    {
                        displayState = newDisplayState;
                        RaisePropertyChangeAndMarkDirty("DisplayState");
                    }
                    break;

                case "ReportDisplayState":
                    oldValue = ReportDisplayState;
                    LayerState newReportDisplayState = (LayerState)propertyValue;
                    if (ReportDisplayState != newReportDisplayState)
                    {
                        reportDisplayState = newReportDisplayState;
                        RaisePropertyChangeAndMarkDirty("ReportDisplayState");
                    }
                    break;

                default:
                    // Any other property name falls to the base handling, whose result becomes the
                    // returned old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }
        #endregion
    }
}
