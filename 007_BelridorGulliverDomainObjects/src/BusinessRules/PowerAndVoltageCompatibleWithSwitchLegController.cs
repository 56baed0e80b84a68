/*
 * Checks an edit to a lighting design before it is applied, by building zone and device parameters
 * that include the pending change. It then asks the load interface, ballast interface and panel
 * calculators whether the assigned controller output can still drive the load. Property changes
 * enter through the value-set ValidateRule, which dispatches on target type and property name;
 * editing commands enter through the command ValidateRule, which dispatches on command type. Both
 * paths end in CheckCompatibilityOnFixturePropertyChanged,
 * CheckCompatibilityOfFixtureWithSwitchLeg or one of the two CheckCompatibility overloads. A
 * failure comes back as false, or as a PreValidationException with a more specific message, always
 * under LoadCapacityExceeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	/// <summary>
	/// PowerAndVoltageCompatibleWithSwitchLegController class checks whether power and voltage properties of switchleg are compatible with corresponding switchleg controller.
	/// </summary>
	class PowerAndVoltageCompatibleWithSwitchLegController : PreValidationBusinessRuleBase
	{
		#region Constructors [ALL]

		/// <summary>
		/// Initializes a new instance of the <see cref="PowerAndVoltageCompatibleWithSwitchLegController"/> class.
		/// </summary>
		/// <param name="domainObjectType">Type of the domain object.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="errorMessageStringKey">error message for business rule failure.</param>
		private PowerAndVoltageCompatibleWithSwitchLegController(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
		{
			// Every rejection this rule raises uses the LoadCapacityExceeded code set here,
			// whether it is a capacity, voltage or load type mismatch, including the ones thrown
			// as exceptions further down.
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadCapacityExceeded;
		}

		/// <summary>
		/// Creates business rule that validates upon property value set
		/// </summary>
		/// <param name="domainObjectType">Type of the domain object.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="errorMessageStringKey">error message for business rule failure.</param>
		/// <returns>instance of <see cref="PowerAndVoltageCompatibleWithSwitchLegController"/></returns>
		public static PowerAndVoltageCompatibleWithSwitchLegController Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			return new PowerAndVoltageCompatibleWithSwitchLegController(domainObjectType, propertyName, errorMessageStringKey);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PowerAndVoltageCompatibleWithSwitchLegController"/> class.
		/// </summary>
		/// <param name="domainObjectType">Type of the domain object.</param>
		/// <param name="commandType">Type of the command.</param>
		/// <param name="errorMessageStringKey">error message for business rule failure.</param>
		private PowerAndVoltageCompatibleWithSwitchLegController(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
			: base(commandType, domainObjectType, errorMessageStringKey)
		{
			// The command-based base constructor takes the command type before the domain object
			// type, the reverse of the property-based one. Failures still use the same
			// LoadCapacityExceeded code.
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadCapacityExceeded;
		}

		/// <summary>
		/// Creates the specified domain object type.
		/// </summary>
		/// <param name="domainObjectType">Type of the domain object.</param>
		/// <param name="commandType">Type of the command.</param>
		/// <param name="errorMessageStringKey">The error message string key.</param>
		/// <returns>
		/// instance of <see cref="PowerAndVoltageCompatibleWithSwitchLegController"/>
		/// </returns>
		public static PowerAndVoltageCompatibleWithSwitchLegController Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
		{
			return new PowerAndVoltageCompatibleWithSwitchLegController(domainObjectType, commandType, errorMessageStringKey);
		}

		#endregion Constructors [ALL]

		#region Methods [ALL]

		/// <summary>
		/// Validates upon property value set
		/// </summary>
		/// <param name="target">The target of the business rule validation</param>
		/// <param name="propertyValue">The new property value</param>
		/// <returns>If all validations Succeeded, return true; Otherwise, returns false</returns>
		protected override bool ValidateRule(IDomainObject target, object propertyValue)
		{
			// Rule-server support tool runs are never checked, and neither are projects whose
			// voltages are all set for demo mode; both return success before any parameters are
			// built.
			if(GulliverConfiguration.Instance.ProductType == ProductType.RuleServerSupportTool)
			{
				return true;
			}

			if(Project.IsAllVoltagesSetForDemoMode())
			{
				return true;
			}

			// For a fixture, the candidate power, voltage, load type and ballast start as the
			// fixture's current values. Only the one named by PropertyName is replaced, so the
			// calculation sees exactly one pending change on top of the stored state.
			if (target is Fixture)
			{
				var fixture = (Fixture)target;
				var newPowerToSet = fixture.FixtureWattage;
				var newVoltageToSet = fixture.Voltage;
				var newLoadTypeToSet = fixture.LoadType;
				// The current ballast is carried forward only when the fixture uses a default
				// ballast interface; otherwise null goes on as the candidate ballast.
				Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo newBallastInterfaceToSet = null;
				if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DefaultBallastInterface)
				{
					newBallastInterfaceToSet = fixture.BallastInfo;
				}

				// Fixture power is lamp wattage times lamp quantity when either factor changes.
				// For example, setting LampWattage to 32 with LampQuantity 3 gives a candidate
				// power of 96. A FixtureWattage change sets the power directly.
				if (PropertyName == "LampWattage")
				{
					newPowerToSet = Convert.ToUInt32(propertyValue) * fixture.LampQuantity;
				}
				else if (PropertyName == "LampQuantity")
				{
					newPowerToSet = fixture.LampWattage * Convert.ToUInt32(propertyValue);
				}
				else if (PropertyName == "FixtureWattage")
				{
					newPowerToSet = Convert.ToUInt32(propertyValue);
				}
				else if (PropertyName == "Voltage")
				{
					newVoltageToSet = (VoltageTypes)propertyValue;
				}
				else if (PropertyName == "LoadType")
				{
					// A new load type also replaces the ballast with BallastCalculator's default
					// for that load type, or with null when there is no default.
					newLoadTypeToSet = (LoadType)propertyValue;
					var defaultBallast = BallastCalculator.GetDefaultBallastForLoadType(newLoadTypeToSet);
					newBallastInterfaceToSet = defaultBallast?.ModelInfo;
				}
				else if (PropertyName == "FixtureLoadType" || PropertyName == "Options")
				{
					// FixtureLoadType and Options arrive as a FixtureDimension. The load type
					// derived from it is used unless it is Unknown, in which case the current load
					// type stays. The default ballast then follows whichever load type results.
					var loadTypeFromUpdatedFixtureDimension = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
					newLoadTypeToSet = loadTypeFromUpdatedFixtureDimension != LoadType.Unknown ? loadTypeFromUpdatedFixtureDimension : newLoadTypeToSet;
					var defaultBallast = BallastCalculator.GetDefaultBallastForLoadType(newLoadTypeToSet);
					newBallastInterfaceToSet = defaultBallast?.ModelInfo;
				}
				else if (PropertyName == "BallastInfo")
				{
					newBallastInterfaceToSet = (Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo)propertyValue;
				}
				else
				{
					// Other fixture properties do not change power, voltage, load type or ballast,
					// so they pass without a calculation.
					return true;
				}
				return ValidateFixture(fixture, newPowerToSet, newVoltageToSet, newLoadTypeToSet, newBallastInterfaceToSet);
			}
			else if (target is FixtureGroup && PropertyName == "LoadType")
			{
				// White-tunable groups map the group load type to separate colour and intensity
				// load types. Other groups recurse into each assigned fixture with the same value;
				// the Fixture branch reads it as a LoadType change because PropertyName stays
				// "LoadType". The first failing fixture rejects the group.
				if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
				{
					if (!ValidateWhiteTuningFixtureGroup((FixtureGroup)target, (LoadType)propertyValue))
					{
						return false;
					}
				}
				else
				{
					foreach (Fixture fixture in ((FixtureGroup)target).ObservableAssignedFixtures)
					{
						if (!ValidateRule(fixture, propertyValue))
						{
							return false;
						}
					}
				}
			}
			else if (target is SwitchLeg)
			{
				var switchLeg = (SwitchLeg)target;
				// A switchleg voltage change is checked fixture by fixture. Each fixture keeps its
				// own wattage, load type and default-interface ballast, and the first fixture that
				// fails rejects the change.
				if (PropertyName == "Voltage")
				{
					var newVoltageToSet = (VoltageTypes)propertyValue;
					foreach (FixtureAssignment fixtureAssignment in switchLeg.ChildFixtureAssignments)
					{
						Fixture fixture = fixtureAssignment.AssignedFixture;
						var newLoadTypeToSet = fixture.LoadType;
						var newBallastToSet = fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DefaultBallastInterface ? fixture.BallastInfo : null;
						if (!ValidateFixture(fixture, fixture.FixtureWattage, newVoltageToSet, newLoadTypeToSet, newBallastToSet))
						{
							return false;
						}
					}
				}
				else if (PropertyName == "Feed" && propertyValue != null)
				{
					ZoneParameters zoneParameters = switchLeg.GetZoneParameters();
					zoneParameters.Feed = propertyValue.ToString();
                
					SwitchLegController switchLegController = switchLeg.GetSwitchLegController();
					if (switchLegController != null)
					{
						DomainDeviceBase device = (DomainDeviceBase)switchLegController.BelridorParent;
						if (!device.IsAutoGeneratedBallast && device.GetSwitchLegControllers().Count > 1)
						{
							DeviceParameters deviceParameters = device.GetDeviceParameters();
							deviceParameters.DeviceProperties[switchLegController.OutputNumber] = zoneParameters;

							return CheckCompatibility(deviceParameters, device.CheckPowerLimitsForLoadInterface);
						}
					}
				}
			}
			else if (target is Zone)
			{
				// A null value assigns nothing, so the zone accepts it. LoadType and
				// AssignedFixture changes are checked across the zone's switchlegs; other zone
				// properties fall through to success.
				if (propertyValue == null)
				{
					return true;
				}

				var zone = (Zone)target;
				switch (PropertyName)
				{
					case "LoadType":
						var newLoadTypeToSet = (LoadType)propertyValue;
						return CheckCompatibilityOnLoadTypeChangeForZone(zone, newLoadTypeToSet);
					case "AssignedFixture":
						var changedFixture = (Fixture)propertyValue;
						return CheckCompatibilityOnFixtureChangeForZone(zone, changedFixture);
				}
			}
			else if (target is FixtureAssignment)
			{
				var fixtureAssignment = (FixtureAssignment)target;
				// Clearing the assigned fixture removes load and is accepted. A new
				// NumberOfFixtures rebuilds the parent switchleg's fixture list, replacing the
				// count for this assignment only and keeping the fixture's current wattage and
				// load type.
				if(PropertyName == "AssignedFixture" && propertyValue == null)
				{
					return true;
				}

				if(PropertyName == "NumberOfFixtures")
				{
					Fixture fixture = fixtureAssignment.AssignedFixture;
					var zoneParams = ((SwitchLeg)fixtureAssignment.BelridorParent).GetZoneParameters();
					zoneParams.FixtureParameters = GetFixtureParameters(fixtureAssignment, fixture.FixtureWattage, fixture.LoadType, Convert.ToUInt32(propertyValue));
					return CheckCompatibilityOnFixturePropertyChanged(zoneParams, (SwitchLeg)fixtureAssignment.BelridorParent);
				}
				else if (PropertyName == "AssignedFixture")
				{
					// Assigning a different fixture puts its power and boost into this
					// assignment's entry. The switchleg parameters also take the new fixture's
					// load type, ballast and voltage before the check.
					var fixture = (Fixture)propertyValue;
					var zoneParams = CreateZoneParametersForChangedFixture(fixture, fixtureAssignment);
					return CheckCompatibilityOfFixtureWithSwitchLeg(zoneParams, fixtureAssignment, fixture);
				}
			}
			else if (target is LoadTypeValues)
			{
				// Changing a load type's boost or power factor re-checks every switchleg of that
				// load type in the project. boostVal is a multiplier: a BoostPercentage of 20
				// gives 1.2. A PowerFactor of 0.8 gives round((1 / 0.8 - 1) * 100) = 25, so
				// boostVal becomes 1.25.
				var loadTypeValues = (LoadTypeValues)target;
				double boostVal = 1;

				if (PropertyName == "BoostPercentage")
				{
					var boostPercentage = Convert.ToDouble(propertyValue);
					boostVal = 1 + (boostPercentage / 100);
				}
				else if (PropertyName == "PowerFactor")
				{
					var powerFactor = Math.Round((1 / Convert.ToDouble(propertyValue) - 1) * 100);
					boostVal = 1 + (powerFactor / 100);
				}
				else
				{
					return true;
				}

				// The cache loader is asked for every zone before the zone cache is enumerated
				// below.
				DomainObjects.CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Zone);

				var belridorZones = Cache.GetCache().GetAll(ObjectType.Zone);
				foreach (Zone aZone in belridorZones)
				{
					// A zone whose first switchleg carries a CCO load type is skipped as a whole.
					if (aZone.GetAssignedSwitchLegs().Any() && !aZone.GetAssignedSwitchLegs().First().LoadType.IsCCOLoadType())
					{
						foreach (var switchleg in aZone.GetAssignedSwitchLegs())
						{
							// Non-smart switchlegs with a controller output are handled here.
							// Outputs on 277 V device models are skipped. The rest are
							// recalculated with the boost applied only to fixtures of the changed
							// load type, and the first incompatible output rejects the change.
							if (!switchleg.IsSmartLoad && switchleg.SwitchLegControllerAssignedTo != null && switchleg.LoadType == loadTypeValues.LoadType)
							{
								var device = (DomainDeviceBase)switchleg.SwitchLegControllerAssignedTo.BelridorParent;
								if (device.ModelInfo.VoltageTypes == VoltageTypes.TwoHundredSeventySevenVolts)
								{
									continue;
								}
                                
								var zoneParameters = switchleg.GetZoneParameters();
								zoneParameters.FixtureParameters = GetFixtureParameters(switchleg, loadTypeValues.LoadType, boostVal);
								if (CheckCompatibility(device, switchleg, null, switchleg.SwitchLegControllerAssignedTo, zoneParameters, null, null))
								{
									continue;
								}
								return false;
							}
							else if (switchleg.IsSmartLoad && switchleg.LoadType == loadTypeValues.LoadType)
							{
								// Smart-load switchlegs are judged by a ballast interface, taken
								// from the switchleg or else from its first assignment's fixture.
								// The wattage limits below apply only when
								// CheckAnyBallastInterfaceAvailable finds no compatible interface
								// for the new parameters.
								var zoneParameters = switchleg.GetZoneParameters();
								zoneParameters.FixtureParameters = GetFixtureParameters(switchleg, loadTypeValues.LoadType, boostVal);

								var ballastInterface = switchleg.BallastInterface ?? switchleg.ObservableFixtureAssignments[0].AssignedFixture.BallastInterface;
								if (ballastInterface != null && !CheckAnyBallastInterfaceAvailable(switchleg, zoneParameters))
								{
									var totalWattage = zoneParameters.TotalWattage;

									// The load passes when its total wattage lies between the
									// interface's minimum and maximum at the zone voltage and
									// power unit type, or when it is zero. For example, with a
									// range of 10 to 100, totals of 0 and 50 pass, while 5 and 120
									// fail.
									if (!(totalWattage > ballastInterface.GetMaximumPower(zoneParameters.Voltage, zoneParameters.PowerUnitType)
										|| totalWattage < ballastInterface.GetMinimumPower(zoneParameters.Voltage, zoneParameters.PowerUnitType) && totalWattage != 0))
									{
										continue;
									}
									// A switchleg with no zonable controller is reported through
									// the unused-output message as an exception instead of
									// returning false.
									if (switchleg.ZonableControllerAssignedTo == null)
									{
										throw new PreValidationException(
											I18NStringKey.OutputMarkedUnusedForBallastInterfaceSwitchleg, BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
									}
									return false;
								}
							}
						}
					}
				}
			}

			// Targets and properties not handled above, and branches whose checks all passed, end
			// here as valid.
			return true;
		}

		/// <summary>
		/// Splits a white-tuning group change into its colour and intensity load types.
		/// Colour-temperature fixtures are validated with the first and intensity fixtures with the
		/// second, both through the Fixture branch of ValidateRule. Intensity fixtures are checked
		/// only if every colour fixture passes. An empty subset passes, because All is true for no
		/// elements.
		/// </summary>
		private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
		{
			LoadType colorTuningLoadType;
			LoadType intensityLoadType;
			var validateFixtureResult = true;
            
			FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);
			validateFixtureResult = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => ValidateRule(fixture, colorTuningLoadType));
			if (validateFixtureResult)
			{
				validateFixtureResult = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => ValidateRule(fixture, intensityLoadType));
			}

			return validateFixtureResult;
		}
		
		/// <summary>
		/// Checks one fixture on every switchleg output it is assigned to, using the given power,
		/// voltage, load type and ballast. The first output that cannot carry them returns false;
		/// panel and mixed-voltage conflicts throw instead. A fixture with no switchleg
		/// assignments, or whose switchlegs have no controller, passes.
		/// </summary>
		private bool ValidateFixture(Fixture fixture, uint powerToSet, VoltageTypes voltageToSet, LoadType loadTypeToSet, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInfoToSet)
		{
			bool isValid = true;
			foreach (var fixtureAssignment in fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
			{
				FixtureAssignment fA = fixtureAssignment;
				if (fA.AssignedFixture != null && fA.AssignedFixture.Equals(fixture))
				{
					var switchLeg = fA.BelridorParent as SwitchLeg;
					// During a load type change on a switchleg with several assignments, an
					// Unknown voltage is replaced by the voltage of the switchleg's first assigned
					// fixture. Because the parameter itself is reassigned, that voltage also
					// applies to later switchlegs in the loop.
					if (voltageToSet == VoltageTypes.Unknown && switchLeg.ObservableFixtureAssignments.Count > 1 && loadTypeToSet != fixture.LoadType)
					{
						voltageToSet = switchLeg.ObservableFixtureAssignments[0].AssignedFixture.Voltage;
					}
					var switchLegController = switchLeg.GetSwitchLegController();
					if (switchLegController != null)
					{
						DomainDeviceBase device = (DomainDeviceBase)switchLegController.BelridorParent;
						// Voltage-specific checks run only when the voltage actually changes and
						// the configured product type passes the product check used here.
						if (voltageToSet != fixture.Voltage && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
						{
							if(IsPanelVoltageIncompatible(device, voltageToSet))
							{
								throw new PreValidationException(I18NStringKey.IncompatiblePanelVoltage, BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
							}

							// On a device that only takes loads of one voltage, every other
							// fixture already on the device must have the new voltage. The fixture
							// being changed is left out of the comparison, so it cannot conflict
							// with its own old voltage.
							if (device.SupportsLoadsOfSameVoltage())
							{
								var switchLegsAssignedToDevice = device.GetAssignedSwitchLegs().SelectMany(swl => swl.AssignedFixture).Where(f => fixture != f);
								if (switchLegsAssignedToDevice.Any())
								{
									if (switchLegsAssignedToDevice.Any(f => f.Voltage != voltageToSet))
									{
										throw new PreValidationException(I18NStringKey.MultiExclusiveAndSingleExclusiveLoads, BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
									}
								}
							}
						}

						// The candidate zone parameters combine the new voltage and load type, the
						// new power for this assignment at its current count, and the candidate
						// ballast, which may be null.
						ZoneParameters zoneParameters = switchLeg.GetZoneParameters(voltageToSet, loadTypeToSet);
						zoneParameters.FixtureParameters = GetFixtureParameters(fA, powerToSet, loadTypeToSet, fA.NumberOfFixtures);
						zoneParameters.BallastInfo = ballastInfoToSet;
						var switchLegToBeSet = (SwitchLeg)fA.BelridorParent;
						if (!CheckCompatibilityOnFixturePropertyChanged(zoneParameters, switchLegToBeSet, fA.AssignedFixture))
						{
							return false;
						}
					}
				}
			}
			return isValid;
		}

		/// <summary>
		/// Checks whether any ballast interface is available for the switchleg
		/// </summary>
		/// <param name="switchLeg"></param>
		/// <param name="zoneParameters"></param>
		/// <returns></returns>
		private bool CheckAnyBallastInterfaceAvailable(SwitchLeg switchLeg, ZoneParameters zoneParameters)
		{
			// True only when the switchleg already has a ballast interface and the interface data
			// manager finds at least one compatible result for the candidate parameters.
			return switchLeg.BallastInterface != null && BallastInterfaceDataManager.Instance.GetCompatibleBallastInterfaceResults(zoneParameters).Any();
		}

		/// <summary>
		/// Get the fixture parameters from fixture assignments in switchleg
		/// </summary>
		/// <param name="switchLeg"> switchleg to be considered</param>
		/// <returns>fixture parameters</returns>
		private List<FixtureParameters> GetFixtureParameters(SwitchLeg switchLeg, LoadType loadType, double loadBoost)
		{
			// Copies every assignment's fixture parameters. LoadBoostPercentage is set to the
			// given multiplier only for fixtures of the given load type; all others keep their own
			// boost.
			var fixtureParameters = new List<FixtureParameters>();
			foreach (var fixtureAssignment in switchLeg.GetFixtureAssignments())
			{
				var parameter = fixtureAssignment.GetFixtureParameters();
				if (fixtureAssignment.AssignedFixture.LoadType.Equals(loadType))
				{
					parameter.LoadBoostPercentage = loadBoost;
				}
				fixtureParameters.Add(parameter);
			}
			return fixtureParameters;
		}

		/// <summary>
		/// Get the fixture parameters from fixture assignments in switchleg
		/// </summary>
		/// <param name="switchLeg"> switchleg to be considered</param>
		/// <returns>fixture parameters</returns>
		private List<FixtureParameters> GetFixtureParameters(FixtureAssignment loadedFixtureAssignment, uint powerToSet, LoadType loadTypeToSet, uint numberOfFixToSet)
		{
			// Rebuilds the full fixture list of the assignment's parent switchleg. Power, count
			// and the load type's boost are replaced only on the given assignment, so sibling
			// assignments still count toward the switchleg total.
			var fixtureParameters = new List<FixtureParameters>();
			SwitchLeg switchLeg = (SwitchLeg)loadedFixtureAssignment.BelridorParent;
			foreach (var fixtureAssignment in switchLeg.GetFixtureAssignments())
			{
				var parameter = fixtureAssignment.GetFixtureParameters();
				if (loadedFixtureAssignment.Equals(fixtureAssignment))
				{
					parameter.FixturePower = powerToSet;
					parameter.NumberOfFixtures = numberOfFixToSet;
					parameter.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(loadTypeToSet);
				}
				fixtureParameters.Add(parameter);
			}
			return fixtureParameters;
		}

		/// <summary>
		/// Given the zone, checks for compatibility when all assigned fixtures in the zone are replaced with corresponding new fixture.
		/// </summary>
		/// <param name="zone">The zone</param>
		/// <param name="changedFixture">The fixture to which the present assigned fixture needs to be changed to</param>
		/// <returns>true if all the fixtures are compatible and can be replaced</returns>
		private bool CheckCompatibilityOnFixtureChangeForZone(Zone zone, Fixture changedFixture)
		{
			// A zone with several switchlegs may have them deleted when the fixture changes from
			// smart to non-smart. In that case only the first switchleg is checked, carrying the
			// zone's total fixture quantity. Otherwise each switchleg is checked with the new
			// fixture at its own total, and the first incompatible one returns false.
			var isValid = true;
			uint newFixtureQty = 0;
			var switchLegs = zone.GetAssignedSwitchLegs().ToList();
			if (switchLegs.Count > 1 && zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchLegs, changedFixture))
			{
				newFixtureQty = zone.TotalFixtureQuantity;
				switchLegs = new List<SwitchLeg>() {switchLegs[0]};
			}

			foreach (var switchLeg in switchLegs)
			{
				// The first fixture assignment stands for the switchleg;
				// CreateZoneParametersForReplaceFixture collapses the switchleg's load into a
				// single entry for the new fixture.
				var switchLegFixtAssignment = switchLeg.GetFixtureAssignments()[0];
				var zoneParameters = CreateZoneParametersForReplaceFixture(switchLegFixtAssignment, changedFixture, newFixtureQty);
                
				if (!CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchLegFixtAssignment, changedFixture))
				{
					return false;
				}
			}
			return isValid;
		}

		/// <summary>
		/// Check whether new LoadType satisfies Voltage criteria with assigned devices and fixture to the assigned switchlegs in the zone.
		/// </summary>
		/// <param name="zone">The zone</param>
		/// <param name="newLoadTypeToSet">New LoadType to be verified</param>
		/// <returns></returns>
		private bool CheckCompatibilityOnLoadTypeChangeForZone(Zone zone, LoadType newLoadTypeToSet)
		{
			// The switchleg reduction works as for a fixture change. Each switchleg's parameters
			// take the new load type, its default ballast and that load type's boost. A collapsed
			// zone gets one entry with the zone's total quantity; otherwise every assignment keeps
			// its own count and power.
			var isValid = true;
			uint newFixtureQty = 0;
			var switchLegs = zone.GetAssignedSwitchLegs().ToList();
			if (switchLegs.Count > 1 && zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchLegs, newLoadTypeToSet))
			{
				newFixtureQty = zone.TotalFixtureQuantity;
				switchLegs = new List<SwitchLeg>() { switchLegs[0] };
			}
			foreach (var switchLeg in switchLegs)
			{
				var zoneParameters = switchLeg.GetZoneParameters();
				zoneParameters.LoadType = newLoadTypeToSet;
				var defaultBallast = BallastCalculator.GetDefaultBallastForLoadType(newLoadTypeToSet);
				zoneParameters.BallastInfo = defaultBallast?.ModelInfo;
				if (newFixtureQty > 0)
				{
					var fixtureParameter = switchLeg.GetFixtureAssignments()[0].GetFixtureParameters();
					fixtureParameter.NumberOfFixtures = newFixtureQty;
					fixtureParameter.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(newLoadTypeToSet);
					zoneParameters.FixtureParameters = new List<FixtureParameters>() { fixtureParameter };
				}
				else
				{
					var fixtureParameters = new List<FixtureParameters>();
					foreach (var fixSwl in switchLeg.GetFixtureAssignments())
					{
						var fixtureParameter = fixSwl.GetFixtureParameters();
						fixtureParameter.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(newLoadTypeToSet);
						fixtureParameters.Add(fixtureParameter);
					}
					zoneParameters.FixtureParameters = fixtureParameters;
				}
                
				// Passing a null fixture means no different fixture replaces the assigned one, so
				// only the switchleg's new parameters are judged.
				if (!CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchLeg.GetFixtureAssignments()[0], null))
				{
					return false;
				}
			}
			return isValid;
		}

		/// <summary>
		/// Validates whether to calculate power interface when changing device model type when device is checking load class
		/// </summary>
		/// <param name="zoneParameters">zone parameters</param>
		/// <param name="device">the device</param>
		/// <returns>true or false accordingly</returns>
		private static bool ValidForPowerInterfaceCalculations(ZoneParameters zoneParameters, DomainDeviceBase device)
		{
			// True only when all of these hold: the device model is not a 277 V one; the load is
			// not smart, or its ballast has no enclosure device info, or the device sits in a
			// TVM-capable enclosure with a DALI load; the load is not CCO; and the model is not
			// the 230 V thermostat. When it is false, callers skip the calculation and accept the
			// change.
			var enclosure = device.BelridorParent as Enclosure;
			var validForPanel = enclosure != null && enclosure.IsTVMSupported && zoneParameters.LoadType.IsDALI();
			if (device.ModelInfo.VoltageTypes != VoltageTypes.TwoHundredSeventySevenVolts && (!zoneParameters.LoadType.IsSmartLoadType() || (zoneParameters.BallastInfo != null && zoneParameters.BallastInfo.EnclosureDeviceInfo == null) || validForPanel)
				&& !zoneParameters.LoadType.IsCCOLoadType() && !device.ModelInfo.IsTwoThirtyVoltsThermostat)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Validates upon Command execution
		/// </summary>
		/// <param name="command">The command whose execution needs validation</param>
		/// <param name="target">The target of the command</param>
		/// <returns>If all validations Succeeded, return true; Otherwise, returns false</returns>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			// Same early exits as the property path: the rule-server support tool and all-voltages
			// demo mode are never checked.
			if(GulliverConfiguration.Instance.ProductType == ProductType.RuleServerSupportTool)
			{
				return true;
			}

			if(Project.IsAllVoltagesSetForDemoMode())
			{
				return true;
			}

			// device and zoneParameters are scratch variables that each command branch reassigns
			// before its check.
			DomainDeviceBase device = null;
			ZoneParameters zoneParameters = new ZoneParameters();
			if (command is AssignItemCommand)
			{
				var assignItemCommand = (AssignItemCommand)command;
				// Commands that do not ask for full pre-validation pass unchecked, while an
				// assignment with no child always fails.
				if (!assignItemCommand.PreValidateAllRules)
				{
					return true;
				}
				if (assignItemCommand.Child == null)
				{
					return false;
				}
                
				if (target is SwitchLegController)
				{
					if (assignItemCommand.Child is SwitchLeg)
					{
						var switchLeg = (SwitchLeg)assignItemCommand.Child;
						var switchLegController = (SwitchLegController) target;
						device = (DomainDeviceBase)switchLegController.BelridorParent;
                        
						if (device == null || switchLegController == null)
						{
							return false;
						}
						// A device inside an enclosure of the type tested here is accepted without
						// calculation.
						if (device.ModelInfo.EnclosureInfo != null && device.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Tempus)
						{
							return true;
						}
                        
						// If the target output already holds a switchleg, that switchleg's zone is
						// passed on as the existing zone, which CheckCompatibility uses for its
						// ballast-link fallback.
						Zone checkedZone = null;
						if (switchLegController.AssignedSwitchLeg != null)
						{
							checkedZone = switchLegController.AssignedSwitchLeg.AssociatedZone;
						}

						zoneParameters = switchLeg.GetZoneParameters();

						// When the power interface calculation does not apply, this branch falls
						// through to the final success. A DALI load gets a zero-power fixture
						// entry before the check.
						if (ValidForPowerInterfaceCalculations(zoneParameters, device))
						{
							if (zoneParameters.LoadType.IsDALI())
							{
								zoneParameters.FixtureParameters = GetFixtureParametersForDaliLoad(switchLeg);
							}
							return CheckCompatibility(device, switchLeg, checkedZone, switchLegController, zoneParameters, command, null);
						}
					}
					else
					{
						// Assigning anything other than a switchleg to an output is not checked by
						// this rule.
						return true;
					}
				}
				else if (target is Zone)
				{
					if (assignItemCommand.Child is ZoneControlUI)
					{
						var zoneControlUi = (ZoneControlUI)assignItemCommand.Child;
						var zone = (Zone)target;
						device = (DomainDeviceBase)zoneControlUi.BelridorParent;
                        
						if (device == null)
						{
							return false;
						}
						// A zone whose first switchleg is null fails outright. Otherwise the check
						// runs only for a local zone control UI that has a controller output, a
						// zone whose first switchleg is neither smart nor CCO, and a device model
						// that is not 277 V.
						if (zone.GetAssignedSwitchLegs().Any() && zone.GetAssignedSwitchLegs().First() == null)
						{
							return false;
						}

						if (!zoneControlUi.IsRemoteZone && zoneControlUi.AssociatedSwitchLegController != null && zone.GetAssignedSwitchLegs().Any() && !zone.GetAssignedSwitchLegs().First().LoadType.IsSmartLoadType() && !zone.GetAssignedSwitchLegs().First().LoadType.IsCCOLoadType() && device.ModelInfo.VoltageTypes != VoltageTypes.TwoHundredSeventySevenVolts)
						{
							// The zone's first switchleg stands for the whole zone in this check.
							zoneParameters = zone.GetAssignedSwitchLegs().First().GetZoneParameters();
							return CheckCompatibility(device, zone.GetAssignedSwitchLegs().First(), zoneControlUi.AssignedZone, zoneControlUi.AssociatedSwitchLegController, zoneParameters, command, null);
						}
					}
					return true;
				}
				else if (target is Fixture)
				{
					// Assigning a fixture into a switchleg assignment checks the switchleg with
					// that fixture's power, load type, ballast and voltage in place of the
					// assignment's.
					var switchLegFixtureAssignment = assignItemCommand.Child as SwitchLegFixtureAssignment;
					var fixture = (Fixture)target;
					if (switchLegFixtureAssignment != null)
					{
						zoneParameters = CreateZoneParametersForChangedFixture(fixture, switchLegFixtureAssignment);
						return CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchLegFixtureAssignment, fixture);
					}
				}
			}
			else if (command is ChangeModelInfoForDeviceCommand)
			{
				var changeModelInfo = (ChangeModelInfoForDeviceCommand)command;

				// A model change on an enclosure device that has outputs and is not a shade device
				// is simulated. The new model goes into the device parameters, and each existing
				// load is placed on the matching output of that model.
				if (target is EnclosureDevice && ((EnclosureDevice)target).ChildSwitchLegControllers.Count > 0 && !((EnclosureDevice)target).IsShadeEnclosureDevice())
				{
					device = (EnclosureDevice)target;
					var project = Project.Fetch();
					var deviceParameters = device.GetDeviceParameters();
					deviceParameters.DeviceModelInfo = changeModelInfo.NewModelInfo;
					// The device voltage becomes the location's most common voltage when the new
					// model supports it, and the project's alternate voltage otherwise.
					if (changeModelInfo.NewModelInfo.VoltageTypeList.Contains(project.SelectedLocationMostCommonVoltage))
					{
						deviceParameters.DeviceVoltage = project.SelectedLocationMostCommonVoltage;
					}
					else
					{
						deviceParameters.DeviceVoltage = project.AlternateVoltage;
					}
					deviceParameters.DeviceSupportedVoltages = changeModelInfo.NewModelInfo.VoltageTypeList.ToList();
					// Existing output entries are cleared, so only loads that land on an output of
					// the new model are counted.
					deviceParameters.DeviceProperties.Clear();

					// Controller infos are taken in order of their first output number. Each one
					// walks its NumberOfSwitchLegControllers output numbers upward from its first.
					// Where the current device has a controller with a switchleg at that number,
					// the switchleg's zone parameters are copied in; other outputs are left empty.
					List<SwitchLegControllerInfo> switchLegControllerInfoList = changeModelInfo.NewModelInfo.SwitchLegControllerInfoList.OrderBy(p => p.OutputNumberOfFirstSwitchLegController).ToList();
					foreach (SwitchLegControllerInfo slcInfo in switchLegControllerInfoList)
					{
						uint outputNumber = slcInfo.OutputNumberOfFirstSwitchLegController;
						while (outputNumber < slcInfo.OutputNumberOfFirstSwitchLegController + slcInfo.NumberOfSwitchLegControllers)
						{
							var slcController = device.ChildSwitchLegControllers.FirstOrDefault(p => p.OutputNumber == outputNumber);
							if (slcController != null && slcController.AssignedSwitchLeg != null)
							{
								zoneParameters = slcController.AssignedSwitchLeg.GetZoneParameters();
								if (zoneParameters.LoadType.IsDALI())
								{
									zoneParameters.FixtureParameters = GetFixtureParametersForDaliLoad(slcController.AssignedSwitchLeg);
								}
								deviceParameters.DeviceProperties[(ushort)outputNumber] = zoneParameters;
							}
							outputNumber++;
						}
					}

					// A new model with exactly one output passes if no load was carried over, if
					// that output supports only 277 V, or if the single-output calculator offers
					// at least one result. Models with more outputs go through the multi-output
					// check instead.
					if (switchLegControllerInfoList.Sum(slcInfo => (int)slcInfo.NumberOfSwitchLegControllers) == 1)
					{
						if (!deviceParameters.DeviceProperties.Any() || switchLegControllerInfoList.First().VoltageTypeList.All(voltage => voltage == VoltageTypes.TwoHundredSeventySevenVolts) || LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults((ushort)switchLegControllerInfoList[0].OutputNumberOfFirstSwitchLegController, deviceParameters, true).Count > 0)
						{
							return true;
						}
						return false;
					}

					return CheckCompatibility(deviceParameters, device.CheckPowerLimitsForLoadInterface);
				}
			}
			else if (command is AssignToLinkCommand)
			{
				var assignToLinkCommand = command as AssignToLinkCommand;
				// Linking is checked only when the command asks for full pre-validation.
				if(!assignToLinkCommand.PreValidateAllRules)
				{
					return true;
				}

				var targetSwitchLeg = target as SwitchLeg;
				var targetZone = target as Zone;

				if (targetZone != null)
				{
					// AddressOnLink is a 1-based position among the link's non-shade zones. For
					// example, address 3 picks the zone at index 2 when at least three exist. An
					// address of zero or beyond the list leaves the occupied zone null.
					var addressInt = Convert.ToInt32(assignToLinkCommand.AddressOnLink);
					Zone emptyZone = null;
					var assignedZones = assignToLinkCommand.Link.GetAssignedNonShadeZones();
					if (addressInt > 0 && assignedZones != null && assignedZones.Count >= addressInt)
					{
						emptyZone = assignedZones[addressInt - 1];
					}
					// A zone whose first switchleg is neither smart nor CCO fails when the ballast
					// interface data manager returns no results for placing it on the link.
					if (!targetZone.GetAssignedSwitchLegs().First().IsSmartLoad && !targetZone.GetAssignedSwitchLegs().First().LoadType.IsCCOLoadType() && BallastInterfaceDataManager.Instance.GetBallastInterfaceResults(targetZone, emptyZone, ((AssignToLinkCommand)command).Link, true).Count <= 0)
					{
						return false;
					}
				}
				else if (targetSwitchLeg != null && !targetSwitchLeg.IsSmartLoad && targetSwitchLeg.LoadType.SupportsBallastInterfaces())
				{
					// A non-smart switchleg whose load type supports ballast interfaces needs at
					// least one ballast interface result of its own. Other link targets pass.
					if (targetSwitchLeg.GetBallastInterfaceResults().Count > 0)
					{
						return true;
					}
					return false;
				}
			}
			else if (command is AssignFixtureGroupCommand)
			{
				var assignFixtureGroupCommand = (AssignFixtureGroupCommand) command;
				if (target is SwitchLegGroup)
				{
					var switchLegGroup = (SwitchLegGroup) target;
					// Only a single fixture dropped on a switchleg group is checked. The group's
					// first switchleg has all its assignments switched to that fixture, and its
					// first assignment is passed as the one being replaced.
					if (!(assignFixtureGroupCommand.Child is FixtureGroup) && assignFixtureGroupCommand.Child is Fixture)
					{
						var switchleg = switchLegGroup.GetAssociatedSwitchLegs()[0];
						var changedFixture = (Fixture)assignFixtureGroupCommand.Child;
						zoneParameters = CreateZoneParametersForChangedFixture(changedFixture, switchleg.GetFixtureAssignments().ToArray());
						return CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchleg.ChildFixtureAssignments[0], changedFixture);
					}
				}
			}
			else if (command is UpdateAssignedFixtureCommand)
			{
				var updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
				// A null new fixture object, or a fixture group, is not checked.
				if (updateAssignedFixtureCommand.NewFixtureObject == null || updateAssignedFixtureCommand.NewFixtureObject is FixtureGroup)
				{
					return true;
				}
				var targetZone = (Zone)target;
				var changedFixture = (Fixture)updateAssignedFixtureCommand.NewFixtureObject;

				// Replacing the fixture across the whole zone uses the zone check. Otherwise the
				// first assignment belonging to a basic fixture group decides, with that group's
				// first switchleg fully switched to the new fixture.
				if (updateAssignedFixtureCommand.IsCompleteZoneSelectedForReplacement)
				{
					return CheckCompatibilityOnFixtureChangeForZone(targetZone, changedFixture);
				}
				foreach (var switchLegGroup in updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.SelectMany(fa => fa.AssociatedSwitchLegGroups))
				{
					if (switchLegGroup.AssociatedFixtureGroup.FixtureGroupType == FixtureGroupType.Basic)
					{

						var switchleg = switchLegGroup.GetAssociatedSwitchLegs()[0];
						zoneParameters = CreateZoneParametersForChangedFixture(changedFixture, switchleg.GetFixtureAssignments().ToArray());
						return CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchleg.GetFixtureAssignments()[0], changedFixture);
					}
				}
                
				// Assignments without switchleg groups are grouped by switchleg. Only their
				// selected graphical items are replaced, and the result for the first switchleg
				// decides the command.
				var switchleggroupassignments = updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.Where(fa => !fa.AssociatedSwitchLegGroups.Any());

				var graphicalSFixtureAssignmentsToUpdate = updateAssignedFixtureCommand.GraphicalObjectsToUpdate.OfType<GraphicalFixtureAssignment>().Where(gfa => gfa.AssociatedDomainObject is SwitchLegFixtureAssignment).ToList();
				foreach (var switchLegGroup in switchleggroupassignments.GroupBy(fa => (SwitchLeg)fa.BelridorParent))
				{
					zoneParameters = CreateZoneParametersForChangedFixture(changedFixture, graphicalSFixtureAssignmentsToUpdate, switchLegGroup.ToList());
					return CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchLegGroup.First(), changedFixture);
				}
			}
			else if (command is UpdateMultiZoneFixtureAssignmentCommand)
			{
				var updateCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
				// Each switchleg can receive a different fixture from GetNewFixture. Switchlegs
				// without one are skipped, and the first incompatible switchleg rejects the
				// command.
				if(updateCommand.NewFixtureObject == null)
				{
					return true;
				}                

				foreach (var switchLegGroup in updateCommand.FixtureAssignmentsToUpdate.GroupBy(fa => (SwitchLeg)fa.BelridorParent))
				{
					var changedFixture = updateCommand.GetNewFixture(switchLegGroup.Key);
					if (changedFixture != null)
					{
						zoneParameters = CreateZoneParametersForChangedFixture(changedFixture, switchLegGroup.ToArray());
						if(!CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchLegGroup.First(), changedFixture))
						{
							return false;
						}
					}
				}
			}
			else if (command is AddNewGraphicalFixtureAssignmentCommand)
			{
				// One fixture is being drawn. If it matches the assignment's fixture, that
				// assignment's count rises by one, for example from 4 to 5. Otherwise a separate
				// one-fixture entry with the new fixture's power and boost is added to the
				// switchleg's parameters.
				var addNewGraphicalFACommand = (AddNewGraphicalFixtureAssignmentCommand) command;
				var newFixtureAssignment = addNewGraphicalFACommand.FixtureAssignment;
				if (newFixtureAssignment != null)
				{
					zoneParameters = ((SwitchLeg)newFixtureAssignment.BelridorParent).GetZoneParameters();
					if (addNewGraphicalFACommand.FixtureAssignment.AssignedFixture.Equals(addNewGraphicalFACommand.Fixture))
					{
						var numberOfFixToSet = newFixtureAssignment.NumberOfFixtures + 1;
						zoneParameters.FixtureParameters = GetFixtureParameters(newFixtureAssignment, newFixtureAssignment.AssignedFixture.FixtureWattage, newFixtureAssignment.AssignedFixture.LoadType, numberOfFixToSet);
					}
					else
					{
						var newFixtParams = new FixtureParameters();
						newFixtParams.FixturePower = addNewGraphicalFACommand.Fixture.FixtureWattage;
						newFixtParams.NumberOfFixtures = 1;
						newFixtParams.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(addNewGraphicalFACommand.Fixture.LoadType);
						zoneParameters.FixtureParameters.Add(newFixtParams);
					}

					var switchLeg = (SwitchLeg)newFixtureAssignment.BelridorParent;
					return CheckCompatibilityOnFixturePropertyChanged(zoneParameters, switchLeg);
				}
			}
			else if (command is AddNewGraphicalSwitchLegGroupCommand)
			{
				var addNewSwitchlegGroupCommand = (AddNewGraphicalSwitchLegGroupCommand)command;
				// The new switchleg group is the third element of the command parameters. Every
				// switchleg in it that allows more than one fixture is checked with each
				// assignment raised by one fixture, one assignment at a time, and any failure
				// rejects the group.
				var newSwitchLegGroup = (SwitchLegGroup)((object[])addNewSwitchlegGroupCommand.CommandParameters)[2];
				if (newSwitchLegGroup != null)
				{
					var switchLegs = newSwitchLegGroup.GetAssociatedSwitchLegs().Where(swl => !swl.CanAllowSingleFixtureOnly);
					foreach (var switchLeg in switchLegs)
					{
						zoneParameters = switchLeg.GetZoneParameters();
						foreach (var fixtureAssignment in switchLeg.GetFixtureAssignments())
						{
							var fixtureParameters = fixtureAssignment.NumberOfFixtures + 1;
							zoneParameters.FixtureParameters = GetFixtureParameters(fixtureAssignment, fixtureAssignment.AssignedFixture.FixtureWattage, fixtureAssignment.AssignedFixture.LoadType, fixtureParameters);

							if (!CheckCompatibilityOnFixturePropertyChanged(zoneParameters, switchLeg))
							{
								return false;
							}
						}
					}
				}
				return true;
			}
			else if (command is SplitFixtureAssignmentCommand)
			{
				var splitCommand = (SplitFixtureAssignmentCommand)command;
				// Split items are grouped by their domain assignment; the switchleg is the first
				// command parameter. Each assignment loses as many fixtures as items split off it,
				// for example 5 fixtures with 2 split leaves 3. The remaining load is then checked
				// on the switchleg.
				var splitAssignments = splitCommand.GraphicalFixtureAssignmentsToSplit.GroupBy(ga => ga.AssociatedDomainObject);
				var switchLeg = (SwitchLeg)((object[])splitCommand.CommandParameters)[0];
				zoneParameters = switchLeg.GetZoneParameters();
				zoneParameters.FixtureParameters = new List<FixtureParameters>();
				foreach (var fa in switchLeg.ObservableFixtureAssignments)
				{
					var fixParameters = fa.GetFixtureParameters();
					var splitFA = splitAssignments.FirstOrDefault(keyValuePair => keyValuePair.Key == fa);
					if (splitFA != null)
					{
						fixParameters.NumberOfFixtures = fa.NumberOfFixtures - (uint)splitFA.Count();
					}
					zoneParameters.FixtureParameters.Add(fixParameters);
				}
				return CheckCompatibilityOnFixturePropertyChanged(zoneParameters, switchLeg);
			}
			else if (command is SplitSwitchLegGroupCommand)
			{
				var splitSLGCommand = (SplitSwitchLegGroupCommand)command;
				var switchLegGroupsToSplit = splitSLGCommand.SwitchLegGroupsToSplit;
				// For each switchleg group being split, non-smart assignments are grouped by
				// switchleg. Each assignment loses one fixture per target group whose fixture
				// group contains its fixture, as counted by GetFixtureAssignmentCount.
				foreach (var switchLegGroup in switchLegGroupsToSplit.Keys)
				{
					foreach (var switchLegAssignments in switchLegGroup.GetAssociatedFixtureAssignments().Where(fa => !fa.AssignedFixture.IsSmartLoadFixture).GroupBy(fa => fa.BelridorParent as SwitchLeg))
					{
						var switchLeg = switchLegAssignments.Key;
						zoneParameters = switchLeg.GetZoneParameters();
						zoneParameters.FixtureParameters = new List<FixtureParameters>();

						switchLegAssignments.ForEach(fa =>
							{
								var fixtureParameter = fa.GetFixtureParameters();
								fixtureParameter.NumberOfFixtures = fa.NumberOfFixtures - GetFixtureAssignmentCount(switchLegGroupsToSplit[switchLegGroup], fa);
								zoneParameters.FixtureParameters.Add(fixtureParameter);
							}
						);
						if (!CheckCompatibilityOnFixturePropertyChanged(zoneParameters, switchLeg))
						{
							return false;
						}
					}
				}
			}
			else if (command is MergeLoadCommand)
			{
				// A merge adds all of the source switchleg's fixtures to the target switchleg's
				// load.
				var targetSwitchLeg = (SwitchLeg)target;
                
				var sourceSwitchleg = ((MergeLoadCommand)command).Source;

				return ValidateMerge(targetSwitchLeg, sourceSwitchleg);
			}
			else if (command is MergeSwitchLegGroupCommand)
			{
				// Switchlegs of the two groups are paired by position, and every pair must pass
				// the merge check.
				var targetSwitchLegGroup = (SwitchLegGroup) target;
				var sourceSwitchLegGroup = ((MergeSwitchLegGroupCommand) command).Source;
				var targetSwitchlegs = targetSwitchLegGroup.GetAssociatedSwitchLegs();
				var sourceSwitchlegs = sourceSwitchLegGroup.GetAssociatedSwitchLegs();
				for (int switchLegIndex = 0; switchLegIndex < targetSwitchlegs.Count(); switchLegIndex++)
				{
					SwitchLeg targetSwitchLeg = targetSwitchlegs.ElementAt(switchLegIndex);
					SwitchLeg sourceSwitchleg = sourceSwitchlegs.ElementAt(switchLegIndex);
					if (!ValidateMerge(targetSwitchLeg, sourceSwitchleg))
					{
						return false;
					}
				}
			}
			else if (command is MoveChildCommand)
			{
				// Moving a device within a control station re-checks ganging at the requested
				// index. Moving an assignment onto a switchleg adds its fixtures to that
				// switchleg's load.
				if (target is ControlStation)
				{
					var csTarget = (ControlStation) target;
					var cmd = (MoveChildCommand) command;
					var movingDevice = (ControlStationDevice) cmd.Child;
					return ValidateGangingOfDevice(csTarget, movingDevice, cmd.Index);
				}
				else if (target is SwitchLeg)
				{
					var targetSwitchLeg = (SwitchLeg)target;
                    
					var fixtureAssignmentToMove = ((MoveChildCommand)command).Child as FixtureAssignment;

					zoneParameters = targetSwitchLeg.GetZoneParameters();
					zoneParameters.FixtureParameters.Add(fixtureAssignmentToMove.GetFixtureParameters());
					return CheckCompatibilityOnFixturePropertyChanged(zoneParameters, targetSwitchLeg);
				}
			}
			else if (command is DeleteCommand)
			{
				if (target is Area)
				{
					var floor = (Area) target;
					// Deleting a sheet area gathers the graphical switchleg fixture assignments on
					// its graphical sheet whose owning sheet has a different DefaultParentFloor.
					// They are grouped by switchleg, and the load left on each switchleg is
					// checked.
					if (floor.IsSheet())
					{
						var graphicalFloorPlan = floor.DefaultAssignedGraphicalObject as GraphicalSheet;

						var switchLegGroupsToVerify =
							graphicalFloorPlan.GetGraphicalDomainObjects().OfType<GraphicalFixtureAssignment>()
								.Where(gFA => gFA.AssociatedDomainObject is SwitchLegFixtureAssignment &&
								              !((Area) gFA.AssociatedDomainObject.GetAncestorObject(ObjectType.Area))
									              .DefaultParentFloor.Equals(graphicalFloorPlan)).GroupBy(gFA =>
									              gFA.AssociatedDomainObject.BelridorParent as SwitchLeg);
						foreach (var switchLegGroup in switchLegGroupsToVerify)
						{
							zoneParameters = switchLegGroup.Key.GetZoneParameters();
							zoneParameters.FixtureParameters = new List<FixtureParameters>();
							foreach (var fA in switchLegGroup.Key.GetFixtureAssignments())
							{
								var fixtureParameters = fA.GetFixtureParameters();
								var deletedFixtureAssignments = switchLegGroup.Where(gFA => gFA.AssociatedDomainObject.Equals(fA));
								if (deletedFixtureAssignments.Any())
								{
									// For new-style assignments each graphical item stands for one
									// fixture, so the count drops by the number of items. For
									// other assignments the whole quantity is removed, leaving
									// zero.
									var deletedFixtureQuantity =
										deletedFixtureAssignments.First().IsNewStyleAssignment ? (uint)deletedFixtureAssignments.Count() : fA.NumberOfFixtures;
									fixtureParameters.NumberOfFixtures = fA.NumberOfFixtures - deletedFixtureQuantity;
								}
								zoneParameters.FixtureParameters.Add(fixtureParameters);
							}
							if (!CheckCompatibilityOnFixturePropertyChanged(zoneParameters, switchLegGroup.Key))
							{
								return false;
							}
						}
					}
					// Areas that are not sheets pass, as do sheets with nothing to verify.
					return true;
				}
				else if (target is FixtureAssignment)
				{
					var deletedFixtureAssignment = (FixtureAssignment)target;
					// Deleting an assignment removes its whole quantity; removing one fixture from
					// a graphical assignment removes exactly one.
					return ValidateFixtureAssignmentOnDelete(deletedFixtureAssignment, deletedFixtureAssignment.NumberOfFixtures);
				}
			}
			else if (command is DeleteFixtureFromFixtureAssignmentCommand)
			{
				var fa = ((GraphicalFixtureAssignment) target).AssociatedDomainObject as SwitchLegFixtureAssignment;
				if (fa != null)
				{
					return ValidateFixtureAssignmentOnDelete(((GraphicalFixtureAssignment) target).AssociatedDomainObject, 1);
				}
			}
			else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
			{
				var whiteTuningFixtureGroupData =
					((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
				// Each fixture takes the data for its white-tune fixture type. Power is lamp
				// quantity times lamp wattage, for example 2 lamps of 28 give 56, and voltage and
				// load type come from the data. The ballast is kept only for default-interface
				// fixtures and becomes the default for the load type when the load type changes.
				foreach (var fixture in ((FixtureGroup) target).GetAssignedFixtures())
				{
					var fD = whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
					var powerToSet = fD.LampQuantity * fD.LampWattage;
					var voltageToSet = fD.VoltageType;
					var loadTypeToSet = fD.LoadType;
					Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInfo = null;
					if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DefaultBallastInterface)
					{
						ballastInfo = fixture.BallastInfo;
					}
					if (fD.LoadType != fixture.LoadType)
					{
						var defaultBallast = BallastCalculator.GetDefaultBallastForLoadType(loadTypeToSet);
						ballastInfo = defaultBallast?.ModelInfo;
					}
					if (!ValidateFixture(fixture, powerToSet, voltageToSet, loadTypeToSet, ballastInfo))
					{
						return false;
					}
				}
			}
			else if (target is ControlStation)
			{
				if (command is AddNewControlStationChildCommand)
				{
					// Adding a new child to a control station has no moving device, so only the
					// neighbour at the insertion point is re-checked.
					var csTarget = (ControlStation)target;
					var createCommand = (AddNewControlStationChildCommand)command;
					return ValidateGangingOfDevice(csTarget, null, createCommand.Index);
				}
                
				else if (command is MoveBeforeOrAfterChildCommand)
				{
					var csTarget = (ControlStation)target;
					var cmd = (MoveBeforeOrAfterChildCommand)command;
					var movingDevice = (ControlStationDevice)cmd.Child;
					// The target index is derived from the reference child and from whether the
					// device goes before or after it.
					var indexOfMovingDevice
						= csTarget.GetControStationDeviceIndex(movingDevice, (ControlStationDevice)cmd.RefChild, !cmd.MoveBefore);
					return ValidateGangingOfDevice(csTarget, movingDevice, indexOfMovingDevice);
				}
			}
			else if (command is AddNewDeviceCommand)
			{
				var graphicalCs = (GraphicalControlStation)target;

				ControlStation controlStation = graphicalCs.AssociatedDomainObject;
				// An index of -1 makes ValidateGangingOfDevice treat the new device as appended
				// after the last one.
				return ValidateGangingOfDevice(controlStation, null, -1);
			}
			else if (command is GangGraphicalControlStationCommand)
			{
				var cmd = (GangGraphicalControlStationCommand)command;
				var graphicalCs = (GraphicalControlStation)target;

				ControlStation controlStation = graphicalCs.AssociatedDomainObject;
				// Ganging stations moves all their devices into the target. On the first pass, the
				// target's last device is checked for an append at the current device count. Each
				// moving device then gets one broken fin if it is last in the list and two
				// otherwise; indexOfMovingDevice only marks the first pass.
				int indexOfMovingDevice = 0;
				var movingDevices = cmd.GraphicalControlStations.SelectMany(gcs => gcs.AssociatedDomainObject.GetControlStationDevices()).ToList();
				foreach (ControlStationDevice movingDevice in movingDevices)
				{
					int numOfFinsBroken =
						movingDevices.Last().Equals(movingDevice) ? 1 : 2;
					if(indexOfMovingDevice == 0 && !ValidateGangingOfDevice(controlStation, null, controlStation.GetControlStationDevices().Count) || !ValidateGangingOfMovingDevice(controlStation, movingDevice, numOfFinsBroken))
					{
						return false;
					}
					indexOfMovingDevice++;
				}
			}
			else if (command is UpdateQSPanelSolutionCommand)
			{
				var updateQSPanelSolutionCmd = command as UpdateQSPanelSolutionCommand;
				if (updateQSPanelSolutionCmd != null)
				{
					// A panel property change is rejected when
					// ShouldVerifyLoadVoltagesForQSPanelPropertyChange flags it and any switchleg
					// on the panel's devices has a voltage outside those supported by the panel
					// solution recomputed with the new properties.
					var enclosure = target as Enclosure;
					if (enclosure != null && ShouldVerifyLoadVoltagesForQSPanelPropertyChange(enclosure, updateQSPanelSolutionCmd.QSPanelPropertyChangeArguments))
					{
						foreach (var switchLeg in enclosure.ObservableEnclosureDevices.SelectMany(ed => ed.GetAssignedSwitchLegs()))
						{
							if(!QSPanelSolutionCalculator.Instance.GetQSPanelSolutionWithNewProperties(enclosure, updateQSPanelSolutionCmd.QSPanelPropertyChangeArguments).VoltagesSupportedByPowerPanel.Contains((int)switchLeg.GetZoneParameters().Voltage))
							{
								return false;
							}
						}	
					}
				}
			}

			// Commands and targets not matched above pass.
			return true;
		}

		/// <summary>
		/// Checks if QS 120V DIN Panel Load voltage's should be validated when the QS Panel's breaker size or the panel type changes.
		/// </summary>
		/// <param name="panel">Panel in which the change is to be made</param>
		/// <param name="qsPanelPropertyChangeArguments">Property Change args containing the property that changed and its old and new values.</param>
		/// <returns>true if changed property is QS Panel Breaker Size or Panel Type, false otherwise</returns>
		private bool ShouldVerifyLoadVoltagesForQSPanelPropertyChange(Enclosure panel, QSPanelPropertyChangeArguments qsPanelPropertyChangeArguments)
		{
			// True only for a 120 V DIN-rail panel in two cases: a breaker size change moves the
			// feed type from Retrofit to a non-Retrofit one, or the panel type changes into the
			// value tested below from another value. Other properties and other panels need no
			// voltage check.
			bool shouldVerifyLoadVoltages = false;
			if (panel.Is120VQSDinRailPanel)
			{
				switch (qsPanelPropertyChangeArguments.ChangedProperty)
				{
					case QSPanelProperty.BreakerSize:
						shouldVerifyLoadVoltages = ((BreakerSizeBreakerTypeAndFeedType)qsPanelPropertyChangeArguments.OldValueForChangedProperty).PanelFeedType == PowerPanelFeedType.Retrofit &&
						                           ((BreakerSizeBreakerTypeAndFeedType)qsPanelPropertyChangeArguments.NewValueForChangedProperty).PanelFeedType != PowerPanelFeedType.Retrofit;
						break;
					case QSPanelProperty.PanelType:
						shouldVerifyLoadVoltages = (AthenaDinPanelType)qsPanelPropertyChangeArguments.OldValueForChangedProperty != AthenaDinPanelType.Athena &&
						                           (AthenaDinPanelType)qsPanelPropertyChangeArguments.NewValueForChangedProperty == AthenaDinPanelType.Athena;
						break;
				}
			}
			return shouldVerifyLoadVoltages;
		}

		/// <summary>
		/// Validates whether it is valid to gang the given device to buskey of other existing devices
		/// </summary>
		/// <param name="controlStation">ControlStation in which the devices belong</param>
		/// <param name="movingDevice">the dragging device</param>
		/// <param name="indexOfNewDevice">the index that the device is added to</param>
		/// <returns>true if all are compatible to each other else false</returns>
		private bool ValidateGangingOfDevice(ControlStation controlStation, ControlStationDevice movingDevice, int indexOfNewDevice)
		{
			// Ganging breaks fins at the joint, so the existing end device beside the insertion
			// point is re-checked with one more broken fin. An empty station passes, and so does a
			// move inside a station of at most two devices.
			var isValid = true;
			if(controlStation.GetControlStationDevices().Any())
			{
				if(!controlStation.GetControlStationDevices().Contains(movingDevice) || controlStation.GetControlStationDevices().Count > 2)
				{
					// numOfDevices leaves out the moving device when it is already in the station,
					// so index numOfDevices means the end. Index 0 selects the first device, -1 or
					// the end index selects the last, and a middle index selects none.
					var numOfDevices = controlStation.GetControlStationDevices().Contains(movingDevice)
						? controlStation.GetControlStationDevices().Count - 1 : controlStation.GetControlStationDevices().Count;
					var csd = indexOfNewDevice == 0 ? controlStation.GetControlStationDevices().First() :
						(indexOfNewDevice == -1 || indexOfNewDevice == numOfDevices) ? controlStation.GetControlStationDevices().Last() : null;
					if (csd != null)
					{
						DeviceParameters deviceParameters = csd.GetDeviceParameters();
						deviceParameters.NumberOfFinsBroken++;
						// Only single-output devices with an assigned switchleg are recalculated.
						// An auto device needs any result; a fixed-model device needs a result
						// with its own model.
						if (csd.GetSwitchLegControllers().Count == 1 && csd.GetSwitchLegControllers().Single().AssignedSwitchLeg != null)
						{
							var resultSet = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults(
								csd.GetSwitchLegControllers().Single().OutputNumber, deviceParameters, true);
							isValid = csd.IsAuto ? resultSet.Any() : resultSet.Any(result => result.DeviceModelInfo == csd.ModelInfo);
						}
					}
					if(isValid && movingDevice != null)
					{
						// The moving device is given one broken fin at either end of the station
						// and two when it sits between neighbours.
						var indexOfMovingDevice = indexOfNewDevice == -1 || indexOfNewDevice == 0 || indexOfNewDevice == numOfDevices ? 1 : 2;
						isValid = ValidateGangingOfMovingDevice(controlStation, movingDevice, indexOfMovingDevice);
					}
				}
			}
            
			return isValid;
		}

		/// <summary>
		/// Validates whether it is valid to gang the dragging device to buskey of the given devices
		/// </summary>
		/// <param name="controlStation">ControlStation to which the movingDevice belongs</param>
		/// <param name="movingDevice">the dragging device</param>
		/// <param name="newNumberOfFinsBroken">number of fins broken to set on the device</param>
		/// <returns>true if all are compatible to each other else false</returns>
		private bool ValidateGangingOfMovingDevice(ControlStation controlStation, ControlStationDevice movingDevice, int newNumberOfFinsBroken)
		{
			// Recalculates only when the broken fin count would change, using the same
			// single-output rules as the neighbour check. A multi-output device, or one without an
			// assigned switchleg, passes.
			var isValid = true;
			var parameters = movingDevice.GetDeviceParameters();
			if(parameters.NumberOfFinsBroken != newNumberOfFinsBroken)
			{
				parameters.NumberOfFinsBroken = (uint) newNumberOfFinsBroken;
				if (movingDevice.GetSwitchLegControllers().Count == 1 && movingDevice.GetSwitchLegControllers().Single().AssignedSwitchLeg != null)
				{
					var resultSet = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults(
						movingDevice.GetSwitchLegControllers().Single().OutputNumber, parameters, true);
					isValid = movingDevice.IsAuto ? resultSet.Any() : resultSet.Any(result => result.DeviceModelInfo == movingDevice.ModelInfo);
				}
			}
			return isValid;
		}

		/// <summary>
		/// Checks whether load type, voltage, breakersize, in target switchleg compatible to soource switchleg.
		/// </summary>
		/// <param name="targetSwitchLeg">target switchleg to verify</param>
		/// <param name="sourceSwitchleg">source switchleg to verify</param>
		/// <returns>true or false according to compatibility.</returns>
		private bool ValidateMerge(SwitchLeg targetSwitchLeg, SwitchLeg sourceSwitchleg)
		{
			// The target's zone parameters get every source assignment appended, so the check sees
			// both loads on the target output.
			ZoneParameters zoneParameters = targetSwitchLeg.GetZoneParameters();
            
			foreach (var fixtureAssignment in sourceSwitchleg.GetFixtureAssignments())
			{
				zoneParameters.FixtureParameters.Add(fixtureAssignment.GetFixtureParameters());
			}
            
			return CheckCompatibilityOnFixturePropertyChanged(zoneParameters, targetSwitchLeg);
		}

		private uint GetFixtureAssignmentCount(IEnumerable<SwitchLegGroup> switchLegGroupsToSplit, FixtureAssignment fixtureAssignment)
		{
			// Counts the groups whose fixture group contains the assignment's fixture. For
			// example, a fixture found in 2 of 3 groups gives 2.
			uint return_value = 0;
			foreach (var switchLegGroup in switchLegGroupsToSplit)
			{
				if (switchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures().Contains(fixtureAssignment.AssignedFixture))
				{
					return_value++;
				}
			}

			return return_value;
		}

		private bool ValidateFixtureAssignmentOnDelete(FixtureAssignment fixtureAssignment, uint fixtureToDelete)
		{
			if (fixtureAssignment != null)
			{
				var assignedFixture = fixtureAssignment.AssignedFixture;
				var switchLeg = (SwitchLeg) fixtureAssignment.BelridorParent;
				// The candidate list is checked only while some fixture remains on the switchleg.
				// The sum is taken as long so a large total of uint counts cannot overflow; when
				// nothing remains, the delete passes.
				uint newNumberOfFixtures = fixtureAssignment.NumberOfFixtures - fixtureToDelete;
				ZoneParameters zoneParameters = switchLeg.GetZoneParameters();
				zoneParameters.FixtureParameters = GetFixtureParameters(fixtureAssignment, assignedFixture.FixtureWattage, assignedFixture.LoadType, newNumberOfFixtures);
				if (zoneParameters.FixtureParameters.Sum(fp => (long)fp.NumberOfFixtures) > 0)
				{
					return CheckCompatibilityOnFixturePropertyChanged(zoneParameters, switchLeg);
				}
			}

			return true;
		}

		private List<FixtureParameters> GetFixtureParametersForDaliLoad(SwitchLeg switchLeg)
		{
			// DALI loads are represented by a single entry taken from the first assignment with
			// FixturePower set to 0. The calculators receive that entry's count and boost but no
			// fixture wattage.
			var fixtureParameters = switchLeg.GetFixtureAssignments()[0].GetFixtureParameters();
			fixtureParameters.FixturePower = 0;
			return new List<FixtureParameters>() {fixtureParameters};
		}

		private ZoneParameters CreateZoneParametersForChangedFixture(Fixture fixture,
			params FixtureAssignment[] fixtureAssignments)
		{
			// The switchleg of the first given assignment supplies the base parameters. Only the
			// given assignments take the fixture's power and boost, and the zone then takes the
			// fixture's load type, voltage and default-interface ballast.
			ZoneParameters zoneParameters =
				((SwitchLeg) fixtureAssignments.First().BelridorParent).GetZoneParameters();
			zoneParameters.FixtureParameters = GetFixtureParameters(fixture, fixtureAssignments);
			zoneParameters.LoadType = fixture.LoadType;
			if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DefaultBallastInterface)
			{
				zoneParameters.BallastInfo = fixture.BallastInfo;
			}
			zoneParameters.Voltage = fixture.Voltage;
			var project = Project.Fetch();
			LocationCountryInfo locationCountryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
			// LoadCircuitRating is the voltage value times the location's most common breaker size
			// times the country's rating as a percentage. For example, 120, 20 and 80 give 120 *
			// 20 * 0.8 = 1920.
			zoneParameters.LoadCircuitRating = fixture.Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(locationCountryInfo.LoadCircuitRating) / 100.0);
			return zoneParameters;
		}

		private ZoneParameters CreateZoneParametersForChangedFixture(Fixture changedFixture,
			List<GraphicalFixtureAssignment> graphicalFAsToUpdate, List<FixtureAssignment> fAsToUpdate)
		{
			// Builds parameters for replacing only the selected graphical items of a switchleg's
			// assignments. forceToFail records an assignment that cannot merge with the new
			// fixture.
			var switchLeg = (SwitchLeg) fAsToUpdate.First().BelridorParent;
			var zoneParameters = switchLeg.GetZoneParameters();
			var forceToFail = false;

			zoneParameters.FixtureParameters.Clear();

			foreach (var fa in switchLeg.GetFixtureAssignments())
			{
				var fixtureParameter = fa.GetFixtureParameters();
				var graphicalFAs = graphicalFAsToUpdate.Where(gFA => gFA.AssociatedDomainObject == fa);
				// The assignment is partly replaced. Its count drops by the selected items, and a
				// new entry for them with the new fixture is added when mergeable; for example 6
				// fixtures with 2 selected become entries of 4 and 2.
				if (graphicalFAs.Any() &&
				    fa.GetAssignedGraphicalObjects().Count() > graphicalFAs.Count())
				{
					fixtureParameter.NumberOfFixtures -= (uint) graphicalFAs.Count();
					if (fa.CanMergeWithFixture(changedFixture))
					{
						zoneParameters.FixtureParameters.Add(CreateFixtureParameters(changedFixture.FixtureWattage,
							changedFixture.LoadType, (uint) graphicalFAs.Count()));
					}
					else
					{
						forceToFail = true;
					}
				}
				else if (fAsToUpdate.Contains(fa))
				{
					// The assignment is fully replaced. It is dropped as unmergeable when the
					// switchleg keeps other assignments; otherwise its entry becomes the new
					// fixture at the assignment's count.
					if (switchLeg.GetFixtureAssignments().Count > fAsToUpdate.Count &&
					    !fa.CanMergeWithFixture(changedFixture))
					{
						forceToFail = true;
						continue;
					}
					fixtureParameter = CreateFixtureParameters(changedFixture.FixtureWattage,
						changedFixture.LoadType, fa.NumberOfFixtures);
				}

				zoneParameters.FixtureParameters.Add(fixtureParameter);
			}
			// When forceToFail is set, the zone parameters keep the switchleg's own load type,
			// ballast, voltage and circuit rating; otherwise they take the new fixture's, computed
			// as in the other overload.
			if (!forceToFail)
			{
				zoneParameters.LoadType = changedFixture.LoadType;
				if (changedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DefaultBallastInterface)
				{
					zoneParameters.BallastInfo = changedFixture.BallastInfo;
				}
				zoneParameters.Voltage = changedFixture.Voltage;
				var project = Project.Fetch();
				LocationCountryInfo locationCountryInfo =
					project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
				zoneParameters.LoadCircuitRating = changedFixture.Voltage.GetValue() *
				                                   project.SelectedLocationMostCommonBreakerSize.GetValue() *
				                                   (Convert.ToDouble(locationCountryInfo.LoadCircuitRating) / 100.0);
			}

			return zoneParameters;
		}

		private FixtureParameters CreateFixtureParameters(uint powerToSet, LoadType loadTypeToSet,
			uint numberOfFixToSet)
		{
			// Boost comes from the load type, so a new entry always carries the standard boost for
			// that type.
			return new FixtureParameters()
			{
				FixturePower = powerToSet,
				LoadBoostPercentage = FixtureAssignment.GetLoadBoost(loadTypeToSet),
				NumberOfFixtures = numberOfFixToSet
			};
		}

		private List<FixtureParameters> GetFixtureParameters(Fixture fixture,
			params FixtureAssignment[] fixtureAssignments)
		{
			// Lists every assignment of the first given assignment's switchleg. Only the given
			// assignments take the fixture's power and load type boost; all counts stay as stored.
			var fixtureParameters = new List<FixtureParameters>();
			foreach (var fixtureAssignment in
				((SwitchLeg) fixtureAssignments.First().BelridorParent).GetFixtureAssignments())
			{
				var parameter = fixtureAssignment.GetFixtureParameters();
				if (fixtureAssignments.Contains(fixtureAssignment))
				{
					parameter.FixturePower = fixture.FixtureWattage;
					parameter.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(fixture.LoadType);
				}

				fixtureParameters.Add(parameter);
			}

			return fixtureParameters;
		}

		/// <summary>
		/// Create zone parameters for the given changed fixture in a zone. 
		/// Considers only the first fixture assignment of an assigned switchleg in a zone.
		/// </summary>
		/// <param name="fixtureAssignment"></param>
		/// <param name="fixture"></param>
		/// <returns>refreshed zone parameters</returns>
		private ZoneParameters CreateZoneParametersForReplaceFixture(FixtureAssignment fixtureAssignment, Fixture fixture, uint newFixtureQty = 0)
		{
			// Starts from the changed-fixture parameters for one assignment, then collapses the
			// load into one entry with the new fixture's power and boost. The quantity is
			// newFixtureQty when positive, otherwise the switchleg's total; for example, three
			// assignments of 2, 3 and 4 become one entry of 9.
			var switchLeg = (SwitchLeg) fixtureAssignment.BelridorParent;
			var zoneParameters = CreateZoneParametersForChangedFixture(fixture, fixtureAssignment);
			var newFixtureParameters = switchLeg.GetFixtureAssignments()[0].GetFixtureParameters();
			newFixtureParameters.FixturePower = fixture.FixtureWattage;
			newFixtureParameters.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(fixture.LoadType);
			newFixtureParameters.NumberOfFixtures = newFixtureQty > 0 ? newFixtureQty : switchLeg.TotalFixtureQuantity;
			zoneParameters.FixtureParameters = new List<FixtureParameters>() {newFixtureParameters};
			return zoneParameters;
		}

		private bool CheckCompatibilityOnFixturePropertyChanged(ZoneParameters zoneParameters,
			SwitchLeg switchLeg, Fixture fixture = null)
		{
			// A switchleg with no controller, or a load outside the power interface calculation,
			// passes. A DALI load gets the zero-power entry first.
			bool isValid = true;
			var switchLegController = switchLeg.GetSwitchLegController();
			if (switchLegController != null)
			{
				var device = (DomainDeviceBase)switchLegController.BelridorParent;
				if (ValidForPowerInterfaceCalculations(zoneParameters, device))
				{
					if (zoneParameters.LoadType.IsDALI())
					{
						zoneParameters.FixtureParameters = GetFixtureParametersForDaliLoad(switchLeg);
					}

					// A load type change on a zone with zone control UIs and a non-triac
					// controller is judged only by whether a ballast interface solution exists for
					// the zone. It uses the link of the device's communications master link-owner
					// node.
					if(switchLeg.AssociatedZone != null && switchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0 && !switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && switchLeg.LoadType != zoneParameters.LoadType)
					{
						var link = device.CommunicationsMasterDevice.GetLinkNodes().FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).LinkAssignedTo;
						return BallastInterfaceDataManager.Instance.IsBallastInterfaceSolutionAvailable(switchLeg.AssociatedZone,
							zoneParameters, link, null);
					}
					// A switchleg on a link is judged by ballast interfaces when its load type
					// stays the same or no zone control UI applies. A voltage change the interface
					// does not support throws the panel voltage message.
					if (switchLeg.IsAssignedToLink)
					{
						if (switchLeg.LoadType == zoneParameters.LoadType || switchLeg.AssociatedZone == null || switchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count == 0)
						{
							var link = device.CommunicationsMasterDevice.GetLinkNodes().FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).LinkAssignedTo;
							if (PropertyName == "Voltage" && !BallastInterfaceDataManager.Instance.IsVoltageSupportedByBallastInterface(switchLeg, zoneParameters))
							{
								throw new PreValidationException(I18NStringKey.IncompatiblePanelVoltage, BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
							}
							return BallastInterfaceDataManager.Instance.IsBallastInterfaceSolutionAvailable(switchLeg, zoneParameters, link, null);
						}
					}
					// Other cases go to the full device check. The fixture is passed on so other
					// outputs carrying the same fixture are updated too.
					isValid = CheckCompatibility(device, switchLeg, null, switchLegController,
						zoneParameters, null, fixture);
				}
			}
			return isValid;
		}

		private bool CheckCompatibilityOfFixtureWithSwitchLeg(ZoneParameters zoneParameters, FixtureAssignment fixtureAssignment, Fixture fixture)
		{
		    // A fixture with an integrated controller needs no external output, so it always
		    // passes.
		    if (fixtureAssignment.AssignedFixture.HasIntegratedController)
		    {
		        return true;
		    }
			var isValid = true;
			var switchLeg = (SwitchLeg) fixtureAssignment.BelridorParent;
			var switchLegController = switchLeg.GetSwitchLegController();
			if (switchLegController != null)
			{
				var device = (DomainDeviceBase) switchLegController.BelridorParent;
				if (ValidForPowerInterfaceCalculations(zoneParameters, device))
				{
					if (zoneParameters.LoadType.IsDALI())
					{
						zoneParameters.FixtureParameters = GetFixtureParametersForDaliLoad(switchLeg);
					}
					var assignedFixture = fixtureAssignment.AssignedFixture;
					// changedFixture is null when the assignment keeps its fixture, so the ballast
					// calculation gets a fixture only on a real replacement.
					Fixture changedFixture = assignedFixture != fixture ? fixture : null;
					var link = switchLeg.AssociatedBallastLink;
					if(link != null)
					{
						// A switchleg on a ballast link is judged by ballast interfaces alone,
						// unless its zonable controller's master has zone control UIs and the
						// output is a triac one; that case goes on to the device check.
						if(!switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.GetZoneControlUIs().Any() || !switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController)
						{
							return BallastInterfaceDataManager.Instance.IsBallastInterfaceSolutionAvailable(switchLeg,
								zoneParameters, link, changedFixture);
						}
						
					}
					isValid = CheckCompatibility(device, switchLeg, null, switchLegController,
						zoneParameters, null, null);
				}
			}
			return isValid;
		}

		private static bool CheckCompatibility(DeviceParameters deviceParameters, bool checkPowerLimit)
		{
			// A device with no loaded outputs passes. Otherwise every output whose load has
			// positive wattage and is not CCO must have at least one result from the multi-output
			// calculator; the first empty output fails the device.
			if (deviceParameters.DeviceProperties.Count > 0)
			{
				var resultSet = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameters, checkPowerLimit);
				var isValid = true;
				foreach (var key in deviceParameters.DeviceProperties.Keys)
				{
					if (deviceParameters.DeviceProperties[key].TotalWattage > 0 && !deviceParameters.DeviceProperties[key].LoadType.IsCCOLoadType())
					{
						if (!resultSet.ContainsKey(key) || resultSet[key].Count == 0)
						{
							isValid = false;
							break;
						}
					}
				}
				return isValid;
			}
            
			return true;
		}

		/// <summary>
		/// Given the device, existing belridor zone, new switchleg and fixture needs to be added and switchlegcontroller checks whether 
		/// new fixture and switchleg are compatible with the target device.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="newSwitchLeg"></param>
		/// <param name="existingZone"></param>
		/// <param name="switchLegController"></param>
		/// <param name="zoneParameters"></param>
		/// <param name="command"></param>
		/// <returns>true if new switchleg and fixture are compatible with the target device</returns>
		private bool CheckCompatibility(DomainDeviceBase device, SwitchLeg newSwitchLeg, Zone existingZone,
			SwitchLegController switchLegController, ZoneParameters zoneParameters,
			ICommand command, Fixture fixture)
		{
			// Places the candidate load on the target output of the device's parameters and runs
			// voltage, panel and capacity checks. It returns true or false, or throws with a
			// specific message. A device with no switchleg controllers returns false.
			var deviceParameter = device.GetDeviceParameters();
			// When the switchleg moves between outputs of the same device, its old output is
			// removed so its load is not counted twice.
			if(newSwitchLeg.SwitchLegControllerAssignedTo != null && newSwitchLeg.SwitchLegControllerAssignedTo.OutputNumber != switchLegController.OutputNumber && device.Equals(newSwitchLeg.SwitchLegControllerAssignedTo.BelridorParent))
			{
				deviceParameter.DeviceProperties.Remove(newSwitchLeg.SwitchLegControllerAssignedTo.OutputNumber);
			}
			deviceParameter.DeviceProperties[switchLegController.OutputNumber] = zoneParameters;
			// Other outputs of this device that carry the same fixture are updated with the
			// fixture's new power and the candidate's ballast, circuit rating, load type and
			// voltage. The multi-output calculation then sees the change on every output it
			// touches.
			if (fixture != null)
			{
				foreach (var slcController in device.ChildSwitchLegControllers)
				{
					if (!switchLegController.Equals(slcController) && slcController.AssignedSwitchLeg != null)
					{
						foreach (FixtureAssignment fixAssignment in slcController.AssignedSwitchLeg
							.ObservableFixtureAssignments)
						{
							if (fixAssignment.AssignedFixture == fixture)
							{
								ZoneParameters zoneParams = deviceParameter.DeviceProperties[slcController.OutputNumber];
								zoneParams.BallastInfo = zoneParameters.BallastInfo;
								zoneParams.FixtureParameters = GetFixtureParameters(fixAssignment, fixture.FixtureWattage,
									fixture.LoadType, fixAssignment.NumberOfFixtures);
								zoneParams.LoadCircuitRating = zoneParameters.LoadCircuitRating;
								zoneParams.LoadType = zoneParameters.LoadType;
								zoneParams.Voltage = zoneParameters.Voltage;
								deviceParameter.DeviceProperties[slcController.OutputNumber] = zoneParams;
							}
						}
					}
				}
			}

			// A voltage that differs from loads already on a single-voltage device is rejected
			// before any calculation.
			if (!CheckVoltageCompatibilityWithSwitchLegControllerBasesOnInputFeed(device, zoneParameters.Voltage))
			{
				throw new PreValidationException(
					I18NStringKey.LoadTypeOrVoltageNotCompatibleWithAssignedLoadType,
					BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
			}
			// The voltage and load type must suit the target controller. For an auto single-output
			// control station device, a look-alike model that suits them is also accepted.
			if(!CheckVoltageCompatibilityWithSwitchLegController(switchLegController.SwitchLegControllerInfo, zoneParameters, deviceParameter) &&
               !CheckVoltageCompatibilityForLookAlikeModels(device, zoneParameters, deviceParameter))
			{
				throw new PreValidationException(
					I18NStringKey.LoadTypeOrVoltageNotCompatibleWithAssignedLoadType,
					BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
			}
			// Stairwell fixtures on a stairwell fixture device pass once the voltage checks are
			// done.
			if (device.IsStairwellFixtureDevice &&
			    newSwitchLeg.GetFixtureAssignments()[0].AssignedFixture.IsStairwellFixture)
			{
				return true;
			}
		    
			if(IsPanelVoltageIncompatible(device, zoneParameters.Voltage))
			{
				throw new PreValidationException(I18NStringKey.IncompatiblePanelVoltage, BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
			}
			// Single-output device: it passes at once if the calculator says its controller info
			// can drive the load with the device's broken fins, neutral and breaker size.
			// Otherwise a fixed-model control station device must be among its look-alikes before
			// the result set is searched.
			if (device.ChildSwitchLegControllers.Count == 1)
			{
				if (LoadInterfaceCalculator.WillSwitchLegControllerInfoControlLoad(switchLegController.SwitchLegControllerInfo, zoneParameters, deviceParameter.NumberOfFinsBroken, deviceParameter.IsNeutralAvailable, deviceParameter.BreakerSizeType))
				{
					return true;
				}
				IList<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> allModelInfosWithSameDeviceLookType = null;
				if (device.ModelInfo.ControlStationDeviceInfo != null)
				{
					allModelInfosWithSameDeviceLookType =
						LoadInterfaceCalculator.GetAllModelInfosWithSameDeviceLookType(device.ModelInfo);
				}
				if (device is ControlStationDevice && !((ControlStationDevice)device).IsAuto && !allModelInfosWithSameDeviceLookType.Contains(device.ModelInfo))
				{
					return false;
				}
				var resultSet = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults(
					switchLegController.OutputNumber, deviceParameter, true);
				var csd = device as ControlStationDevice;
				// A fixed-model control station device needs a result with its own model; an auto
				// device or other device needs any result.
				if (csd != null && !csd.IsAuto)
				{
					foreach(var result in resultSet)
					{ 
						if(result.DeviceModelInfo == device.ModelInfo)
						{
							return true;
						}
					}
					return false;
				}
				else if (resultSet.Count > 0)
				{
					return true;
				}
			}
			else if (device.ChildSwitchLegControllers.Count > 1)
			{
				// Multi-output device: the load type must first suit the target controller. Then
				// every non-CCO output in the device parameters needs at least one calculator
				// result whose interface passes the country filter.
				var isValid = true;
				I18NStringKey loadtypeErrorMessage = null;
				if (!CheckLoadTypeCompatibilityWithSwitchLegController(switchLegController.SwitchLegControllerInfo, zoneParameters))
				{
					loadtypeErrorMessage = I18NStringKey.LoadTypeOrVoltageNotCompatibleWithAssignedLoadType;
					isValid = false;
				}
				else
				{
					var resultSet = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameter, device.CheckPowerLimitsForLoadInterface);
					foreach (var slController in device.ChildSwitchLegControllers)
					{
						if (deviceParameter.DeviceProperties.ContainsKey(slController.OutputNumber) && !deviceParameter.DeviceProperties[slController.OutputNumber].LoadType.IsCCOLoadType())
						{
							if (resultSet.ContainsKey(slController.OutputNumber))
							{
								// Check if the result set has any ballast interface with minimum and maximum wattages within country voltage range
								if (resultSet[slController.OutputNumber].Count(mlsc => CheckIfInterfaceSupportedAtCountryVoltage(mlsc.LoadInterfaceModelInfo)) > 0)
								{
									continue;
								}
							}
							// This output has no usable interface, so the whole device fails with
							// the intensity range message.
							loadtypeErrorMessage = I18NStringKey.NoLoadInterfaceCampatibleWithIntensityRange;
							isValid = false;
							break;
						}
					}
				}
				// A failure can still be rescued by a command whose device owns ballast links,
				// when the load type supports ballast interfaces and the data manager finds a
				// ballast interface solution for the zones involved.
				if (!isValid && device.CommunicationsMasterDevice.GetOwnerLinkNodes(LinkType.Ballast) != null && device.CommunicationsMasterDevice.GetOwnerLinkNodes(LinkType.Ballast).Count > 0 &&
				    zoneParameters.LoadType.SupportsBallastInterfaces())
				{
					loadtypeErrorMessage = I18NStringKey.NoLoadInterfaceCampatibleWithIntensityRange;
					if (command != null && BallastInterfaceDataManager.Instance.IsBallastInterfaceSolutionAvailable(
							command, newSwitchLeg.AssociatedZone, existingZone, device))
					{
						isValid = true;
					}
				}
				// NumberOfFixtures and BallastInfo changes report the rule's own error message;
				// other failures use the specific message chosen above.
				if (!isValid)
				{
					if (PropertyName != null)
					{
						if (PropertyName.Equals("NumberOfFixtures") || PropertyName.Equals("BallastInfo"))
						{
							loadtypeErrorMessage = errorMessageStringKey;
						}
					}
					throw new PreValidationException(loadtypeErrorMessage,
						BusinessRulesErrorCodeEnum.LoadCapacityExceeded);
				}
				return isValid;
			}
			return false;
		}

		private static bool IsPanelVoltageIncompatible(DomainDeviceBase device, VoltageTypes voltageToSet)
		{
			var isVoltageIncompatible = false;
			// Only devices inside an enclosure are checked. An XP panel tests the voltage against
			// its power panel solution, and a non-retrofit panel of the enclosure type tested here
			// tests it against its panel solution; everything else is compatible.
			var enclosure = device.BelridorParent as Enclosure;
			if(enclosure != null)
			{
				if(enclosure.IsXPPanel)
				{
					isVoltageIncompatible = !enclosure.PowerPanelModelSolution.VoltagesSupportedByPowerPanel.Contains((int)voltageToSet);
				}
				else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSPnl && enclosure.QSPanelSolution.FeedType != PowerPanelFeedType.Retrofit)
				{
					isVoltageIncompatible = !enclosure.QSPanelSolution.VoltagesSupportedByPowerPanel.Contains((int)voltageToSet);
				}
			}
			return isVoltageIncompatible;
		}

		private static bool CheckVoltageCompatibilityWithSwitchLegControllerBasesOnInputFeed(DomainDeviceBase device, VoltageTypes voltage)
		{
			// On a single-voltage device every fixture already on its switchlegs must have the
			// given voltage. This includes the fixture being changed, and a device with no
			// fixtures passes.
			if (device.SupportsLoadsOfSameVoltage())
			{
				var switchLegsAssignedToDevice = device.GetAssignedSwitchLegs().SelectMany(swl => swl.AssignedFixture).Distinct();
				if (switchLegsAssignedToDevice.Any())
				{
					if (switchLegsAssignedToDevice.Any(f => f.Voltage != voltage))
					{
						return false;
					}
				}
			}
			return true;
		}

		public static bool CheckVoltageCompatibilityWithSwitchLegController(SwitchLegControllerInfo switchlegControllerInfo, ZoneParameters zoneParameters, DeviceParameters deviceParameters)
		{
			// By operator precedence this reads as: not a triac controller, or both a ballast link
			// owner device and a load supporting ballast interfaces. Either case passes without a
			// lookup.
			if (!switchlegControllerInfo.IsTriacSwitchLegController ||
			    deviceParameters.DeviceModelInfo.LinkNodeInfoList.Any(
				    lnInfo =>
				    lnInfo.IsLinkOwner &&
				    lnInfo.LinkInfoList.Any(li => li.LinkType == LinkType.Ballast)) &&
			    zoneParameters.LoadType.SupportsBallastInterfaces())
			{
				return true;
			}
			// VoltageTypes is tested as bit flags, so a lookup covering several voltages matches
			// any of them when its load type also matches.
			foreach (var powerLookupInfo in switchlegControllerInfo.PowerLookupInfos)
			{
				if ((powerLookupInfo.Value.VoltageTypes & zoneParameters.Voltage) > 0)
				{
					if (powerLookupInfo.Value.LoadType == zoneParameters.LoadType)
					{
						return true;
					}
				}
			}
			// Compatible load interfaces are searched the same way. A TVM interface also requires
			// the voltage to be among the device's supported voltages.
			foreach (var loadInterfaceModelInfo in switchlegControllerInfo.CompatibleLoadInterfaceList)
			{
				foreach (var pointLookupInfo in loadInterfaceModelInfo.Value.LoadInterfaceInfo.PowerLookupInfos)
				{
					if ((pointLookupInfo.Value.VoltageTypes & zoneParameters.Voltage) > 0)
					{
						if (pointLookupInfo.Value.LoadType == zoneParameters.LoadType)
						{
							if (!loadInterfaceModelInfo.Value.LoadInterfaceInfo.InterfaceType.IsTVMInterface() || deviceParameters.DeviceSupportedVoltages.Contains(zoneParameters.Voltage))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		private static bool CheckVoltageCompatibilityForLookAlikeModels(DomainDeviceBase device, ZoneParameters zoneParameters, DeviceParameters deviceParameters)
		{
			// Only auto control station devices with one output and control station device info
			// are tried. Each look-alike model's first controller info is tested in turn, and the
			// first that accepts the voltage and load type passes.
			bool isValid = false;
			var controlStationDevice = device as ControlStationDevice;
			if(controlStationDevice != null)
			{
				if(controlStationDevice.IsAuto && controlStationDevice.ModelInfo.ControlStationDeviceInfo != null && controlStationDevice.childSwitchLegControllers.Count == 1)
				{
					var modelInfosOFLookAlikes = LoadInterfaceCalculator.GetAllModelInfosWithSameDeviceLookType(controlStationDevice.ModelInfo);
					foreach(var modelInfo in modelInfosOFLookAlikes)
					{
						isValid = CheckVoltageCompatibilityWithSwitchLegController(modelInfo.SwitchLegControllerInfoList[0], zoneParameters, deviceParameters);
						if (isValid)
						{
							break;
						}
					}
				}
			}
			return isValid;
		}

		private static bool CheckIfInterfaceSupportedAtCountryVoltage(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo loadInterfaceModelInfo)
		{
			Project project = Project.Fetch();
			// A missing interface model needs no filtering and passes; otherwise the project's
			// model filter decides.
			return loadInterfaceModelInfo == null ? true : project.IsModelFiltered(loadInterfaceModelInfo);
		}

		public static bool CheckLoadTypeCompatibilityWithSwitchLegController(SwitchLegControllerInfo switchlegControllerInfo, ZoneParameters zoneParameters)
		{
			// The load type passes when the controller accepts it directly at the zone's voltage
			// and power unit type, or when any compatible load interface lists it. The interface
			// test does not look at voltage.
			if (switchlegControllerInfo.GetCompatibleLoadTypesWithVoltage(zoneParameters.Voltage, zoneParameters.PowerUnitType).Contains(zoneParameters.LoadType))
			{
				return true;
			}

			foreach (var loadInterfaceModelInfo in switchlegControllerInfo.CompatibleLoadInterfaceList)
			{
				foreach (var pointLookupInfo in loadInterfaceModelInfo.Value.LoadInterfaceInfo.PowerLookupInfos)
				{
					if (pointLookupInfo.Value.LoadType == zoneParameters.LoadType)
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion Methods [ALL]
	}
}
