/*
 * Holds a project's identity as three string values (Id, Name, href) kept in the base property
 * dictionary and exposes them to both XmlSerializer and the DataContract JSON path. Each value has
 * three parts: an XML attribute property, a Specified flag that is false for null or empty text,
 * and a JSON mirror. The mirror returns null when the flag is false, so EmitDefaultValue drops the
 * member and both formats leave out the same values. HasData and Clone both read through the same
 * three properties, and GetAllowablePropertyTypes names the three keys those properties use.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    /// <summary>
    /// The DataContract name gives this type the JSON contract name Project rather than the class
    /// name.
    /// </summary>
    [XmlType]
    [DataContract(Name = "Project")]
    public class ProjectHyperReference : PropertyValueObjectBase
    {
        /// <summary>
        ///     Construction required for serializer to work.
        /// </summary>
        public ProjectHyperReference()
        {
        }

        /// <summary>
        /// Builds the object over an existing PropertyValueDictionary, which the base class takes
        /// over.
        /// </summary>
        public ProjectHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Each assignment goes through the property setter, so a null argument still reaches
        /// UpdateValue for its key.
        /// </summary>
        public ProjectHyperReference(string id, string name, string href)
        {
            Id = id;
            Name = name;
            Href = href;
        }

        [XmlAttribute]
        public string Id
        {
            get { return GetValue<string>(PropertyType.Id); }
            set { UpdateValue(PropertyType.Id, value); }
        }

        /// <summary>
        /// XmlSerializer reads a bool named after a property plus Specified to decide whether to
        /// write that property; an empty string counts as absent, so Id = "" produces no attribute.
        /// </summary>
        [XmlIgnore]
        public bool IdSpecified { get { return !string.IsNullOrEmpty(this.Id); } }

        [XmlIgnore]
        [DataMember(Name = "Id", EmitDefaultValue = false)]
        public string IdForJsonSerializer
        {
            // Returning null when IdSpecified is false lets EmitDefaultValue = false drop empty
            // ids from JSON, matching the XML rule; the setter passes the incoming value straight
            // through, so an empty JSON value is stored as it is.
            get { return IdSpecified ? this.Id : null; }
            set { Id = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return GetValue<string>(PropertyType.Name); }
            set { UpdateValue(PropertyType.Name, value); }
        }

        [XmlIgnore]
        public bool NameSpecified { get { return !string.IsNullOrEmpty(this.Name); } }

        [XmlIgnore]
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public string NameForJsonSerializer
        {
            get { return NameSpecified ? this.Name : null; }
            set { Name = value; }
        }

        /// <summary>
        /// The XML attribute is spelled lowercase href, and the JSON DataMember below uses the same
        /// spelling.
        /// </summary>
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get { return GetValue<string>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href, value); }
        }

        [XmlIgnore]
        public bool HrefSpecified { get { return !string.IsNullOrEmpty(this.Href); } }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get { return HrefSpecified ? this.Href : null; }
            set { Href = value; }
        }

        /// <summary>
        ///     Return true if any fields are not null
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True when the base reports data or any of the three strings is non-empty; for
                // example, Name = "" with Id and Href null gives false unless the base itself has
                // data.
                return base.HasData ||
                       IdSpecified ||
                       NameSpecified ||
                       HrefSpecified;
            }
        }

        public override object Clone()
        {
            // Builds a fresh instance through the three-argument constructor, so only Id, Name and
            // Href carry over into the copy.
            return new ProjectHyperReference(
                this.Id == null ? null : this.Id,
                this.Name == null ? null : (string)this.Name.Clone(),
                this.Href == null ? null : (string)this.Href.Clone());
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Names exactly the keys that the three properties read and write; a new property
            // needs its key added here as well.
            var result = new List<PropertyType>
                {
                    PropertyType.Id,
                    PropertyType.Name,
                    PropertyType.Href
                };

            return result;
        }
    }
}
