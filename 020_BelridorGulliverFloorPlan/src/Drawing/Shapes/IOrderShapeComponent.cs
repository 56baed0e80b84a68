/*
 * Shape component with an optional ushort order, replaced through UpdateOrder.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

public interface IOrderShapeComponent : IShapeComponent
{
    ushort? Order { get; }

    void UpdateOrder(ushort? order);

}
