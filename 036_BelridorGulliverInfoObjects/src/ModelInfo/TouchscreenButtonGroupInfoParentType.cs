/*
 * Tells whether a touchscreen button group belongs to a device or to a keypad.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Parent Types of Touchscreen Button Group
    /// </summary>
    public enum TouchscreenButtonGroupInfoParentType
    {
        Device,
        Keypad,
    }
}
