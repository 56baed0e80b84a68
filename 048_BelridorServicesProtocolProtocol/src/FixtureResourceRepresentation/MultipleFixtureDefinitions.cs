/*
 * Wraps one list of fixture definitions, stored under PropertyType.FixtureDefinitions, as a
 * message body that carries several fixtures at once. The constructors assign an empty list when
 * none is given, and Initialize assigns an empty list. XML writes the list as Fixture elements
 * only when it has entries. JSON reads it through a shadow member that turns an empty list into
 * null so it is omitted. Clone copies each fixture through its own Clone.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;


    /// <summary>
    /// Fixture Definitions Wrapper class.
    /// </summary>
    [XmlType(TypeName = "MultipleFixtures")]
    [DataContract(Name = "MultipleFixtures")]
    public class MultipleFixtureDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public MultipleFixtureDefinitions() : this(null)
        {
            this.CreateCollections();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public MultipleFixtureDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            if (this.Fixtures == null)
            {
                this.CreateCollections();
            }
        }

        /// <summary>
        /// Gets or sets the fixtures.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Fixture")]
        public List<FixtureDefinition> Fixtures
        {
            // Uses the FixtureDefinitions key rather than the Fixtures key used by
            // FixtureTemplates, although both expose the list as Fixtures and name the XML items
            // Fixture.
            get { return GetValue<List<FixtureDefinition>>(PropertyType.FixtureDefinitions); }
            set { UpdateValue(PropertyType.FixtureDefinitions, value); }
        }

        /// <summary>
        /// Gets or sets the fixturesSpecified.
        /// </summary>
        [XmlIgnore]
        public bool FixturesSpecified
        {
            // A null list and an empty list both read as not specified, which keeps the Fixtures
            // element out of the XML.
            get { return Fixtures != null && Fixtures.Count != 0; }
        }

        /// <summary>
        /// Sole JSON member for the list. It is null when nothing is specified, so EmitDefaultValue
        /// = false drops an empty list, and the setter stores straight into Fixtures.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Fixtures", EmitDefaultValue = false)]
        public List<FixtureDefinition> FixturesForJsonSerialization
        {
            get { return FixturesSpecified ? Fixtures : null; }
            set { Fixtures = value; }
        }

        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            // A wrapper whose list is empty reports no data unless the base does.
            get { return base.HasData || FixturesSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // Starts from a fresh instance and assigns a new list of cloned fixtures; a null or
            // empty source gives the clone an empty list.
            MultipleFixtureDefinitions multipleFixtureDefinitions = new MultipleFixtureDefinitions();

            List<FixtureDefinition> fixtureDefinitions = new List<FixtureDefinition>();
            if (FixturesSpecified)
            {
                foreach (FixtureDefinition fixtureDefinition in Fixtures)
                {
                    fixtureDefinitions.Add((FixtureDefinition)fixtureDefinition.Clone());
                }
            }

            multipleFixtureDefinitions.Fixtures = fixtureDefinitions;

            return multipleFixtureDefinitions;
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.FixtureDefinitions };
        }

        /// <summary>
        /// Base initialization runs before the list is recreated, leaving an empty list assigned
        /// afterward.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.Fixtures = new List<FixtureDefinition>();
        }
    }
}
