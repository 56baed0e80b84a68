/*
 * Two variable-state values numbered from 1, so neither equals the default zero.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum VariableStates
    {
        CurrentState = 1,
        TotalNumberOfStates = 2
    }
}
