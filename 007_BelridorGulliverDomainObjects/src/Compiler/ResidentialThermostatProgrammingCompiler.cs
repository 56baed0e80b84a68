/*
 * Adds temporary programming to the calendar button of every thermostat for which
 * IsHWQSPalladiomThermostat holds before compile, and removes it afterwards. OnBeforeCompile finds
 * each such thermostat through the cache and takes the advanced toggle model on its button 2. It
 * clears that model's on-level preset and, for every zone control UI with an assigned zone, gives
 * the on-level and off-level assignments for that zone different HVAC command values, with the
 * other command parameters set to fixed values. OnAfterCompile calls
 * DeleteProgrammingForAllResidentialThermostat, which clears the on-level preset again and marks
 * every assignment it held as not needing transfer.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	public class ResidentialThermostatProgrammingCompiler : CompilerProcessorBase
	{
		/// <summary>
		/// Single shared instance returned by Instance; the public constructor still allows other
		/// instances to be made.
		/// </summary>
		private static readonly ResidentialThermostatProgrammingCompiler instance = new ResidentialThermostatProgrammingCompiler();

		/// <summary>
		/// Initializes a ResidentialThermostatProgrammingCompiler instance
		/// </summary>
		public ResidentialThermostatProgrammingCompiler() { }

		/// <summary>
		/// Singleton object of the ResidentialThermostatProgrammingCompiler class
		/// </summary>
		/// <returns> returns a singleton instance of the ResidentialThermostatProgrammingCompiler class</returns>
		public static ResidentialThermostatProgrammingCompiler Instance => instance;

		public override void OnAfterCompile()
		{
			DeleteProgrammingForAllResidentialThermostat();
		}

		public override void OnBeforeCompile()
		{
			// The programming is added only for product types where IsQuantumResiOrRadioRa3 holds;
			// other products compile without it.
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				foreach (IDomainObject serialRSDevice in GetAllResidentialThermostats())
				{
					if (serialRSDevice is ControlStationDevice thermostat)
					{
						AdvancedToggleProgrammingModel	advancedToggleProgrammingModel = GetCalenderButtonProgrammingModel(thermostat);
						if (advancedToggleProgrammingModel != null)
						{
							// Clearing first keeps a repeated compile from adding a second
							// assignment for the same zone.
							advancedToggleProgrammingModel.OnLevelPreset.RemoveAllPresetAssignments();

							// Control UIs with no assigned zone are skipped, so a thermostat with
							// none ends up with an empty on-level preset.
							foreach (var zoneControlUI in thermostat.ChildZoneControlUIs)
							{
								if (zoneControlUI.AssignedZone != null)
								{
									PresetAssignment onLevelPresetAssignment =
										advancedToggleProgrammingModel.OnLevelPreset.AddNewPresetAssignment(zoneControlUI.AssignedZone);
									onLevelPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.HvacCommand, 2);
									SetUnaffectedValueForAssignmentCommandParameters(onLevelPresetAssignment);

									// The code expects that adding to the on-level preset also
									// creates an off-level assignment for the same zone object;
									// First throws InvalidOperationException if none is found.
									PresetAssignment offLevelPresetAssignment = advancedToggleProgrammingModel.OffLevelPreset.GetChildPresetAssignments()
										.First(pa => ReferenceEquals(pa.AssignableObject, zoneControlUI.AssignedZone));
									offLevelPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.HvacCommand, 1);
									SetUnaffectedValueForAssignmentCommandParameters(offLevelPresetAssignment);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only for product types where IsQuantumResiOrRadioRa3 holds. The list is built before the
		/// on-level preset is cleared, so the removed assignments can still be marked as not
		/// needing transfer afterwards, and the off-level entries are marked as well.
		/// </summary>
		internal static void DeleteProgrammingForAllResidentialThermostat()
		{
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				foreach (IDomainObject serialRSDevice in GetAllResidentialThermostats())
				{
					if (serialRSDevice is ControlStationDevice thermostat)
					{
						AdvancedToggleProgrammingModel advancedToggleProgrammingModel = GetCalenderButtonProgrammingModel(thermostat);
						if (advancedToggleProgrammingModel != null)
						{
							List<PresetAssignment> toDelete = advancedToggleProgrammingModel.OnLevelPreset.ObservablePresetAssignments.ToList();
							toDelete.AddRange(advancedToggleProgrammingModel.OffLevelPreset.ObservablePresetAssignments);

							advancedToggleProgrammingModel.OnLevelPreset.RemoveAllPresetAssignments();
							toDelete.ForEach(p => p.NeedsTransfer = false);
						}
					}
				}
			}
		}

		/// <summary>
		/// First throws InvalidOperationException if the thermostat has no button numbered 2; the
		/// as-cast returns null when that button holds another programming model type, which both
		/// callers check.
		/// </summary>
		private static AdvancedToggleProgrammingModel GetCalenderButtonProgrammingModel(ControlStationDevice thermostat)
		{
			return thermostat
				.ChildButtons
				.First(button => button.ButtonNumber == 2)
				.ProgrammingModel as AdvancedToggleProgrammingModel;
		}

		private static IEnumerable<IDomainObject> GetAllResidentialThermostats()
		{
			// Loads every ControlStationDevice into the cache first so the cache query below sees
			// all of them; the cast in the filter expects every cached object of that type to be a
			// ControlStationDevice.
			CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.ControlStationDevice);
			return Cache.GetCache()
				.GetAll(ObjectType.ControlStationDevice)
				.Where(domainObject => ((ControlStationDevice)domainObject).IsHWQSPalladiomThermostat);
		}

		/// <summary>
		/// Gives the shade, wall photo sensor and time clock parameters the value 0 and the CCT and
		/// color level parameters the value 255, each with the third argument true.
		/// </summary>
		private static void SetUnaffectedValueForAssignmentCommandParameters(PresetAssignment presetAssignment)
		{
			presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.ShadeCommand, 0,
				true);
			presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.WallPhotoSensorCommand, 0,
				true);
			presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.TimeClockEnableDisableCommand, 0,
				true);
			presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.CurrentCctLevel, 255,
				true);
			presetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.CurrentColorLevel, 255,
				true);
		}
	}
}
