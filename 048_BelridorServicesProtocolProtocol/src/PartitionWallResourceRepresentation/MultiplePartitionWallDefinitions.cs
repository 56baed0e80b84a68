/*
 * Carries a list of partition-wall definitions as a single message body. The list is stored under
 * the PartitionWallDefinitions key of the property-value base. The constructors and Initialize
 * always create an empty list, which is why Count can be read without a null check. No walls means
 * not specified and no data. Clone produces a new container whose list holds a cloned copy of each
 * wall, in order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    [XmlType(TypeName = "MultiplePartitionWalls")]
    [DataContract(Name = "MultiplePartitionWalls")]
    public class MultiplePartitionWallDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region constructors
        /// <summary>
        /// Passes a null dictionary to the main constructor, so the parameterless path also ends
        /// with an empty wall list.
        /// </summary>
        public MultiplePartitionWallDefinitions() : this(null)
        {
        }
        public MultiplePartitionWallDefinitions(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }
        #endregion constructors

        #region properties
        [XmlArray]
        [XmlArrayItem(ElementName = "PartitionWall")]
        public List<PartitionWallDefinition> PartitionWalls
        {
            get { return GetValue<List<PartitionWallDefinition>>(PropertyType.PartitionWallDefinitions); }
            set { UpdateValue(PropertyType.PartitionWallDefinitions, value); }
        }

        /// <summary>
        /// Assumes a non-null list, as CreateCollections provides. For example, 0 walls gives false
        /// and 2 walls gives true.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallsSpecified
        {
            get { return PartitionWalls.Count > 0; }
        }

        /// <summary>
        /// Returns null for an empty list, so EmitDefaultValue = false removes PartitionWalls from
        /// the JSON, matching the XML omission.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PartitionWalls", EmitDefaultValue = false)]
        public List<PartitionWallDefinition> PartitionWallsForJsonSerialization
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
        /// The new container starts with an empty list from its constructor. Each wall is then
        /// cloned and appended, which keeps the order and gives the copy its own wall instances.
        /// </summary>
        public override object Clone()
        {
            var multiplePartitionWallDefinitions = new MultiplePartitionWallDefinitions();
            PartitionWalls.ForEach(PartitionWallDefinition => multiplePartitionWallDefinitions.PartitionWalls.Add((PartitionWallDefinition)PartitionWallDefinition.Clone()));
            return multiplePartitionWallDefinitions;
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.PartitionWallDefinitions };
        }
        #region helper methods
        /// <summary>
        /// Runs the base initialization first and then replaces the list with a fresh empty one, so
        /// the non-null list rule holds after re-initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }
        private void CreateCollections()
        {
            PartitionWalls = new List<PartitionWallDefinition>();
        }
        #endregion helper methods
        #endregion methods
    }
}
