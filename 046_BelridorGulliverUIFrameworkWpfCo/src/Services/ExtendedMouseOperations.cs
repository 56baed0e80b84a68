/*
 * Exposes the mouse position through an interface, so callers can be tested with a substitute.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    using System.Windows;    
    using System.Windows.Input;

    /// <summary>
    /// This class wraps up the static methods and properties directly used from Mouse
    /// class by our code.
    /// </summary>
    public class ExtendedMouseOperations : IExtendedMouseOperations
    {
        /// <summary>
        /// Returns the pointer position in inputElement's coordinate space, read at the time of the
        /// call.
        /// </summary>
        public Point GetPosition(IInputElement inputElement)
        {
            return Mouse.GetPosition(inputElement);
        }
    }
}
