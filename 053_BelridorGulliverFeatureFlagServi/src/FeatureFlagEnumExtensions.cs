/*
 * Reads attributes placed on enum members by reflection: flag types mapped to an enum value,
 * defaults chosen by product type, server-side names and namespaces. Lookups go through the member
 * named by the value's ToString. A value with no named member therefore yields no attributes, and
 * each caller falls back to its own default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public static class FeatureFlagEnumExtensions
    {
        #region Private Methods
        /// <summary>
        /// Returns null when the value has no named member, for example an integer cast to the enum
        /// that matches no member.
        /// </summary>
        internal static TAttribute GetAttribute<TAttribute>(this Enum enumValue) where TAttribute : Attribute
        {
            var memberInfo = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
            if (memberInfo == null)
            {
                return null;
            }

            return memberInfo.GetCustomAttribute<TAttribute>();
        }

        internal static IEnumerable<TAttribute> GetAttributes<TAttribute>(this Enum enumValue) where TAttribute : Attribute
        {
            var memberInfo = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
            if (memberInfo == null)
            {
                return null;
            }

            return memberInfo.GetCustomAttributes<TAttribute>();
        }
        #endregion Private Methods

        #region IFeatureFlagService Methods
        public static bool IsFeatureFlagEnabled(this Enum enumValue)
        {
            var attribute = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
            return FeatureFlagTypeAttribute.IsFeatureFlagEnabled(attribute);
        }

        public static IEnumerable<FeatureFlagType> GetFeatureFlagTypes(this Enum enumValue) 
        {
            // GetAttributes can return null, so both null and an empty result lead to the
            // NotDefined fallback below.
            var attributes = enumValue.GetAttributes<FeatureFlagTypeAttribute>();
            if (attributes != null && attributes.Any())
            {
                var featureFlagTypes = new List<FeatureFlagType>();
                featureFlagTypes.AddRange(attributes.Select<FeatureFlagTypeAttribute, FeatureFlagType>(attribute => attribute.FeatureFlagType));
                return featureFlagTypes.AsReadOnly();
            }
            // Callers therefore always get at least one element.
            return [FeatureFlagType.NotDefined];
        }    
        
        public static IList<FeatureFlagType> GetAllFeatureFlagTypes()
        {
           // NotDefined is removed so the list holds only real flags.
           var flagTypes =  Enum.GetValues(typeof(FeatureFlagType)).OfType<FeatureFlagType>().ToList();
            flagTypes.Remove(FeatureFlagType.NotDefined);
            return flagTypes;
        }

        public static object? GetDefaultValue(this FeatureFlagType featureFlagType)
        {
            var attrs = featureFlagType.GetAttributes<DefaultValueForProductTypeAttribute>();
            // Picks the attribute whose ProductType matches the current service's ProductType,
            // ignoring case. Failing that, it takes one with a blank ProductType, and failing
            // that, null. Example: attributes ("X", true) and ("", false) give true for product
            // "x" and false for product "Y".
            var attrForProductType = attrs?.FirstOrDefault(attr =>
                string.Compare(attr.ProductType, FeatureFlagServiceFactory.GetService().GetProperty(SystemPropertyType.ProductType)?.ToString(), true) == 0);
            attrForProductType ??= attrs?.FirstOrDefault(attr => string.IsNullOrWhiteSpace(attr.ProductType));
            return attrForProductType?.Value;
        }

        public static string GetNameDefinedOnFeatureFlagServer(this Enum enumValue)
        {
            var name = enumValue.ToString(); // defaults

            var nameAttribute = enumValue.GetAttribute<NameOnFeatureFlagServerAttribute>();
            if (nameAttribute != null)
            {
                name = nameAttribute.Name;
            }

            return name;
        }

        public static string GetNamespace(this FeatureFlagType enumValue)
        {
            // Flags without a namespace attribute share the empty-string namespace, which the
            // override service then uses as their dictionary key.
            var namespaceValue = string.Empty; // defaults

            var namespaceAttribute = enumValue.GetAttribute<FeatureFlagNamespaceAttribute>();
            if (namespaceAttribute != null)
            {
                namespaceValue = namespaceAttribute.Namespace;
            }
            return namespaceValue;
        }
        #endregion IFeatureFlagService Methods
    }
}
