/*
 * Error response holding two optional integers, StringId and VisualId, in the shared keyed store.
 * Each is exposed as int? for the DataContract serializer and as a plain int for XmlSerializer. A
 * Specified flag stops XmlSerializer from writing the element, and so from reading .Value, when
 * the id is missing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    ///  A class defining exception response object.
    /// 
    /// Members: StringId, VisualId
    /// </summary>
    [XmlTypeAttribute]
    [DataContractAttribute]
    public class ExceptionResponse : PropertyValueObjectBase
    {
        public ExceptionResponse()
        {
        }

        public ExceptionResponse(PropertyValueDictionary values)
            : base(values)
        {
        }

        public ExceptionResponse(int? stringId, int? visualId)
            : this((PropertyValueDictionary)null)
        {
            // Both are set after the chained constructor has initialised the store; either may be
            // null.
            this.StringId = stringId;
            this.VisualId = visualId;
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? StringId
        {
            get
            {
                return this.GetValue<int?>(PropertyType.StringId);
            }

            set
            {
                this.UpdateValue(PropertyType.StringId, value);
            }
        }

        [XmlElement(ElementName="StringId")]
        public int StringIdForXmlSerializer
        {
            get
            {
                // XmlSerializer reads this only when StringIdForXmlSerializerSpecified is true;
                // otherwise .Value would throw on a null id.
                return this.StringId.Value;
            }

            set
            {
                // Deserialising the element sets StringId, and with it the Specified flag, from
                // the parsed int.
                this.StringId = value;
            }
        }

        [XmlIgnore]
        public bool StringIdForXmlSerializerSpecified
        {
            get
            {
                return this.StringId.HasValue;
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? VisualId
        {
            get
            {
                return this.GetValue<int?>(PropertyType.VisualId);
            }

            set
            {
                this.UpdateValue(PropertyType.VisualId, value);
            }
        }

        [XmlElement(ElementName = "VisualId")]
        public int VisualIdForXmlSerializer
        {
            get
            {
                // Same guard as StringIdForXmlSerializer: read only when VisualId has a value.
                return this.VisualId.Value;
            }

            set
            {
                this.VisualId = value;
            }
        }

        [XmlIgnore]
        public bool VisualIdForXmlSerializerSpecified
        {
            get
            {
                return this.VisualId.HasValue;
            }
        }

        public override bool HasData
        {
            get
            {
                // Either id alone is enough for the response to hold data.
                return this.StringId.HasValue
                    || this.VisualId.HasValue
                    || base.HasData;
            }
        }

        public override object Clone()
        {
            // Both ids are value types, so the copy shares nothing with the original.
            return new ExceptionResponse(this.StringId,
                                         this.VisualId);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.StringId,
                PropertyType.VisualId
            };
        }
    }
}
