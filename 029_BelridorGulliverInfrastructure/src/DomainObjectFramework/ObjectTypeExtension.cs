/*
 * Answers per-type questions by reading attributes placed on ObjectType enum fields through
 * reflection, and counts the cached objects of a type. Each check looks up the enum field whose
 * name matches the value. A value with no matching field, such as a number outside the defined
 * members, yields a null field and so false, or LocalOnly for the scope. GetScopeType memoizes its
 * answer per type in a static dictionary, while the other checks reflect again on every call.
 */
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class ObjectTypeExtension
    {
        /// <summary>
        /// Shared by all callers and filled lazily by GetScopeType; entries are never removed. It
        /// is a plain Dictionary with no locking.
        /// </summary>
        private static Dictionary<ObjectType, WhereUsedScopeType> objectTypeScopeTypeMap =
            new Dictionary<ObjectType, WhereUsedScopeType>();

        /// <summary>
        /// Inverted check: supported means the field lacks ExtractionNotSupportedAttribute, yet a
        /// value with no matching field still returns false.
        /// </summary>
        public static bool IsExtractionSupoprted(this ObjectType objectType)
        {
            var type = objectType.GetType();
            var memInfo = type.GetField(objectType.ToString());
            var customAttributes = memInfo?.GetCustomAttributes(typeof(ExtractionNotSupportedAttribute), false);
            if (customAttributes == null)
            {
                return false;
            }

            return (0 == customAttributes.Length);
        }

        /// <summary>
        /// Opt-in: true only when the field carries LoadAllObjectsSupport.
        /// </summary>
        public static bool IsLoadAllObjectSupported(this ObjectType objectType)
        {
            var type = objectType.GetType();
            var memInfo = type.GetField(objectType.ToString());
            var customAttributes = memInfo?.GetCustomAttributes(typeof(LoadAllObjectsSupport), false);
            if (customAttributes == null)
            {
                return false;
            }

            return (0 < customAttributes.Length);
        }

        public static bool HasRuntimeDomainObject(this ObjectType objectType)
        {
            var type = objectType.GetType();
            var memInfo = type.GetField(objectType.ToString());
            var customAttributes = memInfo?.GetCustomAttributes(typeof(HasRuntimeDomainObject), false);
            if (customAttributes == null)
            {
                return false;
            }

            return (0 < customAttributes.Length);
        }

        public static bool SupportObjectActivationState(this ObjectType objectType)
        {
            var type = objectType.GetType();
            var memInfo = type.GetField(objectType.ToString());
            var customAttributes = memInfo?.GetCustomAttributes(typeof(SupportObjectActivationStateAttribute), false);
            if (customAttributes == null)
            {
                return false;
            }

            return (0 < customAttributes.Length);
        }

        /// <summary>
        /// Types without a WhereUsedScopeTypeAttribute, or without a matching field, default to
        /// LocalOnly. The result is stored either way, so reflection runs once per type.
        /// </summary>
        public static WhereUsedScopeType GetScopeType(this ObjectType objectType)
        {
            if (!objectTypeScopeTypeMap.ContainsKey(objectType))
            {
                WhereUsedScopeType scopeType = WhereUsedScopeType.LocalOnly;
                var type = objectType.GetType();
                var memInfo = type.GetField(objectType.ToString());
                var scope = memInfo?.GetCustomAttributes(typeof(WhereUsedScopeTypeAttribute), false)?.FirstOrDefault();
                if (scope is WhereUsedScopeTypeAttribute)
                {
                    scopeType = (scope as WhereUsedScopeTypeAttribute).ScopeType;
                }
                objectTypeScopeTypeMap[objectType] = scopeType;
            }
            return objectTypeScopeTypeMap[objectType];
        }

        /// <summary>
        /// Counts the objects of this type that the shared cache's GetAll returns at the moment of
        /// the call.
        /// </summary>
        public static int GetObjectCount(this ObjectType objectType)
        {
            return Cache.GetCache().GetAll(objectType).Count;
        }
    }
}
