/*
 * The view model of the floor plan's layers panel (LayersPanelContentView), which the application context registers
 * under the name "LayersPanelViewModel". The first commit names no member of it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class LayersPanelViewModel : ViewModelBase
    {
    }
}
