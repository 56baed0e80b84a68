/*
 * Wraps a list of OccupancySettingsAssignmentDefinition items as a message body, serialized as
 * MultipleOccupancySettingsAssignments with OccupancySettingsAssignment elements for the items.
 * The list sits in the base's property store under one allowed key. A new empty list is assigned
 * in the constructor and again after base Initialize, which the Count and ForEach calls below
 * need. An empty list is treated as unspecified, so it is omitted from XML and JSON and adds
 * nothing to HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultipleOccupancySettingsAssignments")]
    [DataContract(Name = "MultipleOccupancySettingsAssignments")]
    public class MultipleOccupancySettingsAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chaining with null keeps one construction path, which ends by creating the list.
        /// </summary>
        public MultipleOccupancySettingsAssignmentDefinition()
            : this(null)
        {
        }

        public MultipleOccupancySettingsAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "OccupancySettingsAssignment")]
        public List<OccupancySettingsAssignmentDefinition> OccupancySettingsAssignments
        {
            get
            {
                return this.GetValue<List<OccupancySettingsAssignmentDefinition>>(PropertyType.OccupancySettingsAssignmentDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.OccupancySettingsAssignmentDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool OccupancySettingsAssignmentsSpecified
        {
            get
            {
                // Example: three items give true and the array is written; zero items give false
                // and XmlSerializer omits it.
                return this.OccupancySettingsAssignments.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "OccupancySettingsAssignments", EmitDefaultValue = false)]
        public List<OccupancySettingsAssignmentDefinition> OccupancySettingsAssignmentsForJsonSerialization
        {
            // Empty maps to null so EmitDefaultValue = false drops the member; a deserialized
            // value goes straight into the store through the setter.
            get => this.OccupancySettingsAssignmentsSpecified ? this.OccupancySettingsAssignments : null;
            set => this.OccupancySettingsAssignments = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.OccupancySettingsAssignmentsSpecified;
            }
        }

        public override object Clone()
        {
            // Builds a fresh instance and appends a clone of each source item in the original
            // order.
            var result = new MultipleOccupancySettingsAssignmentDefinition();
            this.OccupancySettingsAssignments.ForEach(OccupancySettingsAssignmentDefinition => result.OccupancySettingsAssignments
                    .Add((OccupancySettingsAssignmentDefinition)OccupancySettingsAssignmentDefinition.Clone()));
            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.OccupancySettingsAssignmentDefinitions };
        }

        protected override void Initialize()
        {
            // Base initialization comes first, and the list is then reset to empty.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.OccupancySettingsAssignments = new List<OccupancySettingsAssignmentDefinition>();
        }
    }
}
