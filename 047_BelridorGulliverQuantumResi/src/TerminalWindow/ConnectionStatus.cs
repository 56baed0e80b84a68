/*
 * Terminal window connection state; Disconnected is zero and so the default.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }
}
