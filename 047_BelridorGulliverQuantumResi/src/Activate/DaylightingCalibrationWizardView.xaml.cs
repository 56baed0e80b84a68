/*
 * Hosts the daylighting calibration wizard's view and exposes the UIContext it was built with. The
 * context is kept in the control's Resources so that XAML markup can reach it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;
using UIContext = Belridor.Gulliver.UIFramework.WpfCore.UIContext;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for DaylightingCalibrationWizardView.xaml
    /// </summary>
    public partial class DaylightingCalibrationWizardView : UserControl, IView, IUIContextAware
    {
        public DaylightingCalibrationWizardView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so markup that resolves the
            // "UIContext" resource finds it while loading.
            UIContext = uiContext;
            InitializeComponent();
        }

        public Belridor.Gulliver.UIFramework.WpfCore.UIContext UIContext
        {
            get
            {
                // The getter returns null if that resource entry is replaced by something that is
                // not a UIContext.
                return Resources["UIContext"] as Belridor.Gulliver.UIFramework.WpfCore.UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
