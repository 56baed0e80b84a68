/*
 * Declares a calculator that arranges an area decorator's children and returns the resulting
 * bounds.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary;

internal interface IAreaIntentItemBoundsCalculator
{
    Bounds ArrangeChildAndGetBounds(AreaControlIntentDecorator areaDecorator);
}
