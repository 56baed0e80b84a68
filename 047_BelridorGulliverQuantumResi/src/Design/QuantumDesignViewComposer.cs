/*
 * Adds event-driven opening and closing of the assignment pop-up to the design composer. Open
 * requests are accepted only from the Design context and close requests only from the
 * AssignmentPopUp context. Both act on the AssignmentView key that the base composer registers.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Design;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public  class QuantumDesignViewComposer : DesignViewComposer
    {
        public QuantumDesignViewComposer(DesignViewModel designViewModel)
            : base(designViewModel)
        {
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnOpenAssignmentViewPopup,
                QuantumResiUICommunicationType.OpenAssignmentViewPopup, args => args.UIContext == UIContext.Design);
             EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseAssignmentViewPopup,
                QuantumResiUICommunicationType.CloseAssignmentViewPopup, args => args.UIContext == QuantumResiUIContext.AssignmentPopUp);
        }

        private void OnOpenAssignmentViewPopup(object parameter)
        {
            LoadPopupViewComposer<AssignmentViewModel, AssignmentView>("AssignmentView");
        }

        private void OnCloseAssignmentViewPopup(object parameter)
        {
            DestroyPopupView("AssignmentView");
        }

        public override void Destroy()
        {
            base.Destroy();
            // Both subscriptions were made with this composer as the subscriber, so
            // UnsubscribeAll(this) releases them once the base teardown is done.
            EventMessenger.UnsubscribeAll(this);
        }
    }
}
