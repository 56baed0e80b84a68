/*
 * Holds one optional integer, TimeOut, in the shared keyed store. It is exposed as int? for the
 * DataContract serializer and as a plain int with a Specified flag for XmlSerializer, so a missing
 * value is left out of both.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    ///  A class defining Identity parameters 
    /// 
    /// Members: TimeOut
    /// </summary>
    [XmlTypeAttribute]
    [DataContractAttribute]
    public class IdentifyParameters : PropertyValueObjectBase
    {
        public IdentifyParameters()
        {
        }

        public IdentifyParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        public IdentifyParameters(int? timeOut)
            : this((PropertyValueDictionary)null)
        {
            // Set after the chained constructor has created the TimeOut key; null leaves it unset.
            this.TimeOut = timeOut;
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? TimeOut
        {
            get
            {
                return this.GetValue<int?>(PropertyType.TimeOut);
            }

            set
            {
                this.UpdateValue(PropertyType.TimeOut, value);
            }
        }

        [XmlElement(ElementName="TimeOut")]
        public int TimeOutForXmlSerializer
        {
            get
            {
                // XmlSerializer reads this only when TimeOutForXmlSerializerSpecified is true,
                // which keeps .Value off a null.
                return this.TimeOut.Value;
            }

            set
            {
                this.TimeOut = value;
            }
        }

        [XmlIgnore]
        public bool TimeOutForXmlSerializerSpecified
        {
            get
            {
                return this.TimeOut.HasValue;
            }
        }

        public override bool HasData
        {
            get
            {
                return this.TimeOut.HasValue
                    || base.HasData;
            }
        }

        public override object Clone()
        {
            // Builds a new instance from the current value; nothing is shared with the original.
            return new IdentifyParameters(this.TimeOut);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // TimeOut is the only key; UpdateValue drops other property types.
            return new PropertyType[]
            {
                PropertyType.TimeOut
            };
        }
    }
}
