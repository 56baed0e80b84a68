/*
 * Hosts the engraving order submission screen as a WPF control that the UI framework drives
 * through IView. The constructor stores its UIContext in the control's resource dictionary under
 * the key "UIContext", and IView.DataContext forwards straight to the WPF DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class EngravingOrderSubmissionView : UserControl, IView, IUIContextAware
    {
        public EngravingOrderSubmissionView(UIContext uiContext)
        {
            // UIContext is stored before InitializeComponent runs, so the resource entry already
            // exists while the XAML loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #region IView Members
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion IView Members
    }
}
