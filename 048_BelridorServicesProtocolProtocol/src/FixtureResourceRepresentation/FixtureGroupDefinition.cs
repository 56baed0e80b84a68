/*
 * Extends a fixture group reference with a nullable lamp life expectancy and serializes as
 * FixtureGroup. Building from an existing FixtureGroupHyperReference copies its name and href
 * through the base copy constructor, then sets the lamp life. The lamp life is stored in the
 * inherited property dictionary. The data-contract serializer writes it as a nullable member, and
 * XmlSerializer writes it as a non-nullable element only when a value exists. HasData, Clone and
 * the permitted keys each build on the group reference they extend.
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
    /// Definition object for a specific fixture group.
    /// </summary>
    [XmlType(TypeName = "FixtureGroup")]
    [DataContract(Name="FixtureGroup")]
    public class FixtureGroupDefinition : FixtureGroupHyperReference
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public FixtureGroupDefinition() 
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public FixtureGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public FixtureGroupDefinition(FixtureGroupHyperReference fixtureGroupHyperReference, int? lampLifeExpectancy)
            : base(fixtureGroupHyperReference)
        {
            // Runs after the base copy constructor has set the name and href; the argument must be
            // non-null, since the base reads its members directly.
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
                // Throws InvalidOperationException on a null lamp life; XmlSerializer reads it
                // only once LampLifeExpectancyForXmlSerializerSpecified returns true.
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
                // True when the group reference has data or a lamp life is set, including zero.
                return base.HasData || LampLifeExpectancyForXmlSerializerSpecified;
            }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // base.Clone yields a plain FixtureGroupHyperReference with the name and href, which
            // the copy constructor turns back into a FixtureGroupDefinition with the same lamp
            // life.
            return new Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation.FixtureGroupDefinition(((Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation.FixtureGroupHyperReference)(base.Clone())), (LampLifeExpectancy));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The group reference's keys plus LampLifeExpectancy.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] 
                {
                    PropertyType.LampLifeExpectancy});
        }
    }
}
