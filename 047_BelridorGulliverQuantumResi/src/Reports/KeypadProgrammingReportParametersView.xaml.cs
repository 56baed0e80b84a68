/*
 * Code-behind for the keypad programming report parameters view. It stores the view's UIContext in
 * its own resource dictionary so that markup and bindings can reach it by the "UIContext" key.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The view to display Keypad Programming report parameters.
    /// </summary>
    public partial class KeypadProgrammingReportParametersView : System.Windows.Controls.UserControl, IView
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the KeypadProgrammingReportParametersView class.
        /// </summary>
        /// <param name="uiContext">The ui context for the current view.</param>
        ///
        public KeypadProgrammingReportParametersView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource already exists when the markup loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region IUIContextAware Properties
        /// <summary>
        /// Gets the UI context for the current view.
        /// </summary>
        public UIContext UIContext
        {
            // Returns null if the resource holds anything other than a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion
    }
}
