/*
 * Holds a shade level assignment. AssignmentLevelBase keeps the href, the parent and the
 * assignable resource, and this class adds a string delay time and a numeric level in the shared
 * property store. Level is a nullable double, so it reaches XML through the non-nullable
 * LevelForXmlSerializer proxy, guarded by LevelForXmlSerializerSpecified. JSON reads Level
 * directly and omits it when null. HasData, Clone and GetAllowablePropertyTypes each extend the
 * base results with the two added values.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

    [DataContract(Name = "ShadeLevelAssignment")]
    [XmlType(TypeName = "ShadeLevelAssignment")]
    public class ShadeLevelAssignmentDefinition : AssignmentLevelBase
    {
        #region Constructors and Destructors

        public ShadeLevelAssignmentDefinition()
        {
        }

        public ShadeLevelAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// A null level leaves the assignment without a level, while a value such as 0.0 is still a
        /// present level, because only HasValue is tested elsewhere.
        /// </summary>
        public ShadeLevelAssignmentDefinition(
            string href, 
            SharedHyperReference parent, 
            AssignableResourceHyperReference assignableResource, 
            string delayTime, 
            double? level)
            : base(href, parent, assignableResource)
        {
            this.DelayTime = delayTime;
            this.Level = level;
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
        /// An empty delay time becomes null, so JSON omits it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DelayTime", EmitDefaultValue = false)]
        public string DelayTimeForJsonSerializer
        {
            get { return DelayTimeSpecified ? DelayTime : null; }
            set { DelayTime = value; }
        }

        /// <summary>
        /// JSON reads this nullable property directly and drops it when null; XmlIgnore keeps it
        /// out of XML, where LevelForXmlSerializer writes the value instead.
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

        /// <remarks/>
        [XmlElement(ElementName = "Level")]
        public double LevelForXmlSerializer
        {
            // Level.Value throws InvalidOperationException when there is no level, so
            // XmlSerializer must first check LevelForXmlSerializerSpecified, which it does for a
            // member of that name.
            get { return this.Level.Value; }
            // A Level element read from XML is stored as a non-null double?.
            set { this.Level = value; }
        }

        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified
        {
            get
            {
                return this.Level.HasValue;
            }
        }

        #endregion

        public override bool HasData
        {
            get
            {
                // A level of 0 counts as data, because the check is HasValue and not the number
                // itself.
                return base.HasData || DelayTimeSpecified || Level.HasValue;
            }
        }

        /// <summary>
        /// Level is a nullable value type and is passed as is; the reference values are cloned when
        /// not null.
        /// </summary>
        public override object Clone()
        {
            return new ShadeLevelAssignmentDefinition(
                Href == null ? null : (string)Href.Clone(), 
                Parent == null ? null : (SharedHyperReference)Parent.Clone(),
                AssignableResource == null ? null : (AssignableResourceHyperReference)AssignableResource.Clone(), 
                DelayTime == null ? null : (string)DelayTime.Clone(), 
                Level);
        }

        /// <summary>
        /// The base list is followed by DelayTime and Level, the keys read by DelayTime and by
        /// Level.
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
