/*
 * Wraps a list of DimmedLevelAssignmentDefinition items as a message body, serialized as
 * MultipleDimmedLevelAssignments with DimmedLevelAssignment elements for the items. The list is
 * stored in the base's property store under its only allowed key. It is replaced by a new empty
 * list during construction and after each base Initialize, which the Count and ForEach calls here
 * depend on. With zero items it reports no data and the JSON member is dropped.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultipleDimmedLevelAssignments")]
    [DataContract(Name = "MultipleDimmedLevelAssignments")]
    public class MultipleDimmedLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Passing null routes the default constructor through the same path, so the list is
        /// created either way.
        /// </summary>
        public MultipleDimmedLevelAssignmentDefinition()
            : this(null)
        {
        }

        public MultipleDimmedLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "DimmedLevelAssignment")]
        public List<DimmedLevelAssignmentDefinition> DimmedLevelAssignments
        {
            get
            {
                return this.GetValue<List<DimmedLevelAssignmentDefinition>>(PropertyType.DimmedLevelAssignmentDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.DimmedLevelAssignmentDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool DimmedLevelAssignmentsSpecified
        {
            get
            {
                // Example: a list with one item gives true; an empty list gives false, so
                // XmlSerializer skips the array element.
                return this.DimmedLevelAssignments.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "DimmedLevelAssignments", EmitDefaultValue = false)]
        public List<DimmedLevelAssignmentDefinition> DimmedLevelAssignmentsForJsonSerialization
        {
            get => this.DimmedLevelAssignmentsSpecified ? this.DimmedLevelAssignments : null;
            set => this.DimmedLevelAssignments = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.DimmedLevelAssignmentsSpecified;
            }
        }

        public override object Clone()
        {
            var result = new MultipleDimmedLevelAssignmentDefinition();
            // Each item is cloned through its own Clone and appended in the original order to the
            // new instance's empty list.
            this.DimmedLevelAssignments.ForEach(DimmedLevelAssignmentDefinition => result.DimmedLevelAssignments.Add((DimmedLevelAssignmentDefinition)DimmedLevelAssignmentDefinition.Clone()));
            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.DimmedLevelAssignmentDefinitions };
        }

        protected override void Initialize()
        {
            // Base initialization runs first, then the list is replaced with a new empty one.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.DimmedLevelAssignments = new List<DimmedLevelAssignmentDefinition>();
        }
    }
}
