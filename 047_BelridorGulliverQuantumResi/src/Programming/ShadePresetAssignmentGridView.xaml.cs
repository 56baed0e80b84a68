/*
 * Code-behind for the preset assignment grid. The constructor stores the given UIContext under the
 * "UIContext" resource key before InitializeComponent, and the UIContext property reads and writes
 * that same key.
 */
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ShadePresetAssignmentGridView.xaml
    /// </summary>
    public partial class ShadePresetAssignmentGridView : IView, IUIContextAware
    {
        public ShadePresetAssignmentGridView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UIContext
        /// </summary>
        public UIContext UIContext
        {
            // Returns null if the resource holds anything other than a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

    }
}
