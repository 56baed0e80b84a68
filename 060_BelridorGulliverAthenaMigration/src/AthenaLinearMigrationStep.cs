/*
 * Converts enclosures that are marked for replacement into smart lamps, keeping fixture, zone,
 * drawing and link data. Execute works in four phases in a fixed order. First, each enclosure's
 * data is captured and the enclosure is deleted, then rebuilt as a smart lamp under a fixture and
 * zone shared by original name. Next, the old linear fixtures whose names were reused are deleted
 * with their switch legs, and the captured names and numbers are written to the new fixtures and
 * zones. Finally, the deferred log entries are sent. The fields hold per-run state shared with
 * each AthenaLinearMigrationData built during the run.
 */
#nullable disable

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.AthenaMigration;

internal class AthenaLinearMigrationStep : IMigrationStepHandler
{
	/// <summary>
	/// Passed to every AthenaLinearMigrationData constructor as shared state, and emptied after all
	/// enclosures are replaced.
	/// </summary>
	private readonly List<MigratedFixtureDetails> migratedFixtureDetails = [];
	/// <summary>
	/// Filled at the start of Execute with the names of all fixtures before any deletion, then
	/// handed to each data object.
	/// </summary>
	private readonly List<string> allFixtureNames = [];

	/// <summary>
	/// Passed by ref to each data object, so its value carries from one enclosure to the next and
	/// persists on the instance.
	/// </summary>
	private int counter = 1;


	/// <summary>
	/// True if there is a linear fixture with no assignments, an enclosure marked for replacement,
	/// or a qualifying switch leg on a linear fixture.
	/// </summary>
	public virtual bool IsApplicable(MigrationStepParameter migrationStepParameter)
	{
		Project project = migrationStepParameter.Project;

		return GetFixtures(project).Any()
			|| GetDevices(project).Any()
			|| GetLoads(project).Any();
	}


	public void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
	{
		Project project = migrationStepParameter.Project;

		allFixtureNames.AddRange(project.GetFixtures().Select(fixture => fixture.Name));

		// newFixtures maps an original fixture name to its replacement, and newZones holds the
		// original zone name, area, new zone and original number. Logs are kept per lamp so the
		// paths can be refreshed after renaming.
		Dictionary<string, Fixture> newFixtures = [];
		Dictionary<SmartLamp, ChangeObjectMigrationLogItem> logs = [];
		List<Tuple<string, Area, Zone, uint>> newZones = [];

		if (!cancellationToken.IsCancellationRequested)
		{
			// ToList takes the enclosure list once before the loop, because each call deletes the
			// enclosure it is given.
			GetDevices(project).ToList().ForEach(device =>
			{
				ReplaceWithSmartLamp(project, device, newFixtures, newZones, logs, ExceptionHandler, cancellationToken);
			});

			//Clearing out, to avoid unwanted duplications
			migratedFixtureDetails.Clear();
		}

		if (!cancellationToken.IsCancellationRequested)
		{
			// Only linear fixtures whose name was reused by a replacement are removed. Their
			// switch legs are deleted first, Distinct keeps a leg shared by several assignments
			// from being deleted twice, and then the fixture itself is deleted.
			project.GetFixtures().Where(fixture => fixture.IsOblaniaLinearFixture() && newFixtures.ContainsKey(fixture.Name))
				.ToList()
				.ForEach(fixture =>
				{
					foreach (SwitchLeg switchLeg in fixture.GetAllFixtureAssignments()	.Where(fa => !fa.IsDeleted)	.Select(fixtureAssignment => fixtureAssignment.BelridorParent)	.OfType<SwitchLeg>()
								.Distinct()	.ToList())
					{
						if (!cancellationToken.IsCancellationRequested)
						{
							SwitchlegHelper.Delete(switchLeg, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.NotSupportedInAthena);
						}
					}

					FixtureHelper.Delete((Fixture)fixture, ExceptionHandler, null, cancellationToken, ActionReasonType.NotSupportedInAthena);
				});
		}

		if (!cancellationToken.IsCancellationRequested)
		{
			// The new fixtures still carry default names up to this point. They take the original
			// names only after the same-named old fixtures are gone. If renaming throws, the log
			// records the name the fixture kept.
			newFixtures.Keys.ForEach(fixtureName =>
			{
				try
				{
					newFixtures[fixtureName].Name = fixtureName;
				}
				catch
				{
					MessageLogger?.Invoke(new ChangeObjectMigrationLogItem(ObjectType.Fixture, fixtureName, ObjectType.Fixture, newFixtures[fixtureName].Name, ActionReasonType.NotSupportedInAthena));
				}
			});
		}

		newZones.ForEach(newZoneTuple =>
		{
			if (!cancellationToken.IsCancellationRequested)
			{
				try
				{
					newZoneTuple.Item3.Name = newZoneTuple.Item1;
				}
				catch
				{
					//Unable to Set ZoneName as matching zone is not found in the area, exception thrown
				}
			}

			if (!cancellationToken.IsCancellationRequested)
			{
				try
				{
					// A captured number of zero means there is no number to restore, so the zone
					// keeps the one it was given.
					if (newZoneTuple.Item4 > 0)
					{
						newZoneTuple.Item3.ZoneNumber = newZoneTuple.Item4;
					}
				}
				catch
				{
					//Unable to Set Zone Number as there is an existing zone with matching number in the area, exception thrown
				}
			}
		});

		// Log entries are sent even after cancellation, but then they keep the path recorded when
		// the lamp was created instead of the path after renaming.
		if (MessageLogger != null)
		{
			logs.ForEach(log =>
			{
				if (!cancellationToken.IsCancellationRequested)
				{
					log.Value.NewObjectPath = log.Key.GetDisplayPathWithoutRootArea();
				}

				MessageLogger.Invoke(log.Value);
			});
		}
	}


