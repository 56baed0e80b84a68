/*
 * Provides the shared part of assignment level objects: an href, a parent reference and an
 * assignable resource, stored by key in the inherited property store. The class is abstract and
 * supplies no Clone, so derived classes bring their own data and copying. Each value has an XML
 * form, a Specified flag that XmlSerializer checks, and a JSON twin that is null when the flag is
 * false.
 */
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType]
    [DataContract]
    public abstract class AssignmentLevelBase : PropertyValueObjectBase
    {
        #region Constructors
        public AssignmentLevelBase()
        {

        }

        public AssignmentLevelBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets the three shared values through their setters; derived classes can call it to fill
        /// in the base part.
        /// </summary>
        public AssignmentLevelBase(string href, SharedHyperReference parent, AssignableResourceHyperReference assignableResource)
        {
            Href = href;
            Parent = parent;
            AssignableResource = assignableResource;
        }
        #endregion

        #region Properties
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

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get
            {
                return HrefSpecified ? Href : null;
            }
            set
            {
                Href = value;
            }
        }

        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                // An empty href counts as absent, the same as null.
                return (!string.IsNullOrEmpty(Href));
            }
        }

        [XmlElement]
        public SharedHyperReference Parent
        {
            get
            {
                return GetValue<SharedHyperReference>(PropertyType.Parent);
            }

            set
            {
                UpdateValue(PropertyType.Parent, value);
            }
        }

        /// <summary>
        /// Only null counts as absent here. Unlike the feedback and authentication wrappers, a
        /// Parent with no data is still written.
        /// </summary>
        [XmlIgnore]
        public bool ParentSpecified
        {
            get
            {
                return Parent != null;
            }
        }

        /// <summary>
        /// The JSON member is named Parent, and a null return is omitted because EmitDefaultValue
        /// is false.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Parent", EmitDefaultValue = false)]
        public SharedHyperReference ParentForJsonSerialization
        {
            get
            {
                return ParentSpecified ? Parent : null;
            }
            set
            {
                Parent = value;
            }
        }

        [XmlElement]
        public AssignableResourceHyperReference AssignableResource
        {
            get
            {
                return GetValue<AssignableResourceHyperReference>(PropertyType.AssignableResource);
            }

            set
            {
                UpdateValue(PropertyType.AssignableResource, value);
            }
        }

        /// <summary>
        /// AssignableResource follows the same null-only rule, so an empty reference object is
        /// still serialized and still makes HasData true.
        /// </summary>
        [XmlIgnore]
        public bool AssignableResourceSpecified
        {
            get
            {
                return AssignableResource != null;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AssignableResource", EmitDefaultValue = false)]
        public AssignableResourceHyperReference AssignableResourceForJsonSerialization
        {
            get
            {
                return AssignableResourceSpecified ? AssignableResource : null;
            }
            set
            {
                AssignableResource = value;
            }
        }

        /// <summary>
        /// For example, an object with only Parent set, even to an object without data, reports
        /// true.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    HrefSpecified ||
                    ParentSpecified ||
                    AssignableResourceSpecified;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns only the three shared types and does not call the base method.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                PropertyType.Href,
                PropertyType.Parent,
                PropertyType.AssignableResource
            };
        }

        #endregion
    }
}
