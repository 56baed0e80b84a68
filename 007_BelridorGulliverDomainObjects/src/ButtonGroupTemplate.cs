/*
 * Loads, creates, saves and applies the templates that decide what a button group controls. Each
 * template is an area-scene, zone or shade-group subclass, picked by the allowable control types
 * in `Create` or by a stored type byte in `FetchButtonGroupTemplate`. Loading goes through
 * `FetchInternal`, which checks deletions and the cache before reading a row, and
 * `InitializeFromDatabase` fills the shared fields from it. Template assignments are loaded lazily
 * into `ChildTemplateAssignments` and changed through commands. The switching-loop methods walk
 * from the owning control station or sensor, through its wallstation links, to switch legs, then
 * map those legs to areas or zones.
 */
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
	public abstract class ButtonGroupTemplate : ProjectDomainObjectBase
	{
		#region Fields
		/// <summary>
		/// Render data for the template; it can stay null when the database row has no
		/// `TemplateButtonGroupInfoID`.
		/// </summary>
		private TemplateButtonGroupInfo templateButtonGroupInfo;
		/// <summary>
		/// Stays null until `ChildTemplateAssignments` is first read, which creates and fetches the
		/// list.
		/// </summary>
		private TemplateAssignmentList childTemplateAssignments;
		#endregion Fields
		#region Constructor
		protected ButtonGroupTemplate() {}

		protected ButtonGroupTemplate(string name, ObjectType type, TemplateButtonGroupInfo templateButtonGroupInfo, ProjectDomainObjectBase belridorParent)
			: base(type, name, belridorParent)
		{
			this.templateButtonGroupInfo = templateButtonGroupInfo;
		}
		#endregion Constructor
		#region Properties
		/// <summary>
		/// Each subclass supplies the objects it can be assigned to.
		/// </summary>
		public abstract ReadOnlyCollection<IAssignableObject> AssignableObjects
		{
			get;
		}

		// This is the template's render info. In other words, all of the screen rendering capabilities are in this object
		public TemplateButtonGroupInfo TemplateButtonGroupInfo
		{
			get
			{
				return templateButtonGroupInfo;
			}
			internal set
			{
				// Compares by reference, so assigning the same instance again does not raise a
				// change or mark the object dirty.
				if (!ReferenceEquals(templateButtonGroupInfo, value))
				{
					templateButtonGroupInfo = value;
					RaisePropertyChangeAndMarkDirty();
				}
			}
		}
        
        internal TemplateAssignmentList ChildTemplateAssignments
        {
            get
            {
                // On first access the list is built with this template as owner and filled from
                // storage. Every member that uses assignments, including `DeleteDescendants`, may
                // therefore cause that fetch.
                if (childTemplateAssignments == null)
                {
                    childTemplateAssignments = new TemplateAssignmentList(this, nameof(ChildTemplateAssignments));
                    childTemplateAssignments.Fetch();
                }
                return childTemplateAssignments;
            }
        }

        public BelridorObservableReadOnlyCollection<TemplateAssignment> ObservableTemplateAssignments
        {
            get
            {
                return ChildTemplateAssignments.GetObservableContents();
            }
        }

        protected ReadOnlyCollection<IAssignableObject> ChildTemplateAssignmentsAssignableObjects
        {
            get
            {
                // Builds a fresh snapshot on each call, one entry per assignment in list order, so
                // later changes to the assignments do not show in a list that was already
                // returned.
                List<IAssignableObject> objects = new List<IAssignableObject>();
                foreach (TemplateAssignment childTemplateAssignment in ChildTemplateAssignments)
                {
                    objects.Add(childTemplateAssignment.AssignableObject);
                }
                return objects.AsReadOnly();
            }
        }
        #endregion Properties
        /// <summary>
        /// The cast means the nearest `buttonGroup` ancestor must be a `ButtonGroup`; a null
        /// ancestor passes through as null.
        /// </summary>
        protected ButtonGroup ParentButtonGroup => (ButtonGroup)GetAncestorObject(ObjectType.ButtonGroup);


        #region Methods
        #region Private or Protected
        /// <summary>
        /// Determines which (if any) phyiscal sensor is connected to the button group
        /// </summary>
        /// <returns>Sensor connected to the buttonGroup</returns>
        protected Sensor GetConnectedSensor()
        {
            // The control station's sensor wins if it is a real (non-virtual) sensor with a
            // connection assigned. Otherwise an ancestor sensor is used if it has a connection. In
            // all other cases the result is null.
            Sensor sensor = null;
            ControlStationDevice controlStation = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
            if (controlStation != null && controlStation.Sensor != null && controlStation.Sensor.SensorInfo.SensorTypes != SensorTypes.virtualSensor && controlStation.Sensor.SensorConnectionAssignedTo != null)
            {
                sensor = controlStation.Sensor;
            }
            else
            {
                Sensor ancestorSensor = (Sensor)GetAncestorObject(ObjectType.Sensor);

                if (ancestorSensor != null && ancestorSensor.SensorConnectionAssignedTo != null)
                {
                    sensor = ancestorSensor;
                }
            }
            return sensor;
        }

        /// <summary>
        /// Determines the area that the buttonGroup belongs in
        /// </summary>
        /// <returns>Area that the buttonGroup belongs to</returns>
        protected Area GetParentArea()
        {
            Area parentArea = null;
            // With a control station ancestor, the area is the station's own area ancestor,
            // whether or not its sensor is connected. Without one, an area is returned only when
            // an ancestor sensor has a connection assigned.
            ControlStationDevice controlStation = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
            if (controlStation != null)
            {
                parentArea = (Area)controlStation.GetAncestorObject(ObjectType.Area);
            }
            else
            {
                Sensor sensor = (Sensor)GetAncestorObject(ObjectType.Sensor);
                if (sensor != null && sensor.SensorConnectionAssignedTo != null)
                {
                    parentArea = (Area)GetAncestorObject(ObjectType.Area);
                }
            }
            return parentArea;
        }
        #endregion Private or Protected
        #region Internal
        private static ButtonGroupTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // These are the three concrete template types that share one ID space in the deletion
            // check and the cache lookup.
            ObjectType[] types = {
                    ObjectType.AreaSceneButtonGroupTemplate,
                    ObjectType.ZoneButtonGroupTemplate,
                    ObjectType.ShadeGroupButtonGroupTemplate,
                                 };
            // An ID already marked for deletion is treated as absent, and null is returned without
            // touching the cache or the database.
            if (DeleteManager.IsContained(types, id))
                return null;

            // A cached instance of any of the three types is reused, so an object already in
            // memory is never rebuilt from the reader.
            ButtonGroupTemplate buttonGroupTemplate = (ButtonGroupTemplate)Cache.GetCache().Get(types, id);
            if (buttonGroupTemplate == null)
            {
                // With no reader supplied, the row is queried by ID. With a reader supplied, it
                // must already be positioned on this template's row, as `LoadAllObjectsFromDB`
                // does.
                if (reader == null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ButtonGroupTemplate"))
                    {
                        provider.Add("@InpButtonGroupTemplateID", id);
                        reader = provider.ExecuteReader();
                        // If no row comes back, `buttonGroupTemplate` stays null and is passed on
                        // as null.
                        if (reader.Read())
                        {
                            buttonGroupTemplate = FetchButtonGroupTemplate(reader);
                        }
                    }
                }
                else
                {
                    buttonGroupTemplate = FetchButtonGroupTemplate(reader);
                }
            }
            return ValidateAndReturn(buttonGroupTemplate);
        }

        private static ButtonGroupTemplate FetchButtonGroupTemplate(IBelridorDataReader reader)
        {
            ButtonGroupTemplate buttongroupTemplate;
            // The stored type byte picks the subclass. The value round-trips with
            // `WriteProperties`, which writes `(int)ObjectType` to the same column.
            switch ((ObjectType)reader.GetByte("ButtonGroupTemplateType"))
            {
                case ObjectType.AreaSceneButtonGroupTemplate:
                    {
                        buttongroupTemplate = new AreaSceneButtonGroupTemplate();
                        break;
                    }
                case ObjectType.ZoneButtonGroupTemplate:
                    {
                        buttongroupTemplate = new ZoneButtonGroupTemplate();
                        break;
                    }
                case ObjectType.ShadeGroupButtonGroupTemplate:
                    {
                        buttongroupTemplate = new ShadeGroupButtonGroupTemplate();
                        break;
                    }
                // Any other stored type cannot be turned into a template, so loading stops with an
                // exception rather than returning a partial object.
                default:
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Invalid_Argument_expecting_AreaSceneButtonGroupTemplate_ShadeGroupButtonGroupTemplate_or_ZoneButtonGroupTemplate_instead_the_type_was_0);
                    }
            }
            // The subclass is built with its parameterless constructor and only then filled from
            // the row.
            buttongroupTemplate.InitializeFromDatabase(reader);
            return buttongroupTemplate;
        }

        #endregion Internal
        #region Static

        internal static ButtonGroupTemplate Create(string name, TemplateButtonGroupInfo templateButtonGroupInfo, ProjectDomainObjectBase belridorParent)
        {
            //the template button group info can have multiple allowable controls from
            //the import that need to be pared down to determine what button group template is needed.
            if (templateButtonGroupInfo.AllowableControlTypes.Contains(ControlType.Area) && templateButtonGroupInfo.AllowableControlTypes.Count == 1)
            {
                return new AreaSceneButtonGroupTemplate(name, true, false, AreaSceneButtonGroupTemplateAreasToControl.SameAreaAsTheControl, templateButtonGroupInfo, belridorParent);
            }
            else if (templateButtonGroupInfo.AllowableControlTypes.Contains(ControlType.individualZone) || templateButtonGroupInfo.AllowableControlTypes.Contains(ControlType.allZones))
            {
                return new ZoneButtonGroupTemplate(name, templateButtonGroupInfo, belridorParent, TemplateLoadsToControl.AllLoadsInSameAreaAsControl);
            }
            else if (templateButtonGroupInfo.AllowableControlTypes.Contains(ControlType.ShadeGroup) && templateButtonGroupInfo.AllowableControlTypes.Count == 1)
            {
                return new ShadeGroupButtonGroupTemplate(name, templateButtonGroupInfo, belridorParent, TemplateLoadsToControl.AllLoadsInSameAreaAsControl);
            }
            return null;
        }

        #endregion Methods
        #region Internal
        internal static ButtonGroupTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the ID from the current row first so that a cached copy can be returned before
            // the rest of the row is parsed.
            return FetchInternal(GetButtonGroupTemplateIdFromReader(reader), reader);
        }

        #region Fetch
        /// <summary>
        /// Fetches an object, but does not load it into memory.
        /// </summary>
        /// <param name="id">Unique object ID number.</param>
        /// <returns>Fetched object.</returns>
        public static ButtonGroupTemplate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        #endregion
        #endregion Internal
        /// <summary>
        /// Retrieves the unique ID for this ButtonGroupTemplate from the reader.
        /// </summary>
        /// <param name="reader">IBelridorDataReader data reader from which to parse ButtonGroupTemplate data.</param>
        /// <returns>ID value of this ButtonGroupTemplate.</returns>
        public static uint GetButtonGroupTemplateIdFromReader(IBelridorDataReader reader)
        {
            // if id is null, something has gone horribly wrong and we cannot continue
            uint? id = reader.GetUInt32("ButtonGroupTemplateID");
            // `.Value` throws when the column is null, so every row read here must carry an ID.
            return id.Value;
        }

        /// <summary>
        /// Reloads this existing instance in place from its row; nothing changes if no row is
        /// found.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ButtonGroupTemplate"))
            {
                provider.Add("@InpButtonGroupTemplateID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // `WhereUsedId`, `Name`, `DatabaseRevision` and `SortOrder` must be present, while the
            // template ID columns may be null.
            id = GetButtonGroupTemplateIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The render info is fetched only when its ID column is not null, so a missing ID
            // leaves the field as it was.
            if (reader.GetUInt32("TemplateButtonGroupInfoID").HasValue)
            {
                templateButtonGroupInfo = TemplateButtonGroupInfo.Fetch(reader.GetNotNullUInt32("TemplateButtonGroupInfoID"));
            }
            // The parent button group is not loaded here. It is wrapped so that
            // `ButtonGroup.Fetch` runs with the stored ID only when the parent is first needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentButtonGroupID"), ButtonGroup.Fetch));
        }

        protected override void DeleteDescendants()
        {
            // Accessing the property may first fetch the assignments from storage, so stored
            // assignments are deleted too, not just those already in memory.
            ChildTemplateAssignments.DeleteAll();
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are checked before any value changes, for both the handled property
            // and those passed to the base.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            // Only `TemplateButtonGroupInfo` is handled here. It goes through the property setter
            // so that change notification and the dirty mark still happen. Every other name is
            // delegated to the base, and the previous value is returned either way.
            switch (propertyName)
            {
                case nameof(TemplateButtonGroupInfo):
                    oldValue = TemplateButtonGroupInfo;
                    TemplateButtonGroupInfo = (TemplateButtonGroupInfo)propertyValue;
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        #endregion internal
        #region public

        public virtual void ClearTemplateAssignmentsAndButtonProgrammingModels()
        {
            // Assignments are deleted first, then every assigned button loses its programming
            // model, so no button keeps a model built from the old assignments.
            ChildTemplateAssignments.DeleteAll();
            foreach (KeypadButton button in ParentButtonGroup.GetAssignedButtons())
            {
                button.ProgrammingModel = null;
            }
        }
        public virtual void ApplyTemplateToButtons()
        {
            // The clear runs first, so applying always starts from empty assignments and null
            // programming models.
            ClearTemplateAssignmentsAndButtonProgrammingModels();
            foreach (KeypadButton button in ParentButtonGroup.GetAssignedButtons())
            {
                // Each button is matched by its button number. A button with no matching entry
                // keeps whatever `TemplateButtonInfo` it already had.
                TemplateButtonInfo template = TemplateButtonGroupInfo?.GetTemplateButtonInfoForButtonNumber(button.ButtonNumber);
                if (template != null)
                {
                    button.TemplateButtonInfo = template;
                }
            }
        }

        internal virtual void ApplyProjectSettings()
        {
            foreach (KeypadButton button in ParentButtonGroup.GetAssignedButtons())
            {
                // Buttons whose programming model was cleared or never set are skipped.
                if (button.ProgrammingModel != null)
                {
                    button.ProgrammingModel.StopQedShadesIfMoving = false;
                }
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, IAssignableObject assignableObject)
        {
            // Template assignments are the only child type accepted; every overload below throws
            // for any other type.
            if (childObjectType == ObjectType.TemplateAssignment)
            {
                return ChildTemplateAssignments.AddNew(assignableObject);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Cannot_add_Child_Object_of_type_0_to_a_1, typeof(Domain).ToString());
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, IAssignableObject assignableObject, int index)
        {
            if (childObjectType == ObjectType.TemplateAssignment)
            {
                return ChildTemplateAssignments.InsertNew(index, assignableObject);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Cannot_add_Child_Object_of_type_0_to_a_1, typeof(Domain).ToString());
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, IAssignableObject assignableObject, string name)
        {
            if (childObjectType == ObjectType.TemplateAssignment)
            {
                return ChildTemplateAssignments.AddNew(name, assignableObject);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Cannot_add_Child_Object_of_type_0_to_a_1, typeof(Domain).ToString());
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, IAssignableObject assignableObject, int index, string name)
        {
            if (childObjectType == ObjectType.TemplateAssignment)
            {
                return ChildTemplateAssignments.InsertNew(name, index, assignableObject);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Cannot_add_Child_Object_of_type_0_to_a_1, typeof(Domain).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.TemplateAssignment)
            {
                // Adding the existing object to this list is how a move ends up here, at the end
                // of the list; the indexed overload inserts at the given position instead.
                ChildTemplateAssignments.Add((TemplateAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Cannot_add_Child_Object_of_type_0_to_a_1, typeof(Domain).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.TemplateAssignment)
            {
                ChildTemplateAssignments.Insert(index, (TemplateAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Cannot_add_Child_Object_of_type_0_to_a_1, typeof(Domain).ToString());
            }
        }

        /// <summary>
        /// Gets the contents of any template assignments of this template. These are usually only children of
        /// a button so if this is a template assignment for another type of object then it will return
        /// an empty list.
        /// </summary>
        /// <returns>return a list of template assignments</returns>
        public ReadOnlyCollection<TemplateAssignment> GetChildTemplateAssignments()
        {
            return ChildTemplateAssignments.GetContents();
        }

        /// <summary>
        /// Adds a new template assignment to this template.
        /// This should normally only be called on a button template since
        /// non-button templates don't usually have children.
        /// </summary>
        public TemplateAssignment AddNewTemplateAssignment(IAssignableObject assignableObject)
        {
            // The command returns the template it changed. The new assignment is taken as the last
            // item, so this depends on the command appending at the end.
            ButtonGroupTemplate templateWithAdd = (ButtonGroupTemplate)new AddNewTemplateAssignmentCommand(this, assignableObject).Execute();
            return templateWithAdd.ChildTemplateAssignments[templateWithAdd.ChildTemplateAssignments.Count - 1];
        }

        /// <summary>
        /// Adds a new template assignment to this template.
        /// This should normally only be called on a button template since
        /// non-button templates don't usually have children.
        /// </summary>
        public TemplateAssignment AddNewTemplateAssignment(string name, IAssignableObject assignableObject)
        {
            ButtonGroupTemplate templateWithAdd = (ButtonGroupTemplate)new AddNewTemplateAssignmentCommand(this, assignableObject, name).Execute();
            return templateWithAdd.ChildTemplateAssignments[templateWithAdd.ChildTemplateAssignments.Count - 1];
        }

        /// <summary>
        /// Adds a new template assignment to this template at a specific index.
        /// This should normally only be called on a button template since
        /// non-button templates don't usually have children.
        /// </summary>
        public TemplateAssignment AddNewTemplateAssignment(int index, IAssignableObject assignableObject)
        {
            // For the indexed overloads, the new assignment is read back at the same index it was
            // inserted at.
            ButtonGroupTemplate templateWithAdd = (ButtonGroupTemplate)new AddNewTemplateAssignmentCommand(this, assignableObject, index).Execute();
            return templateWithAdd.ChildTemplateAssignments[index];
        }

        /// <summary>
        /// Adds a new template assignment to this template at a specific index.
        /// This should normally only be called on a button template since
        /// non-button templates don't usually have children.
        /// </summary>
        public TemplateAssignment AddNewTemplateAssignment(int index, string name, IAssignableObject assignableObject)
        {
            ButtonGroupTemplate templateWithAdd = (ButtonGroupTemplate)new AddNewTemplateAssignmentCommand(this, assignableObject, index, name).Execute();
            return templateWithAdd.ChildTemplateAssignments[index];
        }

        /// <summary>
        /// Moves a template assignment from its current parent to the end of the new parent's child template assignments.
        /// This should normally only be called on a button templates since
        /// non-button templates don't usually have children.
        /// </summary>
        public void MoveTemplateAssignment(TemplateAssignment child)
        {
            // The move runs as a command rather than by calling `MoveChildInternal` directly.
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Moves a template assignment from its current parent to the specific index of the new parent's child template assignments.
        /// This should normally only be called on a button template since
        /// non-button templates don't usually have children.
        /// </summary>
        public void MoveTemplateAssignment(int index, TemplateAssignment child)
        {
            new MoveChildCommand(this, child, index).Execute();
            return;
        }
        #endregion public
        #region Internal
        /// <summary>
        /// Writes all the DomainObjectBase properties to the writer.
        /// </summary>
        /// <param name="writer">Interface to write properties to.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The ID is always written. For a deleted object nothing else follows, so only the ID
            // is written for it.
            writer.Write("Id", Id);
            if (IsDeleted)
            {
                return;
            }
            writer.Write("WhereUsedId", GetWhereUsedId());
            // Runs before `TemplateID` is written so that the stored template IDs match the
            // current parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("ObjectTypeForProcessor", ObjectType);
            // The parent's ID is written twice, once for the processor and once as
            // `ParentButtonGroupID`, the column `InitializeFromDatabase` reads to lazily load the
            // parent.
            writer.Write("ParentIdForProcessor", BelridorParent.Id);
            writer.Write("ParentObjectType", BelridorParent.ObjectType);
            writer.Write("SortOrderForProcessor", SortOrder);
            writer.Write("Name", Name);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            // Writes a null ID when there is no render info, matching the nullable read in
            // `InitializeFromDatabase`.
            if (TemplateButtonGroupInfo != null)
                writer.Write("TemplateButtonGroupInfoID", TemplateButtonGroupInfo.Id);
            else
                writer.Write("TemplateButtonGroupInfoID", (int?)null);

            writer.Write("ParentButtonGroupID", BelridorParent.Id);
            writer.Write("ButtonGroupTemplateType", (int)ObjectType);
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every row of every result set. The returned object is not used; each call
            // loads the row through `FetchInternal` unless an instance for its ID is cached or
            // marked deleted.
            do
            {
                while (reader.Read())
                {
                    ButtonGroupTemplate buttonGroupTemplate = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }


        public ArrayList GetSwitchLegsInCSDAssignedLoop()
        {
            ArrayList legObjects = new ArrayList();

            DomainDeviceBase deviceWithLinks = null;
            // The template's parent is the button group, so the grandparent is either the control
            // station or the sensor that owns the group.
            ControlStationDevice controlStation = BelridorParent.BelridorParent as ControlStationDevice;

            if (controlStation != null)
            {
                //the csd connects through the connection its sensor is assigned to
                deviceWithLinks = (DomainDeviceBase)controlStation.Sensor?.SensorConnectionAssignedTo?.BelridorParent;
            }
            else
            {
                //otherwise the template lives on a sensor and makes that do the work
                Sensor sensor = BelridorParent.BelridorParent as Sensor;
                if (sensor != null)
                {
                    deviceWithLinks = (DomainDeviceBase)sensor.SensorConnectionAssignedTo?.BelridorParent;
                }
            }

            //if no csd or sensor is found bail
            if (deviceWithLinks == null)
            {
                // Returns null, not an empty list, when the grandparent is neither a control
                // station nor a sensor; callers check for both.
                return null;
            }

            //get the links of this device
            foreach (LinkNode linkNode in deviceWithLinks.GetLinkNodes())
            {
                // Only wallstation links that are assigned are followed. Every link node on that
                // link is visited, and the switch-leg controllers of each node's device are
                // collected.
                if (linkNode.LinkAssignedTo != null && linkNode.LinkType == InfoObjects.ModelInfo.LinkType.WallstationLink)
                {
                    //try to get the switching loop the link is assigned to
                    foreach (LinkNode childLinkNode in linkNode.LinkAssignedTo.GetAssignedLinkNodes())
                    {
                        //if we found a switching loop there should only be controllers in the load
                        foreach (SwitchLegController leg in ((DomainDeviceBase)childLinkNode.BelridorParent).GetSwitchLegControllers())
                        {
                            //filter out _unassigned_ leg controller _orphans_ 
                            if (leg.AssignedSwitchLeg != null)
                            {
                                legObjects.Add(leg.AssignedSwitchLeg);
                            }
                        }
                    }
                }
            }

            return legObjects;
        }

        /// <summary>
        /// Returns a list of area assignable objects that have loads
        /// that are in the same switching loop as this button group.
        /// </summary>
        public AssignableObjectList GetFilteredAreaAssignableObjectList()
        {
            // A null result and an empty result both give an empty list.
            ArrayList legObjects = GetSwitchLegsInCSDAssignedLoop();
            AssignableObjectList listToReturn = new AssignableObjectList();

            if (legObjects == null || legObjects.Count == 0)
            {
                return listToReturn;
            }

            for (int i = 0; i < legObjects.Count; i++)
            {
                // Maps each leg to its area ancestor. For example, legs in areas A, A and B give
                // [A, B], in the order first seen.
                Area areaParent = (Area)(((SwitchLeg)legObjects[i]).GetAncestorObject(ObjectType.Area));

                //if list doesn't contain this area then add it
                if (!listToReturn.Contains(areaParent))
                {
                    listToReturn.Add(areaParent);
                }
            }

            return listToReturn;
        }
        /// <summary>
        /// Returns a list of zone assignable objects that have loads
        /// that are in the same switching loop as this button group.
        /// </summary>
        public AssignableObjectList GetFilteredZoneAssignableObjectList()
        {
            ArrayList legObjects = GetSwitchLegsInCSDAssignedLoop();
            AssignableObjectList listToReturn = new AssignableObjectList();

            if (legObjects == null || legObjects.Count == 0)
            {
                return listToReturn;
            }

            for (int i = 0; i < legObjects.Count; i++)
            {
                // Adds each leg's zone and leaves duplicates to `AssignableObjectList.Add`, which
                // skips a zone already present.
                listToReturn.Add(((SwitchLeg)legObjects[i]).AssociatedZone);
            }

            return listToReturn;
        }
        #endregion Internal
    }
}
