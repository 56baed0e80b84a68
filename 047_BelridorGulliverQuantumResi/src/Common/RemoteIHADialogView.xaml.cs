/*
 * Code-behind for the shade settings dialog, which forwards text box input to the view model held
 * in DataContext. On every edit, a text box's text is checked through the matching CheckForValid
 * method. When the box loses focus, the text is stored in the view model property and a wider
 * check runs: CheckForValidMeasurements for the three limit and calibration boxes, and
 * CheckForValidIHASettings for fabric thickness and tube diameter. Pressing Enter asks the view
 * model to close the dialog.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// This is the .xaml.cs code behind file contains UI interaction code. 
    /// Ideally do not use any business logic here. 
    /// All business logic should be in the view model class. 
    /// </summary>
    public partial class RemoteIHADialogView : UserControl, IView
    {
        private RemoteIHADialogViewModel RemoteIHADialogViewModel
        {
            // The cast assumes DataContext holds a RemoteIHADialogViewModel; every handler below
            // reaches the view model through this property.
            get { return (RemoteIHADialogViewModel)DataContext; }
        }

        #region Constructor
        public RemoteIHADialogView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the value is already in Resources while the
            // markup loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #endregion Constructor


        public UIContext UIContext
        {
            // Kept as a resource under the "UIContext" key; reading it returns null if that entry
            // is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void AreaShadeTree_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as StretchingTreeView;
            // A sender that is not a StretchingTreeView is ignored; otherwise the whole tree is
            // passed to the utility with true.
            if (treeView != null) UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Enter)
            {
                RemoteIHADialogViewModel.PromptCloseRemoteIHADialog();
                // Marking the key handled keeps Enter from reaching other handlers after the close
                // prompt.
                e.Handled = true;
            }
        }

        private void CloseLimitTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox; 
            // The text is committed only on losing focus; while typing, it is only checked.
            RemoteIHADialogViewModel.CloseLimit = textbox.Text;
            RemoteIHADialogViewModel.CheckForValidMeasurements();
        }
        private void CloseLimitTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.CheckForValidCloseLimit(textbox.Text);
        }

        private void CalibrationPointTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox; 
            RemoteIHADialogViewModel.CalibrationPoint = textbox.Text;
            RemoteIHADialogViewModel.CheckForValidMeasurements();
        }

        private void CalibrationPointTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.CheckForValidCalibrationPoint(textbox.Text);
        }

        private void OpenLimitTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.OpenLimit = textbox.Text;
            RemoteIHADialogViewModel.CheckForValidMeasurements();
        }

        private void OpenLimitTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.CheckForValidOpenLimit(textbox.Text);
        }

        private void FabricThicknessTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.FabricThickness = textbox.Text;
            // Passes true, where the tube diameter handler passes false to the same check.
            RemoteIHADialogViewModel.CheckForValidIHASettings(true);
        }

        private void FabricThicknessTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.CheckForValidEnteredFabricThickness(textbox.Text);
        }

        private void TubeDiameterTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.TubeDiameter = textbox.Text;
            RemoteIHADialogViewModel.CheckForValidIHASettings(false);
        }

        private void TubeDiameterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            RemoteIHADialogViewModel.CheckForValidEnteredTubeDiameter(textbox.Text);
        }
    }
}
