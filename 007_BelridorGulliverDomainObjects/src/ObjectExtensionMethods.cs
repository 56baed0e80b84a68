/*
 * Written here from the callers: the rules and runtime objects read a command parameter or an
 * object's BelridorParent as the kind they know it to be through .As<T>(), which the first commit declares nowhere.
 * It is the cast itself (013 writes the same for its cached parameter values).
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class ObjectExtensionMethods
    {
        /// <summary>The value as the given type; a value of another type throws InvalidCastException.</summary>
        public static T As<T>(this object value) => (T)value;
    }
}
