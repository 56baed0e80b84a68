/*
 * Hosts a project detail view whose UI context lives in its resources under "UIContext". The
 * context is stored before InitializeComponent, so the entry exists while the XAML loads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public partial class ProjectDetailView : UserControl, IView
    {
        public ProjectDetailView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }
    }
}
