/*
 * Common base for localization attributes. It stores one string key and offers static helpers that
 * find an attribute of a given type on a member, read its key, or resolve its localized text. The
 * generic overloads only pass typeof(T) to the Type-based ones.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    public abstract class I18NInformationAttributeBase : Attribute
    {
        protected I18NInformationAttributeBase(I18NStringKey stringKey)
        {
            StringKey = stringKey;
        }

        public I18NStringKey StringKey { get; private protected set; }

        /// <summary>
        /// Base instances always count as default. Subclasses with flavors override this so the
        /// lookup below can prefer their default instances.
        /// </summary>
        public virtual bool IsDefault => true;

        public static I18NInformationAttributeBase? GetI18NAttribute(MemberInfo member, Type attributeType)
        {
            // The cast requires attributeType to be this class or a subclass, and the result
            // includes attributes inherited from ancestors.
            I18NInformationAttributeBase[] attributes = (I18NInformationAttributeBase[])Attribute.GetCustomAttributes(member, attributeType);
            // A default attribute is preferred; otherwise the first one found is used, or null
            // when none is present.
            I18NInformationAttributeBase? attribute = Array.Find(attributes, attribute => attribute.IsDefault);
            if (attribute is null)
            {
                if (attributes.Length == 0)
                {
                    return null;
                }

                attribute = attributes[0];
            }

            return attribute;
        }

        public static T? GetI18NAttribute<T>(MemberInfo member) where T : I18NInformationAttributeBase
        {
            return (T?)GetI18NAttribute(member, typeof(T));
        }

        public static I18NStringKey? GetI18NStringKey(MemberInfo member, Type attributeType)
        {
            I18NInformationAttributeBase? attribute = GetI18NAttribute(member, attributeType);

            return attribute?.StringKey;
        }

        public static I18NStringKey? GetI18NStringKey<T>(MemberInfo member) where T : I18NInformationAttributeBase
        {
            return GetI18NStringKey(member, typeof(T));
        }

        public static string? GetI18NString(MemberInfo member, Type attributeType, string? defaultValue = null, CultureInfo? culture = null)
        {
            I18NInformationAttributeBase? attribute = GetI18NAttribute(member, attributeType);

            if (attribute is not null)
            {
                // This follows the same resolution as the flavored helper in the subclass, but
                // without a flavor; defaultValue is returned only when no attribute is found.
                return BelridorI18NReader.GetReader().GetInstance().GetString(attribute.StringKey, culture);
            }

            return defaultValue;
        }

        public static string? GetI18NString<T>(MemberInfo member, string? defaultValue = null, CultureInfo? culture = null) where T : I18NInformationAttributeBase
        {
            return GetI18NString(member, typeof(T), defaultValue, culture);
        }
    }
}
