/*
 * Code-behind for the partition walls view, which keeps its UIContext as a resource under the key
 * "UIContext".
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for the PartitionWallsView.xaml.
    /// </summary>
    public partial class PartitionWallsView : UserControl, IView, IUIContextAware
    {
        public PartitionWallsView(UIContext uiContext)
        {
            // Stored before InitializeComponent so that references to the UIContext resource in
            // the loaded XAML can find it.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
