/*
 * Builds the area template panel's composite view. While the view is alive, it listens for
 * warning-popup requests aimed at the area-function UI context and opens or closes the warnings
 * popup according to the boolean the event carries.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class AreaTemplatePanelViewComposer : CompositeViewComposer<AreaTemplatePanelContentView>
    {
        public AreaTemplatePanelViewComposer(AreaTemplatePanelViewModel areaTemplatePanelViewModel)
            : base(areaTemplatePanelViewModel)
        { }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter drops events sent for any other UI context, so only area-function
            // requests reach the handler.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this,
                                                           RegisterAreaTemplateWarningPopupHandler, 
                                                           QuantumResiUICommunicationType.RegisterAreaTemplateWarningPopup,
                                                           args => args.UIContext == QuantumResiUIContext.AreaFunction);
        }

        public override void Destroy()
        {
            // Unsubscribes first, so no popup request arrives while the base class tears the views
            // down.
            EventMessenger.UnsubscribeAll(this);
            base.Destroy();
        }
        private void RegisterAreaTemplateWarningPopupHandler(UICommunicationEventArgs args)
        {
            // Any payload that is not a bool, including null, is ignored and leaves the popup as
            // it is.
            if (args.Data is not bool)
            {
                return;
            }

            if ((bool)args.Data)
            {
                // The container view's name is the popup key, so the destroy call in the else
                // branch finds this same popup.
                CreatePopupViewComposer<AreaFunctionsWarningPopupViewModel, AreaFunctionsWarningContainerView>(nameof(AreaFunctionsWarningContainerView));
            }
            else
            {
                DestroyViewsInPopup(nameof(AreaFunctionsWarningContainerView));
            }
        }
    }
}
