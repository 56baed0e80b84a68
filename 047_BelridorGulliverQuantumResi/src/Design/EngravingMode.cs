/*
 * Which engraving is being edited: none, button, or faceplate.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum EngravingMode
    {
        None,
        ButtonEngraving,
        FaceplateEngraving
    }
}
