/*
 * Behavior that reorders a TabControl's tabs by their Prism region name when the control loads. It
 * calls GetTabRegionToOrderMap to get a map from region name to zero-based position and places
 * each TabItem at that position. It then clears and refills Items in that order, and it repeats
 * this on every Loaded event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    public class OrderTabItemInTabControlBehavior : Behavior<TabControl>
    {
        public static DependencyProperty GetTabRegionToOrderMapProperty =
            DependencyProperty.Register(nameof(GetTabRegionToOrderMap), typeof(Func<Dictionary<string, int>>), typeof(OrderTabItemInTabControlBehavior));

        public Func<Dictionary<string, int>> GetTabRegionToOrderMap
        {
            get { return (Func<Dictionary<string, int>>)GetValue(GetTabRegionToOrderMapProperty); }
            set { SetValue(GetTabRegionToOrderMapProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            string regionName = string.Empty;
            var tabControl = AssociatedObject;
            var ordered = new TabItem[tabControl.Items.Count];
            // Precondition: the map func must be set before load, every item must be a TabItem
            // whose region name is in the map, and the positions must be distinct and within 0 to
            // Count-1.
            var tabRegionToOrderMap = GetTabRegionToOrderMap.Invoke();

            foreach (TabItem child in tabControl.Items)
            {
                regionName = child.GetValue(RegionManager.RegionNameProperty).ToString()!;

                // Example: items [Lights, Shades] with map {Lights: 1, Shades: 0} give ordered
                // [Shades, Lights]; a duplicate position overwrites the earlier tab and leaves a
                // null slot.
                ordered[tabRegionToOrderMap[regionName]] = child;
            }

            // Clearing happens only after the loop because Items cannot be modified while it is
            // being enumerated.
            tabControl.Items.Clear();

            foreach (TabItem item in ordered)
            {
                tabControl.Items.Add(item);
            }
        }
    }
}
