/*
 * Shape kinds without display text; Rectangle is zero and therefore the default.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShapeType
{
    Rectangle = 0,
    Circle = 1,
    Sector = 2,
    Polygon = 3,
    // named by 020 (the floor plan), written here; numbers not in the first commit
    Circular = 4,
    Polygonal = 5,
    Rectangular = 6,
    Sectoral = 7,
}
