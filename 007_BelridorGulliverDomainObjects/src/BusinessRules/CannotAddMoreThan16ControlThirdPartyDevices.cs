/*
 * Caps at 16 the devices of ObjectType EnclosureDevice under the root area when another
 * monitor-type enclosure device is being added. ValidateRule climbs from the target area to the
 * root area, walks every leaf area and its enclosures, and keeps a running total that stops the
 * walk as soon as the cap is reached. The error code is set only at the moment of failure.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Class <c>CannotAddMoreThan16ControlThirdPartyDevices</c> validates number of third-party devices of type (MS-Sx, MS-PW,MS-B) across root area should not exceed 16.
    /// </summary>
    internal class CannotAddMoreThan16ControlThirdPartyDevices : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor of CannotAddMoreThan16ControlThirdPartyDevices
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CannotAddMoreThan16ControlThirdPartyDevices(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of CannotAddMoreThan16ControlThirdPartyDevices
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CannotAddMoreThan16ControlThirdPartyDevices</returns>
        public static CannotAddMoreThan16ControlThirdPartyDevices Create(Type commnadType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new CannotAddMoreThan16ControlThirdPartyDevices(commnadType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary> 
        /// Validation rule method to determine whether a third party device of enclosure type monitor or switch can be added to Root area or not.This method validates the third party devices of enclosure type monitor (switch, power window, blind) to a maximum  count of 16
        /// </summary>
        /// <param name="command">The <c>ICommand</c> that is being validated.</param>
        /// <param name="target">The <c>IDomainObject</c> being validated.</param>
        /// <returns>False if number of third-party devices of type (MS-Sx, MS-PW,MS-B)
        /// across root area exceeds 16, otherwise True</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The command is cast without a type test, so a command other than
            // AddNewAreaChildCommand throws InvalidCastException; a model without enclosure device
            // info passes.
            if (((AddNewAreaChildCommand)command).ModelInfo.EnclosureDeviceInfo != null)
            {
                // Only adding a Monitor enclosure device is limited; other enclosure device types
                // pass.
                if (((AddNewAreaChildCommand)command).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Monitor)
                {
                    int controlThirdPartyEnclosuresCount = 0;
                    // The target is cast to Area and the walk starts from its root area, so the
                    // count covers every leaf area under the root area, not only the target.
                    foreach (Area leafArea in ((Area)target).RootAreaParent.RootArea.GetAllLeafAreas(false))
                    {
                        foreach (Enclosure enclosure in leafArea.ObservableEnclosures)
                        {
                            // Every device whose ObjectType is EnclosureDevice is counted,
                            // whatever its enclosure device type.
                            controlThirdPartyEnclosuresCount += enclosure.GetEnclosureDevices().Where(e => (e.ObjectType == ObjectType.EnclosureDevice)).Count();
                            // The check uses >= because the count covers existing devices only:
                            // with 10 in one enclosure and 6 in the next the total reaches 16 and
                            // the 17th is refused; with 15 in all the add passes.
                            if (controlThirdPartyEnclosuresCount >= 16)
                            {
                                // Assigned only here since the constructor sets no code.
                                businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FailedToAddOfMaximumLimitControlThirdparty;
                                return false;
                            }
                        }
                    }
                }
            }
            // Reached when the command is not for a monitor or the total stays below 16.
            return true;
        }
        #endregion
    }
}
