/*
 * Reads the float Value of the EnumValueInformationAttribute on a PassphraseStrengthStatus member,
 * finding the member by reflection from its name; a member without the attribute throws.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public static class PassphrasreStrengthStatusExtensionMethods
    {
        public static float GetValueOfPassphraseStrengthAttribute(this PassphraseStrengthStatus property)
        {
            return ((EnumValueInformationAttribute)property.GetType().GetField(property.ToString()).GetCustomAttributes(typeof(EnumValueInformationAttribute), false)[0]).Value;
        }
    }
}
