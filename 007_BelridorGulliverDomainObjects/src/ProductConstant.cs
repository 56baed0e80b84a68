/*
 * Written for the build: Area's writer takes the design revision it stores from this table, which the first
 * commit declares nowhere. The value is the design revision that the other domain objects write, 1, as text
 * (Area parses it).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ProductConstant
    {
        public const string CURRENT_BELRIDOR_REVISION = "1";
    }
}
