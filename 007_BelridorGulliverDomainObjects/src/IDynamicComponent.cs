/*
 * Describes a component numbered within a range: its current number, its starting number and the
 * maximum count. All three are ushort, so each lies between 0 and 65535.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IDynamicComponent
    {
        ushort ComponentNumber { get; }
        /// <summary>
        /// Starting component number for the component
        /// </summary>
        ushort StartingComponentNumber { get; }
        /// <summary>
        /// Represents the maximum number of components that the component can hold
        /// </summary>
        ushort MaximumNumberOfComponents { get; }

    }
}
