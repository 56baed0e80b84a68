/*
 * Declared nowhere in the first commit; written from its callers (LocationCityModelView and the
 * project wizard): the hemisphere a latitude or longitude lies in.
 */
namespace Belridor.Gulliver.ModelViews
{
    public enum DirectionType
    {
        North = 0,
        South = 1,
        East = 2,
        West = 3,
    }
}
