/*
 * Chooses the renderer singleton for a layer controller type: output and zone layout reports share
 * the loop layout renderer, both shade drive report types share the shade drive renderer, and
 * every other value gets the floor plan renderer.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    /// <summary>
    /// Class to define the extension methods for layer control type.
    /// </summary>
    public static class LayerControlerTypeExtensionMethods
    {
        /// <summary>
        /// method to get for layer control.
        /// </summary>
        /// <param name="layerControlerType">The layout controller type.</param>
        /// <returns>Appropriate renderer.</returns>
        public static FloorPlanRendererBase GetInstanceForLayerController(this LayerControlerType layerControlerType)
        {
            switch (layerControlerType)
            {
                case LayerControlerType.OutputLayoutReport:
                case LayerControlerType.ZoneLayoutReport:
                    return LoopLayoutReportRenderer.Instance;
                case LayerControlerType.ShadeDriveLayoutReport:
                case LayerControlerType.MainShadeDriveLayoutReport:
                    return ShadeDriveLayoutReportRenderer.Instance;
                // Any value not listed above gets the general floor plan renderer instead of an
                // error.
                default:
                    return FloorPlanRenderer.Instance;
            }
        }
    }
}
