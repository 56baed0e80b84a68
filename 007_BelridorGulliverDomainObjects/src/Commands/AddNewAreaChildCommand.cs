/*
 * Adds a child object, such as a device, to an Area, and undoes that by deleting the child. Every
 * constructor chains to the five-argument one, which stores type, name, index and model info, with
 * -1 and an empty string meaning no position and no name. The calling constructor then sets
 * template, graphical object or the skip-template flag. ExecuteDo chooses an Area overload by
 * whether a template was given, then by the skip flag, then by which of name and index are
 * present. It keeps the created child so UndoDo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAreaChildCommand : CommandBase
    {
        #region Fields

        /// <summary>
        /// Filled in by ExecuteDo and used by UndoDo; it is null until ExecuteDo has run.
        /// </summary>
        private ProjectDomainObjectBase child;
        private ObjectType childObjectType;
        private String childName;
        private int index;
        private ModelInfo modelInfo;
        private DeviceTemplateReadOnly template;
        private GraphicalDomainObjectBase graphicalObject;

        /// <summary>
        /// When true, the model-info path uses the AddNewChildInternalWithoutAssigningTemplate
        /// overloads. It has no effect once a template is present.
        /// </summary>
        private bool dontAssignTemplate = false;

        #endregion

        #region Properties

        internal ObjectType ChildObjectType
        {
            get { return childObjectType; }
        }

        internal String ChildName
        {
            get { return childName; }
        }

        internal int Index
        {
            get { return index; }
        }

        internal ModelInfo ModelInfo
        {
            get { return modelInfo; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, ModelInfo modelInfo)
            :
            this(parent, childObjectType, String.Empty, -1, modelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, ModelInfo modelInfo)
            :
            this(parent, childObjectType, childName, -1, modelInfo)
        {
        }
        #region Add areachildComand for Project Copy
        /// <summary>
        /// Only this constructor and the two pessimistic-locking constructors can set
        /// dontAssignTemplate. The template constructors leave it false.
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, ModelInfo modelInfo ,bool dontAssignTemplate = false)
           :
           this(parent, childObjectType, String.Empty, index, modelInfo)
        {
            this.dontAssignTemplate = dontAssignTemplate;
        }
        #endregion
        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, DeviceTemplateReadOnly template)
            :
            this(parent, childObjectType, String.Empty, index, template.ModelInfo)
        {
            // The model info stored through the chained constructor comes from this same template,
            // so template and modelInfo describe the same model.
            this.template = template;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
            :
            this(parent, childObjectType, String.Empty, -1, template.ModelInfo)
        {
            this.template = template;
            this.graphicalObject = graphicalObject;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, DeviceTemplateReadOnly template)
            :
            this(parent, childObjectType, String.Empty, -1, template.ModelInfo)
        {
            this.template = template;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, DeviceTemplateReadOnly template)
            :
            this(parent, childObjectType, childName, -1, template.ModelInfo)
        {
            this.template = template;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>
        public AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, int index, DeviceTemplateReadOnly template)
            :
            this(parent, childObjectType, childName, index, template.GetProperty<ModelInfo>(Parameter.ModelInfo))
        {
            // Unlike the other template constructors, this one reads model info through
            // GetProperty with Parameter.ModelInfo rather than through the ModelInfo property.
            this.template = template;
        }

        #region Pessimistic Locking Requests
        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand for Pessimistic Locking Requests
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string name, ModelInfo modelInfo, bool dontAssignTemplate)
            :
            this(parent, childObjectType, name, -1, modelInfo)
        {
            this.dontAssignTemplate = dontAssignTemplate;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand for Pessimistic Locking Requests
        /// </summary>
        internal AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, ModelInfo modelInfo, bool dontAssignTemplate)
            :
            this(parent, childObjectType, String.Empty, -1, modelInfo)
        {
            this.dontAssignTemplate = dontAssignTemplate;
        }

        #endregion
        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildCommand
        /// </summary>

        public AddNewAreaChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, int index, ModelInfo modelInfo)
            :
            base(parent)
        {
            // All other constructors end here. template and graphicalObject stay null unless the
            // calling constructor sets them after this one runs.
            this.childObjectType = childObjectType;
            this.childName = childName;
            this.index = index;
            this.modelInfo = modelInfo;
        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            // Without a template, the child is built from model info. With a template, the
            // template is passed on and dontAssignTemplate is not looked at.
            if (this.template == null)
            {
                if (dontAssignTemplate == true)
                {
                    // The skip-template path does not accept a name together with an index. A name
                    // plus any index other than -1, or an index below -1 with no name, ends in
                    // NotSupportedException. For example, an empty name with index 2 uses the
                    // (type, index, modelInfo) overload.
                    if (String.IsNullOrEmpty(childName) && index == -1)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternalWithoutAssigningTemplate(childObjectType, modelInfo);
                    else if (String.IsNullOrEmpty(childName) && index >= 0)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternalWithoutAssigningTemplate(childObjectType,index, modelInfo);
                    else if (!String.IsNullOrEmpty(childName) && index == -1)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternalWithoutAssigningTemplate(childObjectType, childName, modelInfo);
                    else
                        throw (new NotSupportedException(""));
                }
                else
                {
                    // Here any index other than -1 counts as a position, so all four name and
                    // index combinations are covered and child is always set.
                    if (String.IsNullOrEmpty(childName) && index == -1)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternal(childObjectType, modelInfo);
                    else if (String.IsNullOrEmpty(childName) && index != -1)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternal(childObjectType, index, modelInfo);
                    else if (!String.IsNullOrEmpty(childName) && index == -1)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternal(childObjectType, childName, modelInfo);
                    else if (!String.IsNullOrEmpty(childName) && index != -1)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternal(childObjectType, index, childName, modelInfo);
                }
            }
            else
            {
                // All four name and index combinations are covered. The graphical object is passed
                // on only when neither a name nor an index was given, which is what its
                // constructor produces.
                if (String.IsNullOrEmpty(childName) && index != -1)
                    this.child = ((Area)Target).AddNewChildInternal(childObjectType, index,template);
                else if (String.IsNullOrEmpty(childName) && index == -1)
                {
                    if (graphicalObject != null)
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternal(childObjectType, template, graphicalObject);
                    else
                        this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternal(childObjectType, template);
                }
                else if (!String.IsNullOrEmpty(childName) && index == -1)
                    this.child = (ProjectDomainObjectBase)((Area)Target).AddNewChildInternal(childObjectType, childName, template);
                else if (!String.IsNullOrEmpty(childName) && index != -1)
                    this.child = ((Area)Target).AddNewChildInternal(childObjectType, childName, index, template); 
            }
        }

        protected override void UndoDo()
        {
            // Deletes exactly the object that ExecuteDo created.
            this.child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewAreaChildCommand";
        }
        public override object[] CommandParameters
        {
            get
            {
                // The order is target, type, name, index, model info, template, skip flag.
                // graphicalObject is not included.
                return new object[] { Target, childObjectType, childName, index, modelInfo , template, dontAssignTemplate };
            }
        }
        #endregion //Methods
    }
}
