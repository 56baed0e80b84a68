/*
 * Code-behind of the white-tuning schedule grid, which scrolls to a given cell when
 * BringNewWhiteTuningFixtureScheduleIntoView arrives through the shared event messenger. That
 * message type is separate from the DALI type 8 grid's, so each grid scrolls only for its own new
 * fixtures.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WhiteTuningFixtureScheduleView.xaml
    /// </summary>
    public partial class WhiteTuningFixtureScheduleView : UserControl, IView
    {
        public WhiteTuningFixtureScheduleView()
        {
            this.InitializeComponent();

            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.BringCellIntoFocus, QuantumResiUICommunicationType.BringNewWhiteTuningFixtureScheduleIntoView);
        }

        private void BringCellIntoFocus(UIEventArgs args)
        {
            // Only an object-array payload holding the row index and then the column index is
            // acted on; anything else is ignored.
            if (((UIEventArgs<object>)args).Data is object[] cellAddress)
            {
                this.WhiteTuningFixtureScheduleViewDataGrid.BringCellIntoFocus((int)cellAddress[0], (int)cellAddress[1]);
            }
        }
    }
}
