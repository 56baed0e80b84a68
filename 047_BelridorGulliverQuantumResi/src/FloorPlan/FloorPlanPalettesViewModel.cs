/*
 * Written here (not in the first commit): the view model of the floor plan's palettes, which
 * FloorplanPalettesViewComposer shows. The palettes are the PaletteManager's, each hosting the
 * content region its PaletteData names.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FloorPlanPalettesViewModel : ViewModelBase
    {
        public ObservableCollection<PaletteData> Palettes => PaletteManager.Instance.Palettes;
    }
}
