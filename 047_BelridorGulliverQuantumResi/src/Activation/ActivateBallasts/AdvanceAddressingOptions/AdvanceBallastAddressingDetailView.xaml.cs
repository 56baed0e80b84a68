/*
 * Hosts the advanced addressing detail screen as a WPF user control, keeping the supplied UI
 * context in its own resource dictionary for the markup to reach and passing the view data context
 * straight through to the control's own DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    /// <summary>
    /// Interaction logic for AdvanceBallastAddressingDetailView.xaml
    /// </summary>
    public partial class AdvanceBallastAddressingDetailView : UserControl, IView, IUIContextAware
    {
        public AdvanceBallastAddressingDetailView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so that markup parsed there can
            // already find the "UIContext" resource.
            UIContext = uiContext;
            InitializeComponent();
        }
        public UIContext UIContext
        {
            get
            {
                return base.Resources["UIContext"] as UIContext;
            }
            private set
            {
                base.Resources["UIContext"] = value;
            }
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
