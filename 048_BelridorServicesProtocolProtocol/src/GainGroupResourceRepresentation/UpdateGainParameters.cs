/*
 * Holds the two values of a gain update, a nullable Gain and a nullable ChangeImmediately flag, in
 * the inherited property dictionary. Each nullable has a non-nullable twin for XmlSerializer: Gain
 * is written as an element and ChangeImmediately as an attribute. A Specified property guards each
 * twin, so unset values are left out. The data-contract serializer writes the nullable properties
 * directly and skips nulls. GainGroupCommand keeps an instance of this type as a child, and
 * HasData tells it whether that child should be serialized.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Object for updating gain.
    /// </summary>
    [XmlType]
    [DataContract]
    public class UpdateGainParameters : PropertyValueObjectBase
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public UpdateGainParameters() 
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public UpdateGainParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public UpdateGainParameters(int? gain, bool? changeImmediately)
            : this(null)
        {
            // Chains through the values constructor with null before assigning both values through
            // their properties.
            ChangeImmediately = changeImmediately;
            Gain = gain;
        }

        #region Documented properties

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Gain
        {
            get
            {
                return GetValue<int?>(PropertyType.Gain);
            }
            set
            {
                UpdateValue(PropertyType.Gain, value);
            }

        }

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation. This is used only when DataContractSerialization is not used. XmlSerializer needs it for setting attributes as required.
        /// </summary>
        [XmlElement(ElementName="Gain")]
        public int GainForXmlSerializer
        {
            get
            {
                // Throws InvalidOperationException when Gain is null; XmlSerializer reads it only
                // after GainForXmlSerializerSpecified returns true.
                return Gain.Value;
            }
            set
            {
                Gain = value;
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool GainForXmlSerializerSpecified
        {
            get
            {
                // For example, Gain = 0 is still written as an element, since only a null value
                // suppresses it.
                return Gain.HasValue;
            }
        }
        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? ChangeImmediately
        {
            get
            {
                return GetValue<bool?>(PropertyType.ChangeImmediately);
            }
            set
            {
                UpdateValue(PropertyType.ChangeImmediately, value);
            }

        }

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation. This is used only when DataContractSerialization is not used. XmlSerializer needs it for setting attributes as required.
        /// </summary>
        [XmlAttribute(AttributeName="ChangeImmediately")]
        public bool ChangeImmediatelyForXmlSerializer
        {
            get
            {
                // XmlSerializer cannot map an XmlAttribute onto a nullable bool, which is why this
                // non-nullable twin exists; it must not be read while ChangeImmediately is null.
                return ChangeImmediately.Value;
            }
            set
            {
                ChangeImmediately = value;
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool ChangeImmediatelyForXmlSerializerSpecified
        {
            get
            {
                // Guards the attribute: a null ChangeImmediately writes no attribute, while false
                // is written as an attribute with the value false.
                return ChangeImmediately.HasValue;
            }
        }
        #endregion

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Either value alone is enough; for example, new UpdateGainParameters(75, null)
                // reports true and serializes only the gain.
                return base.HasData || ChangeImmediately.HasValue || Gain.HasValue;
            }
        }
        
        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Both values are nullable value types, so passing them to the constructor is a full
            // copy.
            return new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.UpdateGainParameters(Gain, ChangeImmediately);
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Exactly the two keys behind Gain and ChangeImmediately.
            return new PropertyType[] 
            {
                PropertyType.Gain,
                PropertyType.ChangeImmediately,
            };
        }
    }
}
