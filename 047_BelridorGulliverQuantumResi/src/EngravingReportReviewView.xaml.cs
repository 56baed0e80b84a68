/*
 * Hosts the engraving report review dialog content as a WPF control driven through IView. The
 * constructor stores its UIContext in the resource dictionary under "UIContext" before
 * InitializeComponent runs, and IView.DataContext forwards to the WPF DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class EngravingReportReviewView : UserControl, IView, IUIContextAware
    {
        public EngravingReportReviewView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // The as cast yields null when the entry is absent or is not a UIContext.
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
