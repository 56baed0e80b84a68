/*
 * Defines a line-annotation style (width, colour, dash pattern, display states and annotation
 * type) and keeps it in step with the project database and the shared object cache. Static Fetch
 * and bulk-load calls all go through FetchInternal: it drops ids that are pending deletion, reuses
 * a cached instance, or builds a new one from a reader row or its own query.
 * InitializeFromDatabase fills the fields directly with events suppressed, marks the object as
 * loaded and registers it in the cache. FetchUsersUsingThisTemplate collects the graphical lines
 * that use the template without changing its dirty state. WriteProperties and SetPropertyInternal
 * cover saving and validated edits.
 */
using System.Drawing.Drawing2D;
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
    /// A named line style owned by a project; property edits go through the business-rule and
    /// dirty-tracking path in SetPropertyInternal.
    /// </summary>
    public class LineAnnotationTemplate : AnnotationTemplate
    {
        #region constructors
        /// <summary>
        /// Only FetchInternal uses this constructor, to rebuild a stored template. It sets
        /// ObjectType itself because no base constructor receives it, and InitializeFromDatabase
        /// fills every other field afterwards.
        /// </summary>
        protected LineAnnotationTemplate()
        {
            this.ObjectType = ObjectType.LineAnnotationTemplate;
        }

        /// <summary>
        /// Used by Create for a brand-new template; the base constructor receives the object type,
        /// the name and the owning project.
        /// </summary>
        protected LineAnnotationTemplate(string name, Project belridorParent)
            : base(ObjectType.LineAnnotationTemplate, name, belridorParent)
        {
        }

        #endregion

        #region Fields 

        /// <summary>
        /// Left at its default of 0, which is DashStyle.Solid, until a value is set or loaded.
        /// </summary>
        private DashStyle linePattern;
        /// <summary>
        /// A width of 2 and black are the starting values for templates made through Create;
        /// InitializeFromDatabase overwrites both with the stored values.
        /// </summary>
        private int lineWidth = 2;
        private System.Windows.Media.Color lineColor = System.Windows.Media.Colors.Black;

        #endregion

        #region Properties

        /// <summary>
        /// Setters here and below only call SetProperty, so every edit reaches PreValidate and
        /// change tracking; only loading code assigns the fields directly.
        /// </summary>
        public int LineWidth
        {
            get
            {
                return this.lineWidth;
            }
            set
            {
                SetProperty("LineWidth", value);
            }
        }

        public System.Windows.Media.Color LineColor
        {
            get
            {
                return this.lineColor;
            }
            set
            {
                SetProperty("LineColor", value);
            }
        }

        public DashStyle LinePattern
        {
            get
            {
                return this.linePattern;
            }
            set
            {
                SetProperty("LinePattern", value);
            }
        }

        #endregion

        #region Creation/Restoral

        /// <summary>
        /// Returns an unsaved template with the field defaults above; nothing is added to the cache
        /// at this point.
        /// </summary>
        internal static LineAnnotationTemplate Create(string name, Project parent)
        {
            return new LineAnnotationTemplate(name, parent);
        }

        /// <summary>
        /// Takes the id from the current row. If that id is already cached, the rest of the row is
        /// not read and the cached object is returned unchanged.
        /// </summary>
        internal static LineAnnotationTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("LineAnnotationTemplateId"), reader);
        }

        /// <summary>
        /// With no reader, FetchInternal runs its own single-row query when the id is not cached.
        /// </summary>
        public static LineAnnotationTemplate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The order matters: the deletion check comes first, then the cache, and only then a new
        /// instance, so one id never gets two live objects.
        /// </summary>
        private static LineAnnotationTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion yields null even if a cached copy still exists, so callers
            // must expect null.
            if (DeleteManager.IsContained(ObjectType.LineAnnotationTemplate, id))
            {
                return null;
            }

            LineAnnotationTemplate lineAnnotationTemplate = Cache.GetCache().Get(ObjectType.LineAnnotationTemplate, id) as LineAnnotationTemplate;
            if ( lineAnnotationTemplate == null)
            {
                // The instance comes from the parameterless constructor and gets real values only
                // from the reader row or from DBFetch.
                lineAnnotationTemplate = new LineAnnotationTemplate();
                if (reader == null)
                {
                    lineAnnotationTemplate.DBFetch(id);
                }
                else
                {
                    lineAnnotationTemplate.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(lineAnnotationTemplate);
        }
        #endregion

        #region Bulk Loading Methods

        //Notice : There is no corresponding Load method for LineAnnotationTemplateBatch, 
        //since this class the consolidates different many-to-one relationships and doesnot have one to many relation.
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws at once. Otherwise every row of every result set is passed
            // through the create-or-reuse path, warming the cache without returning anything.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ELE_INVALID_ARG_j_0, "reader");
            }

            // The outer do-while moves on with NextResult, so rows in a second or later result set
            // are loaded too.
            do
            {
                while (reader.Read())
                {
                    LineAnnotationTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion

        /// <summary>
        /// Reads only the first row of the query. When no row comes back, InitializeFromDatabase is
        /// not called and the object is neither filled nor cached.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_LineAnnotationTemplate"))
            {
                provider.Add("@InpLineAnnotationTemplateId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void FetchUsersUsingThisTemplate()
        {
            //begin fetch scope
            bool tmpIsDirty = false;
            // The current SuppressEvent and IsDirty values are saved so that loading users can run
            // silently and leave the template as clean or dirty as it was.
            bool tmpSuppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            tmpIsDirty = IsDirty;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalLinesForTemplate"))
            {
                provider.Add("@InpTemplateID", this.Id);
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    // Each row is handed to GraphicalLine's create-or-reuse method, so the query
                    // must return that type's columns. A null result, such as a line pending
                    // deletion, is skipped.
                    Belridor.Gulliver.DomainObjects.GraphicalLine line =
                    Belridor.Gulliver.DomainObjects.GraphicalLine.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (line != null)
                    {
                        //add to template list
                        this.LoadItemInternal(line);
                    }
                }
            }

            //end fetch scope
            if (tmpIsDirty == false)
            {
                // Loading items can mark the template dirty. Resetting it only when it was clean
                // before keeps any real unsaved edits flagged, and SuppressEvent is then put back
                // to its saved value.
                this.MarkClean();
            }
            this.SuppressEvent = tmpSuppressEvent;
        }

        #region Writing

        /// <summary>
        /// Id is always written. A deleted template writes nothing else, so only its id reaches the
        /// writer.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

            if (this.IsDeleted == false)
            {
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentProjectId", BelridorParent.Id);
                writer.Write("Name", Name);
                writer.Write("SortOrder", SortOrder);
                // The colour is stored as a packed ARGB integer and the dash pattern as a byte;
                // InitializeFromDatabase converts them back the same way.
                writer.Write("LineColor", DomainUtilityFunctions.ConvertColorToARGB(this.LineColor));
                writer.Write("LinePattern", (byte)this.LinePattern);
                writer.Write("LineWidth", this.LineWidth);
                // GetWhereUsedId pairs with SetWhereUsed in InitializeFromDatabase, so the
                // where-used link is saved and restored together.
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("DisplayState", (byte)DisplayState);
                writer.Write("ReportDisplayState", (byte)ReportDisplayState);
                writer.Write("AnnotationType", (byte)this.AnnotationType);
            }
        }
        #endregion

        #region Reading

        /// <summary>
        /// Fields are assigned directly with events suppressed, which bypasses PreValidate and
        /// dirty marking while the stored values are restored.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            // The id is set before Cache.Add further down, because FetchInternal looks objects up
            // by object type and id.
            this.id = reader.GetUInt32("LineAnnotationTemplateId").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetString("Name");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.lineColor = DomainUtilityFunctions.ConvertARGBToColor(reader.GetNotNullInt32("LineColor"));
            this.linePattern = (DashStyle)reader.GetByte("LinePattern");
            this.lineWidth = reader.GetInt32("LineWidth").Value;
            this.displayState = (DomainObjects.FloorPlan.LayerState)reader.GetByte("DisplayState");
            this.reportDisplayState = (DomainObjects.FloorPlan.LayerState)reader.GetByte("ReportDisplayState");
            this.annotationType = (AnnotationType)reader.GetByte("AnnotationType");
            // The parent project is not loaded here; ParentProjectId is kept with Project.Fetch as
            // the loader for later use.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectId"), Belridor.Gulliver.DomainObjects.Project.Fetch));
            // After MarkOld the object counts as stored, and events are switched back on before it
            // is published to the cache and its user list is created.
            MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
            CreateTemplateUserList();
        }
        #endregion

        /// <summary>
        /// Handles one property by name and returns its value before the change. For example,
        /// setting LineWidth from 2 to 4 stores 4, raises the change, marks the object dirty and
        /// returns 2, while setting 2 to 2 returns 2 and does nothing else.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate runs for every property name, including the ones passed on to the base
            // class, before any value is cast or stored.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue ;
            switch (propertyName)
            {
                case "LineColor":
                    oldValue = LineColor;
                    // The value is unboxed to the exact property type, so a value of the wrong
                    // type throws InvalidCastException before anything changes.
                    System.Windows.Media.Color newValueLineColor = (System.Windows.Media.Color)propertyValue;
                    if (this.LineColor != newValueLineColor)
                    {
                        this.lineColor = newValueLineColor;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "LineWidth":
                    oldValue = LineWidth;
                    int newValueLineWidth = (int)propertyValue;
                    if (this.LineWidth != newValueLineWidth)
                    {
                        this.lineWidth = newValueLineWidth;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "LinePattern":
                    oldValue = LinePattern;
                    DashStyle newValueLinePattern = (DashStyle)propertyValue;
                    if (this.LinePattern != newValueLinePattern)
                    {
                        this.linePattern = newValueLinePattern;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "DisplayState":
                    oldValue = DisplayState;
                    DomainObjects.FloorPlan.LayerState newValueDisplayState = (DomainObjects.FloorPlan.LayerState)propertyValue;
                    if (this.DisplayState != newValueDisplayState)
                    {
                        this.displayState = newValueDisplayState;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "ReportDisplayState":
                    oldValue = ReportDisplayState;
                    DomainObjects.FloorPlan.LayerState newValueReportDisplayState = (DomainObjects.FloorPlan.LayerState)propertyValue;
                    if (this.ReportDisplayState != newValueReportDisplayState)
                    {
                        this.reportDisplayState = newValueReportDisplayState;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "AnnotationType":
                    oldValue = AnnotationType;
                    AnnotationType newValueAnnotationType = (AnnotationType)propertyValue;
                    if (this.AnnotationType != newValueAnnotationType)
                    {
                        this.annotationType = newValueAnnotationType;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                default:
                    // Names not handled here, such as Name or SortOrder, go to the base class,
                    // which also supplies the returned old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
    }
}
