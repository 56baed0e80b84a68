/*
 * Wraps a list of StartSequenceAssignmentDefinition items as a message body, serialized as
 * MultipleStartSequenceAssignments with each item written as a StartSequenceAssignment element.
 * The list is held in the base's property store under its single allowed key. A new empty list is
 * assigned by the constructor and again after base Initialize, which the Count and ForEach calls
 * below need. An empty list counts as unspecified, so it is omitted from XML and JSON and leaves
 * HasData to the base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultipleStartSequenceAssignments")]
    [DataContract(Name = "MultipleStartSequenceAssignments")]
    public class MultipleStartSequenceAssignmentDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Forwarding null keeps a single construction path, which ends by creating the list.
        /// </summary>
        public MultipleStartSequenceAssignmentDefinitions()
            : this(null)
        {
        }

        public MultipleStartSequenceAssignmentDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "StartSequenceAssignment")]
        public List<StartSequenceAssignmentDefinition> StartSequenceAssignments
        {
            get
            {
                return this.GetValue<List<StartSequenceAssignmentDefinition>>(PropertyType.StartSequenceAssignmentDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.StartSequenceAssignmentDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool StartSequenceAssignmentsSpecified
        {
            get
            {
                // Example: one item gives true and the array is written; an empty list gives false
                // and XmlSerializer omits it.
                return this.StartSequenceAssignments.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "StartSequenceAssignments", EmitDefaultValue = false)]
        public List<StartSequenceAssignmentDefinition> StartSequenceAssignmentsForJsonSerialization
        {
            // For an empty list this returns null, and EmitDefaultValue = false then drops the
            // member from JSON.
            get => this.StartSequenceAssignmentsSpecified ? this.StartSequenceAssignments : null;
            set => this.StartSequenceAssignments = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.StartSequenceAssignmentsSpecified;
            }
        }

        public override object Clone()
        {
            // The copy begins with an empty list and gets a clone of each source item appended in
            // order.
            var result = new MultipleStartSequenceAssignmentDefinitions();
            this.StartSequenceAssignments.ForEach(StartSequenceAssignmentDefinition => result.StartSequenceAssignments
                    .Add((StartSequenceAssignmentDefinition)StartSequenceAssignmentDefinition.Clone()));
            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.StartSequenceAssignmentDefinitions };
        }

        protected override void Initialize()
        {
            // Base initialization runs first, then the list is replaced by a new empty one.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.StartSequenceAssignments = new List<StartSequenceAssignmentDefinition>();
        }
    }
}
