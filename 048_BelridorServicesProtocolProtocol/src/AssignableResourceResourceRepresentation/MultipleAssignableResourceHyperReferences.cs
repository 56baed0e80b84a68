/*
 * Wraps a list of AssignableResourceHyperReference items as a message body, kept in the inherited
 * property store under AssignableResourceHyperReferences. An empty list is created on construction
 * and again on Initialize, so the list is read without null checks. An empty list reports no data,
 * is skipped by XmlSerializer through the Specified flag, and becomes null for JSON so that it is
 * left out.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    [XmlType(TypeName = "MultipleAssignableResourceHyperReferences")]
    [DataContract(Name = "MultipleAssignableResourceHyperReferences")]
    public class MultipleAssignableResourceHyperReferences : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// Delegates to the dictionary constructor with null, so the empty list is created on this
        /// path as well.
        /// </summary>
        public MultipleAssignableResourceHyperReferences() : this(null)
        {
        }

        public MultipleAssignableResourceHyperReferences(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }

        #endregion

        #region Public properties

        [XmlArray]
        [XmlArrayItem(ElementName = "AssignableResource")]
        public List<AssignableResourceHyperReference> AssignableResources
        {
            get
            {
                return GetValue<List<AssignableResourceHyperReference>>(PropertyType.AssignableResourceHyperReferences);
            }
            set
            {
                UpdateValue(PropertyType.AssignableResourceHyperReferences, value);
            }
        }

        /// <summary>
        /// Reads Count directly on the list that CreateCollections provides. An empty list gives
        /// false, so no AssignableResources element is written to XML.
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
        /// Returns null instead of an empty list, so EmitDefaultValue = false leaves the
        /// AssignableResources member out of JSON. The setter stores a deserialized list as it is.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AssignableResources", EmitDefaultValue = false)]
        public List<AssignableResourceHyperReference> AssignableResourcesForJsonSerialization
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
        /// The new instance already holds an empty list from its constructor. Each reference is
        /// cloned and appended in the original order.
        /// </summary>
        public override object Clone()
        {
            var multipleAssignableResourceHyperReferences = new MultipleAssignableResourceHyperReferences();

            AssignableResources.ForEach(assignableResourceHyperReference => multipleAssignableResourceHyperReferences.AssignableResources.Add(
                 (AssignableResourceHyperReference)assignableResourceHyperReference.Clone()));

            return multipleAssignableResourceHyperReferences;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Only the AssignableResourceHyperReferences key is returned; no set from the base is
        /// merged in.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.AssignableResourceHyperReferences };
        }

        /// <summary>
        /// Base initialization runs before the list is recreated, so every later read of
        /// AssignableResources finds a list.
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
            AssignableResources = new List<AssignableResourceHyperReference>();
        }

        #endregion
    }
}
