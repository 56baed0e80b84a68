/*
 * Handles a choice made at the terminal window's fifth selection level, SelectionLevel.Fifth = 4,
 * and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface IFifthLevelSelectionHandler
    {
        string HandleFifthLevelSelection();
    }
}
