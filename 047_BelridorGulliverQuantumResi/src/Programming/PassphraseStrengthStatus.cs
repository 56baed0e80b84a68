/*
 * Strength of a typed integration passphrase (DummySystemUser maps a score of 0-4 onto it); each member carries the
 * fill of the strength indicator, read through GetValueOfPassphraseStrengthAttribute.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum PassphraseStrengthStatus
    {
        [EnumValueInformation(0.25f)]
        VeryWeak,
        [EnumValueInformation(0.5f)]
        Weak,
        [EnumValueInformation(0.75f)]
        Medium,
        [EnumValueInformation(1f)]
        Strong
    }
}
