/*
 * Turns an enum value into display text, using the member's DescriptionAttribute when it has one
 * and the member's name otherwise.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public static class EnumHelper
    {
        /// <summary>
        /// Returns the description of an enum member, or its name when it has no description.
        /// </summary>
        /// <param name="enumMember"></param>
        /// <returns></returns>
        public static string GetDescription(object enumMember)
        {
            string returnString = "";
            // enumMember must not be null, since GetType is called on it first.
            Type type = enumMember.GetType();
            if (type.IsEnum)
            {
                string name = Enum.GetName(type, enumMember);
                FieldInfo field = name != null ? type.GetField(name) : null;
                if (field != null)
                {
                    DescriptionAttribute[] att = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    // Example: a member marked [Description("Every day")] returns Every day, and a
                    // member with no attribute returns its own name.
                    if (att.Length == 0)
                    {
                        return name;
                    }
                    else
                    {
                        return att[0].Description;
                    }
                }

                returnString = "Field Not Found";
            }
            else
            {
                // Input that is not an enum, such as a boxed int, returns this fixed message
                // instead of throwing.
                returnString = "Object is not of Enum Type";
            }

            return returnString;
        }
    }
}
