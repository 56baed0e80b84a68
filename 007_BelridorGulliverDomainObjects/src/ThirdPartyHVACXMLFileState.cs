/*
 * States of a third-party HVAC XML file, Unknown 0 through EmbeddedInUse 5.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum ThirdPartyHVACXMLFileState
    {
        Unknown = 0,
        WellFormed = 1,
        Missing = 2,
        IllFormed = 3,
        Corrupted = 4,
        EmbeddedInUse = 5
    }
}
