/*
 * Uses reflection to find the public instance members of a project-object type that lead to child
 * objects or child collections, and caches the result per type so each type is scanned only once.
 * Callers ask for methods and properties separately. Each list is built on the first request for a
 * type, and the same list instance is returned for every later request. Members whose element type
 * is Domain or Area are left out of both lists.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects.Database
{
    [BelridorLogging]
    internal static partial class DomainObjectReflectionHelper
    {
        private class LogT { }
        /// <summary>
        /// A method qualifies only if it takes no parameters and returns
        /// ReadOnlyCollection&lt;T&gt;, where T derives from DomainObjectBase or implements
        /// ITemplateUser. A T of Domain or Area excludes the method.
        /// </summary>
        internal static List<MethodInfo> GetFilteredMethods(Type domainObjectType)
        {
            if (!typeToMethodInfoMapping.ContainsKey(domainObjectType))
            {
                typeToMethodInfoMapping.Add(domainObjectType, domainObjectType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(methodInfo => methodInfo.GetParameters().Length == 0 && methodInfo.ReturnType.IsGenericType && methodInfo.ReturnType.GetGenericTypeDefinition() == genericReadOnlyCollection && methodInfo.ReturnType.GetGenericArguments().Length == 1 && (methodInfo.ReturnType.GetGenericArguments()[0].IsSubclassOf(typeof(DomainObjectBase)) || methodInfo.ReturnType.GetGenericArguments()[0].GetInterfaces().Contains(typeof(ITemplateUser))) && methodInfo.ReturnType.GetGenericArguments()[0] != typeof(Domain) && methodInfo.ReturnType.GetGenericArguments()[0] != typeof(Area)).ToList());
            }

            return typeToMethodInfoMapping[domainObjectType];
        }

        /// <summary>
        /// A property qualifies if its type derives from DomainObjectBase, unless it is named
        /// DefaultParentFloor or DefaultAssignedGraphicalObject. It also qualifies if its type is a
        /// BelridorObservableReadOnlyCollection&lt;T&gt; that implements INotifyCollectionChanged
        /// and T is neither Domain nor Area.
        /// </summary>
        internal static List<PropertyInfo> GetFilteredPropertyInfos(Type domainObjectType)
        {
            if (!typeToPropertiesInfoMapping.ContainsKey(domainObjectType))
            {
                typeToPropertiesInfoMapping.Add(domainObjectType, domainObjectType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(propertyInfo => (propertyInfo.PropertyType.IsSubclassOf(typeof(DomainObjectBase)) && propertyInfo.Name != "DefaultParentFloor" && propertyInfo.Name != "DefaultAssignedGraphicalObject") || (propertyInfo.PropertyType.GetInterface("INotifyCollectionChanged") == typeof(INotifyCollectionChanged) && propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(BelridorObservableReadOnlyCollection<>) && propertyInfo.PropertyType.GetGenericArguments()[0] != typeof(Domain) && propertyInfo.PropertyType.GetGenericArguments()[0] != typeof(Area))).ToList());
            }

            return typeToPropertiesInfoMapping[domainObjectType];
        }

        private static ILogger<LogT> Log
        {
            get
            {
                return BelridorLogging<LogT>.Log;
            }
        }

        /// <summary>
        /// Keyed by the exact type passed in. Entries are never removed, so a type scanned once
        /// keeps its first list.
        /// </summary>
        private static Dictionary<Type, List<PropertyInfo>> typeToPropertiesInfoMapping = new Dictionary<Type, List<PropertyInfo>>();

        private static Dictionary<Type, List<MethodInfo>> typeToMethodInfoMapping = new Dictionary<Type, List<MethodInfo>>();

        private static Type genericReadOnlyCollection = typeof(ReadOnlyCollection<>);
    }
}
