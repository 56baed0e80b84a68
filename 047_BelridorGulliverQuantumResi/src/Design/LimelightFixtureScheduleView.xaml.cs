/*
 * Hosts the grid of the Limelight fixture schedule and scrolls a newly added fixture row into
 * view. The constructor subscribes to the BringNewFixtureScheduleIntoView UI event through the
 * service locator's event messenger. When the view model publishes a row and column after adding a
 * fixture, BringCellIntoFocus forwards them to the grid.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

/// <summary>
/// Interaction logic for LimelightFixtureScheduleView.xaml
/// </summary>
public partial class LimelightFixtureScheduleView : UserControl, IView
{
    public LimelightFixtureScheduleView()
    {
        this.InitializeComponent();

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
