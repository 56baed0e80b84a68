/*
 * Defines a room-outline style with line width, colour, dash pattern, fill colour, display states
 * and a default flag, stored in the project database and shared through the object cache.
 * FetchInternal is the single way in for both Fetch and bulk loading: it skips ids pending
 * deletion, returns cached instances, or builds one from a reader row or its own query.
 * InitializeFromDatabase restores the fields silently, marks the object as loaded and caches it.
 * FetchUsersUsingThisTemplate attaches the graphical perimeters that use the template without
 * changing its dirty state. WriteProperties saves the fields, and SetPropertyInternal applies
 * validated, change-tracked edits.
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
    public class PerimeterAnnotationTemplate : AnnotationTemplate
    {
        #region Fields

        /// <summary>
        /// Defaults to 0, which is DashStyle.Solid, until set or loaded.
        /// </summary>
        private DashStyle linePattern;
        /// <summary>
        /// False for new templates; loaded from the IsDefault column and written back by
        /// WriteProperties.
        /// </summary>
        private bool isDefault;
        /// <summary>
        /// Width 2, black lines and a white fill are the starting values for templates made through
        /// Create; stored values replace them on load.
        /// </summary>
        private int lineWidth = 2;
        private System.Windows.Media.Color lineColor = System.Windows.Media.Colors.Black;
        private System.Windows.Media.Color fillColor = System.Windows.Media.Colors.White;

        #endregion

        #region Constructors
        /// <summary>
        /// Used only by FetchInternal to rebuild a stored template; it sets ObjectType because no
        /// base constructor receives it here.
        /// </summary>
        protected PerimeterAnnotationTemplate()
        {
            this.ObjectType = ObjectType.PerimeterAnnotationTemplate;
        }

        /// <summary>
        /// Used by Create for a new template; the type, name and owning project go to the base
        /// constructor.
        /// </summary>
        protected PerimeterAnnotationTemplate(string name, Project belridorParent)
            : base(ObjectType.PerimeterAnnotationTemplate, name, belridorParent)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter is internal, so only code in this assembly can change the default flag, and
        /// it still goes through SetProperty and validation.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
            internal set
            {
                SetProperty("IsDefault", value);
            }
        }

        /// <summary>
        /// Like the other setters, this only calls SetProperty, so PreValidate and dirty tracking
        /// always apply.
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

        public System.Windows.Media.Color FillColor
        {
            get
            {
                return this.fillColor;
            }
            set
            {
                SetProperty("FillColor", value);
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
        /// Returns an unsaved template with the field defaults; nothing is cached yet.
        /// </summary>
        internal static PerimeterAnnotationTemplate Create(string name, Project parent)
        {
            return new PerimeterAnnotationTemplate(name, parent);
        }

        /// <summary>
        /// Reads the id from the current row. When that id is cached, the cached object is returned
        /// and the rest of the row is not read.
        /// </summary>
        internal static PerimeterAnnotationTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("PerimeterAnnotationTemplateId"), reader);
        }

        /// <summary>
        /// With no reader, FetchInternal runs its own single-row query when the id is not cached.
        /// </summary>
        public static PerimeterAnnotationTemplate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Checks run in this order: pending deletion, then the cache, then a new instance filled
        /// from the row or the database.
        /// </summary>
        private static PerimeterAnnotationTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion yields null even when a cached copy remains.
            if (DeleteManager.IsContained(ObjectType.PerimeterAnnotationTemplate, id))
            {
                return null;
            }

            PerimeterAnnotationTemplate perimeterAnnotationTemplate = Cache.GetCache().Get(ObjectType.PerimeterAnnotationTemplate, id) as PerimeterAnnotationTemplate;
            if (perimeterAnnotationTemplate == null)
            {
                // New instances get real values only from the reader row or from DBFetch.
                perimeterAnnotationTemplate = new PerimeterAnnotationTemplate();
                if (reader == null)
                {
                    perimeterAnnotationTemplate.DBFetch(id);
                }
                else
                {
                    perimeterAnnotationTemplate.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(perimeterAnnotationTemplate);
        }
        #endregion

        #region Bulk Loading Methods

        //Notice : There is no corresponding Load method for PerimeterAnnotationTemplateBatch, 
        //since this class the consolidates different many-to-one relationships and doesnot have one to many relation.
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws. Otherwise each row of each result set goes through the
            // create-or-reuse path, filling the cache.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ELE_INVALID_ARG_j_0, "reader");
            }

            // The outer do-while moves through later result sets with NextResult, so all of them
            // are read.
            do
            {
                while (reader.Read())
                {
                    PerimeterAnnotationTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion

        /// <summary>
        /// Uses only the first row of the query. With no row, the object is left unfilled and is
        /// not cached.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PerimeterAnnotationTemplate"))
            {
                provider.Add("@InpPerimeterAnnotationTemplateId", id);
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
            // The current SuppressEvent and IsDirty values are saved so that attaching users runs
            // silently and keeps the template's earlier clean or dirty state.
            bool tmpSuppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            tmpIsDirty = IsDirty;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalPerimetersForTemplate"))
            {
                provider.Add("@InpTemplateID", this.Id);
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    // Each row goes to GraphicalPerimeter's create-or-reuse method, so the query
                    // must return that type's columns. Null results are not added.
                    Belridor.Gulliver.DomainObjects.GraphicalPerimeter perimeter =
                    Belridor.Gulliver.DomainObjects.GraphicalPerimeter.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (perimeter != null)
                    {
                        //add to template list
                        this.LoadItemInternal(perimeter);
                    }
                }
            }

            //end fetch scope
            if (tmpIsDirty == false)
            {
                // Only a template that was clean before is marked clean again, so real unsaved
                // edits stay flagged; SuppressEvent is then restored.
                this.MarkClean();
            }
            this.SuppressEvent = tmpSuppressEvent;
        }

        #region Writing

        /// <summary>
        /// Id is always written, and a deleted template writes nothing more.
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
                // Both colours are written as packed ARGB integers and the dash pattern as a byte;
                // InitializeFromDatabase reverses each conversion.
                writer.Write("LineColor", DomainUtilityFunctions.ConvertColorToARGB(this.LineColor));
                writer.Write("FillColor", DomainUtilityFunctions.ConvertColorToARGB(this.FillColor));
                writer.Write("LinePattern", (byte)this.LinePattern);
                writer.Write("LineWidth", this.LineWidth);
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("DisplayState", (byte)DisplayState);
                writer.Write("ReportDisplayState", (byte)ReportDisplayState);
                // The default flag is written with the other fields, so a change made through the
                // internal setter is kept when the template is saved.
                writer.Write("IsDefault", IsDefault);
            }
        }
        #endregion

        #region Reading

        /// <summary>
        /// Fields are assigned directly with events suppressed, so restoring stored values skips
        /// PreValidate and dirty marking.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            // The id is set before Cache.Add, because FetchInternal looks up cached objects by
            // type and id.
            this.id = reader.GetUInt32("PerimeterAnnotationTemplateId").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetString("Name");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.lineColor = DomainUtilityFunctions.ConvertARGBToColor(reader.GetNotNullInt32("LineColor"));
            this.fillColor = DomainUtilityFunctions.ConvertARGBToColor(reader.GetNotNullInt32("FillColor"));
            this.linePattern = (DashStyle)reader.GetByte("LinePattern");
            this.lineWidth = reader.GetInt32("LineWidth").Value;
            this.displayState = (DomainObjects.FloorPlan.LayerState)reader.GetByte("DisplayState");
            this.reportDisplayState = (DomainObjects.FloorPlan.LayerState)reader.GetByte("ReportDisplayState");
            // Read with GetBool, which returns a plain bool here, unlike the nullable-style reads
            // used for the integer columns.
            this.isDefault = reader.GetBool("IsDefault");
            // The parent is stored as a lazy reference with Project.Fetch as the loader, so the
            // project is not loaded here.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectId"), Belridor.Gulliver.DomainObjects.Project.Fetch));
            // After MarkOld the object counts as stored; events are enabled again before it is
            // added to the cache.
            MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }
        #endregion


        #region SetProperty2

        /// <summary>
        /// Sets one property by name and returns its value from before the call. For example,
        /// changing FillColor from white to grey stores grey, raises the change, marks the object
        /// dirty and returns white, while setting the same colour again returns it and does nothing
        /// else.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate sees every name, including those handled by the base class, before any
            // cast or assignment.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "LineColor":
                    oldValue = LineColor;
                    // The value is unboxed to the exact type, so a value of the wrong type throws
                    // before anything changes.
                    System.Windows.Media.Color newValueLineColor = (System.Windows.Media.Color)propertyValue;
                    if (this.LineColor != newValueLineColor)
                    {
                        this.lineColor = newValueLineColor;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "FillColor":
                    oldValue = FillColor;
                    System.Windows.Media.Color newValueFillColor = (System.Windows.Media.Color)propertyValue;
                    if (this.FillColor != newValueFillColor)
                    {
                        this.fillColor = newValueFillColor;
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
                case "IsDefault":
                    oldValue = IsDefault;
                    // The case for the internal IsDefault setter; it uses the same
                    // compare-then-mark-dirty path as the public properties.
                    bool newValueIsDefault = (bool)propertyValue;
                    if (this.IsDefault != newValueIsDefault)
                    {
                        this.isDefault = newValueIsDefault;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                default:
                    // Unhandled names, such as Name or SortOrder, go to the base class, which
                    // supplies the returned old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        #endregion
    }
}
