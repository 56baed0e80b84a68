/*
 * Time clock mode a terminal command can set; Normal is zero and the default.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum SetTimeClockModeParameter
    {
        Normal,
        Away
    }
}
