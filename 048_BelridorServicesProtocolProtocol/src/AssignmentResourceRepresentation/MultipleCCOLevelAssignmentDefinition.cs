/*
 * Wraps a list of CCOLevelAssignmentDefinition items as a message body, serialized as
 * MultipleCCOLevelAssignments with each item written as a CCOLevelAssignment element. The list
 * lives in the base's property store under its single allowed key. It is set to a new empty list
 * on construction and again whenever the base runs Initialize, and the Count and ForEach calls
 * below rely on that. An empty list counts as unspecified for HasData and is left out of JSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultipleCCOLevelAssignments")]
    [DataContract(Name = "MultipleCCOLevelAssignments")]
    public class MultipleCCOLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor with null, so both constructors end in
        /// CreateCollections.
        /// </summary>
        public MultipleCCOLevelAssignmentDefinition()
            : this(null)
        {
        }

        public MultipleCCOLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "CCOLevelAssignment")]
        public List<CCOLevelAssignmentDefinition> CCOLevelAssignments
        {
            get
            {
                return this.GetValue<List<CCOLevelAssignmentDefinition>>(PropertyType.CCOLevelAssignmentDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.CCOLevelAssignmentDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool CCOLevelAssignmentsSpecified
        {
            get
            {
                return this.CCOLevelAssignments.Count != 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "CCOLevelAssignments", EmitDefaultValue = false)]
        public List<CCOLevelAssignmentDefinition> CCOLevelAssignmentsForJsonSerialization
        {
            // An empty list returns null, so EmitDefaultValue = false omits the member instead of
            // writing an empty array.
            get => this.CCOLevelAssignmentsSpecified ? this.CCOLevelAssignments : null;
            set => this.CCOLevelAssignments = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.CCOLevelAssignmentsSpecified;
            }
        }

        public override object Clone()
        {
            // Starts from a fresh instance whose list is empty, then adds a clone of each item in
            // order; two items yield two new copies.
            var result = new MultipleCCOLevelAssignmentDefinition();
            this.CCOLevelAssignments.ForEach(CCOLevelAssignmentDefinition => result.CCOLevelAssignments.Add((CCOLevelAssignmentDefinition)CCOLevelAssignmentDefinition.Clone()));
            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.CCOLevelAssignmentDefinitions };
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.CCOLevelAssignments = new List<CCOLevelAssignmentDefinition>();
        }
    }
}
