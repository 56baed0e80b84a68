/*
 * Guards what may be placed under a region area before an add or move command runs. ValidateRule
 * works out the incoming child's object type from the command and allows only ProcessorSystem or
 * Region. For a moved Region it also requires the moved area itself to be a region. Areas that are
 * not regions accept anything here.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// BR_622751
    /// Pre-VALIDATE
    /// -AddNewChildCommand (NARROW)(WN-2247)  Only ProcessorSyatem can be added to a designated Region
    /// -AddNewChildCommand (WIDE)(WN-6830)    Only Region and Processor System can be added to a regular Region
    /// -AddNewProcessorSystemCommand (WIDE)   ONLY ProcessorSystem can be added to a regular Region
    /// -MoveBeforeOrAfterChildCommand (WIDE)
    /// -MoveChildCommand              (WIDE)
    /// </summary>
    [OwningProgrammerTeam("Wild Bunch")]
    class OnlyChildRegionAndProcessorSystemCanBeAddedToRegion : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Set from the command on each call before it is tested. The child field is cleared on each
        /// call and set only by the two move branches, since add commands supply a type but no object.
        /// </summary>
        private ObjectType childObjectType;
        //Req BR659546: Narrow: allowing region to be added in place of procesosr system
        //BR777671: Wide : only a region (of isRegion=true) can be added
        DomainObjectBase child;

        private OnlyChildRegionAndProcessorSystemCanBeAddedToRegion(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {

        }

        public static OnlyChildRegionAndProcessorSystemCanBeAddedToRegion Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new OnlyChildRegionAndProcessorSystemCanBeAddedToRegion(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            

            // The target must be an Area, or this cast throws.
            if (((Area)target).IsRegion  == true)
            {
                

                child = null;

                // Each command kind yields the child type differently: an add names it,
                // AddNewProcessorSystemCommand always means ProcessorSystem, and a move reads it
                // from the moved object.
                if (command is AddNewChildCommand)
                {
                    childObjectType = (command as AddNewChildCommand).ChildObjectType;
                }
                else if (command is AddNewProcessorSystemCommand)
                {
                    childObjectType = ObjectType.ProcessorSystem;
                }
                else if (command is MoveBeforeOrAfterChildCommand)
                {
                    childObjectType = (command as MoveBeforeOrAfterChildCommand).Child.ObjectType;
                    child = (command as MoveBeforeOrAfterChildCommand).Child;
                }
                else if (command is MoveChildCommand)
                {
                    childObjectType = (command as MoveChildCommand).Child.ObjectType;
                    child = (command as MoveChildCommand).Child;
                }
                else
                {
                    // Any other command aimed at a region is rejected outright.
                    return false;
                }

                //Only ProcessorSystem or Region child can be added to a Region, otherwise return FALSE
                if (!childObjectType.Equals(ObjectType.ProcessorSystem) && !childObjectType.Equals(ObjectType.Region))
                {
                    return false;
                }

                //Req BR659546: Narrow: allowing region to be added in place of procesosr system; where region is not a designated region
                //BR777671: Wide : only a region (of isRegion=true) can be added
                if (childObjectType.Equals(ObjectType.Region))
                {
                    // Only a held Area object can be tested; moving an area whose IsRegion is
                    // false under a region is rejected.
                    if(child != null)
                    {
                        if (!((Area)child).IsRegion)
                        {
                            return false;
                        }
                    }
                }

            }
            return true;
        }
    }
}
