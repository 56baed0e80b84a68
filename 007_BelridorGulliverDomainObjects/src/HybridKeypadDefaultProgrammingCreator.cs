/*
 * Gives every hybrid keypad a default program on its first button (button number 0) and then saves
 * the project. Keypads are found under the root area of the first domain, or under that domain's
 * first processor system when the product uses a processor-system hierarchy. A first pass gives
 * every first button that has no programming model an advanced toggle model with local-load LED
 * logic. A second pass runs the default-programming step on every first button not yet programmed,
 * and it relies on the first pass having given each of them a model.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Hybrid Default Programming for Pacific 3.0, we need to do the following
    ///  1) Let's all the Hybrid have the first Button(top button) with the default
    /// 
    /// </summary>
    internal static class HybridKeypadDefaultProgrammingCreator
    {
        static Area RootArea
        {
            get
            {
                Area rootArea = null;
                // Indexes [0] into the domain list and the processor-system list, so the project
                // must have at least one of each that applies.
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    rootArea = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
                }
                else
                {
                    rootArea = Project.Fetch().GetDomains()[0].RootArea;
                }
                return rootArea;
            }
        }
        public static void CreateDefaultProgrammingForHybridKeypad()
        {
            // Only devices of class HybridRA3 are handled. The list is materialized, so both later
            // queries filter the same set.
            List<ControlStationDevice> listOfAllHybridKeypad = RootArea.GetAllControlStationDevices().Where(device => device.DeviceClassType == ControlStationDeviceClassType.HybridRA3).ToList(); ;
            // Single throws if a keypad has no button numbered 0, or more than one.
            var listOfHybridWithEmptyProgramsOnFirstButton = listOfAllHybridKeypad.Where(hybrid => hybrid.ChildButtons.Single(button => button.ButtonNumber == 0).ProgrammingModel == null);

            foreach (ControlStationDevice hybrid in listOfHybridWithEmptyProgramsOnFirstButton)
            {
                CreateToggleProgrammingModelForTheFirstHybridButton(hybrid);
            }

            // This query is deferred, so it runs after the first loop and sees the models that
            // loop created. IsButtonProgrammed decides which keypads get default programming.
            var listOfHybridWithFirstButtonWithProgrammingModelsAssigned = listOfAllHybridKeypad.Where(hybrid => !hybrid.ChildButtons.Single(button => button.ButtonNumber == 0).IsButtonProgrammed);

            //Set the default programming for all hybrid Keypads
            foreach (ControlStationDevice hybrid in listOfHybridWithFirstButtonWithProgrammingModelsAssigned)
            {
                AssignDefaultProgrammingToTheFirstButttonOfTheDevice(hybrid);
            }
            

            // Saves once after all keypads have been changed, without raising the save activity and
            // with the database integrity check.
            Project.SaveProject(raiseProjectSaveActivity: false, performDatabaseIntegrityCheck: true);
        }

        /// <summary>
        /// The Default Programming of _Stage 2_ Behaviours will be assigned to the First button of
        /// The Hybrid keypad if the First button of the hybrid keypad does not have any programming.
        /// </summary>
        /// <param name="keypad"></param>
        private static void AssignDefaultProgrammingToTheFirstButttonOfTheDevice(ControlStationDevice keypad)
        {
            KeypadButton firstButton = keypad.ChildButtons.Single(button => button.ButtonNumber == 0);
            // ProgrammingModel is never null here when called from
            // CreateDefaultProgrammingForHybridKeypad, because the first pass filled every empty
            // first button. Any type other than advanced toggle or simple conditional is replaced.
            // For example, a button holding some other model type gets a new advanced toggle model
            // with hold allowed and local-load LED logic.
            if (firstButton.ProgrammingModel.ProgrammingModelType !=  ProgrammingModelType.AdvancedToggleProgrammingModel
                && firstButton.ProgrammingModel.ProgrammingModelType != ProgrammingModelType.SimpleConditionalProgrammingModel ) 
            {
                firstButton.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(firstButton, ProgrammingModelType.AdvancedToggleProgrammingModel);
                //Allow Hold
                firstButton.ProgrammingModel.AllowHold = true;
                firstButton.ProgrammingModel.LedLogic = LedLogicType.DefinedByLocalLoad;
            }
            // Runs for every keypad passed in, whether or not its model was replaced above.
            firstButton.AssignDefaultProgrammingToHybridKeypad();
        }

        /// <summary>
        /// Default Programming needs a load, as the backup load will be referenced as _Stage_ 2 behaviour, this
        /// method will add a local load to the hybrid keypad, and register.
        /// 
        /// Note : This method is for Processor based products.(Pacific/HomeworksQS)
        /// </summary>
        /// <param name="keypad"></param>
        static void AddAndAssignLocalLoadToTheDevice(ControlStationDevice keypad)
        {
            // The keypad's grandparent must be an Area, or the cast throws InvalidCastException.
            Area localArea = (Area)keypad.BelridorParent.BelridorParent;
            Zone newlyCreatedZone = localArea.AddNewZone();
           
            VoltageTypes projectVoltageType = VoltageTypes.Line;
            SwitchLegController controller = keypad.ChildZoneControlUIs[0].AssociatedSwitchLegController;
            List<LoadType> compatibleLoadTypes = controller.SwitchLegControllerInfo.GetCompatibleLoadTypesWithVoltage(Project.Fetch().MostCommonVoltage, PowerUnitType.Watts).ToList();
            // Load types are first tried at the project's most common voltage. If none fit, the
            // alternate voltage and its load types are taken instead. The first load type of the
            // chosen list is then used for the new switch leg.
            if (compatibleLoadTypes.Count > 0)
            {
                projectVoltageType = Project.Fetch().MostCommonVoltage;
            }
            else
            {
                compatibleLoadTypes = controller.SwitchLegControllerInfo.GetCompatibleLoadTypesWithVoltage(Project.Fetch().AlternateVoltage, PowerUnitType.Watts).ToList();
                projectVoltageType = Project.Fetch().AlternateVoltage;
            }

            LoadType loadType = compatibleLoadTypes[0];

            localArea.AddNewSwitchLegAndAssign(newlyCreatedZone, loadType, projectVoltageType, 0, true);
            keypad.ChildZoneControlUIs[0].AssignZone(newlyCreatedZone);
        }

        private static void CreateToggleProgrammingModelForTheFirstHybridButton(ControlStationDevice device)
        {
            // The LED logic is set to defined-by-local-load, the same value
            // AssignDefaultProgrammingToTheFirstButttonOfTheDevice sets when it replaces a model.
            device.ChildButtons[0].ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(device.ChildButtons.Single(button => button.ButtonNumber == 0),
                ProgrammingModelType.AdvancedToggleProgrammingModel);
            device.ChildButtons[0].ProgrammingModel.LedLogic = LedLogicType.DefinedByLocalLoad;
        }
    }

}
