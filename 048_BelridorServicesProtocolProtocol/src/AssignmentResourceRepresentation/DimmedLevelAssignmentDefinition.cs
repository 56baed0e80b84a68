/*
 * Models one dimmed-level assignment: a fade time, a delay time and a nullable numeric level added
 * to the href, parent and assignable-resource fields of AssignmentLevelBase. All values are kept
 * in the base's property store under PropertyType keys. Each time string has an XML element, a
 * Specified flag that hides null or empty values from XmlSerializer, and a JSON proxy that maps
 * empty to null. The level instead uses a non-nullable LevelForXmlSerializer with its own
 * Specified flag for XML, while the nullable Level itself is the JSON member. HasData, Clone and
 * the allowed keys each extend the base with the three added fields.
 */
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType(TypeName = "DimmedLevelAssignment")]
    [DataContract(Name = "DimmedLevelAssignment")]
    public class DimmedLevelAssignmentDefinition : AssignmentLevelBase
    {
        public DimmedLevelAssignmentDefinition()
        {
        }

        public DimmedLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Base fields are set first; a null level leaves Level without a value, which keeps it out
        /// of both XML and JSON output.
        /// </summary>
        public DimmedLevelAssignmentDefinition(string href, SharedHyperReference parent, AssignableResourceHyperReference assignableResource, string fadeTime, string delayTime, double? level)
            : base(href, parent, assignableResource)
        {
            this.FadeTime = fadeTime;
            this.DelayTime = delayTime;
            this.Level = level;
        }

        [XmlElement]
        public string FadeTime
        {
            get
            {
                return this.GetValue<string>(PropertyType.FadeTime);
            }

            set
            {
                this.UpdateValue(PropertyType.FadeTime, value);
            }
        }

        [XmlIgnore]
        public bool FadeTimeSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(this.FadeTime);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "FadeTime", EmitDefaultValue = false)]
        public string FadeTimeForJsonSerializer
        {
            get => this.FadeTimeSpecified ? this.FadeTime : null;
            set => this.FadeTime = value;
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
        public string DelayForJsonSerializer
        {
            get => this.DelayTimeSpecified ? this.DelayTime : null;
            set => this.DelayTime = value;
        }

        /// <summary>
        /// Nullable, so it is hidden from XmlSerializer and written to JSON directly;
        /// EmitDefaultValue = false omits it when null.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? Level
        {
            get
            {
                return this.GetValue<double?>(PropertyType.Level);
            }

            set
            {
                this.UpdateValue(PropertyType.Level, value);
            }
        }

        /// <summary>
        /// Gives XmlSerializer a plain double under the element name Level. The getter reads
        /// Level.Value, so it may only be read while LevelForXmlSerializerSpecified is true, and
        /// XmlSerializer checks that flag before writing the element.
        /// </summary>
        [XmlElement("Level")]
        public double LevelForXmlSerializer
        {
            get => this.Level.Value;
            set => this.Level = value;
        }

        /// <summary>
        /// Example: Level 0.5 gives true and writes &lt;Level&gt;0.5&lt;/Level&gt;; Level null
        /// gives false, the element is skipped and the Value getter is never reached.
        /// </summary>
        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified
        {
            get
            {
                return this.Level.HasValue;
            }
        }

        public override bool HasData
        {
            get
            {
                // A level of 0 still counts as data, since only a missing value makes the level
                // part false.
                return base.HasData || this.FadeTimeSpecified || this.DelayTimeSpecified || this.LevelForXmlSerializerSpecified;
            }
        }

        public override object Clone()
        {
            return new DimmedLevelAssignmentDefinition(
                    this.Href == null ? null : (string)this.Href.Clone(),
                    this.Parent == null ? null : (SharedHyperReference)this.Parent.Clone(),
                    this.AssignableResource == null ? null : (AssignableResourceHyperReference)this.AssignableResource.Clone(),
                    this.FadeTime == null ? null : (string)this.FadeTime.Clone(),
                    this.DelayTime == null ? null : (string)this.DelayTime.Clone(),
                    this.Level);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { PropertyType.FadeTime, PropertyType.DelayTime, PropertyType.Level });
        }
    }
}
