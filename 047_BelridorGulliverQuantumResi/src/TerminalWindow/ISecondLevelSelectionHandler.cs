/*
 * Handles a choice made at the terminal window's second selection level, SelectionLevel.Second =
 * 1, and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface ISecondLevelSelectionHandler
    {
        string HandleSecondLevelSelection();
    }
}
