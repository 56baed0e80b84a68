/*
 * Models one step of a sequence: how long it waits, what makes it advance, its indicator state and
 * the preset it applies. Steps are loaded from the database, served from the cache where possible,
 * and written back through WriteProperties. In a security-mode sequence every step listens to its
 * preset's list and to each assignment's property changes. Adding, removing or retyping an
 * assignment in one step is then copied to every other step and, for a Normal sequence, to the
 * terminate preset. While copying, the target step's list listener is taken off and put back
 * afterwards so the copy does not start another round of propagation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{

    /// <summary>
    /// Defines all the step type inside a sequence.
    /// </summary>
    public partial class SequenceStep : ConditionDomainObjectBase
    {
        #region Business Rules
        /// <summary>
        /// Runs once per type and registers the business rules for SequenceStep: names must be
        /// unique, and DeleteCommand is constrained both for the last or default steps and for
        /// steps of open-stop/close-stop sequences.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Most used base class")]
        static SequenceStep()
        {
            UniqueName.Create(typeof(SequenceStep), Property.Name, I18NStringKey.BRNameNotUnique);
            CannotDeleteLastOrDefaultStepsInSequence.Create(typeof(DeleteCommand), typeof(SequenceStep), I18NStringKey.BRCannotDeleteLastStepInSequence);
            RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence.Create(typeof(DeleteCommand), typeof(SequenceStep), I18NStringKey.BRCannotDeleteStepsInOpenStopCloseStopSequence);
        }
        #endregion business rules

        /// <summary>
        /// Protected so subclasses can read it; set through SetPropertyInternal at run time and
        /// directly from the reader during loading.
        /// </summary>
        protected uint nextStepTime = CONST_DEFAULT_NEXT_STEP_TIME;  // seconds
        /// <summary>
        /// Default wait of 240 seconds, i.e. four minutes, used when a step is created without a
        /// stored value.
        /// </summary>
        public const uint CONST_DEFAULT_NEXT_STEP_TIME = 240;  // seconds
        /// <summary>
        /// Every new step starts with the StepActive indicator state until it is set otherwise or
        /// loaded from the database.
        /// </summary>
        private LedState ledState = LedState.StepActive;
        /// <summary>
        /// PressAndTime is the default; the named constructor switches manual sequences to
        /// PressOnly.
        /// </summary>
        private SequenceStepNextActionType nextStepActionType = SequenceStepNextActionType.PressAndTime;
        /// <summary>
        /// Only read and written through CorrespondingProgrammingModel; this class never assigns it
        /// itself.
        /// </summary>
        private ProgrammingModel correspondingProgrammingModel;
        /// <summary>
        /// Created lazily by StepPresetContainer, so never read this field directly.
        /// </summary>
        private PresetContainer stepPresetContainer;

        /// <summary>
        /// Used by the cloning framework to create prototypes
        /// </summary>
        protected SequenceStep()
        {
            // Only the object type is set here; FetchSequenceStep builds steps this way and then
            // fills every field through InitializeFromDatabase.
            ObjectType = ObjectType.SequenceStep;
        }

        /// <summary>
        /// Used to create a new step within a sequence
        /// </summary>
        /// <param name="name">Name of the sequence step</param>
        /// <param name="belridorParent">The parent object the sequence step belongs to</param>
        protected SequenceStep(string name, Sequence belridorParent)
            : base(ObjectType.SequenceStep, name, belridorParent)
        {
            // Reading StepPresetContainer here creates the container, so the parent passed to the
            // base constructor must already be set for the listener choice to see the right
            // sequence type.
            this.StepPresetContainer.CreateNewLocalPreset();

            // A manual sequence has no timer to advance on, so its steps default to advancing on a
            // press only.
            if (((Sequence)this.BelridorParent).SequenceType.IsManualSequence())
            {
                this.nextStepActionType = SequenceStepNextActionType.PressOnly;
            }
        }

        #region properties
        /// <summary>
        /// Property to get the state of the NextStepOnTime
        /// </summary>
        public bool MoveToNextStepBasedOnTime
        {
            get
            {
                // True for PressAndTime and TimeOnly; PressOnly steps never advance on a timer.
                return (this.NextStepActionType == SequenceStepNextActionType.PressAndTime)
                    || (this.NextStepActionType == SequenceStepNextActionType.TimeOnly);
            }
        }

        /// <summary>
        /// Property to get or set the delay time in seconds for the step.
        /// The delay is the transition time from this step to the next one.
        /// </summary>
        public uint NextStepTime
        {
            // Value is in seconds.
            get { return this.nextStepTime; }
            // Goes through SetProperty so business-rule prevalidation and change notification in
            // SetPropertyInternal apply.
            set { this.SetProperty(Property.NextStepTime, value); }
        }

        public ushort StepNumber
        {
            // SortOrder is zero based and StepNumber one based, so SortOrder 0 gives step 1 and
            // SortOrder 4 gives step 5.
            get { return (ushort)(this.SortOrder + 1); }
        }

        public LedState LedState
        {
            get { return ledState; }
            set { this.SetProperty(Property.LedState, value); }
        }

        public SequenceStepNextActionType NextStepActionType
        {
            get { return this.nextStepActionType; }
            set { this.SetProperty(Property.NextStepActionType, value); }
        }

        public PresetContainer StepPresetContainer
        {
            get
            {
                // The container is built on first access and kept; whether the listeners are
                // attached depends on the parent sequence type at that moment.
                if (this.stepPresetContainer == null)
                {
                    //In the case of Security Mode Steps, the step should be required to listen for the 
                    //list change event for the step, which will further adds the preset assignment in other steps.
                    //Hence hooking it up here.
                    if (AddRemovePresetListner)
                    {
                        // The third argument hands the container this step's list-changed handler,
                        // which copies assignment inserts and deletes to the other steps.
                        this.stepPresetContainer = new PresetContainer(this, "StepPreset", stepPreset_BelridorListChanged, "StepPreset");
                        // Also watches the container's Preset property, so that swapping in a
                        // shared preset makes the other steps match it.
                        this.stepPresetContainer.PropertyChanged += new PropertyChangedEventHandler(StepPresetContainer_PropertyChanged);
                    }
                    else
                    {
                        // Steps outside a security-mode sequence get no list handler and no
                        // property-change hook.
                        this.stepPresetContainer = new PresetContainer(this, "StepPreset", null, "StepPreset");
                    }
                }
                return this.stepPresetContainer;
            }
        }

        void StepPresetContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the container's Preset matters; other property changes are ignored.
            if (e.PropertyName == Property.Preset)
            {
                // Assignments are only resynchronised when the new preset is shared; a local
                // preset leaves the other steps untouched.
                if (this.StepPreset.IsShared)
                {
                    Sequence sequence = (Sequence)BelridorParent;
                    // This step's listener is removed first so the re-insertions done at the end
                    // are not also reported through stepPreset_BelridorListChanged.
                    RemoveStepPresetListner();
                    //remove all preset assignment in all other steps
                    foreach (SequenceStep sequenceStep in sequence.GetChildSequenceSteps())
                    {
                        if (!sequenceStep.Equals(this))
                        {
                            // The other step's listener is detached before its assignments are
                            // deleted; otherwise each deletion would call
                            // stepPreset_BelridorListChanged there and propagate the removal back
                            // through the sequence.
                            sequenceStep.RemoveStepPresetListner();

                            // ToList takes a snapshot because Delete removes items from the
                            // collection being iterated.
                            foreach (PresetAssignment presetAssignment in sequenceStep.StepPreset.GetChildPresetAssignments().ToList())
                            {
                                // Detach this step's handler before deleting, so a deleted
                                // assignment keeps no subscription.
                                presetAssignment.PropertyChanged -= this.presetAssignment_PropertyChanged;
                                presetAssignment.Delete();
                            }

                            sequenceStep.AddStepPresetListner();
                        }
                    }

                    // Only Normal sequences keep their terminate preset in line with the steps.
                    if (sequence.SequenceType == SequenceType.Normal)
                    {
                        sequence.RemoveTerminateStepPresetListner();
                        //remove all presetassignment in terminate step
                        foreach (PresetAssignment presetAssignment in sequence.TerminatePreset.GetChildPresetAssignments().ToList())
                        {
                            presetAssignment.PropertyChanged -= this.presetAssignment_PropertyChanged;
                            presetAssignment.Delete();
                        }
                        sequence.AddTerminateStepPresetListner();
                    }

                    // Every assignment of the new preset is replayed as an insert at its own
                    // SortOrder, so the other steps get matching assignments in the same
                    // positions.
                    foreach (PresetAssignment presetAssignment in StepPreset.GetChildPresetAssignments().ToList())
                    {
                        AddRemovePresetAssignmentInOtherSteps(BelridorListChangedType.InsertedAtZeroIndex, presetAssignment, presetAssignment.SortOrder);
                    }

                    // Restores the listener removed at the start of this handler.
                    AddStepPresetListner();
                }
            }
        }

        /// <summary>
        /// The preset for the sequence step
        /// </summary>
        public Preset StepPreset
        {
            // The container always exists after this call, but the preset it holds may be null.
            get { return this.StepPresetContainer.Preset; }
            // Routed through SetPropertyInternal, which hands the value to
            // StepPresetContainer.Preset.
            set { this.SetProperty(Property.StepPreset, value); }
        }

        /// <summary>
        /// Property to check whether Adding and Removing a preset assignment should be hooked with the
        /// the creation and deletion of preset assignment in other steps.
        /// </summary>
        private bool AddRemovePresetListner
        {
            get
            {
                // Only a parent that is a Sequence whose ObjectType is SecurityModeSequence gives
                // true; a null parent or any other type gives false.
                bool retVal = false;

                Sequence sequence = this.BelridorParent as Sequence;
                if (sequence != null && sequence.ObjectType == ObjectType.SecurityModeSequence)
                {
                    retVal = true;
                }

                return retVal;
            }
        }
        #endregion properties


        /// <summary>
        /// Virtual with a protected setter so subclasses can supply or set their own model; the
        /// base value stays null unless a subclass assigns it.
        /// </summary>
        public virtual ProgrammingModel CorrespondingProgrammingModel
        {
            get
            {
                return correspondingProgrammingModel;
            }
            protected set
            {
                correspondingProgrammingModel = value;
            }
        }

        #region Factory methods
        /// <summary>
        /// Resolves a step by id, from the cache if possible; ids listed in DeleteManager give null
        /// even if the step is still cached.
        /// </summary>
        private static SequenceStep FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.SequenceStep, id))
                return null;

            // A cached instance is returned without touching the reader, so a row supplied by the
            // caller is then left unread.
            SequenceStep sequenceStep = Cache.GetCache().Get(ObjectType.SequenceStep, id) as SequenceStep;

            //fetch requested object is not found in cache, so get it from database
            if (sequenceStep == null)
            {
                // A null reader means a single lookup by id, so a query is opened just for this
                // step.
                if (reader == null) //means only once sequence step needs to be fetched from database
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SequenceStep"))
                    {
                        provider.Add("@InpSequenceStepID", id);
                        reader = provider.ExecuteReader();
                        // When no row matches, sequenceStep stays null and that null is passed to
                        // ValidateAndReturn.
                        if (reader.Read())
                        {
                            sequenceStep = FetchSequenceStep(reader);
                        }
                    }
                }
                else   
                {
                    //avoid one additional query to database since reader is already set on the record containing that one sequence step
                    sequenceStep = FetchSequenceStep(reader);
                }
            }

            // Every path, whether cache hit, database read or null, goes through ValidateAndReturn
            // before reaching the caller.
            return ValidateAndReturn(sequenceStep);
        }

        /// <summary>
        /// Picks the concrete class from the parent sequence type stored in the row, then fills it
        /// from the same row.
        /// </summary>
        private static SequenceStep FetchSequenceStep(IBelridorDataReader reader)
        {
            SequenceStep sequenceStep = null;

            if (reader != null)
            {
                // ParentSequenceType is stored as a byte holding an ObjectType value.
                uint parentSequenceType = reader.GetByte(DatabaseColumns.ParentSequenceType);
                switch ((ObjectType)parentSequenceType)
                {
                    case ObjectType.Sequence:
                        sequenceStep = new SequenceStep();
                        break;

                    // Steps of security-mode sequences are materialised as
                    // SecurityModeSequenceStep, so the listener-related overrides apply to them.
                    case ObjectType.SecurityModeSequence:
                        sequenceStep = new SecurityModeSequenceStep();
                        break;

                    default:
                        // Any other parent type is rejected with the raw value in the exception.
                        throw new BelridorInvalidArgumentException(I18NStringKey.UnexpectedValueSpecified, parentSequenceType);
                }

                sequenceStep.InitializeFromDatabase(reader);
            }

            // Null only when the reader is null.
            return sequenceStep;
        }

        /// <summary>
        /// Called by the Sequence to create a new SequenceStep
        /// </summary>
        internal static SequenceStep Create(string name, Sequence belridorParent)
        {
            // The new step is not loaded from the database; it gets a fresh local preset and
            // default timings from the constructor.
            return new SequenceStep(name, belridorParent);
        }

        /// <summary>
        /// Used to fetch a new sequence step
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>The new sequence step</returns>
        internal static SequenceStep CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id comes from the current row and the same reader is passed on, so a cache miss
            // reads this row without another query.
            return FetchInternal(SequenceStep.GetSequenceStepIdFromReader(reader), reader);
        }

        /// <summary>
        /// Used to fetch a sequence step from the database
        /// </summary>
        public static SequenceStep Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetSequenceStepIdFromReader(IBelridorDataReader reader)
        {
            // Value throws if the SequenceStepID column is null, so every row handed here must
            // carry an id.
            return reader.GetUInt32(DatabaseColumns.SequenceStepID).Value;
        }
        #endregion Factory methods

        /// <summary>
        /// Reloads this instance's fields from the database in place; if no row matches, nothing
        /// changes.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SequenceStep"))
            {
                provider.Add("@InpSequenceStepID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template ids are refreshed before this object's own, so the chain is
            // resolved from the top down.
            this.BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Most used base class")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Most used base class")]
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written even for a deleted step, and a deleted step writes nothing else.
            writer.Write(DatabaseColumns.Id, Id);

            if (IsDeleted)
            {
                return;
            }

            // Template ids are refreshed before they are written below, so the saved values match
            // the current parent.
            this.SetTemplateIDBasedOnParent();

            writer.Write(DatabaseColumns.WhereUsedId, GetWhereUsedId());
            writer.Write(DatabaseColumns.ObjectType, (ushort)ObjectType);
            // The parent sequence is identified by both id and object type, so steps of plain and
            // security-mode sequences share one table.
            writer.Write(ParameterNames.InputParentSequenceId, BelridorParent.Id);
            writer.Write(ParameterNames.InputParentSequenceType, (ushort)(BelridorParent.ObjectType));
            ushort designRevision = 1; //fixed for a new database
            writer.Write(DatabaseColumns.DesignRevision, designRevision);
            writer.Write(DatabaseColumns.DatabaseRevision, DatabaseRevision);
            writer.Write(DatabaseColumns.SortOrder, SortOrder);
            // StepNumber is written twice, under a parameter name and a column name, both derived
            // from SortOrder.
            writer.Write(ParameterNames.InpSequenceStepOrder, StepNumber);//Must be the same as the nStep_Number passed to getSqu_Sequences
            writer.Write(DatabaseColumns.Name, Name);
            writer.Write(DatabaseColumns.StepNumber, StepNumber);
            writer.Write(DatabaseColumns.TemplateID, TemplateID);
            writer.Write(DatabaseColumns.TemplateUsedID, TemplateUsedID);
            writer.Write(DatabaseColumns.TemplateReferenceID, TemplateReferenceID);
            writer.Write(DatabaseColumns.TemplateInstanceNumber, TemplateInstanceNumber);
            // A step without a preset writes a null id rather than failing on StepPreset.Id.
            if (this.StepPreset != null)
                writer.Write(DatabaseColumns.StepPresetID, StepPreset.Id);
            else writer.Write(DatabaseColumns.StepPresetID, (int?)null);
            // The processor id is resolved by Preset.GetIdForTransfer, which is also handed a null
            // StepPreset.
            writer.Write(DatabaseColumns.StepPresetIDForProcessor, Preset.GetIdForTransfer(StepPreset));
            writer.Write(DatabaseColumns.NextStepTimeForProcessor, GetNextSteptime());
            // The processor column stores the effective time from GetNextSteptime; the stored
            // wait column keeps the raw NextStepTime field.
            writer.Write(DatabaseColumns.NextStepTime, (int)this.NextStepTime);
            writer.Write(DatabaseColumns.NextStepActionType, (uint)NextStepActionType);
            writer.Write(DatabaseColumns.LedState, (byte)LedState);

            // Lets subclasses add their own columns after the shared ones.
            this.WriteStepSpecificProperties(writer);
        }

        /// <summary>
        /// Returns the stored time only when it can take effect. A Normal sequence with TimeOnly
        /// and 240 seconds gives 240; the same step with PressOnly gives 0, as does any step whose
        /// sequence type is not Normal.
        /// </summary>
        internal int GetNextSteptime()
        {
            int nextStepTime = 0;
            if (((Sequence)BelridorParent).SequenceType == SequenceType.Normal && this.NextStepActionType != SequenceStepNextActionType.PressOnly)
                nextStepTime = (int)this.NextStepTime;
            return nextStepTime;
        }

        protected virtual void WriteStepSpecificProperties(IWriter writer)
        {
            // Plain steps have no programming model, so the column is written as null; subclasses
            // can override to supply one.
            writer.Write(DatabaseColumns.AssociatedProgrammingModelID, (int?)null);
        }

        #region read
        /// <summary>
        /// Walks every row of every result set in the reader, caching each step not yet cached; a
        /// null reader throws instead of doing nothing.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.OperationCannotBePerformedWithNullObject, "reader");

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are loaded, so loading does not raise change
            // notifications.
            this.SuppressEvent = true;

            // Fields are assigned directly rather than through SetProperty, so business-rule
            // prevalidation is skipped while loading.
            this.id = SequenceStep.GetSequenceStepIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32(DatabaseColumns.WhereUsedId);
            // SetWhereUsed runs before the other fields are set.
            this.SetWhereUsed(whereUsedId);//always do this before setting the badge, due to the property change byte flags being reset by setting the badge.
            this.name = reader.GetNotNullString(DatabaseColumns.Name);
            this.databaseRevision = reader.GetNotNullUInt16(DatabaseColumns.DatabaseRevision);
            this.sortOrder = reader.GetNotNullInt32(DatabaseColumns.SortOrder);

            // Each value is taken from the database as stored; GetNextSteptime applies the
            // sequence-type and action-type rules only when saving.
            this.nextStepTime = reader.GetNotNullUInt32(DatabaseColumns.NextStepTime);
            this.ledState = (LedState)reader.GetByte(DatabaseColumns.LedState);
            this.nextStepActionType = (SequenceStepNextActionType)reader.GetByte(DatabaseColumns.NextStepActionType);
            this.templateID = reader.GetUInt32(DatabaseColumns.TemplateID);
            this.templateUsedID = reader.GetUInt32(DatabaseColumns.TemplateUsedID);
            this.templateReferenceID = reader.GetUInt32(DatabaseColumns.TemplateReferenceID);
            this.templateInstanceNumber = reader.GetUInt32(DatabaseColumns.TemplateInstanceNumber);

            // load the parent
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(DatabaseColumns.ParentSequenceID), Sequence.Fetch));

            // Added to the cache before the preset is fetched, so lookups of this step during that
            // fetch find this instance instead of going to the database.
            Cache.GetCache().Add(this);

            // load the preset
            if (reader.GetUInt32(DatabaseColumns.StepPresetID) != null)
                this.StepPresetContainer.FetchPreset((uint)reader.GetUInt32(DatabaseColumns.StepPresetID));

            // Events come back on only once the preset is loaded, then MarkOld runs last.
            this.SuppressEvent = false;
            this.MarkOld();
        }

        #endregion read

        #region Write

        #endregion write

        #region overridden methods

        protected override void DeleteDescendants()
        {
            // The Preset change handler is detached before clearing, so emptying the container
            // does not trigger the shared-preset resync.
            this.StepPresetContainer.PropertyChanged -= this.StepPresetContainer_PropertyChanged;
            this.StepPresetContainer.Clear();
        }

        protected override void DeleteInternal()
        {
            // Called while this step still exists, so StepNumber still reflects its current
            // SortOrder.
            PresetAssignment.HookPropertyChangeOfParametersOfAssignableObject(this.BelridorParent, AssignmentCommandType.OccupancyGroupState, AssignmentCommandParameterType.OpACtGrpTargetStepNum, this.StepNumber);
            base.DeleteInternal();
        }

        protected override void OnSortOrderChanged()
        {
            // Called before the base handler, passing the new StepNumber.
            PresetAssignment.HookPropertyChangeOfParametersOfAssignableObject(this.BelridorParent, AssignmentCommandType.OccupancyGroupState, AssignmentCommandParameterType.OpACtGrpTargetStepNum, this.StepNumber);
            // StepNumber is derived from SortOrder, so its column is flagged changed and dirty for
            // the next save even though no field holds it.
            RaisePropertyChangeAndMarkDirty(DatabaseColumns.StepNumber);
            base.OnSortOrderChanged();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This method execute exact steps so splitting the method maintainability may look like degrade.")]
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            SequenceStep sequenceStep = null;

            switch (parent.ObjectType)
            {
                case ObjectType.Sequence:
                    Sequence parentSequence = (Sequence)parent;
                    // The unique name is worked out before the new step is added.
                    string newName = parentSequence.GetNextAvailableNameInList(ObjectType.SequenceStep, this.Name);

                    sequenceStep = parentSequence.AddNewSequenceStep();
                    sequenceStep.Name = newName;

                    // Copies LED state, action type and time through the property setters, so the
                    // target is marked dirty as usual.
                    this.CopySingleChildPropertyInternal(sequenceStep);

                    // Remove the property change listner for adding a preset assignment, because
                    // we will explicitly copy the entire preset in the sequencestep preset, so
                    // individually adding a preset assignment is not required.
                    if (AddRemovePresetListner)
                    {
                        // The Preset change handler is detached so the paste below is not taken as
                        // a shared-preset swap; CloneAssociations puts it back.
                        sequenceStep.RemoveStepPresetContainerPropertyChangeListner();
                    }
                    break;

                case ObjectType.SequenceStep:
                    sequenceStep = (SequenceStep)parent;
                    {
                        // make sure the name is unique in the parent sequence (cloning a step within the same sequence, so no need to call parentSequence.GetNextAvailableName
                        string newName1 = ((Sequence)sequenceStep.BelridorParent).GetNextAvailableNameInList(ObjectType.SequenceStep, Name);
                        sequenceStep.Name = newName1;
                    }
                    break;

                default:
                    // Any other parent type is not supported and throws.
                    throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            // Pasting the preset runs after the step exists and is named, for both kinds of
            // parent.
            this.ClonePreset(this.StepPreset, sequenceStep);

            //REASON: If the sequence step is copied in the same sequence, the PropertyList Listener is added to first copied preset assignment and after that we don't need to add listner.
            //Otherwise, the listeners will be added multiple times and will lead to multi deletion of preset assignments listed for second sequence step.
            if (AddRemovePresetListner)
            {
                // The pasted assignments have already been inserted, so the list listener is
                // detached to stop later changes from being propagated twice; CloneAssociations
                // re-attaches it.
                sequenceStep.RemoveStepPresetListner();
            }

            // Maps original to clone in the clipboard cache, which CloneAssociations reads to find
            // this clone again.
            ClipboardContext.Instance.Cache.Add(this, sequenceStep);
            return sequenceStep;
        }

        protected void ClonePreset(Preset copiedPreset, SequenceStep sequenceStep)
        {
            // The target container is registered under the copied preset for the duration of
            // PasteIn.
            ClipboardContext.Instance.Options.Add(copiedPreset, sequenceStep.StepPresetContainer);
            try
            {
                copiedPreset.PasteIn(sequenceStep);
            }
            finally
            {
                // The finally block removes the registration even when PasteIn throws, so later
                // pastes are not redirected into this step.
                ClipboardContext.Instance.Options.Remove(copiedPreset);
            }
        }

        internal override void CloneAssociations()
        {
            // Steps without a preset have no associations to clone and no listeners to restore.
            if (this.StepPreset != null)
            {
                this.StepPreset.CloneAssociations();

                // If listner is added, it should not be added for the dirty hack solution.
                SequenceStep sequenceStepClone = ClipboardContext.Instance.Cache[this] as SequenceStep;
                if (AddRemovePresetListner && sequenceStepClone != null)
                {
                    // Re-attaches both listeners removed during CloneInternal, now that the paste
                    // is complete.
                    sequenceStepClone.AddStepPresetListner();
                    sequenceStepClone.AddStepPresetContainerPropertyChangeListner();
                }
            }
        }

        /// <summary>
        /// Copies only LED state, next-step action type and NextStepTime; the preset is copied
        /// separately by ClonePreset.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            (target as SequenceStep).LedState = this.LedState;
            (target as SequenceStep).NextStepActionType = this.NextStepActionType;
            (target as SequenceStep).NextStepTime = this.NextStepTime;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            // The cast throws if the target is not a SequenceStep.
            SequenceStep sequenceStepClone = (SequenceStep)target;

            // Presets are always compared; LED state, action type and time are compared only when
            // the parent is a Sequence, so under any other parent the preset alone decides.
            if (!StepPreset.IsCloneOf(sequenceStepClone.StepPreset) 
                || ((BelridorParent is Sequence) 
                    && (this.LedState != sequenceStepClone.LedState
                        || this.NextStepActionType != sequenceStepClone.NextStepActionType
                        || this.NextStepTime != sequenceStepClone.NextStepTime
               )))
                return false;

            return true;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before any case, so a rule that rejects the value stops the
            // change before any field is touched.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;

            // Each case returns the previous value; setting an equal value changes nothing and
            // raises no change event.
            switch (propertyName)
            {
                case Property.NextStepTime:
                    oldValue = NextStepTime;
                    // Convert.ToUInt32 accepts any convertible number or numeric string, for
                    // example int 30 gives 30; a negative value throws OverflowException.
                    uint newNextStepTime = Convert.ToUInt32(propertyValue);
                    if (nextStepTime == newNextStepTime)
                        break;
                    nextStepTime = newNextStepTime;
                    RaisePropertyChangeAndMarkDirty(Property.NextStepTime);
                    break;

                case Property.LedState:
                    oldValue = LedState;
                    LedState newLedState = (LedState)propertyValue;
                    if (ledState == newLedState)
                        break;
                    ledState = newLedState;
                    RaisePropertyChangeAndMarkDirty(Property.LedState);
                    break;

                case Property.NextStepActionType:
                    oldValue = NextStepActionType;
                    SequenceStepNextActionType newNextStepActionType = (SequenceStepNextActionType)propertyValue;
                    if (nextStepActionType == newNextStepActionType)
                        break;
                    nextStepActionType = newNextStepActionType;
                    RaisePropertyChangeAndMarkDirty(Property.NextStepActionType);
                    break;

                case Property.StepPreset:
                    // The container applies the preset itself; no change is raised here for
                    // StepPreset.
                    oldValue = this.StepPreset;
                    Preset preset = (Preset)propertyValue;
                    this.StepPresetContainer.Preset = preset;
                    break;

                default:
                    // Any other property name falls through to the base class, which supplies the
                    // old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        #endregion overridden methods

        #region other method
        #region presetAssignment
        internal PresetAssignment AddNewPresetAssignment(IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            // Delegates to the step's preset and throws if the step has no preset.
            return this.StepPreset.AddNewPresetAssignment(assignableObject, assignmentCommandType);
        }

        /// <summary>
        /// Method to add parameter details for a SVB step preset 
        /// </summary>
        /// <param name="assignableObject"></param>
        /// <param name="venetianBlindAffectedProperties">Venetian blind affected properties selected by the user</param>
        internal void UpdateVenetianBlindAffectedProperties(IAssignableObject assignableObject, VenetianBlindAffectedProperties venetianBlindAffectedProperties)
        {
            // Read before the control-type check; for anything that is not a shade zone the method
            // ends without using it.
            PresetAssignment presetAssignment = this.GetPresetAssignment(assignableObject);
            int affectedParams;

            // Get the parameter value in integer format
            if (assignableObject.ControlType == ControlType.ShadeZone)
            {
                // Soft sheer shades always get AllExceptPosition, whatever the caller passed.
                if ((assignableObject as ShadeZone).ShadeType.IsSoftSheerShade())
                {
                    affectedParams = (int)VenetianBlindAffectedProperties.AllExceptPosition;
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.ShZNFilterUse7AffectedParams, affectedParams);
                }
                else
                {
                    // Other shade zones store the caller's flags as their integer value.
                    affectedParams = (int)venetianBlindAffectedProperties;
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.ShZNFilterUse7AffectedParams, affectedParams);
                }
            }
        }
        #endregion presetAssignment

        internal PresetAssignment GetPresetAssignment(IAssignableObject assignableObject)
        {
            // Null StepPreset throws; otherwise the preset does the lookup.
            return this.StepPreset.GetPresetAssignment(assignableObject);
        }
        #endregion other method

        // its a dirty hack because we have removed gui awareness from here. But is required
        // to add presetAssignment in all steps and terminate steps on adding a new assignable object
        // in any one step in case of security mode sequence.
        internal void stepPreset_BelridorListChanged(Object sender, BelridorListChangedEventArgs e)
        {
            // Only list changes whose affected object is a PresetAssignment are handled; anything
            // else is ignored.
            PresetAssignment presetAssignment = e.ObjectAffected as PresetAssignment;
            if (presetAssignment != null)
            {
                switch (e.ChangeType)
                {
                    case BelridorListChangedType.InsertedAtZeroIndex:
                        // Removing before adding keeps exactly one subscription even if the
                        // handler was already attached; removing one that is not attached does
                        // nothing.
                        presetAssignment.PropertyChanged -= this.presetAssignment_PropertyChanged;
                        presetAssignment.PropertyChanged += this.presetAssignment_PropertyChanged;

                        break;

                    case BelridorListChangedType.ItemDeleted:
                        presetAssignment.PropertyChanged -= this.presetAssignment_PropertyChanged;
                        break;

                    default:
                        break;
                }

                // Runs for every change type, but only inserts and deletes change other steps.
                AddRemovePresetAssignmentInOtherSteps(e.ChangeType, presetAssignment, e.ItemIndex);
            }
        }

        /// <summary>
        /// This method updates preset assignment in all the steps including the termination step in case  security mode sequence.
        /// Common preset assignment in all the  steps are updated on the basis of parameter values (when any parameter is updated) or on the basis of assignment type (when some assignment type is changed)
        /// </summary>
        /// <param name="listChangedType"></param>
        /// <param name="presetAssignment"></param>
        /// <param name="index"></param>
        private void AddRemovePresetAssignmentInOtherSteps(BelridorListChangedType listChangedType, PresetAssignment presetAssignment, int index)
        {
            // Copies one insert or delete to every other step of the sequence and then, for Normal
            // sequences, to the terminate preset.
            PresetAssignment addedPreset = null;
            Sequence sequence = (Sequence)BelridorParent;

            // This step is skipped; it already holds the change that triggered the call.
            foreach (SequenceStep sequenceStep in sequence.GetChildSequenceSteps())
            {
                if (!sequenceStep.Equals(this))
                {
                    // Detaching the other step's listener stops its own add or remove from calling
                    // back into stepPreset_BelridorListChanged and looping through the sequence.
                    sequenceStep.RemoveStepPresetListner();

                    switch (listChangedType)
                    {
                        case BelridorListChangedType.InsertedAtZeroIndex:
                            // Occupancy objects and occupied/unoccupied level or Hyperion state/mode
                            // groups are copied with their command type; every other assignment is
                            // copied as unaffected at the same index.
                            if ((presetAssignment.AssignableObject.ControlType == ControlType.Occupancy) ||
                                (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.OccupiedLevel) ||
                            (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.UnoccupiedLevel) ||
                            (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HyperionState) ||
                            (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HyperionMode))
                            {
                                addedPreset = sequenceStep.StepPreset.AddNewPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                            }
                            else
                            {
                                addedPreset = sequenceStep.StepPreset.AddNewUnaffectedPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                            }

                            // Refer PropertySave Fix: The added preset Hooks with presetAssignment_PropertyChanged, so to avoid hooking twice
                            addedPreset.PropertyChanged -= this.presetAssignment_PropertyChanged;
                            // The originating step's handler watches the copy, so later
                            // command-type changes on occupancy groups are synchronised from it
                            // too.
                            addedPreset.PropertyChanged += this.presetAssignment_PropertyChanged;
                            break;

                        case BelridorListChangedType.ItemDeleted:
                            //remove all presetassignmnents with that assignable object
                            addedPreset = sequenceStep.StepPreset.GetPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                            if (addedPreset != null)
                            {
                                addedPreset.PropertyChanged -= this.presetAssignment_PropertyChanged;
                                sequenceStep.StepPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                            }
                            break;
                    }

                    // Re-attached for every other step, whichever branch ran, even if nothing
                    // changed there.
                    sequenceStep.AddStepPresetListner();
                }
            }

            //if normal sequence then add that preset assignment in terminate step
            if (sequence.SequenceType == SequenceType.Normal)
            {
                // The terminate preset is kept in step only for Normal sequences.
                UpdatePresetAssignmentInTerminatePreset(listChangedType, index, presetAssignment);
            }
        }

        private void UpdatePresetAssignmentInTerminatePreset(BelridorListChangedType listChangedType, int index, PresetAssignment presetAssignment)
        {
            Sequence sequence = (Sequence)BelridorParent;
            // Same detach and re-attach pattern as for the steps, so changing the terminate preset
            // does not trigger the sequence's own listener.
            sequence.RemoveTerminateStepPresetListner();
            switch (listChangedType)
            {
                case BelridorListChangedType.InsertedAtZeroIndex:
                    PresetAssignment addedPreset = AddTerminationStepPresetAssignment(index, presetAssignment, sequence);
                    // Remove then add leaves one subscription of this step's handler on the new
                    // terminate assignment.
                    addedPreset.PropertyChanged -= this.presetAssignment_PropertyChanged;
                    addedPreset.PropertyChanged += this.presetAssignment_PropertyChanged;
                    break;

                case BelridorListChangedType.ItemDeleted:

                    //remove all presetassignmnents with that assignable object
                    sequence.TerminatePreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);

                    break;
            }

            sequence.AddTerminateStepPresetListner();
        }

        /// <summary>
        /// Virtual so subclasses can decide what goes into the terminate preset. It uses the same
        /// occupancy-level and Hyperion split as for steps.
        /// </summary>
        protected virtual PresetAssignment AddTerminationStepPresetAssignment(int index, PresetAssignment presetAssignment, Sequence parentSequence)
        {
            PresetAssignment addedPreset = null;
            if ((presetAssignment.AssignableObject.ControlType == ControlType.Occupancy)
                || (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.OccupiedLevel)
                || (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.UnoccupiedLevel)
                || (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HyperionState)
                || (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HyperionMode))
            {
                addedPreset = parentSequence.TerminatePreset.AddNewPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                //If the phantom hvac zone is added to termination preset, and the HVAC has occupancy occupiedOfff 
                // or occupancy vacant graduated assignment, then update the target point to unaffected
                // and assignment command Unawareness(RS).
                if (presetAssignment.AssignableObject is PhantomHVACZone)
                {
                    // A PhantomHVACZone copied with its command type then has its target point set
                    // to unaffected by UpdateHVACZoneTargetPointToUnffacted.
                    addedPreset.UpdateHVACZoneTargetPointToUnffacted();
                }
            }
            else
            {
                addedPreset = parentSequence.TerminatePreset.AddNewUnaffectedPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
            }
            return addedPreset;
        }

        /// <summary>
        /// On Changing an Occupancy AsessmentState, the corrosponding changes should be updated
        /// in all the steps(including terminate step in case of security mode sequence),
        /// where that occupancy in that assessment state is used.
        /// </summary>
        private void presetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only command-type changes on occupancy groups spread; every other property or object
            // is ignored.
            if (e.PropertyName == Property.AssignmentCommandType)
            {
                Sequence sequence = (Sequence)BelridorParent;
                PresetAssignment presetAssignment = (PresetAssignment)sender;
                IAssignableObject assignableObject = presetAssignment.AssignableObject;
                AssignmentCommandGroup assignmentCommandGroup = presetAssignment.AssignmentCommandGroup;

                if (assignableObject is OccupancyGroup)
                {
                    foreach (SequenceStep sequenceStep in sequence.GetChildSequenceSteps())
                    {
                        // Each step holding the same object in the same group is checked; the
                        // sender itself is skipped by the Equals test below.
                        if (sequenceStep.StepPreset.ContainsAssignableObject(assignableObject, assignmentCommandGroup))
                        {
                            PresetAssignment otherPresetAssignment = sequenceStep.StepPreset.GetPresetAssignment(assignableObject, assignmentCommandGroup);
                            // Placeholders whose command type is Unaffected are left alone, so
                            // only steps that actively set the group follow the change.
                            if (!otherPresetAssignment.Equals(presetAssignment) && otherPresetAssignment.AssignmentCommandType != AssignmentCommandType.Unaffected)
                            {
                                SetAssignmentCommandTypeOnPropetyChanged(presetAssignment, otherPresetAssignment);
                            }
                        }
                    }

                    // The terminate preset takes part only in Normal sequences, matching the
                    // insert and delete propagation.
                    if (sequence.SequenceType == SequenceType.Normal)
                    {
                        if (sequence.TerminatePreset.ContainsAssignableObject(assignableObject, assignmentCommandGroup))
                        {
                            PresetAssignment otherPresetAssignment = sequence.TerminatePreset.GetPresetAssignment(assignableObject, assignmentCommandGroup);
                            if (!otherPresetAssignment.Equals(presetAssignment) && otherPresetAssignment.AssignmentCommandType != AssignmentCommandType.Unaffected)
                            {
                                SetAssignmentCommandTypeOnPropetyChanged(presetAssignment, otherPresetAssignment);
                            }
                        }
                    }
                }
            }
        }

        private void SetAssignmentCommandTypeOnPropetyChanged(PresetAssignment sourcePresetAssignment, PresetAssignment targetPresetAssignment)
        {
            // Only SecureMode, TimedOccupancyEnabled, OccupancyFacilitiesDisabled and
            // TimedOccupancyDisabled are copied; any other new command type leaves the target
            // unchanged.
            if (sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.SecureMode ||
                    sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.TimedOccupancyEnabled ||
                    sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.OccupancyFacilitiesDisabled ||
                    sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.TimedOccupancyDisabled)
            {
                targetPresetAssignment.SetProperty(Property.AssignmentCommandType, sourcePresetAssignment.AssignmentCommandType);
            }
        }

        // its a dirty hack because we have removed gui awareness from here
        public void AddStepPresetContainerPropertyChangeListner()
        {
            // Each call adds another subscription, so callers pair it with the Remove method to
            // avoid duplicates.
            this.StepPresetContainer.PropertyChanged += this.StepPresetContainer_PropertyChanged;
        }

        // its a dirty hack because we have removed gui awareness from here
        public void RemoveStepPresetContainerPropertyChangeListner()
        {
            // Removing when not attached does nothing.
            this.StepPresetContainer.PropertyChanged -= this.StepPresetContainer_PropertyChanged;
        }


        public void AddStepPresetListner()
        {
            // Throws if StepPreset is null; calling it twice makes every list change propagate
            // twice.
            this.StepPreset.BelridorListChanged += new BelridorListChangedEventHandler(stepPreset_BelridorListChanged);
        }

        public void RemoveStepPresetListner()
        {
            // The new delegate still matches the attached one, since delegates compare by target
            // and method.
            this.StepPreset.BelridorListChanged -= new BelridorListChangedEventHandler(stepPreset_BelridorListChanged);
        }
    }
}
