/*
 * Rejects merging one switchleg's loads into another when exactly one of the two switchlegs has a
 * switchleg controller and that controller cannot drive both load types. The rule is built only
 * through Create, and the constructor fixes the error code the base reports on failure.
 * ValidateRule reads the controllable load-type list from whichever side holds the controller and
 * requires both switchlegs' load types to appear in it. Every other command, target or controller
 * arrangement passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// class <c>CanMergeLoadsWithcompatibleSwitchlegcontroller</c> checks attached switchleg controller is compatible when merging loads.
    /// </summary>
    internal class CanMergeLoadsWithcompatibleSwitchlegcontroller : PreValidationBusinessRuleBase
    {
        #region Constructor
        /// <summary>
        /// Constructor of CanMergeLoadsWithcompatibleSwitchlegcontroller
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CanMergeLoadsWithcompatibleSwitchlegcontroller(Type domainObjectType, Type commandType, 
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Set once here, so every failure of this rule reports this code rather than one
            // chosen per call.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DetailEvaluationMergeFailedDueToIncompatableDimmerProfiles;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Create method of CanMergeLoadsWithcompatibleSwitchlegcontroller
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CanMergeLoadsWithcompatibleSwitchlegcontroller</returns>
        public static CanMergeLoadsWithcompatibleSwitchlegcontroller Create(Type domainObjectType,
            Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Create takes the domain object type before the command type, while the base
            // constructor is called with the command type first; the private constructor does that
            // reordering.
            return new CanMergeLoadsWithcompatibleSwitchlegcontroller(domainObjectType, commandType,
                errorMessageStringKey);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Validation rule method to determine whether a <c>Switchleg</c> can be merged with another.
        /// </summary>
        /// <param name="command">The <c>ICommand</c> that is being validated.</param>
        /// <param name="target">The <c>IDomainObject</c> being validated.</param>
        /// <returns><c>bool</c> value </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts true, so a command that is not a MergeLoadCommand or a target that is not a
            // SwitchLeg passes untouched.
            bool checkFlag = true;

            if(command is MergeLoadCommand mergeLoadCommand && target is SwitchLeg switchleg)
            {
                // The pattern also acts as a null check: a null source leaves the result true.
                if (mergeLoadCommand.Source is SwitchLeg sourceSwitchleg)
                {
                    SwitchLegController sourceSwitchlegController = sourceSwitchleg.SwitchLegControllerAssignedTo;
                    SwitchLegController targetSwitchlegController = switchleg.SwitchLegControllerAssignedTo;
                    // Empty by default, so when both switchlegs have controllers, neither has one,
                    // or the single controller has no info, Any() below is false and the merge
                    // passes.
                    ReadOnlyCollection<LoadType> supportedLoadType = new List<LoadType>().AsReadOnly();

                    // Determine on which switchleg the controller is assigned.
                    // Then check the valid load types for this controller.
                    if (targetSwitchlegController?.SwitchLegControllerInfo != null 
                        && sourceSwitchlegController == null)
                    {
                        // Only the target has a controller, so its list governs the merged loads.
                        supportedLoadType = targetSwitchlegController.SwitchLegControllerInfo
                            .ControllableLoadTypeList;
                    }
                    else if (sourceSwitchlegController?.SwitchLegControllerInfo != null 
                        && targetSwitchlegController == null)
                    {
                        // Only the source has a controller, so its list governs instead.
                        supportedLoadType = sourceSwitchlegController.SwitchLegControllerInfo
                            .ControllableLoadTypeList;
                    }

                    // If the controller supports load types, and what is being merged does not,
                    // Then this is an incompatible merge and we cannot move forward.
                    if (supportedLoadType.Any())
                    {
                        // The load type of both loads must be in the supported
                        // load list in order for the merge to proceed.
                        checkFlag = supportedLoadType.Contains(switchleg.LoadType)
                        && supportedLoadType.Contains(sourceSwitchleg.LoadType);
                    }
                }
            }

            // Example: a controller list of {A, B} with target load A and source load B gives
            // true; with source load C it gives false because Contains fails for C.
            return checkFlag;
        }

        #endregion
    }
}
