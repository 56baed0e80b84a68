/*
 * The view that the application context registers and creates as LicensesAndServicesView and that the first commit lacks: in its
 * plainest form, a user control that the shell shows in the UI context it is created with; its view
 * model is handed in by its composer.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public partial class LicensesAndServicesView : UserControl, IView
    {
        public LicensesAndServicesView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext { get; }
    }
}
