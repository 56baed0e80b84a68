/*
 * Carries a list of partition-wall hyper references (pointers rather than full definitions) as a
 * single message body, stored under the PartitionWallHrefs key. The list is created empty by both
 * constructors and by Initialize, so readers can use Count and Add directly. An empty list is
 * omitted from XML and JSON and does not count as data. Clone creates a new container and appends
 * a clone of every reference in order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    [XmlType(TypeName = "MultiplePartitionWallHyperReferences")]
    [DataContract(Name = "MultiplePartitionWallHyperReferences")]
    public class MultiplePartitionWallHyperReferences : PropertyValueObjectBase, ICommuniqueBody
    {
        #region constructors
        public MultiplePartitionWallHyperReferences() : this(null)
        {
        }
        public MultiplePartitionWallHyperReferences(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }
        #endregion constructors

        #region properties
        /// <summary>
        /// Each item is written as an element named PartitionWall, the same item name the
        /// definitions list uses, although these items are references.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "PartitionWall")]
        public List<PartitionWallHyperReference> PartitionWalls
        {
            get { return GetValue<List<PartitionWallHyperReference>>(PropertyType.PartitionWallHrefs); }
            set { UpdateValue(PropertyType.PartitionWallHrefs, value); }
        }

        /// <summary>
        /// Zero references means unspecified. This assumes the list is non-null, which
        /// CreateCollections ensures.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallsSpecified
        {
            get { return PartitionWalls.Count > 0; }
        }

        /// <summary>
        /// An empty list becomes null here, so DataContract serialization writes no PartitionWalls
        /// member for it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PartitionWalls", EmitDefaultValue = false)]
        public List<PartitionWallHyperReference> PartitionWallsForJsonSerialization
        {
            get { return PartitionWallsSpecified ? PartitionWalls : null; }
            set { PartitionWalls = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || PartitionWallsSpecified;
            }
        }
        #endregion properties

        #region methods
        /// <summary>
        /// The parameterless constructor gives the copy an empty list. Each reference is cloned and
        /// added, so the copy never shares reference objects with the original.
        /// </summary>
        public override object Clone()
        {
            var multiplePartitionWallHyperReferences = new MultiplePartitionWallHyperReferences();
            PartitionWalls.ForEach(PartitionWallHyperReference => multiplePartitionWallHyperReferences.PartitionWalls.Add((PartitionWallHyperReference)PartitionWallHyperReference.Clone()));
            return multiplePartitionWallHyperReferences;
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.PartitionWallHrefs };
        }
        #region helper methods
        /// <summary>
        /// Calls the base initialization and then recreates the empty list, so the reference
        /// collection is always present after initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }
        private void CreateCollections()
        {
            PartitionWalls = new List<PartitionWallHyperReference>();
        }
        #endregion helper methods
        #endregion methods
    }
}
