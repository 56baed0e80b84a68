/*
 * Gives an ItemsControl an automation peer that reports it to screen readers as a List whose items
 * are DataItems, each with a fixed class name. The control keeps the latest peer it created and,
 * from the first creation on, listens for visibility changes. After each change it queues work at
 * Loaded priority that resets every child peer's children cache, so assistive tools see item peers
 * rebuilt for the current layout.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class AccessibleItemsControl : System.Windows.Controls.ItemsControl
    {
        #region Private Variable

        /// <summary>
        /// The latest peer built by OnCreateAutomationPeer; it is null until WPF first asks for
        /// one.
        /// </summary>
        private AutomationPeer peer;

        #endregion

        /// <summary>
        /// Creates an <see cref="AutomationPeer"/> for use by the WPF automation infrastructure.
        /// </summary>
        /// <returns>The <see cref="AutomationPeer"/> created for this control.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            if (peer == null) {
                // Subscribed only on the first call, so repeated peer creation never adds a second
                // handler.
                IsVisibleChanged += AccessibleItemsControl_IsVisibleChanged;
            }
            // Each call builds a fresh peer and replaces the stored one, so the visibility handler
            // always works with the newest peer.
            return peer = CreateAutomationPeerCore();
        }

        /// <summary>
        /// Subclasses can return their own peer here; whatever is returned is stored and used by
        /// the visibility handler.
        /// </summary>
        protected virtual AutomationPeer CreateAutomationPeerCore()
        {
            return new WrapperAutomationPeer(this);
        }

        private void AccessibleItemsControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Loaded priority runs after pending layout and render work, so the caches are reset
            // once the item containers reflect the new visibility.
            Dispatcher.InvokeAsync(() => {
                if (peer == null)
                    return;
                var children = peer.GetChildren();
                if (children == null)
                    return;
                foreach (var child in children)
                    child.ResetChildrenCache();
            }, DispatcherPriority.Loaded);
        }

        protected class WrapperAutomationPeer : ItemsControlAutomationPeer
        {
            public WrapperAutomationPeer(ItemsControl owner) : base(owner)
            {
            }

            protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
            {
                return new ItemWrapperAutomationPeer(item, this);
            }

            protected override string GetClassNameCore()
            {
                return "ItemsControl";
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.List;
            }
        }

        protected class ItemWrapperAutomationPeer : ItemAutomationPeer
        {
            public ItemWrapperAutomationPeer(object item, WrapperAutomationPeer parent) : base(item, parent)
            {
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.DataItem;
            }

            protected override string GetClassNameCore()
            {
                return "ItemsControlItem";
            }
        }
    }
}
