/*
 * Handles a choice made at the terminal window's seventh selection level, SelectionLevel.Seventh =
 * 6, and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface ISeventhLevelSelectionHandler
    {
        string HandleSeventhLevelSelection();
    }
}
