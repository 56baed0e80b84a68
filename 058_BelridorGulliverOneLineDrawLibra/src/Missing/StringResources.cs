/*
 * String table StringResources.StringResourceIds: the generated table is absent from the first commit, so it is
 * written here in its plainest working form (as 007 and 029 wrote their tables): each member is a string key equal
 * to its own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class StringResources
    {
        public static class StringResourceIds
        {
            public const string IDS_RISER_HORIZONTAL_COMMENT = "IDS_RISER_HORIZONTAL_COMMENT";
            public const string IDS_RISER_RIGHTUPRIGHT = "IDS_RISER_RIGHTUPRIGHT";
            public const string IDS_RISER_UPRIGHT = "IDS_RISER_UPRIGHT";
        }
    }
}
