/*
 * Hosts the processor sync step. The constructor puts the UI context into the control's resources
 * under "UIContext" before the markup loads, and the getter returns null if that entry is missing
 * or of another type. IView.DataContext passes straight through to the WPF DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for SyncWithProcessorView.xaml
    /// </summary>
    public partial class SyncWithProcessorView : UserControl, IView, IUIContextAware
    {
        public SyncWithProcessorView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set { this.Resources["UIContext"] = value; }
        }

        #region IView Members

        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #endregion

    }
}
