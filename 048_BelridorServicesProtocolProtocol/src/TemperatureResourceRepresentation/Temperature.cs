/*
 * Holds a temperature reading as an optional number and an optional scale, both kept in the base
 * property store. Value is written to XML directly and to JSON through a view that returns null
 * when unset. Scale crosses both formats as its integration string, and an empty string read in
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class Temperature : PropertyValueObjectBase
    {
        public Temperature()
        {
        }

        public Temperature(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Assigns the scale and then the value through the properties, storing each under its own
        /// key.
        /// </summary>
        public Temperature(TemperatureScale? temperatureScale, Double? value)
        {
            Scale = temperatureScale;
            Value = value;
        }

        [XmlElement]
        [StatusProperty(true)]
        public Double? Value {
            get { return GetValue<Double?>(PropertyType.Value); }
            set { UpdateValue(PropertyType.Value, value); }
        }

        /// <summary>
        /// Only null counts as absent, so a reading of 0.0 is still written out.
        /// </summary>
        [XmlIgnore]
        public Boolean ValueSpecified {
            get { return Value != null; }
        }

        [XmlIgnore]
        [DataMember(Name = "Value", EmitDefaultValue = false)]
        public Double? ValueForJsonSerializer {
            get
            {
                if (ValueSpecified)
                {
                    return Value;
                }
                return null;
            }
            set
            {
                Value = value;
            }
        }

        [XmlIgnore]
        public TemperatureScale? Scale {
            get { return GetValue<TemperatureScale?>(PropertyType.TemperatureScale); }
            set { UpdateValue(PropertyType.TemperatureScale, value); }
        }

        /// <summary>
        /// Writes the integration string of Scale, or null when unset so JSON omits it. A null or
        /// empty string read in sets Scale to null, and any other string is parsed into
        /// TemperatureScale.
        /// </summary>
        [XmlElement(ElementName = "Scale")]
        [DataMember(Name = "Scale", EmitDefaultValue = false)]
        public string ScaleForSerialization {
            get
            {
                if (Scale.HasValue)
                {
                    return Scale.Value.ToIntegrationString();
                }
                return null;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    Scale = null;
                    return;
                }
                Scale = value.ParseIntegrationString<TemperatureScale>();
            }
        }

        /// <summary>
        /// True if the base holds data, a value is present, or a scale is set, so a scale alone
        /// with no reading still counts as data.
        /// </summary>
        public override Boolean HasData
        {
            get
            {
                return base.HasData ||
                       ValueSpecified ||
                       Scale.HasValue;
            }
        }

        /// <summary>
        /// Both fields are nullable value types, so the new Temperature gets its own copies of the
        /// scale and the value.
        /// </summary>
        public override object Clone()
        {
            return new Temperature(Scale, Value);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.TemperatureScale,
                    PropertyType.Value
                };
        }
    }
}
