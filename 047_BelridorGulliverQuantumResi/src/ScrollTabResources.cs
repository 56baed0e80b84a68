/*
 * Scrolls a tab strip one tab at a time through two routed commands bound on every RepeatButton.
 * Each execution first calls InitializeValues, which finds the ScrollViewer and TabControl from
 * the clicked button's template parents and rebuilds the tab list. It then walks the non-collapsed
 * tabs until it reaches the first fully visible one, and brings the last hidden tab before it into
 * view. Results go through static fields, which every tab control shares and each click
 * overwrites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi
{
    public class ScrollTabResources
    {
        public static readonly DependencyProperty IsNotRightAlignScrollButtonsProperty = DependencyProperty.RegisterAttached("IsNotRightAlignScrollButtons", typeof(bool), typeof(ScrollTabResources), new FrameworkPropertyMetadata(false));
        public static RoutedCommand ScrollNextCommand = new RoutedCommand("ClickCommand", typeof(ScrollTabResources));
        /// <summary>
        /// Both commands carry the same name, so WPF tells them apart by instance, not by name.
        /// </summary>
        public static RoutedCommand ScrollPreviousCommand = new RoutedCommand("ClickCommand", typeof(ScrollTabResources));
        private static ScrollViewer currScrollViewer;
        /// <summary>
        /// These fields are valid only right after InitializeValues runs. The scroll handlers read
        /// them and never keep them between clicks.
        /// </summary>
        private static List<TabItem> tabs;

        public static void SetRightAlignScrollButtons(UIElement element, bool value)
        {
            element.SetValue(IsNotRightAlignScrollButtonsProperty, value);
        }
        public static bool GetRightAlignScrollButtons(UIElement element)
        {
            return (bool)element.GetValue(IsNotRightAlignScrollButtonsProperty);
        }

        static ScrollTabResources()
        {
            // Class bindings apply to every RepeatButton in the application. They are registered
            // when the class is first touched, for example when a template references
            // ScrollNextCommand.
            CommandManager.RegisterClassCommandBinding(typeof(RepeatButton), new CommandBinding(ScrollNextCommand, ScrollNext));
            CommandManager.RegisterClassCommandBinding(typeof(RepeatButton), new CommandBinding(ScrollPreviousCommand, ScrollPrevious));
        }

        private static void ScrollPrevious(object sender, ExecutedRoutedEventArgs e)
        {
            InitializeValues(sender);
            // The starting value is returned when the very first non-collapsed tab is already
            // fully visible. For tabs A, B, C and D with only C and D fully shown, A and then B
            // are remembered, and B is brought into view.
            TabItem firstControlTab = tabs[0];
            foreach (TabItem tab in tabs.Where(tab => tab != null && tab.Visibility != Visibility.Collapsed))
            {
                if (IsTabVisible(tab))
                {
                    if (firstControlTab is null)
                    {
                        return;
                    }
                    firstControlTab.BringIntoView();
                    return;
                }
                else
                {
                    firstControlTab = tab;
                }
            }
        }

        private static void ScrollNext(object sender, ExecutedRoutedEventArgs e)
        {
            InitializeValues(sender);
            // This mirrors ScrollPrevious from the end. With A and B fully shown, D and then C are
            // remembered, and C scrolls in.
            TabItem firstControlTab = tabs[^1];
            foreach (TabItem tab in tabs.Where(tab => tab != null && tab.Visibility != Visibility.Collapsed).Reverse())
            {
                if (IsTabVisible(tab))
                {
                    if (firstControlTab is null)
                    {
                        return;
                    }
                    firstControlTab.BringIntoView();
                    return;
                }
                else
                {
                    firstControlTab = tab;
                }
            }
        }

        private static void InitializeValues(object sender)
        {
            // The button is assumed to be templated inside a ScrollBar, which sits inside a
            // ScrollViewer that belongs to a TabControl's template.
            currScrollViewer = ((sender as RepeatButton).TemplatedParent as ScrollBar).TemplatedParent as ScrollViewer;
            TabControl tabControl = currScrollViewer.TemplatedParent as TabControl;
            tabs = new List<TabItem>();
            foreach (object item in tabControl.Items)
            {
                // ContainerFromItem returns null for items that have no generated container yet,
                // so the list can hold nulls.
                tabs.Add(tabControl.ItemContainerGenerator.ContainerFromItem(item) as TabItem);
            }
        }

        private static bool IsTabVisible(TabItem tab)
        {
            if (!tab.IsVisible)
            {
                return false;
            }
            // The tab template's inner Grid supplies the size, or the tab itself does, and margins
            // are then added.
            FrameworkElement templateGrid = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(tab, 0), 0) as Grid;
            if (templateGrid is null)
            {
                templateGrid = tab;
            }
            double height = templateGrid.ActualHeight + tab.Margin.Bottom + tab.Margin.Top;
            double width = templateGrid.ActualWidth + tab.Margin.Left + tab.Margin.Right;
            Rect region = new Rect(0.0, 0.0, currScrollViewer.ActualWidth, currScrollViewer.ActualHeight);
            Rect element = tab.TransformToAncestor(currScrollViewer).TransformBounds(new Rect(0, 0, width, height));
            // Only a fully contained tab counts as visible, so a tab that is clipped even partly
            // is treated as hidden and scrolled to.
            return region.Contains(element);
        }
    }
}
