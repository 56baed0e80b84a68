/*
 * Code-behind of the DALI type 8 schedule grid. When the view model announces a newly added
 * fixture through the shared event messenger, it scrolls that fixture's cell into view.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CommercialDaliType8FixtureScheduleView.xaml
    /// </summary>
    public partial class CommercialDaliType8FixtureScheduleView : UserControl, IView
    {
        public CommercialDaliType8FixtureScheduleView()
        {
            this.InitializeComponent();
            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.BringCellIntoFocus, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
        }

        private void BringCellIntoFocus(UIEventArgs args)
        {
            // Only an object-array payload holding the row index and then the column index is
            // acted on; any other payload is ignored. Each element is cast straight to int.
            if (((UIEventArgs<object>)args).Data is object[] cellAddress)
            {
                this.FixtureScheduleViewDataGrid.BringCellIntoFocus((int)cellAddress[0], (int)cellAddress[1]);
            }
        }
    }
}
