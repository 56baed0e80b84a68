/*
 * Graphical note kinds: annotation or cross-floor reference; Unknown is the zero default.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum GraphicalNoteType
    {
        Unknown,
        AnnotationNote,
        CrossFloorReference,
        // members named by 047, written here; numbers not in the first commit
        CrossSheetConnection = 3,
        DimNote = 4
    }
}
