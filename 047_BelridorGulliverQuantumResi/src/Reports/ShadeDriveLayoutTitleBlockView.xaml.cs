/*
 * WPF user control for the shade drive title block; the UI context is kept in the control's
 * Resources under "UIContext", and it is stored after InitializeComponent.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ShadeDriveLayoutTitleBlockView.xaml
    /// </summary>
    public partial class ShadeDriveLayoutTitleBlockView : UserControl, IView
    {
        public ShadeDriveLayoutTitleBlockView(UIContext uiContext)
        {
            this.InitializeComponent();
            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
