/*
 * Code-behind for the daylighting programming screen with two stacked data grids. It stores the UI
 * context in the resource dictionary under "UIContext" and then loads the markup.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ProgramDaylightingView.xaml
    /// </summary>
    public partial class ProgramDaylightingView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramDaylightingView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public ProgramDaylightingView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the resource entry exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context.
        /// </summary>
        /// <value>
        /// The UI context.
        /// </value>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
