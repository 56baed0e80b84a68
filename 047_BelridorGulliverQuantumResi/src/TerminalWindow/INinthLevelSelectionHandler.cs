/*
 * Handles a choice made at the terminal window's ninth selection level, SelectionLevel.Ninth = 8,
 * and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface INinthLevelSelectionHandler
    {
        string HandleNinthLevelSelection();
    }
}
