/*
 * Holds a size, a margin and a brush resource key for an ESN EcoSystem device, and applies them to
 * its DeviceContainer and Device. Instances come only from the Create overloads, since the
 * constructor is private and the properties are init-only, so a decorator never changes after
 * creation. DecorateDevice treats zero height, zero width, an all-zero margin and a null or empty
 * key as leave unchanged. Each overload therefore affects only the values it was given.
 */
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// This class is used to decorate a ESN device with a background drawing.
    /// </summary>
    internal class RealisticDeviceDecorator
    {
        /// <summary>
        /// Gets the height of this decoration.
        /// </summary>
        /// <value>The height of this decoration object.</value>
        internal double Height { get; init; }

        /// <summary>
        /// Gets the width of this decoration.
        /// </summary>
        /// <value>The width of this decoration object.</value>
        internal double Width { get; init; }

        /// <summary>
        /// Gets the margin of this decoration.
        /// </summary>
        /// <value>The margin of this decoration object.</value>
        internal Thickness Margin { get; init; }

        /// <summary>
        /// The name of the resource to use as the background for the decoration.
        /// </summary>
        internal string ResourceName { get; init; }

        /// <summary>
        /// Prevents a default instance of the <see cref="RealisticDeviceDecorator"/> class from being created.
        /// </summary>
        private RealisticDeviceDecorator()
        {
        }

        /// <summary>
        /// Creates the specified resource name.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>Instance of RealisticDeviceDecoration.</returns>
        internal static RealisticDeviceDecorator Create(string resourceName)
        {
            // Resource-only decorator: height, width and margin stay zero, so DecorateDevice
            // changes just the fill.
            return new RealisticDeviceDecorator
            {
                ResourceName = resourceName,
            };
        }

        /// <summary>
        /// Creates the specified height.
        /// </summary>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        /// <param name="resouceName">Name of the resouce.</param>
        /// <returns>Instance of RealisticDeviceDecoration.</returns>
        internal static RealisticDeviceDecorator Create(double height, double width, string resouceName)
        {
            // Size without margin. For example, Create(40, 0, key) sets the height to 40, leaves
            // the width as it was because zero is skipped, and keeps the current margin.
            return new RealisticDeviceDecorator
            {
                ResourceName = resouceName,
                Height = height,
                Width = width
            };
        }

        /// <summary>
        /// Creates the specified width.
        /// </summary>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        /// <param name="margin">The margin.</param>
        /// <param name="resouceName">Name of the resouce.</param>
        /// <returns>Instance of RealisticDeviceDecoration.</returns>
        internal static RealisticDeviceDecorator Create(double height, double width, Thickness margin, string resouceName)
        {
            // Full form. A margin of new Thickness(0) equals default and is skipped, so this
            // overload cannot set a zero margin.
            return new RealisticDeviceDecorator
            {
                ResourceName = resouceName,
                Height = height,
                Width = width,
                Margin = margin
            };
        }

        /// <summary>
        /// Decorates the device.
        /// </summary>
        /// <param name="esnDevice">The esn device.</param>
        internal void DecorateDevice(RealisticESNEcoSystem esnDevice)
        {
            // Zero means unset, so a decorator can never set the container's height to zero; every
            // other value is assigned as given.
            if (Height != 0)
            {
                esnDevice.DeviceContainer.Height = Height;
            }

            if (Width != 0)
            {
                esnDevice.DeviceContainer.Width = Width;
            }

            // default for Thickness has all four sides at zero, so only a margin with at least one
            // nonzero side is applied.
            if (Margin != default)
            {
                esnDevice.DeviceContainer.Margin = Margin;
            }

            if (!string.IsNullOrEmpty(ResourceName))
            {
                // Unlike the keypad's as cast, this cast throws when the resource is not a
                // DrawingBrush, and FindResource throws when the key is not found in the device's
                // resource lookup.
                esnDevice.Device.Fill = (DrawingBrush)esnDevice.FindResource(ResourceName);
            }
        }
    }
}
