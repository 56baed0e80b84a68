/*
 * Applies a template area to another area. The area being changed is the command target, the
 * template is stored in a field, and ExecuteDo passes the template to the target area's internal
 * assignment method. Undo always throws NotImplementedException.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command assigns as new template to the specified <see cref="Area"/> 
    /// </summary>
    internal class AssignAreaToTemplateCommand : CommandBase
    {
        /// <summary>
        /// The template to apply; the area that receives it is the command target, not this field.
        /// </summary>
        internal Area templateArea;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignAreaToTemplateCommand"/> class.
        /// </summary>
        /// <param name="templateArea">[in] TheTemplate <see cref="Area"/> to assign</param>
        /// <param name="areaToAssign">[in] The <see cref="Area"/> to which Area will be assigned to</param>
        internal AssignAreaToTemplateCommand(Area templateArea, Area areaToAssign)
            : base(areaToAssign)
        {
            this.templateArea = templateArea;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        protected override void ExecuteDo()
        {
            ((Area)Target).AssignAreaToTemplateInternal(this.templateArea);
        }

        /// <summary>
        /// Dummy implementation of UndoDo method
        /// </summary>
        protected override void UndoDo()
        {
            // Calling undo always throws, so the assignment cannot be reverted through this
            // command.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the name of the Command
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            return "AssignAreaToTemplateCommand";
        }
    }
}
