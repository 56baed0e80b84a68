/*
 * The action selector of a work tab (Design, Program, Activate, Diagnostics), written from its
 * callers (the first commit lacks it): it offers the tab's actions for the current product and
 * holds the chosen one. Choosing another action first publishes ActivateActionChangeRequested with the action being
 * left, in the view model's UIContext (the screen of that action saves its state, or cancels the change, as the tab
 * control's ApplicationTabChageRequested lets a tab do); then ActionSelectorChangingEvent, on which the
 * tab's ActionSelectCompositeViewComposer loads and shows that action's content, then
 * ActionSelectorChangedEvent, both in the view model's UIContext. An ActionSelectorChangedEvent published elsewhere
 * (a hot key, a screen's link) chooses its action here the same way. The first offered action is
 * chosen when the view model is initialized. Subclasses narrow ActionOptions.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ActionSelectorViewModel<TAction> : ViewModelBase
        where TAction : ActionSelectorTypeEnum
    {
        private TAction selectedAction;

        public virtual IList<TAction> ActionOptions
        {
            get { return TypeSafeEnum.GetValuesForCurrentProduct<TAction>(); }
        }

        public TAction SelectedAction
        {
            get { return selectedAction; }
            set
            {
                if ((object)value != (object)selectedAction)
                {
                    if (selectedAction != null)
                    {
                        UICommunicationEventArgs changeRequest = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ActivateActionChangeRequested, selectedAction);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(changeRequest);
                        if (changeRequest.Cancel)
                        {
                            RaisePropertyChangedEvent(nameof(SelectedAction));
                            return;
                        }
                    }
                    selectedAction = value;
                    RaisePropertyChangedEvent(nameof(SelectedAction));
                    EventMessenger.PublishEvent<ActionSelectorChangingEvent<TAction>, UIEventArgs<TAction>>(new UIEventArgs<TAction>(UIContext, value));
                    EventMessenger.PublishEvent<ActionSelectorChangedEvent<TAction>, UIEventArgs<TAction>>(new UIEventArgs<TAction>(UIContext, value));
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The hot keys and the screens' links publish a chosen action as ActionSelectorChangedEvent "for their own
            // selectors to pick up" (ClassicContentViewModel.HotKeyTaskSelection); choosing it here loads its tab.
            SubscribeToEvent<ActionSelectorChangedEvent<TAction>, UIEventArgs<TAction>>(args => SelectedAction = args.Data, args => args.Data != null);
        }

        public override void Initialize()
        {
            base.Initialize();
            if (selectedAction == null)
            {
                SelectedAction = ActionOptions.FirstOrDefault();
            }
        }
    }
}
