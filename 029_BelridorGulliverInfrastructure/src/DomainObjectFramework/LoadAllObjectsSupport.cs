/*
 * Field-only marker attribute with no data, allowed at most once per field.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
    public sealed class LoadAllObjectsSupport : System.Attribute
    {
    }
}
