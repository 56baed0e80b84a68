/*
 * Limits types, enum members or other members to a set of product types and reports whether they
 * apply to the product type set in GulliverConfiguration. All three public overloads gather
 * ValidProductTypesAttribute instances from their target and pass them to one private rule. Under
 * that rule an element without the attribute is valid everywhere. An element with it is valid only
 * when the configured product type appears in ProductTypes.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using System;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Represents a valid product attribute.
    /// </summary>
    public class ValidProductTypesAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the product types for which this element is valid.
        /// </summary>
        public ProductType[] ProductTypes { get; set; } = Array.Empty<ProductType>();

        /// <summary>
        /// Gets or sets the target product types for which this elemment is valid.
        /// </summary>
        public ProductType TargetProductType { get; set; }

        public ValidProductTypesAttribute()
        {
        }

        /// <summary>
        /// The positional form [ValidProductTypes(a, b, ...)] that 007's preference enumerations
        /// write; the same as setting ProductTypes.
        /// </summary>
        public ValidProductTypesAttribute(params ProductType[] productTypes)
        {
            ProductTypes = productTypes;
        }

        /// <summary>
        /// Determines if the specified type is valid for the current product type.
        /// </summary>
        /// <param name="typeToCheck">Type of the check.</param>
        /// <returns>
        /// Whether the element is valid for the current product.
        /// </returns>
        public static bool IsValidForCurrentProductType(Type typeToCheck)
        {
            // With inherit false, an attribute on a base class is not considered for the type
            // itself.
            return IsValid(typeToCheck.GetCustomAttributes(typeof(ValidProductTypesAttribute), false));
        }

        /// <summary>
        /// Determines if the specified enum value is valid for the current product type.
        /// </summary>
        /// <param name="enumValue">enum value.</param>
        /// <returns>
        /// Whether the element is valid for the current product.
        /// </returns>
        public static bool IsValidForCurrentProductType(Enum enumValue)
        {
            // Finds the enum field by the value's name. A value with no matching field, such as an
            // undefined number or a combined flags value whose ToString is not a single name, gets
            // no MemberInfo.
            MemberInfo memberInfo = enumValue
                                        .GetType()
                                        .GetMember(enumValue.ToString())
                                        .FirstOrDefault();

            if (memberInfo == null)
            {
                // Such values count as valid for every product.
                return true;
            }

            return ValidProductTypesAttribute.IsValidForCurrentProductType(memberInfo);
        }

        /// <summary>
        /// Determines if the specified member is valid for the current product type.
        /// </summary>
        /// <param name="member">The member to check for valid product type.</param>
        /// <returns>
        /// Whether the element is valid for the current product.
        /// </returns>
        public static bool IsValidForCurrentProductType(MemberInfo member)
        {
            Object[] validProductTypesAttributes = Attribute.GetCustomAttributes(
                                                    member,
                                                    typeof(ValidProductTypesAttribute));

            return IsValid(validProductTypesAttributes);
        }

        /// <summary>
        /// Determines whether the array of properties is valid.
        /// </summary>
        /// <param name="attributes">The properties.</param>
        /// <returns>Whether the properties are valid.</returns>
        private static bool IsValid(object[] attributes)
        {
            // by default the id is valid unless its explicity set not to be valid
            bool retVal = true;

            // Only the first attribute is read. Since the class declares no AttributeUsage, the
            // attribute cannot be applied more than once to one element anyway.
            if (attributes != null && attributes.Length > 0)
            {
                ValidProductTypesAttribute value = attributes[0] as ValidProductTypesAttribute;

                if (value != null)
                {
                    // get the id to check with
                    ProductType productTypeToCheck = GulliverConfiguration.Instance.ProductType;

                    // so that its false unless we find that it will be required
                    retVal = false;
                    // Once the attribute is present the default flips to false, so an empty
                    // ProductTypes array makes the element valid for no product.
                    if (value.ProductTypes != null)
                    {
                        for (int count = 0; count < value.ProductTypes.Length; count++)
                        {
                            // Example: with ProductTypes holding two values and the configured
                            // ProductType equal to the second, the second pass returns true. A
                            // product type not in the array leaves the result false.
                            if (productTypeToCheck == value.ProductTypes[count])
                            {
                                // the product type matches
                                retVal = true;
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }
    }
}
