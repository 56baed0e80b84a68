/*
 * String table TextID: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as String_ID is): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class TextID
    {
        public const string BallastInfo_Caption = "BallastInfo_Caption";
        public const string BallastInterface_DisplayName = "BallastInterface_DisplayName";
        public const string DimmingRange_Display_Name = "DimmingRange_Display_Name";
        public const string VoltageCompensationAlgorithm_Caption = "VoltageCompensationAlgorithm_Caption";
    }
}
