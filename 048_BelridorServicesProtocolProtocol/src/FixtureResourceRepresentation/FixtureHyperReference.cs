/*
 * Defines a hyperlink-style reference to a fixture, serialized as Fixture, adding a nullable
 * IsUserDefined flag to the name and href of IdHyperReferenceBase. The flag is kept in the
 * inherited property dictionary. The data-contract serializer writes the nullable value and skips
 * null. XmlSerializer writes a non-nullable twin as an IsUserDefined attribute guarded by a
 * Specified property. FixtureDefinition builds on this type through its copy constructor and
 * Clone.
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
    /// Fixture reference representing simple 'name', 'href' style URLs. Used to point clients to related objects.
    /// </summary>
    [XmlType]
    [DataContract(Name="Fixture")]
    public class FixtureHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public FixtureHyperReference()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public FixtureHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the values from a FixtureHyperReference instance.
        /// </summary>
        public FixtureHyperReference(FixtureHyperReference fixtureHyperReference)
            : this(fixtureHyperReference.Name, fixtureHyperReference.Href, fixtureHyperReference.IsUserDefined)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public FixtureHyperReference(string name, string href, bool? isUserDefined)
        {
            Name = name;
            Href = href;
            // The flag goes through its property into the dictionary; null means the flag is not
            // stated, which is distinct from false.
            IsUserDefined = isUserDefined;
        }
        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? IsUserDefined
        {
            get
            {
                // Stored under the IsUserDefined key, which GetAllowablePropertyTypes appends to
                // the base keys.
                return GetValue<bool?>(PropertyType.IsUserDefined);
            }
            set
            {
                UpdateValue(PropertyType.IsUserDefined, value);
            }

        }

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation. This is used only when DataContractSerialization is not used. XmlSerializer needs it for setting attributes as required.
        /// </summary>
        [XmlAttribute(AttributeName="IsUserDefined")]
        public bool IsUserDefinedForSerialization
        {
            get
            {
                // Non-nullable because XmlSerializer cannot write a nullable bool as an attribute;
                // reading it throws InvalidOperationException while IsUserDefined is null.
                return IsUserDefined.Value;
            }
            set
            {
                IsUserDefined = value;
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool IsUserDefinedForSerializationSpecified
        {
            get
            {
                // A null flag writes no attribute, while false writes IsUserDefined with the value
                // false, since only HasValue is tested.
                return IsUserDefined.HasValue;
            }
        }

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Either inherited data or a stated flag counts, so a reference holding only
                // IsUserDefined = false reports data.
                return base.HasData || IsUserDefinedForSerializationSpecified;
            }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Copies the name, href and flag; FixtureDefinition.Clone relies on this returning a
            // FixtureHyperReference that holds those values.
            return new Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation.FixtureHyperReference((Name == null) ? null : ((string)(Name.Clone())), (Href == null) ? null : ((string)(Href.Clone())), (IsUserDefined));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The base reference keys plus IsUserDefined; FixtureDefinition appends
            // LampLifeExpectancy to this set.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] 
                {
                    PropertyType.IsUserDefined});
        }
    }
}
