/*
 * Hosts the left-hand area tree of the keypad configuration screen. It stores the UIContext as a
 * resource and merges the shared device resource dictionary, expands the tree once it loads, and
 * moves keyboard focus to the container of each newly selected item. The UIContext setter runs
 * before InitializeComponent so that these resources already exist when the XAML is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DynamicKeypadConfigurationLeftNavView.xaml
    /// </summary>
    public partial class DynamicKeypadConfigurationLeftNavView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">UIContext for this view.</param>
        public DynamicKeypadConfigurationLeftNavView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region Properties
        public UIContext UIContext
        {
            get
            {
                // Reads back the value the setter stored, or null if the resource holds something
                // that is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
                // The device Resources.xaml is loaded and merged every time the setter runs. Only
                // the constructor calls the setter, so the dictionary is merged once per view.
                ResourceDictionary dictionary = Application.LoadComponent(new Uri(@"Programming/Devices/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(dictionary);
            }
        }
        #endregion

        /// <summary>
        /// Handles Selected Item Changed event on Area Tree View.
        /// </summary>
        private void AreaTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // This is null when the generator has no container for the new item or the container
            // is not a StretchingTreeViewItem. In that case focus stays where it was.
            StretchingTreeViewItem newSelectedItem = ((e.Source as StretchingTreeView).ItemContainerGenerator.ContainerFromItem(e.NewValue)) as StretchingTreeViewItem;

            if (newSelectedItem != null)
            {
                newSelectedItem.Focus();
            }
        }

        /// <summary>
        /// Handles Loaded event on Area Tree View.
        /// </summary>
        private void StretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;

            if (treeView != null)
            {
                // Passes true to UtilityFunctions.ExpandCollapseTreeNodes once the tree has
                // loaded.
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }
    }
}