	private IEnumerable<Fixture> GetFixtures(Project project)
	{
		return project.GetFixtures().Where(fixture => fixture.IsOblaniaLinearFixture() && !fixture.GetAllFixtureAssignments().Any());
	}


	/// <summary>
	/// Selects every enclosure under the root area that the replacement predicate marks.
	/// </summary>
	private IEnumerable<ProjectDomainObjectBase> GetDevices(Project project)
	{
		return project.GetRootArea().GetAllEnclosures().Where(enc => enc.IsEnclosureToBeReplacedWithOblaniaLoad());
	}


	/// <summary>
	/// Captures the enclosure's data, area, type and path before deleting it, because the
	/// replacement is built from that copy afterwards. A PreValidationException is reported only
	/// as CannotProceedWithMigration when the display-info limit is exceeded and a handler is
	/// given. Any other failure goes to ExceptionHandler, or is rethrown when there is none.
	/// </summary>
	private void ReplaceWithSmartLamp(Project project, ProjectDomainObjectBase device, Dictionary<string, Fixture> newFixtures, List<Tuple<string, Area, Zone, uint>> newZones, Dictionary<SmartLamp, ChangeObjectMigrationLogItem> logs, Action<Exception> ExceptionHandler, CancellationToken cancellationToken)
	{
		if (cancellationToken.IsCancellationRequested)
		{
			return;
		}

		try
		{
			Area area = (Area)device.GetAncestorObject(ObjectType.Area);

			AthenaLinearMigrationData athenaLinearMigrationData = new((Enclosure)device, migratedFixtureDetails, allFixtureNames, ref counter); //Stored the details to preserve them
			ObjectType originalObjectType = device.ObjectType;
			string originalPath = device.Path.FullPathWithoutRootArea;

			DeviceHelper.Delete(device, ExceptionHandler, null, cancellationToken, ActionReasonType.NotSupportedInAthena, ToolboxPlatformTypes.Athena); // Deleting the device to create a SmartLamp

			try
			{
				Fixture newFixture = GetMatchingFixture(project, newFixtures, athenaLinearMigrationData);
				Zone zone = GetMatchingZone(area, newZones, athenaLinearMigrationData);

				SmartLamp smartLamp = null;

				// With both a fixture and a zone, the lamp goes into that zone on the captured
				// sheet. With only a fixture, it is added plainly. With neither, it falls back to
				// the fixture type for the enclosure type.
				if (zone != null && newFixture != null)
				{
					smartLamp = area.AddNewSmartLamp(newFixture, zone, athenaLinearMigrationData.GraphicalSheet);
				}
				else if (newFixture != null)
				{
					smartLamp = area.AddNewSmartLamp(newFixture);
				}
				else
				{
					smartLamp = area.AddNewSmartLamp(athenaLinearMigrationData.EnclosureType.GetSmartLampFixtureTypeForConversion());
				}

				if (smartLamp != null)
				{
					// The lamp's zone is registered under the original name, so later enclosures
					// in the same area with that name find it through GetMatchingZone.
					if (!string.IsNullOrWhiteSpace(athenaLinearMigrationData.ZoneName))
					{
						zone = smartLamp.GetAssociatedZone();

						if (athenaLinearMigrationData.ZoneDescription != null)
						{
							zone.ZoneDescription = athenaLinearMigrationData.ZoneDescription;
						}

						try
						{
							// If the colour lookup throws, the zone keeps its current colour.
							zone.ZoneColor = ZoneColorInfo.Fetch(athenaLinearMigrationData.ZoneColorInfoId);
						}
						catch
						{
						}

						newZones.Add(new(athenaLinearMigrationData.ZoneName, area, zone, athenaLinearMigrationData.ZoneNumber));
					}

					PreserveData(smartLamp, athenaLinearMigrationData);

					logs.Add(smartLamp, new(originalObjectType, originalPath, smartLamp.ObjectType, smartLamp.GetDisplayPathWithoutRootArea(), ActionReasonType.NotSupportedInAthena, ToolboxPlatformTypes.Athena));
				}
			}
			catch (PreValidationException pe)
			{
				if (pe.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DisplayInfoNumberExceedsLimit && ExceptionHandler != null)
				{
					ExceptionHandler.Invoke(new CannotProceedWithMigration(pe.Message));
				}
				else
				{
					throw;
				}
			}
		}
		catch (Exception e)
		{
			if (ExceptionHandler != null)
			{
				ExceptionHandler.Invoke(e);
			}
			else
			{
				throw;
			}
		}
	}


