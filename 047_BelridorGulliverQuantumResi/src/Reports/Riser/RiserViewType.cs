/*
 * Kind of node in the riser view tree, covering main, grid, panel, device, network and legend
 * views.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum RiserViewType
    {
        MainView,
        GridView,
        GroupPanelView,
        PanelView,
        DeviceView,
        Network,
        Legend,
        WiringNotesAndLegend
    }
}
