/*
 * Provides helpers over the BACnetAreaPropertyType enum. One reads the value of each member's
 * BACNetPropertyValueAttribute. The others list the members allowed as BACnet area properties,
 * either as a list or combined into one flags value. IsBACnetAreaPropertyAllowed is the single
 * filter that both lists depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public static class BACnetAreaPropertyTypeExtensionMethods
    {
        /// <summary>
        /// Finds the enum field named by the value and returns the Value of its first
        /// BACNetPropertyValueAttribute. A value that names no single member, or a member without
        /// that attribute, throws.
        /// </summary>
        public static uint GetValueOfBACNetIDfAttribute(this BACnetAreaPropertyType property)
        {
            return ((BACNetPropertyValueAttribute)property.GetType().GetField(property.ToString()).GetCustomAttributes(typeof(BACNetPropertyValueAttribute), false)[0]).Value;
        }

        public static List<BACnetAreaPropertyType> GetAllValuesOfBACnetAreaPropertyTypeEnum()
        {
            // Keeps the enum's declaration order and drops every member the filter rejects.
            return Enum.GetValues(typeof(BACnetAreaPropertyType)).Cast<BACnetAreaPropertyType>().Where((bapt) => IsBACnetAreaPropertyAllowed(bapt)).ToList();
        }

        /// <summary>
        /// ORs the allowed members together, starting from NotSet, so adding a case to the filter
        /// also adds its bits here.
        /// </summary>
        public static BACnetAreaPropertyType GetAllAllowedBACnetAreaProperties()
        {
            BACnetAreaPropertyType allProperties = BACnetAreaPropertyType.NotSet;
            List<BACnetAreaPropertyType> properties = GetAllValuesOfBACnetAreaPropertyTypeEnum();
            foreach (BACnetAreaPropertyType property in properties)
            {
                allProperties |= property;
            }
            return allProperties;
        }

        /// <summary>
        /// Works as a whitelist: only the nine listed members count as allowed.
        /// </summary>
        private static bool IsBACnetAreaPropertyAllowed(this BACnetAreaPropertyType property)
        {
            switch (property)
            {
                case BACnetAreaPropertyType.Lighting:
                case BACnetAreaPropertyType.Shading:
                case BACnetAreaPropertyType.LightingScene:
                case BACnetAreaPropertyType.OccupancyState:
                case BACnetAreaPropertyType.LightingPowerUsed:
                case BACnetAreaPropertyType.MaximumLightingPowerAvailable:
                case BACnetAreaPropertyType.UnoccupiedSetback:
                case BACnetAreaPropertyType.ShadeLevel:
                case BACnetAreaPropertyType.NLOState:
                    return true;
                default:
                    return false;// for GetAllAllowedBACnetAreaProperties and OBJECT_PROPERTY_REFERENCE Max Value.
            }
        }
    }
}
