/*
 * Which side panel a programming task shows (ProgramAction.ShowPanel, read by ProgrammingViewModel).
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum ShowPanel
    {
        None,
        Left,
        Right
    }
}
