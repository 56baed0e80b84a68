/*
 * Code-behind for the default-graphics notice view: it stores the UI context as a resource for
 * XAML lookup and opens clicked hyperlinks outside the application.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public partial class LoopLayoutDefaultGraphicNoticeView : UserControl, IView, IUIContextAware
    {
        public LoopLayoutDefaultGraphicNoticeView(UIContext uiContext)
        {
            this.InitializeComponent();
            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Shell execution hands the URI to the system's default handler; marking it handled
            // stops WPF from navigating by itself.
            Process.Start(new ProcessStartInfo() { FileName = e.Uri.AbsoluteUri, UseShellExecute = true });
            e.Handled = true;
        }
    }
}
