/*
 * Rejects assigning a slider to a zone when another slider from the same parent is already
 * assigned to that zone. Only assignment commands whose child is a SliderZoneControlUI and that
 * ask for full pre-validation are examined; anything else passes. The check walks the zone's
 * assigned zone controls and fails on the first slider sharing the incoming slider's parent.
 */
using System;

using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents a rule that states that two sliders on the same device cannot
    /// be assigned to one zone.
    /// </summary>
    internal class TwoSlidersOnSameDeviceCannotControlOneZone : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Represents a rule that states that two sliders on the same device cannot
        /// be assigned to one zone.
        /// </summary>
        /// <param name="domainObjectType">Domain onbject type</param>
        /// <param name="commandType">Command type</param>
        /// <param name="errorMessageStringKey">Error Message string key</param>
        private TwoSlidersOnSameDeviceCannotControlOneZone(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
            : base(commandType,
                domainObjectType,
                errorMessageStringKey)
        {
             ((BusinessRuleBase)this).businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PRE_SWITCHLEG_ERROR_CODE_30;
        }

        #endregion //Constructor

        #region internal functions

        /// <summary>
        /// Creates instance of TwoSlidersOnSameDeviceCannotControlOneZone
        /// </summary>
        /// <param name="domainObjectType">zone type</param>
        /// <param name="commandType">command type applicable</param>
        /// <param name="errorMessageStringKey">error message string key</param>
        /// <returns></returns>
        internal static TwoSlidersOnSameDeviceCannotControlOneZone
            Create(Type domainObjectType, Type commandType,I18NStringKey errorMessageStringKey)
        {
            // The factory receives the domain object type first, while the constructor hands the
            // command type to the base first.
            return new TwoSlidersOnSameDeviceCannotControlOneZone(domainObjectType, commandType,errorMessageStringKey);
        }

        #endregion //internal functions

        #region Overriden Functions

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is cast directly, so the rule must only be registered for zones; any
            // other target throws.
            Zone zone = (Zone)target;
            if(command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if(assignItemCommand.Child is SliderZoneControlUI)
                {
                    // Without full pre-validation the assignment passes unchecked.
                    if(assignItemCommand.PreValidateAllRules)
                    {
                        foreach(ZoneControlUI item in zone.GetAllAssignedZoneControlUIs())
                        {
                            // Sliders are matched by comparing their parents with ==; non-slider
                            // controls on the same parent do not block the assignment.
                            if(item is SliderZoneControlUI && item.BelridorParent == assignItemCommand.Child.BelridorParent)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            
            // Other commands, other child types and zones with no sibling slider all pass.
            return true;
        }

        #endregion //Overriden Functions
    }
}
