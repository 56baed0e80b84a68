/*
 * Host control for the variable screen that only records the UIContext it was created with in its
 * resources, while VariableMainViewComposer fills it with the tree and detail views.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Main view for Programming Tab.
    /// </summary>
    public partial class VariableMainView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableMainView"/> class.
        /// </summary>
        /// <param name="uiContext">The user context.</param>
        public VariableMainView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets UI context.
        /// </summary>
        public UIContext UIContext
        {
            // The as cast gives null when the entry is missing or of another type, instead of
            // throwing.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
