/*
 * Adds a template assignment that links an assignable object to a button group template, with an
 * optional index and name. The constructors funnel into one that stores the object, the index (-1
 * for none) and the name (null for none). ExecuteDo acts only when the target's object type is one
 * of three template kinds. It casts the target to ButtonGroupTemplate, picks one of four
 * AddNewChildInternal overloads from the name and index pair, and keeps the created assignment for
 * UndoDo to delete. For other target types no assignment is created.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class is used to add new template assignment
    /// </summary>
    internal class AddNewTemplateAssignmentCommand : CommandBase
    {
        #region Data members

        /// <summary>
        /// Null until ExecuteDo creates an assignment. It stays null when the target's object type
        /// is not one of the handled kinds.
        /// </summary>
        private TemplateAssignment child;
        private IAssignableObject assignableObjectToAssign;
        /// <summary>
        /// -1 is the sentinel for no index. Any other value is passed to the template as a
        /// position.
        /// </summary>
        private int index;

        /// <summary>
        /// Null or empty both mean the assignment gets no explicit name.
        /// </summary>
        private string name;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTemplateAssignmentCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent</param>
        /// <param name="assignableObjectToAssign">The assignable obejct</param>
        internal AddNewTemplateAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAssign)
            : this(parent, assignableObjectToAssign, -1, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTemplateAssignmentCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent</param>
        /// <param name="assignableObjectToAssign">The assignable obejct</param>
        /// <param name="index">The index</param>
        /// <param name="name">The name</param>
        internal AddNewTemplateAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAssign, int index, string name)
            : base(parent)
        {
            this.assignableObjectToAssign = assignableObjectToAssign;
            this.index = index;
            this.name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTemplateAssignmentCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent</param>
        /// <param name="assignableObjectToAssign">The assignable object</param>
        /// <param name="name">The name</param>
        internal AddNewTemplateAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAssign, string name)
            : this(parent, assignableObjectToAssign, -1, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTemplateAssignmentCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent</param>
        /// <param name="assignableObjectToAdd">The assignable obejct</param>
        /// <param name="index">The index</param>
        internal AddNewTemplateAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAdd, int index)
            : this(parent, assignableObjectToAdd, index, null)
        {
        }

        #endregion
    
        /// <summary>
        /// Performs the actions.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The dispatch uses ObjectType. The cast below relies on all three template kinds
            // being ButtonGroupTemplate objects.
            switch (Target.ObjectType)
            {
                case ObjectType.AreaSceneButtonGroupTemplate:
                case ObjectType.ShadeGroupButtonGroupTemplate:
                case ObjectType.ZoneButtonGroupTemplate:
                    // Example: index 3 with a null name adds the child at position 3. Name "Main"
                    // with index -1 uses the named overload. The four branches cover every
                    // combination of name and index.
                    if (string.IsNullOrEmpty(name) && index == -1)
                    {
                        child = (TemplateAssignment)((ButtonGroupTemplate)Target).AddNewChildInternal(ObjectType.TemplateAssignment, assignableObjectToAssign);
                    }
                    else if (string.IsNullOrEmpty(name) && index != -1)
                    {
                        child = (TemplateAssignment)((ButtonGroupTemplate)Target).AddNewChildInternal(ObjectType.TemplateAssignment, assignableObjectToAssign, index);
                    }
                    else if (!string.IsNullOrEmpty(name) && index == -1)
                    {
                        child = (TemplateAssignment)((ButtonGroupTemplate)Target).AddNewChildInternal(ObjectType.TemplateAssignment, assignableObjectToAssign, name);
                    }
                    else if (!string.IsNullOrEmpty(name) && index != -1)
                    {
                        child = (TemplateAssignment)((ButtonGroupTemplate)Target).AddNewChildInternal(ObjectType.TemplateAssignment, assignableObjectToAssign, index, name);
                    }

                    break;
            }
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        /// <summary>
        /// Get the name of the command
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "AddNewTemplateAssignmentCommand";
        }

        internal IAssignableObject AssignableObject
        {
            get { return assignableObjectToAssign; }
        }

        /// <summary>
        /// Gets the array of command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            get { return new object[] { Target, assignableObjectToAssign, index }; }
        }
    }
}
