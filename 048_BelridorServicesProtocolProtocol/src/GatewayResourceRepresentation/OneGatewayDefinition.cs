/*
 * Wraps one GatewayDefinition as a message body that serializes under the type name OneGateway in
 * both XML and data-contract output. The definition lives in the inherited property dictionary
 * under the GatewayDefinition key. GatewaySpecified gates the XML element.
 * GatewayForJsonSerializer gives the JSON serializer null when the definition is missing or empty,
 * so the Gateway member is omitted. HasData is true when the base or the wrapped definition has
 * data, and Clone deep-copies the definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation
{
    /// <summary>
    /// Object to wrap a gateway identifier.
    /// </summary>
    [XmlType(TypeName = "OneGateway")]
    [DataContract(Name = "OneGateway")]
    public class OneGatewayDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public OneGatewayDefinition()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public OneGatewayDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified child.
        /// </summary>
        public OneGatewayDefinition(GatewayDefinition GatewayDefinition)
        {
            // The parameter has the same name as the type, so inside this constructor
            // GatewayDefinition refers to the argument.
            Gateway = GatewayDefinition;    
        }
        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlElement]
        public GatewayDefinition Gateway
        {
            get
            {
                return GetValue<GatewayDefinition>(PropertyType.GatewayDefinition);
            }
            set
            {
                UpdateValue(PropertyType.GatewayDefinition, value);
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool GatewaySpecified
        {
            get
            {
                // A definition that exists but reports no data counts as absent, so XmlSerializer
                // writes no empty Gateway element.
                return Gateway != null && Gateway.HasData;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Gateway", EmitDefaultValue = false)]
        public GatewayDefinition GatewayForJsonSerializer
        {
            get
            {
                // Null for an absent or empty definition, together with EmitDefaultValue = false,
                // keeps the Gateway member out of JSON.
                if (GatewaySpecified)
                {
                    return Gateway;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                Gateway = value;
            }
        }

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Combines the inherited check with the wrapped definition, so a body holding only
                // an empty definition reports false.
                return base.HasData || GatewaySpecified;
            }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // The definition is copied through its own Clone; a null definition stays null.
            return new OneGatewayDefinition((Gateway == null) ? null : ((GatewayDefinition)(Gateway.Clone())));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the GatewayDefinition key belongs to this type.
            return new PropertyType[] 
            {
                PropertyType.GatewayDefinition,
            };
        }
    }
}
