/*
 * Command that creates a new child under a floor-plan node from a name alone. ExecuteDo asks a
 * FloorPlanBase target to add a new Level with that name, and any other target is ignored.
 */
#region Using Directives
using Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#endregion //Using Directives
namespace Belridor.Gulliver.FloorPlanBuilder.Commands
{
    /// <summary>
    /// Class to add child 
    /// </summary>
    public class NewChildCommand : CommandBase
    {
        string childName;
        public NewChildCommand(IDomainObject target, string childName)
                : base(target)
        {
            this.childName = childName;
        }
        /// <summary>
        /// Executes the changes action to the given domainObject.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The object type is always Level, whatever kind of node the target is.
            if (Target is FloorPlanBase)
            {
                ((FloorPlanBase)Target).AddNewChildInternal(ObjectType.Level, childName);
            }
        }
        /// <summary>
        /// Undoes the changes performed by the ExecuteDo.
        /// </summary>
        protected override void UndoDo()
        {
        }
        protected override string GetName()
        {
            return "AddDomainObjectCommand";
        }
    }
}   // Using namespace Commands
