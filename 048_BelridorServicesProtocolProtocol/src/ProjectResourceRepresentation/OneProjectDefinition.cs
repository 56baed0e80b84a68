/*
 * Wraps a single project definition as a message body under the ProjectDefinition key of the base
 * dictionary, serialized as OneProject. The project counts as present only when it is non-null and
 * HasData is true. That test drives both the XML Specified pattern and the JSON wrapper, so a
 * project with no fields set is written in neither format.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType(TypeName = "OneProject")]
    [DataContract(Name = "OneProject")]
    public class OneProjectDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneProjectDefinition()
        {   
        }

        public OneProjectDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneProjectDefinition(ProjectDefinition ProjectDefinition)
        {
            Project = ProjectDefinition;
        }

        [XmlElement]
        public ProjectDefinition Project
        {
            get { return GetValue<ProjectDefinition>(PropertyType.ProjectDefinition); }
            set { UpdateValue(PropertyType.ProjectDefinition, value); }
        }

        [XmlIgnore]
        public bool ProjectSpecified
        {
            get { return Project != null && Project.HasData; }
        }

        /// <summary>
        /// Yields null for an absent or empty project so the data contract omits it;
        /// deserialization sets the project through this setter.
        /// </summary>
        [XmlIgnore, DataMember(Name = "Project", EmitDefaultValue = false)]
        public ProjectDefinition ProjectForJsonSerializer
        {
            get
            {
                if (ProjectSpecified)
                {
                    return Project;
                }
                return null;
            }
            set { Project = value; }
        }
        
        public override bool HasData
        {
            get
            {
                return base.HasData || ProjectSpecified;
            }
        }

        /// <summary>
        /// Copies the project through ProjectDefinition.Clone, or passes null when no project is
        /// set.
        /// </summary>
        public override object Clone()
        {
            return new OneProjectDefinition(Project == null ? null : (ProjectDefinition)Project.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {PropertyType.ProjectDefinition};
        }
    }
}
