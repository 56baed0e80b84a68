/*
 * Graphical note kinds: annotation or cross-floor reference; Unknown is the zero default.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum GraphicalNoteType
    {
        Unknown,
        AnnotationNote,
        CrossFloorReference
    }
}
