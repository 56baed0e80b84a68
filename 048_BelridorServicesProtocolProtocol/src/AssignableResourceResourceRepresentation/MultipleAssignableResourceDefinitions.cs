/*
 * Wraps a list of AssignableResourceDefinition items as a message body, kept in the inherited
 * property store under AssignableResourceDefinitions. The dictionary constructor and Initialize
 * both create an empty list, so the getters and Clone use the list without null checks. An empty
 * list counts as no data: it is omitted from XML through the Specified flag and from JSON by
 * returning null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    [XmlType(TypeName = "MultipleAssignableResources")]
    [DataContract(Name = "MultipleAssignableResources")]
    public class MultipleAssignableResourceDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// Chains to the dictionary constructor with null, so that CreateCollections runs on both
        /// construction paths.
        /// </summary>
        public MultipleAssignableResourceDefinitions() : this(null)
        {
        }

        public MultipleAssignableResourceDefinitions(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }

        #endregion

        #region Public properties

        [XmlArray]
        [XmlArrayItem(ElementName = "AssignableResource")]
        public List<AssignableResourceDefinition> AssignableResources
        {
            get
            {
                return GetValue<List<AssignableResourceDefinition>>(PropertyType.AssignableResourceDefinitions);
            }
            set
            {
                UpdateValue(PropertyType.AssignableResourceDefinitions, value);
            }
        }

        /// <summary>
        /// Reads Count with no null check, which depends on the list that CreateCollections
        /// creates. It returns false for an empty list, so XmlSerializer omits the element.
        /// </summary>
        [XmlIgnore]
        public bool AssignableResourcesSpecified
        {
            get
            {
                return AssignableResources.Count > 0;
            }
        }

        /// <summary>
        /// This JSON view returns null for an empty list, so EmitDefaultValue = false drops the
        /// member. On deserialization, the incoming list is assigned directly.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AssignableResources", EmitDefaultValue = false)]
        public List<AssignableResourceDefinition> AssignableResourcesForJsonSerialization
        {
            get
            {
                return AssignableResourcesSpecified ? AssignableResources : null;
            }
            set
            {
                AssignableResources = value;
            }
        }

        #endregion

        #region Public methods

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       AssignableResourcesSpecified; ;
            }
        }

        /// <summary>
        /// Starts from a new instance whose constructor has already created an empty list, then
        /// adds a clone of every item, so the copy shares no item with the original.
        /// </summary>
        public override object Clone()
        {
            var multipleAssignableResourceDefinitions = new MultipleAssignableResourceDefinitions();

            AssignableResources.ForEach(assignableResourceDefinition => multipleAssignableResourceDefinitions.AssignableResources.Add(
                    (AssignableResourceDefinition) assignableResourceDefinition.Clone()));

            return multipleAssignableResourceDefinitions;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns only AssignableResourceDefinitions, without adding to any set from the base.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.AssignableResourceDefinitions };
        }

        /// <summary>
        /// Runs the base initialization first, then creates a fresh empty list so that Count can be
        /// read safely afterwards.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        #endregion

        #region Private methods

        private void CreateCollections()
        {
            AssignableResources = new List<AssignableResourceDefinition>();
        }

        #endregion
    }
}
