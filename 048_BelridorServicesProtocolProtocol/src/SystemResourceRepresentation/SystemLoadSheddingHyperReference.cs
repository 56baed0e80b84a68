/*
 * Represents a link to a system's load-shedding resource as a single href, stored in the base
 * property dictionary. XML writes it as the href attribute. JSON writes it as the href member only
 * when it is non-empty, through a twin that returns null otherwise.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType]
    [DataContract(Name="SystemLoadShedding")]
    public class SystemLoadSheddingHyperReference : PropertyValueObjectBase
    {
        #region Constructors

        public SystemLoadSheddingHyperReference() { }

        public SystemLoadSheddingHyperReference(PropertyValueDictionary values)
            : base(values) { }

        public SystemLoadSheddingHyperReference(String href)
        {
            // Assigns through the setter, so the href is stored in the property dictionary just
            // like a deserialized value.
            Href = href;
        }

        #endregion Constructors

        #region Public Properties

        [XmlAttribute(AttributeName = "href")]
        public String Href
        {
            get { return GetValue<String>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean HrefSpecified
        {
            // An empty href counts as absent, so HasData is false for a reference whose href is
            // "".
            get { return !String.IsNullOrEmpty(Href); }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public String HrefForJsonSerializer
        {
            get { return HrefSpecified ? Href : null; }
            set { Href = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || HrefSpecified;
            }
        }

        #endregion Public Properties

        #region Overrides

        public override object Clone()
        {
            // A null href stays null; any other value, including an empty one, is carried over to
            // the new reference.
            return new SystemLoadSheddingHyperReference(
                Href == null ? null : ((String)Href.Clone()));
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            PropertyType[] allowableTypes =
			{
                PropertyType.Href
            };

            return allowableTypes;
        }

        #endregion Overrides
    }
}
