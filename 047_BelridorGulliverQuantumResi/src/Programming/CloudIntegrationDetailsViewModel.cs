/*
 * Tracks which keypad button is selected on the cloud-integration programming screen and passes
 * that choice on to other views through the event messenger. Selections and deselections come in
 * as events from the CloudIntegrationLeftProgramming context and are assigned to SelectedButton.
 * Each change then publishes a deselection for the old button and its programming model view,
 * stores the new button, raises the property change, and publishes a selection for the new one.
 */
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Practices.Composite.Events;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CloudIntegrationDetailsViewModel : ViewModelBase
    {
        #region Fields

        private KeypadButtonModelView selectedButton;

        #endregion

        #region Properties

        public KeypadButtonModelView SelectedButton
        {
            get { return selectedButton; }
            set
            {
                // Assigning the button that is already selected publishes nothing, so a repeated
                // selection event for the same button causes no extra traffic.
                if (value == selectedButton)
                    return;
                // This has to run before the field is overwritten, because
                // FireEventsForDeSelectedButton reads SelectedButton to find the button that is
                // being left.
                FireEventsForDeSelectedButton();
                selectedButton = value;
                OnPropertyChanged(nameof(SelectedButton));
                FireEventsForSelectedButton();
            }
        }

        #endregion Properties

        #region Event Handling
        protected override void ConfigureEventSubscriptions()
        {
            // Only events from the left programming context that carry a KeypadButtonModelView
            // reach these handlers; selections of any other kind are ignored.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedButtonChanged,
                    args => (QuantumResiUIContext)args.UIContext == QuantumResiUIContext.CloudIntegrationLeftProgramming && args.Data is KeypadButtonModelView);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDeSelectedButtonChanged,
                   args => (QuantumResiUIContext)args.UIContext == QuantumResiUIContext.CloudIntegrationLeftProgramming && args.Data is KeypadButtonModelView);
        }

        private void FireEventsForSelectedButton()
        {
            if (SelectedButton != null)
            {
                UIEventArgs selectedArgs = new UIEventArgs(UIContext, SelectedButton);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedArgs);

                // The programming model view is published as a second selection only when its type
                // is not CloudIntegrationKeypadButton, while deselection always publishes it.
                if (SelectedButton.ProgrammingModelView.ObjectType != Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.CloudIntegrationKeypadButton)
                {
                    selectedArgs = new UIEventArgs(UIContext, SelectedButton.ProgrammingModelView);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedArgs);
                }
            }
        }

        private void FireEventsForDeSelectedButton()
        {
            if (SelectedButton != null)
            {
                UIEventArgs deselectedArgs = new UIEventArgs(UIContext, SelectedButton);
                EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deselectedArgs);

                deselectedArgs = new UIEventArgs(UIContext, SelectedButton.ProgrammingModelView);
                EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deselectedArgs);
            }
        }

        void OnSelectedButtonChanged(UIEventArgs args)
        {
            // Any deselection in the filtered context clears the button, whichever button the
            // event named.
            SelectedButton = args.Data as KeypadButtonModelView;
        }

        void OnDeSelectedButtonChanged(UIEventArgs args)
        {
            SelectedButton = null;
        }
        #endregion
    }
}
