/*
 * Marks a node of the riser view tree as the wiring-notes-and-legend view and records which
 * WiringNotesTypes it covers. The constructor fixes the view type to
 * RiserViewType.WiringNotesAndLegend, so only the notes types vary.
 */
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserWiringNotesViewData : RiserViewData
    {
        public WiringNotesTypes WiringNotesTypes { get; private set; }

        public RiserWiringNotesViewData(WiringNotesTypes wiringNotesTypes, IRiserViewData parentViewData) 
            : base(RiserViewType.WiringNotesAndLegend, parentViewData)
        {
            this.WiringNotesTypes = wiringNotesTypes;
        }
    }
}
