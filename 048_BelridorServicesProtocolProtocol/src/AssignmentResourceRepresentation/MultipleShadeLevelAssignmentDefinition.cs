/*
 * Wraps a list of ShadeLevelAssignmentDefinition items as a message body, serialized as
 * MultipleShadeLevelAssignments with a ShadeLevelAssignment element for each item. The list is
 * kept in the base's property store under its one allowed key. It is reset to a new empty list on
 * construction and after base Initialize, and the Count and ForEach calls below depend on that. An
 * empty list is omitted from XML and JSON and does not count toward HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultipleShadeLevelAssignments")]
    [DataContract(Name = "MultipleShadeLevelAssignments")]
    public class MultipleShadeLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Null is passed on so the default constructor shares the path that creates the list.
        /// </summary>
        public MultipleShadeLevelAssignmentDefinition()
            : this(null)
        {
        }

        public MultipleShadeLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeLevelAssignment")]
        public List<ShadeLevelAssignmentDefinition> ShadeLevelAssignments
        {
            get
            {
                return this.GetValue<List<ShadeLevelAssignmentDefinition>>(PropertyType.ShadeLevelAssignmentDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.ShadeLevelAssignmentDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool ShadeLevelAssignmentsSpecified
        {
            get
            {
                // Example: two items give true and the array is written; zero items give false and
                // the element is skipped.
                return this.ShadeLevelAssignments.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ShadeLevelAssignments", EmitDefaultValue = false)]
        public List<ShadeLevelAssignmentDefinition> ShadeLevelAssignmentsForJsonSerialization
        {
            // Empty becomes null, which EmitDefaultValue = false leaves out of the JSON.
            get => this.ShadeLevelAssignmentsSpecified ? this.ShadeLevelAssignments : null;
            set => this.ShadeLevelAssignments = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.ShadeLevelAssignmentsSpecified;
            }
        }

        public override object Clone()
        {
            // A new instance with an empty list receives a clone of each item, appended in order.
            var result = new MultipleShadeLevelAssignmentDefinition();
            this.ShadeLevelAssignments.ForEach(ShadeLevelAssignmentDefinition => result.ShadeLevelAssignments
                    .Add((ShadeLevelAssignmentDefinition)ShadeLevelAssignmentDefinition.Clone()));
            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.ShadeLevelAssignmentDefinitions };
        }

        protected override void Initialize()
        {
            // After base initialization the list is recreated empty.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ShadeLevelAssignments = new List<ShadeLevelAssignmentDefinition>();
        }
    }
}