	/// <summary>
	/// Matches on both name and area, so the same zone name in two areas yields separate zones.
	/// Returns null when there is no name or no zone has been registered yet.
	/// </summary>
	private Zone GetMatchingZone(Area area, List<Tuple<string, Area, Zone, uint>> newZones, AthenaLinearMigrationData athenaLinearMigrationData)
	{
		Zone zone = null;

		if (!string.IsNullOrWhiteSpace(athenaLinearMigrationData.ZoneName))
		{
			Tuple<string, Area, Zone, uint> newZone = newZones.FirstOrDefault(newzone => newzone.Item1 == athenaLinearMigrationData.ZoneName && newzone.Item2 == area);

			if (newZone != null)
			{
				zone = newZone.Item3;
			}
		}

		return zone;
	}


	/// <summary>
	/// Reuses the fixture already created for the same original name. Otherwise it creates one: a
	/// 0-10V enclosure gets Oblania_0_10V_Linear and any other type gets Oblania_L_Ink_Linear. The new
	/// fixture has a default name, which Execute replaces later. Returns null when no fixture name
	/// was captured.
	/// </summary>
	private Fixture GetMatchingFixture(Project project, Dictionary<string, Fixture> newFixtures, AthenaLinearMigrationData athenaLinearMigrationData)
	{
		Fixture fixture = null;
		if (!string.IsNullOrWhiteSpace(athenaLinearMigrationData.FixtureName))
		{
			if (newFixtures.ContainsKey(athenaLinearMigrationData.FixtureName))
			{
				fixture = newFixtures[athenaLinearMigrationData.FixtureName];
			}
			else
			{
				LoadType loadType = athenaLinearMigrationData.EnclosureType == EnclosureType._0_10V ? LoadType.Oblania_0_10V_Linear : LoadType.Oblania_L_Ink_Linear;
				fixture = project.AddNewFixture(loadType, project.GetDefaultNewFixtureName(string.Empty));

				SmartLampFixtureType smartLampFixtureType = athenaLinearMigrationData.EnclosureType.GetSmartLampFixtureTypeForConversion();

				if (fixture.FixtureProductType != smartLampFixtureType)
				{
					fixture.SetPropertyInternal(nameof(Fixture.FixtureProductType), smartLampFixtureType);
				}

				if (athenaLinearMigrationData.FixtureDescription != null)
				{
					fixture.FixtureDescription = athenaLinearMigrationData.FixtureDescription;
				}
				if (athenaLinearMigrationData.FixtureNotes != null)
				{
					fixture.Notes = athenaLinearMigrationData.FixtureNotes;
				}

				// The captured wattage is written to both the lamp and the fixture wattage.
				fixture.Voltage = athenaLinearMigrationData.FixtureVoltage;
				fixture.LampWattage = athenaLinearMigrationData.FixtureWattage;
				fixture.FixtureWattage = athenaLinearMigrationData.FixtureWattage;

				fixture.TrySetProperty((fixture, val) => fixture.LampQuantity = val, athenaLinearMigrationData.FixtureQty);

				newFixtures.Add(athenaLinearMigrationData.FixtureName, fixture);
			}
		}

		return fixture;
	}


