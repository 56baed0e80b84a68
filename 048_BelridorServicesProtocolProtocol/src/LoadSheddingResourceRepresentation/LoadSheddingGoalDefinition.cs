/*
 * Describes one load-shedding goal: its own href, parent and followed references, a nullable
 * dimmed level and a switched string, all held in the base property-value store. Href is written
 * as an XML attribute and the rest as elements, each emitted only when its Specified flag holds.
 * The JSON members return null in the same cases, so EmitDefaultValue = false omits them. The
 * nullable Dimmed uses a non-nullable XML twin so that its element can be skipped when unset.
 * Clone deep-copies the two references through their own Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation
{
    [XmlType(TypeName = "LoadSheddingGoal")]
    [DataContract(Name = "LoadSheddingGoal")]
    public class LoadSheddingGoalDefinition : PropertyValueObjectBase
    {
        public LoadSheddingGoalDefinition()
        {
        }

        public LoadSheddingGoalDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Does not chain to the dictionary constructor. Each argument goes through its property
        /// setter in turn, null arguments included.
        /// </summary>
        public LoadSheddingGoalDefinition(string href, SharedHyperReference parent, SharedHyperReference follows, int? dimmed, string switched)
        {
            Href = href;
            Parent = parent;
            Follows = follows;
            Dimmed = dimmed;
            Switched = switched;
        }

        /// <summary>
        /// Serialized as the href attribute. HrefSpecified below decides whether XmlSerializer
        /// writes it.
        /// </summary>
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

        /// <summary>
        /// Null and empty are both absent, so an empty href appears in neither XML nor JSON.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                return
                string.IsNullOrEmpty(Href) == false;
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

        [XmlIgnore]
        public bool ParentSpecified
        {
            get
            {
                // This parses as (Parent == null) == false. Only presence is checked, not whether
                // the reference itself holds data.
                return
                Parent == null == false;
            }
        }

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
        public SharedHyperReference Follows
        {
            get
            {
                return GetValue<SharedHyperReference>(PropertyType.Follows);
            }
            set
            {
                UpdateValue(PropertyType.Follows, value);
            }
        }

        [XmlIgnore]
        public bool FollowsSpecified
        {
            get
            {
                // Checks presence only, as for Parent.
                return
                Follows == null == false;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Follows", EmitDefaultValue = false)]
        public SharedHyperReference FollowsForJsonSerialization
        {
            get
            {
                return FollowsSpecified ? Follows : null;
            }
            set
            {
                Follows = value;
            }
        }

        /// <summary>
        /// JSON carries the nullable value directly and omits it when null. XML goes through the
        /// twin below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Dimmed
        {
            get
            {
                return GetValue<int?>(PropertyType.Dimmed);
            }
            set
            {
                UpdateValue(PropertyType.Dimmed, value);
            }
        }

        /// <summary>
        /// Reading Value throws on null, so this must only be read when
        /// DimmedForXmlSerializerSpecified is true. XmlSerializer checks that flag first by naming
        /// convention.
        /// </summary>
        [XmlElement(ElementName = "Dimmed")]
        public int DimmedForXmlSerializer
        {
            get
            {
                return Dimmed.Value;
            }
            set
            {
                Dimmed = value;
            }
        }

        /// <summary>
        /// Zero still counts as a value here, so a dimmed level of 0 is written.
        /// </summary>
        [XmlIgnore]
        public bool DimmedForXmlSerializerSpecified
        {
            get
            {
                return
                Dimmed.HasValue;
            }
        }

        [XmlElement]
        public string Switched
        {
            get
            {
                return GetValue<string>(PropertyType.Switched);
            }
            set
            {
                UpdateValue(PropertyType.Switched, value);
            }
        }

        [XmlIgnore]
        public bool SwitchedSpecified
        {
            get
            {
                // Empty and null both leave Switched out of the output.
                return
                string.IsNullOrEmpty(Switched) == false;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Switched", EmitDefaultValue = false)]
        public string SwitchedForJsonSerializer
        {
            get
            {
                return SwitchedSpecified ? Switched : null;
            }
            set
            {
                Switched = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // For Dimmed this uses the XML-twin flag, which is the same test as
                // Dimmed.HasValue.
                return
                    base.HasData ||
                    HrefSpecified ||
                    ParentSpecified ||
                    FollowsSpecified ||
                    DimmedForXmlSerializerSpecified ||
                    SwitchedSpecified;
            }
        }

        /// <summary>
        /// Dimmed is a nullable value type and is copied by value. The references and strings are
        /// cloned only when non-null.
        /// </summary>
        public override object Clone()
        {
            return new LoadSheddingGoalDefinition(
                Href == null ? null : (string)Href.Clone(),
                Parent == null ? null : (SharedHyperReference)Parent.Clone(),
                Follows == null ? null : (SharedHyperReference)Follows.Clone(),
                Dimmed,
                Switched == null ? null : (string)Switched.Clone());
        }

        /// <summary>
        /// Replaces the base list rather than extending it. The five types match the five
        /// constructor arguments.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                        {
                            PropertyType.Href,
                            PropertyType.Parent,
                            PropertyType.Follows,
                            PropertyType.Dimmed,
                            PropertyType.Switched,
                        };
        }
    }
}
