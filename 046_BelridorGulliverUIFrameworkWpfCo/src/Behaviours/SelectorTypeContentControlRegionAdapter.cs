/*
 * Shows a Prism region's views inside a ContentControl as tabs of a styled TabControl, so only one
 * view is displayed at a time. Adapt places a hidden placeholder tab at index 0 and then listens
 * to two region collections. Adding or removing a view adds or drops the matching tab. A change of
 * active view selects the tab whose content is that view. The first view added is activated
 * automatically, which in turn drives the selection.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class SelectorTypeContentControlRegionAdapter : ContentControlRegionAdapter
    {
        /// <summary>
        /// Name of the placeholder tab; real tabs are named with the prefix below plus a number.
        /// </summary>
        private static string nameDummyTab = "DummyTab";
        private static string nameTab = "Tab_";

        public SelectorTypeContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {

        }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            TabControl tabControl = new ContentRegionTabControl();

            AutomationProperties.SetAutomationId(tabControl, RegionManager.GetRegionName(regionTarget));
            AutomationProperties.SetName(tabControl, RegionManager.GetRegionName(regionTarget));
            Style tabControlStyle = UtilityFunctions.GetResource<Style>("SelectorTypeContentControlStyle");
            tabControl.Style = tabControlStyle;
           

            // Add dummy tab to prevent RegionActiveAwareBehavior.SyncActiveState().
            TabItem tabItem = new TabItem();
            tabItem.Visibility = Visibility.Hidden;
            tabItem.Focusable = false;
            tabItem.Name = nameDummyTab; 
            tabItem.Content = new DockPanel();
            tabControl.Items.Add(tabItem);
            regionTarget.Content = tabControl;

            region.ActiveViews.CollectionChanged += delegate
            {
                var activeView = region.ActiveViews.FirstOrDefault();
                // Tabs are matched to views by reference on Content.
                var item = tabControl.Items.Cast<TabItem>().FirstOrDefault(x => x.Content == activeView);
                if (item != null)
                {
                    tabControl.SelectedItem = item;
                }
                else
                {
                    // No tab holds the active view, including when no view is active, so the
                    // hidden placeholder is selected and nothing is shown.
                    tabControl.SelectedIndex = 0;
                }

            };

            region.Views.CollectionChanged += (sender, e) =>
            {
                
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                   
                    tabItem = new TabItem();
                    tabItem.Content = e.NewItems[0];
                    tabItem.Focusable = false;
                    // The count is read before the tab is added, so with the placeholder and two
                    // tabs already present the new tab is named Tab_3.
                    tabItem.Name = nameTab + tabControl.Items.Count.ToString();

                    tabControl.Items.Add(tabItem);

                    // Activate the first view added to the Region.
                    if (region.ActiveViews.Count() == 0)
                    {
                        region.Activate(e.NewItems[0]);
                    }
                    
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    var removedView = e.OldItems[0];
                    var tabItemToRemove = tabControl.Items.Cast<TabItem>().FirstOrDefault(x => x.Content == removedView);

                    if (tabItemToRemove != null)
                    {
                        // Content is cleared before the tab is removed, so the view is released
                        // from its tab item.
                        tabItemToRemove.Content = null;
                        tabControl.Items.Remove(tabItemToRemove);
                    }
                }
            };

        }
    }
}
