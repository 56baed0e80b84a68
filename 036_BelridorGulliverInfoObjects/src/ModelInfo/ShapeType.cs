/*
 * Shape kinds without display text; Rectangle is zero and therefore the default.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShapeType
{
    Rectangle = 0,
    Circle = 1,
    Sector = 2,
    Polygon = 3
}
