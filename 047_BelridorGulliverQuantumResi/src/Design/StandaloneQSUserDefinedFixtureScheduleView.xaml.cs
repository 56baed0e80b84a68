/*
 * Hosts the standalone QS user-defined fixture grid. It subscribes to the
 * BringNewFixtureScheduleIntoView event when created, and on each event focuses the grid cell
 * whose row and column the event carries.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for StandaloneQSUserDefinedFixtureScheduleView.xaml
    /// </summary>
    public partial class StandaloneQSUserDefinedFixtureScheduleView : UserControl, IView
    {
        public StandaloneQSUserDefinedFixtureScheduleView()
        {
            InitializeComponent();
            // Subscribes once per instance in the constructor, passing this view to the messenger
            // along with the handler.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, BringCellIntoFocus, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
        }

        void BringCellIntoFocus(UIEventArgs args)
        {
            // Data must be an object array holding boxed ints, row first and column second. Any
            // other payload gives null and is ignored.
            object[] indexes = ((UIEventArgs<object>)args).Data as object[];
            if (indexes != null)
            {
                StandAloneQSFixtureViewDataGrid.BringCellIntoFocus((int)indexes[0], (int)indexes[1]);
            }
        }
    }
}
