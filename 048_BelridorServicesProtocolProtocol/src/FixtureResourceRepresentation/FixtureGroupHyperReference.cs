/*
 * Defines a hyperlink-style reference to a fixture group, serialized as FixtureGroup and built on
 * IdHyperReferenceBase without adding properties. The constructors set the name and href, either
 * directly or by reading them from another reference. Clone produces a new reference from the same
 * two values.
 */
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    /// <summary>
    /// Fixture group reference representing simple 'name', 'href' style URLs. Used to point clients to related objects.
    /// </summary>
    [XmlType]
    [DataContract(Name="FixtureGroup")]
    public class FixtureGroupHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public FixtureGroupHyperReference()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public FixtureGroupHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the values from a FixtureGroupHyperReference instance.
        /// </summary>
        public FixtureGroupHyperReference(FixtureGroupHyperReference fixtureGroupHyperReference)
            : this(fixtureGroupHyperReference.Name, fixtureGroupHyperReference.Href)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public FixtureGroupHyperReference(string name, string href)
        {
            // Assigned through the inherited setters into the property dictionary; either value
            // may be null.
            Name = name;
            Href = href;
        }

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Overridden without change, so derived types such as FixtureGroupDefinition chain
                // their own checks onto exactly the base result.
                return base.HasData;
            }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Copies only the name and href, the same two values the copy constructor reads;
            // string.Clone returns the same immutable instance.
            return new Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation.FixtureGroupHyperReference((Name == null) ? null : ((string)(Name.Clone())), (Href == null) ? null : ((string)(Href.Clone())));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // No keys beyond the base's.
            return base.GetAllowablePropertyTypes();
        }
    }
}
