/*
 * Code-behind that stores the given UIContext in the control's resources under "UIContext" for the
 * XAML to use, setting it before InitializeComponent so the markup can find it while loading.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>Interaction logic for FirmwareSelectionView.</summary>
    public partial class FirmwareSelectionView : UserControl, IView, IUIContextAware
    {
        public FirmwareSelectionView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>Gets or sets the UI context.</summary>
        /// <value>The UI context.</value>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
