/*
 * Hosts the time clock event occurrence view and keeps its UIContext in the control's resources
 * under "UIContext" for the markup to use.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TimeClockEventOccurenceView.xaml
    /// </summary>
    public partial class TimeClockEventOccurenceView : UserControl, IView
    {
        public TimeClockEventOccurenceView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the resource is present while the markup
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
