/*
 * String table VisualIdsI18N: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007 wrote StringKey): each member is a string key equal to its own name. Only the
 * members that PlaceFirstProjectExportHandler names are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class VisualIdsI18N
    {
        public const string UI_MVVM_LCS_DEVIATIONMESSAGE = "UI_MVVM_LCS_DEVIATIONMESSAGE";
        public const string UI_MVVM_PLACEFIRST_EXPORTEXCEPTION = "UI_MVVM_PLACEFIRST_EXPORTEXCEPTION";
        public const string UI_MVVM_MSG_EXPORTSUCCESSFUL = "UI_MVVM_MSG_EXPORTSUCCESSFUL";
        public const string UI_MVVM_MSG_EXPORTFAILED = "UI_MVVM_MSG_EXPORTFAILED";
    }
}
