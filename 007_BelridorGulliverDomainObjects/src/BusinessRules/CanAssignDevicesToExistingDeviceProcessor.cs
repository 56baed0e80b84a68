/*
 * Pre-validation rule used with automatic link assignment: it stops a control station device or
 * shade from being placed where the processor that would control it cannot take it on a link.
 * ValidateRule turns each supported command into a CommandDetail holding the object type, the
 * model info and the controlling processor. It uses GetCommandDetails for control station devices
 * and GetShadeCommandDetails for shades. That processor is compared with a reference processor,
 * and only when they differ is the processor's auto-assignment handler asked whether the model can
 * connect. Unsupported product types, unmatched commands and unresolved details all pass.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System.Linq;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.CoreInfrastructure;

    /// <summary>
    /// Business rule to ensure devices are not assigned to existing deivce processor added through auto assignment mode.
    /// </summary>
    internal class CanAssignDevicesToExistingDeviceProcessor : PreValidationBusinessRuleBase
    {
        #region Constructor(s)

        /// <summary>
        /// Constructor for CanAssignDevicesToExistingDeviceProcessor
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private CanAssignDevicesToExistingDeviceProcessor(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code reported when the controlling processor cannot take the device.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.InvalidDeviceAdditionOnProcessor;
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of CanAssignDevicesToExistingDeviceProcessor</returns>
        public static CanAssignDevicesToExistingDeviceProcessor Create(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignDevicesToExistingDeviceProcessor(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// This method is used to validate the business rule before executing a command.
        /// </summary>
        /// <param name="command"> Command that may be executed if this rule passed validation </param>
        /// <param name="target"> Object on which the command will be executed</param>
        /// <returns> true if a rule validates successfully, false otherwise.</returns>        
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var result = true;
            // Reference processor for the comparison below. It is read before the product check,
            // and MoveChildCommand replaces it with the moved device's own processor.
            Processor processor = Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor;
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                // Starts empty, so commands not matched below, or matched but with no device or
                // shade, leave ControllingProcessor null and pass.
                CommandDetail commandDetail = new CommandDetail();
                switch (command)
                {
                    case AddNewControlStationChildCommand addNewControlStationChildCommand:
                        // The command can opt out of this check, in which case it always passes.
                        if (addNewControlStationChildCommand.OverrideAutoLinkAssignment)
                        {
                            return true;
                        }

                        // The first command parameter must be the ControlStation receiving the
                        // child; its first existing device supplies the details.
                        ControlStation controlStation = ((object[])addNewControlStationChildCommand.CommandParameters)[0] as ControlStation;
                        ControlStationDevice controlStationDevice = controlStation.GetControlStationDevices().FirstOrDefault();
                        commandDetail = this.GetCommandDetails(controlStationDevice, target);
                        // The model info is overwritten with the command's own ModelInfo, so the
                        // check is made for the model being added, not for the station's existing
                        // device.
                        commandDetail.ModelInfo = addNewControlStationChildCommand.ModelInfo;
                        break;

                    case PasteCommand pasteCommand:
                        {
                            // Only pasted control station devices are checked; any other pasted
                            // source passes.
                            ControlStationDevice csDevice = pasteCommand.Source as ControlStationDevice;
                            if (csDevice == null)
                            {
                                break;
                            }

                            commandDetail = this.GetCommandDetails(csDevice, target);
                            break;
                        }

                    case MoveChildCommand moveChildCommand:
                        {
                            ControlStationDevice csDevice = moveChildCommand.Child as ControlStationDevice;
                            if (csDevice == null)
                            {
                                break;
                            }

                            commandDetail = this.GetCommandDetails(csDevice, target);
                            // A moved device is compared against its own current controlling
                            // processor instead of the last used one. The check therefore runs
                            // only when the destination station is controlled by a different
                            // processor.
                            processor = csDevice.ControllingProcessor;
                            break;
                        }

                    case AddNewShadeCommand addNewShadeCommand:
                        {
                            ShadeZone shadeZoneAdd = addNewShadeCommand.Zone;
                            if (shadeZoneAdd == null)
                            {
                                break;
                            }

                            commandDetail = this.GetShadeCommandDetails(shadeZoneAdd);
                            break;
                        }

                    case AssignItemCommand assignItemCommand:
                        {
                            ShadeZone shadeZoneAssignItem = assignItemCommand.Child as ShadeZone;
                            if (shadeZoneAssignItem == null)
                            {
                                break;
                            }

                            commandDetail = this.GetShadeCommandDetails(shadeZoneAssignItem);
                            break;
                        }

                    case DuplicateCommand duplicateCommand:
                        {
                            // The shade zone is taken from the second command parameter; if that
                            // is not a ShadeZone, the command passes.
                            ShadeZone shadeZoneDuplicate = ((object[])duplicateCommand.CommandParameters)[1] as ShadeZone;
                            if (shadeZoneDuplicate != null)
                            {
                                commandDetail = this.GetShadeCommandDetails(shadeZoneDuplicate);
                            }

                            break;
                        }
                }

                // If the target's devices are controlled by processor B while the reference is
                // processor A, the handler for B is asked. If the target's processor is A, or no
                // processor was found, the command passes without asking.
                if (commandDetail.ControllingProcessor != null && commandDetail.ControllingProcessor != processor)
                {
                    var handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(commandDetail.ObjectType, commandDetail.ControllingProcessor, false);
                    // A missing handler counts as a pass; only an explicit refusal from
                    // CanConnectOnLink fails the rule.
                    if (handler != null && !handler.CanConnectOnLink(commandDetail.ModelInfo))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets command details.
        /// </summary>
        /// <param name="csDevice">control station device.</param>
        /// <param name="target">domain object</param>
        /// <returns>command detail</returns>
        private CommandDetail GetCommandDetails(ControlStationDevice csDevice, IDomainObject target)
        {
            // The controlling processor comes from the target, which must be a ControlStation. The
            // first of its devices that has a controlling processor supplies it, and it is null
            // when none has one. The model info is null when no device was given.
            return new CommandDetail()
            {
                ObjectType = ObjectType.ControlStationDevice,
                ModelInfo = csDevice?.ModelInfo,
                ControllingProcessor = (target as ControlStation).GetControlStationDevices().FirstOrDefault(x => x.ControllingProcessor != null)?.ControllingProcessor
            };
        }

        /// <summary>
        /// Gets shade commans details.
        /// </summary>
        /// <param name="shadeZone">Shadezone</param>
        /// <returns>command detail</returns>
        private CommandDetail GetShadeCommandDetails(ShadeZone shadeZone)
        {
            CommandDetail details = new CommandDetail();
            ShadeSwitchLeg shadeSwitchLeg = shadeZone.AssociatedShadeSwitchLeg;
            // Without an associated shade switch leg the details stay empty, so the shade command
            // passes.
            if (shadeSwitchLeg != null)
            {
                // An Unknown communication type is replaced by the first type the
                // ShadeTypeCalculator singleton lists for the shade's name, so a model can still
                // be looked up.
                var shadeCommunicationType = shadeSwitchLeg.ShadeCommunicationType == ShadeCommunicationType.Unknown
                    ? CoreInfrastructure.Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeSwitchLeg.ShadeType.GetShadeName()).FirstOrDefault() : shadeSwitchLeg.ShadeCommunicationType;
                details.ObjectType = ObjectType.ShadeEnclosureDevice;
                details.ModelInfo = ModelInfoController.GetController().GetShadeModelInfo(shadeSwitchLeg.ShadeType, (ShadeCommunicationType)shadeCommunicationType);
                // The processor is the connection owner of the first assigned link that has one;
                // it is null when that owner is not a Processor.
                details.ControllingProcessor = shadeZone.GetLinksAssignedTo().FirstOrDefault(x => x.ConnectionOwner != null)?.ConnectionOwner as Processor;
            }

            return details;
        }

        /// <summary>
        /// Custom class for getting command information
        /// </summary>
        private class CommandDetail
        {
            /// <summary>
            /// Gets or sets the object type.
            /// </summary>
            internal ObjectType ObjectType { get; set; }

            /// <summary>
            /// Gets or sets the model info.
            /// </summary>
            internal ModelInfo ModelInfo { get; set; }

            /// <summary>
            /// Gets or sets the controlling processor.
            /// </summary>
            internal Processor ControllingProcessor { get; set; }
        }

        #endregion
    }
}
