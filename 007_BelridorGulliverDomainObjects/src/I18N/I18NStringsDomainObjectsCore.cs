/*
 * String table I18NStringsDomainObjectsCore: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringsDomainObjectsCore
    {
        public const string K_1869_INVALID_PARENT_SET = "K_1869_INVALID_PARENT_SET";
        public const string K_1875_PARTITION_WALLS_CANNOT_CROSS = "K_1875_PARTITION_WALLS_CANNOT_CROSS";
        public const string K_7077_UNABLE_TO_MOVE_AREA_POINT = "K_7077_UNABLE_TO_MOVE_AREA_POINT";
        public const string K_8135_LINESHAPE_SHOULD_EXACTLY_HAVE_2_POINTS = "K_8135_LINESHAPE_SHOULD_EXACTLY_HAVE_2_POINTS";
        public const string K_8145_POLYGONSHAPE_CANNOT_BE_MOVED = "K_8145_POLYGONSHAPE_CANNOT_BE_MOVED";
    }
}
