/*
 * Shape-data converter choice; default(ShapeDataConverterType) is 0, which is SVG, not None.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
public enum ShapeDataConverterType
{
    None = ushort.MaxValue, //Default Converter 
    SVG = 0 
}
}
