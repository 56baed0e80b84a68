/*
 * String table IStrKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class IStrKey
    {
        public const string FixPhaseControl = "FixPhaseControl";
        public const string Fmt_TwoParams_CommaNoSpace = "Fmt_TwoParams_CommaNoSpace";
    }
}
