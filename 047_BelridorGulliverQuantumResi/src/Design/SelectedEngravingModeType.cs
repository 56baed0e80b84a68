/*
 * How a keypad's engraving is chosen in the engraving screen: the standard text, a suggestion, or custom text.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum SelectedEngravingModeType
    {
        Standard,
        Suggestions,
        Custom
    }
}
