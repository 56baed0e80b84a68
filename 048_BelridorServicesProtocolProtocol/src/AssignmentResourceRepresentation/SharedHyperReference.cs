/*
 * Represents a shared reference that the assignment definitions in this namespace use as their
 * Parent. It holds one href in the shared property store, written as an href attribute in XML and
 * as an href member in JSON. The Specified flag and the JSON proxy treat null and empty as absent.
 * HasData adds the href to the base result, Clone rebuilds the object from the href alone, and
 * Href is the only allowable property type.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

#pragma warning disable
// ReSharper disable once CheckNamespace
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "Shared")]
    [XmlType]
    public class SharedHyperReference : PropertyValueObjectBase
    {
        #region Constructors and Destructors

        public SharedHyperReference()
        {
        }

        public SharedHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The href is set through its setter after the base's parameterless constructor has run.
        /// </summary>
        public SharedHyperReference(string href)
        {
            this.Href = href;
        }
        #endregion
        #region XmlAttributes
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get
            {
                return GetValue<string>(PropertyType.Href);
            }

            set
            {
                UpdateValue(PropertyType.Href, value);
            }
        }

        /// <summary>
        /// XmlSerializer leaves out the href attribute when this is false, for null and for empty.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(Href);
            }
        }

        /// <summary>
        /// An empty href becomes null, so EmitDefaultValue = false drops it from JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get { return HrefSpecified ? Href : null; }
            set { Href = value; }
        }
        #endregion

        public override bool HasData
        {
            get
            {
                // An empty href adds nothing here, so the result then depends on the base alone.
                return base.HasData || HrefSpecified;
            }
        }

        public override object Clone()
        {
            return new SharedHyperReference(Href == null ? null : (string)Href.Clone());
        }

        /// <summary>
        /// Returns Href only and does not include the base list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new List<PropertyType>
                {
                    PropertyType.Href
                };
        }
    }
}
