/*
 * Models a revision cloud on a floor plan. It holds the cloud's composite shape and a lazily
 * loaded link to the annotation template that supplies its line width and colour. FetchInternal
 * returns the cached instance when there is one; otherwise it builds the cloud from an open reader
 * or by querying sel_GraphicalCloud. InitializeFromDatabase then fills the fields, marks the
 * object old and adds it to the cache. WriteProperties encodes the shape with the configured
 * converter and records which converter it used, so a later load decodes with the same one. Shape
 * changes pass through SetPropertyInternal, and the template link is managed through the
 * association callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Define the GraphicalCloud class.
	/// </summary>
    public class GraphicalCloud : GraphicalObjectBase,
                                  IShapeData,
                                  IDrawingData,
                                  IAnnotateTemplateUser,
                                  ITemplateUser,
                                  IAssociationObject<IAnnotateTemplateUser, AnnotationTemplate>,
                                  IGraphicalObject
	{
        #region Fields

        /// <summary>
        /// The cloud's shape. It is only replaced through SetDrawingDataField, which also points
        /// the shape's OwnerGraphicalObject back at this cloud.
        /// </summary>
        private CompositeShapeData shapeData;
        /// <summary>
        /// After a database load this holds the template id paired with
        /// CloudAnnotationTemplate.Fetch. Otherwise it wraps a template assigned directly. It is
        /// null until either happens, and AssociatedTemplate then reads as null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate> lazyLoadedAssociatedAnnotationTemplate;

        #endregion Fields

        #region Property Accessors

        public CompositeShapeData DrawingData
        {
            get { return shapeData; }
            set
            {
                // The value goes through SetProperty rather than straight into the field. The
                // DrawingData branch of SetPropertyInternal holds the pre-validation, owner wiring
                // and dirty marking.
                SetProperty("DrawingData", value);
            }
        }

        public AnnotationTemplate AssociatedTemplate
        {
            get
            {
                return lazyLoadedAssociatedAnnotationTemplate == null
                           ? null
                           : lazyLoadedAssociatedAnnotationTemplate.Value;
            }
            private set
            {
                // An existing wrapper is reused and its value replaced. A new wrapper is built
                // only when none exists yet.
                if (lazyLoadedAssociatedAnnotationTemplate != null) lazyLoadedAssociatedAnnotationTemplate.Value = value;
                else lazyLoadedAssociatedAnnotationTemplate = new ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(value);
            }
        }

        /// <summary>
        /// Gives template code the floor plan the cloud sits on, taken from DefaultParentFloor.
        /// </summary>
        GraphicalSheet ITemplateUser.ParentFloorPlan
        {
            get { return DefaultParentFloor; }
        }

        #endregion Property Accessors

        #region Methods
        /// <summary>
        /// Used to notify the graphical object that the drawing data internal to it has changed so that the object can be
        /// re-rendered to re-calculate the local variables used to render the object.
        /// </summary>
        public void GraphicalDataHasChanged()
        {
            // The field is not replaced, so listeners re-render from the same shape object after
            // it was edited in place.
            OnPropertyChanged("DrawingData");
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor required for reflection based instantiation
        /// </summary>
        private GraphicalCloud() : base(ObjectType.GraphicalCloud, GraphicalItemType.Cloud)
        { }

        /// <summary>
        /// Used by Create for new clouds. AssignItemInternal is an instance call on
        /// annotationTemplate, so a null template throws here.
        /// </summary>
        private GraphicalCloud(String name, CompositeShapeData shapeData,
                                AnnotationTemplate annotationTemplate, ProjectDomainObjectBase belridorParent) :
                    base(ObjectType.GraphicalCloud, GraphicalItemType.Cloud, name, belridorParent)
        {
            // Sets the field and the owner back-reference without SetProperty, so no validation or
            // change event runs during construction.
            SetDrawingDataField(shapeData);
            annotationTemplate.AssignItemInternal(this);
        }

        #endregion Constructors

        #region Fetch Methods

        /// <summary>
        /// Fetch the GraphicalCloud object with the corresponding database id
        /// </summary>
        /// <param name="id">The database id associated with the GraphicalCloud database object</param>
        /// <param name="reader">Contains the data required to construct the domain object</param>
        /// <returns>A GraphicalCloud domain object that directly represents the data in the database</returns>
        private static GraphicalCloud FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            // A cloud pending deletion is reported as null, even if it is still cached or stored
            // in the database.
            if (DeleteManager.IsContained(ObjectType.GraphicalCloud, id))
                return null;

            // A cached instance is preferred over the reader's data, so repeated fetches of one id
            // share one object and keep its in-memory edits.
            GraphicalCloud objectToReturn = Cache.GetCache().Get(ObjectType.GraphicalCloud, id) as GraphicalCloud;
            if (objectToReturn == null)
            {
                objectToReturn = new GraphicalCloud();
                // Fetch passes no reader, which triggers a query by id. The reader path is used
                // while a result set is already being walked.
                if (reader == null)
                    objectToReturn.DBFetch(id);
                else
                    objectToReturn.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(objectToReturn);
        }

        internal static GraphicalCloud Create(String name, IShapeData shapeData, AnnotationTemplate annotationTemplate
            , ProjectDomainObjectBase belridorParent)
        {
            // The cast requires a CompositeShapeData; any other IShapeData throws
            // InvalidCastException.
            return new GraphicalCloud(name, (CompositeShapeData)shapeData, annotationTemplate, belridorParent);
        }

        /// <summary>
        /// Fetch the GraphicalCloud object with the corresponding data in the database reader.
        /// </summary>
        /// <param name="reader">Contains the data required to construct the domain object</param>
        /// <returns>A GraphicalCloud domain object that directly represents the data in the database reader</returns>
        static internal GraphicalCloud CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Only the id is read from the row at this point, so the cache can be checked before
            // the rest of the row is parsed.
            return FetchInternal(GetGraphicalCloudIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetch the GraphicalCloud object with the corresponding database id.
        /// </summary>
        /// <param name="id">The database id associated with the GraphicalCloud database object.</param>
        /// <returns>A GraphicalCloud domain object that directly represents the data in the database pointed to by the passed in id</returns>
        static public GraphicalCloud Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }

        public static UInt32 GetGraphicalCloudIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("GraphicalCloudID").Value;
        }

        /// <summary>
        /// Fetch the graphical cloud object corresponding to this id from the database.
        /// Should only be called in the "FetchInternal" of this object.
        /// </summary>
        /// <param name="id">Database id of the graphical cloud object to fetch</param>
        protected virtual void DBFetch(UInt32 id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalCloud"))
            {
                dbProvider.Add("@InpGraphicalCloudID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Only the first row is used; an id is expected to match at most one row.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion Fetch Methods

        #region Save Methods

        /// <summary>
        /// Used to pass the properties of an object to a writer
        /// </summary>
        /// <param name="writer">The writer/marshaller used to save the properties of an object</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Common object properties

            //ID is written because it will be used to track a newly inserted item and provide the id needed by its children
            writer.Write("Id", Id);

            // For a deleted cloud only Id reaches the writer, so the template and shape below are
            // needed only for live clouds.
            if (!IsDeleted)
            {
                writer.Write("ObjectType", (UInt16)ObjectType);
                writer.Write("Name", Name);
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("SortOrder", SortOrder);
                
                // The shape is encoded with the converter configured now, and DrawingDataType
                // records which one. InitializeFromDatabase can therefore pick the matching
                // converter even if the setting changes later.
                writer.Write("CloudPointData", ShapeDataParser.GetShapeDataConverter(GulliverConfiguration.Instance.ShapeDataConverterType).ConvertToData(DrawingData));
                writer.Write("DrawingDataType", (UInt16)GulliverConfiguration.Instance.ShapeDataConverterType);
                writer.Write("WhereUsedId", GetWhereUsedId());
                // A template must be assigned at save time, because reading Id on a null
                // AssociatedTemplate throws.
                writer.Write("AssociatedTemplateId", AssociatedTemplate.Id);
            }
        }

        /// <summary>
        /// Returns the left/top most point of the cloud, or null if we are unable to calculate it
        /// </summary>
        /// <returns></returns>
        public Point? GetLeftTopPoint()
        {
            return DrawingData.GetLeftTopPoint();
        }

        #endregion Save Methods

        #region Common Methods

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PCDAppBar_Reader_nullreference_ExceptionMessage, new object[] { "reader" });
            }
            // Every result set is walked, not just the first, so a batched query returning several
            // sets loads them all. Each row goes through the cache check, so existing instances
            // are not rebuilt.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Initializes the domain object properties from the data
        /// in the IBelridorDataReader object.
        /// </summary>
        /// <param name="reader">IBelridorDataReader object containing the data to be used for initialization</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled, so the load does not look like
            // edits. Suppression is switched off again just before the object is cached.
            SuppressEvent = true;

            // Backing fields are written directly, which skips the property setters and their
            // change tracking.
            id = GetGraphicalCloudIdFromReader(reader);
            UInt32 whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            // The stored DrawingDataType selects the converter, matching what WriteProperties
            // recorded. The decoded shape must be a CompositeShapeData or the cast throws.
            CompositeShapeData newDrawingData = (CompositeShapeData)ShapeDataParser.GetShapeDataConverter
                                                        ((ShapeDataConverterType)reader.GetUInt16("DrawingDataType")).
                                                        ConvertToShape(reader.GetString("CloudPointData"));

            SetDrawingDataField(newDrawingData);
            // The parent sheet and the template are kept as ids paired with their fetch methods
            // rather than fetched here.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            lazyLoadedAssociatedAnnotationTemplate = new ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(reader.GetNotNullUInt32("AssociatedTemplateId")
                                                                                               , CloudAnnotationTemplate.Fetch);

            // Marks the object as matching the database, so it is not saved as new or changed
            // without further edits.
            MarkOld();

            SuppressEvent = false;

            // The cloud is cached only after it is fully initialised, so a later FetchInternal for
            // this id finds a complete object.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// This is the single place the shape is replaced. A null shape throws at the owner
        /// assignment.
        /// </summary>
        void SetDrawingDataField(CompositeShapeData shapeData)
        {
            this.shapeData = shapeData;
            this.shapeData.OwnerGraphicalObject = this;
        }

        /// <summary>
        /// Sets the named property and returns the previous value of the property.  Must be overridden to handle non-simple types.
        /// </summary>
        /// <param name="propertyName">The name of the property to set</param>
        /// <param name="propertyValue">The value of the property to set</param>
        public override object SetPropertyInternal(String propertyName, object propertyValue)
        {
            // Business rules see the proposed value before anything changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object returnValue;
            // Set the property
            if (propertyName == "DrawingData")
            {
                // The previous shape is returned whether or not it is replaced.
                returnValue = shapeData;
                CompositeShapeData newShapeData = (CompositeShapeData)propertyValue;
                // An equal shape is ignored, so setting the same data again raises no event and
                // marks nothing dirty. The first assignment always goes through while shapeData is
                // still null.
                if ((shapeData == null) || (shapeData.Equals(newShapeData) == false))
                {
                    SetDrawingDataField(newShapeData);
                    RaisePropertyChangeAndMarkDirty("DrawingData");
                }
            }
            else
            {
                // Every other property name is handled by the base class.
                returnValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Compiling methods. Adds itself to the appropriate lists within the ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The target parent must be a GraphicalSheet. The copy gets a cloned shape but shares
            // the same template instance. The original and its copy are then recorded as a pair in
            // the clipboard cache.
            GraphicalCloud newObject = (parent as GraphicalSheet).AddNewGraphicalCloud(DrawingData.Clone(), this.AssociatedTemplate);

            ((IDictionary<object, object>)ClipboardContext.Instance.Cache).Add(this, newObject);

            return newObject;
        }

        protected override Boolean IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            GraphicalCloud cloneObject = cloneDomainObject as GraphicalCloud;

            // Clones are compared only by template, so shape and name differences do not matter
            // here.
            if (!object.Equals(this.AssociatedTemplate, cloneObject.AssociatedTemplate)) return false;

            return true;
        }

        /// <summary>
        /// Nothing to copy: CloneInternal already passed the template to the new cloud.
        /// </summary>
        internal override void CloneAssociations()
        {
        }

        #region IAssociationObject<IAnnotateTemplateUser, AnnotationTemplate> Members

        public void SetAssociationCallback(AssociationCallbackMethods<IAnnotateTemplateUser, AnnotationTemplate> callbackMethods)
        {
            // Hands the association framework delegates for reading, setting, unassigning and
            // loading the template. The unassign delegate is bound to the template assigned when
            // this method runs, or to the framework's null delegate when there is none.
            callbackMethods.SetCallbackMethods(new AssociationBase<IAnnotateTemplateUser, AnnotationTemplate>.GetAssignedObjectMethod(GetAssociatedTemplate),
                                               new AssociationBase<IAnnotateTemplateUser, AnnotationTemplate>.SetAssignedObjectMethod(SetAssociatedTemplate),
                                               AssociatedTemplate == null ? callbackMethods.NullUnassignDelegate : new AssociationBase<IAnnotateTemplateUser, AnnotationTemplate>.UnassignObjectMethod(AssociatedTemplate.UnassignTemplateUser),
                                               new AssociationBase<IAnnotateTemplateUser, AnnotationTemplate>.LoadAssignedObjectMethod(LoadAssociatedTemplate));
        }

        private void SetAssociatedTemplate(AnnotationTemplate newAnnotationTemplate)
        {
            // This is a reference comparison, so reassigning the same template changes nothing.
            if (AssociatedTemplate != newAnnotationTemplate)
            {
                AnnotationTemplate oldAnnotationTemplate = AssociatedTemplate;

                AssociatedTemplate = newAnnotationTemplate;

                RaisePropertyChangeAndMarkDirty("AssociatedTemplate");

                // Both the old and the new template are marked dirty and told that
                // HasTemplateUsers may have changed, since each gained or lost a user.
                if (oldAnnotationTemplate != null)
                    oldAnnotationTemplate.RaisePropertyChangeAndMarkDirty("HasTemplateUsers");
                if (newAnnotationTemplate != null)
                    newAnnotationTemplate.RaisePropertyChangeAndMarkDirty("HasTemplateUsers");
            }
        }

        public AnnotationTemplate GetAssociatedTemplate()
        {
            return AssociatedTemplate;
        }

        private void LoadAssociatedTemplate(AnnotationTemplate newAssociatedTemplate)
        {
            // Unlike SetAssociatedTemplate, this raises no events and marks nothing dirty, so
            // loading a link does not count as an edit.
            if (AssociatedTemplate != newAssociatedTemplate)
            {
                AssociatedTemplate = newAssociatedTemplate;
            }
        }

        #endregion IAssociationObject<IAnnotateTemplateUser, AnnotationTemplate> Members

        #region IShapeData, IDrawingData Methods and Properties

        public bool HideShape
        { get; set; }


        /// <summary>
        /// Gets the line width of the associated annotation template
        /// </summary>
        public double LineWidth
        {
            // Requires the template to be a CloudAnnotationTemplate. The width is read from it on
            // every access, so template edits show up without being copied.
            get { return ((CloudAnnotationTemplate)AssociatedTemplate).LineWidth; }
            set { throw new NotSupportedException(); }
        }

        public Color FillColor
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets the border color of the object from the line color of the associated annotation template
        /// </summary>
        public Color BorderColor
        {
            // Same cast as LineWidth; the colour is read from the template on every access.
            get { return ((CloudAnnotationTemplate)AssociatedTemplate).LineColor; }
            set { throw new NotSupportedException(); }
        }

        public double DashWidth
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public double DashOffset
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public bool IsPointWithinShape(Point point)
        {
            throw new NotSupportedException();
        }

        public IShapeData Clone()
        {
            throw new NotSupportedException();
        }

        public void Translate(double deltaX, double deltaY)
        {
            throw new NotSupportedException();
        }

        public double RotationAngle { get; set; }

        /// <summary>
        /// Gets/sets the Graphical Object that this shape represents
        /// </summary>
        public IGraphicalObject OwnerGraphicalObject { get; set; }

        /// <summary>
        /// Test for value equality. Does not test for type agreement.
        /// </summary>
        /// <param name="objectToCompare">Which object is being compared.</param>
        public virtual Boolean IsValueEqualTo(Object objectToCompare)
        {
            // Defers to the base Equals, so no shape or template values are compared here.
            return base.Equals(objectToCompare);
        }

        public void Update()
        {
            //We pass true for cause graphical update as upon creation fo a new cloud it's typically goes through these steps
            //a) Something (panel before its changes implemented) creates the cloud and calls shapeData.Update() which causes the cloud to
            //redraw with the info it was given
            //b) We want everything that was listening for the adorner to get? a graphical update and redraw to get the real cloud data
            UpdateGraphicalData(true);
        }

        public Point GetAnchorPoint()
        {
            throw new NotSupportedException();
        }

        public IDrawingData GetDrawingData()
        {
            // Returns the composite shape, not the cloud itself, even though the cloud also
            // implements IDrawingData.
            return DrawingData;
        }

        #endregion IShapeData, IDrawingData Methods and Properties
        #endregion Common Methods
    }
}
