/*
 * Generic base for a single command parameter: a type T written as the Type attribute and a string
 * written as the Value attribute, both kept in the shared keyed store. Subclasses convert T to and
 * from its wire text; null or empty text clears the type. An empty value string is treated as
 * absent in XML through ParameterValueSpecified, in JSON through the twin that returns null, and
 * in HasData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// A base class for various command paramter types. This class represents a single command parameter.
    /// 
    /// Members: ParameterType, ParameterValue
    /// </summary>
    [DataContract]
    public abstract class CommandParameterBase<T> : PropertyValueObjectBase
        where T : struct
    {
        protected abstract string ParameterTypeToIntegrationString(T parameterType);

        protected abstract T ParseParameterTypeIntegrationstring(string integrationString);

        public CommandParameterBase()
        {
        }

        public CommandParameterBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Both values are set after the store is built, since UpdateValue ignores keys that
        /// Initialize has not added.
        /// </summary>
        public CommandParameterBase(T? parameterType, string parameterValue)
            : this((PropertyValueDictionary)null)
        {
            this.ParameterType = parameterType;
            this.ParameterValue = parameterValue;
        }

        [XmlIgnore]
        public T? ParameterType
        {
            get
            {
                return (T?)this.GetValue<T?>(PropertyType.ParameterType);
            }

            set
            {
                this.UpdateValue(PropertyType.ParameterType, value);
            }
        }

        [XmlAttribute(AttributeName="Type")]
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public string ParameterTypeForSerialization
        {
            get
            {
                // Null is returned for an unset type, so the attribute and the JSON member are
                // both left out.
                return this.ParameterType.HasValue ? this.ParameterTypeToIntegrationString(this.ParameterType.Value) : (string)null;
            }

            set
            {
                // Empty text maps to no type rather than reaching the subclass parser.
                if (string.IsNullOrEmpty(value))
                {
                    this.ParameterType = (T?)null;
                }
                else
                {
                    this.ParameterType = (T?)this.ParseParameterTypeIntegrationstring(value);
                }
            }
        }

        [XmlAttribute(AttributeName = "Value")]
        public string ParameterValue
        {
            get
            {
                return this.GetValue<string>(PropertyType.ParameterValue);
            }

            set
            {
                this.UpdateValue(PropertyType.ParameterValue, value);
            }
        }

        [XmlIgnore]
        public bool ParameterValueSpecified
        {
            get
            {
                // An empty string counts as no value, so XmlSerializer never writes Value="".
                return !string.IsNullOrEmpty(this.ParameterValue);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Value", EmitDefaultValue = false)]
        public string ParameterValueForJsonSerializer
        {
            get
            {
                return this.ParameterValueSpecified ? this.ParameterValue : null;
            }

            set
            {
                this.ParameterValue = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // A parameter with an empty value and no type holds no data.
                return this.ParameterType.HasValue
                    || this.ParameterValueSpecified
                    || base.HasData;
            }
        }

        /// <summary>
        /// Only these two keys exist in the store; UpdateValue drops values for any other property
        /// type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.ParameterType,
                PropertyType.ParameterValue
            };
        }
    }
}
