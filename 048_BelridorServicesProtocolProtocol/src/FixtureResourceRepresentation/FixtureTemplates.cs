/*
 * Carries a payload of fixture and fixture-group definitions as two lists held in the inherited
 * property-value store under the PropertyType.Fixtures and PropertyType.FixtureGroups keys. The
 * constructors and the Initialize override assign empty lists through the setters where needed. XML
 * output uses the list properties, gated by their Specified flags. JSON output goes through the
 * ForJsonSerialization shadow members, which return null for an empty list so it is left out.
 * HasData and Clone use the same test and treat an empty list like a missing one.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// The containter of fixture template
    /// </summary>
    [XmlType(TypeName = "FixtureTemplates")]
    [DataContract(Name = "FixtureTemplates")]
    public class FixtureTemplates : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public FixtureTemplates() : this(null)
        {
            this.CreateCollections();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FixtureTemplates(PropertyValueDictionary values) : base(values)
        {
            // Both constructors finish here, assigning an empty list through the setter for each
            // list the base constructor did not supply.
            if (this.Fixtures == null)
            {
                this.Fixtures = new List<FixtureDefinition>();
            }

            if (this.FixtureGroups == null)
            {
                this.FixtureGroups = new List<FixtureGroupDefinition>();
            }
        }

        /// <summary>
        /// Collection of FixtureGroupDefinitions in the payload
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "FixtureGroup")]
        public List<FixtureGroupDefinition> FixtureGroups
        {
            get { return GetValue<List<FixtureGroupDefinition>>(PropertyType.FixtureGroups); }
            set { UpdateValue(PropertyType.FixtureGroups, value); }
        }

        /// <summary>
        /// Flag to indicate whether FixtureGroup object present in FixtureTemplates
        /// </summary>
        [XmlIgnore]
        public bool FixtureGroupsSpecified
        {
            // Null and empty read alike. Under the XmlSerializer convention, a bool named after a
            // member plus Specified decides whether that member is written, so FixtureGroups
            // yields no XML element when it holds nothing.
            get { return FixtureGroups != null && FixtureGroups.Count > 0; }
        }

        /// <summary>
        /// JSON view of FixtureGroups. The list property itself has no DataMember, so the
        /// data-contract serializer sees only this member, and returning null for an empty list
        /// with EmitDefaultValue = false omits it. The setter writes straight to the stored list.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "FixtureGroups", EmitDefaultValue = false)]
        public List<FixtureGroupDefinition> FixtureGroupsForJsonSerialization
        {
            get { return FixtureGroupsSpecified ? FixtureGroups : null; }
            set { FixtureGroups = value; }
        }

        /// <summary>
        /// Collection of FixtureDefinitions in the payload
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Fixture")]
        public List<FixtureDefinition> Fixtures
        {
            get { return GetValue<List<FixtureDefinition>>(PropertyType.Fixtures); }
            set { UpdateValue(PropertyType.Fixtures, value); }
        }

        /// <summary>
        /// Flag to indicate whether Fixture object present in FixtureTemplates
        /// </summary>
        [XmlIgnore]
        public bool FixturesSpecified
        {
            get { return Fixtures != null && Fixtures.Count > 0; }
        }

        /// <summary>
        /// Same JSON shadow, applied to Fixtures: a null or empty list is written as absent.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Fixtures", EmitDefaultValue = false)]
        public List<FixtureDefinition> FixturesForJsonSerialization
        {
            get { return FixturesSpecified ? Fixtures : null; }
            set { Fixtures = value; }
        }

        /// <summary>
        /// Checks if the object has some data; other than base object property values
        /// </summary>
        public override bool HasData
        {
            // Two empty lists alone do not count as data; it takes at least one entry in either
            // list, or data reported by the base.
            get { return base.HasData || FixtureGroupsSpecified || FixturesSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // Builds the copy from the default constructor, then replaces its empty lists with
            // lists of item clones, each item copying itself through its own Clone. Only the two
            // lists are carried over to the copy.
            FixtureTemplates fixtureTemplates = new FixtureTemplates();

            List<FixtureDefinition> fixtureDefinitions = new List<FixtureDefinition>();

            // A null source list skips the loop, so the clone ends up with an empty list rather
            // than null.
            if (FixturesSpecified)
            {
                foreach (FixtureDefinition fixtureDefinition in Fixtures)
                {
                    fixtureDefinitions.Add((FixtureDefinition)fixtureDefinition.Clone());
                }
            }

            List<FixtureGroupDefinition> fixtureGroupDefinitions = new List<FixtureGroupDefinition>();

            if (FixtureGroupsSpecified)
            {
                foreach (FixtureGroupDefinition fixtureGroupDefinition in FixtureGroups)
                {
                    fixtureGroupDefinitions.Add((FixtureGroupDefinition)fixtureGroupDefinition.Clone());
                }
            }

            fixtureTemplates.Fixtures = fixtureDefinitions;
            fixtureTemplates.FixtureGroups = fixtureGroupDefinitions;

            return fixtureTemplates;
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.Fixtures, PropertyType.FixtureGroups };
        }

        /// <summary>
        /// Base initialization runs first and fresh empty lists are assigned after it, so both
        /// collections exist once the base step is done.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.Fixtures = new List<FixtureDefinition>();
            this.FixtureGroups = new List<FixtureGroupDefinition>();
        }
    }
}
