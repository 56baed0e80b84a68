/*
 * Describes a user directory by name, link and context type. The three values live in the property
 * store under their PropertyType keys. Name and link are written as XML elements and, through
 * wrappers, as JSON members. The context type is never serialized directly;
 * ContextTypeForSerialization converts it to and from its integration string, and both formats use
 * that string. Empty strings and a missing context type are left out of the output.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    [XmlType(TypeName = "Directory")]
    [DataContract(Name = "Directory")]
    public class Directory
        :
        PropertyValueObjectBase
    {
        #region Constructors
        public Directory()
        {
        }

        public Directory(PropertyValueDictionary values)
            :
            base(values)
        {
        }

        /// <summary>
        /// Stores each argument through its setter; a null contextType leaves the type unset.
        /// </summary>
        public Directory(String name, String href, ContextType? contextType)
        {
            Name = name;
            Href = href;
            ContextType = contextType;
        }
        #endregion

        #region Public Properties
        #region Non-Serializable Properties
        [XmlElement]
        public String Name
        {
            get { return GetValue<String>(PropertyType.Name); }
            set { UpdateValue(PropertyType.Name, value); }
        }

        [XmlElement(ElementName = "Href")]
        public String Href
        {
            get { return GetValue<String>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href, value); }
        }

        [XmlIgnore]
        public ContextType? ContextType
        {
            get { return GetValue<ContextType?>(PropertyType.ContextType); }
            set { UpdateValue(PropertyType.ContextType, value); }
        }
        #endregion

        #region Serializable Properties
        [XmlIgnore]
        public bool NameSpecified
        {
            // Empty and null names are treated alike and not written; HrefSpecified below follows
            // the same rule.
            get { return !String.IsNullOrEmpty(Name); }
        }

        [XmlIgnore]
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public string NameForJsonSerializer { get { return NameSpecified ? Name : null; } set { Name = value; } }

        [XmlIgnore]
        public bool HrefSpecified
        {
            get { return !String.IsNullOrEmpty(Href); }
        }

        [XmlIgnore]
        [DataMember(Name = "Href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer { get { return HrefSpecified ? Href : null; } set { Href = value; } }

        [XmlElement(ElementName = "ContextType")]
        [DataMember(Name = "ContextType", EmitDefaultValue = false)]
        public string ContextTypeForSerialization
        {
            // This is null when no type is set, so neither format writes the element.
            get { return ContextType.HasValue ? ContextType.Value.ToIntegrationString() : null; }
            // Null or empty input clears the type; anything else is parsed as a ContextType.
            set { if (string.IsNullOrEmpty(value)) ContextType = null; else ContextType = value.ParseIntegrationString<ContextType>(); }
        }
        #endregion
        #endregion

        #region Public Virtual Methods
        public override bool HasData
        {
            get
            {
                // This is true if any one of the three values would be written.
                return base.HasData ||
                       NameSpecified ||
                       HrefSpecified ||
                       ContextType.HasValue;
            }
        }
        #endregion

        #region IDeepCopy
        public override Object Clone()
        {
            // Strings are cloned and the nullable context type copied into a new directory.
            var instance = new Directory(Name == null ? null : (String)Name.Clone(),
                                         Href == null ? null : (String)Href.Clone(),
                                         ContextType);

            return instance;
        }
        #endregion

        #region PropertyValueObjectBase Overrrides
        /// <summary>
        /// This is the full set of keys this type may hold, with nothing added from the base.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
				PropertyType.Name,
				PropertyType.Href,
				PropertyType.ContextType,
            };
        }
        #endregion
    }
}
