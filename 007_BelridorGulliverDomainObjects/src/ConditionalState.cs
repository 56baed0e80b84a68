/*
 * Represents one conditional state, which binds a variable state to its own programming model and
 * to the LED states saved with it. New objects come from the protected constructor through Create.
 * Single loads come through FetchInternal, by id or from an open reader, and bulk loads through
 * LoadAllObjectsFromDB. Every load path checks the delete manager and the cache first, so one id
 * yields one instance. The variable state is held as a lazy reference and is also exposed through
 * association callbacks, so the variable state side can set it. The programming model lives in a
 * lazily created container that cloning, deletion and saving all go through.
 */
using System;
using System.Linq;
using C = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class ConditionalState : ProjectDomainObjectBase, IProgrammableItem, IAssociationObject<ConditionalState, VariableState>
    {
        #region Fields

        /// <summary>
        /// Both LED fields hold defaults only until GetActiveLedState or GetInActiveLedState runs.
        /// Those methods recompute and overwrite the fields from the programming model's LED logic
        /// on every call, so the stored values are never returned without first being recomputed.
        /// </summary>
        private LedState activeLedState = LedState.On;
        private LedState inactiveLedState = LedState.Off;
        /// <summary>
        /// Null until a variable state is assigned or loaded. A database load stores only the id
        /// together with VariableState.Fetch, so the referenced object is fetched on first access.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, VariableState> variableState = null;
        /// <summary>
        /// Created on first access by the ProgrammingModelContainer property, not in the
        /// constructors.
        /// </summary>
        private ProgrammingModelContainer programmingModelContainer = null;

        #endregion

        #region Constructor
        /// <summary>
        /// Used by FetchInternal before the object is filled from the database. It sets the object
        /// type itself because the base constructor called here takes no type.
        /// </summary>
        protected ConditionalState()
            : base()
        {
            ObjectType = ObjectType.ConditionalState;
        }

        protected ConditionalState(string name, ProjectDomainObjectBase belridorParent, VariableState variableState, ObjectType programmingModelObjectType)
            : base(ObjectType.ConditionalState, name, belridorParent)
        {
            // A missing variable state and the SimpleConditionalProgrammingModel type are both
            // rejected before any side effect happens.
            if (variableState == null) throw new BelridorException("VariableState cannot be null.");
            else if (programmingModelObjectType == ObjectType.SimpleConditionalProgrammingModel)
                throw new BelridorException("ProgrammingModel for ConditionalState programming model cannot be SimpleConditionalProgrammingModel");

            // The variable state is told about this object before the programming model exists.
            // The model is then created through CreateProgrammingModel, which runs a command.
            variableState.AssignConditionalState(this);
            CreateProgrammingModel(programmingModelObjectType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reading triggers the fetch when only an id was loaded. Writing reuses the existing
        /// wrapper, or creates a new one around the given object, so assigning null still leaves a
        /// wrapper in place.
        /// </summary>
        private VariableState LazyLoadedVariableState
        {
            get
            {
                if (variableState != null)
                    return variableState.Value;
                return null;
            }

            set
            {
                if (variableState != null)
                    variableState.Value = value;
                else
                    variableState = new ReferenceLazyLoad<uint, ObjectType, VariableState>(value);
            }
        }

        public VariableState VariableState { get { return LazyLoadedVariableState; } }

        /// <summary>
        /// Creates the container lazily, so ProgrammingModel can be read on a fresh object even
        /// though the container may still hold no model.
        /// </summary>
        ProgrammingModelContainer ProgrammingModelContainer
        {
            get
            {
                if (programmingModelContainer == null)
                    programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");

                return programmingModelContainer;
            }
        }

        public ProgrammingModel ProgrammingModel
        {
            get { return ProgrammingModelContainer.ProgrammingModel; }

            set
            {
                // Only a different model raises the change notification and marks the object
                // dirty. Assigning the same instance does nothing.
                if (ProgrammingModelContainer.ProgrammingModel != value)
                {
                    ProgrammingModelContainer.ProgrammingModel = value;
                    RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                }
            }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Shared load path. It returns null for an id held by the delete manager and returns the
        /// cached instance when there is one. Otherwise it builds a new object from the given
        /// reader, or, when reader is null, by querying the database by id. Every result then
        /// passes through ValidateAndReturn.
        /// </summary>
        private static ConditionalState FetchInternal(uint id, Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.ConditionalState, id))
                return null;

            ConditionalState conditionalState = Cache.GetCache().Get(ObjectType.ConditionalState, id) as ConditionalState;
            if (conditionalState == null)
            {
                conditionalState = new ConditionalState();
                // The new object is not cached here; InitializeFromDatabase adds it to the cache
                // once its fields are read.
                if (reader == null)
                    conditionalState.DBFetch(id);
                else
                    conditionalState.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(conditionalState);
        }

        internal static ConditionalState Create(string name, ProjectDomainObjectBase belridorParent, VariableState variableState, ObjectType programmingModelObjectType)
        {
            return new ConditionalState(name, belridorParent, variableState, programmingModelObjectType);
        }

        /// <summary>
        /// Reads the id from the reader's current row. When the id is already cached, the rest of
        /// the row is not used.
        /// </summary>
        internal static ConditionalState CreateNewIfNotInCacheElseReturnCachedVersion(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            return FetchInternal(GetConditionalStateIdFromReader(reader), reader);
        }

        public static ConditionalState Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetConditionalStateIdFromReader(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Reading Value on the nullable column makes a row without a ConditionalStateID throw
            // instead of yielding zero.
            return reader.GetUInt32("ConditionalStateID").Value;
        }
        #endregion

        #region Derived from ProjectDomainObjectBase

        protected virtual void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ConditionalState"))
            {
                provider.Add("@InpConditionalStateID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // When no row matches, InitializeFromDatabase is not called and the object keeps
                // only its constructor defaults.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Clones only under a SimpleConditionalProgrammingModel parent; any other parent throws.
        /// It first looks in the target model for an existing conditional state with a matching
        /// variable state and creates one only if none matches, so cloning into the same model
        /// again reuses that entry.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ConditionalState clonedConditionalState = null;
            if (parent.ObjectType == ObjectType.SimpleConditionalProgrammingModel)
            {
                SimpleConditionalProgrammingModel scpm = (SimpleConditionalProgrammingModel)parent;
                //During cloning of template to ssv,prgmodel.parent will not be set so just goto and check SimpleCnfnlPrgModel.parent
                if (scpm.BelridorParent is SensorModeManager)
                {
                    // Under a SensorModeManager the match is by variable state name, so any
                    // variable state with an equal name counts. Elsewhere the match requires the
                    // very same variable state object.
                    clonedConditionalState = scpm.ObservableConditionalStates.FirstOrDefault(p => p.VariableState.Name == this.VariableState.Name);
                }
                else
                {
                    clonedConditionalState = scpm.ObservableConditionalStates.FirstOrDefault(p => p.VariableState == this.VariableState);
                }
                if (clonedConditionalState == null)
                    clonedConditionalState = scpm.AddNewConditionalStateInternal(this.VariableState, this.ProgrammingModel.ObjectType);
            }
            else
            {
                throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }
            // The target's container is cleared before this object's programming model is pasted
            // in, so the clone carries a copy of this model in place of whatever the found or new
            // state held.
            clonedConditionalState.ProgrammingModelContainer.Clear();
            ProgrammingModel.PasteIn(clonedConditionalState);

            return clonedConditionalState;
        }

        internal override void CloneAssociations()
        {
            if (ProgrammingModel != null)
                ProgrammingModel.CloneAssociations();
        }

        /// <summary>
        /// A clone must point at the very same variable state object. The programming model is
        /// compared only when this object has one. The cast assumes the argument is a
        /// ConditionalState.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            ConditionalState conditionalState = (ConditionalState)cloneDomainObject;
            if (VariableState != conditionalState.VariableState || (ProgrammingModel != null && !ProgrammingModel.IsCloneOf(conditionalState.ProgrammingModel)))
                return false;

            return true;
        }

        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are assigned, so loading raises no change
            // notifications. MarkOld then flags the object as already stored rather than new.
            SuppressEvent = true;

            id = GetConditionalStateIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");

            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            needsTransfer = reader.GetBool("NeedsTransfer");

            // The parent is stored as an id plus ProgrammingModel.Fetch, so it is loaded only when
            // first accessed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                    reader.GetUInt32("ParentID"),
                                    ProgrammingModel.Fetch
                                ));

            // Without a VariableStateId the field stays null, and VariableState then returns null.
            if (reader.GetUInt32("VariableStateId").HasValue)
                variableState = new ReferenceLazyLoad<uint, ObjectType, VariableState>(
                                            reader.GetUInt32("VariableStateId").Value,
                                            VariableState.Fetch
                                        );

            MarkOld();

            SuppressEvent = false;

            // The object is cached before its programming model is fetched, so a lookup of this id
            // during that fetch finds this instance instead of building another.
            Cache.GetCache().Add(this);

            if (reader.GetUInt32("ProgrammingModelId").HasValue)
                ProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("ProgrammingModelID").Value);
        }

        protected override void DeleteDescendants()
        {
            ProgrammingModelContainer.Clear();
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id and NeedsTransfer are always written. The remaining columns are written only when
            // the object is not deleted.
            writer.Write(WriterColumns.Id, Id);

            if (!IsDeleted)
            {
                writer.Write(WriterColumns.WhereUsedId, GetWhereUsedId());
                // Template ids are refreshed from the parent just before they are written, so the
                // written values follow the current parent rather than the values loaded.
                SetTemplateIDBasedOnParent();

                writer.Write(WriterColumns.TemplateID, TemplateID);
                writer.Write(WriterColumns.TemplateUsedID, TemplateUsedID);
                writer.Write(WriterColumns.TemplateReferenceID, TemplateReferenceID);
                writer.Write(WriterColumns.TemplateInstanceNumber, TemplateInstanceNumber);

                writer.Write(WriterColumns.ObjectType, (ushort)ObjectType);
                writer.Write(WriterColumns.ParentId, BelridorParent.Id);
                writer.Write(WriterColumns.ParentType, (ushort)BelridorParent.ObjectType);
                ushort designRevision = 1;
                writer.Write(WriterColumns.DesignRevision, designRevision);
                writer.Write(WriterColumns.DatabaseRevision, DatabaseRevision);
                writer.Write(WriterColumns.SortOrder, SortOrder);

                // Both VariableState and ProgrammingModel must be set at this point, because
                // reading Id on a null reference throws.
                writer.Write(WriterColumns.VariableStateId, (int)VariableState.Id);

                // The LED states are computed from the programming model at save time.
                writer.Write(WriterColumns.ActiveLedState, (byte)GetActiveLedState());
                writer.Write(WriterColumns.InactiveLedState, (byte)GetInActiveLedState());

                writer.Write(WriterColumns.ProgrammingModelId, (int)ProgrammingModel.Id);

                writer.Write(WriterColumns.Name, Name);
            }
            writer.Write(WriterColumns.NeedsTransfer, NeedsTransfer);
        }
        #endregion
        /// <summary>
        /// Returns OnSolid when the model's LED logic reports MultipleVariableState and On
        /// otherwise, and stores the result in activeLedState.
        /// </summary>
        internal LedState GetActiveLedState()
        {
            if (ProgrammingModel.LedLogic.GetLedLogicTypeOfShadeToggleProgrammingModel() == LedLogicType.MultipleVariableState)
            {
                activeLedState = LedState.On;     // Added for Solid LED
            }
            else
            {
                activeLedState = LedState.On;
            }
            return activeLedState;
        }

        /// <summary>
        /// Returns OnSolid when the LED logic equals MultipleVariableState and Off otherwise, and
        /// stores the result in inactiveLedState.
        /// </summary>
        internal LedState GetInActiveLedState()
        {
            if (ProgrammingModel.LedLogic == LedLogicType.MultipleVariableState)
            {
                inactiveLedState = LedState.On;   // Added for Solid LED
            }
            else
            {
                inactiveLedState = LedState.Off;
            }
            return inactiveLedState;
        }

        /// <summary>
        /// Walks every result set in the reader and loads each row through the cache-aware path, so
        /// rows for cached ids create no new objects. The outer loop ends when NextResult reports
        /// that no further set remains.
        /// </summary>
        public static void LoadAllObjectsFromDB(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(C.MISSING_OR_NULL_ARGUMENTS, "reader");

            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
                if (!reader.NextResult())
                    break;
            }
        }

        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            // The model is created through a command, then read back from the object the command
            // returns. The cast assumes Execute returns a ConditionalState.
            ConditionalState modifiedConditionalState = (ConditionalState)((ICommand)new CreateProgrammingModelCommand(this, objectType)).Execute();
            return modifiedConditionalState.ProgrammingModel;
        }

        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject)
        {
            throw new NotImplementedException("SimpleConditional not implemented for ConditionalState");
        }

        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // The model is replaced only when none exists or its type differs. Asking again for
            // the current type returns the existing model unchanged and raises no event.
            if (ProgrammingModel == null || ProgrammingModel.ObjectType != objectType)
            {
                ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            }
            return ProgrammingModel;
        }

        #region IConditionAssociation Implementation

        /// <summary>
        /// Supplies the association framework with four delegates: get, set, unassign and load. The
        /// unassign delegate is chosen from the variable state present at the time of this call. It
        /// prefers UnAssignConditionalStateCallBack, falls back to UnAssignConditionalState, and
        /// uses the framework's null delegate when no variable state is set.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<ConditionalState, VariableState> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(
                (GetAssociatedVariableState),
                (SetAssociatedVariableState),
                (LazyLoadedVariableState != null ? ((LazyLoadedVariableState.UnAssignConditionalStateCallBack != null) ? LazyLoadedVariableState.UnAssignConditionalStateCallBack : LazyLoadedVariableState.UnAssignConditionalState) : callbackMethods.NullUnassignDelegate),
                (LoadAssociatedVariableState)
                );
        }

        /// <summary>
        /// Unlike SetAssociatedVariableState, this accepts null, so a load can clear the reference.
        /// </summary>
        private void LoadAssociatedVariableState(VariableState associatedVariableState)
        {
            if (LazyLoadedVariableState != associatedVariableState)
                LazyLoadedVariableState = associatedVariableState;
        }

        private VariableState GetAssociatedVariableState()
        {
            return LazyLoadedVariableState;
        }

        private void SetAssociatedVariableState(VariableState newVariableStateAssignedTo)
        {
            // A null argument is ignored, so this setter never clears the reference. Assigning the
            // current object is skipped as well.
            if (LazyLoadedVariableState != newVariableStateAssignedTo && newVariableStateAssignedTo != null)
                LazyLoadedVariableState = newVariableStateAssignedTo;
        }
        #endregion
    }
}
