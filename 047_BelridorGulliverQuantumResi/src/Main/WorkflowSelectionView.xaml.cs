/*
 * Code-behind for the workflow selection screen that stores the given UIContext in the control's
 * resources.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class WorkflowSelectionView : UserControl, IView
    {
        public WorkflowSelectionView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }
        public UIContext UIContext
        {
            // Because the context is kept under the "UIContext" resource key, XAML can reach it;
            // the as cast returns null if the entry is missing or of another type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
