/*
 * Represents a reference to a scene by number, name and href, plus an optional icon and scene
 * type, all kept in the inherited property bag through GetValue and UpdateValue. In XML, Icon and
 * SceneType are written as attributes, and IconSpecified decides whether Icon is emitted. The
 * data-contract serializer reads only the DataMember wrappers, which return null for empty values
 * so that EmitDefaultValue drops them. HasData, Clone and GetAllowablePropertyTypes each add the
 * two extra keys to what the base class already handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [XmlType(TypeName = "SceneHyperReference")]
    [DataContract(Name = "Scene")]
    public class AreaSceneHyperReference : NumberHyperReferenceBase
    {
        #region Constructor

        public AreaSceneHyperReference() { }

        public AreaSceneHyperReference(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Assigns through the property setters, so each value lands in the property bag rather
        /// than in a field.
        /// </summary>
        public AreaSceneHyperReference(int? number, string name, string href, string icon, AreaSceneType? areaSceneType)
        {
            Number = number;
            Name = name;
            Href = href;
            Icon = icon;
            AreaSceneType = areaSceneType;
        }
        #endregion Constructor

        #region Properties
        [XmlAttribute(AttributeName = "Icon")]
        public string Icon
        {
            get => GetValue<string>(PropertyType.Icon);
            set => UpdateValue(PropertyType.Icon, value);
        }

        [XmlIgnore]
        public bool IconSpecified => !string.IsNullOrEmpty(Icon);

        [XmlIgnore]
        [DataMember(Name = "Icon", EmitDefaultValue = false)]
        public string IconForJsonSerializer
        {
            get
            {
                return IconSpecified ? Icon : null;
            }
            set
            {
                Icon = value;
            }
        }

        /// <summary>
        /// Kept out of XML because the enum travels as its integration string through
        /// AreaSceneTypeeForSerialization.
        /// </summary>
        [XmlIgnore]
        public AreaSceneType? AreaSceneType
        {
            get => GetValue<AreaSceneType?>(PropertyType.AreaSceneType);
            set => UpdateValue(PropertyType.AreaSceneType, value);
        }

        [XmlAttribute(AttributeName = "SceneType")]
        [DataMember(Name = "SceneType", EmitDefaultValue = false)]
        public string AreaSceneTypeeForSerialization
        {
            get => AreaSceneType != null ? AreaSceneType.Value.ToIntegrationString() : null;
            set
            {
                // Null or empty input clears the type, so a missing SceneType attribute reads back
                // as null instead of reaching the parser.
                if (string.IsNullOrEmpty(value))
                {
                    AreaSceneType = null;
                }
                else
                {
                    AreaSceneType = EnumExtensions.ParseIntegrationString<AreaSceneType>(value);
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// An empty Icon does not count: with Icon = "", no scene type and no base data, the result
        /// is false.
        /// </summary>
        public override bool HasData => base.HasData || IconSpecified || AreaSceneType.HasValue;


        #region Object Overrides
        public override object Clone()
        {
            return new AreaSceneHyperReference(this.Number, this.Name == null ? null : (string)this.Name.Clone(), this.Href == null ? null : (string)this.Href.Clone(), this.Icon == null ? null : (string)this.Icon.Clone(), this.AreaSceneType);
        }
        #endregion Object Overrides

        #region Property Bag Helpers
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base list instead of replacing it, so the keys the base class allows
            // stay allowed.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] {                
                PropertyType.Icon , PropertyType.AreaSceneType});
        }
        #endregion Property Bag Helpers

    }
}
