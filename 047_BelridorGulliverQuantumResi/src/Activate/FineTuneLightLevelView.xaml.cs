/*
 * View for the fine-tune light level page. It stores the UIContext passed to its constructor in
 * its resources before InitializeComponent runs, and routes IView.DataContext to the control's own
 * DataContext.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for FineTuneLightLevelView.xaml
    /// </summary>
    public partial class FineTuneLightLevelView : UserControl, IView, IUIContextAware
    {
        public FineTuneLightLevelView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }

        #region IUIContextAware

        /// <summary>
        /// Backed by the resource dictionary, so it yields null if the UIContext entry holds
        /// another type.
        /// </summary>
        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
        #endregion

        #region IView

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
        #endregion
    }
}
