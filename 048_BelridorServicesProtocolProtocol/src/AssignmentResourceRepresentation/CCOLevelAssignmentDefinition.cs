/*
 * Models one assignment that adds a delay time and a CCO level to the href, parent and
 * assignable-resource fields inherited from AssignmentLevelBase. Every value is kept in the base's
 * property store under a PropertyType key rather than in fields. Each string is exposed twice. The
 * first form is an XML element whose DelayTimeSpecified or CCOLevelSpecified partner tells
 * XmlSerializer to leave out a null or empty value. The second is a DataMember proxy that turns an
 * empty string into null, so JSON output drops it too. HasData, Clone and the allowed-key list
 * each extend the base with the two added keys.
 */
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "CCOLevelAssignment")]
    [DataContract(Name = "CCOLevelAssignment")]
    public class CCOLevelAssignmentDefinition : AssignmentLevelBase
    {
        public CCOLevelAssignmentDefinition()
        {
        }

        public CCOLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Passes the shared fields to the base first, then stores the two strings; a null or empty
        /// argument leaves that field counted as unspecified.
        /// </summary>
        public CCOLevelAssignmentDefinition(string href, SharedHyperReference parent, AssignableResourceHyperReference assignableResource, string delayTime, string level)
            : base(href, parent, assignableResource)
        {
            this.DelayTime = delayTime;
            this.CCOLevel = level;
        }

        [XmlElement]
        public string DelayTime
        {
            get
            {
                return this.GetValue<string>(PropertyType.DelayTime);
            }

            set
            {
                this.UpdateValue(PropertyType.DelayTime, value);
            }
        }

        [XmlIgnore]
        public bool DelayTimeSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(this.DelayTime);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "DelayTime", EmitDefaultValue = false)]
        public string DelayTimeForJsonSerializer
        {
            // Example: DelayTime "" gives null here, and EmitDefaultValue = false then omits the
            // member, so an empty string and a missing one serialize alike.
            get => this.DelayTimeSpecified ? this.DelayTime : null;
            set => this.DelayTime = value;
        }

        [XmlElement]
        public string CCOLevel
        {
            get
            {
                return this.GetValue<string>(PropertyType.CCOLevel);
            }

            set
            {
                this.UpdateValue(PropertyType.CCOLevel, value);
            }
        }

        [XmlIgnore]
        public bool CCOLevelSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(this.CCOLevel);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "CCOLevel", EmitDefaultValue = false)]
        public string SwitchedLevelForJsonSerializer
        {
            // Written to JSON under the member name CCOLevel even though the property has another
            // name; setting it writes straight through to CCOLevel.
            get => this.CCOLevelSpecified ? this.CCOLevel : null;
            set => this.CCOLevel = value;
        }

        public override bool HasData
        {
            get
            {
                // Example: DelayTime "" and CCOLevel null both count as unspecified, so the result
                // falls back to whatever base.HasData reports.
                return base.HasData || this.DelayTimeSpecified || this.CCOLevelSpecified;
            }
        }

        public override object Clone()
        {
            return new CCOLevelAssignmentDefinition(
                    this.Href == null ? null : (string)this.Href.Clone(),
                    this.Parent == null ? null : (SharedHyperReference)this.Parent.Clone(),
                    this.AssignableResource == null ? null : (AssignableResourceHyperReference)this.AssignableResource.Clone(),
                    this.DelayTime == null ? null : (string)this.DelayTime.Clone(),
                    this.CCOLevel == null ? null : (string)this.CCOLevel.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { PropertyType.DelayTime, PropertyType.CCOLevel });
        }
    }
}
