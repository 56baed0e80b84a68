/*
 * Models a note drawn on a drawing: either a note of a given GraphicalNoteType, or a note built
 * from an annotation template, which has type AnnotationNote and is assigned to that template.
 * Loading runs through FetchInternal. It skips ids pending deletion and reuses cached instances;
 * otherwise it fills a new object through InitializeFromDatabase, which also puts the note in the
 * cache. WriteProperties writes back the same columns, including the drawing data through the
 * configured shape converter, the parent id and item type, and the template id. Edits go through
 * SetPropertyInternal, and pasting goes through CloneInternal, which creates the copy on a sheet
 * and then copies Text.
 */
using System;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
	public class GraphicalNote : GraphicalObjectBase, IDrawingData, IAnnotateTemplateUser, IGraphicalObject
	{
        /// <summary>
        /// Always assigned through SetDrawingDataField, so the shape's OwnerGraphicalObject points
        /// back at this note.
        /// </summary>
        private IShapeData drawingData;
        private GraphicalNoteType graphicalNoteType;
        /// <summary>
        /// Null until a template id is read from the database or a template is assigned;
        /// AssociatedTemplate reads through it and creates it on the first set.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate> lazyLoadedAssociatedAnnotationTemplate;
        /// <summary>
        /// Starts empty rather than null, so a new note has usable Text before any value is
        /// assigned.
        /// </summary>
        private string text = string.Empty;
        /// <summary>
        /// Setters pass the property name to SetProperty instead of writing the field;
        /// SetPropertyInternal handles these same names.
        /// </summary>
        public IShapeData DrawingData { get { return drawingData; } set { SetProperty("DrawingData", value); } }

        public string Text { get { return text; } set { SetProperty("Text", value); } }


		#region Constructors

		/// <summary>
		/// Runs once before the type is first used and registers a string validation rule for Text,
		/// with NoteText as its I18N key.
		/// </summary>
		static GraphicalNote()
		{
			StringValidationRules.Create(typeof(GraphicalNote), "Text", I18NStringKey.NoteText, 512u);
		}


		/// <summary>
		/// Private and called only by FetchInternal; every field is filled afterwards by DBFetch or
		/// InitializeFromDatabase.
		/// </summary>
		private GraphicalNote (
		) :
			base (ObjectType.GraphicalNote, GraphicalItemType.Note)
		{
		}


		/// <summary>
		/// drawingData must not be null, because SetDrawingDataField writes its
		/// OwnerGraphicalObject.
		/// </summary>
		private GraphicalNote (
			string name,
			IShapeData drawingData,
            Belridor.Gulliver.DomainObjects.GraphicalNoteType graphicalNoteType,
			ProjectDomainObjectBase belridorParent
		) :
			base (ObjectType.GraphicalNote, GraphicalItemType.Note, name, belridorParent)
		{
			this.SetDrawingDataField(drawingData);
			this.graphicalNoteType = graphicalNoteType;
		}


        /// <summary>
        /// Chains to the type constructor with AnnotationNote, then lets the template record this
        /// note as a user; annotationTemplate must not be null.
        /// </summary>
        private GraphicalNote(
            string name,
            IShapeData drawingData, 
            AnnotationTemplate annotationTemplate,
            ProjectDomainObjectBase belridorParent
        )
            : this(name, drawingData, Belridor.Gulliver.DomainObjects.GraphicalNoteType.AnnotationNote, belridorParent)
        {
	        // Runs after the chained constructor, so the note already has its shape and parent
	        // when the template receives it.
	        annotationTemplate.AssignItemInternal(this);
		}

		#endregion


		#region Creation Methods

		/// <summary>
		/// Shared load path for Fetch and CreateNewIfNotInCacheElseReturnCachedVersion. The
		/// deletion check comes first, so an id held by DeleteManager returns null even when a
		/// cached copy exists.
		/// </summary>
		private static GraphicalNote FetchInternal (
			uint id,
			IBelridorDataReader reader
		)
		{  
            if (DeleteManager.IsContained(ObjectType.GraphicalNote, id))
            {
                return null;
            }
        
			// A cached note is used without rereading the row.
			GraphicalNote graphicalNote = Cache.GetCache().Get(ObjectType.GraphicalNote, id) as GraphicalNote;
		   
			if (graphicalNote == null)
			{
				graphicalNote = new GraphicalNote();

				// A null reader means a separate query by id; otherwise the reader's current row
				// is used.
				if (reader == null)
                {
					graphicalNote.DBFetch (id);
                }
				else
                {
					graphicalNote.InitializeFromDatabase(reader);
				}
			}

			return ValidateAndReturn (graphicalNote);
        }


        /// <summary>
        /// Used by the GraphicalNoteList overloads that take a template.
        /// </summary>
        internal static GraphicalNote Create(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate, ProjectDomainObjectBase belridorParent)
        {
            return new GraphicalNote(name, shapeData, annotationTemplate, belridorParent);
        }


        internal static GraphicalNote Create(
			string name,
			IShapeData shapeData,
            Belridor.Gulliver.DomainObjects.GraphicalNoteType graphicalNoteType,
			ProjectDomainObjectBase belridorParent
		)
		{
			return new GraphicalNote (name, shapeData, graphicalNoteType, belridorParent);
		}


		internal static GraphicalNote CreateNewIfNotInCacheElseReturnCachedVersion (
			IBelridorDataReader reader
		)
		{
			// Reads the id from the current row, so the reader must already be positioned on a
			// row.
			return FetchInternal (GetGraphicalNoteIdFromReader (reader), reader);
		}


		public static GraphicalNote Fetch(
			uint id
		)
		{
			// Returns null for an id pending deletion.
			return FetchInternal(id, null);
		}

        #endregion


		#region Public Methods

		public static uint GetGraphicalNoteIdFromReader (
			IBelridorDataReader reader
		)
		{
			// Value throws if the GraphicalNoteID column is null, so every row must carry an id.
			return reader.GetUInt32 ("GraphicalNoteID").Value;
		}

		#endregion


		#region Protected/Internal Methods

        /// <summary>
        /// Pairs the parent id with the Fetch method of the class that matches the stored item
        /// type. For example, (42, Sensor) gives a reference built from 42 and
        /// GraphicalSensor.Fetch. An item type not listed here returns null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, DomainObjectBase> GetParent(uint parentId, GraphicalItemType parentType)
        {
            ReferenceLazyLoad<uint, ObjectType, DomainObjectBase> parent = null;

            switch (parentType)
            {
                case GraphicalItemType.FloorPlan:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalSheet.Fetch);
                    break;

                case GraphicalItemType.Sensor:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalSensor.Fetch);
                    break;

                case GraphicalItemType.ControlStation:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalControlStation.Fetch);
                    break;

                case GraphicalItemType.Enclosure:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalEnclosure.Fetch);
                    break;

                case GraphicalItemType.FixtureAssignment:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalFixtureAssignment.Fetch);
                    break;

                case GraphicalItemType.SwitchLegGroup:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalSwitchLegGroup.Fetch);
                    break;

                case GraphicalItemType.Area:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalArea.Fetch);
                    break;

                case GraphicalItemType.TLinkNode:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalTLinkNode.Fetch);
                    break;

                case GraphicalItemType.ShadeSwitchLeg:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalShadeSwitchLeg.Fetch);
                    break;

                case GraphicalItemType.SmartLamp:
                    parent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, GraphicalSmartLamp.Fetch);
                    break;
            }

            return parent;
        }


        /// <summary>
        /// Keeps the back-link rule: whatever shape the note holds has this note as its
        /// OwnerGraphicalObject.
        /// </summary>
        private void SetDrawingDataField(IShapeData drawingData)
        {
            this.drawingData = drawingData;
            this.drawingData.OwnerGraphicalObject = this;
        }


        /// <summary>
        /// If the query returns no row, the note stays uninitialised and is never added to the
        /// cache.
        /// </summary>
        protected virtual void DBFetch (uint id)
		{
			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider ("sel_GraphicalNote"))
			{
				dbProvider.Add ("@InpGraphicalNoteID", id);
				IBelridorDataReader reader = dbProvider.ExecuteReader();
				if (reader.Read())
				{
					this.InitializeFromDatabase (reader);
				}
			}
		}


        /// <summary>
        /// The id is always written; every other column is written only while the note is not
        /// deleted, so a deleted note is written with its id alone.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("Name", Name);
                writer.Write("Text", Text);
                writer.Write("ParentID", BelridorParent.Id);
                // The parent is cast to GraphicalObjectBase to store its item type, which
                // InitializeFromDatabase passes back to GetParent.
                writer.Write("ParentGraphicalItemType", (ushort)((GraphicalObjectBase)BelridorParent).GraphicalItemType);
                writer.Write("SortOrder", SortOrder);
                // Serialises with the converter type configured now, and the next column records
                // that type so loading picks the same converter.
                writer.Write("DrawingData", ShapeDataParser.GetShapeDataConverter(GulliverConfiguration.Instance.ShapeDataConverterType).ConvertToData(this.DrawingData));
                writer.Write("DrawingDataType", (ushort)GulliverConfiguration.Instance.ShapeDataConverterType);
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Null when no template is associated.
                writer.Write("AssociatedTemplateId", this.AssociatedTemplate != null ? this.AssociatedTemplate.Id : (uint?)null);
                writer.Write("GraphicalNoteType", (ushort)this.GraphicalNoteType);
            }
        }


		/// <summary>
		/// Walks every result set of the reader, not only the first, loading each note or reusing
		/// its cached copy.
		/// </summary>
		public static void LoadAllObjectsFromDB (IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException (I18NStringKey.Null, "reader");
			}

			do
			{
				while (reader.Read ())
				{
					GraphicalNote gd = CreateNewIfNotInCacheElseReturnCachedVersion (reader);
                    
					// Lazy-load the runtime domain object associated with this note.
					if (gd != null && Cache.GetCache ().LoadRuntimeDomainObjects)
					{
						// The property is read only for the side effect of loading it; the value
						// is discarded.
						_ = gd.RuntimeDomainObject;
					}
				}
			}
			while (reader.NextResult ());
		}


		/// <summary>
		/// Assigns the fields directly instead of through SetProperty, with SuppressEvent on, so
		/// loading raises no property changes. MarkOld runs before events are enabled again.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
      SuppressEvent = true;

			id = GetGraphicalNoteIdFromReader(reader);

			uint whereUsedId = reader.GetNotNullUInt32 ("WhereUsedId");
			SetWhereUsed (whereUsedId);
      
			name = reader.GetNotNullString("Name");
			text = reader.GetNotNullString("NoteText");
      sortOrder = reader.GetNotNullInt32("SortOrder");
      // DrawingDataType chooses the converter that parses the DrawingData string, matching what
      // WriteProperties stored.
      IShapeData shapeDataOfNote = (IShapeData)ShapeDataParser.GetShapeDataConverter((ShapeDataConverterType)reader.GetUInt16("DrawingDataType").Value).ConvertToShape(reader.GetString("DrawingData"));
            SetDrawingDataField(shapeDataOfNote);

            // The parent is rebuilt from ParentID and ParentGraphicalItemType through GetParent.
            this.SetParent(this.GetParent(reader.GetNotNullUInt32("ParentID"), (GraphicalItemType)reader.GetNotNullInt16("ParentGraphicalItemType")));

            // Only the id is wrapped here, with NoteAnnotationTemplate.Fetch as the loader.
            uint? associatedNoteTemplateId = reader.GetUInt32("AssociatedTemplateId");
            if (associatedNoteTemplateId.HasValue)
            {
                this.lazyLoadedAssociatedAnnotationTemplate = new ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(associatedNoteTemplateId.Value, NoteAnnotationTemplate.Fetch);
            }

            this.graphicalNoteType = (GraphicalNoteType)reader.GetNotNullInt16("GraphicalNoteType");

            MarkOld ();

			SuppressEvent = false;

			// Cached last, so FetchInternal only finds notes that are fully filled.
			Cache.GetCache ().Add (this);
		}


		protected override void DeleteDescendants ()
		{
		}


		/// <summary>
		/// Runs business-rule prevalidation for every property, handles DrawingData and Text here,
		/// and passes any other name to the base class. Returns the previous value. An equal new
		/// value leaves the field alone, raises nothing and does not mark the note dirty.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			object oldValue = null;

			switch (propertyName)
			{
				case "DrawingData":
					oldValue = drawingData;
                    IShapeData newDrawingData = (IShapeData)propertyValue;
                    // With no current shape the equality check is skipped, so the first assignment
                    // always goes through.
                    if (drawingData != null && drawingData.Equals(newDrawingData))
					{
						break;
					}

					this.SetDrawingDataField(newDrawingData);
					RaisePropertyChangeAndMarkDirty("DrawingData");
					break;

                case "Text":
					oldValue = text;
                    string newText = (string)propertyValue;
					// String equality compares content, so assigning identical text changes
					// nothing.
					if (text == newText)
					{
						break;
					}

					text = newText;
					RaisePropertyChangeAndMarkDirty("Text");
					break;

				default:
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}

			return oldValue;
		}


        #endregion


        #region Compilation Methods


        /// <summary>
        /// Only this note's own Id is added to ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
		{
			ObjectToProcessorMap.Add(Id);
		}


		#endregion
		

		#region Cloning

		/// <summary>
		/// The parent must be a GraphicalSheet. The copy gets a cloned shape and the same template,
		/// is recorded in the clipboard cache against this source, and then receives Text.
		/// </summary>
		protected override DomainObjectBase CloneInternal (DomainObjectBase parent)
		{
			GraphicalNote gNote = (parent as GraphicalSheet).AddNewGraphicalNote(this.DrawingData.Clone(), AssociatedTemplate);
			ClipboardContext.Instance.Cache.Add(this, gNote);
			this.CopySingleChildPropertyInternal(gNote);
			return gNote;
		}

        /// <summary>
        /// Copies only Text; the shape and the template are already set by CloneInternal.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
	        GraphicalNote targetNote = (GraphicalNote)target;
	        targetNote.Text = this.Text;
        }


	    /// <summary>
	    /// Two notes count as clones when their templates are equal and their Text matches; shape
	    /// and name are not compared.
	    /// </summary>
	    protected override bool IsCloneOfInternal (DomainObjectBase cloneDomainObject)
		{		
			GraphicalNote graphicalNote = cloneDomainObject as GraphicalNote;
			if (!object.Equals(this.AssociatedTemplate, graphicalNote!.AssociatedTemplate) || !this.Text.Equals(graphicalNote.Text))
            {
                return false;
            }
			return true;
        }


        internal override void CloneAssociations ()
		{
		}


		public void SetAssociationCallback (AssociationCallbackMethods<IAnnotateTemplateUser, AnnotationTemplate> callbackMethods)
		{
			// Passes four delegates: getter, setter, unassign and loader. The unassign delegate is
			// chosen at call time, so it belongs to the template associated at that moment, or is
			// the framework's null delegate when there is none.
			callbackMethods.SetCallbackMethods (
				this.GetAssociatedTemplate,
				this.SetAssociatedTemplate,
				this.AssociatedTemplate != null ? this.AssociatedTemplate.UnassignTemplateUser : callbackMethods.NullUnassignDelegate,
				this.LoadAssociatedTemplate
			);
        }


		/// <summary>
		/// Does nothing when the template is unchanged. Otherwise it marks this note dirty and
		/// raises HasTemplateUsers on each non-null template, old and new. For example, moving from
		/// template A to null raises only on A.
		/// </summary>
		private void SetAssociatedTemplate (AnnotationTemplate newAnnotationTemplate)
		{				
			if (this.AssociatedTemplate != newAnnotationTemplate)
            {
				AnnotationTemplate oldAnnotationTemplate = this.AssociatedTemplate;
				this.AssociatedTemplate = newAnnotationTemplate;

                this.RaisePropertyChangeAndMarkDirty("AssociatedTemplate");

				if (oldAnnotationTemplate != null)
				{
					oldAnnotationTemplate.RaisePropertyChangeAndMarkDirty ("HasTemplateUsers");
                }

				if (newAnnotationTemplate != null)
                {
					newAnnotationTemplate.RaisePropertyChangeAndMarkDirty ("HasTemplateUsers");
				}
            }
        }


		public AnnotationTemplate GetAssociatedTemplate ()
		{
			return this.AssociatedTemplate;
		}


		/// <summary>
		/// Unlike SetAssociatedTemplate, it raises no change and marks nothing dirty.
		/// </summary>
		private void LoadAssociatedTemplate(AnnotationTemplate newAssociatedTemplate)
		{
			if (this.AssociatedTemplate != newAssociatedTemplate)
			{
				this.AssociatedTemplate = newAssociatedTemplate;
			}
		}


		public AnnotationTemplate AssociatedTemplate
		{
			get
			{
				// Null when no reference has been created yet.
				return this.lazyLoadedAssociatedAnnotationTemplate?.Value;
			}
			private set
			{
				// Reuses an existing reference, including one built from a stored id, and replaces
				// its value; otherwise it wraps the given object directly.
				if (this.lazyLoadedAssociatedAnnotationTemplate != null)
				{
					this.lazyLoadedAssociatedAnnotationTemplate.Value = value;
				}
				else
				{
					this.lazyLoadedAssociatedAnnotationTemplate = new ReferenceLazyLoad<uint, ObjectType, AnnotationTemplate>(value);
				}
			}
		}

		/// <summary>
		/// Explicit interface member: the note's floor plan is its DefaultParentFloor.
		/// </summary>
		GraphicalSheet	ITemplateUser.	ParentFloorPlan
		{
			get {	return this.DefaultParentFloor;	}
		}
     
		#endregion

        public void Update()
        {
            // Calls UpdateGraphicalData with its default notification, which marks the note dirty
            // and raises DrawingDataReCreated.
            this.UpdateGraphicalData();
        }

        public void GraphicalDataHasChanged()
        {
            // Raises a DrawingData change without replacing the shape or marking the note dirty.
            this.OnPropertyChanged("DrawingData");
        }

        /// <summary>
        /// Read-only, set by the constructor or read from the database.
        /// </summary>
        public GraphicalNoteType GraphicalNoteType
        {
            get
            {
                return this.graphicalNoteType;
            }
        }

        /// <summary>
        /// Plain auto-property; SetDrawingDataField sets the shape's OwnerGraphicalObject, not this
        /// one.
        /// </summary>
        public IGraphicalObject OwnerGraphicalObject { get; set; }

        /// <summary>
        /// Returns the note's shape, not the note itself.
        /// </summary>
        public IDrawingData GetDrawingData()
        {
            return this.DrawingData;
        }
    }
}
