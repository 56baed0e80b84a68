/*
 * String table GeneralLanguageResourceIdAdvanced: the generated table is absent from the first commit, so it is written here in its
 * plainest working form. Its callers cast the members to int ids, so it is an enum numbered from 1
 * (id 0 means no key). Only the members that the part names are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public enum GeneralLanguageResourceIdAdvanced
    {
        OnlyCool = 1,
        OnlyHeat = 2,
        Single = 3,
        Unknown = 4,
        WallboxSinglePole120V = 5,
        WallboxSinglePole3Way120And277V = 6,
        WallboxSinglePolePoleMultiLocation120And277V = 7,
    }
}
