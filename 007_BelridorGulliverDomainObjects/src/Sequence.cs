/*
 * Models a sequence whose steps are presets run one after another, either automatically on a timer
 * with a loop or time limit and a terminate preset, or one step per press. Sequences are built
 * through the static Create overloads, which add the type's default steps and, for automatic
 * sequences, a local terminate preset. They can also be rebuilt from database rows by
 * FetchInternal, which checks pending deletions and the cache before it reads. Changing the
 * sequence type in SetPropertyInternal resets termination, auto-tracking and step timing to that
 * type's defaults. For security sequences, handlers on the terminate preset copy every added or
 * removed assignment into each step preset, detaching step listeners during the edit.
 * WriteProperties and CompileProcessorsToTransferTo produce the saved values and the processor
 * list used for transfer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using RuntimeObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Handles both plain sequences and, through the protected constructors and the ObjectType
    /// checks, the security-mode subclass; most listener logic below runs only when ObjectType is
    /// SecurityModeSequence.
    /// </summary>
    public class Sequence : AssignableObjectBase
	{
	    // Written here: the object type security-mode sequences are created with (SecurityModeSequence),
	    // by which the condition generator picks them out of a domain's sequences.
	    internal const ObjectType SecurityModesObjectType = ObjectType.SecurityModeSequence;

		#region Constants

        /// <summary>
        /// Default for Time, used for a new object and again whenever the type becomes automatic;
        /// it only reaches the processor when the termination condition involves loop time (see
        /// GetSequenceTime).
        /// </summary>
        public const uint CONST_SEQUENCE_RUN_TIME = 14400;
        #endregion

        #region Private Variables

        /// <summary>
        /// A byte, so the loop count is limited to 0–255; it is sent to the processor only for
        /// automatic sequences that terminate on a count.
        /// </summary>
        byte numberOfLoops = 1;
		protected uint time = CONST_SEQUENCE_RUN_TIME;
		/// <summary>
		/// Starts true, but the main constructor switches it off for products that are not Quantum
		/// Resi or RadioRa3.
		/// </summary>
		bool useAutoTrackingForSequence = true;
		/// <summary>
		/// Created lazily by TerminatePresetContainer; never read directly elsewhere, so all access
		/// goes through that property.
		/// </summary>
		PresetContainer terminatePresetContainer = null;
		/// <summary>
		/// Filled on first access to ChildSequenceSteps, which also fetches the stored steps.
		/// </summary>
		SequenceStepList childSequenceSteps;
		/// <summary>
		/// Built once on first read of RuntimeDomainObject and then reused.
		/// </summary>
		RuntimeDomainObjects.SequenceRuntimeDomainObject runtimeSequence;
		protected SequenceType sequenceType;
		/// <summary>
		/// Stays LoopCount after a database load when the stored TerminationCondition column is
		/// null.
		/// </summary>
		protected SequenceTerminationCondition terminationCondition = SequenceTerminationCondition.LoopCount;
		/// <summary>
		/// Null until first use; FetchTimeclockAssignableObjectAssociationsForThisSequence replaces
		/// it with a freshly loaded list.
		/// </summary>
		AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;
		#endregion

		#region Static Constructor
		/// <summary>
		/// Registers the business rules once for the Sequence type: unique names, unused
		/// integration ids, a fixed type for open/stop/close/stop sequences, and a ban on adding or
		/// moving steps in such sequences through AddNewChildCommand and MoveChildCommand.
		/// </summary>
		static Sequence()
		{
            BusinessRules.UniqueName.Create(typeof(Sequence), "Name", I18NStringKey.LGCSRI_28639_SEQUENCE_WITH_THIS_NAME_ALREADY_EXISTS);
            BusinessRules.ValidateIntegrationId.Create(typeof(Sequence), "IntegrationId", I18NStringKey.LGCSRI_1850_INTEGRATION_ID_ALREADY_USED);
            BusinessRules.OpenStopCloseStopSequenceTypeIsFixed.Create(typeof(Sequence), "SequenceType", I18NStringKey.LGCSRI_23842_OPEN_STOP_CLOSE_STOP_TYPE_IS_FIXED);
            BusinessRules.RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence.Create(typeof(AddNewChildCommand), typeof(Sequence), I18NStringKey.LGCSRI_23841_CANNOT_ADD_MOVE_OR_DELETE_SEQUENCE_STEP);
            BusinessRules.RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence.Create(typeof(MoveChildCommand), typeof(Sequence), I18NStringKey.LGCSRI_23841_CANNOT_ADD_MOVE_OR_DELETE_SEQUENCE_STEP);
        }
		#endregion

		#region Constructors
		/// <summary>
		/// Used only by FetchSequence before InitializeFromDatabase; it sets just the object type,
		/// so no default steps or terminate preset are created and everything comes from the
		/// database row.
		/// </summary>
		protected Sequence()
		{
			ObjectType = RuntimeObjectType.Sequence;
		}
	
		/// <summary>
		/// Name-only construction always produces an automatic sequence; an integration id is
		/// assigned only for the two product types checked here.
		/// </summary>
		Sequence(string name, ProjectDomainObjectBase belridorParent) : this(name, SequenceType.AutomaticSequence, belridorParent)
		{
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                SetIntegrationId();
            }
            
		}

        Sequence(string name, SequenceType sequenceType, ProjectDomainObjectBase belridorParent) : this(name, RuntimeObjectType.Sequence, sequenceType, belridorParent)
        {
        }

        Sequence(string name, SequenceType sequenceType, ProjectDomainObjectBase belridorParent, LedLogicType ledLogicType) : this(name, RuntimeObjectType.Sequence, sequenceType, belridorParent, ledLogicType)
        {
        }

        protected Sequence(string name, RuntimeObjectType objectType, SequenceType sequenceType, ProjectDomainObjectBase belridorParent) : this(name, objectType, sequenceType, belridorParent, LedLogicType.Disabled)
        {
        }

        /// <summary>
        /// The type field is set before AddDefaultSequenceSteps runs, because that method reads
        /// SequenceType to decide how many steps to add and whether a terminate preset is needed.
        /// </summary>
        protected Sequence(string name, RuntimeObjectType objectType, SequenceType sequenceType, ProjectDomainObjectBase belridorParent, LedLogicType ledLogic)
			: base(objectType, name, belridorParent)
		{
			this.sequenceType = sequenceType;

            // In case of Radiora2, starting value for this stays false, as it is hidden from inspector, and user has no control over this value.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                UseAutoTrackingForSequence = false;
            }
            // AddDefaultSequenceSteps is virtual and runs from this base constructor, so an
            // override in a derived class runs before the derived constructor body.
            AddDefaultSequenceSteps(ledLogic);
		}
        #endregion Constructors

		#region Properties
        /// <summary>
        /// True for LoopCount and LoopTimeAndCount; with LoopUntilStop both this and
        /// TerminateBasedOnTime return false.
        /// </summary>
        public bool TerminateBasedOnLoopCount
        {
            get
            {
                return ((TerminationCondition == SequenceTerminationCondition.LoopCount) || (TerminationCondition == SequenceTerminationCondition.LoopTimeAndCount)) ? true : false;
            }
        }

        public bool TerminateBasedOnTime
        {
            get
            {
                return ((TerminationCondition == SequenceTerminationCondition.LoopTime) || (TerminationCondition == SequenceTerminationCondition.LoopTimeAndCount)) ? true : false;
            }
        }

        /// <summary>
        /// Only AutomaticSequence maps to Sequencer; every other type, manual sequences included,
        /// reports SequencerOpenCloseStop.
        /// </summary>
        public override ControlType ControlType
        {
            get
            {
                if (SequenceType == SequenceType.AutomaticSequence)
                    return ControlType.Sequencer;
                else
                    return ControlType.SequencerOpenCloseStop;
            }
        }

        /// <summary>
        /// The setter goes through SetProperty, which ends in the "NumberOfLoops" case of
        /// SetPropertyInternal; a value equal to the current one raises no change.
        /// </summary>
        public byte NumberOfLoops
        {
            get
            {
                return this.numberOfLoops;
            }
            set
            {
                SetProperty("NumberOfLoops", value);
            }
        }

        /// <summary>
        /// Zero unless the sequence is automatic and counts loops; for example an automatic
        /// sequence with LoopTimeAndCount and 3 loops gives 3, while the same sequence with
        /// LoopTime, or any manual sequence, gives 0.
        /// </summary>
        internal byte NumberOfLoopsForProcessor
        {
            get
            {
                byte numberOfLoopsForProcessor = 0;
                if (this.SequenceType == SequenceType.AutomaticSequence)
                {
                    if (this.TerminationCondition == SequenceTerminationCondition.LoopCount || this.TerminationCondition == SequenceTerminationCondition.LoopTimeAndCount)
                    {
                        numberOfLoopsForProcessor = this.numberOfLoops;
                    }
                }

                return numberOfLoopsForProcessor;
            }
        }

        /// <summary>
        /// Raw stored run time; the value written by WriteProperties comes from GetSequenceTime and
        /// can be 0.
        /// </summary>
        public uint Time
        {
            get
            {
                return this.time;
            }
            set
            {
                SetProperty("Time", value);
            }
        }

        public bool UseAutoTrackingForSequence
        {
            get
            {
                return this.useAutoTrackingForSequence;
            }
            set
            {
                SetProperty("UseAutoTrackingForSequence", value);
            }
        }

        public SequenceTerminationCondition TerminationCondition
        {
            get
            {
                return this.terminationCondition;
            }
            set
            {
                SetProperty("TerminationCondition", value);
            }
        }

        /// <summary>
        /// Reads the container's Preset, which is null once the container has been cleared, as
        /// happens when a sequence becomes manual. The setter reaches the "TerminatePreset" case,
        /// which assigns the preset to the container without comparing values.
        /// </summary>
        public Preset TerminatePreset
        {
            get
            {
                return this.TerminatePresetContainer.Preset;
            }
            set
            {
                SetProperty("TerminatePreset", value);
            }
        }

        public SequenceType SequenceType
        {
            get
            {
                return this.sequenceType;
            }
            set
            {
                SetProperty("SequenceType", value);
            }
        }

        /// <summary>
        /// Created once on first read and kept for the object's lifetime.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeSequence == null)
                    runtimeSequence = new SequenceRuntimeDomainObject(this);
                return runtimeSequence;
            }
        }

        /// <summary>
        /// Built on first access. Only security sequences attach the list-change handler that
        /// copies terminate assignments into the steps and the handler that rebuilds steps when the
        /// preset itself is replaced; other sequences get a container with no handlers.
        /// </summary>
        public PresetContainer TerminatePresetContainer
		{
			get
			{
				if (terminatePresetContainer == null)
				{
					if (ObjectType == RuntimeObjectType.SecurityModeSequence)
					{
						terminatePresetContainer = new PresetContainer(this, "TerminateStep", new BelridorListChangedEventHandler(terminateStepPreset_BelridorListChanged), "TerminatePreset");
						terminatePresetContainer.PropertyChanged += new PropertyChangedEventHandler(TerminatePresetContainer_PropertyChanged);
						
					}
					else
					{
						terminatePresetContainer = new PresetContainer(this, "TerminateStep", null, "TerminatePreset");
					}
					
				}

				return terminatePresetContainer;
			}
		}

        /// <summary>
        /// Runs when a security sequence's container reports a new Preset. If the new preset is
        /// shared, every step preset is emptied and refilled with one assignment per terminate
        /// assignment. A preset that is not shared leaves the steps untouched.
        /// </summary>
        private void TerminatePresetContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Preset")
            {
                if (TerminatePreset.IsShared)
                {
                    Sequence sequence = this;
                    // The terminate-preset handler and each step's own listener are detached while
                    // step presets are rebuilt and reattached afterwards, so these edits are not
                    // reported to those handlers.
                    RemoveTerminateStepPresetListner();
                    foreach (var sequenceStep in sequence.GetChildSequenceSteps())
                    {
                        sequenceStep.RemoveStepPresetListner();
                        // A snapshot list is taken so the loop is not enumerating the live
                        // collection while assignments are deleted.
                        List<PresetAssignment> presetAssignmentList = sequenceStep.StepPreset.GetChildPresetAssignments().ToList<PresetAssignment>();
                        foreach (var stepPreasetAssignment in presetAssignmentList)
                        {
                            // The property handler is removed before deleting so the deleted
                            // assignment no longer calls back into this sequence.
                            stepPreasetAssignment.PropertyChanged -= this.presetAssignment_PropertyChanged;
                            stepPreasetAssignment.Delete();
                        }
                        sequenceStep.AddStepPresetListner();
                    }
                    foreach (var presetAssignment in TerminatePreset.GetChildPresetAssignments())
                    {
                        foreach (var sequenceStep in GetChildSequenceSteps())
                        {
                            sequenceStep.RemoveStepPresetListner();
                            // Every terminate assignment is added to every step at the terminate
                            // assignment's sort order; for example 3 terminate assignments and 4
                            // steps add 12 step assignments.
                            PresetAssignment stepPresetAssignment = AddStepPresetPresetAssignment(presetAssignment.SortOrder, presetAssignment, sequenceStep);
                            // Removing before adding leaves exactly one subscription even if the
                            // handler was already attached.
                            stepPresetAssignment.PropertyChanged -= this.presetAssignment_PropertyChanged;
                            stepPresetAssignment.PropertyChanged += this.presetAssignment_PropertyChanged;
                            sequenceStep.AddStepPresetListner();
                            }
                        }
                    AddTerminateStepPresetListner();
                    }
            }
        }

        /// <summary>
        /// Steps are loaded from the store on first access; later reads return the same list.
        /// </summary>
        internal SequenceStepList ChildSequenceSteps
		{
			get
			{
                if (childSequenceSteps == null)
                {
                    childSequenceSteps = new SequenceStepList(this, "ChildSequenceSteps");
                    childSequenceSteps.Fetch();
                }
                return childSequenceSteps;
			}
		}

		AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
		{
			get
			{
				if (timeclockAssignableObjectAssociations == null)
				{
					FetchTimeclockAssignableObjectAssociationsForThisSequence();
				}
                
				return timeclockAssignableObjectAssociations;
			}
		}

        /// <summary>
        /// True only for security sequences; cloning uses it to decide whether the copy's terminate
        /// listeners must be detached and later reattached.
        /// </summary>
        bool AddRemovePresetListner
        {
            get 
            {
                bool isAddRemove = false;
                if (ObjectType == ObjectType.SecurityModeSequence)
                {
                    isAddRemove = true;
                    
                }
                return isAddRemove;
                
            
            }
        
        }
		
		#endregion

        #region Protected Functions

		/// <summary>
		/// Rebuilds the timeclock association list, reading rows only for sequences that are
		/// already saved; a new sequence gets an empty list. Events are suppressed and the dirty
		/// state captured first, so loading does not look like an edit.
		/// </summary>
		void FetchTimeclockAssignableObjectAssociationsForThisSequence()
		{
            bool wasDirty = false;
            // The previous SuppressEvent value is saved and restored at the end, so a caller that
            // had already suppressed events keeps that setting.
            bool suppressEvent = SuppressEvent;
            SuppressEvent = true;

            wasDirty = IsDirty;

            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");

            if (!IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    dbProvider.Add("@InpAssignableObjectAssignedToID", Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        
                        // Associations already in the cache are reused rather than rebuilt from
                        // the row.
                        TimeclockAssignableObjectAssociation timeclockobject = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each association's own dirty state is captured because
                        // AssignItemInternal may mark it dirty; a clean association is marked
                        // clean again afterwards.
                        bool timeclockWasDirty = timeclockobject.IsDirty;
                        AssignItemInternal(timeclockobject);

                        if (!timeclockWasDirty)
                        {
                            timeclockobject.MarkClean();
                        }
                        // MarkOld flags the association as already stored, so it is not treated as
                        // a new row.
                        timeclockobject.MarkOld();
                    }
                }
            }

            // The sequence is marked clean only if it was clean before, so edits made before the
            // reload stay pending.
            if (!wasDirty)
            {
                MarkClean();
            }
            SuppressEvent = suppressEvent;


		}
		#endregion

		#region Internal Functions

		/// <summary>
		/// Accepts only timeclock associations; a null child or any other object type throws
		/// BelridorInvalidArgumentException.
		/// </summary>
		internal override void AssignItemInternal(ProjectDomainObjectBase child)
		{
			if (child == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidArgumentNull, new Object[]{typeof(Sequence).ToString()});
			}
            if (child.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
			{
                TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)child);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.LGCSRDInvalidObjectAssignedTo, new Object[]{typeof(Sequence).ToString()});
			}
		}

		/// <summary>
		/// Mirror of AssignItemInternal: only timeclock associations can be removed and any other
		/// type throws.
		/// </summary>
		internal override void UnassignItemInternal(ProjectDomainObjectBase child)
		{
			if (child.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
			{
                TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)child);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.LGCSRDInvalidObjectAssignedTo, new Object[]{typeof(Sequence).ToString()});
			}
		}

        #endregion

		#region Protected Functions

		/// <summary>
		/// Deletes every timeclock association that points at this sequence before the base delete
		/// runs.
		/// </summary>
		protected override void DeleteInternal()
		{
      		// A copy of the contents is iterated because deleting an association may change the
      		// list being read.
      		List<TimeclockAssignableObjectAssociation> temp = new List<TimeclockAssignableObjectAssociation>();
            temp.AddRange(TimeclockAssignableObjectAssociations.GetContents());
          
			foreach (TimeclockAssignableObjectAssociation timeclockAssignable in temp)
			{
				timeclockAssignable.Delete();
			}
			base.DeleteInternal();
		}
		#endregion

		#region Public Functions


        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
		{

			return TimeclockAssignableObjectAssociations.GetContents();
		}
        
		public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation> ObservableAssignedTimeclockAssignableObjectAssociations
		{
			get
			{
				return TimeclockAssignableObjectAssociations.GetObservableContents();
			}
		}

        /// <summary>
        /// Returns null for an id that is pending deletion as either a sequence or a security
        /// sequence. Otherwise it returns the cached object, or reads one row from the supplied
        /// reader or, if none is given, from sel_Sequence. When the query finds no row, null is
        /// passed to ValidateAndReturn.
        /// </summary>
        static Sequence FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Both object types are checked because a stored row can build either class (see
            // FetchSequence).
            var runtimeObjectTypes = new ObjectType[] { ObjectType.Sequence, ObjectType.SecurityModeSequence };
            if (DeleteManager.IsContained(runtimeObjectTypes, id))
            {
                return null;
            }
            Sequence sequence = Cache.GetCache().Get(runtimeObjectTypes, id) as Sequence;
            
            if (sequence == null)
            {
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_Sequence"))
                    {
					    dbProvider.Add("@InpSequenceID", id);

                        reader = dbProvider.ExecuteReader();

                        if (reader.Read())
                        {
                            sequence = Sequence.FetchSequence(reader);
                        }
                    }
                }
                else
                {
                    sequence = Sequence.FetchSequence(reader);
                }
            }
            return ValidateAndReturn(sequence);
        }

        /// <summary>
        /// Picks the class from the row's ObjectType byte: Sequence or SecurityModeSequence. Any
        /// other value throws, and a null reader yields null.
        /// </summary>
        static Sequence FetchSequence(IBelridorDataReader reader)
        {
            ObjectType objectType = ObjectType.INVALID;
            Sequence sequence = null;
            if (reader != null)
            {
                objectType = (ObjectType)reader.GetByte("ObjectType");
                switch (objectType)
                {
                    case ObjectType.Sequence:
                        sequence = new Sequence();
                        break;
                    case ObjectType.SecurityModeSequence:
                        sequence = new SecurityModeSequence();
                        break;

                    #region Logging
                    default:
                        throw new BelridorInvalidArgumentException(I18NStringKey.LGCSRDInvalidDatabaseValue, new object[]{objectType});
                    #endregion
                }

                if (sequence != null)
                {
                    // The object is created with the parameterless constructor, so all field
                    // values come from InitializeFromDatabase.
                    sequence.InitializeFromDatabase(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn(sequence);
        }

        /// <summary>
        /// Each Create overload maps to one private constructor, so callers outside the class get
        /// default steps and a terminate preset set up as described there.
        /// </summary>
        internal static Sequence Create(string name, ProjectDomainObjectBase belridorParent)
        {
			return new Sequence(name, belridorParent);
		}

        internal static Sequence Create(string name, SequenceType sequenceType, ProjectDomainObjectBase belridorParent)
        {
            return new Sequence(name, sequenceType, belridorParent);
        }

        internal static Sequence Create(string name, SequenceType sequenceType, ProjectDomainObjectBase belridorParent, LedLogicType ledLogicType)
        {
            return new Sequence(name, sequenceType, belridorParent, ledLogicType);
        }

		#endregion

        #region Internal Functions

        /// <summary>
        /// Resolves the id first so the cache and pending deletions are checked before the row is
        /// used to build a new object.
        /// </summary>
        internal static Sequence CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
            var id = GetSequenceIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        #endregion

        #region Public Functions

        public static Sequence Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The SequenceID column must hold a value; reading Value from an empty nullable throws
        /// InvalidOperationException.
        /// </summary>
        public static uint GetSequenceIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("SequenceID").Value;
		}

        /// <summary>
        /// Assigns the backing fields directly instead of using the setters, with events
        /// suppressed, so loading raises no change events, runs no business rules and applies none
        /// of the type-change defaults.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            id = Sequence.GetSequenceIdFromReader(reader);
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedID);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            sequenceType = (SequenceType)reader.GetByte("SequenceType");
            numberOfLoops = reader.GetByte("NumberOfLoops");
            time = reader.GetNotNullUInt32("Time");
            useAutoTrackingForSequence = reader.GetBool("UseAutoTrackingForSequence");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // A null TerminationCondition column leaves the field at its LoopCount default.
            if (reader.GetNullableByte("TerminationCondition").HasValue)
            {
                terminationCondition = (SequenceTerminationCondition)reader.GetByte("TerminationCondition");
            }

            // The parent is stored as a lazy reference, so it is only fetched when first used.
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));

            Cache.GetCache().Add(this);
			
			//Need to be after Add else cache will fetch again because it doesn't find this sequence
            if (reader.GetUInt32("TerminatePresetId").HasValue)
            {
                TerminatePresetContainer.FetchPreset(reader.GetUInt32("TerminatePresetId").Value);
            }
            // Events are switched back on and MarkOld flags the object as stored, so the freshly
            // loaded sequence starts out unchanged.
            SuppressEvent = false;
            MarkOld();
        }

        /// <summary>
        /// Deletes all steps and then empties the terminate preset container when the sequence's
        /// descendants are removed.
        /// </summary>
        protected override void DeleteDescendants()
		{
			ChildSequenceSteps.DeleteAll();
            TerminatePresetContainer.Clear();
		}

		/// <summary>
		/// Unique names are generated only for steps; any other object type gets the base name back
		/// unchanged.
		/// </summary>
		public string GetNextAvailableNameInList(RuntimeObjectType objectType, string baseName)
		{
            if (objectType == RuntimeObjectType.SequenceStep)
			{
				return ChildSequenceSteps.GenerateNextObjectNameInList(baseName);
			}
			else
			{
				return baseName;
			}
		}

        /// <summary>
        /// The parent must be an IRootAreaParent or an Area; any other parent throws
        /// NotImplementedException. The copy is created through the parent with a unique name, so
        /// it starts with its own default steps, which are deleted before this sequence's steps are
        /// pasted in.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            IRootAreaParent rootAreaParent = parent as IRootAreaParent;
            Area area = parent as Area;
            Sequence sequence = null;
            if ((rootAreaParent != null) || (area != null))
            {
                string name = String.Empty;
                if (rootAreaParent != null)
                {
                    name = rootAreaParent.GetNextAvailableNameInList(ObjectType.Sequence, Name);
                    sequence = rootAreaParent.AddNewSequence(name);
                }
                else
                {
                    name = area.GetNextAvailableNameInList(ObjectType.Sequence, Name);
                    sequence = area.AddNewSequence(name);
                }

                // Copies the scalar properties, including SequenceType, onto the new sequence
                // before its terminate preset and steps are filled.
                CopySingleChildPropertyInternal(sequence);


                // Maps this sequence to its copy in the clipboard cache; CloneAssociations later
                // uses this entry to find the copy.
                ClipboardContext.Instance.Cache.Add(this, sequence);

                

                if (this.SequenceType == SequenceType.AutomaticSequence)
                {
                    // Only automatic sequences carry a terminate preset, so only they copy one.
                    ClonePreset(TerminatePreset, sequence);
                }

                // The copy's default steps are deleted first so it ends up with exactly this
                // sequence's steps rather than defaults plus pasted ones.
                sequence.ChildSequenceSteps.DeleteAll();
                ChildSequenceSteps.PasteAllIn(sequence);

                // For security sequences the copy's terminate handlers are detached so pasting
                // does not copy assignments into the steps again; CloneAssociations reattaches
                // them.
                if (AddRemovePresetListner && this.SequenceType == SequenceType.AutomaticSequence)
                {
                    sequence.RemoveTerminateStepPresetListner();
                    sequence.RemoveTerminateStepPresetContainerListner();
                }


            }
            else
            {
                throw new System.NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }
            return sequence;
        }

        /// <summary>
        /// SequenceType is copied before TerminationCondition, Time and UseAutoTrackingForSequence
        /// because changing the type resets those three to defaults; NumberOfLoops is not reset by
        /// a type change, so its position does not matter.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            (target as Sequence).NumberOfLoops = this.NumberOfLoops;
            (target as Sequence).SequenceType = this.SequenceType;
            (target as Sequence).TerminationCondition = this.TerminationCondition;
            (target as Sequence).Time = this.Time;
            (target as Sequence).UseAutoTrackingForSequence = this.UseAutoTrackingForSequence;

        }

        /// <summary>
        /// Copies the terminate preset's associations for automatic sequences, then reattaches the
        /// copy's terminate handlers that CloneInternal detached. The copy is found through the
        /// clipboard cache, and nothing is reattached if it is not there. Step associations are
        /// copied last.
        /// </summary>
        internal override void CloneAssociations()
        {
            if (this.SequenceType == SequenceType.AutomaticSequence)
            {
                if (TerminatePreset != null)
                {
                    TerminatePreset.CloneAssociations();
                
                    Sequence seq = ClipboardContext.Instance.Cache[this] as Sequence;

                    if (AddRemovePresetListner && seq != null)
                    {
                        seq.AddTerminateStepPresetListner();
                        seq.AddTerminateStepPresetContainerListner();
                    }
                }
            }

            if (this.ChildSequenceSteps != null)
            {
                this.ChildSequenceSteps.CloneAssociations();
            }
        }

        /// <summary>
        /// Registers the destination container under the source preset in the clipboard options
        /// while PasteIn runs; the finally block removes that entry even when pasting throws.
        /// </summary>
        protected void ClonePreset(Preset copiedPreset, Sequence sequence)
        {
            ClipboardContext.Instance.Options.Add(copiedPreset, sequence.TerminatePresetContainer);

            try
            {
                copiedPreset.PasteIn(sequence);
            }
            finally
            {
                ClipboardContext.Instance.Options.Remove(copiedPreset);
            }
        }

		/// <summary>
		/// The target is cast directly, so a target that is not a Sequence throws
		/// InvalidCastException. Terminate presets are compared only when the target is automatic.
		/// </summary>
		protected override bool IsCloneOfInternal(DomainObjectBase target)
		{
            Sequence sequenceToCompareWith = (Sequence)target;

            if (!(this.ChildSequenceSteps.IsCloneOf(sequenceToCompareWith.ChildSequenceSteps) &&
                 (this.NumberOfLoops == sequenceToCompareWith.NumberOfLoops) &&
                 (this.SequenceType == sequenceToCompareWith.SequenceType) &&
                 (this.TerminationCondition == sequenceToCompareWith.TerminationCondition) &&
                 (this.Time == sequenceToCompareWith.Time) &&
                 (this.UseAutoTrackingForSequence == sequenceToCompareWith.UseAutoTrackingForSequence) &&
                (sequenceToCompareWith.SequenceType != SequenceType.AutomaticSequence || this.TerminatePreset.IsCloneOf(sequenceToCompareWith.TerminatePreset))))
            {
                return false;
            }
                 
            return true;
            }

		/// <summary>
		/// Business rules pre-validate the value before any case runs, and each case returns the
		/// previous value. Apart from TerminatePreset, a case changes state and raises a change
		/// only when the new value differs from the current one.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			var businessManager = BusinessRuleManager.GetInstance();
			object oldValue = null;

			businessManager.PreValidate(this.GetType(),this,propertyName,propertyValue);
			switch (propertyName)
			{
				case "SequenceType":
                    oldValue = SequenceType;

                    SequenceType value = (SequenceType)propertyValue;

                    // Order matters here. A missing step is added first, then
                    // UpdateSequenceDefaultProperties receives the new type while the field still
                    // holds the old one. Only after the field changes are preset assignments,
                    // conditions and timeclock associations reloaded.
                    if (sequenceType != value)
                    {
                        // Only one step is added, so a sequence with one step reaches the two
                        // steps a manual sequence needs.
                        if (value == SequenceType.ManualSequence && ChildSequenceSteps.Count < 2)
                        {
                            AddNewSequenceStep();
                        }

                        UpdateSequenceDefaultProperties(value);

                        sequenceType = value;

                        //Adding and Removing UnaffectedPresetAssignment in step preset.
                        PresetAssignment.LoadAllPresetAssignments(this);
                        LoadAllConditions();

                        // Timeclock associations are refetched after the type change.
                        FetchTimeclockAssignableObjectAssociationsForThisSequence();
                        RaisePropertyChangeAndMarkDirty("SequenceType");
                    }
                    break;
                case "NumberOfLoops":
                    oldValue = NumberOfLoops;

                    // Convert.ToByte accepts any boxed numeric value, and a value outside 0–255
                    // throws OverflowException.
                    byte numberOfLoopsValue = Convert.ToByte(propertyValue);

                    if (this.numberOfLoops != numberOfLoopsValue)
                    {
                        this.numberOfLoops = numberOfLoopsValue;
                        RaisePropertyChangeAndMarkDirty("NumberOfLoops");
                    }
                    break;
                case "Time":
                    oldValue = Time;

                    // Convert.ToUInt32 throws OverflowException for negative values or values
                    // above uint.MaxValue.
                    uint timeValue = Convert.ToUInt32(propertyValue);

                    if (this.time != timeValue)
                    {
                        this.time = timeValue;
                        RaisePropertyChangeAndMarkDirty("Time");
                    }
                    break;
                case "UseAutoTrackingForSequence":
                    oldValue = UseAutoTrackingForSequence;

                    // A direct unboxing cast, so the value must be a boxed bool.
                    bool useAutoTrackingForSequenceValue = (bool)propertyValue;

                    if (this.useAutoTrackingForSequence != useAutoTrackingForSequenceValue)
                    {
                        this.useAutoTrackingForSequence = useAutoTrackingForSequenceValue;
                        RaisePropertyChangeAndMarkDirty("UseAutoTrackingForSequence");
                    }
                    break;
                case "TerminationCondition":
                    oldValue = TerminationCondition;

                    SequenceTerminationCondition sequenceTerminationConditionValue = (SequenceTerminationCondition)propertyValue;

                    if (this.terminationCondition != sequenceTerminationConditionValue)
                    {
                        this.terminationCondition = sequenceTerminationConditionValue;
                        RaisePropertyChangeAndMarkDirty("TerminationCondition");
                    }
                    break;
                case "TerminatePreset":
                    oldValue = TerminatePresetContainer.Preset;

                    Preset presetValue = (Preset)propertyValue;

                    // The preset is handed to the container without comparison; for security
                    // sequences the container's Preset change then rebuilds the step presets (see
                    // TerminatePresetContainer_PropertyChanged).
                    this.TerminatePresetContainer.Preset = presetValue;
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
			}

			return oldValue;
		}

        /// <summary>
        /// Sets the defaults that belong to a new sequence type. Manual: the terminate preset is
        /// cleared, auto-tracking turned on, termination set to LoopUntilStop and steps made
        /// press-only. Automatic: a new local terminate preset is created, termination set to
        /// LoopUntilStop, Time reset and steps advance on press or time. A type matching neither
        /// branch keeps its current values.
        /// </summary>
        void UpdateSequenceDefaultProperties(SequenceType sequenceType)
        {
            if (sequenceType.IsManualSequence())
            {
                TerminatePresetContainer.Clear();

                // Set through the property so each default raises its own change and passes the
                // business rules.
                UseAutoTrackingForSequence = true;
                TerminationCondition = SequenceTerminationCondition.LoopUntilStop;

                foreach (SequenceStep sequenceStep in GetChildSequenceSteps())
                {
                    sequenceStep.NextStepActionType = SequenceStepNextActionType.PressOnly;
                    sequenceStep.NextStepTime = 240;
                }
            }
            else if (sequenceType == SequenceType.AutomaticSequence)
            {
                TerminatePresetContainer.CreateNewLocalPreset();

                // A security sequence's new terminate preset is seeded from the first step and
                // auto-tracking is switched off; other automatic sequences have it switched on.
                if (ObjectType == RuntimeObjectType.SecurityModeSequence)
                {
                    UpdateTerminateStepPresetAssignments();
                    UseAutoTrackingForSequence = false;
                }
                else
                {
                    UseAutoTrackingForSequence = true;
                }

                TerminationCondition = SequenceTerminationCondition.LoopUntilStop;
                Time = CONST_SEQUENCE_RUN_TIME;
                
                foreach (var sequenceStep in GetChildSequenceSteps())
                {
                    sequenceStep.NextStepActionType = SequenceStepNextActionType.PressAndTime;
                    sequenceStep.NextStepTime = 240; // HCP II and RadioRa2 Sequence step timeout in 1/10 sec.
                }
                
            }
        }

        /// <summary>
        /// Seeds the terminate preset from the first step's preset. Zones are copied with their
        /// command type and every other object is added as unaffected in its command group. The
        /// first step is indexed directly, so at least one step must exist.
        /// </summary>
        void UpdateTerminateStepPresetAssignments()
        {
            Preset presetToFetch = GetChildSequenceSteps()[0].StepPreset;

            // The terminate handler is detached while the terminate preset is filled; otherwise
            // each addition would be copied back into the step presets.
            RemoveTerminateStepPresetListner();

            foreach (PresetAssignment presetAssignment in presetToFetch.GetChildPresetAssignments())
            {
                if (presetAssignment.AssignableObject.ControlType == ControlType.Zone)
                {

                    TerminatePreset.AddNewPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                }

                else
                {

                    TerminatePreset.AddNewUnaffectedPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                }
            }

            AddTerminateStepPresetListner();

        }

        /// <summary>
        /// With an Area parent the base handling is used. Otherwise the processors of every step
        /// assignment and terminate assignment are collected without duplicates, in first-seen
        /// order. For example, steps on processors 5 and 7 and a terminate preset on 7 and 9 give
        /// [5, 7, 9], and 5 is passed as the third argument.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            List<uint> memberProcessors = new List<uint>();

            if (this.BelridorParent is Area)
            {
                base.CompileProcessorsToTransferTo();
            }
            else
            {
                foreach (SequenceStep step in GetChildSequenceSteps())
                {
                    foreach (PresetAssignment assignment in step.StepPreset.GetChildPresetAssignments())
                    {
                        foreach (uint processorId in assignment.ProcessorsToTransferToIds)
                        {
                            if (!memberProcessors.Contains(processorId))
                            {
                                memberProcessors.Add(processorId);
                            }
                        }
                    }
                }

                if (TerminatePreset != null)
                {
                    foreach (PresetAssignment assignment in TerminatePreset.GetChildPresetAssignments())
                    {
                        foreach (uint processorId in assignment.ProcessorsToTransferToIds)
                        {
                            if (!memberProcessors.Contains(processorId))
                            {
                                memberProcessors.Add(processorId);
                            }
                        }
                    }
                }

                // With no assignments the sequence is not added to the processor map.
                if (memberProcessors.Count > 0)
                {
                    //  Added this sequence to the map so it gets in to the right folder
                    ObjectToProcessorMap.Add(this, memberProcessors, memberProcessors[0]);
                }
            }
        }
        /// <summary>
        /// Copies a change to the terminate preset into every step. An added assignment gets the
        /// property handler and a matching assignment in each step, and a deleted one has its
        /// matching step assignments removed. Other change types only detach and reattach the step
        /// listeners.
        /// </summary>
        private void terminateStepPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            PresetAssignment termianteStepAssignment = e.ObjectAffected as PresetAssignment;
            if (termianteStepAssignment != null)
            {
                PresetAssignment presetAssignment = null;
                switch (e.ChangeType)
                {
                    case BelridorListChangedType.ItemAdded:
                        // Removing before adding leaves a single subscription even if the same
                        // assignment is reported as added twice.
                        termianteStepAssignment.PropertyChanged -= new PropertyChangedEventHandler(this.presetAssignment_PropertyChanged);
                        termianteStepAssignment.PropertyChanged += new PropertyChangedEventHandler(this.presetAssignment_PropertyChanged);
                        break;
                    case BelridorListChangedType.ItemDeleted:
                        termianteStepAssignment.PropertyChanged -= new PropertyChangedEventHandler(this.presetAssignment_PropertyChanged);
                        break;
                }

                foreach (var sequenceStep in GetChildSequenceSteps())
                {
                    // Each step's own listener is detached during the edit so the step's change is
                    // not handled as if the user had made it.
                    sequenceStep.RemoveStepPresetListner();

                    switch (e.ChangeType)
                    {
                        case BelridorListChangedType.ItemAdded:

                            if (this.ObjectType == ObjectType.SecurityModeSequence)
                            {
                                IAssignableObject terminateStepObject = termianteStepAssignment.AssignableObject;
                                Zone zone = terminateStepObject as Zone;
                                // Lockable targets are zones that are not DMX loads and support
                                // locking options, or control station or enclosure devices that
                                // report IsLockable; only these get the illuminated lock
                                // acknowledge command.
                                if (((zone != null && !zone.LoadType.IsDMXLoad() && zone.ControlType.DoesSupportLockingOptions()) ||
                                    ((terminateStepObject is ControlStationDevice || terminateStepObject is EnclosureDevice) &&
                                    (terminateStepObject as DomainDeviceBase).IsLockable())))
                                {
                                    presetAssignment = sequenceStep.StepPreset.AddNewPresetAssignment(e.ItemIndex, termianteStepAssignment.AssignableObject, AssignmentCommandType.IlluminatedLokSwitchAck);
                                    // The IsLatched parameter is set to 1 for the lock acknowledge
                                    // assignment.
                                    presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.IsLatched, 1);
                                }

                                else
                                {
                                    presetAssignment = sequenceStep.StepPreset.AddNewPresetAssignment(e.ItemIndex, termianteStepAssignment.AssignableObject);
                                }
                            }
                            else
                            {

                                presetAssignment = AddStepPresetPresetAssignment(e.ItemIndex, termianteStepAssignment, sequenceStep);

                                // The HVAC target point is set to unaffected only when the
                                // assignment belongs to this sequence's terminate preset and
                                // targets a PhantomHVACZone.
                                if (TerminatePreset == termianteStepAssignment.BelridorParent && termianteStepAssignment.AssignableObject is PhantomHVACZone)
                                {
                                    termianteStepAssignment.UpdateHVACZoneTargetPointToUnffacted();
                                }
                            }

                            presetAssignment.PropertyChanged -= new PropertyChangedEventHandler(this.presetAssignment_PropertyChanged);
                            presetAssignment.PropertyChanged += new PropertyChangedEventHandler(this.presetAssignment_PropertyChanged);
                            break;

                        case BelridorListChangedType.ItemDeleted:
                            // The step assignment is matched by assignable object and command
                            // group; if a step has none, that step is skipped.
                            presetAssignment = sequenceStep.StepPreset.GetPresetAssignment(termianteStepAssignment.AssignableObject, termianteStepAssignment.AssignmentCommandGroup);
                            if (presetAssignment != null)
                            {
                                presetAssignment.PropertyChanged -= new PropertyChangedEventHandler(this.presetAssignment_PropertyChanged);
                                sequenceStep.StepPreset.RemovePresetAssignment(termianteStepAssignment.AssignableObject, termianteStepAssignment.AssignmentCommandGroup);
                            }
                            break;
                    }
                    sequenceStep.AddStepPresetListner();
                }
            }
        }

        /// <summary>
        /// Colour and colour-tuning assignments are copied into the step with the terminate
        /// assignment's command type; every other group is added to the step as unaffected, keeping
        /// only object and command group.
        /// </summary>
        private PresetAssignment AddStepPresetPresetAssignment(int index, PresetAssignment presetAssignment, SequenceStep sequenceStep)
        {
            PresetAssignment stepPresetAssignment = null;

            if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.LoadState ||
                presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.CCTOnly ||
                presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.DMX3ChannelLighting ||
                presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.DMX1ChannelIntegration)
            {
                stepPresetAssignment = sequenceStep.StepPreset.AddNewPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
            }
            else
            {
                stepPresetAssignment = sequenceStep.StepPreset.AddNewUnaffectedPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
            }

            return stepPresetAssignment;
        }

        /// <summary>
        /// When an occupancy group assignment changes its command type, the same group's assignment
        /// in every step is given that command type, except in steps where it is set to
        /// MoveOccupancyGroup. Changes to other properties or objects are ignored.
        /// </summary>
        private void presetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AssignmentCommandType")
            {
                PresetAssignment presetAssignment = (PresetAssignment)sender;
                IAssignableObject assignedItem = presetAssignment.AssignableObject;
                AssignmentCommandGroup assignedGroup = presetAssignment.AssignmentCommandGroup;

                if (assignedItem is OccupancyGroup)
                {
                    foreach (SequenceStep step in GetChildSequenceSteps())
                    {
                        if (step.StepPreset.ContainsAssignableObject(assignedItem, assignedGroup))
                        {
                            PresetAssignment otherpresertassignment = step.StepPreset.GetPresetAssignment(assignedItem, assignedGroup);
                            if (otherpresertassignment.AssignmentCommandType != AssignmentCommandType.MoveOccupancyGroup)
                            {
                                SetAssignmentCommandTypeOnPropetyChanged(presetAssignment, otherpresertassignment);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the four unoccupied lighting dim-level command types are copied to the target; any
        /// other source command type leaves the target unchanged.
        /// </summary>
        private void SetAssignmentCommandTypeOnPropetyChanged(PresetAssignment sourcePresetAssignment, PresetAssignment targetPresetAssignment)
        {
            //Lighting Dim Assignment Command
            if (sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.OccupancyGroupUnoccupiedSetLightingDimLevelOnly ||
                sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.OccupancyGroupUnoccupiedSetLightingAndShadingToDimLevel ||
                sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.OccupancyGroupUnoccupiedSetLightingDimLevel ||
                sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.OccupancyGroupUnoccupiedSetLightingAndShadingDimLevel)
            {
                targetPresetAssignment.SetProperty("AssignmentCommandType", sourcePresetAssignment.AssignmentCommandType);
            }
        }

		/// <summary>
		/// Runs through AddNewChildCommand, so the step-restriction rule registered in the static
		/// constructor applies; the new step is assumed to be appended and the last step is
		/// returned.
		/// </summary>
		public virtual SequenceStep AddNewSequenceStep()
		{
            Sequence sequence = (Sequence)new AddNewChildCommand(this, RuntimeObjectType.SequenceStep).Execute();
			return sequence.ChildSequenceSteps[sequence.ChildSequenceSteps.Count - 1];
		}

		/// <summary>
		/// Inserts at the given position through the same command and returns the step now at that
		/// index.
		/// </summary>
		public SequenceStep AddNewSequenceStep(int index)
		{
            Sequence sequence = (Sequence)new AddNewChildCommand(this, RuntimeObjectType.SequenceStep, index).Execute();
			return sequence.ChildSequenceSteps[index];
		}

		public void MoveSequenceStep(SequenceStep child)
		{
            new MoveChildCommand(this, child).Execute();
		}

		public void MoveSequenceStep(int index, SequenceStep child)
		{
            new MoveChildCommand(this, child, index).Execute();
		}

       /// <summary>
       /// Each call adds another subscription, so calls should be paired with
       /// RemoveTerminateStepPresetListner to avoid copying a change into the steps more than once.
       /// </summary>
       public void AddTerminateStepPresetListner()
        {
            TerminatePreset.BelridorListChanged += new BelridorListChangedEventHandler(this.terminateStepPreset_BelridorListChanged);
        }

        public void RemoveTerminateStepPresetListner()
        {
            TerminatePreset.BelridorListChanged -= new BelridorListChangedEventHandler(this.terminateStepPreset_BelridorListChanged);
        }

        /// <summary>
        /// Attaches the container handler that rebuilds step presets when the terminate preset is
        /// replaced; paired with RemoveTerminateStepPresetContainerListner during cloning.
        /// </summary>
        public void AddTerminateStepPresetContainerListner()
        {
            TerminatePresetContainer.PropertyChanged += new PropertyChangedEventHandler(TerminatePresetContainer_PropertyChanged);
        }

        public void RemoveTerminateStepPresetContainerListner()
        {
            TerminatePresetContainer.PropertyChanged -= new PropertyChangedEventHandler(TerminatePresetContainer_PropertyChanged);
        }

		/// <summary>
		/// All four AddNewChildInternal overloads accept only SequenceStep and throw for any other
		/// child type.
		/// </summary>
		internal override DomainObjectBase AddNewChildInternal(RuntimeObjectType childObjectType)
		{
            if (childObjectType == RuntimeObjectType.SequenceStep)
			{
				return ChildSequenceSteps.AddNew();
			}

            throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidObject, new object[] { typeof(Sequence).ToString() });
		}
        
		internal override DomainObjectBase AddNewChildInternal(RuntimeObjectType childObjectType, String name)
		{
            if (childObjectType == RuntimeObjectType.SequenceStep)
			{
				return ChildSequenceSteps.AddNew(name);
			}

            throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidObject, new object[] { typeof(Sequence).ToString() });
		}
		internal override DomainObjectBase AddNewChildInternal(RuntimeObjectType childObjectType, int index)
		{
            if (childObjectType == RuntimeObjectType.SequenceStep)
			{
				return ChildSequenceSteps.InsertNew(index);
			}

            throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidObject, new object[] { typeof(Sequence).ToString() });
		}
		internal override DomainObjectBase AddNewChildInternal(RuntimeObjectType childObjectType, int index, String name)
		{
            if (childObjectType == RuntimeObjectType.SequenceStep)
			{
				return ChildSequenceSteps.InsertNew(index, name);
			}

            throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidObject, new object[] { typeof(Sequence).ToString() });
		}

		/// <summary>
		/// Both MoveChildInternal overloads accept only steps: this one appends, the next inserts
		/// at an index.
		/// </summary>
		internal override void MoveChildInternal(DomainObjectBase child)
		{
            if (child.ObjectType == RuntimeObjectType.SequenceStep)
			{
				ChildSequenceSteps.Add((SequenceStep)child);
			}
			else
			{
                throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidObject, new object[] { typeof(Sequence).ToString() });
			}
		}

		internal override void MoveChildInternal(DomainObjectBase child, int index)
		{
            if (child.ObjectType == RuntimeObjectType.SequenceStep)
			{
				ChildSequenceSteps.Insert(index, (SequenceStep)child);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidObject, new object[]{typeof(Sequence).ToString()});
			}
		}
		
		/// <summary>
		/// Returns a read-only view of the steps in their stored order; this order is used for the
		/// step-by-step loops throughout the class.
		/// </summary>
		public ReadOnlyCollection<SequenceStep> GetChildSequenceSteps()
		{
			return ChildSequenceSteps.GetContents();
		}

		public BelridorObservableReadOnlyCollection<SequenceStep> ObservableSequenceSteps
		{
			get
			{
				return ChildSequenceSteps.GetObservableContents();
			}
		}

        /// <summary>
        /// Id is always written. A deleted sequence stops there, and every other sequence writes
        /// its full row, with the processor-only values taken from the helper methods below.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (IsDeleted)
            {
                return;
            }

            // Template ids are refreshed from the parent before they are written.
            SetTemplateIDBasedOnParent();
            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("ObjectType", (ushort)ObjectType);
            writer.Write("ParentId", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

            // Always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("IntegrationId", IntegrationId);
            writer.Write("Name", Name);
            writer.Write("SequenceType", (byte)this.SequenceType);
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            if (TerminatePreset != null)
            {
                writer.Write("TerminatePresetId", TerminatePreset.Id);
            }
            else
            {
                // Without a terminate preset a null id is written.
                writer.Write("TerminatePresetId", default(int?));
            }

            writer.Write("TerminatePresetIdForProcessor", Preset.GetIdForTransfer(TerminatePreset));
            // Time is written through GetSequenceTime, so a sequence that does not terminate on
            // time stores 0 rather than its Time value.
            writer.Write("Time", GetSequenceTime());
            writer.Write("NumberOfLoops", NumberOfLoops);
            writer.Write("NumberOfLoopsForProcessor", NumberOfLoopsForProcessor);
            // Written through GetSequenceTerminationCondition, so any non-automatic sequence
            // stores 0.
            writer.Write("TerminationCondition", GetSequenceTerminationCondition());
            writer.Write("UseAutoTrackingForSequence", UseAutoTrackingForSequence);
            WriteModeSecificProperties(writer);
        }

        /// <summary>
        /// Returns Time only for automatic sequences that end on loop time; for example an
        /// automatic LoopTimeAndCount sequence with Time 600 gives 600, while LoopCount or a manual
        /// sequence gives 0.
        /// </summary>
        internal uint GetSequenceTime()
        {
            uint timeValue = 0;
            if (SequenceType == SequenceType.AutomaticSequence)
            {
                if ((TerminationCondition == SequenceTerminationCondition.LoopTime) || (TerminationCondition == SequenceTerminationCondition.LoopTimeAndCount))
                {
                    timeValue = Time;
                }
            }

            return timeValue;
        }

        /// <summary>
        /// The enum's byte value for automatic sequences, 0 for every other type.
        /// </summary>
        internal byte GetSequenceTerminationCondition()
        {
            byte terminationConditionEnum = 0;
 
            if (SequenceType == SequenceType.AutomaticSequence)
            {
                terminationConditionEnum = (byte)TerminationCondition;
            }

            return terminationConditionEnum;
        }
		#endregion

        #region Internal Load Functions

        /// <summary>
        /// Reads every row of every result set. Sequences already in the cache, or pending
        /// deletion, are not rebuilt, and a null reader throws.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            #region Logging
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidArgumentNull, new object[] { "reader" });
            }
            #endregion

            do
            {
                while (reader.Read())
                {
                    Sequence sequence = Sequence.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// For the AutomaticSequence and ManualSequence command groups, lists one RecallSequenceStep entry per step,
        /// named after the step and numbered by its step number, followed by the control type's
        /// default parameters. Any other group gets an empty list.
        /// </summary>
        public override ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
        {
            List<ParameterValueDisplayObject> parameterValueList = new List<ParameterValueDisplayObject>();

            switch (assignmentCommandGroup)
            {
                case AssignmentCommandGroup.AutomaticSequence:
                case AssignmentCommandGroup.ManualSequence:
                    foreach (var sequenceStep in GetChildSequenceSteps())
                    {
                        var paramDisplayObject = new ParameterValueDisplayObject(sequenceStep.Name, (int)sequenceStep.StepNumber, AssignmentCommandType.RecallSequenceStep);
                        parameterValueList.Add(paramDisplayObject);
                    }

                    // Adding default parameters to list.
                    parameterValueList.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                    break;
            }

            return parameterValueList.AsReadOnly();
        }

        /// <summary>
        /// For sequence conditions on ShiftedMode or InputState, the operand offers every step and,
        /// for automatic sequences (Sequencer control type), also the Running state; everything
        /// else is handled by the base class.
        /// </summary>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            if (conditionType.Equals(ConditionType.Sequences))
            {
                if (propertyEnum == RuntimePropertyNumberEnum.ShiftedMode || propertyEnum == RuntimePropertyNumberEnum.InputState)
                {
                    IList<object> values = new List<object>();
                    foreach (SequenceStep seqStep in GetChildSequenceSteps())
                    {
                        values.Add(seqStep);
                    }

                    //For Automatic sequence (need to add running property into the list)
                    if (ControlType.Equals(ControlType.Sequencer))
                    {
                        values.Add(SequenceState.Running);
                    }

                    return new CompositeConditionOperandValue(values);
                }
            }

            return base.GetConditionOperandValue(propertyEnum, conditionType);
        }

        /// <summary>
        /// Plain sequences write a null startup step; subclasses override this to write their own
        /// mode-specific columns.
        /// </summary>
        protected virtual void WriteModeSecificProperties(IWriter writer)
        {
            writer.Write("StartupSequenceStepID", default(uint?));
        }

        /// <summary>
        /// Step numbers start at 1; with 4 steps, number 4 returns the step at index 3 and number 5
        /// returns null.
        /// </summary>
        protected SequenceStep GetChildSequenceStepByStepNumber(int stepNumber)
        {
            if (stepNumber <= ChildSequenceSteps.Count)
            {
                return ChildSequenceSteps.GetContents()[stepNumber-1];
            }

            return null;
        }

        private void AddDefaultSequenceSteps()
        {
            AddDefaultSequenceSteps(LedLogicType.Disabled);
        }

        /// <summary>
        /// Creates a local terminate preset for automatic sequences and then adds the type's
        /// default number of steps. For open/stop/close/stop sequences the LED states alternate
        /// between the LED-logic state and off; steps 0–3 are indexed, so that type needs at least
        /// four default steps.
        /// </summary>
        protected virtual void AddDefaultSequenceSteps(LedLogicType ledLogicType)
        {
            // Add TerminatePreset
            if (this.SequenceType == SequenceType.AutomaticSequence)
            {
                TerminatePresetContainer.CreateNewLocalPreset();
            }

            for (int i = 0; i < this.SequenceType.NumberOfDefaultSteps(); i++)
            {
                AddNewSequenceStep();
            }

            if (this.SequenceType == SequenceType.OpenStopCloseStop)
            {
                // The field is written directly here, so no change is raised during construction.
                useAutoTrackingForSequence = true;

                LedState ledState = ledLogicType.GetLedStateOfShadeToggleSequenceStep();

                ChildSequenceSteps[0].LedState = ledState;
                ChildSequenceSteps[1].LedState = LedState.Off;
                ChildSequenceSteps[2].LedState = ledState;
                ChildSequenceSteps[3].LedState = LedState.Off;
            }
        }

        /// <summary>
        /// Domain, processor system and area parents each get a lazy reference with the matching
        /// fetch method; any other parent type leaves the parent unset.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                case ObjectType.ProjectHub:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.ProcessorSystem:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;
                case ObjectType.Area:
                case ObjectType.NonRemoteArea:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
                    break;
            }
        }
        #endregion

        #region Internal Infrastructure
		/// <summary>
		/// Loads a stored step into the list without going through the add commands; any other
		/// child type throws.
		/// </summary>
		internal override void LoadChildInternal(DomainObjectBase child)
		{
			if (child.ObjectType == ObjectType.SequenceStep)
			{
				ChildSequenceSteps.LoadItem((SequenceStep)child);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.LGCExceptionInvalidObject, new object[]{typeof(Sequence).ToString()});
			}
		}

        /// <summary>
        /// Loads a stored timeclock association into the list; any other type throws.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            if (child.ObjectType ==  ObjectType.TimeclockAssignableObjectAssociation)
            {
                TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.LGCSRDInvalidObjectAssignedTo, new Object[]{typeof(Sequence).ToString()});
            }
        }

        #endregion

        /// <summary>
        /// True when the preset is this sequence's terminate preset or the preset of any of its
        /// steps.
        /// </summary>
        internal bool IsAssociatedToPreset(Preset preset)
        {
            bool isAssociated = false;
            if (TerminatePreset == preset || this.ObservableSequenceSteps.Any(step=>step.StepPreset == preset))
            {
                isAssociated = true;
            }
            return isAssociated;
        }

        /// <summary>
        /// Runs the add as a command and returns the new assignment from the first step, which
        /// AddNewPresetAssignmentToSequnceStepInternal fills.
        /// </summary>
        public PresetAssignment AddNewPresetAssignmentToSequenceStepCommand(IAssignableObject assignableObject, VenetianBlindAffectedProperties venetianBlindAffectedProperties)
        {
            var command = new AddNewPresetAssignmentToSequnceStepCommand(this, assignableObject, venetianBlindAffectedProperties);
            Sequence sequence = (Sequence)command.Execute();
            return sequence.ObservableSequenceSteps[0].GetPresetAssignment(assignableObject);
        }

        /// <summary>
        /// Expects at least four steps, used as on, off, raised and lowered. Only the on step gets
        /// a new assignment; the other three are looked up and changed, so they must already hold
        /// an assignment for the object once it has been added to the on step.
        /// </summary>
        internal PresetAssignment AddNewPresetAssignmentToSequnceStepInternal(IAssignableObject assignableObject, VenetianBlindAffectedProperties venetianBlindAffectedProperties)
        {
            PresetAssignment presetAssignment = null;
            SequenceStep onStep = this.ObservableSequenceSteps[0];
            SequenceStep offStep = this.ObservableSequenceSteps[1];
            SequenceStep raisedStep = this.ObservableSequenceSteps[2];
            SequenceStep loweredStep = this.ObservableSequenceSteps[3];

            // Shade zones use the special on-step command and every other control type uses
            // SetLevelNoFade.
            AssignmentCommandType onAssignmentCommandType = assignableObject.ControlType == ControlType.ShadeZone ? AssignmentCommandType.SpecialShadeOnStepCommand : AssignmentCommandType.SetLevelNoFade;

            presetAssignment = onStep.AddNewPresetAssignment(assignableObject, onAssignmentCommandType);
            onStep.UpdateVenetianBlindAffectedProperties(assignableObject, venetianBlindAffectedProperties);

            offStep.GetPresetAssignment(assignableObject).AssignmentCommandType = AssignmentCommandType.SetLevelAtRate;
            offStep.UpdateVenetianBlindAffectedProperties(assignableObject, venetianBlindAffectedProperties);

            PresetAssignment raisedStepPresetAssignment = raisedStep.GetPresetAssignment(assignableObject);
            // Soft-sheer shades get the special shade command with a fixed tilt parameter, other
            // shade zones the venetian-blind command, and non-shade objects a plain
            // SetLevelCommand.
            if (assignableObject.ControlType == ControlType.ShadeZone)
            {
                if ((assignableObject as ShadeZone).ShadeType.IsSoftSheerShade())
                {
                    raisedStepPresetAssignment.AssignmentCommandType = AssignmentCommandType.SpecialShadeOnStepCommand;
                    raisedStepPresetAssignment.UpdateParameter(AssignmentCommandParameterType.VenetianBlindTilt, 2);
                }
                else
                {
                    raisedStepPresetAssignment.AssignmentCommandType = AssignmentCommandType.SpecialVBOnStepCommand;
                    raisedStep.UpdateVenetianBlindAffectedProperties(assignableObject, venetianBlindAffectedProperties);
                }
            }
            else
            {
                raisedStepPresetAssignment.AssignmentCommandType = AssignmentCommandType.SetLevelCommand;
            }

            PresetAssignment loweredStepPresetAssignment = loweredStep.GetPresetAssignment(assignableObject);
            // The lowered step always uses the position-and-tilt command, whatever the object
            // type.
            loweredStepPresetAssignment.AssignmentCommandType = AssignmentCommandType.SpecialVBPosAndTiltStepCommand;
            loweredStep.UpdateVenetianBlindAffectedProperties(assignableObject, venetianBlindAffectedProperties);

            return presetAssignment;
        }


    }
}
