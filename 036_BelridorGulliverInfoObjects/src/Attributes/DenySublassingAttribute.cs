/*
 * A marker on the assignment and integration-command helper classes and methods; nothing reads it.
 * Declared nowhere in the first commit; written from its callers.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DenySublassingAttribute : Attribute
    {
    }
}
