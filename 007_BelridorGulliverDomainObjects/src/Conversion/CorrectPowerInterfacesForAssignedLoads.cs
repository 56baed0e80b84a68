/*
 * Repairs switch leg controllers whose power booster model id is one of four fixed values, which
 * HasWrongInterface treats as a wrong interface. A SQL resource script first reports whether any
 * work is needed. Only then are all switch leg controllers loaded into the cache and filtered.
 * Each distinct parent device of a bad controller is fixed once: devices with several controllers
 * go through the multi-output calculator, devices with one controller take the single-output
 * result that keeps their own model, and controllers that cannot be fixed lose their switch leg.
 * One conversion message is recorded, then the project is saved and the fetched project disposed.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
    //1.40.30 - SwitchLegControllers sometimes have a wrong power interface (wrong means a link instead of a booster). Loops over all SwLs and then all used devices to recalculatee
    //The power interface of SwLs and devices
    public class CorrectPowerInterfacesForAssignedLoads
    {
        /// <summary>
        /// Resource name prefix only; the script file name is appended where it is used.
        /// </summary>
        private const string SQLSERVER_SCRIPT_PATH = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.PostConversionScripts.";
        public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {            
            // The connection and its optional transaction stay open for the whole check and repair
            // and are disposed when the block ends.
            using (dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
            {
                // The script's boolean result gates everything below, so when it returns false
                // nothing is loaded, changed or saved.
                if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(dbConversionInformation, SQLSERVER_SCRIPT_PATH + "CheckForWrongInterfacesInProject.sql"))
                {
                    // All SwLC with wrong interface
                    CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SwitchLegController);
                    // The query is deferred, so Any and the foreach below each scan the cached
                    // controllers again and rerun HasWrongInterface.
                    var badSwitchLegControllers = Cache.GetCache()
                                                .GetAll(ObjectType.SwitchLegController)
                                                .OfType<SwitchLegController>()
                                                .Where(swlc => HasWrongInterface(swlc));

                    // The message, the repairs and the save all happen only when at least one bad
                    // controller exists.
                    if (badSwitchLegControllers.Any())
                    {
                        // The localized text goes under key "5" of the content dictionary handed
                        // to the message store.
                        var messageContent = new System.Collections.Generic.Dictionary<string, object> {
                                                { "5", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ConversionWrongPowerInterfaces) },
                            };
                        // Added once per conversion, however many devices are repaired.
                        DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.DeviceWithWrongPowerInterface, messageContent);

                        //Get all parent devices
                        foreach (DomainDeviceBase device in badSwitchLegControllers
                                                        .Select(swlc => swlc.BelridorParent)
                                                            .OfType<DomainDeviceBase>()
                                                            .Distinct())
                        {
                            // Captured before any change to the device and used only by the
                            // single-controller path; the multi-controller path reads fresh
                            // parameters itself.
                            DeviceParameters originalParams = device.GetDeviceParameters();

                            // Devices with several controllers are handed off whole, and continue
                            // skips the single-controller logic; devices with zero child
                            // controllers match neither branch and stay unchanged.
                            if (device.ChildSwitchLegControllers.Count > 1)
                            {
                                CorrectInterfaceForMutiSwitchLegControllerDevice(device);
                                continue;
                            }
                            else if (device.ChildSwitchLegControllers.Count == 1)
                            {
                                // Count is exactly 1 here, so index 0 always exists.
                                SwitchLegController toBeUpdatedSwitchLegController = device.ChildSwitchLegControllers[0]; //When a device has only one swlc, we know hot to fix it

                                // Only a result whose DeviceModelInfo equals the device's current
                                // model is accepted, so the repair never swaps the device model;
                                // the first such result, in calculator order, wins.
                                var result = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults(toBeUpdatedSwitchLegController.OutputNumber, originalParams, device.CheckPowerLimitsForLoadInterface)
                                                        .FirstOrDefault(result => result.DeviceModelInfo == device.ModelInfo);
                                if (result != null)
                                {
                                    // Writes the chosen interface model and quantity onto the
                                    // controller's output.
                                    device.UpdateLoadInterfaceForDevice(toBeUpdatedSwitchLegController.OutputNumber, device.ModelInfo, result.LoadInterfaceModelInfo, result.LoadInterfaceQuantity);
                                }
                                else
                                {
                                    // When no result fits the device's own model, the load is
                                    // removed from the controller instead of keeping the wrong
                                    // interface.
                                    toBeUpdatedSwitchLegController.UnassignSwitchLeg(toBeUpdatedSwitchLegController.AssignedSwitchLeg);
                                }
                            }
                        }

                        // Saving comes before the dispose below; every step in this document that
                        // edits the cache ends with this same pair.
                        Project.SaveProject(false, true);
                        Project.Fetch().Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a device with more than one controller. It recomputes solutions for all outputs
        /// together, indexed by output number. With no solutions at all, every controller with a
        /// wrong interface is unassigned. Otherwise each controller with an assigned, non-smart
        /// switch leg is either cleared to direct control, given the first usable interface, or
        /// queued for unassignment. Unassignments are collected and applied only after the loop
        /// over ChildSwitchLegControllers ends, so no switch leg is removed while the controllers
        /// are still being walked.
        /// </summary>
        private static void CorrectInterfaceForMutiSwitchLegControllerDevice(DomainDeviceBase device)
        {
            // The project is used only to filter interface models in
            // GetProjectVoltageCompatibleResult.
            Project project = Project.Fetch();
            // Parameters are read fresh here rather than taken from the caller's earlier snapshot.
            var solutions = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(device.GetDeviceParameters(), device.CheckPowerLimitsForLoadInterface);

            var loadsToUnassign = new System.Collections.Generic.List<SwitchLegController>();
            // No multi-output solution exists, so no interface can be chosen and the wrong ones
            // are simply dropped.
            if (solutions.Count==0)
            {
                //Unassign all those with wrong interface
                loadsToUnassign.AddRange(device.GetSwitchLegControllers().Where(swlc => HasWrongInterface(swlc)));
            }
            else
            {
                // Controllers with no switch leg or with a smart load are skipped even when their
                // interface is wrong, so this branch never unassigns them.
                foreach (var childSwitchLeg in device.ChildSwitchLegControllers)
                {
                    // when light with smart and not-smart load same time, we have two SwitchLegControllers. any one has wrong interface, will unassign.
                    if (childSwitchLeg.AssignedSwitchLeg==null || childSwitchLeg.AssignedSwitchLeg.IsSmartLoad) continue; 

                    // The indexer is used directly, so solutions must hold an entry for every
                    // output number reached here.
                    System.Collections.Generic.List<MultiSwitchlegLoadInterfaceCalculationResult> possibleSolutions = solutions[childSwitchLeg.OutputNumber];
                    if (HasWrongInterface(childSwitchLeg))
                    {
                        var possibleSolutionsWithProjectVoltage = GetProjectVoltageCompatibleResult(possibleSolutions, project);
                        // Nothing usable is left for this output, so its load is queued for
                        // unassignment.
                        if (possibleSolutionsWithProjectVoltage.Count == 0)
                        {
                            loadsToUnassign.Add(childSwitchLeg);
                        }
                        else if(possibleSolutionsWithProjectVoltage.Any(result => result.CanControlSwitchlegDirectly))
                        {
                            // If any usable result can control the switch leg directly, the
                            // interface is cleared with a null model and a quantity of 0, even
                            // when other results list one.
                            device.UpdateLoadInterfaceForDevice(childSwitchLeg.OutputNumber, device.ModelInfo, null, 0);
                        }
                        else
                        {
                            // Otherwise the first usable result, in calculator order, supplies the
                            // interface model and quantity.
                            device.UpdateLoadInterfaceForDevice(childSwitchLeg.OutputNumber, device.ModelInfo,
                                                                possibleSolutionsWithProjectVoltage.First().LoadInterfaceModelInfo, possibleSolutionsWithProjectVoltage.First().LoadInterfaceQuantity);
                        }                       
                    }
                    else if(childSwitchLeg.PowerBoosterModelInfo == null) //LoadInterfaceCalculator fails to update max capacity if there is no booster.
                    {
                        // when the source of SwLC already can control loads, dont disturb it.
                        if (possibleSolutions.Any(r => r.CanControlSwitchlegDirectly)) continue; 
                        
                        // For a controller without a booster, an interface is added only when
                        // usable results exist; this branch never unassigns anything.
                        var possibleSolutionsWithProjectVoltage = GetProjectVoltageCompatibleResult(possibleSolutions, project);
                        if (possibleSolutionsWithProjectVoltage.Count == 0) continue;
                        device.UpdateLoadInterfaceForDevice(childSwitchLeg.OutputNumber, device.ModelInfo,
                                                                possibleSolutionsWithProjectVoltage.First().LoadInterfaceModelInfo, possibleSolutionsWithProjectVoltage.First().LoadInterfaceQuantity);
                    }
                }
            }
            
            // Deferred unassignment; the list is empty when every controller was repaired or
            // skipped.
            loadsToUnassign.ForEach(swlc => swlc.UnassignSwitchLeg(swlc.AssignedSwitchLeg));
        }

        /// <summary>
        /// Keeps the results with no interface model, which means direct control, and the results
        /// whose interface model project.IsModelFiltered accepts, preserving their order so
        /// callers' First() still picks the calculator's earliest choice. Example: [null, A
        /// rejected, B accepted] gives [null, B].
        /// </summary>
        private static System.Collections.Generic.List<MultiSwitchlegLoadInterfaceCalculationResult> GetProjectVoltageCompatibleResult(System.Collections.Generic.List<MultiSwitchlegLoadInterfaceCalculationResult> solutionsForSwitchLegController, Project project)
        {
            System.Collections.Generic.List<MultiSwitchlegLoadInterfaceCalculationResult> suitableResult = new System.Collections.Generic.List<MultiSwitchlegLoadInterfaceCalculationResult>();
            foreach (var item in solutionsForSwitchLegController)
            {
                if(item.LoadInterfaceModelInfo == null || (item.LoadInterfaceModelInfo != null && project.IsModelFiltered(item.LoadInterfaceModelInfo)))
                {
                    suitableResult.Add(item);
                }
            }
            return suitableResult;
        }

        /// <summary>
        /// True only when a booster model is set and its Id is one of the four listed values; a
        /// controller with no booster never counts as wrong.
        /// </summary>
        private static bool HasWrongInterface(SwitchLegController swlc)
        {
            //Is there a better way? most SwLCs have two IDs, which one is used?
            return swlc.PowerBoosterModelInfo != null
                    && (swlc.PowerBoosterModelInfo.Id == 946
                    || swlc.PowerBoosterModelInfo.Id == 1397
                    || swlc.PowerBoosterModelInfo.Id == 2207
                    || swlc.PowerBoosterModelInfo.Id == 1396);
        }

        /// <summary>
        /// Returns true for three VoltageTypes values and false for every other value, including
        /// any added later.
        /// </summary>
        private static bool Is230Volts(VoltageTypes voltage)
        {
            switch(voltage)
            {
            case VoltageTypes.Voltage208_230:
            case VoltageTypes.Voltage24_240:
            case VoltageTypes.TwoHundredSeventySevenVolts:
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// Returns true for four VoltageTypes values and false for all others; Voltage120_277 is
        /// counted here and not in Is230Volts.
        /// </summary>
        private static bool Is120Volts(VoltageTypes voltage)
        {
            switch (voltage)
            {
                case VoltageTypes.Voltage100_120:
                case VoltageTypes.Voltage100_130:
                case VoltageTypes.OneHundredTwentyVolts:
                case VoltageTypes.Voltage120_277:
                    return true;
                default:
                    return false;
            }
        }
    }
}
