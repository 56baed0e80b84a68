/*
 * Keeps the shared UI context in the control's own resources under the key "UIContext", then loads
 * the panel layout so the layout can look it up.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for PresenceDetectionRightView.xaml
    /// </summary>
    public partial class PresenceDetectionRightView : UserControl, IView, IUIContextAware
    {
        public PresenceDetectionRightView(UIContext uiContext)
        {
            // Stored before the layout loads, so resource lookups made while loading can find it.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // The `as` cast gives null if the entry is missing or not a UIContext.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }
    }
}
