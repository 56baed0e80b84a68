/*
 * Names the value kinds a server-side property can have, as used by SystemPropertyType's
 * attributes.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public enum SystemPropertyValueType
    {
        Boolean = 0,
        Double = 1,
        Integer = 2,
        String = 3,
        SemVersion = 4,
    }
}