	/// <summary>
	/// Switch legs of linear fixtures that either have no controller, or whose controller's
	/// grandparent enclosure passes IsAthenaN3Device.
	/// </summary>
	private IEnumerable<SwitchLeg> GetLoads(Project project)
	{
		return project.GetFixtures()
				.Where(fixture => fixture.LoadType.IsOblaniaLinear())
				.SelectMany(fixture => fixture.GetAllFixtureAssignments().Select(fixtureAssignment => fixtureAssignment.BelridorParent).OfType<SwitchLeg>().Distinct())
				.Where(swl => swl.ZonableControllerAssignedTo == null || DeviceHelper.IsAthenaN3Device(swl.ZonableControllerAssignedTo.BelridorParent.BelridorParent as Enclosure));
	}


	/// <summary>
	/// Copies the captured name, emergency mode, drawing data, sheet and link onto the new lamp.
	/// Any failure is swallowed, so the steps that ran before it stay applied and the rest are
	/// skipped.
	/// </summary>
	private static void PreserveData(SmartLamp lamp, AthenaLinearMigrationData athenaLinearMigrationData)
	{
		try
		{
			if (!string.IsNullOrWhiteSpace(athenaLinearMigrationData.DeviceName))
			{
				lamp.Name = athenaLinearMigrationData.DeviceName;
			}

			if (athenaLinearMigrationData.IsEmergency)
			{
				lamp.Emitter.EmergencyModeType = EmergencyModeType.Programmable; //Because the emergency mode type is Programmable for Athena N3 Kx Linear (Boulder and BPGA2E)
			}

			GraphicalDomainObjectBase graphic = lamp.GetAssignedGraphicalObject();
			if (graphic != null)
			{
				graphic.SetPropertyInternal(nameof(GraphicalDomainObjectBase.DrawingData), athenaLinearMigrationData.DrawingData);

				// The graphic is moved only when the captured sheet differs from its default
				// parent floor, and a null sheet is skipped.
				if (athenaLinearMigrationData.GraphicalSheet != graphic.DefaultParentFloor)
				{
					athenaLinearMigrationData.GraphicalSheet?.MoveGraphicalitem(graphic);
				}
			}

			if (athenaLinearMigrationData.Link != null)
			{
				athenaLinearMigrationData.Link.AssignLinkNode(lamp.LinkNode);
			}
		}
		catch
		{
		}
	}
}
