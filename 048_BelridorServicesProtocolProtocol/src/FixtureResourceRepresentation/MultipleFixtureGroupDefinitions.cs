/*
 * Wraps one list of fixture-group definitions, stored under PropertyType.FixtureGroupDefinitions,
 * as a message body that carries several groups at once. Every constructor path and Initialize
 * assign an empty list through the setter. XML writes the list with FixtureGroup items only when
 * it has entries. JSON goes through a shadow member that returns null for an empty list. Clone
 * builds a new list of per-group clones.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;


    /// <summary>
    /// Fixture group definitions.
    /// This is the wrapper class.
    /// </summary>
    [XmlType(TypeName = "MultipleFixtureGroups")]
    [DataContract(Name = "MultipleFixtureGroups")]
    public class MultipleFixtureGroupDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public MultipleFixtureGroupDefinitions() : this(null)
        {
            this.CreateCollections();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public MultipleFixtureGroupDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            this.CreateCollections();
        }

        /// <summary>
        /// Gets or sets the 'FixtureGroup' values.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "FixtureGroup")]
        public List<FixtureGroupDefinition> FixtureGroups
        {
            // The FixtureGroupDefinitions key differs from the FixtureGroups key in
            // FixtureTemplates, even though both use the XML item name FixtureGroup.
            get { return GetValue<List<FixtureGroupDefinition>>(PropertyType.FixtureGroupDefinitions); }
            set { UpdateValue(PropertyType.FixtureGroupDefinitions, value); }
        }

        /// <summary>
        /// Gets or sets the 'FixtureGroupsSpecified' value.
        /// </summary>
        [XmlIgnore]
        public bool FixtureGroupsSpecified
        {
            // Null and empty are both false, so XmlSerializer writes no FixtureGroups element for
            // an empty list.
            get { return FixtureGroups != null && FixtureGroups.Count != 0; }
        }

        /// <summary>
        /// JSON reads the list only through this member. Returning null for an empty list, with
        /// EmitDefaultValue = false, leaves the member out, and the setter stores straight into
        /// FixtureGroups.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "FixtureGroups", EmitDefaultValue = false)]
        public List<FixtureGroupDefinition> FixtureGroupsForJsonSerialization
        {
            get { return FixtureGroupsSpecified ? FixtureGroups : null; }
            set { FixtureGroups = value; }
        }

        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            // An empty group list alone does not make the object report data.
            get { return base.HasData || FixtureGroupsSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // The clone starts with its own empty list, which is replaced by a list of per-group
            // clones; a null source list yields an empty list in the copy.
            MultipleFixtureGroupDefinitions multipleFixtureGroupDefinitions = new MultipleFixtureGroupDefinitions();

            List<FixtureGroupDefinition> fixtureGroupDefinitions = new List<FixtureGroupDefinition>();

            if (FixtureGroupsSpecified)
            {
                foreach (FixtureGroupDefinition fixtureGroupDefinition in FixtureGroups)
                {
                    fixtureGroupDefinitions.Add((FixtureGroupDefinition)fixtureGroupDefinition.Clone());
                }
            }

            multipleFixtureGroupDefinitions.FixtureGroups = fixtureGroupDefinitions;

            return multipleFixtureGroupDefinitions;
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.FixtureGroupDefinitions };
        }

        /// <summary>
        /// Base initialization comes first and the group list is recreated after it, so an empty
        /// list is in place once Initialize returns.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.FixtureGroups = new List<FixtureGroupDefinition>();
        }
    }
}
