/*
 * WPF view for the audit results, whose Ignore All button binds to the view model's command. It
 * keeps its UI context in its own resource dictionary.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    /// <summary>
    /// Interaction logic for AuditResultsView.xaml
    /// </summary>
    public partial class AuditResultsView : UserControl, IView, IUIContextAware
    {
        public AuditResultsView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Backed by the Resources entry keyed UIContext rather than a field, so markup can reach
        /// it as a resource; the getter returns null if the entry is missing or not a UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
