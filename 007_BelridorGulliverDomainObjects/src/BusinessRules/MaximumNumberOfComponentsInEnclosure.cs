/*
 * Pre-validation rule that decides whether a command may change an enclosure's contents, stopping
 * it by returning false or by throwing PreValidationException. ValidateRule resets the error key,
 * then sends QS DIN rail panels to ValidateForQSDinPanel and every other enclosure to
 * ValidateForResiDinPanel. The QS path first asks the shared QSPanelSolutionCalculator whether a
 * panel solution still exists for a property update or a new component, then applies fixed caps
 * per component type. The residential path compares placed component counts with the limits held
 * in the enclosure's ResiPanelSolution. A failing check swaps in a more specific error key, so the
 * key in effect depends on which check failed.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using QSPanelProperty = Belridor.Gulliver.DomainObjects.QSPanelProperty;
using EnclosureType = Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType;
using Belridor.Gulliver.CoreInfrastructure;
using System.Linq;
using System;
using static Belridor.Gulliver.DomainObjects.ModelInfoExtensionMethods;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class MaximumNumberOfComponentsInEnclosure : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Shared cap of four, used both for wire landing boards and for C4ECO or DALI2 devices in
        /// the QS enclosure types checked below.
        /// </summary>
        private const int EsnEcoDaliModuleCount = 4;
        /// <summary>
        /// Key passed at creation, kept so ValidateRule can restore it after a failed check has
        /// overwritten errorMessageStringKey.
        /// </summary>
        private readonly I18NStringKey originalErrorStringKey;

        private MaximumNumberOfComponentsInEnclosure(Type commandType, Type domainObjectType,I18NStringKey errorMessageStringKey)
            : base(commandType,domainObjectType,errorMessageStringKey)
        {
            originalErrorStringKey = errorMessageStringKey;
            // Error code the base class reports when this rule fails, whichever message key is in
            // effect at the time.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxCompsOfTyXallowedinQSPanelExceedAlert;
        }

        public static MaximumNumberOfComponentsInEnclosure Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaximumNumberOfComponentsInEnclosure(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Restoring the original key first means a specific key set by an earlier failed
            // validation does not stay in effect for this one.
            errorMessageStringKey = originalErrorStringKey;
            Enclosure enclosure = target as Enclosure;
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                return ValidateForQSDinPanel(command, target);
            }
            return ValidateForResiDinPanel(command, target);
        }

        private bool ValidateForQSDinPanel(ICommand command, IDomainObject target)
        {
            var updateCommand = command as UpdateQSPanelSolutionCommand;
            var addCommand = command as AddNewComponentCommand;
            if (updateCommand != null)
            {
                // A null result means no panel solution exists with the changed properties. A
                // panel type or panel size change is then stopped with an exception whose message
                // asks the user to delete components, while any other changed property just fails
                // with the current key.
                if (Singleton<QSPanelSolutionCalculator>.Instance.GetQSPanelSolutionWithNewProperties(updateCommand.Enclosure, updateCommand.QSPanelPropertyChangeArguments) == null)
                {
                    if ((updateCommand.QSPanelPropertyChangeArguments.ChangedProperty == QSPanelProperty.PanelType))
                    {
                        throw new PreValidationException(I18NStringKeys.StringKey_Validation_PlsDeleteCompAsCompCantPlaceInPanel);
                    }
                    else if (updateCommand.QSPanelPropertyChangeArguments.ChangedProperty == QSPanelProperty.PanelSize)
                    {
                        throw new PreValidationException(I18NStringKeys.StringKey_Validation_PlsDeleteCompAsCompCantPlaceInPanelSize);
                    }
                    return false;
                }
            }
            else if (addCommand == null)
            {
                // Commands that are neither panel updates nor component additions are not
                // restricted by this rule.
                return true;
            }
            else if (addCommand != null)
            {
                var enclosure = (target as Enclosure);
                if ((enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel()))
                {
                    // The calculator returns null when it finds no panel solution for this
                    // enclosure with the new model added, which rejects the addition with the
                    // original key.
                    if ((Singleton<QSPanelSolutionCalculator>.Instance.GetQSPanelSolutionForEnclosure(enclosure, addCommand.ModelInfo) == null))
                    {
                        return false;
                    }
                }
                // Even when a panel solution exists, the fixed per-type caps of the enclosure
                // types handled below must also hold.
                if (!VerifyIfControlModulesCanBeAdded(addCommand, enclosure))
                {
                    return false;
                }
            }
            return true;
        }

        private bool ValidateForResiDinPanel(ICommand command, IDomainObject target)
        {
            var addCommand = command as AddNewComponentCommand;
            var enclosure = (target as Enclosure);
            if (!VerifyIfModulesCanBeAdded(addCommand, enclosure))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies only to LV DIN rail panels. Each component category is limited by the matching
        /// count in ResiPanelSolution, and a count of zero skips that check. For example, with
        /// ControlModuleCount 2 and two control modules already placed, 2 &gt;= 2 fails and the key
        /// becomes MaximumNumberOfComponentReached. The categories are checked in order, so the
        /// first full category decides the key.
        /// </summary>
        private bool VerifyIfModulesCanBeAdded(AddNewComponentCommand addComponentCommand, Enclosure targetEnclosure)
        {
            if (targetEnclosure.ModelInfo.EnclosureInfo != null)
            {
                var enclosureType = targetEnclosure.ModelInfo.EnclosureInfo.EnclosureType;
                if (targetEnclosure.IsLVDinRailPanel)
                {
                    if (addComponentCommand.ModelInfo.IsControlModuleForQSPanel())
                    {
                        if (targetEnclosure.ResiPanelSolution != null && targetEnclosure.ResiPanelSolution.ControlModuleCount > 0)
                        {
                            if (targetEnclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsControlModuleForQSPanel()) >= targetEnclosure.ResiPanelSolution.ControlModuleCount)
                            {
                                errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaximumNumberOfComponentReached;
                                return false;
                            }
                        }
                    }
                    if (addComponentCommand.ModelInfo.IsWireLandingBoard())
                    {
                        if (targetEnclosure.ResiPanelSolution != null && targetEnclosure.ResiPanelSolution.WLBModuleCount > 0)
                        {
                            if (targetEnclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsWireLandingBoard()) >= targetEnclosure.ResiPanelSolution.WLBModuleCount)
                            {
                                errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaximumNumberOfWLBModuleReached;
                                return false;
                            }
                        }
                    }
                    if (addComponentCommand.ModelInfo.IsPowerSupplyForQSPanel())
                    {
                        if (targetEnclosure.ResiPanelSolution != null && targetEnclosure.ResiPanelSolution.PSModuleCount > 0)
                        {
                            if (targetEnclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsPowerSupplyForQSPanel()) >= targetEnclosure.ResiPanelSolution.PSModuleCount)
                            {
                                errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaximumNumberOfPSModuleReached;
                                return false;
                            }
                        }
                    }
                    if (addComponentCommand.ModelInfo.IsDINModuleForQSPanel())
                    {
                        if (targetEnclosure.ResiPanelSolution != null && targetEnclosure.ResiPanelSolution.ESNModuleCount > 0)
                        {
                            if (targetEnclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsDINModuleForQSPanel()) >= targetEnclosure.ResiPanelSolution.ESNModuleCount)
                            {
                                errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaximumNumberOfESNModuleReached;
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fixed caps for the MultiCompartment_2, MultiCompartment_18 and Interface_Module_2
        /// enclosures; other QS enclosure types pass. Control modules are capped at two, wire
        /// landing boards at four, retrofit power supplies at two in MultiCompartment_18 and one
        /// otherwise, and C4ECO or DALI2 devices at four.
        /// </summary>
        private bool VerifyIfControlModulesCanBeAdded(AddNewComponentCommand addComponentCommand, Enclosure targetEnclosure)
        {
            if (targetEnclosure.ModelInfo.EnclosureInfo != null)
            {
                var enclosureType = targetEnclosure.ModelInfo.EnclosureInfo.EnclosureType;
                if (enclosureType == EnclosureType.MultiCompartment_2 || enclosureType == EnclosureType.MultiCompartment_18 || enclosureType == EnclosureType.Interface_Module_2)
                {
                    if (addComponentCommand.ModelInfo.IsControlModuleForQSPanel())
                    {
                        int controlModules = targetEnclosure.ObservablePanelComponents.Count(
                            component => component.ComponentModelInfo.IsControlModuleForQSPanel());
                        if (controlModules >= 2)
                        {
                            errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaximumNumberOfControlModuleReached;
                            return false;
                        }
                    }
                    if (addComponentCommand.ModelInfo.IsWireLandingBoard() && 
                        targetEnclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsWireLandingBoard()) >= EsnEcoDaliModuleCount)
                    {
                        errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaximumNumberOfWLBModuleReached;
                        return false;
                    }

                    // Example: a MultiCompartment_2 panel already holding one retrofit power
                    // supply gives 1 >= 1, so a second one is refused, while a MultiCompartment_18
                    // panel accepts it because its limit is 2.
                    if (IsPowerSupply(addComponentCommand.ModelInfo) && targetEnclosure.ObservablePanelComponents.Count(component => IsPowerSupply(component.ComponentModelInfo)) >=
                                  (enclosureType == EnclosureType.MultiCompartment_18 ? 2 : 1))
                    {
                        errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaximumNumberOfPSModuleReached;
                        return false;
                    }
                    // This check compares for equality, so it refuses the new C4ECO or DALI2
                    // device when exactly four are already placed.
                    if (IsEcoOrDaliDevice(addComponentCommand.ModelInfo) &&
                        targetEnclosure.ObservablePanelComponents.Count(component => IsEcoOrDaliDevice(component.ComponentModelInfo)) ==EsnEcoDaliModuleCount)     
                    {
                        errorMessageStringKey = I18NStringKeys.StringKey_Validation_MaxmimumNumberofEcoOrDaliDevicesReached;
                        return false;
                    }
                }
            }           
            return true;
        }

        /// <summary>
        /// True for the C4ECO and DALI2 device types; a model without EnclosureDeviceInfo counts as
        /// neither.
        /// </summary>
        private static bool IsEcoOrDaliDevice(ModelInfo modelInfo)
        {
            return modelInfo.EnclosureDeviceInfo != null && (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.C4ECO || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DALI2);
        }
        /// <summary>
        /// Only the RetrofitPowerSupply device type counts here, unlike the IsPowerSupplyForQSPanel
        /// test used on residential panels.
        /// </summary>
        private static bool IsPowerSupply(ModelInfo modelInfo)
        {
            return modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.RetrofitPowerSupply;
        }
    }
}
