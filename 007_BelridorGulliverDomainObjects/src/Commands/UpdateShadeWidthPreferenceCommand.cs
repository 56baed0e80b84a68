/*
 * Command that adds or removes a shade panel width preference on a project. The flag given at
 * construction chooses which of the project's two internal methods ExecuteDo calls; both receive
 * the same width value.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Infrastructure;
    using Infrastructure.CommandFramework;
    using System;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public class UpdateShadeWidthPreferenceCommand : CommandBase
    {
        #region Constants
        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "UpdateShadePreferedWidthCommand";
        #endregion Constants

        #region Instance Variables
        /// <summary>
        /// The project passed to the constructor, kept typed so its internal methods can be called
        /// without casting Target.
        /// </summary>
        private Project project;
        private double windowWidthValue;
        /// <summary>
        /// True deletes the width preference; false adds it.
        /// </summary>
        private bool removeWidth;

        /// <summary>
        /// Exposes the width this command adds or removes.
        /// </summary>
        public double WindowWidthValue { get => windowWidthValue; }

        #endregion Instance Variables
        #region Constructor


        public UpdateShadeWidthPreferenceCommand(Project targetDomainObject, double windowWidthValue, bool removeWidth) : base(targetDomainObject)
        {
            project = targetDomainObject;
            this.windowWidthValue = windowWidthValue;
            this.removeWidth = removeWidth;
        }

        #endregion Constructor

        #region Private Methods
        
        protected override void ExecuteDo()
        {
            // Only one of the two internal calls runs per execution.
            if (removeWidth)
            {
                project.DeleteShadePanelWidthPreferenceInternal(WindowWidthValue);
            }
            else
            {
                project.AddShadePanelWidthPreferenceInternal(WindowWidthValue);
            }
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }
        #endregion Private Methods

    }

}
