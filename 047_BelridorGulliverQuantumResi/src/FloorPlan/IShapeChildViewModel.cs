/*
 * Written here (not in the first commit): a popup view model shown for a shape on the canvas
 * (reference text, shade call-out), written from CanvasChildPopupFactory, which initializes it and
 * hands it the shape it belongs to.
 */
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public interface IShapeChildViewModel
    {
        void Initialize();

        void SetParentShape(IDrawableShape parentShape);
    }
}
