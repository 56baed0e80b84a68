/*
 * View for database integrity details that keeps its UIContext in its own resource dictionary, so
 * XAML can reach the context as a resource.
 */
namespace Belridor.Gulliver.QuantumResi.DatabaseIntegrity
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Represents a <see cref="DatabaseIntegrityDetailsView"/> instance.
    /// </summary>
    public partial class DatabaseIntegrityDetailsView : UserControl, IView, IUIContextAware
    {
        public DatabaseIntegrityDetailsView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent runs, so it is already in the
            // resource dictionary while the XAML loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UIContext.
        /// </summary>       
        public UIContext UIContext
        {
            get
            {
                // Returns null when the entry is missing or is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
    }
}
