/*
 * Represents a reference to an assignable resource by id, name, href and control type. Each value
 * sits in the inherited property store and is exposed in two shapes: as attributes for
 * XmlSerializer, and as DataContract members for JSON, where nulls are left out. XmlSerializer
 * cannot write a nullable value as an attribute, so each nullable value is hidden from it and
 * paired with a non-nullable shadow property and a matching Specified flag. HasData, Clone and
 * GetAllowablePropertyTypes extend the base versions with the Id and ControlType values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    [DataContract(Name = "AssignableResource")]
    public class AssignableResourceHyperReference : HyperReferenceBase
    {
        public AssignableResourceHyperReference()
        {
        }

        public AssignableResourceHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Sets the four values through their property setters, so each one lands in the property
        /// store; any of them may be null.
        /// </summary>
        public AssignableResourceHyperReference(int? id, string name, string href, ControlType? controlType)
        {
            Id = id;
            Name = name;
            Href = href;
            ControlType = controlType;
        }

        #region Public properties

        /// <summary>
        /// Id reads and writes the inherited NumericValue rather than a slot of its own. It is
        /// hidden from XmlSerializer because a nullable cannot be an XML attribute, and
        /// IdForXmlSerializer writes it instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Id
        {
            get
            {
                return NumericValue;
            }
            set
            {
                NumericValue = value;
            }
        }

        /// <summary>
        /// This is a non-nullable view of Id for the XML attribute. Reading it while Id is null
        /// throws InvalidOperationException, so XmlSerializer depends on
        /// IdForXmlSerializerSpecified to skip it in that case.
        /// </summary>
        [XmlAttribute("Id")]
        public int IdForXmlSerializer
        {
            get
            {
                return Id.Value;
            }
            set
            {
                Id = value;
            }
        }

        /// <summary>
        /// Follows XmlSerializer's Specified convention: when this is false the Id attribute is
        /// left out, so Id = null writes no Id attribute at all.
        /// </summary>
        [XmlIgnore]
        public bool IdForXmlSerializerSpecified
        {
            get
            {
                return Id.HasValue;
            }
        }

        [XmlAttribute("Name")]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// This is the JSON-only view of Name. It returns null unless the inherited NameSpecified
        /// holds, and EmitDefaultValue = false then drops the member from the output.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public string NameForJsonSerializer
        {
            get
            {
                if (NameSpecified)
                {
                    return Name;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                Name = value;
            }
        }

        [XmlAttribute("href")]
        public override string Href
        {
            get
            {
                return base.Href;
            }
            set
            {
                base.Href = value;
            }
        }

        /// <summary>
        /// Uses the same pattern for href: it returns null when HrefSpecified is false, so no href
        /// member is written to JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get
            {
                if (HrefSpecified)
                {
                    return Href;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                Href = value;
            }
        }

        [XmlIgnore]
        public ControlType? ControlType
        {
            get
            {
                return GetValue<ControlType?>(PropertyType.ControlType);
            }
            set
            {
                UpdateValue(PropertyType.ControlType, value);
            }
        }

        /// <summary>
        /// Carries ControlType in both XML and JSON as its integration string. A null ControlType
        /// gives null, and a null string is written neither as an XML attribute nor, with
        /// EmitDefaultValue = false, as a JSON member.
        /// </summary>
        [XmlAttribute("ControlType")]
        [DataMember(Name = "ControlType", EmitDefaultValue = false)]
        public string ControlTypeForSerialization
        {
            get
            {
                return ControlType.HasValue ? ControlType.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null or empty input clears ControlType instead of being passed to the parser.
                if (string.IsNullOrEmpty(value))
                {
                    ControlType = null;
                }
                else
                {
                    ControlType = value.ParseIntegrationString<ControlType>();
                }

            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// True when the base reports data or when either Id or ControlType is set; this class adds
        /// only those two checks.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       Id.HasValue ||                        
                       ControlType.HasValue;
            }
        }

        /// <summary>
        /// Builds a new instance from the four public values. A null Name or Href stays null
        /// instead of having Clone called on it.
        /// </summary>
        public override object Clone()
        {
            return new AssignableResourceHyperReference
                       {
                           Id = Id,
                           Name = Name != null ? (string)Name.Clone() : null,
                           Href = Href != null ? (string)Href.Clone() : null,
                           ControlType = ControlType,
                       };
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Appends Id and ControlType to the property types that the base returns.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.Id, PropertyType.ControlType });
        }

        #endregion
    }
}
