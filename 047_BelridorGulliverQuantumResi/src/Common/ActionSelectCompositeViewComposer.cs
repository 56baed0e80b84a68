/*
 * Base for tabbed composite views whose tab is chosen through an action selector. It listens for
 * the action-changing event, makes sure the chosen tab's content is loaded before selecting it,
 * and logs each selection. Once content loads it publishes a UI state query, and when content is
 * shown it activates the named view or clears the region.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public abstract class ActionSelectCompositeViewComposer<TView, TAction> : TabSelectCompositeViewComposer<TView, TAction>
        where TView : IView
        where TAction : ActionSelectorTypeEnum
    {
        protected ActionSelectCompositeViewComposer(IViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void RegisterTabSelectEvents()
        {
            // The subscription is tied to this instance so UnregisterTabSelectEvents can remove
            // it.
            EventMessenger.SubscribeToEvent<ActionSelectorChangingEvent<TAction>, UIEventArgs<TAction>>(this, SelectedActionChanging);
        }

        protected override void UnregisterTabSelectEvents()
        {
            // Removes every subscription this composer holds, not just the one added above.
            EventMessenger.UnsubscribeAll(this);
        }

        void SelectedActionChanging(UIEventArgs<TAction> args)
        {
            var action = args.Data;
            // Loading comes first so that the tab selected next already has content.
            EnsureTabLoaded(action);
            OnTabSelected(action);
        }

        protected override void OnTabSelected(TAction tab)
        {
            base.OnTabSelected(tab);
            var dict = new Dictionary<string, string> { { "Tab Dropdown Name", tab.Name } };
            DaldeVoUtilities.LogAppCenterEvent("Tab Dropdown Selected", dict);
        }

        protected override void OnTabContentLoaded(TabbedContent content)
        {
            base.OnTabContentLoaded(content);

            var eventArgs = new UIEventArgs(UIContext, null);
            EventMessenger.PublishEvent<UIStateQueryEvent, UIEventArgs>(eventArgs);
        }

        protected override void OnTabContentShown(TabbedRegion region, TabbedContent content)
        {
            base.OnTabContentShown(region, content);
            // Null content means there is nothing to show, so every view in the region is
            // deactivated instead.
            if (content != null)
            {
                ActivateViewInRegion(region.Region, content.ViewName);
            }
            else
            {
                DeActivateViewsInRegion(region.Region);
            }
        }
    }
}
