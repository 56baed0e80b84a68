/*
 * Keeps a list of switched-level assignments in the base class's property-value store. The list
 * goes to XML as a wrapped array and to JSON through a separate member. Both constructors end in
 * CreateCollections, and Initialize does the same, so construction always leaves a list in place.
 * SwitchedLevelAssignmentsSpecified and HasData depend on that, because they read Count. An empty
 * list counts as no data: XML skips it, and the JSON member returns null so EmitDefaultValue drops
 * it. Clone rebuilds the list item by item.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <remarks/>
    [XmlType("MultipleSwitchedLevelAssignments")]
    [DataContract(Name = "MultipleSwitchedLevelAssignments")]
    public class MultipleSwitchedLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <remarks/>
        public MultipleSwitchedLevelAssignmentDefinition() : this(null)
        {
        }

        /// <remarks/>
        public MultipleSwitchedLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
            // Data contract initializer methods are not included when deserialized using DataContract serializer attribute
            CreateCollections();
        }

        /// <remarks/>
        [XmlArray]
        [XmlArrayItem(ElementName = "SwitchedLevelAssignment")]
        public List<SwitchedLevelAssignmentDefinition> SwitchedLevelAssignments
        {
            get { return GetValue<List<SwitchedLevelAssignmentDefinition>>(PropertyType.SwitchedLevelAssignmentDefinitions); }
            set { UpdateValue(PropertyType.SwitchedLevelAssignmentDefinitions, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool SwitchedLevelAssignmentsSpecified
        {
            // Zero items counts as absent, so an empty list is left out of both XML and JSON
            // output.
            get { return SwitchedLevelAssignments.Count != 0; }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "SwitchedLevelAssignments", EmitDefaultValue = false)]
        public List<SwitchedLevelAssignmentDefinition> SwitchedLevelAssignmentsForJsonSerialization
        {
            // Returning null for an empty list lets EmitDefaultValue = false omit the member. The
            // setter stores whatever the deserializer supplies.
            get { return SwitchedLevelAssignmentsSpecified ? SwitchedLevelAssignments : null; }
            set { SwitchedLevelAssignments = value; }
        }

        /// <inheritdoc />
        public override bool HasData
        {
            get { return base.HasData || SwitchedLevelAssignmentsSpecified; }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // The parameterless constructor goes through this(null) and CreateCollections, so the
            // copy already holds an empty list that items can be added to.
            var copy = new MultipleSwitchedLevelAssignmentDefinition();

            // Each item is cloned on its own, so changes to the copy's items do not reach this
            // object's items.
            SwitchedLevelAssignments.ForEach(SwitchedLevelAssignmentDefinition => copy.SwitchedLevelAssignments.Add((SwitchedLevelAssignmentDefinition)SwitchedLevelAssignmentDefinition.Clone()));

            return copy;
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.SwitchedLevelAssignmentDefinitions
            };
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            // The base step runs first, then a fresh empty list is installed.
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Initializes all collections.
        /// </summary>
        private void CreateCollections()
        {
            SwitchedLevelAssignments = new List<SwitchedLevelAssignmentDefinition>();
        }
    }
}
