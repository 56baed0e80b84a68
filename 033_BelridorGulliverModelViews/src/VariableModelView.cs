/*
 * Wraps a project Variable under a processor system or the domain, exposing its type, scope,
 * states and default state. The state collection is built on first use, and new states are added
 * through the domain object and then looked up in that collection. Domain change notices are
 * translated for the interface. A new default state makes each state's view raise IsDefault. A
 * sensor handler change refreshes the root area's variable list that excludes vacation mode.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.ModelViews
{
    public class VariableModelView : AssignableObjectModelViewBase,
        IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>,
        IParentModelViewType<DomainModelView, Domain>
    {
        #region Private Members
        #region Fields
        /// <summary>
        /// Static, so the cached scope list is shared by every variable view.
        /// </summary>
        private static IEnumerable<VariableScope> variableScopesAvailable;
        private VariableStateModelViewCollection variableStateModelViewCollection;
        #endregion
        #region Properties

        internal Variable Variable
        {
            get { return (Variable)DomainObject; }
        }

        /// <summary>
        /// Read-only mirror of the domain flag. It is re-raised from DomainObject_PropertyChanged.
        /// </summary>
        public bool HasAssignedSensorEventHandler
        {
            get
            {
                return Variable.HasSensorEventHandler;
            }
        }

        #endregion

        #endregion

        #region Public Members
        #region Properties

        /// <summary>
        /// Gets the model view collection of the VariableState objects associated with this Variable model view.
        /// </summary>
        public VariableStateModelViewCollection VariableStateModelViewCollection
        {
            get
            {
                if (this.variableStateModelViewCollection == null)
                {
                    // Built once around the domain object's observable state list, with this view
                    // as parent.
                    this.variableStateModelViewCollection = new VariableStateModelViewCollection(Variable.ObservableVariableStates, this);

                }
                return this.variableStateModelViewCollection;
            }
        }

        /// <summary>
        /// Gets and sets variable type
        /// </summary>
        public VariableType Type
        {
            get
            {

                return Variable.Type;
            }

            set
            {
                Variable.Type = value;
            }
        }

        /// <summary>
        /// Gets and sets variable scope
        /// </summary>
        public VariableScope Scope
        {
            get
            {
                return Variable.Scope;
            }

            set
            {
                Variable.Scope = value;
            }
        }


        public static IEnumerable<VariableScope> VariableScopesAvailable
        {
            get
            {
                if (variableScopesAvailable == null)
                {
                    // Lists every VariableScope member except the one whose value is 0. Only the
                    // deferred query is cached, so it is re-evaluated on each enumeration.
                    variableScopesAvailable = Enum.GetValues(typeof(VariableScope)).Cast<VariableScope>().Where(x => (int)x != 0);
                }
                return variableScopesAvailable;
            }
        }

        /// <summary>
        /// Gets the default variable state model view for this variable
        /// </summary>
        public VariableStateModelView DefaultVariableState
        {
            get
            {
                // Looked up afresh on each read, so it follows the domain object's current
                // default.
                return ModelViewCache.GetModelView<VariableStateModelView>(Variable.DefaultVariableState);
            }
        }

        /// <summary>
        /// Gets the name for this variable.
        /// </summary>
        public override string DisplayName
        {
            get { return Variable.DisplayName; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Add a new variable state.
        /// </summary>
        /// <returns></returns>
        public VariableStateModelView AddNewVariableState()
        {
            // The domain object creates the state, and GetModelView returns that state's view from
            // the collection.
            return this.VariableStateModelViewCollection.GetModelView(Variable.AddNewVariableState());
        }
                
        /// <summary>
        /// Sorts the specified list of VariableModelViews by name.
        /// </summary>
        /// <param name="variablesToSort">the list of variable model views to sort</param>
        internal static void SortVariables(List<VariableModelView> variablesToSort)
        {
            // Sorts in place by Name using Comparer<string>.Default, which is culture-sensitive
            // and places null names first.
            variablesToSort.Sort(delegate(VariableModelView x, VariableModelView y) { return Comparer<string>.Default.Compare(x.Name, y.Name); });
        }

        #endregion
        #endregion

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first, and the extra notifications follow for the specific names.
            base.DomainObject_PropertyChanged(sender, e);
            if (e.PropertyName == "DefaultVariableState")
            {
                // Raised on every state's view, whose IsDefault compares its Id with this default,
                // so the previous default's view updates as well.
                foreach (var variableState in Variable.ObservableVariableStates)
                {
                    this.VariableStateModelViewCollection.GetModelView(variableState).OnPropertyChanged("IsDefault");
                }
            }
            else if (e.PropertyName == "AssignedSensorEventHandler" || e.PropertyName == "HasSensorEventHandler")
            {
                //invalidate the collections
                RootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.UpdateProperties();
                (RootAreaParentModelView as DomainObjectModelViewBase).OnPropertyChanged("VariableModelViewCollectionWithoutVacationMode");
                // Both property names refresh the list, but only HasSensorEventHandler also raises
                // the wrapper's HasAssignedSensorEventHandler.
                if (e.PropertyName == "HasSensorEventHandler")
                {
                    this.RaisePropertyChangedEvent("HasAssignedSensorEventHandler");
                }
            }

        }

    }
}
