/*
 * Carries a list of scene definitions as a message body. In XML it is written as a Scenes element
 * of Scene items, and in JSON as a Scenes member. The constructors run CreateCollections when no
 * list was supplied and Initialize always runs it, so AreaScenes is never null when HasData, Clone
 * and the Specified check read it without testing for null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [MessageBodyType("MultipleSceneDefinitions")]
    [XmlType(TypeName = "MultipleScenes")]
    [DataContract(Name = "MultipleScenes")]
    public class MultipleAreaSceneDefinitions : PropertyValueObjectBase,
        ICommuniqueBody
    {
        #region Constructor

        public MultipleAreaSceneDefinitions() : this(null)
        {
        }

        public MultipleAreaSceneDefinitions(PropertyValueDictionary values) : base(values)
        {
            if (AreaScenes == null)
                CreateCollections();
        }
        #endregion

        #region Properties

        [XmlArray(ElementName = "Scenes")]
        [XmlArrayItem(ElementName = "Scene")]
        public List<AreaSceneDefinition>
            AreaScenes
        {
            get =>
                GetValue<List<AreaSceneDefinition>>(PropertyType.AreaSceneDefinitions);
            set =>
                UpdateValue(PropertyType.AreaSceneDefinitions, value);
        }

        [XmlIgnore]
        public bool
            AreaScenesSpecified => AreaScenes.Count !=0;

        [XmlIgnore]
        [DataMember(Name = "Scenes", EmitDefaultValue = false)]
        public List<AreaSceneDefinition> AreaScenesForJsonSerialization
        {
            get => AreaScenesSpecified ? AreaScenes : null;
            set => AreaScenes = value;
        }

        #endregion

        public override bool HasData => base.HasData || AreaScenesSpecified;

        #region Object Overrides

        /// <summary>
        /// Starts from a new instance whose list is already empty and adds a clone of each
        /// definition, so the copy holds its own definition objects.
        /// </summary>
        public override object Clone()
        {
            var multipleSceneDefinitions = new MultipleAreaSceneDefinitions();
            AreaScenes.ForEach(areaSceneDefinition => multipleSceneDefinitions.AreaScenes.Add((AreaSceneDefinition)areaSceneDefinition.Clone()));

            return multipleSceneDefinitions;
        }
        #endregion

        #region Property Bag Helpers

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.AreaSceneDefinitions
            };
        }

        protected override void Initialize()
        {
            // Base initialization runs first and the list is recreated afterwards, so the instance
            // ends up with an empty AreaScenes list.
            base.Initialize();

            CreateCollections();
        }

        private void CreateCollections()
        {
            AreaScenes = new();
        }

        #endregion
    }
}
