/*
 * Handles a choice made at the terminal window's fourth selection level, SelectionLevel.Fourth =
 * 3, and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface IFourthLevelSelectionHandler
    {
        string HandleFourthLevelSelection();
    }
}
