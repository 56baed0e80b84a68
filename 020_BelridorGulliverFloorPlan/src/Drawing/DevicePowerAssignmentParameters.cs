/*
 * Pairs the selected shapes, kept by the ShapeCommandParameters base class, with the power supply
 * device they are being assigned to, so a load-power assignment handler gets both in one object.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// It is used to encapsulate data need to pass to the handler to execute assign load power.
    /// </summary>
    public class DevicePowerAssignmentParameters : ShapeCommandParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePowerAssignmentParameters"/> class.
        /// </summary>
        /// <param name="shapes">A collection of drawable shapes that are selected.</param>
        /// <param name="powerSupplyDevice">The power supply device that the shapes are assigned to.</param>
        public DevicePowerAssignmentParameters(IList<IDrawableShape> shapes, DomainDeviceBase powerSupplyDevice)
            : base(shapes)
        {
            // The base constructor has already stored the shapes. The device is kept as given and
            // may be null, since nothing here checks it.
            this.PowerSupplyDevice = powerSupplyDevice;
        }

        /// <summary>
        /// Gets the device to which load has been assigned.
        /// </summary>
        public DomainDeviceBase PowerSupplyDevice { get; private set; }
    }
}
