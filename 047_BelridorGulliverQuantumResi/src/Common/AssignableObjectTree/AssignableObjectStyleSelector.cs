/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Belridor.Gulliver.QuantumResi.Common.AssignableObjectTree
{
    internal class AssignableObjectStyleSelector
    {
    }
}
