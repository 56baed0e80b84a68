/*
 * Abstract pair of conversions between drawing data and its string form, which Clone uses for a
 * round trip.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public abstract class ShapeDataConverter
    {
        public abstract IDrawingData ConvertToShape(string stringData);

        public abstract string ConvertToData(IDrawingData drawingData);
    }
}
