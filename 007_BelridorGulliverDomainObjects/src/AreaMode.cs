/*
 * Models an area's special lighting modes, night light and emergency. Each mode owns a lazily
 * fetched list of preset assignments (the objects it drives) and a list of override command
 * parameters that hold its levels. Instances come from Fetch or the reader-based loaders, which
 * check the delete manager and then the cache before building a concrete NightLightMode or
 * EmergencyMode from the stored mode type byte. Changing an override parameter pushes the new
 * values into every assignment through UpdateAllModeAssignments. In emergency mode, adding or
 * removing an assignment can also set a switch leg's night-light flag when the area's night light
 * mode mirrors the emergency lights.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Subclasses supply the mode type, a default name and their own serialised fields; everything
    /// else, including loading, assignment bookkeeping and parameter propagation, lives here.
    /// </summary>
    public abstract class AreaMode : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        /// <summary>
        /// Created and fetched on first use through ChildModeAssignments, so code inside this class
        /// should read that property rather than the field.
        /// </summary>
        private PresetAssignmentList childModeAssignments;
        protected abstract ModeType GetModeType();
        protected ModeType modeType;
        /// <summary>
        /// Holds this mode's override levels; every mode assignment is refreshed from it, and the
        /// public parameter events are forwarded to it.
        /// </summary>
        private AssignmentCommandParameterList<AreaMode> childOverrideParameters;
        /// <summary>
        /// Filled once, on first read of AvailableAreaModeTypes, and then reused.
        /// </summary>
        private static List<ObjectType> areModeTypes;

        protected abstract string GetDefaultName();
        protected abstract void WriteSpecificProperties(IWriter writer);

        #region Constructor Block

        /// <summary>
        /// Leaves modeType unset and adds no default parameters; used when building a mode from a
        /// database row in FetchAreaMode.
        /// </summary>
        protected AreaMode() : base()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AreaMode"/> class.
        /// </summary>
        /// <param name="objectType">The type of the object.</param>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        protected AreaMode(ObjectType objectType, string name, Area belridorParent)
           : base(objectType, name, belridorParent)
        {
            // Reads the subclass's mode type first, because
            // AddDefaultParametersToOverrideParameters chooses its defaults by ModeType.
            modeType = GetModeType();
            // The getter creates an empty list on first access, so a newly constructed mode always
            // gets its default levels here.
            if (ChildOverrideParameters.Count == 0)
            {
                AddDefaultParametersToOverrideParameters();
            }
        }

        #endregion

        /// <summary>
        /// Gets the type of the mode.
        /// </summary>
        /// <value>The type of the mode.</value>
        public ModeType ModeType
        {
            get { return modeType; }
        }

        /// <summary>
        /// A list of PresetAssignment objects, which are
        /// contained in the AreaMode.
        /// </summary>
        /// <returns>Returns a read-only list of PresetAssignment objects
        /// that are the contained inside the AreaMode.</returns>
        public ReadOnlyCollection<PresetAssignment> GetModeAssignments()
        {
            return ChildModeAssignments.GetContents();
        }
        /// <summary>
        /// The first read creates the list and calls Fetch on it, so the assignments are loaded
        /// only when something first needs them.
        /// </summary>
        private PresetAssignmentList ChildModeAssignments
        {
            get
            {
                if (childModeAssignments == null)
                {
                    childModeAssignments = new PresetAssignmentList(this, "ChildNightLightModeAssignments");
                    childModeAssignments.Fetch();
                }
                return childModeAssignments;
            }
        }

        /// <summary>
        /// Determines whether the AreaMode contains a PresetAssignment
        /// whose AssignableObject is the assignableObjectToLookFor.
        /// </summary>
        /// <param name="assignableObject">The assignable object to look for.</param>
        /// <returns>
        /// true if the AreaMode contains a PresetAssignment whose
        /// assignableObject is the assignableObjectToLookFor, otherwise false.
        /// </returns>
        public bool ContainsAssignableObjectModeAssignment(IAssignableObject assignableObject)
        {
            // Compares references, so it only finds an assignment that holds this exact object
            // instance.
            foreach (PresetAssignment assignment in ChildModeAssignments)
            {
                if (assignment.AssignableObject == assignableObject)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the specified AreaModeAssignment from the
        /// button programming.
        /// </summary>
        /// <param name="assignableObject">The assignable object to remove.</param>
        /// <exception cref="BelridorInvalidArgumentException">
        /// This AreaModeAssignment is not a child of this AreaMode.
        /// </exception>
        public void RemoveAssignableObjectModeAssignment(IAssignableObject assignableObject)
        {
            // A null result means the object is not assigned to this mode, which is reported as an
            // invalid argument rather than ignored.
            PresetAssignment assignmentToRemove = GetModeAssignmentForAssignableObject(assignableObject);
            if (assignmentToRemove == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionAssignableObjectDoesNotExist);
            }
            assignmentToRemove.Delete();

            // Emergency-mode removals also clear the switch leg's night-light flag when night
            // lights follow emergency lights; see SetSwitchLegPropertyIfNecessary.
            if (ObjectType == ObjectType.EmergencyMode)
            {
                SetSwitchLegPropertyIfNecessary(assignableObject, false);
            }
        }

        /// <summary>
        /// Internal so that related domain classes can read the override list and replace it; the
        /// getter never returns null.
        /// </summary>
        internal AssignmentCommandParameterList<AreaMode> ChildOverrideParameters
        {
            get
            {
                if (childOverrideParameters == null)
                {
                    childOverrideParameters = new AssignmentCommandParameterList<AreaMode>(null, this);
                }
                return childOverrideParameters;
            }
            set
            {
                childOverrideParameters = value;
            }
        }
        /// <summary>
        /// Lists the object types a mode can have, used as the type filter for cache and
        /// delete-manager lookups; each read returns a new read-only wrapper over the same list.
        /// </summary>
        public static ReadOnlyCollection<ObjectType> AvailableAreaModeTypes
        {
            get
            {
                if (areModeTypes == null)
                {
                    areModeTypes = new List<ObjectType>();
                    areModeTypes.Add(ObjectType.NightLightMode);
                    areModeTypes.Add(ObjectType.EmergencyMode);
                }
                return areModeTypes.AsReadOnly();
            }
        }
        #region Implementation Methods
        /// <summary>
        /// DBs the fetch.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        protected static AreaMode DBFetch(uint id, IBelridorDataReader reader)
        {

            // Runs the stored procedure for one mode id and builds the mode from the first row;
            // the incoming reader argument is replaced by this query's reader.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreaMode"))
            {
                provider.Add("@InpAreaModeID", id);
                reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    return FetchAreaMode(reader);

                }
            }

            // Reached when the query returns no row for the id.
            return null;
        }

        /// <summary>
        /// Loads one mode by id. A mode already deleted in this session yields null. A cached
        /// instance is returned as is. Otherwise a null reader means a database query by id, and a
        /// non-null reader means the current row is used.
        /// </summary>
        private static AreaMode FetchInternal(uint id, IBelridorDataReader reader)
        {
            ReadOnlyCollection<ObjectType> typelist = AvailableAreaModeTypes;
            ObjectType[] types = typelist.ToArray();
            // The id is checked against both mode types because the caller does not know which
            // concrete type it belongs to.
            if (DeleteManager.IsContained(types, id))
            {
                return null;
            }
            AreaMode areaMode = (AreaMode)Cache.GetCache().Get(types, id);
            if (areaMode == null)
            {
                if (reader == null)
                {
                    areaMode = DBFetch(id, reader);
                }
                else
                {
                    areaMode = FetchAreaMode(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn(areaMode);
        }

        /// <summary>
        /// Chooses the concrete subclass from the AreaModeType column; for example, a stored value
        /// equal to ModeType.Emergency produces an EmergencyMode initialised from the same row.
        /// </summary>
        private static AreaMode FetchAreaMode(IBelridorDataReader reader)
        {
            AreaMode areaMode;

            switch ((ModeType)reader.GetByte("AreaModeType"))
            {
                case ModeType.NightLight:
                    areaMode = new NightLightMode();
                    ((NightLightMode)areaMode).InitializeFromDatabase(reader);
                    break;
                case ModeType.Emergency:
                    areaMode = new EmergencyMode();
                    ((EmergencyMode)areaMode).InitializeFromDatabase(reader);
                    break;
                // Any other stored mode type stops the load with an exception instead of returning
                // a partial object.
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidAreaModeType);
            }

            return areaMode;
        }
        /// <summary>
        /// The reader must be positioned on a row that has an AreaModeID column; that id is looked
        /// up in the cache before the row is used.
        /// </summary>
        internal static AreaMode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetAreaModeIdFromReader(reader), reader);
        }
        /// <summary>
        /// Fetch specified area mode by id.
        /// </summary>
        /// <param name="id">area mode Id</param>
        /// <returns></returns>
        public static AreaMode Fetch(uint id)
        {
            // Passing a null reader makes FetchInternal fall back to a database query by id.
            return FetchInternal(id, null);
        }
        /// <summary>
        /// Get Area Mode id from reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static uint GetAreaModeIdFromReader(IBelridorDataReader reader)
        {
            // Throws if the AreaModeID column is null, since Value is read on the nullable result.
            return reader.GetUInt32("AreaModeID").Value;
        }

        /// <summary>
        /// Deleting a mode deletes all of its preset assignments with it.
        /// </summary>
        protected override void DeleteDescendants()
        {
            ChildModeAssignments.DeleteAll();
        }

        /// <summary>
        /// Business rules run before the base class applies the change, so a failing rule stops the
        /// change from being applied.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        /// <summary>
        /// Registers this mode's id in the object-to-processor map used for transfer compilation.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ObjectToProcessorMap.Add(this.Id);
        }

        internal PresetAssignment GetModeAssignmentForAssignableObject(IAssignableObject assignableObjectToLookFor)
        {
            return ChildModeAssignments.GetPresetAssignmentForAssignableObject(assignableObjectToLookFor);
        }

        /// <summary>
        /// adding the default parameters and changelight to the table as we need these values while assigning levellights and channel levels
        /// to a load or a dimming group.
        /// </summary>
        private void AddDefaultParametersToOverrideParameters()
        {
            // Picks the singleton default-level list for the mode type; for a night light mode,
            // each entry in DefaultNightlightLevelsList becomes one override parameter with the
            // same type and value.
            List<ControlCommandParameterValue> parametersToAdd;
            switch (this.ModeType)
            {
                case ModeType.NightLight:
                    parametersToAdd = DefaultNightlightLevels.Instance.DefaultNightlightLevelsList;
                    break;
                case ModeType.Emergency:
                    parametersToAdd = DefaultEmergencyLevels.Instance.DefaultEmergencyLevelList;
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionInvalidAreaModeType);
            }
            // Entries are set one by one, so if two defaults share a parameter type, the later
            // value is the one the list keeps.
            foreach (ControlCommandParameterValue parameter in parametersToAdd)
            {
                this.ChildOverrideParameters.SetAssignmentCommandParameter(parameter.ParameterType, parameter.ParameterValue.Value);
            }
        }

        /// <summary>
        /// Updates the override parameters and then all mode assignments.
        /// </summary>
        /// <param name="assignmentCommandParameterList"></param>
        internal void UpdateOverrideParametersAndModeAssignments(ReadOnlyCollection<AssignmentCommandParameter> assignmentCommandParameterList)
        {
            // Parameters are updated before the assignments so that each assignment reads the new
            // values.
            this.ChildOverrideParameters.UpdateAllAssignmentCommandParametersInList(assignmentCommandParameterList);
            this.UpdateAllModeAssignments();
        }

        /// <summary>
        /// This will actually update the parameters of all the mode assignments. Its a call made to update the GUI.
        /// </summary>
        public void UpdateAllModeAssignments()
        {
            // Copies the current override values into every assignment; this is the shared step
            // after any change to the override parameters.
            foreach (PresetAssignment modeAssignment in this.ChildModeAssignments)
            {
                modeAssignment.UpdateParametersWithOverrideValues<AreaMode>(this.ChildOverrideParameters);
            }
        }

        /// <summary>
        /// this will set the child override parameter and, if it already existed, will also update all the mode assignments parameters.
        /// workflow is to call this method from the other properties where the control command parameter value needs to be updated.
        /// </summary>
        /// <param name="parameter"></param>
        public void SetChildOverrideParameter(ControlCommandParameterValue parameter)
        {
            // Looked up before setting so that the code can tell afterwards whether the parameter
            // already existed.
            AssignmentCommandParameter existingDevice = this.ChildOverrideParameters.GetAssignmentCommandParameter(parameter.ParameterType);

            this.SetAssignmentCommandParameter(parameter.ParameterType, parameter.ParameterValue.Value);

            // Only a changed existing parameter triggers the refresh; adding a parameter for the
            // first time leaves the assignments as they are.
            if (existingDevice != null)
            {
                this.UpdateAllModeAssignments();
            }
        }

        /// <summary>
        /// clears all mode assignments
        /// </summary>
        protected void ClearAllModeAssignments()
        {
            // Clears the mode through the assigned switch legs rather than deleting assignments
            // directly, and casts every assignable object to SwitchLeg. Each loop ends only once
            // the property change on the last switch leg has emptied the assignment list.
            switch (this.ModeType)
            {
                case ModeType.NightLight:
                    while (this.ChildModeAssignments.Count > 0)
                    {
                        ((SwitchLeg)this.ChildModeAssignments[ this.ChildModeAssignments.Count - 1].AssignableObject).IsNightLight = false;
                    }
                    break;
                case ModeType.Emergency:
                    while (this.ChildModeAssignments.Count > 0)
                    {
                        ((SwitchLeg)this.ChildModeAssignments[ this.ChildModeAssignments.Count - 1].AssignableObject).EmergencyModeType = EmergencyModeType.Normal;
                    }
                    break;
            }
        }

        /// <summary>
        /// Validate if an object of specified type is the correct type for this mode, If so add a reference of that
        /// object to this mode, else throw an invalid argument exception.
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <param name="assignableObject"></param>
        /// <returns></returns>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, IAssignableObject assignableObject)
        {
            // Only preset assignments can be added to a mode; any other child type is rejected
            // with an exception.
            if (childObjectType == ObjectType.PresetAssignment)
            {
                return ChildModeAssignments.AddNew(assignableObject);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.WrongObjectTypeBeingSnapped, typeof(AreaMode).ToString());
            }
        }

        /// <summary>
        /// Generic method to add a new mode assignment
        /// </summary>
        /// <param name="assignableObject"></param>
        /// <returns>The PresetAssignment object that was added.</returns>
        /// <exception cref="BelridorException">
        /// - cannot add 2 presetAssignmnet with same assignableObject(load/KPBTG)</exception>
        protected virtual PresetAssignment AddNewModeAssignment(IAssignableObject assignableObject)
        {
            // The duplicate check runs first, so an object already assigned raises an exception
            // instead of a second assignment being added.
            if (!ContainsAssignableObjectModeAssignment(assignableObject))
            {
                // The addition goes through the command framework; the command's result is cast to
                // AreaMode and its list is read below.
                AreaMode areaMode=(AreaMode)((ICommand)new AddNewPresetChildPresetAssignmentCommand(this, assignableObject)).Execute();
                // For emergency modes this also sets the switch leg's night-light flag when the
                // area's night light mode mirrors emergency lights.
                if (ObjectType == ObjectType.EmergencyMode)
                {
                    SetSwitchLegPropertyIfNecessary(assignableObject, true);
                }
                // Returns the last entry in the list, which is the newly added assignment if the
                // command appends to the end.
                return areaMode.ChildModeAssignments[areaMode.ChildModeAssignments.Count - 1];
            }
            else
            {
                throw new BelridorException(I18NStringKey.AssignableObjectAlreadyExists);
            }

        }

        /// <summary>
        /// Changes anything only when the parent area has a night light mode, that mode has
        /// SetNightLightsToSameAsEmergencyLights set, and the object is a switch leg. Passing true
        /// sets IsNightLight on add; passing false clears it on remove.
        /// </summary>
        private void SetSwitchLegPropertyIfNecessary(IAssignableObject assignableObject, bool valueToSetTo)
        {
            // Assumes the mode's parent is an Area, as the constructor requires.
            NightLightMode nightLightMode = ((Area)BelridorParent).NightLightMode;
            if (nightLightMode != null
                    && nightLightMode.SetNightLightsToSameAsEmergencyLights
                        && ((ProjectDomainObjectBase)assignableObject).ObjectType == ObjectType.SwitchLeg)
            {
                ((SwitchLeg)assignableObject).IsNightLight = valueToSetTo;
            }
        }

        /// <summary>
        /// Routes the move through MoveChildCommand, which in turn reaches MoveChildInternal.
        /// </summary>
        public void MoveAreaModePresetAssignment(PresetAssignment child)
        {
            ((ICommand)new MoveChildCommand(this, child)).Execute();
        }

        /// <summary>
        /// Core functionality of moving the Child AreaModeAssignment object to the Parent AreaMode list
        /// </summary>
        /// <param name="child"></param>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Only preset assignments can be moved into a mode; the moved object is appended to
            // this mode's assignment list.
            if (child.ObjectType == ObjectType.PresetAssignment)
            {
                ChildModeAssignments.Add((PresetAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.WrongObjectTypeBeingSnapped, typeof(EmergencyMode).ToString());
            }
        }

        /// <summary>
        /// Write the share properties of a AreaMode to writer. This is a
        /// sealed method.
        /// </summary>
        /// <param name="writer">Writer for this AreaMode.</param>
        internal sealed override void WriteProperties(IWriter writer)
        {
            // The id is written even for a deleted mode, so a deleted object can still be
            // identified when saved.
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Must run before TemplateID is written, because it sets that value from the
                // parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", ObjectType);
                writer.Write("Name", Name);
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ModeType", (byte)ModeType);
                // The first two parameters are written as calculated values and the next two as
                // plain stored values.
                writer.Write("AssignmentCommandParameter1", ChildOverrideParameters.GetCalculatedAssignmentCommandParamterValue(0));
                writer.Write("AssignmentCommandParameter2", ChildOverrideParameters.GetCalculatedAssignmentCommandParamterValue(1));
                writer.Write("AssignmentCommandParameter3", ChildOverrideParameters.GetAssignmentCommandParamterValue(2));
                writer.Write("AssignmentCommandParameter4", ChildOverrideParameters.GetAssignmentCommandParamterValue(3));
                // Twice the parameter count; for example, four parameters write 8. Convert.ToByte
                // throws an overflow exception once the count goes above 127.
                writer.Write("AssignmentParameterData", Convert.ToByte((ChildOverrideParameters.Count * 2)));
                // Writes one parameter type entry per override parameter, in list order.
                foreach (AssignmentCommandParameter parameter in ChildOverrideParameters.GetReadOnlyAssignmentCommandParameters())
                {
                    writer.Write("AssignmentCommandParameterType", (ushort)parameter.ParameterType);
                }
                writer.Write("AssignmentCommandParameter", ChildOverrideParameters.ToString());
                // Subclass fields are written last, after all the shared ones.
                WriteSpecificProperties(writer);
            }
        }

        /// <summary>
        /// Reads every row of every result set, so a single multi-result query can load all modes;
        /// rows already in the cache return the cached instance.
        /// </summary>
        public static void LoadAllObjectsFromDB(ObjectType objectType, IBelridorDataReader reader)
        {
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

        /// <summary>
        /// Add this child to the AreaMode child list.
        /// </summary>
        /// <param name="child">This area mode child</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Unlike MoveChildInternal, this adds a child that is being loaded from storage into
            // the assignment list.
            if (child.ObjectType == ObjectType.PresetAssignment)
            {
                ChildModeAssignments.LoadItem((PresetAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.WrongObjectTypeBeingSnapped, typeof(AreaMode).ToString());
            }
        }

        /// <summary>
        /// Sets the value directly; unlike SetChildOverrideParameter, it does not refresh the mode
        /// assignments.
        /// </summary>
        public void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue)
        { 
            this.ChildOverrideParameters.SetAssignmentCommandParameter(parameterType, parameterValue);
        }

        public AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType parameterType)
        {
            return this.ChildOverrideParameters.GetAssignmentCommandParameter(parameterType); 
        }

        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandPropertyChanged(AssignmentCommandParameter assignmentCommandParameter)
        {
            // A parameter change marks the mode dirty before the notification is forwarded, so
            // subscribers see it already marked.
            MarkDirty(false);
            ((IAssignmentCommandParameterOwner)this.ChildOverrideParameters).RaiseAssignmentCommandPropertyChanged(assignmentCommandParameter);
        }
        /// <summary>
        /// Handlers are attached to the override parameter list itself; subscribing creates that
        /// list if it does not exist yet.
        /// </summary>
        public event AssignmentCommandParameterChangedEventHandler AssignmentCommandParameterChanged
        {
            add
            {
                this.ChildOverrideParameters.AssignmentCommandParameterChanged += value;
            }
            remove
            {
                this.ChildOverrideParameters.AssignmentCommandParameterChanged -= value;
            }
        }
        /// <summary>
        /// Forwards the list-cleared notification to the override parameter list, which raises the
        /// matching event below.
        /// </summary>
        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandParameterListCleared()
        {
            ((IAssignmentCommandParameterOwner)this.ChildOverrideParameters).RaiseAssignmentCommandParameterListCleared();
        }

        public event EventHandler AssignmentCommandParameterListCleared
        {
            add
            {
                this.ChildOverrideParameters.AssignmentCommandParameterListCleared += value;
            }
            remove
            {
                this.ChildOverrideParameters.AssignmentCommandParameterListCleared -= value;
            }
        }
        #endregion
    }
}
