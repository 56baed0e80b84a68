/*
 * Wraps a single FixtureDefinition as a message body, stored under PropertyType.Fixture. The
 * fixture is treated as present only when it is non-null and reports HasData. That test controls
 * the XML element, the JSON member and this wrapper's HasData alike. Clone passes a copy of the
 * fixture to the FixtureDefinition constructor.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// This is the type of fixture that binder is waiting to get.
    /// </summary>
    [XmlType(TypeName = "OneFixture")]
    [DataContract(Name = "OneFixture")]
    public class OneFixtureDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OneFixtureDefinition()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public OneFixtureDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fixtureDefinition">The fixture</param>
        public OneFixtureDefinition(FixtureDefinition fixtureDefinition)
            : base()
        {
            // Assigned through the Fixture setter, so it lands in the property store under the
            // Fixture key.
            Fixture = fixtureDefinition;
        }

        /// <summary>
        /// Gets or sets the 'Fixture' value.
        /// </summary>
        [XmlElement]
        public FixtureDefinition Fixture
        {
            get { return GetValue<FixtureDefinition>(PropertyType.Fixture); }
            set { UpdateValue(PropertyType.Fixture, value); }
        }

        /// <summary>
        /// Gets or sets the 'FixtureSpecified' value.
        /// </summary>
        [XmlIgnore]
        public bool FixtureSpecified
        {
            // A fixture with no data is hidden from XML output, just like a null one.
            get { return Fixture != null && Fixture.HasData; }
        }

        /// <summary>
        /// JSON member named Fixture. It yields null for a missing or data-less fixture, so
        /// EmitDefaultValue = false drops it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Fixture", EmitDefaultValue = false)]
        public FixtureDefinition FixtureForJsonSerializer
        {
            get { return FixtureSpecified ? Fixture : null; }
            set { Fixture = value; }
        }

        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            get { return base.HasData || FixtureSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // The FixtureDefinition-typed conditional picks the FixtureDefinition constructor even
            // for null, avoiding ambiguity with the PropertyValueDictionary overload.
            return new OneFixtureDefinition(Fixture == null ? null : (FixtureDefinition)Fixture.Clone());
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.Fixture };
        }
    }
}
