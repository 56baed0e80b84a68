/*
 * Attribute that attaches localized string keys to members, one per text flavor. Its static
 * helpers pick the best attribute for a requested flavor and resolve that attribute's text through
 * the shared reader.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [AttributeUsage(validOn: AttributeTargets.All, Inherited = true, AllowMultiple = true)]
    public class I18NInformationAttribute : I18NInformationAttributeBase
    {
        /// <summary>
        /// Default-flavor instances serve as the fallback both in this class's lookup and in the
        /// base class's lookup.
        /// </summary>
        public override bool IsDefault => TextFlavor == TextFlavor.Default;

        public TextFlavor TextFlavor { get; private set; } = TextFlavor.Default;

        private int nameTag;

        /// <summary>
        /// The named form [I18NInformation(Flavor = ..., NameTag = id)]: the flavor and the string id
        /// set by name.
        /// </summary>
        public I18NInformationAttribute()
            : base(null)
        {
        }

        public TextFlavor Flavor
        {
            get => TextFlavor;
            set => TextFlavor = value;
        }

        public int NameTag
        {
            get => nameTag;
            set
            {
                nameTag = value;
                StringKey = (I18NStringKey)value;
            }
        }

        /// <summary>
        /// All public constructors lead here. Int ids and string keys are converted to
        /// I18NStringKey, so an id of 0 or a null string stores a null key.
        /// </summary>
        protected I18NInformationAttribute(TextFlavor textFlavor, I18NStringKey stringKey)
            : base(stringKey)
        {
            TextFlavor = textFlavor;
        }

        public I18NInformationAttribute(int stringId)
            : this(TextFlavor.Default, stringId)
        {
        }

        public I18NInformationAttribute(string stringKey)
            : this(TextFlavor.Default, stringKey)
        {
        }

        public I18NInformationAttribute(TextFlavor textFlavor, int stringId)
            : this(textFlavor, (I18NStringKey)stringId)
        {
        }

        public I18NInformationAttribute(TextFlavor textFlavor, string stringKey)
            : this(textFlavor, (I18NStringKey)stringKey)
        {
        }

        /// <summary>
        /// The form [I18NInformation(flavor, sharedMessageID: id)] (047's My Projects import summary): the numeric id of
        /// a shared message, which names its text as any numeric string id does. The id is unsigned, so the positional
        /// (flavor, id) form still takes the int constructor above.
        /// </summary>
        public I18NInformationAttribute(TextFlavor textFlavor, uint sharedMessageID)
            : this(textFlavor, (int)sharedMessageID)
        {
        }

        /// <summary>
        /// The form [I18NInformation("Key.Name", id)]: the string key, with the numeric id that the
        /// same text had before keys were named, kept in NameTag.
        /// </summary>
        public I18NInformationAttribute(string stringKey, int stringId)
            : this(stringKey, stringId, TextFlavor.Default)
        {
        }

        public I18NInformationAttribute(string stringKey, int stringId, TextFlavor textFlavor)
            : this(textFlavor, (I18NStringKey)stringKey)
        {
            nameTag = stringId;
        }

        /// <summary>
        /// The form [I18NInformation("Key.Name", id, flavor, flavorId)]: the default key and id, and
        /// the id of the text that the given flavor shows instead.
        /// </summary>
        public I18NInformationAttribute(string stringKey, int stringId, TextFlavor otherFlavor, int otherFlavorStringId)
            : this(stringKey, stringId)
        {
            OtherFlavor = otherFlavor;
            OtherFlavorStringKey = (I18NStringKey)otherFlavorStringId;
        }

        /// <summary>
        /// The form [I18NInformation(resourceGroup, stringKey)]: the key of a string within a named
        /// resource group (a generated id table's group member, such as OP or QSTAR). The key alone
        /// names the text.
        /// </summary>
        public I18NInformationAttribute(string resourceGroup, string stringKey)
            : this(TextFlavor.Default, stringKey)
        {
        }

        /// <summary>
        /// The form [I18NInformation(textFlavor: ..., resourceId: id)] and [I18NInformation(resourceId: id)],
        /// with the argument names given.
        /// </summary>
        public I18NInformationAttribute(int resourceId, TextFlavor textFlavor = TextFlavor.Default)
            : this(textFlavor, resourceId)
        {
        }

        /// <summary>
        /// The named form [I18NInformation(id = key)]: the string key set by name.
        /// </summary>
        public string id
        {
            get => StringKey?.Key;
            set => StringKey = value;
        }

        public TextFlavor? OtherFlavor { get; }

        public I18NStringKey? OtherFlavorStringKey { get; }

        /// <summary>
        /// The lookup tries an exact flavor match first, then an attribute that gives the flavor as its
        /// other flavor (its key for that flavor), then a default-flavor attribute, then the
        /// first attribute found; it returns null only when the member has none. Example: if a
        /// member declares a default attribute and one other flavor, asking for an undeclared
        /// flavor returns the default one.
        /// </summary>
        public static I18NInformationAttribute? GetI18NAttribute(MemberInfo member, TextFlavor textFlavor)
        {
            // Attributes inherited from ancestor members are included, because this overload of
            // GetCustomAttributes searches ancestors.
            I18NInformationAttribute[] attributes = (I18NInformationAttribute[])Attribute.GetCustomAttributes(member, typeof(I18NInformationAttribute));
            I18NInformationAttribute? attribute = Array.Find(attributes, attribute => attribute.TextFlavor == textFlavor);
            I18NInformationAttribute? otherFlavor = attribute is null ? Array.Find(attributes, attribute => attribute.OtherFlavor == textFlavor) : null;
            attribute ??= otherFlavor is null ? null : new I18NInformationAttribute(textFlavor, otherFlavor.OtherFlavorStringKey);
            attribute ??= Array.Find(attributes, attribute => attribute.IsDefault);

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

        public static I18NStringKey? GetI18NStringKey(MemberInfo member, TextFlavor textFlavor)
        {
            I18NInformationAttribute? attribute = GetI18NAttribute(member, textFlavor);

            return attribute?.StringKey;
        }

        public static string? GetI18NString(MemberInfo member, TextFlavor textFlavor, string? defaultValue = null, CultureInfo? culture = null)
        {
            I18NInformationAttribute? attribute = GetI18NAttribute(member, textFlavor);

            if (attribute is not null)
            {
                // Text is read only when an attribute exists. defaultValue covers members without
                // one, and a null culture is passed through to the reader unchanged.
                return BelridorI18NReader.GetReader().GetInstance().GetString(attribute.StringKey, culture);
            }

            return defaultValue;
        }
    }
}
