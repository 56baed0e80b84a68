/*
 * Hosts the restore screen, keeping the given UIContext in the control's resources under
 * "UIContext".
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    /// <summary>
    /// Interaction logic for RestoreFromCloudView.xaml
    /// </summary>
    public partial class RestoreFromCloudView : UserControl, IView, IUIContextAware
    {
        public RestoreFromCloudView(UIContext uiContext)
        {
            // Set before InitializeComponent so lookups made while the layout loads find it.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Null if that key holds no UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
