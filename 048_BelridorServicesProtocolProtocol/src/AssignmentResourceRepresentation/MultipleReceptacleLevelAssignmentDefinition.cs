/*
 * Wraps a list of ReceptacleLevelAssignmentDefinition items as a message body, serialized as
 * MultipleReceptacleLevelAssignments with ReceptacleLevelAssignment elements. The list is the only
 * allowed key in the base's property store. It is set to a new empty list when constructed and
 * again after base Initialize, which the Count and ForEach calls rely on. With no items the
 * Specified flag is false, so the array is left out of XML and JSON and HasData depends on the
 * base alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultipleReceptacleLevelAssignments")]
    [DataContract(Name = "MultipleReceptacleLevelAssignments")]
    public class MultipleReceptacleLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Both constructors go through the dictionary constructor, so the list is always created
        /// there.
        /// </summary>
        public MultipleReceptacleLevelAssignmentDefinition()
            : this(null)
        {
        }

        public MultipleReceptacleLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "ReceptacleLevelAssignment")]
        public List<ReceptacleLevelAssignmentDefinition> ReceptacleLevelAssignments
        {
            get
            {
                return this.GetValue<List<ReceptacleLevelAssignmentDefinition>>(PropertyType.ReceptacleLevelAssignmentDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.ReceptacleLevelAssignmentDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool ReceptacleLevelAssignmentsSpecified
        {
            get
            {
                // Example: an empty list gives false and the XML array element is skipped; one
                // item gives true.
                return this.ReceptacleLevelAssignments.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ReceptacleLevelAssignments", EmitDefaultValue = false)]
        public List<ReceptacleLevelAssignmentDefinition> ReceptacleLevelAssignmentsForJsonSerialization
        {
            // An empty list yields null so the JSON member is omitted rather than written as an
            // empty array.
            get => this.ReceptacleLevelAssignmentsSpecified ? this.ReceptacleLevelAssignments : null;
            set => this.ReceptacleLevelAssignments = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.ReceptacleLevelAssignmentsSpecified;
            }
        }

        public override object Clone()
        {
            // The copy starts with an empty list and gets a clone of each item appended in order.
            var result = new MultipleReceptacleLevelAssignmentDefinition();
            this.ReceptacleLevelAssignments.ForEach(ReceptacleLevelAssignmentDefinition => result.ReceptacleLevelAssignments
                    .Add((ReceptacleLevelAssignmentDefinition)ReceptacleLevelAssignmentDefinition.Clone()));
            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.ReceptacleLevelAssignmentDefinitions };
        }

        protected override void Initialize()
        {
            // The base runs first, then the list is recreated empty.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ReceptacleLevelAssignments = new List<ReceptacleLevelAssignmentDefinition>();
        }
    }
}
