/*
 * String table QsLocalizedStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): each member a string key equal to its own name. Only the members that the
 * callers name are listed (the floor plan's panel-dropped-into-room popup title for RA3 and QuantumResi).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QsLocalizedStrings
    {
        public const string LIT_DRAGGED_A_PANEL_INTO_ROOM_TITLE = "LIT_DRAGGED_A_PANEL_INTO_ROOM_TITLE";
    }
}
