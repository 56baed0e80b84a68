/*
 * Whether the terminal window log is deleted or saved.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum LogAction
    {
        DeleteLog,
        SaveLog
    }
}
