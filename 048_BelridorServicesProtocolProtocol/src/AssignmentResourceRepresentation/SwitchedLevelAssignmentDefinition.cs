/*
 * Holds a switched level assignment. AssignmentLevelBase keeps the href, the parent and the
 * assignable resource, and this class adds a delay time and a switched level, both strings. The
 * switched level is stored under the PropertyType.Level key, the same key the shade assignment
 * uses for its numeric level, while XML and JSON name it SwitchedLevel. Each string has a
 * Specified flag that treats null and empty as absent, and a JSON proxy that returns null in that
 * case. HasData, Clone and GetAllowablePropertyTypes extend the base results with these two
 * values.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

    [DataContract(Name = "SwitchedLevelAssignment")]
    [XmlType(TypeName = "SwitchedLevelAssignment")]
    public class SwitchedLevelAssignmentDefinition : AssignmentLevelBase
    {
        #region Constructors and Destructors

        public SwitchedLevelAssignmentDefinition()
        {
        }

        public SwitchedLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The level argument becomes SwitchedLevel; the three shared values go to the base first.
        /// </summary>
        public SwitchedLevelAssignmentDefinition(
            string href, 
            SharedHyperReference parent, 
            AssignableResourceHyperReference assignableResource, 
            string delayTime, 
            string level)
            : base(href, parent, assignableResource)
        {
            this.DelayTime = delayTime;
            this.SwitchedLevel = level;
        }

        #endregion

        #region XmlElements

        /// <remarks/>
        [XmlElement]
        public string DelayTime
        {
            get
            {
                return GetValue<string>(PropertyType.DelayTime);
            }

            set
            {
                UpdateValue(PropertyType.DelayTime, value);
            }
        }

        [XmlIgnore]
        public bool DelayTimeSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(DelayTime);
            }
        }

        /// <summary>
        /// An empty delay time becomes null, so JSON leaves it out.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DelayTime", EmitDefaultValue = false)]
        public string DelayTimeForJsonSerializer
        {
            get { return DelayTimeSpecified ? DelayTime : null; }
            set { DelayTime = value; }
        }

        /// <remarks/>
        [XmlElement]
        public string SwitchedLevel
        {
            get
            {
                // Reads the Level key, not a key named after the switched level.
                return GetValue<string>(PropertyType.Level);
            }

            set
            {
                UpdateValue(PropertyType.Level, value);
            }
        }

        /// <summary>
        /// Null and empty both count as absent, so XmlSerializer skips the element in either case.
        /// </summary>
        [XmlIgnore]
        public bool SwitchedLevelSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(SwitchedLevel);
            }
        }

        /// <summary>
        /// Returns null for an absent level, so JSON omits the SwitchedLevel member.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SwitchedLevel", EmitDefaultValue = false)]
        public string SwitchedLevelForJsonSerializer
        {
            get { return SwitchedLevelSpecified ? SwitchedLevel : null; }
            set { SwitchedLevel = value; }
        }

        #endregion

        public override bool HasData
        {
            get
            {
                // True when the base holds data or either string is non-empty.
                return base.HasData || DelayTimeSpecified || SwitchedLevelSpecified;
            }
        }

        /// <summary>
        /// DelayTime and SwitchedLevel are passed as they are, so the copy refers to the same
        /// string instances; the reference values are cloned when not null.
        /// </summary>
        public override object Clone()
        {
            return new SwitchedLevelAssignmentDefinition(
                Href == null ? null : (string)Href.Clone(), 
                Parent == null ? null : (SharedHyperReference)Parent.Clone(),
                AssignableResource == null ? null : (AssignableResourceHyperReference)AssignableResource.Clone(), 
                DelayTime, 
                SwitchedLevel);
        }

        /// <summary>
        /// Lists Level rather than a separate switched key, matching the key that SwitchedLevel
        /// reads and writes.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(
                new[]
                    {
                        PropertyType.DelayTime, 
                        PropertyType.Level
                    });
        }
    }
}
