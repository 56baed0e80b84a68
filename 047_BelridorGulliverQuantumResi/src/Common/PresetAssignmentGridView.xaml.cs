/*
 * Hosts the scene-assignment grid in a user control that keeps its UIContext in its own resource
 * dictionary and focuses editing controls as they load.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for PresetAssignmentGridView.xaml
    /// </summary>
    public partial class PresetAssignmentGridView : UserControl, IView, IUIContextAware
    {
        #region --Constructor--
        public PresetAssignmentGridView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the UIContext entry is already in Resources
            // when the XAML content loads and looks up resources.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        #endregion Constructor

        #region --Properties--
        public UIContext UIContext
        {
            // The property has no backing field of its own; the getter returns null when the entry
            // is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Handles the Loaded event of the TextBox control. Focus the text area.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The direct cast throws if this handler is attached to anything other than a TextBox;
            // the combo-box handler below has the same rule.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox) sender);
        }

        /// <summary>
        /// Handles the Loaded event of the EditingComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void EditingComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.Focus((ComboBox) sender);
        }

        #endregion Private Methods
    }
}
