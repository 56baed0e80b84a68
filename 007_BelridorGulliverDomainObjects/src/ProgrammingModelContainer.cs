/*
 * Keeps the one programming model attached to a domain object. That model is either a global model
 * held by reference or a local model owned by the object through a private single-child slot.
 * Assigning the property accepts only global models or null, and it empties the local slot. The
 * Create methods, and fetching a non-global model, put a model in the slot, and Replace copies the
 * old local model's state into the new one. Around every switch the PropertyChanged handler moves
 * from the old model to the new one, so a model marked deleted drops out by itself.
 */
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ProgrammingModelContainer
    {
        /// <summary>
        /// Current model, global or local; it is null when none is attached or once the attached
        /// model has been marked deleted.
        /// </summary>
        private ProgrammingModel programmingModel;
        /// <summary>
        /// Slot that owns the local model under the parent; when the current model is local, it is
        /// this slot's Value.
        /// </summary>
        private ProgrammingModelSingleChild programmingModelSingleChild;

        public ProgrammingModelContainer(ProjectDomainObjectBase parent, string defaultName)
        {
            programmingModelSingleChild = new ProgrammingModelSingleChild(parent, defaultName);
        }

        public ProgrammingModel ProgrammingModel
        {
            get
            {
                return programmingModel;
            }
            set
            {
                // Detach first: the old model is about to be replaced, and a handler left on it
                // would null this container's reference if that old model were deleted later.
                RemoveEventHandlers();
                if (value != null && value.IsDeleted)
                {
                    // We should not transfer a Deleted child to values. Silently transform
                    // the assignment to Null.

                    value = null;
                }

                // A non-global model cannot be attached by assignment and throws
                // BelridorInvalidArgumentException; local models come in only through the Create
                // and Fetch methods, which build them in or place them into the owned slot.
                if (value != null && !value.IsGlobal)
                {   
                    AddEventHandlers();
                    throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.ProgrammingModelExceptionReassociation);
                }

                // The slot is emptied even when the new value is null or global, so any assignment
                // discards the local model this object owned.
                programmingModelSingleChild.Clear();
                programmingModel = value;
                AddEventHandlers();
            }
        }

        /// <summary>
        /// Builds a blank local model of objectType owned by the parent, carrying over the state of
        /// the previous local model if there was one.
        /// </summary>
        public void CreateNewLocalProgrammingModel(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
        {
            ReplaceNewLocalProgrammingModel(objectType);
        }

        /// <summary>
        /// Uses the current model's object type, or SingleActionProgrammingModel when there is no
        /// model or it is an advanced conditional one.
        /// </summary>
        public void CreateNewLocalSimpleConditionalProgrammingModel(Variable variableObject)
        {
            ReplaceNewLocalSimpleConditionalProgrammingModel(variableObject);
        }

        public void CreateNewLocalSimpleConditionalProgrammingModel(Variable variableObject, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
        {
            ReplaceNewLocalSimpleConditionalProgrammingModel(variableObject, programmingModelObjectType);
        }

        /// <summary>
        /// Loads a model by id; if Fetch finds none, the container is left untouched. A global
        /// model is only referenced, while a local one goes into the owned slot through Replace.
        /// </summary>
        public void FetchProgrammingModel(uint id)
        {
            ProgrammingModel newPM = ProgrammingModel.Fetch(id);
            if (newPM != null)
            {
                RemoveEventHandlers();
                if (!newPM.IsGlobal)
                {
                    programmingModelSingleChild.Replace(newPM);
                }

                programmingModel = newPM;
                AddEventHandlers();
            }
        }

        private void ReplaceNewLocalProgrammingModel(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
        {
            RemoveEventHandlers();

            programmingModelSingleChild.ReplaceNew(objectType);
            programmingModel = programmingModelSingleChild.Value;

            AddEventHandlers();
        }

        private void ReplaceNewLocalSimpleConditionalProgrammingModel(Variable variableObject)
        {
            // Example: a current ToggleProgrammingModel gives a simple conditional model built
            // with the Toggle type, while no model or an AdvancedConditionalProgrammingModel falls
            // back to this default.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType type = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SingleActionProgrammingModel;
            if (programmingModel != null && ProgrammingModel.ObjectType != Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.AdvancedConditionalProgrammingModel)
            {
                type = programmingModel.ObjectType;
            }
            ReplaceNewLocalSimpleConditionalProgrammingModel(variableObject, type);
        }

        /// <summary>
        /// Reads the id of the model linked to one natural light optimizer stage. Only the first
        /// row is used, and no row leaves the container unchanged.
        /// </summary>
        public void FetchProgramingForNaturalLightOptimizerStage(uint parentId)
        {

            using (IDBProvider dBProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_ProgrammingModelForNaturalLightOptimizerStage"))
            {
                dBProvider.Add("@NaturalLightOptimizerStageId", parentId);
                Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader dataReader = dBProvider.ExecuteReader();
                if (dataReader.Read())
                {
                    FetchProgrammingModel(dataReader.GetNotNullUInt32("ProgrammingModelID"));
                }
            }
        }

        /// <summary>
        /// Same as the other overload, but the caller gives the type; the slot builds the model
        /// from variableObject and swaps it in.
        /// </summary>
        private void ReplaceNewLocalSimpleConditionalProgrammingModel(Variable variableObject, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
        {
            RemoveEventHandlers();

            programmingModelSingleChild.ReplaceNewSimpleConditionalProgrammingModel(variableObject, programmingModelObjectType);
            programmingModel = programmingModelSingleChild.Value;

            AddEventHandlers();
        }

        /// <summary>
        /// Only an IsDeleted change to true clears the reference; other property changes, and a
        /// change back to not deleted, are ignored.
        /// </summary>
        private void programmingModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDeleted")
            {
                if (((ProgrammingModel)sender).IsDeleted)
                {
                    programmingModel = null;
                }
            }
        }

        #region Deletion Helpers
        /// <summary>
        /// used internally for deletion of the object containing this container.
        /// Child, will not be accessible afterwords but will exist in memory
        /// marked as Deleted
        /// </summary>
        internal void Clear()
        {
            // The handler is detached before the reference is dropped, because afterwards there
            // would be no model left to detach it from.
            RemoveEventHandlers();
            programmingModel = null;
            programmingModelSingleChild.Clear();
        }
        #endregion

        /// <summary>
        /// Null-safe. It must be paired with RemoveEventHandlers on the same model, or the handler
        /// is subscribed twice and fires twice.
        /// </summary>
        private void AddEventHandlers()
        {
            if (programmingModel != null)
            {
                programmingModel.PropertyChanged += programmingModel_PropertyChanged;
            }
        }

        private void RemoveEventHandlers()
        {
            if (programmingModel != null)
            {
                programmingModel.PropertyChanged -= programmingModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Single-child slot that owns the local model and writes debug traces to the
        /// programming-corruption log whenever it is set to null or replaced.
        /// </summary>
        private class ProgrammingModelSingleChild : DomainObjectSingleChildBase<ProgrammingModel, ProjectDomainObjectBase>
        {
            public ProgrammingModelSingleChild(ProjectDomainObjectBase parent, string defaultName)
                : base(parent, defaultName)
            {
                // Nothing needed.
            }

            /// <summary>
            /// Does nothing. Expected to signal load of the child datafile.
            /// </summary>
            public override void Fetch()
            {
                // nothing needed here.
            }

            /// <summary>
            /// Fabricates and returns a ProgrammingModel ready for use.
            /// The new ProgrammingModel is owned by the Owner of this child.
            /// </summary>
            /// <returns>A new ProgrammingModel suitable for usage.</returns>
            public ProgrammingModel SetNew(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
            {
                // Unlike ReplaceNew, this goes through Set, so no state is copied from the
                // previous child.
                ProgrammingModel programmingModel = ProgrammingModel.CreateNewProgrammingModel(objectType, Owner);
                Set(programmingModel);
                return programmingModel;
            }

            
            public override void Set(ProgrammingModel child)
            {
                base.Set(child);

                if(child == null)
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(Belridor.Gulliver.Infrastructure.ProgrammingCorruptionsHelper.Log, "Tracking programming changes \r\n Programming model set as null \r\n ParentID : {ParentId}, Parent Type : {ParentType} \r\n", Owner.Id, Owner.ObjectType);
                }
            }

            /// <summary>
            /// Replaces children with child.
            /// </summary>
            public override void Replace(ProgrammingModel child)
            {
                // Nullable, so the trace shows null for a side that has no model.
                uint? oldChildId = null;
                uint? newChildId = null;
                if (Value != null)
                {
                    // we cannot save the in memory term, since the foreign keys
                    // of the children are referencing this parent object.
                    // so
                    //     1. build a term from the old one.
                    //     2. lock down the old one (mark it to not attempt to save)
                    child.LoadState(Value);
                    Value.DeletePresets = false;
                    oldChildId = Value.Id;
                }

                if (child != null)
                {
                    newChildId = child.Id;
                }

                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(Belridor.Gulliver.Infrastructure.ProgrammingCorruptionsHelper.Log, "Programming model replaced : \r\n Old Programming model Id : {OldProgrammingModelId}\r\n New ProgrammingModel Id : {NewProgrammingModelId} \r\n ParentID : {ParentId} Parent type : {ParentType} \r\n", oldChildId, newChildId, Owner.Id, Owner.ObjectType);
                base.Replace(child);
            }

            /// <summary>
            /// Replaces children with a New, blank, instance of ProgrammingModel
            /// </summary>
            /// <returns>The new replacement child</returns>
            public ProgrammingModel ReplaceNew(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
            {
                // Created under Owner and then swapped in by Replace, which first loads the
                // outgoing model's state into it.
                ProgrammingModel newItem = ProgrammingModel.CreateNewProgrammingModel(objectType, Owner);
                Replace(newItem);
                return newItem;
            }

            /// <summary>
            /// Replaces children with a New, blank, instance of ProgrammingModel that is a SimpleConditionalProgrammingModel
            /// </summary>
            /// <returns>The new replacement child</returns>
            public ProgrammingModel ReplaceNewSimpleConditionalProgrammingModel(Variable variableObject, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
            {
                // Built by SimpleConditionalProgrammingModel.Create from the owner, the variable
                // and the requested type, then swapped in the same way, inheriting the old model's
                // state.
                Belridor.Gulliver.DomainObjects.SimpleConditionalProgrammingModel simpleConditionalProgrammingModel = SimpleConditionalProgrammingModel.Create(Owner, variableObject, programmingModelObjectType);
                Replace(simpleConditionalProgrammingModel);
                return simpleConditionalProgrammingModel;
            }
        }
    }
}
