/*
 * Two modes; View = 0, so a default value means View.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum ComponentMode
    {
        View = 0,
        AddEdit = 1
    }
}
