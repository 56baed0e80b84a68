/*
 * Keeps a project to one server enclosure of each type and one connect bridge device by refusing
 * the commands that would add another. Products that support area functions get the server check
 * on paste, add, add-graphical and replace commands. Other products get only the connect bridge
 * check on paste and add-area-child. Refusal is signalled by returning false rather than throwing.
 * Existing enclosures are looked up through Project.Fetch() at validation time.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxOneServerAndOneConnectBridgePerProject : PreValidationBusinessRuleBase
    {
        /// <param name="commandType">Command type</param>
        /// <param name="domainObjectType">Domain Object Type</param>
        /// <param name="errorMessageStringKey">Error message id</param>
        private MaxOneServerAndOneConnectBridgePerProject(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey):base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The same error code is set for both server and connect bridge refusals.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxOneServerPerProject;    
        }
        
        public static MaxOneServerAndOneConnectBridgePerProject Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxOneServerAndOneConnectBridgePerProject(commandType, domainObjectType, errorMessageStringKey);
        }


        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                if (command is PasteCommand &&
                    (target is Area || target is GraphicalSheet))
                {
                    var pasteCommand = (PasteCommand)command;
                    // Pasting a server enclosure, or a graphical enclosure whose domain object is
                    // a server, into an area or sheet is always refused, even when no server of
                    // that type exists yet.
                    if (((pasteCommand.Source is Enclosure) && (pasteCommand.Source as Enclosure).ModelInfo.EnclosureInfo.EnclosureType.IsServer()) || 
                        ((pasteCommand.Source is GraphicalEnclosure) && (pasteCommand.Source as GraphicalEnclosure).AssociatedDomainObject.ModelInfo.EnclosureInfo.EnclosureType.IsServer()))
                        return false;
                }
                else if (command is AddNewAreaChildCommand)
                {
                    AddNewAreaChildCommand addNewAreaChildCommand = command as AddNewAreaChildCommand;
                    if (addNewAreaChildCommand.ChildObjectType == ObjectType.Enclosure
                        && addNewAreaChildCommand.ModelInfo.EnclosureInfo.EnclosureType.IsServer())
                        return CanServerBeAdded(addNewAreaChildCommand.ModelInfo.EnclosureInfo.EnclosureType);
                }
                else if(command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
                {
                    AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectAndAssociatedDomainObjectCommand = 
                        command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
                    if (addNewGraphicalObjectAndAssociatedDomainObjectCommand.ChildObjectType == ObjectType.Enclosure
                        && addNewGraphicalObjectAndAssociatedDomainObjectCommand.ModelInfo.EnclosureInfo.EnclosureType.IsServer())
                        return CanServerBeAdded(addNewGraphicalObjectAndAssociatedDomainObjectCommand.ModelInfo.EnclosureInfo.EnclosureType);
                }
                else if (command is ReplaceCanvasChildItemCommand)
                {
                    ReplaceCanvasChildItemCommand replaceCmd = command as ReplaceCanvasChildItemCommand;
                    // Models without enclosure info become 0, so they never match a server type.
                    EnclosureType currentEnclosureType = replaceCmd.ModelInfoToBeReplaced.EnclosureInfo == null ? 0 : replaceCmd.ModelInfoToBeReplaced.EnclosureInfo.EnclosureType;
                    EnclosureType newEnclosureType = replaceCmd.Template.ModelInfo.EnclosureInfo == null ? 0 : replaceCmd.Template.ModelInfo.EnclosureInfo.EnclosureType;

                    // Checked only when the replacement changes the type to HWQuantumServer,
                    // QSXModular or QSXStandard. For example, replacing a QSXStandard with a
                    // QSXModular is refused if a QSXModular already exists, while replacing a
                    // server with one of the same type passes.
                    if ((currentEnclosureType != EnclosureType.HWQuantumServer && newEnclosureType == EnclosureType.HWQuantumServer) ||
                        (currentEnclosureType != EnclosureType.QSXModular && newEnclosureType == EnclosureType.QSXModular) ||
                        (currentEnclosureType != EnclosureType.QSXStandard && newEnclosureType == EnclosureType.QSXStandard))
                        return CanServerBeAdded(replaceCmd.Template.ModelInfo.EnclosureInfo.EnclosureType);
                }
            }
            else
            {
                // Without area functions, only pasting into an area or adding an area child is
                // checked, and the check is applied to the connect bridge type only.
                if (command is PasteCommand && target is Area)
                {
                    PasteCommand pasteCommand = (PasteCommand)command;
                    if (pasteCommand.Source is Enclosure)
                        return CanConnectBridgeBeAdded((pasteCommand.Source as Enclosure).ModelInfo.EnclosureInfo.EnclosureType);
                }
                else if (command is AddNewAreaChildCommand)
                {
                    AddNewAreaChildCommand addNewAreaChildCommand = command as AddNewAreaChildCommand;
                    if (addNewAreaChildCommand.ChildObjectType == ObjectType.Enclosure)
                        return CanConnectBridgeBeAdded(addNewAreaChildCommand.ModelInfo.EnclosureInfo.EnclosureType);
                }
            }

            return true;
        }

        private bool CanServerBeAdded(EnclosureType serverEnclosureType)
        {
            // Searches the enclosures of the first domain's root area and refuses the add when any
            // of them already has this exact enclosure type; enclosures without enclosure info are
            // ignored.
            var enclosures = Project.Fetch().GetDomains()[0].RootArea.GetAllEnclosures();
            bool serverExists = enclosures.Any(device => device.ModelInfo.EnclosureInfo != null
                && device.ModelInfo.EnclosureInfo.EnclosureType == serverEnclosureType);

            return !serverExists;
        }

        /// <summary>
        /// Like the single-argument form, but it also requires quantity to be exactly 1.
        /// </summary>
        private bool CanServerBeAdded(EnclosureType serverEnclosureType, int quantity)
        {
            var enclosures = Project.Fetch().GetDomains()[0].RootArea.GetAllEnclosures();
            bool serverExists = enclosures.Any(device => device.ModelInfo.EnclosureInfo != null
                && device.ModelInfo.EnclosureInfo.EnclosureType == serverEnclosureType);

            return !serverExists && quantity == 1;
        }

        /// <summary>
        /// Any enclosure type other than the connect bridge is allowed. When a bridge device
        /// already exists inside an enclosure, the error key and its token are replaced so the
        /// message names that enclosure's path.
        /// </summary>
        private bool CanConnectBridgeBeAdded(EnclosureType enclosureType)
        {
            bool canConnectBridgeBeAdded = true;
            if (enclosureType == EnclosureType.BelridorConnectBridge)
            {
                EnclosureDevice belridorConnectBridgeDevice = GetBelridorConnectBridgeDevice();
                if (belridorConnectBridgeDevice != null)
                {
                    var enclosure = belridorConnectBridgeDevice.BelridorParent as Enclosure;
                    if (enclosure != null)
                    {
                        errorMessageStringKey = I18NStringKey.BelridorConnectBridgeNotAllowed;
                        tokenReplacementValues = new object[]
                            {enclosure.Path.FullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator};
                        canConnectBridgeBeAdded = false;
                    }
                }
            }
            return canConnectBridgeBeAdded;
        }

        private EnclosureDevice GetBelridorConnectBridgeDevice()
        {
            // Finds the first enclosure device of the connect bridge device type anywhere under
            // the project root area, or null when none exists.
            return Project.Fetch().GetRootArea().GetAllEnclosureDevices().FirstOrDefault(
                            device => device.ModelInfo.EnclosureDeviceInfo != null
                                      && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BelridorConnectBridgeDevice);
        }
    }
}
