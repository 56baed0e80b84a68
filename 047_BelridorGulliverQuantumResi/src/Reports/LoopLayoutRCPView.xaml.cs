/*
 * Hosts the loop layout reflected ceiling plan canvas and stores the UIContext it is given in its
 * own resource dictionary under the key "UIContext", where XAML resource lookups can find it.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for LoopLayoutRCPView.xaml
    /// </summary>
    public partial class LoopLayoutRCPView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// View constructor.
        /// </summary>
        /// <param name="uiContext"></param>
        public LoopLayoutRCPView(UIContext uiContext)
        {
            // Loads the XAML first, so the context entry is added to the resources the markup has
            // already set up.
            InitializeComponent();

            this.UIContext = uiContext;
        }

        #region IUIContextAware Members

        public UIContext UIContext
        {
            // Returns null if the entry is missing or is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        #endregion
    }
}
