/*
 * Models one perimeter outline on a sheet: its points, held as PointData, and the annotation
 * template that sets its line style. New outlines come from Create. Stored ones come through
 * FetchInternal, which skips ids queued for deletion, reuses a cached instance, or else builds one
 * from a reader row or a query. InitializeFromDatabase then fills the fields, wires lazy
 * references to the parent sheet and the template, marks the object old and caches it.
 * WriteProperties writes those fields back out, SetPropertyInternal guards changes to the points,
 * and delete and clone keep the sheet's background choice and the clipboard mapping in step.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalPerimeter : GraphicalObjectBase, IShapeData, IAnnotateTemplateUser, IGraphicalObject
    {
        /// <summary>
        /// Current outline points. The field is only assigned through SetDrawingDataField, so the
        /// PointData's OwnerGraphicalObject always refers back to this perimeter.
        /// </summary>
        private PointData pointData = null;
        /// <summary>
        /// Holds the template either as an id plus loader, after InitializeFromDatabase, or as an
        /// instance given directly, after the AssociatedTemplate setter; it is null until one of
        /// those runs.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate> lazyLoadedAssociatedAnnotationTemplate;

        public bool HideShape { get; set; }

        #region Drawing Data

        /// <summary>
        /// Gets or sets the point data.
        /// </summary>
        /// <value>The drawing data.</value>
        public PointData DrawingData
        {
            get 
            { 
                return pointData; 
            }
            // The setter does not write the field itself; it hands the value to SetProperty under
            // the name "DrawingData", which SetPropertyInternal matches.
            set 
            {
                SetProperty("DrawingData", value);
            }
        }

        public AnnotationTemplate AssociatedTemplate
        {
            get 
            {
                // With no reference set yet the template reads as null; otherwise Value resolves
                // it, through PerimeterAnnotationTemplate.Fetch when the reference came from the
                // database.
                if (lazyLoadedAssociatedAnnotationTemplate == null)
                {
                    return null;
                }
                return lazyLoadedAssociatedAnnotationTemplate.Value; 
            }
            private set
            {
                // The first assignment wraps the value in a new lazy reference; later assignments
                // replace the value inside the same wrapper.
                if (lazyLoadedAssociatedAnnotationTemplate == null)
                {
                    lazyLoadedAssociatedAnnotationTemplate = new ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(value);
                }
                else
                {
                    lazyLoadedAssociatedAnnotationTemplate.Value = value;
                }

            }
        }


        /// <summary>
        /// Explicit implementation for template users, answered with DefaultParentFloor.
        /// </summary>
        GraphicalSheet ITemplateUser.ParentFloorPlan
        {
            get { return DefaultParentFloor; }
        }
        public IGraphicalObject OwnerGraphicalObject { get; set; }

        /// <summary>
        /// Raises the DrawingData change notification while leaving the stored points as they are.
        /// </summary>
        public void GraphicalDataHasChanged()
        {
            OnPropertyChanged("DrawingData");
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Used only by FetchInternal; the object stays empty until DBFetch or
        /// InitializeFromDatabase fills it.
        /// </summary>
        private GraphicalPerimeter() 
            : base(ObjectType.GraphicalPerimeter, GraphicalItemType.Perimeter)
        {
        }

        private GraphicalPerimeter(string name, PointData pointData, AnnotationTemplate annotationTemplate, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.GraphicalPerimeter, GraphicalItemType.Perimeter, name, belridorParent)
        {
            // pointData must not be null, since SetDrawingDataField sets its OwnerGraphicalObject.
            SetDrawingDataField(pointData);
            // annotationTemplate must not be null; AssignItemInternal is called on it directly,
            // after the points are stored.
            annotationTemplate.AssignItemInternal(this);
        }

        /// <summary>
        /// This method is used for loading GraphicalPerimeter object from cache or DB.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static GraphicalPerimeter FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued in DeleteManager yields null even when a cached copy or a database row
            // exists.
            if (DeleteManager.IsContained(ObjectType.GraphicalPerimeter, id))
            {
                return null;
            }

            // The "as" cast turns a cached object of another class into null, which then leads to
            // a fresh load.
            GraphicalPerimeter graphicalPerimeter = Cache.GetCache().Get(ObjectType.GraphicalPerimeter, id) as GraphicalPerimeter;
            if (graphicalPerimeter == null)
            {
                graphicalPerimeter = new GraphicalPerimeter();
                // With no reader, a separate query loads the row; with a reader, its current row
                // is used and must belong to this perimeter.
                if (reader == null)
                {
                    graphicalPerimeter.DBFetch(id);
                }
                else
                {
                    graphicalPerimeter.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(graphicalPerimeter);
        }
        #endregion
        #region Create
        internal static GraphicalPerimeter Create(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate, ProjectDomainObjectBase belridorParent)
        {
            // The hard cast requires shapeData to be a PointData; any other IShapeData throws
            // InvalidCastException.
            return new GraphicalPerimeter(name, (PointData)shapeData, annotationTemplate, belridorParent);
        }

        #endregion
        #region Fetch

        /// <summary>
        /// Instantiate a new object of type GraphicalPerimeter. Forwards the call to FetchInternal.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static GraphicalPerimeter CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is taken from the row first, so the delete and cache checks run before the
            // rest of the row is parsed.
            return FetchInternal(GetGraphicalPerimeterIdFromReader(reader), reader);
        }

        /// <summary>
        /// Get DomainObject with given ID. This is a public method which can be used from out of DomainObject layer. Forwards the call to FetchInternal.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static GraphicalPerimeter Fetch(uint id)
        {
            // Passing no reader makes FetchInternal query the database when the id is not cached.
            return FetchInternal(id, null);
        }

        public static uint GetGraphicalPerimeterIdFromReader(IBelridorDataReader reader)
        {
            // Value on the nullable result throws if the column is null.
            return reader.GetUInt32("GraphicalPerimeterID").Value;
        }

        /// <summary>
        /// Loads the object with the given id from the database.
        /// </summary>
        /// <param name="id">The id.</param>
        protected virtual void DBFetch(uint id)
        {
            // Runs sel_GraphicalPerimeter for one id; if no row comes back, the object stays
            // uninitialised and is still handed to ValidateAndReturn.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalPerimeter"))
            {
                dbProvider.Add("@InpGraphicalPerimeterID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion
        #region WriteProperties
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written, so a deleted perimeter still sends its id; every other column
            // is written only while the perimeter is not deleted.
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("Name", Name);
                // Both the parent object and AssociatedTemplate are dereferenced below, so both
                // must be set before writing.
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("SortOrder", (int?)SortOrder);
                // Points are serialised with the converter type chosen in configuration, and that
                // type is written next so the row can be read back with the matching converter.
                writer.Write("PerimeterPointData", ShapeDataParser.GetShapeDataConverter(GulliverConfiguration.Instance.ShapeDataConverterType).ConvertToData(DrawingData));
                writer.Write("DrawingDataType", (ushort)GulliverConfiguration.Instance.ShapeDataConverterType);
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("AssociatedTemplateId", AssociatedTemplate.Id);
            }
        }
        #endregion
        public System.Windows.Point? GetLeftTopPoint()
        {
            // DrawingData is used without a null check.
            return DrawingData.GetLeftTopPoint();
        }
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader throws before anything is read.
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidParameter, "reader");
            }
            // Walks every row of every result set in order. The created or cached perimeters are
            // not collected, so the only lasting effect is that new ones land in the cache through
            // InitializeFromDatabase.
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays true for the whole fill and is reset only after MarkOld.
            this.SuppressEvent = true;
            id = GetGraphicalPerimeterIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The converter is chosen by the row's own DrawingDataType, not by the current
            // configuration, so rows written under another converter type still read back.
            PointData pointData = (PointData)ShapeDataParser.GetShapeDataConverter(
                (ShapeDataConverterType)reader.GetUInt16("DrawingDataType").Value).ConvertToShape(reader.GetString("PerimeterPointData"));
            SetDrawingDataField(pointData);
            // Parent and template are stored as an id plus loader, GraphicalSheet.Fetch and
            // PerimeterAnnotationTemplate.Fetch, and are resolved through those when first read.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            lazyLoadedAssociatedAnnotationTemplate = new ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(
                reader.GetNotNullUInt32("AssociatedTemplateId"), PerimeterAnnotationTemplate.Fetch);
            MarkOld();
            this.SuppressEvent = false;
            // The instance is cached last, after MarkOld, so later FetchInternal calls for this id
            // return it.
            Cache.GetCache().Add(this);
        }

        private void SetDrawingDataField(PointData pointData)
        {
            this.pointData = pointData;
            // Links the points back to this perimeter; pointData must not be null.
            this.pointData.OwnerGraphicalObject = this;
        }
        
        #region Delete
        /// <summary>
        /// A perimeter has no descendants of its own to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        protected override void DeleteInternal()
        {
            // The parent sheet and the template's IsDefault flag are read before
            // base.DeleteInternal, so the check after it uses values from before the deletion. The
            // cast throws unless the template is a PerimeterAnnotationTemplate.
            GraphicalSheet floorPlan = (GraphicalSheet)this.BelridorParent;
            bool isDefaultTemplate = ((PerimeterAnnotationTemplate)this.AssociatedTemplate).IsDefault;
            base.DeleteInternal();
            // Only removing an outline with the default template makes the sheet re-check its
            // background. If that background was Perimeter and isPerimeterBackgroundAvailable now
            // returns false, it falls back to Default.
            if (isDefaultTemplate)
            {
                if (floorPlan.SelectedBackground == BackgroundType.Perimeter
                    && !floorPlan.isPerimeterBackgroundAvailable())
                {
                    floorPlan.SelectedBackground = BackgroundType.Default;
                }
            }
        }
        #endregion

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules pre-validate every change, DrawingData included, before anything is
            // stored.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            if (propertyName == "DrawingData")
            {
                oldValue = this.pointData;
                PointData newPointData = (PointData)propertyValue;
                // A new PointData that Equals the current one is ignored: the field is not
                // replaced, no notification is raised and the object is not marked dirty. The
                // previous points are returned either way.
                if ((this.pointData == null) || !(this.pointData.Equals(newPointData)))
                {
                    this.SetDrawingDataField(newPointData);
                    this.RaisePropertyChangeAndMarkDirty("DrawingData");
                }
            }
            else
            {
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return oldValue;
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Only this perimeter's own id is added to ObjectToProcessorMap.
            ObjectToProcessorMap.Add(this.Id);
        }

        #region Clone
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The copy is made through the target sheet's AddNewGraphicalPerimeter, with a clone
            // of the points but the same template instance, so original and copy share one
            // template. parent must be a GraphicalSheet.
            GraphicalPerimeter clonedGraphicalPerimeter = (parent as GraphicalSheet).AddNewGraphicalPerimeter(this.DrawingData.Clone(), this.AssociatedTemplate);
            // The pair from original to copy is recorded in the clipboard cache.
            ClipboardContext.Instance.Cache.Add(this, clonedGraphicalPerimeter);
            return clonedGraphicalPerimeter;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            GraphicalPerimeter actualPerimeter = cloneDomainObject as GraphicalPerimeter;

            // A clone matches when both perimeters have equal templates; the points are not
            // compared. cloneDomainObject must be a GraphicalPerimeter, or actualPerimeter is
            // null.
            if (!object.Equals(AssociatedTemplate, actualPerimeter.AssociatedTemplate))
            {
                return false;
            }
            return true;
        }

        internal override void CloneAssociations()
        {
        }
        #endregion

        #region IAnnotationTemplateUser Members

        public void SetAssociationCallback(AssociationCallbackMethods<IAnnotateTemplateUser, AnnotationTemplate> callbackMethods)
        {
            // Registers the getter, setter, unassign and load callbacks. The unassign delegate is
            // picked at the time of this call from the template assigned then, so a later template
            // change does not alter it.
            callbackMethods.SetCallbackMethods(GetAssociatedTemplate, SetAssociatedTemplate, AssociatedTemplate == null ? callbackMethods.NullUnassignDelegate : AssociatedTemplate.UnassignTemplateUser, LoadAssociatedTemplate);
        }

        private void SetAssociatedTemplate(AnnotationTemplate newAnnotationTemplate)
        {
            // Assigning the same template does nothing. Otherwise this perimeter is marked dirty,
            // and the old and new templates are each marked dirty under HasTemplateUsers.
            if (this.AssociatedTemplate != newAnnotationTemplate)
            {
                AnnotationTemplate oldAssociatedTemplate = this.AssociatedTemplate;
                this.AssociatedTemplate = newAnnotationTemplate;
                RaisePropertyChangeAndMarkDirty("AssociatedTemplate");

                if (oldAssociatedTemplate != null)
                {
                    oldAssociatedTemplate.RaisePropertyChangeAndMarkDirty("HasTemplateUsers");
                }

                if (newAnnotationTemplate != null)
                {
                    newAnnotationTemplate.RaisePropertyChangeAndMarkDirty("HasTemplateUsers");
                }
            }
        }

        public AnnotationTemplate GetAssociatedTemplate()
        {
            return AssociatedTemplate;
        }

        private void LoadAssociatedTemplate(AnnotationTemplate newAssociatedTemplate)
        {
            // Unlike SetAssociatedTemplate, this only replaces the reference; it raises no
            // notifications and marks nothing dirty.
            if (AssociatedTemplate != newAssociatedTemplate)
            {
                this.AssociatedTemplate = newAssociatedTemplate;
            }
        }

        #endregion

        #region IShapeData Members
        #region LineAnnotationTemplate properties
        public double LineWidth
        {
            get
            {
                // The cast throws InvalidCastException unless the template is a
                // LineAnnotationTemplate, and a null template gives NullReferenceException.
                return ((LineAnnotationTemplate)AssociatedTemplate).LineWidth;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public Color FillColor
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public Color BorderColor
        {
            get
            {
                // The template's LineColor serves as the border colour, with the same cast
                // requirement as LineWidth.
                return ((LineAnnotationTemplate)AssociatedTemplate).LineColor;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public double DashWidth
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public double DashOffset
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region Not Used Now
        public bool IsPointWithinShape(Point point)
        {
            throw new NotImplementedException();
        }

        public IShapeData Clone()
        {
            throw new NotImplementedException();
        }

        public void Translate(double deltaX, double deltaY)
        {
            throw new NotImplementedException();
        }

        public double RotationAngle
        {
            get;
            set;
        }
        #endregion
        #endregion
        public virtual bool IsValueEqualTo(object objectToCompare)
        {
            // Defers to the base class Equals.
            return base.Equals(objectToCompare);
        }

        public Point GetAnchorPoint()
        {
            throw new NotImplementedException();
        }

        public void Update()
        {
            // Always passes true to UpdateGraphicalData.
            UpdateGraphicalData(true);
        }

        public IDrawingData GetDrawingData()
        {
            // Returns the PointData, not this perimeter, as the drawing data.
            return DrawingData;
        }
    }
}
