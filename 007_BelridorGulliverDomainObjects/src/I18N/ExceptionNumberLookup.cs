/*
 * String table ExceptionNumberLookup: absent from the first commit (SwitchLeg names one key of it), so it is written
 * here in its plainest working form, as ResourceConstants: each member is a string key equal to its own name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ExceptionNumberLookup
    {
        public const string FIXTURE_BALLAST_INTERFACE_SAME_VALIDATE_ERROR = "FIXTURE_BALLAST_INTERFACE_SAME_VALIDATE_ERROR";
    }
}
