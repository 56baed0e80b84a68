/*
 * Carries a contact-closure output's pulse time, normal state and output type. FixtureDTO fills it
 * and sets LoadTypePropertiesType on it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ContactClosureOutputType = Belridor.Gulliver.DomainObjects.ContactClosureOutputType;

namespace AsBuilt.DTO
{
    public class ContactClosureOutputLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        public uint DefaultPulseTime { get; set; }

        public ContactNormalState NormalState { get; set; }

        public ContactClosureOutputType ContactClosureOutputType { get; set; }
    }
}
