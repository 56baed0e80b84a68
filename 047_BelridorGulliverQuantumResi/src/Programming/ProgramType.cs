/*
 * How a button, sensor or weather event is programmed: plain actions, conditional logic, or (HWQS
 * button properties) a single variable.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum ProgramType
    {
        Normal,
        Conditional,
        SingleVariable
    }
}
