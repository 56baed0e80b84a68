/*
 * Tracks the door chosen in the door-programming view and makes sure it has a programming model.
 * Door select and deselect events in the ProgramDoorView context set or clear SelectedDoor. The
 * setter announces the old door's deselection. For a new door, it gives the door a default
 * programming model when needed and then publishes selection events for the model and the door.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DoorProgrammingRightViewModel : ViewModelBase
    {
        private DoorModelView selectedDoor;
        public DoorModelView SelectedDoor
        {
            get
            {
                return selectedDoor;
            }
            private set
            {
                // The inequality check keeps a repeated selection of the same door from publishing
                // events again.
                if (selectedDoor != value)
                {
                    if (selectedDoor != null)
                    {
                        UIEventArgs deSelectEventArgs = new UIEventArgs(this.UIContext, selectedDoor);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deSelectEventArgs);
                    }
                    selectedDoor = value;
                    if (selectedDoor != null)
                    {
                        // Runs only for a non-null door, so a deselect just clears the property
                        // and notifies.
                        UpdateProgrammingModelOfDoor(selectedDoor);
                    }
                    RaisePropertyChangedEvent("SelectedDoor");
                }
            }
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Both subscriptions accept only DoorModelView data raised in the ProgramDoorView
            // context, so area or model selections are ignored here.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedDoorChanged,
                                (args) => { return args.UIContext == QuantumResiUIContext.ProgramDoorView && args.Data is DoorModelView; });
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDoorDeSelected,
                                (args) => { return args.UIContext == QuantumResiUIContext.ProgramDoorView && args.Data is DoorModelView; });
        }
        private void UpdateProgrammingModelOfDoor(DoorModelView doorModelView)
        {
            // A door without a programming model gets a dual-action model before anything is
            // published.
            if (doorModelView.ProgrammingModelView == null)
            {
                doorModelView.SetProgrammingModel(ProgrammingModelType.DualActionProgrammingModel);
            }
            // The programming model is announced as selected unless it is an advanced conditional
            // model.
            if (doorModelView.ProgrammingModelView?.ObjectType != ObjectType.AdvancedConditionalProgrammingModel)
            {
                UIEventArgs DeSelectEventArgs = new UIEventArgs(this.UIContext, doorModelView.ProgrammingModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(DeSelectEventArgs);
            }
            // The door itself is always announced last, after its programming model.
            UIEventArgs eventArgs = new UIEventArgs(this.UIContext, doorModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
        }
        private void OnDoorDeSelected(UIEventArgs args)
        {
            this.SelectedDoor = null;
        }
        private void OnSelectedDoorChanged(UIEventArgs args)
        {
            this.SelectedDoor = args.Data as DoorModelView;
        }
    }
}
