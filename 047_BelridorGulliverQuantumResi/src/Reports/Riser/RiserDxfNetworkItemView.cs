/*
 * Draws a single network device symbol. The device's DXF component is composed from its network
 * type and inserted at the transformed insertion point, scaled by the renderer's network-item
 * scale factor.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Riser Network item view.
    /// </summary>
    public class RiserDxfNetworkItemView : RiserDxfViewBase
    {
        FloorPlanShapeConfigurationManager riserConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="RiserDxfNetworkItemView"/> class.
        /// </summary>
        /// <param name="riserViewData">The riser view data.</param>
        public RiserDxfNetworkItemView(IRiserViewData riserViewData)
            : base(riserViewData)
        {
            // A direct cast: the view creator sends only network view data without child views
            // here, and any other data type would throw an InvalidCastException.
            CreateContent((RiserNetworkViewData)riserViewData);
        }

        private void CreateContent(RiserNetworkViewData riserNetworkData)
        {
            IRiserDrawingData riserDrawingData = riserNetworkData.GetDrawingData();
            if (riserDrawingData != null)
            {
                // The screen-pixel insertion point becomes inches with Y flipped, for example
                // (96,192) becomes (1,-2).
                var point1 = RiserTransformationGroup.Transform(riserDrawingData.InsertionPoint);

                var networkDevice = new NetworkDeviceDecorator(riserNetworkData.NetworkType, new RiserDxfConfigurationProvider());
                // The component is composed against this view's page model and then inserted into
                // that same model at point1.
                DxfDrawFactory.GetInstance().InsertComponentInPageModel(networkDevice.ComposeComponent(this.dxfPageModel), this.dxfPageModel, point1,
                                                                   scaleFactor: Singleton<RiserRenderer>.Instance.RiserNetworkItemScaleFactor);
            }
        }
    }
}
