/*
 * Handles a choice made at the terminal window's eighth selection level, SelectionLevel.Eighth =
 * 7, and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface IEighthLevelSelectionHandler
    {
        string HandleEighthLevelSelection();
    }
}
