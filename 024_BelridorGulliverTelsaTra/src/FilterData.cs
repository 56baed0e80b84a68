/*
 * Immutable model number and product category. Both must be given when the record is created.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.TelsaTra
{
    public record FilterData
    {
        public required string ModelNumber { get; init; }
        public required string ProductCategory { get; init; }
    }
}
