/*
 * Holds an optional shade-limit action, stored in the base property store under the
 * ShadeLimitAction key. The enum property is ignored by XmlSerializer. Both serializers use
 * ActionForSerialization instead: it writes an XML attribute and a JSON member, converting with
 * ToIntegrationString and ParseIntegrationString. A null action yields a null string, so the
 * attribute and the JSON member are left out. HasData is true as soon as an action is set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeLimitParameters : PropertyValueObjectBase 
    {
        public ShadeLimitParameters()
        {
        }

        public ShadeLimitParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Casting null selects the dictionary overload; without the cast the call would also match
        /// the ShadeLimitAction? overload.
        /// </summary>
        public ShadeLimitParameters(ShadeLimitAction? actionType)
            : this((PropertyValueDictionary)null)
        {
            this.Action = actionType;
        }

        [XmlIgnore]
        public ShadeLimitAction? Action
        {
            get { return GetValue<ShadeLimitAction?>(PropertyType.ShadeLimitAction); }
            set { this.UpdateValue(PropertyType.ShadeLimitAction, value); }
        }

        [XmlAttribute(AttributeName = ProtocolResourceTypeNames.Action)]
        [DataMember(Name = ProtocolResourceTypeNames.Action, EmitDefaultValue = false)]
        public string ActionForSerialization
        {
            get
            {
                // A missing action returns null, which keeps the attribute out of the XML.
                if (this.Action == null)
                {
                    return null;
                }

                return this.Action.Value.ToIntegrationString();
            }
            set
            {
                // Both null and empty input clear the action rather than being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    this.Action = null;
                }
                else
                {
                    this.Action = value.ParseIntegrationString<ShadeLimitAction>();
                }
            }
        }

        public override bool HasData
        {
            get { return base.HasData || Action != null; }
        }

        public override object Clone()
        {
            // The action is a nullable value, so the clone holds its own copy.
            return new ShadeLimitParameters(this.Action);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the ShadeLimitAction key is accepted into the store.
            return new[] {PropertyType.ShadeLimitAction};
        }

    }

}
