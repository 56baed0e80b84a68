/*
 * String table TouchscreenLanguageResourceIdInfoObject: the generated table is absent from the first commit, so it is written here in its
 * plainest working form. Its callers cast the members to int ids, so it is an enum numbered from 1
 * (id 0 means no key). Only the members that the part names are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public enum TouchscreenLanguageResourceIdInfoObject
    {
        KeypadButtonTypeLightsDefaultText = 1,
        KeypadButtonTypeShadesDefaultText = 2,
    }
}
