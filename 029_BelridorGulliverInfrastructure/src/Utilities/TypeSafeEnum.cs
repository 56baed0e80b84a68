/*
 * Gives enum-like behavior to classes whose public static fields hold instances of themselves:
 * ordering, lookup by field name, localized labels, and product, channel and feature-flag checks.
 * Each constructor call registers the new instance in a static per-type list, and its position
 * there becomes the ordinal used for ordering, hashing and FromOrdinal. Metadata comes from
 * reflecting over the public static fields of the runtime type to find the field holding this
 * exact instance. The I18N, obsolete, product and feature-flag attributes are read from that
 * field. The generic subclass adds parsing by field name through IParsable.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// TypeSafeEnum class needs to be derived to create a type safe enum class.
    /// </summary>
    public abstract class TypeSafeEnum : IComparable, ICloneable, ISerializable
    {
        /// <summary>
        /// Gets the language manager.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = VisualIdManager.GetManager().GetI18NManager();

        /// <summary>
        /// Gets the dictionary to store the enumeration values by type.
        /// </summary>
        private static readonly AutoDictionary<Type, List<TypeSafeEnum>> ENUM_DICTIONARY
            = new AutoDictionary<Type, List<TypeSafeEnum>>((a) => new List<TypeSafeEnum>());

        /// <summary>
        /// Stores the typename of this enum.
        /// </summary>
        private readonly Lazy<string> typeName;

        /// <summary>
        /// Message id to use for unrecognized enum values.
        /// </summary>
        private const int UNRECOGNIZED_ENUM_VALUE_MESSAGE_ID = 13162;

        /// <summary>
        /// Stores the ordinal value of the enumerator.
        /// </summary>
        protected readonly int ordinal;

        /// <summary>
        /// Initializes an instance of the TypeSafeEnum class.
        /// </summary>
        protected TypeSafeEnum()
        {
            // Lazy, so the localized type name is looked up only when TypeName or GetHashCode is
            // first used, not while the enum values are being statically initialized.
            typeName = new Lazy<string>(() => languageManager.GetNameAttribute(this.GetType()));

            // The registry is keyed by runtime type, and AutoDictionary is built with a factory
            // that supplies an empty list for a type not seen before.
            List<TypeSafeEnum> enumList = TypeSafeEnum.ENUM_DICTIONARY[DeclaringClass];
            // The count before adding becomes the ordinal, so the first instance built for a type
            // gets 0, the second 1, and so on. With static readonly fields this follows their
            // initialization order.
            ordinal = enumList.Count;
            enumList.Add(this);
        }

        /// <summary>
        /// Gets the type of the implementing class.
        /// </summary>
        private Type DeclaringClass
        {
            get { return this.GetType(); }
        }

        /// <summary>
        /// Gets the FieldInfo corresponding to this enum option.
        /// </summary>
        protected MemberInfo This
        {
            get
            {
                // Searches only public static fields of the runtime type, matching by reference.
                // This scan runs on every call to Name, Label, Description and the validity
                // checks.
                foreach (FieldInfo fi in DeclaringClass.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (fi.GetValue(null) == this)
                    {
                        return fi;
                    }
                }

                // Reached when the instance is not stored in any public static field of its own
                // type, for example a value kept only in a local variable or in a field of another
                // class.
                throw new InvalidProgramException();
            }
        }

        private string GetI18NValue<T>(string defaultVal, CultureInfo? culture = null)
            where T : I18NInformationAttributeBase
        {
            // Looks up the attribute of type T on this value's field and passes defaultVal and the
            // optional culture through to GetI18NString.
            return I18NInformationAttributeBase.GetI18NString<T>(
                this.This,
                defaultVal,
                culture
                );
        }

        /// <summary>
        /// Gets the type name of this enum.
        /// </summary>
        public string TypeName
        {
            get { return this.typeName.Value; }
        }

        /// <summary>
        /// Gets the name for this enum.
        /// </summary>
        public string Name
        {
            // Gives the field name, not the localized label; ToString and FromName use this same
            // text.
            get { return this.This.Name; }
        }

        /// <summary>
        /// Gets the label for this enum.
        /// </summary>
        public virtual string Label
        {
            get
            {
                return this.GetI18NValue<I18NNameAttribute>(
                    this.Name
                    );
            }
        }

        /// <summary>
        /// Gets the  description for this enum.
        /// </summary>
        public virtual string Description
        {
            get
            {
                // Label is the default passed here, and Label in turn passes Name, so the fallback
                // chain runs Description, then Label, then field name.
                return this.GetI18NValue<I18NInformationAttribute>(
                    this.Label
                );
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is obsolete configuration.
        /// </summary>
        public bool IsObsolete
        {
            // Only an ObsoleteAttribute placed directly on the field counts, and obsolete values
            // fail both validity checks below.
            get { return this.This.GetCustomAttributes(typeof(ObsoleteAttribute), false).Length != 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this is valid for current product.
        /// </summary>
        public virtual bool IsValidForCurrentProduct
        {
            // All three must hold. The checks short-circuit in order, so the product and
            // feature-flag attributes are read only for values that are not obsolete.
            get { return !this.IsObsolete && ValidProductTypesAttribute.IsValidForCurrentProductType(this.This) && this.IsFeatureFlagEnabled; }
        }

        /// <summary>
        /// Gets a value indicating whether this enum value is valid for current channel.
        /// </summary>
        protected bool IsValidForCurrentChannelType
        {
            get { return !this.IsObsolete && ChannelAttribute.IsValidForCurrentChannelType(this.This); }
        }

        /// <summary>
        /// Gets a value indicating whether this is a valid value for the current licensed feature flag.
        /// </summary>
        public bool IsFeatureFlagEnabled
        {
            get
            {
                return FeatureFlagTypeAttribute.IsFeatureFlagEnabled(this.This);
            }
        }

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance; may be null.</param>
        /// <returns><b>true</b> if the object <paramref name="obj"/> is equal to this instance; otherwise, <b>false</b>.</returns>
        public override bool Equals(object obj)
        {
            // Reference equality: values are singletons, so two are equal only when they are the
            // same object.
            return (obj == this);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Equal values are the same object and so hash the same. Values of different types may
            // share an ordinal, and mixing in the type name hash usually separates them.
            return this.TypeName.GetHashCode() ^ this.ordinal;
        }

        /// <summary>
        /// Returns a System.String that represents this instance.
        /// </summary>
        /// <returns>A System.String that represents this instance.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Throws exception because enums values are singletons and cannot be cloned.
        /// </summary>
        /// <returns>This method does not return.</returns>
        /// <exception cref="NotImplementedException">Always thrown because enums values are singletons and cannot be cloned.</exception>
        public object Clone()
        {
            // Cloning would create a second instance, which the reference-based Equals would treat
            // as a different value.
            throw new NotImplementedException("Can't clone enum");
        }

        /// <summary>
        /// Throws exception because enums values are singletons and cannot be serialized.
        /// </summary>
        /// <param name="info">Not implemented.</param>
        /// <param name="context">Not implemented.</param>
        /// <exception cref="NotImplementedException">Always thrown because enums values are singletons and cannot be cloned.</exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotImplementedException("Can't deserialize enum");
        }

        /// <summary>
        /// Compares this enum with another for ordering.
        /// </summary>
        /// <param name="o">Another enum instance being compared with this.</param>
        /// <returns>
        /// A value indicating the order of this enum is before or after <paramref name="o"/>.
        /// </returns>
        /// <exception cref="System.InvalidCastException">If the two enums being compared are not of the same type.</exception>
        public int CompareTo(object o)
        {
            // An argument that is not a TypeSafeEnum fails this cast with InvalidCastException.
            TypeSafeEnum other = (TypeSafeEnum)o;
            TypeSafeEnum self = this;

            // DeclaringClass returns GetType, so both tests agree: values of different concrete
            // types throw even when they share a base class.
            if (self.GetType() != other.GetType() && self.DeclaringClass != other.DeclaringClass)
            {
                throw new InvalidCastException();
            }

            // Example: ordinals 3 and 1 give 2, so this value sorts after; the result is zero only
            // for the same value within one type.
            return self.ordinal - other.ordinal;
        }

        /// <summary>
        /// Gets a list of the available values for this enum.
        /// </summary>
        /// <typeparam name="DT">Type that's defining the values.</typeparam>
        /// <typeparam name="T">The type of the enum being requested.</typeparam>
        /// <returns>An ordered list of the enum values.</returns>
        protected static IList<T> GetValues<DT, T>() where T : TypeSafeEnum
        {
            IList<T> list = new List<T>();
            // Scanning DT lets one class declare values of some type T other than itself. Fields
            // of other types fail the type test and are skipped.
            foreach (FieldInfo fi in typeof(DT).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (fi.GetValue(null) is T)
                {
                    list.Add(fi.GetValue(null) as T);
                }
            }

            // Sorting by ordinal returns values in construction order, whatever order reflection
            // reports the fields in.
            return list.OrderBy(val => val.ordinal).ToList();
        }

        /// <summary>
        /// Gets a list of the available values for this enum.
        /// </summary>
        /// <typeparam name="T">The TypeSafeEnum type to look on.</typeparam>
        /// <returns>A list of TypeSafeEnum values for the specified type.</returns>
        protected static IList<T> GetValues<T>() where T : TypeSafeEnum
        {
            return GetValues<T, T>();
        }

        /// <summary>
        /// Gets a value from the enum.
        /// </summary>
        /// <typeparam name="T">The TypeSafeEnum type to look on.</typeparam>
        /// <param name="ordinal">The ordinal for the value to load.</param>
        /// <returns>The value managed at the specified ordinal, or null if not.</returns>
        protected static T FromOrdinal<T>(int ordinal) where T : TypeSafeEnum
        {
            // Returns null when no value of T has that ordinal, for example a negative number or
            // one at or past the count.
            return GetValues<T>().FirstOrDefault(enume => enume.ordinal == ordinal);
        }

        /// <summary>
        /// Gets a list of the available values for this enum for the current product.
        /// </summary>
        /// <typeparam name="DT">the type from which to load enum definitions.</typeparam>
        /// <typeparam name="T">Type that's defining the values.</typeparam>
        /// <returns>An ordered list of the enum values.</returns>
        protected static IList<T> GetValuesForCurrentProduct<DT, T>() where T : TypeSafeEnum
        {
            // Filters each value through IsValidForCurrentProduct, dropping obsolete,
            // other-product and flag-disabled values while keeping the order.
            return GetValues<DT, T>().Where(enume => enume.IsValidForCurrentProduct).ToList();
        }

        /// <summary>
        /// Gets a list of the available values for this enum for the current product.
        /// </summary>
        /// <typeparam name="T">The TypeSafeEnum type to load.</typeparam>
        /// <returns>A list of TypeSafeEnum values for the specified type.</returns>
        public static IList<T> GetValuesForCurrentProduct<T>() where T : TypeSafeEnum
        {
            return GetValuesForCurrentProduct<T, T>();
        }

        /// <summary>
        /// Gets the enum with the specified name, in a type safe way.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="name">The enum value name.</param>
        /// <returns>The appropriate enum value.</returns>
        /// <exception cref="System.ArgumentException">If the entered enum name was not found in the given enun type.</exception>
        public static T FromName<T>(string name) where T : TypeSafeEnum
        {
            // The comparison is ordinal and case-sensitive against field names, so a localized
            // Label never matches.
            T val = GetValues<T>().FirstOrDefault(enume => enume.Name.Equals(name));

            if (val != null)
            {
                return val;
            }

            // The localized message is formatted with the requested name and the type T as its
            // arguments.
            throw new ArgumentException(string.Format(languageManager.GetString((I18NStringKey)UNRECOGNIZED_ENUM_VALUE_MESSAGE_ID), name, typeof(T)));
        }

        public string GetDescription(CultureInfo culture)
        {
            // Uses the same fallback chain as Description, resolved for the given culture.
            return this.GetI18NValue<I18NInformationAttribute>(
                this.Label,
                culture
            );
        }

        public IEnumerable<FeatureFlagTypeAttribute> GetFeatureFlags()
        {
            // Returns every FeatureFlagTypeAttribute on this value's field, which may be none.
            return this.This.GetCustomAttributes<FeatureFlagTypeAttribute>();
        }
    }

    /// <summary>
    /// TypeSafeEnum class needs to be derived to create a type safe enum class.
    /// </summary>
    /// <typeparam name="T">The derived TypeSafeEnum type to use as the return type for various type safe methods.</typeparam>
    public abstract class TypeSafeEnum<T> : TypeSafeEnum, IParsable<T>
        where T : TypeSafeEnum<T>
    {
        /// <summary>
        /// Parses the input string into a TypeSafeEnum.
        /// </summary>
        /// <param name="str">The string to parse.</param>
        /// <returns>A TypeSafeEnum of the specified type.</returns>
        public static T Parse(string str)
        {
            // Throws ArgumentException for an unknown name; ToString gives the Name text that
            // parses back to the same value.
            return FromName<T>(str);
        }

        static T IParsable<T>.Parse(string s, IFormatProvider? provider)
        {
            // The format provider is ignored, and matching is by field name only.
            return FromName<T>(s);
        }

        static bool IParsable<T>.TryParse(string s, IFormatProvider? provider, out T result)
        {
            try
            {
                result = FromName<T>(s);
                return true;
            }
            catch
            {
                // Any exception from FromName, including a failed lookup of the localized message,
                // yields false with a null result.
                result = default;
                return false;
            }
        }
    }
}
