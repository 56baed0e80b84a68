/*
 * Defines a note-annotation style (font size, font colour and display states) that loads from and
 * saves to the project database through the shared cache. Static Fetch and bulk-load calls go
 * through FetchInternal, which drops ids pending deletion, reuses cached instances, or fills a new
 * one from a reader row or its own query. InitializeFromDatabase restores the fields silently,
 * marks the object as loaded, caches it and builds its user list. FetchUsersUsingThisTemplate
 * gathers the graphical notes that use the template while keeping its dirty state. Edits pass
 * through SetPropertyInternal, which validates, compares and marks the object dirty.
 */
using System.Windows.Media;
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
    public class NoteAnnotationTemplate : AnnotationTemplate
    {
        #region constructors
        /// <summary>
        /// Used only by FetchInternal to rebuild a stored template; it sets ObjectType here because
        /// no base constructor receives it.
        /// </summary>
        protected NoteAnnotationTemplate()
        {
            this.ObjectType = ObjectType.NoteAnnotationTemplate;
        }

        /// <summary>
        /// Used by Create for a new template; the base constructor records the type, the name and
        /// the owning project.
        /// </summary>
        protected NoteAnnotationTemplate(string name, Project belridorParent)
            : base(ObjectType.NoteAnnotationTemplate, name, belridorParent)
        {
        }

        #endregion

        #region Fields 

        /// <summary>
        /// A size of 12 and black are the starting values for new templates only; loading replaces
        /// both.
        /// </summary>
        private int fontSize = 12;
        private System.Windows.Media.Color fontColor = System.Windows.Media.Colors.Black;

        #endregion

        #region Properties

        /// <summary>
        /// Both setters only call SetProperty, so PreValidate and change tracking always run; only
        /// loading assigns the fields directly.
        /// </summary>
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                SetProperty("FontSize", value);
            }
        }

        public System.Windows.Media.Color FontColor
        {
            get
            {
                return this.fontColor;
            }
            set
            {
                SetProperty("FontColor", value);
            }
        }

        #endregion

        #region Creation/Restoral

        internal static NoteAnnotationTemplate Create(string name, Project parent)
        {
            return new NoteAnnotationTemplate(name, parent);
        }

        /// <summary>
        /// The id comes from the current row; a cached instance for that id is returned without
        /// reading the rest of the row.
        /// </summary>
        internal static NoteAnnotationTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("NoteAnnotationTemplateId"), reader);
        }

        /// <summary>
        /// With no reader, FetchInternal queries the single row itself when the id is not cached.
        /// </summary>
        public static NoteAnnotationTemplate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static NoteAnnotationTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // The deletion check comes before the cache, so a note template queued for deletion
            // yields null even while a cached copy exists.
            if (DeleteManager.IsContained(ObjectType.NoteAnnotationTemplate, id))
            {
                return null;
            }

            NoteAnnotationTemplate noteAnnotationTemplate = Cache.GetCache().Get(ObjectType.NoteAnnotationTemplate, id) as NoteAnnotationTemplate;
            if (noteAnnotationTemplate == null)
            {
                // Only a missing cache entry leads to a new instance, so each id has at most one
                // live object.
                noteAnnotationTemplate = new NoteAnnotationTemplate();
                if (reader == null)
                {
                    noteAnnotationTemplate.DBFetch(id);
                }
                else
                {
                    noteAnnotationTemplate.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(noteAnnotationTemplate);
        }
        #endregion

        #region Bulk Loading Methods

        //Notice : There is no corresponding Load method for NoteAnnotationTemplateBatch, 
        //since this class the consolidates different many-to-one relationships and doesnot have one to many relation.
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws. Otherwise each row in each result set is created or reused,
            // which fills the cache without returning anything.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ELE_INVALID_ARG_j_0, "reader");
            }

            // The outer do-while continues through later result sets with NextResult.
            do
            {
                while (reader.Read())
                {
                    NoteAnnotationTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion

        /// <summary>
        /// Only the first row is used; with no row, InitializeFromDatabase is skipped and the
        /// object is neither filled nor cached.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NoteAnnotationTemplate"))
            {
                provider.Add("@InpNoteAnnotationTemplateId", id);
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
            // The current SuppressEvent and IsDirty are saved so loading users neither raises
            // events nor leaves an otherwise clean template dirty.
            bool tmpSuppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            tmpIsDirty = IsDirty;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalNotesForTemplate"))
            {
                provider.Add("@InpTemplateID", this.Id);
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    // The row is passed to GraphicalNote's create-or-reuse method, so the query
                    // must return that type's columns. A null result is skipped rather than added.
                    Belridor.Gulliver.DomainObjects.GraphicalNote note =
                    Belridor.Gulliver.DomainObjects.GraphicalNote.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (note != null)
                    {
                        //add to template list
                        this.LoadItemInternal(note);
                    }
                }
            }

            //end fetch scope
            if (tmpIsDirty == false)
            {
                // Only a template that was clean before is marked clean again, so unsaved edits
                // made earlier stay flagged; SuppressEvent is then restored.
                this.MarkClean();
            }
            this.SuppressEvent = tmpSuppressEvent;
        }

        #region Writing

        /// <summary>
        /// Id is always written; a deleted template writes only its id.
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
                // The font colour is written as a packed ARGB integer and converted back with
                // ConvertARGBToColor on load.
                writer.Write("FontColor", DomainUtilityFunctions.ConvertColorToARGB(this.FontColor));
                writer.Write("FontSize", this.FontSize);
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("DisplayState", (byte)DisplayState);
                writer.Write("ReportDisplayState", (byte)ReportDisplayState);
             }
        }
        #endregion

        #region Reading

        /// <summary>
        /// Values are assigned straight to the fields with events suppressed, skipping PreValidate
        /// and dirty marking during the restore.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            // The id must be set before Cache.Add, because cache lookups use object type and id.
            this.id = reader.GetUInt32("NoteAnnotationTemplateId").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetString("Name");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.fontColor = DomainUtilityFunctions.ConvertARGBToColor(reader.GetNotNullInt32("FontColor"));
            this.fontSize = reader.GetInt32("FontSize").Value;
            this.displayState = (DomainObjects.FloorPlan.LayerState)reader.GetByte("DisplayState");
            this.reportDisplayState = (DomainObjects.FloorPlan.LayerState)reader.GetByte("ReportDisplayState");
            // The parent project is recorded as a lazy reference, with Project.Fetch as the
            // loader, rather than loaded here.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectId"), Belridor.Gulliver.DomainObjects.Project.Fetch));
            // MarkOld marks the object as stored; events are enabled again before it is cached and
            // its user list is created.
            MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
            CreateTemplateUserList();
        }
        #endregion
        /// <summary>
        /// Returns the property's value from before the call. For example, setting FontSize from 12
        /// to 14 stores 14, raises the change, marks the object dirty and returns 12, while setting
        /// it to 12 again changes nothing and returns 12.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation runs first for every name, including those the base class handles.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "FontColor":
                    oldValue = FontColor;
                    // Unboxing to the exact type means a value of the wrong type throws before any
                    // field changes.
                    System.Windows.Media.Color newValueFontColor = (System.Windows.Media.Color)propertyValue;
                    if (this.FontColor != newValueFontColor)
                    {
                        this.fontColor = newValueFontColor;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "FontSize":
                    oldValue = FontSize;
                    int newValueFontSize = (int)propertyValue;
                    if (this.FontSize != newValueFontSize)
                    {
                        this.fontSize = newValueFontSize;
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
                default:
                    // Any other name goes to the base class, whose return value becomes the old
                    // value here.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
    }
}
