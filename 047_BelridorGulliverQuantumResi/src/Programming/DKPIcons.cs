/*
 * Written for the button properties of a dynamic keypad, which lists one icon-font character per member (the
 * member's value is the character code). No file of the first commit names a member or gives a code, so the
 * enum has none and the audio icon list holds its blank entry alone.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    ///     The icons of a dynamic keypad button, each valued as its icon-font character code.
    /// </summary>
    public enum DKPIcons
    {
    }
}
