/*
 * Moves keyboard focus to a cell of the fixture grid and scrolls it into view whenever either of
 * two UI communication events arrives, taking the row and column from the event's data.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for LedFixtureScheduleView.xaml
    /// </summary>
    public partial class LedFixtureScheduleView : UserControl, IView
    {
        public LedFixtureScheduleView()
        {
            InitializeComponent();
            // Both event types share one handler, so LED and standard fixture entries are focused
            // the same way.
            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, 
                FocusCellAndBringIntoView, (UICommunicationType)QuantumResiUICommunicationType.BringNewLedFixtureScheduleIntoView, null, true);
            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, 
                FocusCellAndBringIntoView, (UICommunicationType)QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, null, true);
        }

        private void FocusCellAndBringIntoView(UIEventArgs args)
        {
            // Data must be an object array holding the row, then the column, as boxed ints; any
            // other payload is ignored.
            if (((UIEventArgs<object>)args).Data is object[] obj)
            {
                LedFixtureScheduleViewDataGrid.FocusCellAndBringIntoView((int)obj[0], (int)obj[1]);
            }
        }
    }
}
