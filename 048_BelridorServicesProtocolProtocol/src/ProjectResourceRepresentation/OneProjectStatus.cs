/*
 * Wraps a single project status as a message body under the ProjectStatus key of the base
 * dictionary. The status is serialized only when it is non-null and reports data. That check runs
 * through the Specified pattern for XML and through a null-returning wrapper for JSON, and HasData
 * adds the same check to the base result.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneProjectStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneProjectStatus()
        {   
        }

        public OneProjectStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneProjectStatus(ProjectStatus projectStatus)
        {
            ProjectStatus = projectStatus;
        }

        [XmlElement]
        public ProjectStatus ProjectStatus
        {
            get { return GetValue<ProjectStatus>(PropertyType.ProjectStatus); }
            set { UpdateValue(PropertyType.ProjectStatus, value); }
        }

        [XmlIgnore]
        public bool ProjectStatusSpecified
        {
            get { return ProjectStatus != null && ProjectStatus.HasData; }
        }

        /// <summary>
        /// Returns null for a missing or empty status so EmitDefaultValue false drops it from JSON;
        /// the setter stores what the deserializer reads.
        /// </summary>
        [XmlIgnore, DataMember(Name = "ProjectStatus", EmitDefaultValue = false)]
        public ProjectStatus ProjectStatusForJsonSerializer
        {
            get
            {
                if (ProjectStatusSpecified)
                {
                    return ProjectStatus;
                }
                return null;
            }
            set { ProjectStatus = value; }
        }
        
        public override bool HasData
        {
            get
            {
                return base.HasData || ProjectStatusSpecified;
            }
        }

        /// <summary>
        /// Uses the status's own Clone for the copy, or null when no status is set.
        /// </summary>
        public override object Clone()
        {
            return new OneProjectStatus(ProjectStatus == null ? null : (ProjectStatus)ProjectStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {PropertyType.ProjectStatus};
        }
    }
}
