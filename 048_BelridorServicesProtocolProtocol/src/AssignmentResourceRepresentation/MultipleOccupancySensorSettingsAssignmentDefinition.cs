/*
 * Wraps a list of OccupancySensorSettingsAssignmentDefinition items as a message body, serialized
 * as MultipleOccupancySensorSettingsAssignments with one OccupancySensorSettingsAssignment element
 * per item. The list is kept in the base's property store under a single allowed key. A new empty
 * list is assigned on construction and after each base Initialize, so the list the Count check and
 * Clone use has been created. An empty list makes the Specified flag false, hiding the array from
 * XML and JSON and leaving HasData to the base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultipleOccupancySensorSettingsAssignments")]
    [DataContract(Name = "MultipleOccupancySensorSettingsAssignments")]
    public class MultipleOccupancySensorSettingsAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Delegates to the dictionary constructor with null, so the list is created on every
        /// construction path.
        /// </summary>
        public MultipleOccupancySensorSettingsAssignmentDefinition()
            : this(null)
        {
        }

        public MultipleOccupancySensorSettingsAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor and assigns a new empty list under the collection
            // key.
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "OccupancySensorSettingsAssignment")]
        public List<OccupancySensorSettingsAssignmentDefinition> OccupancySensorSettingsAssignments
        {
            get
            {
                return this.GetValue<List<OccupancySensorSettingsAssignmentDefinition>>(PropertyType.OccupancySensorSettingsAssignmentDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.OccupancySensorSettingsAssignmentDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool OccupancySensorSettingsAssignmentsSpecified
        {
            get
            {
                return this.OccupancySensorSettingsAssignments.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "OccupancySensorSettingsAssignments", EmitDefaultValue = false)]
        public List<OccupancySensorSettingsAssignmentDefinition> OccupancySensorSettingsAssignmentsForJsonSerialization
        {
            // Returning null for an empty list lets EmitDefaultValue = false leave the member out,
            // so zero items and a missing member look the same in JSON.
            get => this.OccupancySensorSettingsAssignmentsSpecified ? this.OccupancySensorSettingsAssignments : null;
            set => this.OccupancySensorSettingsAssignments = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.OccupancySensorSettingsAssignmentsSpecified;
            }
        }

        public override object Clone()
        {
            // The new instance starts with an empty list; each item is cloned and appended in
            // order, so the copy holds no item shared with the source.
            var result = new MultipleOccupancySensorSettingsAssignmentDefinition();
            this.OccupancySensorSettingsAssignments.ForEach(OccupancySensorSettingsAssignmentDefinition => result.OccupancySensorSettingsAssignments
                    .Add((OccupancySensorSettingsAssignmentDefinition)OccupancySensorSettingsAssignmentDefinition.Clone()));
            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.OccupancySensorSettingsAssignmentDefinitions };
        }

        protected override void Initialize()
        {
            // Calls the base first, then sets a new empty list.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.OccupancySensorSettingsAssignments = new List<OccupancySensorSettingsAssignmentDefinition>();
        }
    }
}
