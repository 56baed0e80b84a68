/*
 * Extends a fixture reference with a nullable lamp life expectancy and serializes as Fixture.
 * Building from an existing FixtureHyperReference copies its name, href and user-defined flag
 * through the base copy constructor, then sets the lamp life. LampLifeExpectancy follows the
 * nullable-with-twin pattern. The data-contract serializer writes the nullable value, and
 * XmlSerializer writes the non-nullable twin as an element only when a value exists. HasData and
 * the permitted keys both extend what the base reference provides.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    /// <summary>
    /// Definition object for a specific fixture.
    /// This object extends FixtureHyperReference to add the lamp life expectancy.
    /// </summary>
    [XmlType(TypeName = "Fixture")]
    [DataContract(Name="Fixture")]
    public class FixtureDefinition : FixtureHyperReference
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public FixtureDefinition() 
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public FixtureDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public FixtureDefinition(FixtureHyperReference fixtureHyperReference, int? lampLifeExpectancy)
            : base(fixtureHyperReference)
        {
            // Set after the base copy constructor, so the base values are in place first; the
            // fixtureHyperReference argument must not be null, because the base reads its members
            // directly.
            LampLifeExpectancy = lampLifeExpectancy;
        }
        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? LampLifeExpectancy
        {
            get
            {
                return GetValue<int?>(PropertyType.LampLifeExpectancy);
            }
            set
            {
                UpdateValue(PropertyType.LampLifeExpectancy, value);
            }

        }

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation. This is used only when DataContractSerialization is not used. XmlSerializer needs it for setting attributes as required.
        /// </summary>
        [XmlElement(ElementName="LampLifeExpectancy")]
        public int LampLifeExpectancyForXmlSerializer
        {
            get
            {
                // Throws InvalidOperationException when no lamp life is set; XmlSerializer reads
                // it only after the Specified guard below returns true.
                return LampLifeExpectancy.Value;
            }
            set
            {
                LampLifeExpectancy = value;
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool LampLifeExpectancyForXmlSerializerSpecified
        {
            get
            {
                return LampLifeExpectancy.HasValue;
            }
        }

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Adds the lamp life to the reference's own check, which already covers
                // IsUserDefined; for example, a definition with only LampLifeExpectancy = 0 still
                // reports data.
                return base.HasData || LampLifeExpectancyForXmlSerializerSpecified;
            }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // base.Clone runs FixtureHyperReference.Clone, which returns a plain
            // FixtureHyperReference; that result goes back through the copy constructor together
            // with the lamp life, giving a FixtureDefinition again.
            return new Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation.FixtureDefinition(((Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation.FixtureHyperReference)(base.Clone())), (LampLifeExpectancy));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Chains onto the fixture reference's keys, which already include IsUserDefined, and
            // adds LampLifeExpectancy.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] 
                {
                    PropertyType.LampLifeExpectancy});
        }
    }
}
