/*
 * Handles a choice made at the terminal window's sixth selection level, SelectionLevel.Sixth = 5,
 * and returns a string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface ISixthLevelSelectionHandler
    {
        string HandleSixthLevelSelection();
    }
}
