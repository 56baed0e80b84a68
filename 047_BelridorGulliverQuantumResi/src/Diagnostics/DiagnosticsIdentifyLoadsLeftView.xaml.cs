/*
 * Code-behind for the left view of the identify-loads page, which only keeps its UI context in its
 * own resources.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsIdentifyLoadsLeftView.xaml.
    /// </summary>
    public partial class DiagnosticsIdentifyLoadsLeftView : IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsIdentifyLoadsLeftView"/> class.
        /// DiagnosticsIdentifyLoadsLeftView Constructor.
        /// </summary>
        /// <param name="uiContext">UIContext object.</param>
        public DiagnosticsIdentifyLoadsLeftView(UIContext uiContext)
        {
            // The context enters the resource dictionary before InitializeComponent, so the
            // UIContext entry exists while the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UI context of Application view.
        /// </summary>
        public UIContext UIContext
        {
            // The as cast gives null when the entry is missing or of another type.
            get { return Resources["UIContext"] as UIContext; }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
