/*
 * Holds a list of project definitions as a message body, kept under the ProjectDefinitions key of
 * the base property dictionary. The constructors and Initialize make sure a list is in place,
 * so the Specified check can read the list's Count. XML writes the list as repeated Project items
 * and skips it when it is empty. JSON reads and writes it through a second property that returns
 * null for an empty list, which the data contract then drops.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType(TypeName = "MultipleProjects")]
    [DataContract(Name = "MultipleProjects")]
    public class MultipleProjectDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Passes null values to the dictionary constructor, which still creates the empty list.
        /// </summary>
        public MultipleProjectDefinitions()
            : this(null)
        {
        }

        public MultipleProjectDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            if (Projects == null)
            {
                CreateCollections();
            }
        }
        
        [XmlArray, XmlArrayItem(ElementName="Project")]
        public List<ProjectDefinition> Projects
        {
            get { return GetValue<List<ProjectDefinition>>(PropertyType.ProjectDefinitions); }
            set { UpdateValue(PropertyType.ProjectDefinitions, value); }
        }

        [XmlIgnore]
        public bool ProjectsSpecified
        {
            get { return (Projects.Count != 0); }
        }

        [XmlIgnore, DataMember(Name = "Projects", EmitDefaultValue = false)]
        public List<ProjectDefinition> AreasForJsonSerialization
        {
            get
            {
                if (ProjectsSpecified)
                {
                    return Projects;
                }
                return null;
            }
            set { Projects = value; }
        }
        
        public override bool HasData
        {
            get
            {
                return base.HasData || ProjectsSpecified;
            }
        }
        
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {PropertyType.ProjectDefinitions};
        }

        /// <summary>
        /// Adds a copy of each project, made with its own Clone, to the new instance's fresh empty
        /// list, so the two lists hold no shared project objects.
        /// </summary>
        public override object Clone()
        {
            var clone = new MultipleProjectDefinitions();
            Projects.ForEach(projectDefinition => clone.Projects.Add((ProjectDefinition)projectDefinition.Clone()));
            return clone;
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            Projects = new List<ProjectDefinition>();
        }
    }
}
