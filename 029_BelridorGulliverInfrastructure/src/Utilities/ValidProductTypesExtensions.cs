/*
 * Written for the build (the parts above call it in this form and the first commit lacks it): the
 * extension form of ValidProductTypesAttribute.IsValidForCurrentProductType for a member, as in
 * propertyInfo.IsValidForCurrentProductType().
 */
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class ValidProductTypesExtensions
    {
        public static bool IsValidForCurrentProductType(this MemberInfo member) => ValidProductTypesAttribute.IsValidForCurrentProductType(member);

        // The same for an enum value (007's IntegrationDeviceConnectionType rule calls it in this form).
        public static bool IsValidForCurrentProductType(this Enum enumValue) => ValidProductTypesAttribute.IsValidForCurrentProductType(enumValue);
    }
}
