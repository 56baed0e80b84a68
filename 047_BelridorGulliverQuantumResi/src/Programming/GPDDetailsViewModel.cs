/*
 * Tracks which GPD group is selected on the current processor system and turns it into a selected
 * preset container, publishing selection events for it. Initialize subscribes to the processor
 * system's property changes. The handler maps each group change to SelectedPresetContainer, and
 * the setter publishes select or deselect events on the event messenger.
 */
using Belridor.Gulliver.QuantumResi.Common;
using  Belridor.Gulliver.ModelViews;
using  Belridor.Gulliver.UIFramework.WpfCore;
using  Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class GPDDetailsViewModel : GPDViewModelBase
    {
        #region Member variables
        private ProcessorSystemModelView processorSystemModelView;
        #endregion

        #region Overriden Methods

        public override void Initialize()
        {
            base.Initialize();

            // Read once at initialization. If the selected root parent is not a processor system,
            // no listener is added and the selection never changes here.
            processorSystemModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView;

            if (processorSystemModelView != null)
            {
                AddPropertyChangeListener(processorSystemModelView, processorSystemModelView_PropertyChanged);
            }
        }

        private void processorSystemModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only changes to GPDGroupModelView matter, and all other properties are ignored.
            if (e.Value.PropertyName == "GPDGroupModelView")
            {
                if (processorSystemModelView?.GPDGroupModelView == null)
                {
                    SelectedPresetContainer = null;
                    return;
                }
                // Always takes the first preset container of the group's entry programming.
                SelectedPresetContainer = processorSystemModelView.GPDGroupModelView.EntryProgrammingModelView.PresetContainerModelViewCollection[0];
            }
            
        }
        #endregion

        #region SelectedPresetContainer

        private PresetContainerModelView selectedPresetContainer;

        public PresetContainerModelView SelectedPresetContainer
        {
            get
            {
                return this.selectedPresetContainer;
            }

            set
            {
                if (this.selectedPresetContainer != value)
                {
                    // Reached only when the old value is non-null, because equal values are
                    // skipped. Deselect events use the old container before it is overwritten.
                    // Switching directly from A to B publishes no deselect events for A.
                    if (value == null)
                    {
                        var gpdEntryProgrammingDeSelectedEvent = new UIEventArgs(this.UIContext, selectedPresetContainer.ProgrammingModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(gpdEntryProgrammingDeSelectedEvent);
                        var presetDeSelectedEvent = new UIEventArgs(this.UIContext, selectedPresetContainer.Preset);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(presetDeSelectedEvent);

                
                    }
                    // The field is stored and PropertyChanged is raised before the selected
                    // events, so subscribers see the new value.
                    this.selectedPresetContainer = value;
                    OnPropertyChanged(nameof(this.SelectedPresetContainer));
                    if (value != null)
                    {
                        var gpdEntryProgrammingSelectedEvent = new UIEventArgs(this.UIContext, selectedPresetContainer.ProgrammingModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(gpdEntryProgrammingSelectedEvent);
                        var presetSelectedEvent = new UIEventArgs(this.UIContext, selectedPresetContainer.Preset);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(presetSelectedEvent);

                        // Three selected events go out in order: the programming, the preset, then
                        // the container itself.
                        var fieldSelectedEvent = new UIEventArgs(this.UIContext, value);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(fieldSelectedEvent);
                    }
                }
            }
        }

        #endregion
    }
}
