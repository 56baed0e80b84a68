/*
 * Written for the dynamic keypad configuration, whose "include shades" list shows every member. No file of the
 * first commit names a member, so the enum has none and the list is empty.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    ///     The choices of which shades a dynamic keypad includes.
    /// </summary>
    public enum ShadesOptions
    {
    }
}
