/*
 * Bridges the area tree's check boxes to the view model. The Checked and Unchecked handlers call
 * each check box's bound command with a tuple of the tree item and its new checked state, not with
 * the item alone. The view's UI context is held in its resource dictionary.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Define dependent area view class
    /// </summary>
    public partial class DefineDependentAreaView : UserControl, IView
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="uiContext"></param>
        public DefineDependentAreaView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the resource entry already exists while the
            // XAML content is built.
            UIContext = uiContext;

            InitializeComponent();
        }

        /// <summary>
        /// UI context of the view, kept in the view resources
        /// </summary>
        public UIContext UIContext
        {
            // Returns null when the entry is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        void CheckBox_Toggled(object sender, RoutedEventArgs e, bool isChecked)
        {
            var checkBox = (CheckBox)sender;
            // CommandParameter is bound to the tree item itself, so the cast expects an
            // AreaModelView; any other item type throws here.
            var commandParameter = (AreaModelView)checkBox.CommandParameter;
            checkBox.Command?.Execute((commandParameter, isChecked));
            // Stops the routed Checked or Unchecked event from bubbling further up the tree.
            e.Handled = true;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox_Toggled(sender, e, true);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox_Toggled(sender, e, false);
        }
    }
}
