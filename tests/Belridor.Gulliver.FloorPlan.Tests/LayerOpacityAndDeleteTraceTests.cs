/*
 * Covers two checks that need no canvas. One reads the shared LayerOpacityManager singleton for
 * two layers under two handler modes. The other turns a delete parameter built for one shape into
 * its trace text.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Xunit;

namespace Belridor.Gulliver.FloorPlan.Tests;

/// <summary>
/// The layers that circuit reorder mode fades (LayerOpacityManager), and the trace of a delete built for
/// one shape (DeleteShapeCommandParameter).
/// </summary>
public class LayerOpacityAndDeleteTraceTests
{
    [Fact]
    public void Circuit_reorder_mode_fades_shade_group_figures_and_cloud_labels_like_power_assignment()
    {
        LayerOpacityManager opacities = Singleton<LayerOpacityManager>.Instance;

        // Each layer must give 0.05 in both modes when no feature is supported, so circuit reorder
        // fades it exactly as power assignment does.
        foreach (LayerType layer in new[] { LayerType.ShadeGroupFigure, LayerType.cloudLabel })
        {
            Assert.Equal(0.05, opacities.GetOpactiyForLayerInMode(layer, HandlerType.PowerAssignment, SupportedFeatureType.None));
            Assert.Equal(0.05, opacities.GetOpactiyForLayerInMode(layer, HandlerType.CircuitReorder, SupportedFeatureType.None));
        }
    }

    [Fact]
    public void A_delete_of_one_shape_gives_an_empty_trace()
    {
        // A null first argument and an empty shape list are all the constructor gets, and ToString
        // of the result must be empty.
        DeleteShapeCommandParameter parameter = new DeleteShapeCommandParameter(null, new List<IDrawableShape>(), true);

        Assert.Equal(string.Empty, parameter.ToString());
    }
}
