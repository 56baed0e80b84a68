/*
 * The view that the application context registers and creates as DaylightingCalibrationDetailsView and that the first commit lacks: in its
 * plainest form, a user control that the shell shows in the UI context it is created with; its view
 * model is handed in by its composer.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class DaylightingCalibrationDetailsView : UserControl, IView
    {
        public DaylightingCalibrationDetailsView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext { get; }
    }
}
