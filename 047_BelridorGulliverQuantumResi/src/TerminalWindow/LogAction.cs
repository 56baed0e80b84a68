/*
 * Whether the terminal window log is deleted or saved.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum LogAction
    {
        DeleteLog,
        SaveLog,
        // members named by 047, written here; numbers not in the first commit
        Clear = 2,
    }
}
