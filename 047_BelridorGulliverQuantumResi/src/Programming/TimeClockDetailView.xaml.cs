/*
 * Hosts the time clock detail layout and stores its UIContext in the control's resources under
 * "UIContext", where markup can reach it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TimeClockDetailView.xaml
    /// </summary>
    public partial class TimeClockDetailView : UserControl, IView
    {
        public TimeClockDetailView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource already exists when the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        #region IUIContextAware Members

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion
    }
}
