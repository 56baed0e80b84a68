/*
 * Command whose execute step tells the target area to detach itself from its template through
 * UnassignAreaFromTemplateInternal; it carries no other state.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UnassignAreaFromTemplateCommand : CommandBase
    {
        internal UnassignAreaFromTemplateCommand(Area targetArea) : base(targetArea)
        {
        }

        /// <summary>
        /// The cast holds because the only constructor passes an Area to the base.
        /// </summary>
        protected override void ExecuteDo()
        {
            ((Area)this.Target).UnassignAreaFromTemplateInternal();
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return "UnassignAreaFromTemplateCommand";
        }
    }
}
