/*
 * Property-name table DomainObjectProperties (named so by ApplicationDomainObjectBase): absent from the first commit,
 * so written here in its plainest working form. PropertyName is the name property that DomainObjectBase sets and
 * validates ("Name", DomainObjectBase.NameKey).
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class DomainObjectProperties
    {
        public const string PropertyName = DomainObjectBase.NameKey;
    }
}
