/*
 * Wraps one scene definition as a message body under the AreaSceneDefinition key, written as a
 * Scene element in XML and as a Scene member in JSON. The definition is emitted only when it is
 * non-null and reports data, and HasData follows the same rule in addition to whatever the base
 * class reports. Clone builds a new wrapper that holds either a clone of the definition or null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [MessageBodyType("OneSceneDefinition")]
    [XmlType(TypeName = "OneScene")]
    [DataContract(Name = "OneScene")]
    public class OneAreaSceneDefinition
        : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructor

        public OneAreaSceneDefinition() { }

        public OneAreaSceneDefinition(PropertyValueDictionary values) : base(values) { }

        public OneAreaSceneDefinition(AreaSceneDefinition areaSceneDefinition)
        {
            AreaScene = areaSceneDefinition;
        }
        #endregion

        #region Properties

        [XmlElement(ElementName = "Scene")]
        public AreaSceneDefinition AreaScene
        {
            get => GetValue<AreaSceneDefinition>(PropertyType.AreaSceneDefinition);
            set => UpdateValue(PropertyType.AreaSceneDefinition, value);
        }

        [XmlIgnore]
        public bool
            AreaSceneSpecified => AreaScene != null && AreaScene.HasData;

        [XmlIgnore]
        [DataMember(Name = "Scene", EmitDefaultValue = false)]
        public AreaSceneDefinition AreaSceneForJsonSerializer
        {
            // Returning null for a definition without data lets EmitDefaultValue drop the Scene
            // member, which matches what AreaSceneSpecified does for XML.
            get => AreaSceneSpecified ? AreaScene : null;
            set => AreaScene = value;
        }

        #endregion
        public override bool HasData => base.HasData || AreaSceneSpecified ;

        #region Object Overrides

        public override object Clone()
        {
            return new OneAreaSceneDefinition(AreaScene == null ? null : (AreaSceneDefinition)AreaScene.Clone());
        }
        #endregion

        #region Property Bag Helpers

        /// <summary>
        /// Only this one key is listed, and the base list is replaced rather than extended.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.AreaSceneDefinition
            };
        }

        #endregion
    }
}
