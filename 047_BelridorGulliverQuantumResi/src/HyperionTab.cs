/*
 * Three tabs numbered 0 to 2; Basic = 0 is the default.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum HyperionTab
    {
        Basic = 0,
        Advanced = 1,
        Override = 2
    }
}
