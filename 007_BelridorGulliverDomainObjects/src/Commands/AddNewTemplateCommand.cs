/*
 * Adds a device template, built from a read-only template description, to a project. ExecuteDo
 * casts the target to Project, calls its internal add method and keeps the new child.
 * CommandParameters reports the target and the template description.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class represents the command to add new Device Template.
    /// </summary>
    internal class AddNewTemplateCommand : CommandBase
    {
        #region Constructors <Destructor>

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTemplateCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="deviceTemplateReadOnly">The device template.</param>
        internal AddNewTemplateCommand(Project parent, DeviceTemplateReadOnly deviceTemplateReadOnly) : base(parent)
        {
            template = deviceTemplateReadOnly;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the template created by the last ExecuteDo.
        /// </summary>
        private ProjectDomainObjectBase child;
        /// <summary>
        /// The read-only description from which the project builds the new template.
        /// </summary>
        private DeviceTemplateReadOnly template;

        #endregion

        #region Methods
        /// <summary>
        /// Performs the actions.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The constructor only takes a Project as parent, so this cast on Target holds.
            child = ((Project)Target).AddNewDeviceTemplateChildInternal(template);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "AddNewTemplateCommand";
        }

        /// <summary>
        /// Gets the array of command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            get { return new object[] { Target, template }; }
        }
        #endregion
    }
}
