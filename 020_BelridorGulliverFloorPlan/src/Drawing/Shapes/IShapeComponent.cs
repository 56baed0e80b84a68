/*
 * Child component of a composite shape that reports its shapes, its validity, whether it was
 * auto-created, and an alignment of type System.Drawing ContentAlignment rather than a WPF type.
 */
using System.Drawing;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
/// Every child shape component of any compound composite must be IShapeComponent. IShapeComponent so that it can be handled/arranged/rendered differently. Use IOrderShapeComponent for ordered components
/// </summary>
public interface IShapeComponent : IDisposable
{
    bool IsAutoCreated { get; }

    List<IDrawableShape> GetShapes();

    ContentAlignment GetContentAlignment();

    bool IsValid();
}
