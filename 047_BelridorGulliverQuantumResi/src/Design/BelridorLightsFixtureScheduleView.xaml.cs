/*
 * On the new-fixture event, this schedule view has its data grid focus the cell given in the event
 * payload.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for BelridorLightsFixtureScheduleView.xaml
    /// </summary>
    public partial class BelridorLightsFixtureScheduleView : System.Windows.Controls.UserControl, IView
    {
        public BelridorLightsFixtureScheduleView()
        {
            InitializeComponent();

            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, BringCellIntoFocus, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
        }


        private void BringCellIntoFocus(UIEventArgs args)
        {
            // The payload is expected as an object array whose first two items are boxed ints,
            // passed in order to the grid. Any other payload object is ignored, while a different
            // args type, a shorter array or a non-int item throws.
            object[] data = ((UIEventArgs<object>)args).Data as object[];
            if (data != null)
            {
                FixtureScheduleViewDataGrid.BringCellIntoFocus((int)data[0], (int)data[1]);
            }
        }
    }
}
