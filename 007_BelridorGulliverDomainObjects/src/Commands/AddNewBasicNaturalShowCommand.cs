/*
 * Adds a basic natural show to a project, optionally built from a template id. The project is the
 * target, and ExecuteDo passes the stored id straight to the project, which does the adding.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// To add basic natural show to project
    /// </summary>
    public class AddNewBasicNaturalShowCommand : CommandBase
    {
        #region MemberVariables

        private const string CommandName = "AddNewBasicNaturalShowCommand";
        /// <summary>
        /// Null when no template id was given, because the constructor's default for a nullable is
        /// null. It is passed to the project unchanged.
        /// </summary>
        private readonly System.Nullable<uint> nsTemplateId;

        #endregion
        #region Constructor
        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="project"></param>
        /// <param name="naturalShowTemplateId"></param>
        public AddNewBasicNaturalShowCommand(Project project, System.Nullable<uint> naturalShowTemplateId = default)
            : base(project)
        {
            // The field is readonly, so the id cannot change between construction and execution.
            nsTemplateId = naturalShowTemplateId;
        }
        #endregion
        #region Internal Methods

        /// <summary>
        /// override method to execute basic NS add
        /// </summary>
        protected override void ExecuteDo()
        {
            ((Project)Target).AddNewBasicNaturalShowInternal(nsTemplateId);
        }
        /// <summary>
        /// Method to undo the execute do
        /// </summary>
        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// method to get command name
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return CommandName;
        }

        #endregion
    }
}
