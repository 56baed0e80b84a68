/*
 * String table I18NKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static partial class I18NKey
    {
        public static partial class Strings
        {
            public static class Csae_Debug
            {
                public const string CANNOT_DELETEINTERNAL = "CANNOT_DELETEINTERNAL";
                public const string DOCANNOTNULL = "DOCANNOTNULL";
                public const string NOT_IMPLEMENTED = "NOT_IMPLEMENTED";
            }
            public static class Main
            {
                public const string INVALID_NAME = "INVALID_NAME";
                public const string VALID_ID_REQUIRED = "VALID_ID_REQUIRED";
            }
            public static class Studio_Strings
            {
                public const string OPERATION_NOT_SUPPORTED = "OPERATION_NOT_SUPPORTED";
            }
        }
    }
}
