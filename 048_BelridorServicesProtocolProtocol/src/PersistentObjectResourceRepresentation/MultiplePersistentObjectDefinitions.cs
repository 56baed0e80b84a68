/*
 * Carries a list of persistent-object definitions as a single message body. The list is stored in
 * the property-value base under the PersistentObjectDefinitions key. Both constructors and
 * Initialize create an empty list, so readers can call Count and Add on it without checking for
 * null. An empty list is treated as unspecified and counts as no data. Clone creates a new
 * container and fills it with a cloned copy of each definition, in the same order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PersistentObjectResourceRepresentation
{
    [XmlType(TypeName = "MultiplePersistentObjects")]
    [DataContract(Name = "MultiplePersistentObjects")]
    public class MultiplePersistentObjectDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region constructors
        /// <summary>
        /// Delegates to the dictionary constructor with null, so the parameterless path also
        /// creates the empty collection.
        /// </summary>
        public MultiplePersistentObjectDefinitions() : this(null)
        {
        }
        public MultiplePersistentObjectDefinitions(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }
        #endregion constructors

        #region properties
        [XmlArray]
        [XmlArrayItem(ElementName = "PersistentObjects")]
        public List<PersistentObjectDefinition> PersistentObjects
        {
            get { return GetValue<List<PersistentObjectDefinition>>(PropertyType.PersistentObjectDefinitions); }
            set { UpdateValue(PropertyType.PersistentObjectDefinitions, value); }
        }

        /// <summary>
        /// Reads Count directly and assumes the list is non-null, as CreateCollections leaves it.
        /// Zero items means not specified.
        /// </summary>
        [XmlIgnore]
        public bool PersistentObjectsSpecified
        {
            get { return PersistentObjects.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "PersistentObjects", EmitDefaultValue = false)]
        public List<PersistentObjectDefinition> PersistentObjectsForJsonSerialization
        {
            // An empty list yields null here, so the JSON output drops PersistentObjects instead
            // of writing an empty array.
            get { return PersistentObjectsSpecified ? PersistentObjects : null; }
            set { PersistentObjects = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || PersistentObjectsSpecified;
            }
        }
        #endregion properties

        #region methods
        /// <summary>
        /// The parameterless constructor gives the new container an empty list. Each definition is
        /// then cloned and appended, so three items in the original give three independent copies
        /// in the same positions.
        /// </summary>
        public override object Clone()
        {
            var multiplePersistentDefinitions = new MultiplePersistentObjectDefinitions();
            PersistentObjects.ForEach(persistentObjectDefinition => multiplePersistentDefinitions.PersistentObjects.Add((PersistentObjectDefinition)persistentObjectDefinition.Clone()));
            return multiplePersistentDefinitions;
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.PersistentObjectDefinitions };
        }
        #region helper methods
        /// <summary>
        /// After the base initialization runs, the list is recreated as empty, so the collection is
        /// never left unset by re-initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }
        private void CreateCollections()
        {
            PersistentObjects = new List<PersistentObjectDefinition>();
        }
        #endregion helper methods
        #endregion methods
    }
}
