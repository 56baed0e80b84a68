/*
 * Models a trigger, owned by either an advanced programming model or a conditional action, that
 * holds an ordered list of actions loaded lazily from the project database on first use. Instances
 * are served from the shared cache when present; otherwise they are built from a database row, and
 * building one registers it in the cache. The public add and move methods run command objects
 * whose Execute returns this trigger, while the internal methods change the action list directly.
 * Copying reuses or creates a trigger under the target parent, pastes the actions into it, and
 * records the source-to-copy pair for the later association pass.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class defines an object of Trigger, defined by LEAP.
    ///  spec of Trigger see Trigger.pdf
    /// </summary>
    ///
    public class Trigger : ProjectDomainObjectBase
    {
        /// <summary>
        /// Set by the constructor or read from the database row; nothing in this class changes it
        /// afterwards, and it decides the paste target and the delete behaviour.
        /// </summary>
        private TriggerType triggerType;
        /// <summary>
        /// Backing field for ChildActions; it stays null until first accessed, so a trigger that is
        /// never asked for its actions never queries them.
        /// </summary>
        private ActionList childActions;
        /// <summary>
        /// These integers are cast to I18NStringKey and passed to the exception constructors as
        /// message keys.
        /// </summary>
        private const int ChildObjectTypeNotSupportedError = 369;
        private const int ObjectTypeNotValidParentForTriggerError = 20356;
        private const int InvalidArgumentError = 722;
        private const string TriggerName = "Trigger";

        #region Constructors

        /// <summary>
        /// The no-arg constructor for the class (without event validation)
        /// </summary>
        protected Trigger()
        {
            ObjectType = ObjectType.Trigger;
        }

        /// <summary>
        /// The constructor for the class (with event validation)
        /// </summary>
        protected Trigger(ProjectDomainObjectBase belridorParent, TriggerType triggerType)
            : base(ObjectType.Trigger, TriggerName, belridorParent)
        {
            this.triggerType = triggerType;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The type of trigger
        /// </summary>
        public TriggerType TriggerType
        {
            get
            {
                return this.triggerType;
            }
        }

        /// <summary>
        /// The first access builds the list with this trigger as its owner and fetches it at once.
        /// Every method below that touches actions therefore triggers that load, including
        /// DeleteDescendants and ClearChildActions.
        /// </summary>
        private ActionList ChildActions
        {
            get
            {
                if (this.childActions == null)
                {
                    this.childActions = new ActionList(this);
                    this.childActions.Fetch();
                }

                return this.childActions;
            }
        }

        #endregion Properties

        #region Fetch/Save/Delete

        /// <summary>
        /// Shared by Fetch, which passes no reader and queries the row by id, and by the
        /// reader-based path, which reuses a row already positioned by the caller.
        /// </summary>
        private static Trigger FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A trigger queued for deletion is reported as absent and returns null, even if it is
            // still held in the cache.
            if (DeleteManager.IsContained(ObjectType.Trigger, id))
            {
                return null;
            }

            // A cache hit skips the database entirely, so a cached instance wins over whatever the
            // reader row holds.
            var trigger = Cache.GetCache().Get(ObjectType.Trigger, id) as Trigger;
            if (trigger == null)
            {
                trigger = new Trigger();

                // Both branches end in InitializeFromDatabase, which adds the new object to the
                // cache, so a second request for the same id is a cache hit.
                if (reader == null)
                {
                    trigger.DBFetch(id);
                }
                else
                {
                    trigger.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(trigger);
        }

        /// <summary>
        /// Uses the validating constructor; the base receives the trigger object type, the fixed
        /// name and the parent.
        /// </summary>
        internal static Trigger Create(ProjectDomainObjectBase belridorParent, TriggerType triggerType)
        {
            return new Trigger(belridorParent, triggerType);
        }

        /// <summary>
        /// Creates a new Trigger(if it doesn't already exist in Cache) with
        /// values extracted from the given data reader.
        /// </summary>
        /// <param name="reader">An open data reader</param>
        /// <returns>A new data object or a data object from Cache.</returns>
        internal static Trigger CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id column is read first so that the cache can be checked before the rest of the
            // row is used.
            return FetchInternal(reader.GetUInt32("TriggerID").Value, reader);
        }

        /// <summary>
        /// Static Fetch function to fetch Trigger from the database
        /// </summary>
        /// <param name="id">Trigger ID to fetch from DB</param>
        /// <returns>Newly or cached fetched Trigger</returns>
        public static Trigger Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Called when the object is to be fetched from the database
        /// </summary>
        /// <param name="id">Trigger ID to fetch from DB</param>
        protected virtual void DBFetch(uint id)
        {
            // The connection is opened through a named query with the id as its only parameter. If
            // no row comes back, the object stays uninitialized and is not added to the cache.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Trigger"))
            {
                provider.Add("@InpTriggerID", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Set the parent of the object based upon the objectID specified.
        /// </summary>
        /// <param name="parentObjectType">The object type of the desired parent DomainObject.</param>
        /// <param name="parentID">The id of the desired parent DomainObject.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The parent is not fetched here: a lazy reference keeps the id and the matching Fetch
            // function, and loads the parent when it is first needed.
            switch (parentObjectType)
            {
                case ObjectType.AdvancedConditionalProgrammingModel:
                    SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProgrammingModel.Fetch));

                    break;

                case ObjectType.ConditionalAction:
                    SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ActionBase.Fetch));

                    break;

                default:
                    {
                        // InitializeFromDatabase has set SuppressEvent to true before calling this
                        // method, so it is reset here; otherwise the throw would leave events
                        // suppressed on this object.
                        SuppressEvent = false;
                        throw new BelridorInvalidArgumentException((I18NStringKey)ObjectTypeNotValidParentForTriggerError);
                    }
            }
        }

        /// <summary>
        /// Initializes the current object using the passed database reader
        /// </summary>
        /// <param name="reader">The open database reader to pull the data from</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled, so that loading is not reported
            // as a change. They are switched back on only after MarkOld.
            SuppressEvent = true;
            id = reader.GetUInt32("TriggerID").Value;
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // The where-used id is passed through SetWhereUsed rather than kept as a raw field.
            SetWhereUsed(whereUsedID);

            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The type is read here as an Int32 column, while WriteProperties writes it as a byte.
            // Both map to the same enum value.
            triggerType = (TriggerType)reader.GetInt32("TriggerType").Value;

            // The parent type column is cast to ObjectType; any type other than the two accepted
            // ones makes SetParent throw.
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentId"));

            name = TriggerName;

            // Marking the object as old records that it already exists in the database, before it
            // is published to the cache.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Delete child objects, used only for SQLite Implementation
        /// </summary>
        protected override void DeleteDescendants()
        {
            // The base class calls this to remove the actions along with the trigger.
            // ClearChildActions reuses it to empty the trigger while keeping the trigger itself.
            this.ChildActions.DeleteAll();
        }

        /// <summary>
        /// Move an action after a child input.
        /// </summary>
        internal override void MoveAfterInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            // Only conditional, execution and delay actions are repositioned here. Any other
            // child type falls through the switch with no change and no exception.
            switch (child.ObjectType)
            {
                case ObjectType.ConditionalAction:
                case ObjectType.ExecutionAction:
                case ObjectType.DelayAction:
                    {
                        this.ChildActions.InsertAfter(child as ActionBase, refChild as ActionBase);
                        break;
                    }
            }
        }

        /// <summary>
        /// Move an action before a child input.
        /// </summary>
        internal override void MoveBeforeInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ConditionalAction:
                case ObjectType.ExecutionAction:
                case ObjectType.DelayAction:
                    {
                        this.ChildActions.InsertBefore(child as ActionBase, refChild as ActionBase);
                        break;
                    }
            }
        }

        #endregion Fetch/Save/Delete

        #region Copy

        /// <summary>
        /// The target trigger is never created from scratch at the model level: the model's
        /// existing trigger of the same type receives the paste. For a conditional action, a true
        /// trigger reuses TrueTrigger and any other type calls AddFalseTrigger.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Trigger clonedTrigger = null;
            switch (parent.ObjectType)
            {
                // LINQ First throws InvalidOperationException if the target model has no trigger
                // with this trigger's type.
                case ObjectType.AdvancedConditionalProgrammingModel:
                    {
                        // We wouldn't want to copy a trigger to another trigger belonging to the same type at the AP level.
                        clonedTrigger = (parent as AdvancedConditionalProgrammingModel).ObservableTriggers.First(i => i.TriggerType == this.TriggerType);
                        break;
                    }

                case ObjectType.ConditionalAction:
                    {
                        ConditionalAction condAction = parent as ConditionalAction;

                        if (this.TriggerType == DomainObjects.TriggerType.True)
                        {
                            clonedTrigger = condAction.TrueTrigger;
                        }
                        else
                        {
                            clonedTrigger = condAction.AddFalseTrigger();
                        }

                        break;
                    }

                default:
                    {
                        throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
                    }
            }

            // Clearing goes through the target's ChildActions property, so the target's existing
            // actions are loaded before they are cleared.
            clonedTrigger.ChildActions.Clear(); // On Paste, we ignore what actions are inside the trigger.
            this.ChildActions.PasteAllIn(clonedTrigger);
            // The clipboard cache maps this source trigger to its copy.
            // TriggerList.CloneAssociations later checks for this key and processes only triggers
            // that were copied.
            ClipboardContext.Instance.Cache.Add(this, clonedTrigger);

            return clonedTrigger;
        }

        /// <summary>
        /// This function calls the appropriate clone on all subsequent levels of children.
        /// </summary>
        internal override void CloneAssociations()
        {
            this.ChildActions.CloneAssociations();
        }

        /// <summary>
        /// Registers this trigger with the processors that must receive its programming, starting
        /// from the ids of the owning advanced programming model.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // The cast assumes there is an advanced programming model ancestor; the result is used
            // without a null check.
            IEnumerable<uint> processorsToTransferTo = (this.GetAncestorObject(ObjectType.AdvancedConditionalProgrammingModel) as AdvancedConditionalProgrammingModel).ProcessorsToTransferToIds;

            // The action ids are merged only when the model has at least one processor and the
            // configured product type check returns false. Otherwise the single-id overload is
            // used.
            if (processorsToTransferTo.Count() > 0 && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                foreach (ActionBase action in ObservableActions)
                {
                    // Enumerable.Union keeps the model's ids first, in their order, and appends
                    // the new distinct ids from each action. For example, model {3, 5} with an
                    // action {5, 7} gives {3, 5, 7}.
                    processorsToTransferTo = processorsToTransferTo.Union(action.ProcessorsToTransferToIds);
                }

                // Passes the merged list and its first element. Because the model list is
                // non-empty here and comes first, that element is always the model's first id, 3
                // in the example above.
                ObjectToProcessorMap.Add(this, processorsToTransferTo.ToList(), processorsToTransferTo.First());
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        #endregion Copy

        #region Database Integrity Check

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        #endregion Database Integrity Check

        /// <summary>
        /// The parent's template ids are updated first, and only then does the base implementation
        /// run for this trigger. WriteProperties calls this just before writing the template
        /// fields.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            BelridorParent.SetTemplateIDBasedOnParent();

            //Get the base template Used ID
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Reports whether the trigger has real programming. Execution and delay actions always
        /// count; conditional actions count only when their Condition is not null. Three
        /// conditional actions with null conditions and no other actions give false.
        /// </summary>
        internal bool IsProgrammed()
        {
            bool actionAssigned = false;

            //Getting child actions
            ReadOnlyCollection<ActionBase> childAction = GetChildActions();

            //Getting executionactins
            var executionAction = (childAction.Where(p => p.ObjectType == ObjectType.ExecutionAction || p.ObjectType == ObjectType.DelayAction)).ToList();

            //Getting cond actions
            var condAction = (childAction.Where(q => q.ObjectType == ObjectType.ConditionalAction && (q as ConditionalAction).Condition != null)).ToList();
            if (executionAction.Count > 0 || condAction.Count > 0)
            {
                actionAssigned = true;
            }

            return actionAssigned;
        }

        #region Public

        /// <summary>
        /// Method to get the array of child actions in the trigger
        /// </summary>
        /// <returns>Array of child Actions</returns>
        public ReadOnlyCollection<ActionBase> GetChildActions()
        {
            return this.ChildActions.GetContents();
        }

        /// <summary>
        /// For Observable collection of ActionBase in Trigger.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ActionBase> ObservableActions
        {
            get
            {
                return this.ChildActions.GetObservableContents();
            }
        }

        /// <summary>
        /// Method to move an conditional or execution Action
        /// </summary>
        public void MoveAction(ActionBase child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Method to move an conditional or execution Action
        /// </summary>
        public void MoveAction(int index, ActionBase child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Method to move an condition or execution Action relative to  a sibling
        /// </summary>
        /// <param name="childToMove">child which needs to be moved</param>
        /// <param name="sibling">sibling before or after which the childToMove will be placed</param>
        /// <param name="moveBefore">bool indicating if the childToMove should be placed before or after the Sibling</param>
        public void MoveAction(ActionBase childToMove, ActionBase sibling, bool moveBefore)
        {
            new MoveBeforeOrAfterChildCommand(this, childToMove, sibling, moveBefore).Execute();
        }

        /// <summary>
        /// Method to add an new Conditional Action
        /// </summary>
        public ActionBase AddNewConditionalAction()
        {
            // The command's Execute result is cast back to Trigger, and the new action is read
            // from that trigger's list. Without an index it is taken as the last element; the
            // indexed overloads below read the given position instead.
            Trigger item = (Trigger)new AddNewChildCommand(this, ObjectType.ConditionalAction).Execute();
            return item.ChildActions[item.ChildActions.Count - 1];
        }

        /// <summary>
        /// Method to add an new Conditional Action at the specified position
        /// </summary>
        public ActionBase AddNewConditionalAction(int index)
        {
            Trigger trigger = (Trigger)new AddNewChildCommand(this, ObjectType.ConditionalAction, index).Execute();
            return trigger.ChildActions[index];
        }

        /// <summary>
        /// Method to Add a new execution action with preset type Preset
        /// </summary>
        public ActionBase AddNewExecutionAction(ExecutionType executionType, Preset assignedPreset)
        {
            Trigger item = (Trigger)new AddNewExecutionActionCommand(this, executionType, assignedPreset).Execute();
            return item.ChildActions[item.ChildActions.Count - 1];
        }

        /// <summary>
        /// Method to Add a new execution action to the trigger at index, with preset type Preset
        /// </summary>
        public ActionBase AddNewExecutionAction(ExecutionType executionType, Preset assignedPreset, int index)
        {
            Trigger item = (Trigger)new AddNewExecutionActionCommand(this, index, executionType, assignedPreset).Execute();
            return item.ChildActions[index];
        }

        /// <summary>
        /// Method to Add a new delay action
        /// </summary>
        public ActionBase AddNewDelayAction(uint delayTime)
        {
            Trigger item = (Trigger)new AddNewDelayActionCommand(this, delayTime).Execute();
            return item.ChildActions[item.ChildActions.Count - 1];
        }

        /// <summary>
        /// Method to Add DelayAction at the specified index
        /// </summary>
        public ActionBase AddNewDelayAction(uint delayTime, int index)
        {
            Trigger item = (Trigger)new AddNewDelayActionCommand(this, index, delayTime).Execute();
            return item.ChildActions[index];
        }

        /// <summary>
        /// Before a false trigger is removed on its own, its actions are moved to the true trigger
        /// of the same conditional action, each one appended to the end. When the whole trigger
        /// list is being cleared, this step is skipped.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (this.TriggerType == DomainObjects.TriggerType.False)
            {
                // The cast assumes ParentList is a TriggerList, which is how a conditional
                // action's triggers are held.
                if (!(ParentList as TriggerList).IsDeletingAll)
                {
                    // The count is read once before the loop, and each pass hands element 0 of the
                    // collection to MoveChildInternal on the true trigger.
                    ReadOnlyCollection<ActionBase> childs = (BelridorParent as ConditionalAction).FalseTrigger.GetChildActions();
                    int count = childs.Count;
                    for (int i = 0; i < count; i++)
                    {
                        (BelridorParent as ConditionalAction).TrueTrigger.MoveChildInternal(childs[0]);
                    }
                }
            }

            // The base deletion runs in both branches, after any actions have been moved.
            base.DeleteInternal();
        }

        /// <summary>
        /// Method to clear child objects
        /// </summary>
        public void ClearChildActions()
        {
            this.DeleteDescendants();
        }

        #endregion Public

        #region Internal

        /// <summary>
        /// These internal add methods work on the action list directly, without commands; the
        /// public methods above go through commands instead.
        /// </summary>
        internal ActionBase AddNewDelayActionInternal(uint delayTime)
        {
            return this.ChildActions.AddNewDelayAction(delayTime);
        }

        internal ActionBase AddNewDelayActionInternal(int index, uint delayTime)
        {
            return this.ChildActions.InsertNewDelayAction(index, delayTime);
        }

        internal ActionBase AddNewExecutionActionInternal(ExecutionType executionType, Preset assignedPreset)
        {
            return this.ChildActions.AddNewExecutionAction(executionType, assignedPreset);
        }

        internal ActionBase AddNewExecutionActionInternal(int index, ExecutionType executionType, Preset assignedPreset)
        {
            return this.ChildActions.InsertNewExecutionAction(index, executionType, assignedPreset);
        }

        /// <summary>
        /// For Flash loading, adding default.
        /// </summary>
        internal ActionBase AddNewExecutionAction(ExecutionType executionType)
        {
            return this.ChildActions.AddNewExecutionAction(executionType);
        }

        /// <summary>
        /// Adds the specified type action to the trigger
        /// </summary>
        /// <param name="childObjectType">Type of the object</param>
        /// <returns>The added action</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Conditional actions are the only child type accepted by the generic add path.
            // Execution and delay actions have their own typed methods, and any other type throws.
            switch (childObjectType)
            {
                case ObjectType.ConditionalAction:
                    {
                        return this.ChildActions.AddNewConditionalAction();
                    }

                default:
                    {
                        throw new BelridorInvalidArgumentException((I18NStringKey)ChildObjectTypeNotSupportedError, new object[] { typeof(Trigger).ToString() });
                    }
            }
        }

        /// <summary>
        /// Adds the specified type action to the trigger at the specified index
        /// </summary>
        /// <param name="childObjectType">Type of the object</param>
        /// <param name="index">The position of where to place the action</param>
        /// <returns>The added action</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.ConditionalAction:
                    {
                        return this.ChildActions.InsertNewConditionalAction(index);
                    }

                default:
                    {
                        throw new BelridorInvalidArgumentException((I18NStringKey)ChildObjectTypeNotSupportedError, new object[] { typeof(Trigger).ToString() });
                    }
            }
        }

        /// <summary>
        /// Adds a new conditional action to the trigger
        /// </summary>
        /// <returns>the newly added action</returns>
        internal ActionBase AddNewConditionalActionInternal()
        {
            return this.ChildActions.AddNewConditionalAction();
        }

        /// <summary>
        /// Adds a new conditional action at the specified position in the Trigger items
        /// </summary>
        /// <param name="index">The insert position</param>
        /// <returns>The newly added action</returns>
        internal ActionBase AddNewConditionalActionInternal(int index)
        {
            return this.ChildActions.InsertNewConditionalAction(index);
        }

        /// <summary>
        /// Moves the given action to end of childactions list
        /// </summary>
        /// <param name="child">action to add</param>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Appending here is the same path DeleteInternal uses to move a false trigger's
            // actions onto the true trigger.
            switch (child.ObjectType)
            {
                case ObjectType.ConditionalAction:
                case ObjectType.ExecutionAction:
                case ObjectType.DelayAction:
                    {
                        ChildActions.Add(child as ActionBase);
                        break;
                    }
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)ChildObjectTypeNotSupportedError, new object[] { typeof(Trigger).ToString() });
            }
        }

        /// <summary>
        /// Inserts the given action into the childactions list at the specified index
        /// </summary>
        /// <param name="child">action to insert</param>
        /// <param name="index">index to insert the action at</param>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ConditionalAction:
                case ObjectType.ExecutionAction:
                case ObjectType.DelayAction:
                    {
                        // The insert position is the caller's index; this method does not check
                        // it.
                        ChildActions.Insert(index, child as ActionBase);
                        break;
                    }
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)ChildObjectTypeNotSupportedError, new object[] { typeof(Trigger).ToString() });
            }
        }
        /// <summary>
        /// Reads every row of every result set the reader returns. The same reader is used by the
        /// cache check and by initialization.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected up front, using the reader parameter's name as the
                // message argument.
                throw new BelridorInvalidArgumentException((I18NStringKey)InvalidArgumentError, new object[] { nameof(reader) });
            }
            do
            {
                while (reader.Read())
                {
                    // The return value is not needed: a trigger built from a row adds itself to
                    // the cache in InitializeFromDatabase. Rows whose trigger is queued for
                    // deletion give null and are skipped.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Writes the persisted properties of the trigger
        /// </summary>
        /// <param name="writer">The writer to write the properties to</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written; for a deleted trigger it is the only property written.
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // The template ids are recalculated from the parent chain first, so the template
                // fields below reflect the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // The design revision is written as a fixed value rather than read from the
                // object.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", (int?)SortOrder);
                // The type is written as a byte; InitializeFromDatabase reads it back as an Int32
                // and casts it to the enum.
                writer.Write("TriggerType", (byte)this.TriggerType);
            }
        }

        /// <summary>
        /// Loads the given action into the childactions list
        /// </summary>
        /// <param name="child">action to load</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Uses LoadItem, the list's loading entry point, instead of Add, which
            // MoveChildInternal uses. It accepts the same three action types.
            switch (child.ObjectType)
            {
                case ObjectType.ConditionalAction:
                case ObjectType.ExecutionAction:
                case ObjectType.DelayAction:
                    {
                        ChildActions.LoadItem(child as ActionBase);
                        break;
                    }
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)ChildObjectTypeNotSupportedError, new object[] { typeof(Trigger).ToString() });
            }
        }

        #endregion Internal
    }
}
