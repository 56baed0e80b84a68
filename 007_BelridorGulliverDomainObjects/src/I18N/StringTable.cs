/*
 * String table StringTable: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class StringTable
    {
        public const string MOVE_LINK_ASSOCIATIONS = "MOVE_LINK_ASSOCIATIONS";
        public const string MoveAssignments = "MoveAssignments";
        public const string MoveAssignmentsFrom = "MoveAssignmentsFrom";
        public const string PR_CODE_ADDRESS_ALREADY_IN_USE = "PR_CODE_ADDRESS_ALREADY_IN_USE";
        public const string QSHub = "QSHub";
    }
}
