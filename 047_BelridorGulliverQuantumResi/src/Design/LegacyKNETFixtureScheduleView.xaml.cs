/*
 * Hosts the grid of the legacy KNET fixture schedule and scrolls a newly added fixture row into
 * view. The constructor subscribes to the BringNewFixtureScheduleIntoView UI event through the
 * service locator's event messenger. The view model publishes that event after it adds a fixture,
 * and BringCellIntoFocus passes the row and column it carries to the grid.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

/// <summary>
/// Interaction logic for LegacyKNETFixtureScheduleView.xaml
/// </summary>
public partial class LegacyKNETFixtureScheduleView : UserControl, IView
{
    public LegacyKNETFixtureScheduleView()
    {
        InitializeComponent();

        Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(
            this,
            this.BringCellIntoFocus,
            QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
    }

    /// <summary>
    ///  Brings the cell into focus.
    /// </summary>
    /// <param name="args">UI Event arguments.</param>
    private void BringCellIntoFocus(UIEventArgs args)
    {
        // Payloads that are not an object array are ignored. The two elements must be boxed ints,
        // with the row first and then the column.
        object[] dataCellIndexes = ((UIEventArgs<object>)args).Data as object[];
        if (dataCellIndexes != null)
        {
            this.FixtureScheduleViewDataGrid.BringCellIntoFocus((int)dataCellIndexes[0], (int)dataCellIndexes[1]);
        }
    }
}
