/*
 * Engraving placement: per button or on the faceplate; Unknown is the zero default.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum EngravingStyleType
    {
        Unknown,
        ButtonEngraving,
        FaceplateEngraving
    }
}
