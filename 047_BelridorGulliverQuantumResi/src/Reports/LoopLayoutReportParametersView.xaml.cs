/*
 * Code-behind for the loop layout report parameter view. It keeps its UIContext in the control's
 * resources under "UIContext", closes combo box drop-downs on Enter, turns indeterminate group
 * checkboxes into unchecked, and exposes DataContext through IView.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.UIFramework.WpfCore;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using UIFramework;

    /// <summary>
    /// Represents the view for printing parameters for loop layout report
    /// </summary>
    public partial class LoopLayoutReportParametersView : UserControl, IView, IUIContextAware
    {
        public LoopLayoutReportParametersView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource is already present
            // while the markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Every key is marked handled, not only Enter, so the combo box receives no key input
        /// through normal handling.
        /// </summary>
        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                (sender as ComboBox).IsDropDownOpen = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// A click that leaves the checkbox indeterminate (null) is changed to unchecked, so users
        /// never leave a group in the third state.
        /// </summary>
        private void ReportItemGroupCheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = e.Source as CheckBox;
            if (!cb.IsChecked.HasValue)
            {
                cb.IsChecked = false;
            }
        }

        /// <summary>
        /// The explicit IView member forwards to the control's own DataContext.
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { this.DataContext = value; }
        }
    }
}
