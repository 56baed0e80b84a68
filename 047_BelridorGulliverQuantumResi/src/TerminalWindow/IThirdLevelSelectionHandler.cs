/*
 * Handles a choice made at the terminal window's third selection level, SelectionLevel.Third = 2,
 * and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface IThirdLevelSelectionHandler
    {
        string HandleThirdLevelSelection();
    }
}
