/*
 * Code-behind for the finalize devices view, using the same pattern as the download view. It
 * stores the UI context in the control's resources under "UIContext" for the XAML to reach. It
 * also exposes the control's DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for FinalizeDevicesView.xaml
    /// </summary>
    public partial class FinalizeDevicesView : UserControl, IView, IUIContextAware
    {
        public FinalizeDevicesView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the resource entry exists while the XAML
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Returns null if the entry is missing or is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// The explicit IView implementation simply forwards to the control's own DataContext.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
