/*
 * Represents one state of a variable and manages its links to conditional states and sensor modes.
 * Instances come from FetchInternal, which returns the cached object when there is one, or else
 * loads it from a reader row or by stored procedure. InitializeFromDatabase then registers the
 * loaded state in the cache. Both association lists are filled lazily and put the dirty flag back
 * afterwards, so reading them never makes the state look changed. Assign and unassign go through
 * item commands, loading from the database fills the lists directly, and deleting a state deletes
 * its conditional states first.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class VariableState : ConditionDomainObjectBase
    {
        private AssociationList<ConditionalState, VariableState>
            associatedConditionalStates;
        private AssociationList<SensorMode, VariableState> assignedSensorModes;
        internal AssociationBase<ConditionalState, VariableState>.UnassignObjectMethod
            UnAssignConditionalStateCallBack;

        /// <summary>
        /// Registers the business rules for the type once, before its first use. Names must be
        /// unique, and a rule named for the last two states of a variable is attached to
        /// DeleteCommand. Each rule has its own message key.
        /// </summary>
        static VariableState()
        {
            UniqueName.Create(typeof(VariableState), "Name", I18NStringKey.ITEM_WITH_THE_SAME_NAME_CANT_BE_ADDED);
            CannotDeleteLastTwoVariableStateInVariable.Create(typeof(DeleteCommand), typeof(VariableState),
                                                    I18NStringKey.LAST_VARIABLE_STATE_CANT_BE_DELETED);
            
        }

        /// <summary>
        /// FetchInternal uses this constructor for states that come from the database. Apart from
        /// the type tag, every value is filled in afterwards by DBFetch or InitializeFromDatabase.
        /// </summary>
        protected VariableState()
        {
            ObjectType = ObjectType.VariableState;
        }

        /// <summary>
        /// Used by Create for a new state that has no database row yet.
        /// </summary>
        protected VariableState(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.VariableState, name, belridorParent)
        {
        }

        #region Properties

        /// <summary>
        /// The list is built and filled on first access, so a state that is never asked for its
        /// conditional states never runs that query.
        /// </summary>
        private AssociationList<ConditionalState, VariableState> AssociatedConditionalStates
        {
            get
            {
                if (associatedConditionalStates == null)
                {
                    FetchConditionalStatesForThisVariableState();
                }
                return associatedConditionalStates;
            }
        }

        /// <summary>
        /// Gets the Variable state number.
        /// </summary>
        /// <value>The Variable state number.</value>
        public uint VariableStateNumber
        {
            // The number is the sort order itself, so moving a state changes its number. For
            // example, a sort order of 2 gives state number 2. OnSortOrderChanged raises
            // VariableStateNumber for this reason.
            get { return (uint)SortOrder; }
        }

        #endregion // Properties

        #region Fetch

        #region FetchInternal

        private static VariableState FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id held by the delete manager yields null rather than an object, so callers of
            // Fetch and CreateNewIfNotInCacheElseReturnCachedVersion must allow for a missing
            // state.
            if (DeleteManager.IsContained(ObjectType.VariableState, id))
            {
                return default(VariableState);
            }

            // On a cache hit neither the reader nor the database is used, so the reader's row is
            // ignored for states already in memory.
            VariableState variableState = Cache.GetCache().Get(ObjectType.VariableState, id) as VariableState;

            if (variableState == null)
            {
                variableState = new VariableState();

                // Without a reader the state loads itself by id. With a reader, the current row is
                // used and no extra query runs.
                if (reader == null)
                {
                    variableState.DBFetch(id);
                }
                else
                {
                    variableState.InitializeFromDatabase(reader);
                }
            }
            // Cached and newly loaded states both pass through ValidateAndReturn before they are
            // handed out.
            return ValidateAndReturn(variableState);
        }

        #endregion // FetchInternal

        #region FetchConditionalStatesForThisVariableState

        private void FetchConditionalStatesForThisVariableState()
        {
            bool havechanged = false;
            // The event and dirty flags are saved first, because loading links must neither raise
            // events nor leave the state marked as changed.
            bool isSuppressed = SuppressEvent;
            SuppressEvent = true;

            havechanged = IsDirty;

            // The field is set before any rows load. LoadItemInternal's read of
            // AssociatedConditionalStates therefore finds the list and does not start this fetch
            // again.
            associatedConditionalStates =
                new AssociationList<ConditionalState, VariableState>(
                this, StringListDataElementNames.AssociatedConditionalStates);

            // A state without a database row has no stored links, so its new list stays empty.
            if (!IsNew)
            {
                using (IDBProvider provider =
                    DataAccessManager.NewProjectProvider(StoreProceduresNames.SelectCSAssignedToVariableState))
                {
                    provider.Add("@VariableStateObjectID", Id);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        ConditionalState cs = ConditionalState.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Rows that resolve to null are skipped rather than loaded.
                        if (cs != null)
                        {
                            LoadItemInternal(cs);
                        }
                    }
                }
            }

            // Only a state that was clean before the load is marked clean again, so unsaved
            // changes made earlier are kept.
            if (!havechanged)
            {
                MarkClean();
            }

            // The earlier suppression setting is restored rather than cleared, so a caller that
            // had events suppressed keeps them suppressed.
            SuppressEvent = isSuppressed;
        }

        #endregion // FetchConditionalStatesForThisVariableState

        internal static VariableState Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // The state is not cached, not added to any list and not written.
            // VariableStateList.AddNew and InsertNew are what add it to a variable's list.
            VariableState newVariableState = new VariableState(name, belridorParent);
            return newVariableState;
        }

        internal static VariableState CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            VariableState variableState;
            // The id is read from the current row first, so the reader must already be positioned
            // on a row that has a VariableStateID column.
            return variableState = FetchInternal(GetVariableStateIdFromReader(reader), reader);
        }

        public static VariableState Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetVariableStateIdFromReader(IBelridorDataReader reader)
        {
            // A null VariableStateID makes Value throw, so every row passed in must carry an id.
            return reader.GetUInt32("VariableStateID").Value;
        }

        protected virtual void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoreProceduresNames.SelectVariableState))
            {
                provider.Add("@InpVariableStateID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                // If no row comes back, the state stays uninitialised and is not added to the
                // cache.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion // Fetch

        #region DeleteInternal

        /// <summary>
        /// There is nothing to cascade here. Linked conditional states are deleted in
        /// DeleteInternal instead.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        protected override void DeleteInternal()
        {
            // Before anything is deleted, PresetAssignment is given the parent, the
            // EnableVariableState command type, the VariableStateFrameForVariable parameter type
            // and this state's id.
            PresetAssignment.HookPropertyChangeOfParametersOfAssignableObject(BelridorParent,
                                                                              AssignmentCommandType.EnableVariableState,
                                                                              AssignmentCommandParameterType.VariableStateFrameForVariable,
                                                                              (int)Id);

            // These items should not be assigned to VS .... BUT LOGICAL ENTITIES CAN BE.
            // EG: SERIES OF THIS ENTITES CAN BE PLACED AS IF-ELSE SERIES GROUP, 
            // IF-ELSE SERIES GROUP CAN THEN BE ASSIGNEDVARIABLE STATE... So assigned as grandchild
            // item - Check Root.
            List<ConditionalState> conditionalStates = new List<ConditionalState>();
            // The contents are copied to a separate list first, so each Delete runs against a
            // fixed snapshot rather than against the association list itself.
            conditionalStates.AddRange(AssociatedConditionalStates.GetContents());
            foreach (ConditionalState associatedConditionalState in conditionalStates)
            {
                associatedConditionalState.Delete();
            }

            // The base deletion runs last, after the linked conditional states are gone.
            base.DeleteInternal();
        }

        #endregion

        #region InitializeFromDatabase
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are set directly with events suppressed, so loading raises no change
            // notifications.
            SuppressEvent = true;

            id = GetVariableStateIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32(StringListDataElementNames.WhereUsedId);
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString(StringListDataElementNames.Name);
            databaseRevision = reader.GetNotNullUInt16(StringListDataElementNames.DatabaseRevision);
            sortOrder = reader.GetNotNullInt32(StringListDataElementNames.SortOrder);
            needsTransfer = reader.GetBool(StringListDataElementNames.NeedsTransfer);

            // The parent is not loaded here. It is resolved through Variable.Fetch with the stored
            // parent id when it is first needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(StringListDataElementNames.ParentId), Variable.Fetch));

            MarkOld();

            SuppressEvent = false;

            // Caching happens only after every field is set, so later FetchInternal calls for this
            // id return this fully loaded instance.
            Cache.GetCache().Add(this);

            // The sensor mode list is created here with FetchAssignedSensorModes passed in as its
            // fetch method.
            CreateAssignedSensorModesList();
        }
        #endregion

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // The registered rules, such as the unique-name rule from the static constructor, are
            // checked against the proposed value before the base applies it.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #region Save

        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written. A deleted state writes only its id and NeedsTransfer.
            writer.Write(StringListDataElementNames.Id, Id);

            if (!IsDeleted)
            {
                writer.Write(StringListDataElementNames.WhereUsedId, GetWhereUsedId());
                writer.Write(StringListDataElementNames.ObjectType, (ushort)ObjectType);
                writer.Write(StringListDataElementNames.ParentId, BelridorParent.Id);
                writer.Write(StringListDataElementNames.ParentType, (ushort)BelridorParent.ObjectType);

                #region VALIDATE DESIGNREVISION
                //Get design Revision
                ushort designRevision = 1;
                // The design revision is always written as 1.
                writer.Write(StringListDataElementNames.DesignRevision, designRevision);
                #endregion

                writer.Write(StringListDataElementNames.DatabaseRevision, DatabaseRevision);
                writer.Write(StringListDataElementNames.SortOrder, SortOrder);
                writer.Write(StringListDataElementNames.Name, Name);
            }

            writer.Write(StringListDataElementNames.NeedsTransfer, NeedsTransfer);
        }

        #endregion

        #region Static Immutable Data

        /// <summary>
        /// Loads the immutable data from DB.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected before any result set is read.
            if(reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NULL_OR_NEGATIVE_ERROR, new object[]{"reader"});
            }
    
            // Every result set is walked, not just the first. Each row is resolved through the
            // cache, so states already in memory stay as they are and ids pending deletion are
            // skipped.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

            } while (reader.NextResult());

        }

        #endregion

        #region Properties Changed

        /// <summary>
        /// Perform required operations after property name changed
        /// Called once PropertyChange event is raised
        /// </summary>
        protected override void OnNameChanged()
        {
            // The view model is told that VariableStateName changed, and the state is marked
            // dirty, before the base handling runs.
            base.RaisePropertyChangeAndMarkDirty(ViewModelPropertyName.VariableStateName);
            base.OnNameChanged();
        }

        /// <summary>
        /// perfrom necessary operations once property sortOrder changed
        /// </summary>
        protected override void OnSortOrderChanged()
        {
            // A new sort order means a new VariableStateNumber, so that is the property raised to
            // the view model.
            base.RaisePropertyChangeAndMarkDirty(ViewModelPropertyName.VariableStateNumber);
            base.OnSortOrderChanged();
        }

        #endregion // Properties Changed
        #region Associate/Unassociate ALL Conditional objects

        /// <summary>
        /// Loads the Conditional object.
        /// </summary>
        /// <param name="child">The device.</param>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            // Loading fills the lists from stored links, whereas AssignItemInternal adds a new
            // link. Any type other than a conditional state or sensor mode throws.
            switch (child.ObjectType)
            {
                case ObjectType.ConditionalState:
                    AssociatedConditionalStates.LoadItem((ConditionalState)child);
                    break;
                case ObjectType.SensorMode:
                    AssignedSensorModes.LoadItem((SensorMode)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_TYPE_EXCEPTION,
                                                         new object[] { typeof(VariableState).ToString() });
            }
        }

        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            // Records a new link through the matching list's AddItem. Any other object type
            // throws.
            switch (itemToAssign.ObjectType)
            {
                case ObjectType.ConditionalState:
                    AssociatedConditionalStates.AddItem((ConditionalState)itemToAssign);
                    break;
                case ObjectType.SensorMode:
                    AssignedSensorModes.AddItem((SensorMode)itemToAssign);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_TYPE_EXCEPTION,
                                                         new object[] { typeof(VariableState).ToString() });
            }
        }
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            // Removes only the link. The conditional state or sensor mode itself is not deleted
            // here.
            switch (itemToUnassign.ObjectType)
            {
                case ObjectType.ConditionalState:
                    AssociatedConditionalStates.RemoveItem((ConditionalState)itemToUnassign);
                    break;
                case ObjectType.SensorMode:
                    AssignedSensorModes.RemoveItem((SensorMode)itemToUnassign);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_TYPE_EXCEPTION,
                                                         new object[] { typeof(VariableState).ToString() });
            }
        }
        internal void AssignConditionalState(ConditionalState conditionalState)
        {
            // The link is made by executing AssignItemCommand rather than by calling
            // AssignItemInternal directly.
            AssignItemCommand assignCommand = new AssignItemCommand(this, conditionalState);
            assignCommand.Execute();
        }
        internal void AssignSensorMode(SensorMode sensorMode)
        {
            AssignItemCommand assignCommand = new AssignItemCommand(this, sensorMode);
            assignCommand.Execute();
        }
        public void UnAssignConditionalState(ConditionalState conditionalState)
        {
            // Unassigns through a command and then deletes the conditional state, so it does not
            // outlive its link. UnAssignConditionalStateWithOutDelete keeps the conditional state
            // instead.
            UnassignItemCommand unassignCommand = new UnassignItemCommand(this, conditionalState);
            unassignCommand.Execute();
            conditionalState.Delete();
        }

        public void UnAssignConditionalStateWithOutDelete(ConditionalState conditionalState)
        {
            UnassignItemCommand unassignCommand = new UnassignItemCommand(this, conditionalState);
            unassignCommand.Execute();
        }
        public ReadOnlyCollection<ConditionalState> GetAssignedConditionalState()
        {
            // The first read triggers the lazy fetch of conditional states through
            // AssociatedConditionalStates.
            return AssociatedConditionalStates.GetContents();
        }

        internal override void LoadItemInternal(DomainObjectBase child)
        {
            // This overload accepts only conditional states. A sensor mode passed as a
            // DomainObjectBase throws here, unlike with the ProjectDomainObjectBase overload.
            if (child.ObjectType == ObjectType.ConditionalState)
            {
                AssociatedConditionalStates.LoadItem((ConditionalState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_TYPE_EXCEPTION,
                                                         new object[] { typeof(VariableState).ToString() });
            }
        }
        #endregion

        #region Variable State Business Rule Stuff

        public bool HasAssignedSensorMode
        {
            get
            {
                // Counts the observable contents of the sensor mode list, creating that list first
                // if it does not exist yet.
                return ObservableSensorModes.Count > 0;
            }
        }

        public BelridorObservableReadOnlyCollection<SensorMode> ObservableSensorModes
        {
            get
            {
                return AssignedSensorModes.GetObservableContents();
            }
        }

        private AssociationList<SensorMode, VariableState> AssignedSensorModes
        {
            get
            {
                // A state made by Create never went through InitializeFromDatabase, so its list is
                // built here on first access instead.
                if (assignedSensorModes == null)
                {
                    CreateAssignedSensorModesList();
                }

                return assignedSensorModes;
            }
        }

        public void UnassignSensorMode(SensorMode sensorMode)
        {
            UnassignItemCommand unassignCommand = new UnassignItemCommand(this, sensorMode);
            // Removes only the link. The sensor mode itself is not deleted.
            unassignCommand.Execute();
        }

        private void CreateAssignedSensorModesList()
        {
            assignedSensorModes
                = new AssociationList<SensorMode, VariableState>(
                this, StringListDataElementNames.SensorModes, FetchAssignedSensorModes);
        }

        private void FetchAssignedSensorModes()
        {
            bool havechanged = false;
            // Uses the same guard as the conditional state fetch: events are switched off, the
            // dirty flag is saved, and both are put back at the end.
            bool isSuppressed = SuppressEvent;
            SuppressEvent = true;
            havechanged = IsDirty;

            // A new state has no stored sensor modes, so no query runs.
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoreProceduresNames.SelectModeForVariableState))
                {
                    provider.Add("@stateId", Id);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        // Only the mode id is taken from the row, and each mode is then fetched
                        // separately by that id. Null results are skipped.
                        SensorMode mode = SensorMode.Fetch(reader.GetNotNullUInt32(StringListDataElementNames.SensorModeId));
                        if (mode != null)
                        {
                            LoadItemInternal(mode);
                        }
                    }
                }
            }

            // The state is marked clean only if it was clean before, so earlier unsaved changes
            // survive the load.
            if (!havechanged)
            {
                MarkClean();
            }

            SuppressEvent = isSuppressed;
        }

        #endregion        
    }
}
