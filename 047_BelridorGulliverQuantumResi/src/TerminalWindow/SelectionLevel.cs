/*
 * Depth of the terminal window's nested selection, counted from zero, so Ninth has value 8 and
 * First is the default.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum SelectionLevel
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Fifth = 4,
        Sixth = 5,
        Seventh = 6,
        Eighth = 7,
        Ninth = 8
    }
}
