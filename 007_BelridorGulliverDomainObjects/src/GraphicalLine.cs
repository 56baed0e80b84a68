/*
 * Represents a two-point annotation line on a floor plan sheet, whose width and color come from a
 * shared LineAnnotationTemplate. Loading goes through FetchInternal, which checks the delete
 * manager and the cache before filling a new line from a reader row or an id query.
 * InitializeFromDatabase sets the fields, stores the parent sheet and template as id references,
 * marks the line old and adds it to the cache; WriteProperties writes the same columns back, with
 * the points serialized by the configured converter. Template changes arrive through the
 * association callbacks, and copying goes through the parent sheet's AddNewGraphicalLine with a
 * cloned point set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.PCDesigner.DatabaseAccessServices;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A line consists of 2 points that is drawn on the basic shapes layer
    /// these points are stored in the DrawingData property
    /// </summary>
    public class GraphicalLine : GraphicalObjectBase, IShapeData, IAnnotateTemplateUser, IGraphicalObject
    {
        /// <summary>
        /// Backing field for DrawingData; it is written only through SetDrawingDataField, so the
        /// point data always names this line as its owner.
        /// </summary>
        PointData pointData;

        public bool HideShape { get; set; } = false;

        /// <summary>
        /// Drawing data (points) where the item's shape is to be drawn
        /// Implementing the Basic shapes interface
        /// </summary>
        public PointData DrawingData
        {
            get { return this.pointData; }
            // Goes through SetPropertyInternal, which runs business-rule pre-validation and
            // replaces the points only when they differ.
            set { SetProperty("DrawingData", value); }
        }

        /// <summary>
        /// Holds either an id reference loaded through LineAnnotationTemplate.Fetch or a directly
        /// assigned template; while it is null, AssociatedTemplate returns null.
        /// </summary>
        private Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<UInt32, ObjectType, AnnotationTemplate> lazyLoadedAssociatedAnnotationTemplate;
        public AnnotationTemplate AssociatedTemplate
        {
            get
            {
                return this.lazyLoadedAssociatedAnnotationTemplate == null ? null : this.lazyLoadedAssociatedAnnotationTemplate.Value;
            }
            private set
            {
                if (this.lazyLoadedAssociatedAnnotationTemplate != null)
                {
                    this.lazyLoadedAssociatedAnnotationTemplate.Value = value;
                }
                else
                {
                    this.lazyLoadedAssociatedAnnotationTemplate = new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(
                        value);
                }
            }
        }
        /// <summary>
        /// The template system sees the line's default parent floor as its floor plan.
        /// </summary>
        GraphicalSheet ITemplateUser.ParentFloorPlan { get { return this.DefaultParentFloor; } }
        
        public IGraphicalObject OwnerGraphicalObject { get; set; }

        /// <summary>
        /// Raises the DrawingData change notification without going through SetPropertyInternal, so
        /// no validation or equality check runs.
        /// </summary>
        public void GraphicalDataHasChanged()
        {
            OnPropertyChanged("DrawingData");
        }
        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which then fills the fields through InitializeFromDatabase
        /// or DBFetch.
        /// </summary>
        private GraphicalLine()
            : base(ObjectType.Line, GraphicalItemType.Line)
        {
        }

        private GraphicalLine(string name,
                                    PointData pointData, AnnotationTemplate annotationTemplate,
                                    ProjectDomainObjectBase belridorParent)
            : base(ObjectType.Line, GraphicalItemType.Line, name, belridorParent)
        {
            // Sets the field directly rather than through DrawingData, so construction skips
            // validation and dirty marking while still setting the points' owner.
            SetDrawingDataField(pointData);
            // A null template throws here, so Create always needs a template.
            annotationTemplate.AssignItemInternal(this);
        }

        #endregion

        #region Fetch Processing Methods

        /// <summary>
        /// Returns null when the delete manager holds this id, otherwise the cached instance if one
        /// exists. A new instance is filled from the given reader row, or, when reader is null, by
        /// querying the database for the id; both paths end in InitializeFromDatabase, which adds
        /// the line to the cache. If the id query returns no row, the new instance is passed on
        /// unfilled.
        /// </summary>
        private static GraphicalLine FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.Line, id)) return null;

            GraphicalLine graphicalLine = Cache.GetCache().Get(ObjectType.Line, id) as GraphicalLine;
            if (graphicalLine == null)
            {
                graphicalLine = new GraphicalLine();
                if (reader == null)
                {
                    graphicalLine.DBFetch(id);
                }
                else
                {
                    graphicalLine.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(graphicalLine);
        }

        #endregion

        /// <summary>
        /// Creates a new graphical line
        /// </summary>
        internal static GraphicalLine Create(
                                    string name,
                                    IShapeData shapeData,
                                    AnnotationTemplate annotationTemplate,
                                    ProjectDomainObjectBase belridorParent)
        {
            // The cast requires the shape data to be a PointData; any other IShapeData throws
            // InvalidCastException.
            return new GraphicalLine(name, (PointData)shapeData, annotationTemplate, belridorParent);
        }

        /// <summary>
        /// Creates a new object or retrieves existing object from cache
        /// </summary>
        /// <returns></returns>
        internal static GraphicalLine CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first so the cache can be checked before the
            // rest of the row is used.
            return FetchInternal(GetGraphicalLineIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the graphical line with the given id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static GraphicalLine Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }
        
        
        /// <summary>
        /// Value on the nullable id throws when the column is null, so every row must carry a
        /// GraphicalLineID.
        /// </summary>
        public static UInt32 GetGraphicalLineIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("GraphicalLineID").Value;
        }


        /// <summary>
        /// The line is filled only when the stored procedure returns a row; an unknown id leaves
        /// every field unset.
        /// </summary>
        protected virtual void DBFetch(UInt32 id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalLine"))
            {
                provider.Add("@InpGraphicalLineID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Writes the properties of the this object to a writer
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for deleted lines; all other columns follow only when the line is
            // not deleted.
            writer.Write("Id", Id);

            if (IsDeleted == false)
            {
                writer.Write("ObjectType", (UInt16)ObjectType);
                writer.Write("Name", Name);
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("SortOrder", SortOrder);
                // Points are serialized with the converter currently configured, and its type is
                // saved beside them in DrawingDataType so InitializeFromDatabase picks the
                // matching converter on reading.
                writer.Write("LinePointData", ShapeDataParser.GetShapeDataConverter(GulliverConfiguration.Instance.ShapeDataConverterType).ConvertToData(DrawingData));
                writer.Write("DrawingDataType", (UInt16)GulliverConfiguration.Instance.ShapeDataConverterType);
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Requires an associated template; a line without one throws here.
                writer.Write("AssociatedTemplateId", this.AssociatedTemplate.Id);
            }
        }

        public Point? GetLeftTopPoint()
        {
            return DrawingData.GetLeftTopPoint();
        }

        /// <summary>
        /// Reads every row of every result set, creating or reusing cached lines, and stops when
        /// NextResult reports no further set.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.AssemblyFile_General_PassedValueCannotBeNull, "reader");
            }

            while (true)
            {
                while (reader.Read())
                {
                    GraphicalLine graphicalLine = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    if (graphicalLine != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // Access the property to ensure it is cached.
                        var status = graphicalLine.RuntimeDomainObject;
                    }
                }

                if (reader.NextResult() == false)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Initializes this object from the datareader
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Change events stay suppressed while fields are filled from the row, and are switched
            // back on once the line is marked old.
            this.SuppressEvent = true;

            this.id = GetGraphicalLineIdFromReader(reader);

            var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The converter is chosen from the DrawingDataType stored with the row, not from the
            // current configuration, so lines saved under a different converter type still parse.
            var pointData = (PointData)ShapeDataParser.GetShapeDataConverter(
                                            (ShapeDataConverterType)reader.GetUInt16("DrawingDataType").Value)
                                            .ConvertToShape(reader.GetString("LinePointData"));
            SetDrawingDataField(pointData);

            // Parent and template are kept as id references paired with their fetch functions
            // instead of being fetched here.
            SetParent(new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"),
                                GraphicalSheet.Fetch));

            lazyLoadedAssociatedAnnotationTemplate = new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(
                                                                 reader.GetNotNullUInt32("AssociatedTemplateId"),
                                                                 LineAnnotationTemplate.Fetch);
            
            // Marked old so the loaded line counts as existing data, then cached so later fetches
            // of this id return this instance.
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        void SetDrawingDataField(PointData pointData)
        {
            this.pointData = pointData;
            // Every assignment of points also makes this line their owner; a null PointData throws
            // here.
            this.pointData.OwnerGraphicalObject = this;
        }

        #region DeleteManager methods for ChildObject Deletions

        /// <summary>
        /// Nothing is removed along with a line.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        #endregion    //DeleteManager methods for ChildObject Deletions

        #region Validate Set methods

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule pre-validation runs before any property, including ones the base class
            // handles, is applied.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object returnValue;

            switch (propertyName)
            {
                case "DrawingData":
                    // The previous point data is returned whether or not it is replaced.
                    returnValue = this.pointData;
                    PointData setPointData = (PointData)propertyValue;
                    // Points are replaced only when none are set yet or the new value is not
                    // Equals to the current one, so assigning equal points raises no change and
                    // does not mark the line dirty.
                    if (this.pointData == null
                        || this.pointData.Equals(setPointData) == false)
                    {
                        SetDrawingDataField(setPointData);
                        RaisePropertyChangeAndMarkDirty("DrawingData");
                    }
                    break;

                default:
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return returnValue;
        }

        #endregion   //Validate Set methods

        public override void CompileProcessorsToTransferTo()
        {
            // Registers only this line's own id.
            ObjectToProcessorMap.Add(Id);
        }

        /// <summary>
        /// Creates a clone of the this object
        /// </summary>
        /// <param name="parent">The parent to whom this object is cloned for</param>
        /// <returns></returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The copy is made through the parent sheet with cloned points and the same template,
            // so the two lines share the template but not a PointData; parent must be a
            // GraphicalSheet.
            GraphicalLine newObject = (parent as GraphicalSheet).AddNewGraphicalLine(DrawingData.Clone(), AssociatedTemplate);

            // Records the pairing of source and copy in the clipboard context's cache.
            ClipboardContext.Instance.Cache.Add(this, newObject);

            return newObject;
        }

        //Overridden to compare the associated template
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Only the template is compared, so two lines with different points but the same
            // template count as clones.
            GraphicalLine domainObject = cloneDomainObject as GraphicalLine;

            if (!object.Equals(this.AssociatedTemplate, domainObject.AssociatedTemplate))
            {
                return false;
            }

            return true;
        }

        internal override void CloneAssociations()
        {
        }

        public void SetAssociationCallback(AssociationCallbackMethods<IAnnotateTemplateUser, AnnotationTemplate> callbackMethods)
        {
            // Hands the template system the get, set, unassign and load operations for this line.
            // The unassign delegate is picked when this method runs, so it targets whichever
            // template is assigned at that moment.
            callbackMethods.SetCallbackMethods(
                GetAssociatedTemplate,
                SetAssociatedTemplate,
                // If there is no associated template, unassigning is NULL OPERATION
                this.AssociatedTemplate == null ? callbackMethods.NullUnassignDelegate : this.AssociatedTemplate.UnassignTemplateUser,
                LoadAssociatedTemplate);
        }

        /// <summary>
        /// Unlike LoadAssociatedTemplate, this marks the line dirty and tells both the old and the
        /// new template that HasTemplateUsers changed; setting the same template again does
        /// nothing.
        /// </summary>
        void SetAssociatedTemplate(AnnotationTemplate newAnnotationTemplate)
        {
            if (this.AssociatedTemplate != newAnnotationTemplate)
            {
                var oldLoadDef = this.AssociatedTemplate;
                this.AssociatedTemplate = newAnnotationTemplate;
                RaisePropertyChangeAndMarkDirty("AssociatedTemplate");
                if (oldLoadDef != null)
                {
                    oldLoadDef.RaisePropertyChangeAndMarkDirty("HasTemplateUsers");
                }
                if (newAnnotationTemplate != null)
                {
                    newAnnotationTemplate.RaisePropertyChangeAndMarkDirty("HasTemplateUsers");
                }
            }
        }

        public AnnotationTemplate GetAssociatedTemplate()
        {
            return this.AssociatedTemplate;
        }

        /// <summary>
        /// Sets the template without raising changes or marking the line or either template dirty.
        /// </summary>
        void LoadAssociatedTemplate(AnnotationTemplate newAdvancedLoadDef)
        {
            if (this.AssociatedTemplate != newAdvancedLoadDef)
            {
                this.AssociatedTemplate = newAdvancedLoadDef;
            }
        }
        
        public double LineWidth
        {
            get
            {
                // Width and color come from the template, which must be a LineAnnotationTemplate;
                // any other template type throws InvalidCastException.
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

        public double RotationAngle { get; set; }

        public virtual bool IsValueEqualTo(object objectToCompare)
        {
            return Equals(objectToCompare);
        }

        public System.Windows.Point GetAnchorPoint()
        {
            throw new NotImplementedException();
        }

        public void Update()
        {
            UpdateGraphicalData(true);
        }

        public IDrawingData GetDrawingData()
        {
            // The line hands out its own point data as its drawing data.
            return this.DrawingData;
        }
    }
}
