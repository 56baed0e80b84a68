/*
 * Shows the optimizer shows in an ExtendedListBox whose item template holds a text box and six
 * editable combo boxes. The constructor stores the UIContext in resources before the XAML loads.
 * Each templated text box takes focus with its text selected when it loads, and each editable
 * combo box copies its Text into its inner text box whenever it loses focus, so the two cannot
 * stay out of step.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for NaturalLightOptimizationRightPanelView.xaml
    /// </summary>
    public partial class NaturalLightOptimizationRightPanelView : UserControl, IView
    {
        public NaturalLightOptimizationRightPanelView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs for every item's text box as its template is loaded, so each new list item
            // receives focus with its text selected.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }
        
        // #40182: The "set text, set selection, and move caret"
        // steps in FocusTextBoxWithSelection don't execute when the end-user
        // tabs to the <editable> combo box and the combo box display string <text>
        // matches the text stored in the <Text> property of the combo box.
        // When we press the tab key to go from "Movable Shade Group Length Scale" to
        // "Naturaal Light Optimizer Privacy", the "final" stage combo box displays
        // "Uninstall" and the text is already "Uninstall". Subsequently, when we then
        // press the tab key again to go from "Naturaal Light Optimizer Privacy" to
        // "Natural Light Optimizer View", the "NLOPrivacyShow" combo box lose keyboard
        // focus for a brief instant before regaining focus.
        // Below is a hacky workaround for this issue.
        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Senders that are not combo boxes are ignored.
            var cb = sender as ComboBox;
            if (cb != null)
            {
                // PART_EditableTextBox is the inner text box that WPF's editable ComboBox template
                // shows and edits.
                var editableCombo = cb.Template.FindName("PART_EditableTextBox", cb) as TextBox;
                // cb.Text holds the combo's current value, which the inner text box can lag behind
                // after tabbing.
                var newText = cb.Text;

                // We only need to update the TextBox Text property.
                if (editableCombo.Text != newText)
                {
                    editableCombo.Text = newText;
                }
            }
        }
    }
}
