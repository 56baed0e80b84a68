/*
 * Code-behind for a user control that wraps an expander around a tree grid. It declares the
 * dependency properties that a hosting view binds: configurator text, the areas shown in the grid,
 * the child maps for walking the tree, the indicator type and a margin for the reset control. No
 * defaults or change callbacks are registered, so the values are only stored and read through
 * bindings.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for GPDConfigurationTreeGidControl.xaml.
    /// </summary>
    public partial class GPDConfigurationTreeGidControl : UserControl, IView
    {
        public static readonly System.Windows.DependencyProperty TextForConfiguratorProperty = System.Windows.DependencyProperty.Register(nameof(TextForConfigurator), typeof(string), typeof(GPDConfigurationTreeGidControl));

        /// <summary>
        /// Receives the area list, such as the view model's Areas, whose notifications refresh the
        /// grid.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DataContextForTreeGridProperty =
            System.Windows.DependencyProperty.Register(nameof(DataContextForTreeGrid), typeof(IEnumerable<Area>), typeof(GPDConfigurationTreeGidControl));


        /// <summary>
        /// Declared as List, so a bound value must be a List at runtime; the view model's map
        /// properties return List instances behind their IEnumerable type.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ItemChildrenListProperty =
           System.Windows.DependencyProperty.Register(nameof(ItemChildrenList), typeof(List<ItemTypeChildrenMap>), typeof(GPDConfigurationTreeGidControl));

        /// <summary>
        /// Despite its name, it holds an indicator type value rather than text, and it defaults to
        /// the enum member whose value is zero.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TextForHeaderProperty =
           System.Windows.DependencyProperty.Register(nameof(TextForHeader), typeof(PDGroupIndicatorType), typeof(GPDConfigurationTreeGidControl));
        /// <summary>
        /// With no metadata registered, the margin defaults to zero on all sides.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ResetMarginProperty =
           System.Windows.DependencyProperty.Register(nameof(ResetMargin), typeof(System.Windows.Thickness), typeof(GPDConfigurationTreeGidControl));


        public GPDConfigurationTreeGidControl()
        {
            this.InitializeComponent();
        }

        public string TextForConfigurator
        {
            get => (string)GetValue(TextForConfiguratorProperty);
            set => SetValue(TextForConfiguratorProperty, value);
        }
        public IEnumerable<Area> DataContextForTreeGrid
        {
            get => (IEnumerable<Area>)GetValue(DataContextForTreeGridProperty);
            set => SetValue(DataContextForTreeGridProperty, value);
        }

        public List<ItemTypeChildrenMap> ItemChildrenList
        {
            get => (List<ItemTypeChildrenMap>)GetValue(ItemChildrenListProperty);
            set => SetValue(ItemChildrenListProperty, value);
        }
        public PDGroupIndicatorType TextForHeader
        {
            get => (PDGroupIndicatorType)GetValue(TextForHeaderProperty);
            set => SetValue(TextForHeaderProperty, value);
        }
        public System.Windows.Thickness ResetMargin
        {
            get => (System.Windows.Thickness)GetValue(ResetMarginProperty);
            set => SetValue(ResetMarginProperty, value);
        }



    }
}
