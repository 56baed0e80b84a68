using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    ///  Lets the framework know about the possible device classes a device can copy to, for a certain device type.
    ///  This allows a user to only see relevant compatible device types in a specific device class type.
    /// </summary>
    public class CompatibleDeviceClassTypesAttribute : System.Attribute
    {
        /// <summary>
        /// Gets the compatible device class type.
        /// </summary>
        /// <value>
        /// The compatible device class type.
        /// </value>
        public DeviceClass[] CompatibleDeviceClassType { get; set; }

        public static bool IsCompatibleWithDeviceClassType(System.Enum enumValue, DeviceClass deviceClass)
        {
            bool isCompatible = false;

            try
            {
                var memberInfo = enumValue.GetType().GetMember(enumValue.ToString())
                    .FirstOrDefault();
                if (memberInfo != default(System.Reflection.MemberInfo))
                {
                    isCompatible = IsCompatibleWithDeviceClassType(memberInfo, deviceClass);
                }
            }
            catch { }

            return isCompatible;
        }

        public static bool IsCompatibleWithDeviceClassType(System.Reflection.MemberInfo member, DeviceClass deviceClass)
        {
            object[] attributes = System.Attribute.GetCustomAttributes(member, typeof(CompatibleDeviceClassTypesAttribute));

            return IsCompatible(attributes, deviceClass);
        }

        private static bool IsCompatible(object[] attributes, DeviceClass deviceClass)
        {
            bool isCompatible = false;

            if (attributes != null && attributes.Length > 0)
            {
                var compatibleAttribute = attributes[0] as CompatibleDeviceClassTypesAttribute;
                if (compatibleAttribute != null &&
                    compatibleAttribute.CompatibleDeviceClassType.Any(device => device == deviceClass))
                {
                    isCompatible = true;
                }
            }

            return isCompatible;
        }
    }
}
