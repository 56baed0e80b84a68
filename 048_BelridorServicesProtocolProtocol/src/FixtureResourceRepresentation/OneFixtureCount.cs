/*
 * Wraps a single FixtureCount as a message body, stored under PropertyType.FixtureCount. The child
 * counts as present only when it is non-null and reports HasData. That one test drives the XML
 * Specified flag, the JSON shadow member and this object's HasData. Clone hands a copy of the
 * child to the constructor that takes a FixtureCount.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// The container of the fixture count.
    /// This is the type of fixture count that binder is waiting to get.
    /// </summary>
    [XmlType(TypeName = "OneFixtureCount")]
    [DataContract(Name = "OneFixtureCount")]
    public class OneFixtureCount : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OneFixtureCount()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public OneFixtureCount(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fixtureCount">The fixture count</param>
        public OneFixtureCount(FixtureCount fixtureCount)
            : base()
        {
            // Goes through the setter, so the count is held in the property store under
            // FixtureCount.
            this.FixtureCount = fixtureCount;
        }

        /// <summary>
        /// Gets or sets the 'FixtureCount' value.
        /// </summary>
        [XmlElement]
        public FixtureCount FixtureCount
        {
            get { return GetValue<FixtureCount>(PropertyType.FixtureCount); }
            set { UpdateValue(PropertyType.FixtureCount, value); }
        }

        /// <summary>
        /// Gets or sets the 'FixtureCountSpecified' value.
        /// </summary>
        [XmlIgnore]
        public bool FixtureCountSpecified
        {
            // A child that exists but holds no data counts as absent and is written neither to XML
            // nor to JSON.
            get { return FixtureCount != null && FixtureCount.HasData; }
        }

        /// <summary>
        /// The only member the data-contract serializer sees for the count. It returns null when
        /// the child is absent or empty, so EmitDefaultValue = false omits it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "FixtureCount", EmitDefaultValue = false)]
        public FixtureCount FixtureCountForJsonSerializer
        {
            get { return FixtureCountSpecified ? FixtureCount : null; }
            set { FixtureCount = value; }
        }

        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            get { return base.HasData || FixtureCountSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // The conditional is typed FixtureCount, so even a null result selects the
            // FixtureCount constructor rather than the PropertyValueDictionary one; a bare null
            // literal would make the call ambiguous.
            return new OneFixtureCount(FixtureCount == null ? null : (FixtureCount)FixtureCount.Clone());
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.FixtureCount };
        }
    }
}
