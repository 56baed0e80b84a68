/*
 * Wraps an untyped CAD model together with its page number and drawing unit.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    public interface IDxfPageModel
    {
        object Model { get; }

        int PageNumber { get; }

        MeasurementUnit DXFDrawingUnit { get; }
    }
}
