/*
 * Holds a receptacle level assignment. AssignmentLevelBase keeps the href, the parent and the
 * assignable resource, and this class adds a delay time and a receptacle level, both strings kept
 * in the shared property store under PropertyType keys. Each string is exposed three ways. The
 * plain property is what XmlSerializer writes as an element. A Specified flag makes XmlSerializer
 * skip the element when the value is null or empty. An XmlIgnore'd proxy is what DataContract JSON
 * serialization reads, and it omits the value when null. HasData, Clone and
 * GetAllowablePropertyTypes each extend the base result with the two added values, so a new value
 * has to be added to all three.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using System.Linq;

    using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(Name = "ReceptacleLevelAssignment")]
    [XmlType(TypeName = "ReceptacleLevelAssignment")]
    public class ReceptacleLevelAssignmentDefinition : AssignmentLevelBase
    {
        #region Constructors and Destructors

        public ReceptacleLevelAssignmentDefinition()
        {
        }

        public ReceptacleLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The three shared values go to the base constructor first; the two own values are then
        /// set through their setters, landing in the same store that the PropertyValueDictionary
        /// constructor fills.
        /// </summary>
        public ReceptacleLevelAssignmentDefinition(
            string href, 
            SharedHyperReference parent, 
            AssignableResourceHyperReference assignableResource, 
            string delayTime, 
            string level)
            : base(href, parent, assignableResource)
        {
            DelayTime = delayTime;
            ReceptacleLevel = level;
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

        /// <summary>
        /// Null and empty both count as absent, so XmlSerializer drops a DelayTime element holding
        /// an empty string just as it drops one holding null.
        /// </summary>
        [XmlIgnore]
        public bool DelayTimeSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(DelayTime);
            }
        }

        /// <summary>
        /// Returns null for an absent value so that EmitDefaultValue = false leaves the member out
        /// of JSON; XmlIgnore keeps this proxy from adding a second element to XML.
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
        public string ReceptacleLevel
        {
            get
            {
                return GetValue<string>(PropertyType.ReceptacleLevel);
            }

            set
            {
                UpdateValue(PropertyType.ReceptacleLevel, value);
            }
        }

        [XmlIgnore]
        public bool ReceptacleLevelSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(ReceptacleLevel);
            }
        }

        /// <summary>
        /// Same proxy pattern as DelayTimeForJsonSerializer: an empty receptacle level becomes null
        /// and is omitted from JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReceptacleLevel", EmitDefaultValue = false)]
        public string ReceptacleLevelForJsonSerializer
        {
            get { return ReceptacleLevelSpecified ? ReceptacleLevel : null; }
            set { ReceptacleLevel = value; }
        }

        #endregion

        public override bool HasData
        {
            get
            {
                // An object whose own values are both empty strings reports data only if the base
                // does.
                return base.HasData || DelayTimeSpecified || ReceptacleLevelSpecified;
            }
        }

        /// <summary>
        /// Rebuilds through the full constructor, cloning each value that is not null, so the copy
        /// shares no Parent or AssignableResource object with the source.
        /// </summary>
        public override object Clone()
        {
            return new ReceptacleLevelAssignmentDefinition(
                Href == null ? null : (string)Href.Clone(), 
                Parent == null ? null : (SharedHyperReference)Parent.Clone(),
                AssignableResource == null ? null : (AssignableResourceHyperReference)AssignableResource.Clone(), 
                DelayTime == null ? null : (string)DelayTime.Clone(), 
                ReceptacleLevel == null ? null : (string)ReceptacleLevel.Clone());
        }

        /// <summary>
        /// The base list comes first, followed by DelayTime and ReceptacleLevel, the two keys that
        /// this class's properties read and write.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(
               new[]
                   {
                       PropertyType.DelayTime, 
                       PropertyType.ReceptacleLevel
                   });
        }
    }
}
