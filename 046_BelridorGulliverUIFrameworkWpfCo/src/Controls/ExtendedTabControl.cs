/*
 * A tab control that lets listeners veto a tab change before it happens and can expose its
 * template elements to automation clients. A class handler on ExtendedTabItem catches focus moving
 * to a tab and raises the tunnelling BeforeTabSelection event on the owning control with the
 * current and target indexes. If a listener sets Cancel, the handler marks the focus change
 * handled and refocuses the selected tab. When IsControlTemplateAccessible is set, a custom
 * automation peer adds peers for template parts next to the tab items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Controls
{
    public class ExtendedTabControl : TabControl
    {
        public static readonly RoutedEvent BeforeTabSelectionEvent;

        static ExtendedTabControl()
        {
           // Tunnel routing means handlers on ancestors run before handlers on the control itself.
           // The event is declared with RoutedEventHandler, so handlers cast the args to
           // TabChangeEventArgs to read the indexes and set Cancel.
           BeforeTabSelectionEvent = EventManager.RegisterRoutedEvent("BeforeTabSelection", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(ExtendedTabControl));
            // Because it is registered once for the type, this handler runs for every
            // ExtendedTabItem on the focus route, with no per-instance wiring.
            EventManager.RegisterClassHandler(
                        typeof(ExtendedTabItem),
                        Keyboard.PreviewGotKeyboardFocusEvent,
                        new KeyboardFocusChangedEventHandler(OnBeforeTabFocus));
        }

        public event RoutedEventHandler BeforeTabSelection
        {
            add { AddHandler(BeforeTabSelectionEvent, value); }
            remove { RemoveHandler(BeforeTabSelectionEvent, value); }
        }
        /// <summary>
        /// WPF reads this when it creates the automation peer and keeps that peer afterwards, so
        /// set it before automation first queries the control.
        /// </summary>
        public bool IsControlTemplateAccessible { get; set; }

        private static void OnBeforeTabFocus(object sender, KeyboardFocusChangedEventArgs args)
        {
            // Focus landing on anything other than an ExtendedTabItem, such as content inside a
            // tab, never raises the event.
            if (args.NewFocus is ExtendedTabItem)
            {
                var tabItem = sender as ExtendedTabItem;

                if (tabItem != null)
                {
                    var tabControl = tabItem.FindParent<ExtendedTabControl>();

                    // With nothing selected (index -1) there is no tab to leave, so the focus
                    // change goes ahead.
                    if (tabControl != null && tabControl.SelectedIndex >= 0)
                    {
                        // IndexOf searches Items, so it finds the tab only when the
                        // ExtendedTabItem objects are the items themselves; for generated
                        // containers it returns -1, which is then reported as NewIndex.
                        var currentIndex = tabControl.Items.IndexOf(tabItem);

                        if (tabControl.SelectedIndex != currentIndex)
                        {
                            var eventArg = new TabChangeEventArgs(BeforeTabSelectionEvent, tabControl, tabControl.SelectedIndex, currentIndex);
                            tabControl.RaiseEvent(eventArg);
                            
                            if (eventArg.Cancel)
                            {
                                // Marking the preview focus event handled stops the tab from
                                // taking focus, which is how the veto takes effect.
                                args.Handled = true;
                                if (tabControl.SelectedIndex >= 0 && tabControl.Items.Count > tabControl.SelectedIndex)
                                {
                                    var currentSelectedTabItem = tabControl.Items[tabControl.SelectedIndex] as ExtendedTabItem;
                                    if (currentSelectedTabItem != null)
                                    {
                                        // This moves focus back to the still-selected tab. The
                                        // call raises the same preview event again, but its index
                                        // equals SelectedIndex, so no second veto is requested.
                                        currentSelectedTabItem.Focus();
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Called when creating automation peer for control.
        /// </summary>
        /// <returns>An automation peer for this control.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Without the flag, the standard TabControl peer is used unchanged.
            return IsControlTemplateAccessible ? new ExtendedTabControlAutomationPeer(this) : base.OnCreateAutomationPeer();
        }

        private sealed class ExtendedTabControlAutomationPeer : TabControlAutomationPeer
        {
            public ExtendedTabControlAutomationPeer(ExtendedTabControl owner)
                : base(owner)
            {
            }

            protected override List<AutomationPeer> GetChildrenCore()
            {
                // The base children, normally the tab item peers, are copied so template peers can
                // be appended; a null base result starts an empty list.
                var peers = base.GetChildrenCore()?.ToList() ?? new List<AutomationPeer>();
                AddChildPeers(peers, Owner);
                return peers;
            }

            private static void AddChildPeers(List<AutomationPeer> peers, UIElement element)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                {
                    if (VisualTreeHelper.GetChild(element, i) is UIElement child)
                    {
                        // TabItems are skipped because the base peer already lists them, and
                        // ContentPresenter subtrees are skipped entirely, so tab content is not
                        // added here.
                        if (child is not TabItem and not ContentPresenter)
                        {
                            // An element with its own peer is added and not descended into,
                            // leaving its children to that peer; an element without a peer is
                            // searched further down.
                            var peer = UIElementAutomationPeer.CreatePeerForElement(child);
                            if (peer != null)
                            {
                                peers.Add(peer);
                            }
                            else
                            {
                                AddChildPeers(peers, child);
                            }
                        }
                    }
                }
            }
        }
    }
}
