/*
 * Code-behind for the per-room occupancy timeout screen, whose markup holds the Previous and Next
 * room links. The control's UIContext lives in its own resource dictionary under the key
 * "UIContext".
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for HWQSDefineOccupancyView.xaml
    /// </summary>
    public partial class HWQSDefineOccupancyView : UserControl, IView, IUIContextAware
    {
        public HWQSDefineOccupancyView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource already exists
            // when the markup is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        // This property exists because we want to explicitly cast the value in a separate location
        public UIContext UIContext
        {
            get
            {
                // The getter gives null if the entry is missing or holds another type.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
