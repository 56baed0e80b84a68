/*
 * Gives group-panel nodes of the riser view tree a DXF view that adds no drawing of its own. The
 * constructor only passes the view data to RiserDxfViewBase, so whatever this view produces comes
 * from that base class. It can be created for any IRiserViewData, with no extra state or call
 * order.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDxfGroupPanelView : RiserDxfViewBase
    {
        public RiserDxfGroupPanelView(IRiserViewData riserViewData) : base(riserViewData)
        {
        }
    }
}
