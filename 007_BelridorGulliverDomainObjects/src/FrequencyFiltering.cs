/*
 * Frequency filtering choice, fixed or variable; FixedFrequency is zero, the default.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum FrequencyFiltering
    {
        FixedFrequency,
        VariableFrequency,
    }
}
