/*
 * Builds a terminal window command as a LEAP request message string.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal interface ITerminalWindowCommandHandler
    {
        string PopulateLEAPRequestMessage();
    }
}
