/*
 * Describes one server as a hyper reference with an Href, which comes from IdHyperReferenceBase,
 * and a server Type. Both are stored in the keyed value store. The Type enum is written as a Type
 * XML attribute rather than an element, in integration string form, and the same string is used
 * for the JSON Type member.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "Server")]
    [DataContract(Name = "Server")]
    public class ServerDefinition : IdHyperReferenceBase
    {
        #region Constructors

        public ServerDefinition()
        {
        }

        public ServerDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets Href and Type through their setters. Clone builds its copy with this constructor.
        /// </summary>
        public ServerDefinition(string href, ServerType? type)
        {
            this.Href = href;
            this.Type = type;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Kept out of XML. TypeForSerialization below writes it as an attribute, where null gives
        /// no attribute and empty or null text parses back to null.
        /// </summary>
        [XmlIgnore]
        public ServerType? Type
        {
            get { return GetValue<ServerType?>(PropertyType.ServerType); }
            set { UpdateValue(PropertyType.ServerType, value); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public string TypeForSerialization
        {
            get { return Type != null ? Type.Value.ToIntegrationString() : null; }
            set { Type = string.IsNullOrEmpty(value) ? null : (ServerType?)value.ParseIntegrationString<ServerType>(); }
        }

        public override bool HasData
        {
            // A server with only Type set still reports data, even when the base has none.
            get { return base.HasData || Type != null; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            // Copies only Href and Type into the new server, and the nullable Type is copied by
            // value.
            return new ServerDefinition(this.Href == null ? null : (String)this.Href.Clone(), this.Type);
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds ServerType to the inherited keys, so the base keys still apply.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.ServerType });
        }

        #endregion
    }
}
