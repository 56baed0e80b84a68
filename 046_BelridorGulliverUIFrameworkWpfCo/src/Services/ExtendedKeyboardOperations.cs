/*
 * Exposes the current keyboard modifier state through an interface, so code can be tested without
 * a real keyboard.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    /// <summary>
    /// This class wraps up the static methods and properties directly used from Keyboard
    /// class by our code.
    /// </summary>
    public class ExtendedKeyboardOperations : IExtendedKeyboardOperations
    {
        /// <summary>
        /// Reads Keyboard.Modifiers on every get, so the value is live and not cached. Holding Ctrl
        /// and Shift gives Control | Shift.
        /// </summary>
        public ModifierKeys Modifiers
        {
            get
            {
                return Keyboard.Modifiers;
            }
        }
    }
}
