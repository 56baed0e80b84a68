/*
 * Hosts the presence detection left-hand panel. It keeps the supplied UIContext in the control's
 * own resource dictionary under the key UIContext, where resource lookups from the markup can find
 * it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for PresenceDetectionLeftView.xaml
    /// </summary>
    public partial class PresenceDetectionLeftView : IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceDetectionLeftView"/> class.
        /// </summary>
        /// <param name="uiContext">
        /// the current UIContext.
        /// </param>
        public PresenceDetectionLeftView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the current UIContext.
        /// </summary>
        /// <value>The UI context.</value>
        public UIContext UIContext
        {
            // The as cast returns null when the entry is missing or holds another type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
