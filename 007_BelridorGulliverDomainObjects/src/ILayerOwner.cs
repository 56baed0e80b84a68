using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines the properties for layer owner.
    /// </summary>
    public interface ILayerOwner : IDomainObject
    {
        /// <summary>
        /// Display state of the layer owner.
        /// </summary>
        LayerState DisplayState { get; set; }
        /// <summary>
        /// Report Display state of the layer owner.
        /// </summary>
        LayerState ReportDisplayState { get; set; }

        /// <summary>
        /// Sets a property value referenced by the property name for given layer owner.
        /// </summary>
        /// <param name="propertyName">Name of the propery to set.</param>
        /// <param name="propertyValue">Value of the property to be set.</param>
        /// <returns>Property object which was set.</returns>
        IDomainObject SetProperty(string propertyName, object propertyValue);
    }
}
