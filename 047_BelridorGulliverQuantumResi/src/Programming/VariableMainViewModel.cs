/*
 * Decides whether the variable detail panel is available, using the same two Variable-context
 * events that VariableDetailViewModel reacts to. Any selection of a VariableModelView turns the
 * flag on. It turns off only once the selected root area has no variables left outside vacation
 * mode, which is when the detail view model also clears its selection. Only a new selection turns
 * it back on.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The main viewModel.
    /// </summary>
    public class VariableMainViewModel : ViewModelBase
    {
        #region Field

        /// <summary>
        /// A member field variable to indicate whether the variableDetailView is avaliable.
        /// </summary>
        private bool isVariableDetailViewAvailable;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the variableDetailView is avaliable.
        /// </summary>
        public bool IsVariableDetailViewAvailable
        {
            get { return this.isVariableDetailViewAvailable; }
            private set
            {
                // Notifies only on a real change, so repeated selections raise no extra events.
                if (this.isVariableDetailViewAvailable != value)
                {
                    this.isVariableDetailViewAvailable = value;
                    this.RaisePropertyChangedEvent("IsVariableDetailViewAvailable");
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Configure all the events the viewmodel subscribes to.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Base subscriptions are kept, and the filters match VariableDetailViewModel's, so
            // both view models react to the same messages.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnUpdateVariableModelViewOnSelected, args => args.UIContext == QuantumResiUIContext.Variable && args.Data is VariableModelView);
            this.SubscribeToEvent<ObjectDeletedEvent, UIEventArgs>(this.OnUpdateVariableModelViewOnDeleted, args => args.UIContext == QuantumResiUIContext.Variable && args.Data is VariableModelView);
        }

        /// <summary>
        /// Called when a variableModelView is selected.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnUpdateVariableModelViewOnSelected(UIEventArgs args)
        {
            // Set on every matching selection, and the event data is not read beyond the filter.
            this.IsVariableDetailViewAvailable = true;
        }

        /// <summary>
        /// Called when a variableModelView is deleted.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnUpdateVariableModelViewOnDeleted(UIEventArgs args)
        {
            // Deleting one of several variables leaves the panel visible, so dropping from 2 to 1
            // keeps it and dropping from 1 to 0 hides it.
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.Count == 0)
            {
                this.IsVariableDetailViewAvailable = false;
            }
        }

        #endregion
    }
}
