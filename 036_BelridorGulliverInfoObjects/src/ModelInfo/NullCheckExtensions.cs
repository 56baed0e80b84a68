/*
 * IsNothing and IsNotNothing, the null tests that the catalogue's objects call on references and
 * nullable values (ButtonInfo, ButtonGroupInfo). Declared nowhere in the first commit; written from
 * its callers.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class NullCheckExtensions
    {
        public static bool IsNothing(this object value) => value is null;

        public static bool IsNotNothing(this object value) => value is not null;
    }
}
