/*
 * Hosts the channel picker for the app data sync step: the constructor stores the UI context in
 * the control's resources under "UIContext" before loading the markup. The getter returns null if
 * that entry is missing or of another type. The explicit IView.DataContext passes straight through
 * to the WPF DataContext that the bindings read.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class SyncDataWithAppView : UserControl, IView, IUIContextAware
    {
        public SyncDataWithAppView(UIContext uiContext)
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
