/*
 * Written for the dynamic keypad configuration, whose "include zones" list shows every member. No file of the
 * first commit names a member, so the enum has none and the list is empty.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    ///     The choices of which zones a dynamic keypad includes.
    /// </summary>
    public enum ZonesOptions
    {
    }
}
