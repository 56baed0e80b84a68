/*
 * Shows a colour palette as tabs, one per colour group, and keeps the tab that holds the selected
 * colour open. ShowTabWithSelectedColor does the work and is rerun on load, when ItemsSource is
 * replaced and when SelectedColor changes, because tab containers may not exist until the control
 * has been laid out. When the user switches tabs, the inner list box's selection binding is
 * refreshed and the new tab takes focus.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ColorPaletteTabControl.xaml
    /// </summary>
    public partial class ColorPaletteTabControl : TabControl
    {
        /// <summary>
        /// Set when ItemsSource is replaced and cleared by the next SelectedColor change, which
        /// reruns the tab search against the new groups.
        /// </summary>
        bool isItemSourceChanged = false;
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(nameof(SelectedColor),
                                                                                                      typeof(ColorInfo),
                                                                                                      typeof(ColorPaletteTabControl),
                                                                                                      new UIPropertyMetadata(SelectedColorProperty,
                                                                                                                             null,
                                                                                                                             CoerceSelectedColor));

        public static readonly DependencyProperty SelectedDeviceProperty = DependencyProperty.Register(nameof(SelectedDevice),
                                                                                                      typeof(DomainObjectModelViewBase),
                                                                                                      typeof(ColorPaletteTabControl),
                                                                                                      new PropertyMetadata(null, null));

        /// <summary>
        /// A new ItemsSource always starts a search. The first colour change after that also starts
        /// one and clears the flag. Any later colour change starts one when the current
        /// SelectedColor equals the new value.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ItemsControl.ItemsSourceProperty)
            {
                isItemSourceChanged = true;
                ShowTabWithSelectedColor();
            }
            else if (isItemSourceChanged && e.Property == SelectedColorProperty)
            {
                ShowTabWithSelectedColor();
                isItemSourceChanged = false;
            }
            else if (e.Property == SelectedColorProperty &&
                    SelectedColor.Equals(e.NewValue))
            {
                ShowTabWithSelectedColor();
            }
        }
        public ColorInfo SelectedColor
        {
            get { return (ColorInfo)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
        public DomainObjectModelViewBase SelectedDevice
        {
            get { return (DomainObjectModelViewBase)GetValue(SelectedDeviceProperty); }
            set { SetValue(SelectedDeviceProperty, value); }
        }
        public ColorPaletteTabControl()
        {
            InitializeComponent();
        }
        private void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Turns a null assignment into the value the property already holds, so clearing
        /// SelectedColor leaves the last colour and its tab selected.
        /// </summary>
        private static object CoerceSelectedColor(DependencyObject d, object value)
        {
            if (value == null)
            {
                return (d as ColorPaletteTabControl).SelectedColor;
            }
            return value;
        }
        private void SelectedTab_Changed(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //Call UpdateTarget() on a ListBox to propagate its value into the binding.
            //Effectively overriding NotifyOnTargetUpdate = false
            if (e.OriginalSource is ColorPaletteTabControl)
            {
                // Takes the first ListBox that UtilityFunctions.FindVisualChild finds below this
                // control. UpdateTarget reloads its SelectedItem from the bound source, so the
                // newly shown list matches the current colour.
                ListBox ListBoxObject = UtilityFunctions.FindVisualChild<ListBox>(this, false);
                if (ListBoxObject != null)
                {
                    ((BindingExpressionBase)ListBoxObject.GetBindingExpression(Selector.SelectedItemProperty)).UpdateTarget();
                }

                if (this.SelectedItem != null)
                {
                    TabItem tabitem = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as TabItem;
                    if (tabitem != null)
                    {
                        tabitem.Focus();
                    }
                }
            }
        }
        private void TabControlLoaded(object sender, RoutedEventArgs e)
        {
            this.ShowTabWithSelectedColor();
        }

        /// <summary>
        /// Example: group A holds red and blue, group B holds green, tab A is open and
        /// SelectedColor is green. A lacks green, so the loop reaches B and selects its TabItem.
        /// Nothing happens while ItemsSource or SelectedColor is null.
        /// </summary>
        private void ShowTabWithSelectedColor()
        {
            var tabControl = this;
            var selectedColor = this.SelectedColor;
            if (tabControl != null && tabControl.ItemsSource != null && selectedColor != null)
            {
                var currentContainerContainingTheColor = false;
                if (this.SelectedItem != null)
                {
                    if ((this.SelectedItem as KeyValuePair<ColorGroupInfo, List<ColorInfo>>?).Value.Value.Contains(selectedColor))
                    {
                        currentContainerContainingTheColor = true;
                    }
                }

                if (currentContainerContainingTheColor == false)
                {
                    // The foreach casts every item to this pair type, so ItemsSource must hold
                    // only group-to-colour-list pairs.
                    foreach (KeyValuePair<ColorGroupInfo, List<ColorInfo>> group in tabControl.ItemsSource)
                    {
                        if (group.Value.Contains(selectedColor))
                        {
                            // ContainerFromItem returns null for a tab whose container is not
                            // generated yet; that group is passed over and the search goes on.
                            var item = tabControl.ItemContainerGenerator.ContainerFromItem(group) as TabItem;
                            if (item != null)
                            {
                                item.IsSelected = true;
                                break;
                            }
                        }
                    }

                    // Applies only when no tab is open at all. An open tab that lacks the colour
                    // stays open if no match was found.
                    if (tabControl.SelectedItem == null && tabControl.Items.Count > 0)
                    {
                        var item = tabControl.ItemContainerGenerator.ContainerFromItem(tabControl.Items[0]) as TabItem;
                        if (item != null)
                        {
                            item.IsSelected = true;
                        }
                    }
                }
            }
        }
    }
}
