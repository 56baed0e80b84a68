/*
 * Decides whether a command may place a processor system under its target. It first works out from
 * the command the type of the child being added or moved, and only a processor-system child is
 * restricted. A new processor system may be added only under an area whose IsRegion is true. An
 * existing one being moved may go anywhere if its current parent is a Domain, and otherwise only
 * under a region area. Any command type not listed throws BelridorException, so the rule must be
 * bound only to the commands handled here.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ProcessorSystemCanOnlyExistsUnderRegionArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Per-call state written by ValidateRule; every path that reaches the check sets
        /// childObjectType, and every other path throws first.
        /// </summary>
        private ObjectType childObjectType;
        /// <summary>
        /// The existing object being moved, or null for add commands; this is what tells a move
        /// apart from an add.
        /// </summary>
        private DomainObjectBase child = null;
        private ProcessorSystemCanOnlyExistsUnderRegionArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static ProcessorSystemCanOnlyExistsUnderRegionArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorSystemCanOnlyExistsUnderRegionArea(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// validates the rule.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Reset first so that a child left over from an earlier move call is not taken as this
            // call's child when the command is an add.
            child = null;
            if (command is MoveChildCommand)
            {
                MoveChildCommand cmd = command as MoveChildCommand;
                childObjectType = cmd.Child.ObjectType;
                child = cmd.Child;
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                MoveGraphicalShapeCommand cmd = command as MoveGraphicalShapeCommand;
                childObjectType = cmd.Child.ObjectType;
                child = cmd.Child;
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                MoveBeforeOrAfterChildCommand cmd = command as MoveBeforeOrAfterChildCommand;
                childObjectType = cmd.Child.ObjectType;
                child = cmd.Child;
            }
            else if (command is AddNewChildCommand)
            {
                // Add commands give only the type of the child to create, so child stays null.
                childObjectType = ((AddNewChildCommand)command).ChildObjectType;
            }
            else if (command is AddNewProcessorSystemCommand)
            {
                childObjectType = ObjectType.ProcessorSystem;
            }
            else
            {
                throw new BelridorException("Please configure this business rule for the command you wish to use this with.");
            }

            if (childObjectType.Equals(ObjectType.ProcessorSystem))
            {
              if(child != null)
              {
                  // A processor system currently under a domain passes, whatever the target is.
                  if (( child as ProcessorSystem).BelridorParent is Domain)
                  {
                      //do nothing
                  }
                  else if (!(target as Area).IsRegion)
                    {
                        // A processor system moved from under anything other than a domain needs a
                        // region area as its target.
                        return false;
                    }
              }
              else if (!(target as Area).IsRegion)
                {
                    // Adding a new processor system needs a region area as target. Other child
                    // types skip this block and pass.
                    return false;
                }
            }
            return true;
        }

    }
}
