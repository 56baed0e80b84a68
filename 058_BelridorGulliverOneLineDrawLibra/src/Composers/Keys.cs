/*
 * Keys: the attribute names of ComponentCompositionInfo.xml that CompositionLogic reads by the member's name
 * (Keys.Key.ToString() is "Key"). Declared nowhere in the first commit; written from its caller, with only the
 * members it names.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal enum Keys
    {
        Key,
        ImportBlockName,
        CatalogKey
    }
}
