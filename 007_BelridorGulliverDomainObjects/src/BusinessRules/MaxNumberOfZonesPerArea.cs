/*
 * Enforces a per-area ceiling on lighting zones as a pre-validation business rule, checked both
 * when a domain property changes and before a command runs. Each ValidateRule override works out
 * how many new lighting zones an operation would create in its target area, then passes that
 * number to VerifyZoneCountForParentArea, which compares it with the current count from
 * GetLightingZonesCount. Move and paste paths share GetMovedZoneCount, which turns a set of switch
 * legs, switch leg groups and emitters into a zone count, judging each zone only once through
 * IsObjectMovementAddZoneInArea. Paste checks read the shared clipboard options, and a paste
 * already under way can be accepted up front by ValidateWhenPasteIsInProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using AddNewGraphicalControlStationCommand = Belridor.Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand;
using AddNewGraphicalSmartLampCommand = Belridor.Gulliver.DomainObjects.Commands.AddNewGraphicalSmartLampCommand;
using AddNewGraphicalSwitchLegGroupCommand = Belridor.Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	/// <summary>
	/// Implements a business rule to ensure that the maximum number of zones per area is not crossed.
	/// </summary>
	internal class MaxNumberOfZonesPerArea : PreValidationBusinessRuleBase
	{
		/// <summary>
		/// The maximum number of lighting zones allowed in an area.
		/// </summary>
		private const long MaxZonesPerArea = 100;

		/// <summary>
		/// Enclosure device class for which zones are not auto assigned.
		/// </summary>
		private const int EnclosureDeviceClassWithoutAutoAssignment = 101056769;

		/// <summary>
		/// Control station device class for which the replace command checks the zone count.
		/// </summary>
		private const int ReplaceableControlStationDeviceClass = 33816833;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MaxNumberOfZonesPerArea"/> class.
		/// </summary>
		/// <param name="domainObjectType">A System.Type instance representing the type of domain object validated by this rule.</param>
		/// <param name="propertyName">The property name that this rule validates.</param>
		/// <param name="errorMessageStringKey">The I18N string key for the error message.</param>
		private MaxNumberOfZonesPerArea(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
		{
			// Both constructors set the same error code, so every failure from this rule reports
			// the max-zones-per-area code whether it came from a property change or from a
			// command.
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxZonesPerAreaErrorCode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MaxNumberOfZonesPerArea"/> class.
		/// </summary>
		/// <param name="domainObjectType">A System.Type instance representing the type of domain object to which the command belongs.</param>
		/// <param name="commandType">A System.Type instance representing the type of command validated by this rule.</param>
		/// <param name="errorMessageStringKey">The I18N string key for the error message.</param>
		private MaxNumberOfZonesPerArea(Type domainObjectType, Type commandType,
			I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
		{
			// The base constructor takes the command type first and the domain object type second,
			// the reverse of this constructor's parameter order.
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxZonesPerAreaErrorCode;
		}

		/// <summary>
		/// Creates and returns a new instance of MaxNumberOfZonesPerArea business rule
		/// </summary>
		/// <param name="domainObjectType">The type of the domain object on which this rule applies.</param>
		/// <param name="propertyName">The property name being validated and which triggers the business rule.</param>
		/// <param name="errorMessageStringKey">The key to the error message string for this rule.</param>
		/// <returns>A new instance of MaxNumberOfZonesPerAreaRule rule.</returns>
		public static MaxNumberOfZonesPerArea Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			// This factory builds the property-change form of the rule, which is handled by the
			// ValidateRule(IDomainObject, object) override.
			return new MaxNumberOfZonesPerArea(domainObjectType, propertyName, errorMessageStringKey);
		}

		/// <summary>
		/// Creates and returns a new instance of MaxNumberOfZonesPerArea business rule
		/// </summary>
		/// <param name="domainObjectType">A System.Type instance representing the type of domain object to which the command belongs.</param>
		/// <param name="commandType">A System.Type instance representing the type of command validated by this rule.</param>
		/// <param name="errorMessageStringKey">The I18N string key for the error message.</param>
		public static MaxNumberOfZonesPerArea Create(Type domainObjectType, Type commandType,
			I18NStringKey errorMessageStringKey)
		{
			// This factory builds the command form of the rule, which is handled by the
			// ValidateRule(ICommand, IDomainObject) override.
			return new MaxNumberOfZonesPerArea(domainObjectType, commandType, errorMessageStringKey);
		}
		#endregion

		#region ValidateRule

		/// <inheritdoc />
		protected override bool ValidateRule(IDomainObject target, object propertyValue)
		{
			// Starts as valid, so a target or property that matches none of the cases below
			// passes.
			bool ruleIsValid = true;

			// Validate when the load type of a fixture is changed
			if (target is Fixture && PropertyName == nameof(Fixture.LoadType))
			{
				// For a load type change, propertyValue is the incoming load type, and
				// fixture.LoadType still holds the old one.
				LoadType newFixtureLoadType = (LoadType)propertyValue;
				Fixture fixture = (Fixture)target;

				// Zones are counted only when a load type that does not support zoning switches to
				// one that does; every other transition leaves the zone count unchanged and
				// passes.
				if (!fixture.LoadType.DoesLoadTypeSupportZoning() && newFixtureLoadType.DoesLoadTypeSupportZoning())
				{
					// Assignments in warehouse areas are dropped, and the rest are grouped by
					// their ancestor area. Each group asks for one zone per assignment; for
					// example, three assignments in an area that already holds 95 zones check 95 +
					// 2 = 97 against the limit, and that passes.
					foreach (IGrouping<Area, FixtureAssignment> fixtureAssignmentsByArea in fixture.GetAllFixtureAssignments()
																								.Where(fa => !((Area)fa.GetAncestorObject(ObjectType.Area)).IsWarehouseArea)
																								.GroupBy(fa => (Area)fa.GetAncestorObject(ObjectType.Area)))
					{
						// The loop stops at the first area that would go over the limit, so areas
						// after it are never checked.
						ruleIsValid = VerifyZoneCountForParentArea(fixtureAssignmentsByArea.Key, fixtureAssignmentsByArea.Count());
						if (!ruleIsValid)
						{
							return ruleIsValid;
						}
					}
				}
			}

			// checking validate case on FixtureGroup LoadType because FG do not have ParentArea 
			// to check the Validate case on FixtureGroup.LoadType as we are validating using its assigned fixture when LoadType change
			if (target is FixtureGroup fixtureGroup && PropertyName == nameof(Fixture.LoadType) && !((FixtureGroup)target).IsWhiteTunableFixtureGroup)
			{
				// A fixture group is checked through its assigned fixtures. Each fixture reuses
				// this method with the same propertyValue, and because PropertyName is still
				// LoadType, the call goes into the fixture branch above. White-tunable groups are
				// skipped entirely.
				foreach (Fixture fixture in fixtureGroup.ObservableAssignedFixtures)
				{
					// One fixture that would break the limit in any of its areas rejects the whole
					// group change.
					if (!ValidateRule(fixture, propertyValue))
					{
						return false;
					}
				}
			}

			//Validate when the assigned fixture in a FA is changed
			FixtureAssignment fa = target as FixtureAssignment;
			// Swapping the fixture on a single assignment can create at most one zone, in the
			// assignment's ancestor area.
			if (fa is not null && PropertyName == nameof(FixtureAssignment.AssignedFixture))
			{
				// If the new loadType supports zoning and the earlier one does not then there is a need to 
				//verify the number of zones in the parent area!
				Fixture newFixture = propertyValue as Fixture;
				// fa.AssignedFixture is still the old fixture at this point. A null or non-fixture
				// propertyValue skips the check.
				if (newFixture is not null && !fa.AssignedFixture.LoadType.DoesLoadTypeSupportZoning() &&
					newFixture.LoadType.DoesLoadTypeSupportZoning())
				{
					// The ancestor is cast with as, so an assignment with no Area ancestor passes
					// null to the check.
					ruleIsValid = VerifyZoneCountForParentArea(fa.GetAncestorObject(ObjectType.Area) as Area, 1);
				}
			}

			// Reaching this point means no branch found a violation, or the target was not one
			// this override handles.
			return ruleIsValid;
		}

		/// <inheritdoc />
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			// Command branches fill this in. Not every branch uses it, because some read the area
			// from the command and others read it from the target.
			Area parentArea = null;

			// A paste already under way that ValidateWhenPasteIsInProgress accepts skips every
			// command check below.
			if (ClipboardContext.Instance.IsPasteInProgress && ValidateWhenPasteIsInProgress())
			{
				return true;
			}

			// This is a separate if rather than the head of the else-if chain. A fixture command
			// that does not return here therefore goes on into the chain, where the closing Area
			// fallback can still check one zone if the target is an Area.
			if (command is AddNewGraphicalFixtureAssignmentCommand fixtureCommand)
			{
				parentArea = fixtureCommand.ParentArea;

				// A new zone is created only when the fixture's load type supports zoning and the
				// command names neither an existing zone nor an existing fixture assignment.
				if (fixtureCommand.Fixture.LoadType.DoesLoadTypeSupportZoning() && fixtureCommand.Zone == null  && fixtureCommand.FixtureAssignment == null)
				{
					return VerifyZoneCountForParentArea(parentArea, 1);
				}
			}

			// A smart lamp whose ChromaZone is already set joins that zone and needs no new one.
			if (command is AddNewGraphicalSmartLampCommand smartLampCommand)
			{
				parentArea = smartLampCommand.ParentArea;

				// smart lamps are always assigned to new zones upon addition
				if (smartLampCommand.ChromaZone == null)
				{
					return VerifyZoneCountForParentArea(parentArea, 1);
				}
			}
			else if (command is AddNewChildCommand addNewChildCommand)
			{
				// A new child counts as one zone only when its object type is a lighting zone and
				// the command targets an Area.
				parentArea = target as Area;

				if (parentArea is not null && addNewChildCommand.ChildObjectType.IsLightingZone())
				{
					return VerifyZoneCountForParentArea(parentArea, 1);
				}
			}
			else if (command is AddNewSwitchLegWithLoadTypeCommand addNewSwitchLegWithLoadTypeCommand)
			{
				parentArea = target as Area;
				// The command parameters are an object array with the load type at index 1. A
				// different layout would make this cast throw.
				LoadType loadType = (LoadType)((object[])command.CommandParameters)[1];
				if (parentArea is not null && loadType.DoesLoadTypeSupportZoning())
				{
					return VerifyZoneCountForParentArea(parentArea, 1);
				}
			}
			else if (command is AddNewEmitterCommand)
			{
				parentArea = target as Area;
				if (parentArea is not null)
				{
					// If any command parameter is a Zone, the emitter joins that zone. Otherwise a
					// fresh zone is assumed and one zone is checked.
					if (!((object[])command.CommandParameters).Any(param => param is Zone))
					{
						return VerifyZoneCountForParentArea(parentArea, 1);
					}
				}

				// Emitter commands on targets that are not areas always pass.
				return true;
			}
			else if (command is AddNewGraphicalSwitchLegGroupCommand switchLegGroupCommand)
			{
				parentArea = switchLegGroupCommand.ParentArea;
				// Index 1 holds the fixture group and index 2 the switch leg group, which may be
				// null. The overload counts new zones only when the switch leg group is null.
				FixtureGroup fixtureGroup = (FixtureGroup)((object[])switchLegGroupCommand.CommandParameters)[1];
				SwitchLegGroup switchLegGroup = (SwitchLegGroup)((object[])switchLegGroupCommand.CommandParameters)[2];
				return VerifyZoneCountForParentArea(parentArea, fixtureGroup, switchLegGroup);
			}
			else if (command is AddNewAreaChildCommand addNewAreaChildCommand)
			{
				// Index 0 of the parameters is the target area. By C# precedence the condition
				// reads as: auto-assignment is supported, or a receptacle with a null sixth
				// parameter, or an async controller device.
				Area area = ((object[])addNewAreaChildCommand.CommandParameters)[0] as Area;
				if (IsAutoAssignmentSupported(addNewAreaChildCommand.ModelInfo) || (ControlStationDevice.IsReceptacleDevice(addNewAreaChildCommand.ModelInfo.Id)
						&& ((object[])addNewAreaChildCommand.CommandParameters)[5] == null
						||
						(addNewAreaChildCommand.ModelInfo.ControlStationDeviceInfo != null && addNewAreaChildCommand.ModelInfo.ControlStationDeviceInfo
							.ControlStationDeviceType == ControlStationDeviceType.AsyncController)))

				{
					// One zone is requested for each entry in the model's zone control list, so a
					// model with four entries needs four free zones in the area.
					return VerifyZoneCountForParentArea(area, addNewAreaChildCommand.ModelInfo.ZoneControlUIInfoList.Count);
				}
			}
			else if (command is AddNewControlStationChildCommand addNewControlStationChildCommand)
			{
				// Index 0 is the control station. The area is the control station's parent, which
				// is null if that parent is not an Area.
				Area parentAreaToAdd = ((ControlStation)((object[])addNewControlStationChildCommand.CommandParameters)[0]).BelridorParent as Area;

				// Only receptacle devices are checked here. Every other device added to a control
				// station passes.
				if (ControlStationDevice.IsReceptacleDevice(addNewControlStationChildCommand.ModelInfo.Id))
				{
					// A null sixth parameter means one new zone is needed.
					if(((object[])addNewControlStationChildCommand.CommandParameters)[5] == null)
					{
						// This checks one zone, which covers the receptacle's single switch leg.
						return VerifyZoneCountForParentArea(parentAreaToAdd, 1);
					}
					else if(!(bool)((object[])addNewControlStationChildCommand.CommandParameters)[6] || addNewControlStationChildCommand.ModelInfo.IsViveModel())
					{
						// A non-null sixth parameter still needs a zone when the bool at index 6
						// is false or the model passes IsViveModel.
						return VerifyZoneCountForParentArea(parentAreaToAdd, 1);
					}
				}
			}
			else if (command is PasteCommand pasteCommand)
			{
				 // Single-object pastes are handled by ValidateForPasteCommand, which sizes the
				 // paste by object type and clipboard options.
				 return ValidateForPasteCommand(pasteCommand, target);
			}
			else if (command is PasteAllCommand pasteCommandPasteAll && pasteCommandPasteAll.IsZoneAutoAssigned)
			{
				// Only auto-assigned PasteAll commands are checked. Each paste parameter is judged
				// against its own target area, and the first area that would go over the limit
				// rejects the whole paste.
				foreach (PasteActionCommandParameter pasteParameter in pasteCommandPasteAll.PasteParameters)
				{
					// The requested count sums the locally assigned zones of every device on
					// pasted graphical control stations. For example, two stations whose devices
					// hold 2 and 3 local zones request 5. Other pasted object kinds add nothing
					// here.
					Area targetArea = (Area)pasteParameter.TargetArea;
					// We need to check all GraphicalControlStations for ControlStation Devices
					// count because this limitation only relates to Lighting Devices being added 
					// 407 Project V1.5 Render Zones to Canvases
					int numberOfRequestedZones = pasteParameter.ObjectsToPaste.Where(
							item => item.GraphicalObjectToPaste is GraphicalControlStation)
						.SelectMany(item => ((GraphicalControlStation)item.GraphicalObjectToPaste).AssociatedDomainObject.ObservableControlStationDevices)
						.Sum(device => device.GetLocallyAssignedZones().Count);

					if (!VerifyZoneCountForParentArea(targetArea, numberOfRequestedZones))
					{
						return false;
					}
				}

				return true;
			}
			else if (command is MoveBeforeOrAfterChildCommand moveBeforeOrAfterChildCommand)
			{
				// Reordering an area among its siblings adds no zones. The only check is that the
				// moved area does not already hold more lighting zones than the maximum.
				ProjectDomainObjectBase childObject = (ProjectDomainObjectBase)moveBeforeOrAfterChildCommand.Child;

				if (childObject.ObjectType == ObjectType.Area)
				{
					Area d = childObject as Area;
					if (d != null)
					{
						return VerifyZoneCountForPastedArea(d);
					}
				}
			}
			else if (command is MoveChildCommand moveChildCommand)
			{
				ProjectDomainObjectBase childToMove = (ProjectDomainObjectBase)moveChildCommand.Child;
				// VerifyZoneCountOnMove returns isValid as true only when the move adds at least
				// one zone. A move that adds none skips the area check and passes through to the
				// final return.
				var  VerifyZoneCountOnMovereply =  VerifyZoneCountOnMove(childToMove, target);
				bool isValid = VerifyZoneCountOnMovereply.isValid;
				int zoneCount = VerifyZoneCountOnMovereply.moveZoneCount;
				// For an area, isValid says whether the moved area is within the maximum.
				if (childToMove.ObjectType == ObjectType.Area)
				{
					return isValid;
				}
				// target is cast with as, so a move into a control station passes a null area to
				// the check.
				if (isValid)
				{
					return VerifyZoneCountForParentArea(target as Area, zoneCount);
				}
			}
			else if (command is MoveGraphicalShapeCommand moveGraphicalShapeCommand)
			{
				// parent area can be Area, Floor or edge building structure (e.g Roof)
				parentArea = (Area)target;
				// The target is cast directly to Area. Only switch legs, switch leg groups, smart
				// lamps, zones and control stations can give a non-zero count.
				int zonesMoved = GetZoneCountForMovedGraphicalShape(parentArea, moveGraphicalShapeCommand);
				if (zonesMoved > 0)
				{
					return VerifyZoneCountForParentArea(parentArea, zonesMoved);
				}
			}
			else if (command is MoveGraphicalShapesCommand moveGraphicalShapesCommand)
			{
				// Every affected area is checked separately against the objects moving into it.
				MoveGraphicalShapesCommandParameter parameter = moveGraphicalShapesCommand.MoveGraphicalShapesCommandParameter;
				// Ensure that zone count for all areas and floors that are affected by the move is correct or a supported range.
				foreach (Area area in parameter.GetAllAffectedAreas().Select(param =>
						 {
							 // An affected entry is either an Area or a GraphicalArea, whose
							 // domain area is used instead. Entries that resolve to null are
							 // filtered out below.
							 ProjectDomainObjectBase targetObject = param.GraphicalDomainObject;
							 // Validate both moved in Areas as well as target Area.
							 return targetObject as Area ?? ((GraphicalArea)targetObject).AssociatedDomainObject;
						 })
						 .Where(area => area != null))
				{
					// The private overload collects zonables from the graphical children moving
					// into this area. The first area that would go over the limit rejects the
					// move.
					if (!ValidateRule(area, parameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area)))
					{
						return false;
					}
				}
			}
			else if (command is PasteAreaCommand pasteAreaCommand)
			{
				// Only the first pasted object is looked at. If it is a GraphicalArea, the objects
				// the command moves into it are checked against that area's lighting zones.
				GraphicalArea graphicalArea =
					pasteAreaCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste)
						.FirstOrDefault() as GraphicalArea;
				if (graphicalArea is not null && !ValidateRule((Area)graphicalArea.GetAssociatedDomainObject(),
						pasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>()))
				{
					return false;
				}
			}
			else if (command is UpdateAssignedFixtureCommand updateAssignedFixtureCommand)
			{
				// For this command the target is the zone whose fixture assignments are being
				// replaced.
				Zone targetZone = (Zone)target;

				// When updating the fixture assignments by selecting the existing zone, the auto-creation of the new zones is 
				// prevented by the previous condition in this method. 
				// When updated via different zone or new zone, the fixture assignments to be updated should not exceed the maximum allowed
				if (updateAssignedFixtureCommand.NewZoneForSwitchLegsToUpdate != null
					&& targetZone.CanAddLoadsToExistingZone(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.NewFixtureObject))
				{
					// Loads that can join the existing zone need no new zone, so the check passes
					// without counting.
					return true;
				}
				
				// A new zone is needed if either the fixture assignments or the graphical objects
				// being updated would force one. The check is made against the zone's parent area.
				if (targetZone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.NewFixtureObject) 
					|| targetZone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.GraphicalObjectsToUpdate, updateAssignedFixtureCommand.NewFixtureObject))
				{
					return VerifyZoneCountForParentArea((Area)targetZone.BelridorParent, 1);
				}
			}
			else if (command is UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand)
			{
				Area targetArea = (Area)target;
				// The command works out how many zones it will create. The cast to int assumes
				// that number fits.
				int zonesReplaced = (int)updateMultiZoneFixtureAssignmentCommand.GetNumberOfZonesWillBeCreated();
				return VerifyZoneCountForParentArea(targetArea, zonesReplaced);
			}
			else if (command is MoveZonablesToZoneCommand moveSwitchlegsToZoneCommand)
			{
				// The target area receives the zonables. Emitters sit one level deeper, under a
				// smart lamp, so their source area is the grandparent.
				Area targetArea = (Area)target;
				bool addmultipleSwitchlegToExistingZone = false;

				foreach (IZonable zonable in moveSwitchlegsToZoneCommand.ListOfZonables)
				{
					// Example: zone Z holds switch legs A and B, and both move within the same
					// area. Z is reused, so no zone is added. Moving only A would split Z and
					// needs one new zone.
					Area sourceArea = zonable is Emitter ? zonable.BelridorParent.BelridorParent as Area : zonable.BelridorParent as Area;
					// 464 Multi-Zone TW support: If you are moving all Switchlegs in the zone the zone will not be created because
					// either the old zone will be reused or the entire zone will be moved up.  If you are moving one of a multizone,
					// then there is a new zone that will be created.  In this case I determine that case and skip doing this check.
					if (zonable.AssociatedZone != null && targetArea == sourceArea)
					{
						// The flag is set as soon as any zonable's whole current zone is part of
						// the move in the same area. The loop then stops.
						if (zonable.AssociatedZone.GetAssignedZonables()
							.All(z => moveSwitchlegsToZoneCommand.ListOfZonables.Contains(z)))
						{
							addmultipleSwitchlegToExistingZone = true;
							break;
						}
					}
				}

				// Naming a destination zone on the command means no zone is created, so the check
				// runs only when that zone is null.
				if (moveSwitchlegsToZoneCommand.Zone == null && !addmultipleSwitchlegToExistingZone)
				{
					return VerifyZoneCountForParentArea(targetArea, 1);
				}
			}
			else if (command is MoveSwitchlegGroupCommand moveSwitchlegGroupCommand)
			{
				// Every distinct associated zone among the moving switch legs counts as one zone.
				// Legs with no zone form one null group, so they also count as one. For example,
				// legs in zones A, A and B count as 2.
				Area targetArea = (Area)target;

				int zonesMoved = 0;

				foreach (IGrouping<Zone, SwitchLeg> switchLegGroup in moveSwitchlegGroupCommand.MovingSwitchLegs
							 .GroupBy(swlc => swlc.AssociatedZone))
				{
					zonesMoved++;
				}

				if (zonesMoved > 0)
				{
					return VerifyZoneCountForParentArea(targetArea, zonesMoved);
				}
			}
			else if (command is ReplaceCanvasChildItemCommand replaceCanvasChildItemCommand)
			{
				// The replaced item's parent is cast directly to Area.
				Area targetArea = (Area)replaceCanvasChildItemCommand.ParentObject;
				// JIRA CORE-22542 - Limit zones when using ReplaceCommand with load control device, 
				// don't just restrict to just Fuji | DIVA
				if (IsAutoAssignmentSupportedForReplaceCommand(replaceCanvasChildItemCommand) || ControlStationDevice.IsReceptacleDevice(replaceCanvasChildItemCommand.Template.ModelInfo.Id))
				{
					// Replacing a non-receptacle device requests the template model's full zone
					// control list count.
					if (!ControlStationDevice.IsReceptacleDevice(replaceCanvasChildItemCommand.ModelInfoToBeReplaced.Id))
					{
						return VerifyZoneCountForParentArea(targetArea,
							replaceCanvasChildItemCommand.Template.ModelInfo.ZoneControlUIInfoList.Count);
					}
					else
					{
						// Starting from the first device of the replaced control station, this
						// collects every receptacle device whose switch leg shares that device's
						// zone. The code assumes that first device is a receptacle with a switch
						// leg and a zone; otherwise the chain fails.
						IList<ReceptacleControlStationDevice> receptacleControlStationDevices = ((replaceCanvasChildItemCommand.DomainObjectToBeReplaced as ControlStation)
							.GetControlStationDevices().First() as ReceptacleControlStationDevice).AssociatedSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetAllAssociatedReceptacleDevices()).ToList();

						// A one-zone check is needed only when the new template passes IsViveModel
						// or is a dual load coupler, and more than one receptacle device shares
						// the zone.
						if((replaceCanvasChildItemCommand.Template.ModelInfo.IsViveModel() 
							|| replaceCanvasChildItemCommand.Template.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DualLoadCoupler) 
							&& receptacleControlStationDevices.Count > 1)
						{
							return VerifyZoneCountForParentArea(targetArea, 1);
						}
					}
				}
			}
			else if (command is AddNewGraphicalControlStationCommand addNewGraphicalControlStationCommand)
			{
				// Note that auto-assignment is tested on the template's model, while the zone
				// count is taken from the command's own ModelInfo.
				Area targetArea = (Area)addNewGraphicalControlStationCommand.ParentObject;

				// A receptacle template adds zones only when the command is not placing it into an
				// existing control station.
				if (IsAutoAssignmentSupported(addNewGraphicalControlStationCommand.Template.ModelInfo) 
					|| (
						addNewGraphicalControlStationCommand.ControlStation == null 
						&& ControlStationDevice.IsReceptacleDevice(addNewGraphicalControlStationCommand.Template.ModelInfo.Id)))
				{
					return VerifyZoneCountForParentArea(targetArea,
						addNewGraphicalControlStationCommand.ModelInfo.ZoneControlUIInfoList.Count);
				}
			}
			else if (target is Area targetArea)
			{
				// Any other command aimed at an Area is assumed to create one zone.
				return VerifyZoneCountForParentArea(targetArea, 1);
			}

			// Commands aimed at targets that are not areas, and branches that found no new zones,
			// pass.
			return true;
		}
		/// <summary>
		/// Gets the zone count For Paste.
		/// </summary>
		private (bool, int)  GetZoneCountForPaste(ProjectDomainObjectBase objectToClone, Area parentArea, IDictionary<object, object> pasteOptions)
		{
			// Only the Area case can report invalid. Every other case reports valid with its
			// computed count, and object types not listed report (true, 0).
			int zonesNeedToCloneCount = 0;
			switch (objectToClone.ObjectType)
			{
				case ObjectType.SwitchLegGroup:
					zonesNeedToCloneCount = GetZoneCountForSwitchLegGroupPaste((SwitchLegGroup)objectToClone, parentArea, pasteOptions);
					break;
				case ObjectType.Area:
					// For areas, the bool is the result of GetZoneCountForAreaPaste, and the count
					// comes back through its out parameter.
					return (GetZoneCountForAreaPaste((Area)objectToClone, pasteOptions, out zonesNeedToCloneCount),zonesNeedToCloneCount);
				case ObjectType.Zone:
				case ObjectType.ZonableZone:
					zonesNeedToCloneCount = GetZoneCountForZonePaste((Zone)objectToClone, parentArea, pasteOptions);
					break;
				case ObjectType.SmartLamp:
					zonesNeedToCloneCount = GetZoneCountForSmartLampPaste((SmartLamp)objectToClone, parentArea, pasteOptions);
					break;
				case ObjectType.Emitter:
					zonesNeedToCloneCount = GetZoneCountForEmitterPaste(pasteOptions);
					break;
				case ObjectType.SwitchLeg:
					zonesNeedToCloneCount = GetZoneCountForSwitchLegPaste((SwitchLeg)objectToClone, parentArea, pasteOptions);
					break;
				case ObjectType.FixtureAssignment:
					zonesNeedToCloneCount = GetZoneCountForFixtureAssignmentPaste((FixtureAssignment)objectToClone, parentArea, pasteOptions);
					break;
				case ObjectType.ControlStation:
				case ObjectType.ControlStationDevice:
				case ObjectType.ReceptacleControlStationDevice:
					zonesNeedToCloneCount = GetZoneCountForControlStationPaste(objectToClone, parentArea, pasteOptions);
					break;
			}

			return (true, zonesNeedToCloneCount) ;
		}

		/// <summary>
		/// Calculates the change in Zone count when switchlegs are moved.
		/// </summary>
		/// <param name="objectToMove">The object that needs to be Moved.</param>
		/// <param name="target">Target parent where object is to be Moved.</param>
		/// <returns>True if moving, else false.</returns>
		private (bool isValid, int moveZoneCount) VerifyZoneCountOnMove(ProjectDomainObjectBase objectToMove, IDomainObject target)
		{
			// This is null when the target is not an Area, for example a control station.
			// CalculateZonesToMove resolves that case separately.
			Area target1 = target as Area;
			int moveZoneCount = 0;
			Area sourceArea;
			// Change in zone count can only happened when switch-leg, switchlegGroup or smartlamp is moved across the area
			List<ProjectDomainObjectBase> zonesToMove = new();
			// Each case builds the zonables being moved, or a direct count, for the target area.
			// Unlisted object types leave the count at 0.
			switch (objectToMove.ObjectType)
			{
				// If area is moved then moving zone count is equal to total number of zones in the area
				case ObjectType.Area:
					if (objectToMove is Area area)
					{
						// Moving an area always returns a count of 0. The bool only says whether
						// the area itself is within the maximum.
						return(VerifyZoneCountForPastedArea(area), moveZoneCount);
					}
					break;
				case ObjectType.SwitchLeg:
					// If switch-leg is moved across the area, then change in the zone count will depend on whether we are removing entire zone from source 
					// or only SwitchLeg will remove from the source and we are adding into target area.
					// 1. If balance switch-leg is present in the source area and moving switch-leg in the different area then change in the zone count will be 0
					// If swicth-leg belongs to multifixture zone then entire zone will move with the multi-fixture switch-legs.
					// 2. If balance switch-leg is not present in the source area and moving switchleg to the different are then change will be 1, It will be 0 if current switch-leg
					// is multifixture switch-leg
					zonesToMove.Add(objectToMove);
					// GetMovedZoneCount returns 0 or 1 for a single switch leg, depending on
					// whether the target area already has a zone with the same fixture.
					moveZoneCount = GetMovedZoneCount(target1, zonesToMove);
					break;
				case ObjectType.SwitchLegGroup:
					// If switchlegGroup is Moved across the area then change in the moving zone count is either 0 or 1.
					// Zone count increased when we are moving Zone into other area from source area where such shade zone is not present.
					// Else zone count will be 0 because either zone already exist in target area or we are deleting orphan zone.
					zonesToMove.AddRange(((SwitchLegGroup)objectToMove).GetAssociatedSwitchLegs());
					// All switch legs of the group are passed together, so legs that share a zone
					// count that zone at most once.
					moveZoneCount = GetMovedZoneCount (target1, zonesToMove);
					break;
				case ObjectType.SmartLamp:
					// Change in zone count for smartlamp move is identitical to moving normall Lx switchleg which is associatedZone
					// with emitter so changing switch leg to smartlamp only.
					Emitter emitter = ((SmartLamp)objectToMove).Emitter;
					zonesToMove.Add(emitter);
					moveZoneCount = GetMovedZoneCount(target1, zonesToMove);
					break;
				case ObjectType.Emitter:
					zonesToMove.Add((Emitter)objectToMove);
					moveZoneCount = GetMovedZoneCount(target1, zonesToMove);
					break;
				case ObjectType.Zone:
				case ObjectType.ZonableZone:
					Zone zone = (Zone)objectToMove;
					// A zone moved to a different area adds one zone when
					// IsObjectMovementAddZoneInArea says it will remain there as a zone.
					if (zone.BelridorParent != target1 && IsObjectMovementAddZoneInArea(target1, objectToMove))
					{
						moveZoneCount ++;
					}
					break;
				case ObjectType.ControlStation:
					sourceArea = (objectToMove as ControlStation).BelridorParent as Area;
					// 256 DIVA movement of ControlStation zones sometimes negate the number of moved zones by the number added by assignment to new area
					moveZoneCount = CalculateZonesToMove(objectToMove, target, sourceArea, target1);
					break;
				case ObjectType.ControlStationDevice:
				case ObjectType.ReceptacleControlStationDevice:
					sourceArea = (objectToMove as ControlStationDevice).GetAncestorObject(ObjectType.Area) as Area;
					// 256 DIVA movement of ControlStation zones sometimes negate the number of moved zones by the number added by assignment to new area
					moveZoneCount = CalculateZonesToMove(objectToMove, target, sourceArea, target1);
					break;
				case ObjectType.Enclosure:
					// DIVA Double Zone Bug
					sourceArea = (objectToMove as Enclosure).BelridorParent as Area;
					// Moving an enclosure inside its own area changes nothing, so only moves
					// across areas are counted.
					if (target1 != sourceArea)
					{
						// Use the difference between number of areas that came out as affected and zones to return the number of zones 
						// being moved (Zones can be 0)
						moveZoneCount = NumberofZonesMoved(target1, objectToMove);
					}
					break;
			}

			// The first value is true exactly when the move adds zones, which is what the caller
			// uses to decide whether to check the area.
			return (moveZoneCount > 0, moveZoneCount);
		}

		private int CalculateZonesToMove(ProjectDomainObjectBase objectToMove, IDomainObject target, Area currentArea, Area parentArea)
		{
			// A null area means the move target was not an Area. If it is a control station, that
			// station's parent area is used as the destination.
			if (parentArea == null)
			{
				ControlStation parentControlStation = target as ControlStation;
				if (parentControlStation is not null)
				{
					parentArea = parentControlStation.BelridorParent as Area;
				}
			}

			// A device moving between areas brings the zones of its auto-zone switch legs. The
			// zone count is computed only for that case.
			if (parentArea != currentArea)
			{
				return NumberofZonesMoved(parentArea, objectToMove);
			}
			else
			{ return 0; }
		}

		/// <summary>
		/// Get the zones to be Moved because of GraphicalShape move.
		/// Moving zones count is based on control types of the moving fixture assignment, so calculation
		/// for the moving zones count will be same for both Move graphical shape and Move graphical shapes.
		/// </summary>
		/// <param name="moveGraphicalShapeCommand">MoveGraphicalShape command.</param>
		/// <returns>Change in the number of zones.</returns>
		private int GetZoneCountForMovedGraphicalShape(Area parentArea, MoveGraphicalShapeCommand moveGraphicalShapeCommand)
		{
			// This returns the number of zones the moved shape would add to parentArea. Object
			// types not listed give 0.
			int zoneCount = 0;
			// The command's Child is the domain object being moved. GraphicalObject is consulted
			// only in the Zone case.
			ProjectDomainObjectBase objectToMove = (ProjectDomainObjectBase)(moveGraphicalShapeCommand.Child);
			List<ProjectDomainObjectBase> zonablesToMove = new();
			switch (objectToMove.ObjectType)
			{
				case ObjectType.SwitchLeg:
					zonablesToMove.Add(objectToMove);
					zoneCount = GetMovedZoneCount(parentArea, zonablesToMove);
					break;
				case ObjectType.SwitchLegGroup:
					zonablesToMove.AddRange(((SwitchLegGroup)objectToMove).GetAssociatedSwitchLegs());
					zoneCount = GetMovedZoneCount(parentArea, zonablesToMove);
					break;
				case ObjectType.SmartLamp:
					Emitter emitter = ((SmartLamp)objectToMove).Emitter;
					zonablesToMove.Add(emitter);
					zoneCount = GetMovedZoneCount(parentArea, zonablesToMove);
					break;
				case ObjectType.Zone:
				case ObjectType.ZonableZone:
					// When a zone is dragged through its switch leg group graphic, that group's
					// switch legs are counted. Otherwise the zone itself is judged.
					GraphicalSwitchLegGroup graphicalSwitchLegGroup = moveGraphicalShapeCommand.GraphicalObject as GraphicalSwitchLegGroup;
					if (graphicalSwitchLegGroup is not null)
					{
						zonablesToMove.AddRange(graphicalSwitchLegGroup.AssociatedDomainObject.GetAssociatedSwitchLegs());
						zoneCount = GetMovedZoneCount(parentArea, zonablesToMove);
					}
					else
					{
						if (IsObjectMovementAddZoneInArea(parentArea, objectToMove))
						{
							zoneCount++;
						}
					}

					break;
				case ObjectType.ControlStation:
					// 407 Project V1.5 Render Zones to Canvases
					zoneCount = NumberofZonesMoved(parentArea, objectToMove);
					break;
			}

			return zoneCount;
		}

		private int GetZoneCountForSwitchLegGroupPaste(SwitchLegGroup switchLegGroup, Area parentArea, IDictionary<object, object> pasteOptions)
		{
			// Each control type in the fixture group counts one zone unless the target area
			// already has a zone with that type's first fixture. For example, two control types
			// with one existing match add 1. Each fixture list must be non-empty.
			int zonesNeedToCloneCount = 0;
			if (!IsCopyPastingAreaOrFloor(pasteOptions))
			{
				foreach (KeyValuePair<ControlType, List<Fixture>> controlTypeFixtureListPair in switchLegGroup.AssociatedFixtureGroup.ControlTypeToFixtureListMap)
				{
					if (parentArea.GetZoneWithSameFixture(controlTypeFixtureListPair.Value[0]) == null)
					{
						zonesNeedToCloneCount++;
					}
				}
			}

			return zonesNeedToCloneCount;
		}

		private bool GetZoneCountForAreaPaste(Area area, IDictionary<object, object> pasteOptions, out int zonesNeedToCloneCount)
		{
			// When CreateNewArea is present but unselected and LoadSchedule is selected, the
			// source area's lighting zone count is returned as the number of zones to add. The
			// caller then checks that number against the target area.
			zonesNeedToCloneCount = 0;
			// Validation should be based on the dictionary keys. Not called multi zone fix scenario.Product 256 does not have multi zone fix. 
			if (pasteOptions.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea) && !((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.CreateNewArea]).IsOptionSelected && pasteOptions.ContainsKey(PasteSpecialAreaOptionType.LoadSchedule) && ((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected)
			{
				zonesNeedToCloneCount = GetLightingZonesCount(area);
			}
			else if (IsCopyPastingAreaOrFloor(pasteOptions))
			{
				//if paste is allowed without checking schedule is not selected, then we cannot return false when we hit verify zones.
				if (!pasteOptions.ContainsKey(PasteSpecialAreaOptionType.LoadSchedule) || ((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected)
				{
					// A whole area or floor paste carrying the load schedule is judged only on
					// whether the pasted area already holds more lighting zones than the maximum.
					return VerifyZoneCountForPastedArea(area);
				}	
			}

			return true;
		}

		private int GetZoneCountForZonePaste(Zone zone, Area parentArea, IDictionary<object, object> pasteOptions)
		{
			// Pasting a zone is counted like moving all of its zonables. GetMovedZoneCount
			// therefore treats the whole zone once against the target area.
			int zonesNeedToCloneCount = 0;

			if (!IsCopyPastingAreaOrFloor(pasteOptions))
			{
				List<ProjectDomainObjectBase> zonableListInZone = zone.GetAssignedZonables().OfType<ProjectDomainObjectBase>().ToList();
				//This will update the source area as well as target area
				zonesNeedToCloneCount = GetMovedZoneCount(parentArea, zonableListInZone);
			}

			return zonesNeedToCloneCount;
		}

		private int GetZoneCountForSmartLampPaste(SmartLamp smartLamp, Area parentArea, IDictionary<object, object> pasteOptions)
		{
			// Whole area and floor pastes are sized elsewhere, so item-level counts return 0 for
			// them.
			if (IsCopyPastingAreaOrFloor(pasteOptions)) return 0;

			// Add a new zone only if the new area has no fixtures of the same type
			if (!pasteOptions.ContainsKey(PasteTypes.Zone) && parentArea.GetZoneWithSameFixture(smartLamp.AssignedFixture) == null)
			{
				return 1;
			}

			return 0;
		}

		private int GetZoneCountForEmitterPaste(IDictionary<object, object> pasteOptions)
		{
			// An emitter always counts one new zone unless the paste carries a Zone option. The
			// target area's existing zones are not consulted.
			if (IsCopyPastingAreaOrFloor(pasteOptions)) return 0;
			// Add a new zone only if all fixtures of the zone are new
			// Never reuse same zone in a different area
			if (!pasteOptions.ContainsKey(PasteTypes.Zone))
			{               
					//  Update commit 1 - CORE-42005  Zone Limits - Zone Currently Being Derived From Hidden SwitchLeg                
					return 1;               
			}

			return 0;
		}

		private int GetZoneCountForSwitchLegPaste(SwitchLeg switchLeg, Area parentArea, IDictionary<object, object> pasteOptions)
		{
			//If you are pasting in the same area, then it cannot increase the number of zones past the max.
			// Only if you are pasting in a different area can it increase the number of zones past the max.
			if (IsCopyPastingAreaOrFloor(pasteOptions) || pasteOptions.ContainsKey(PasteTypes.Zone) || !switchLeg.LoadType.DoesLoadTypeSupportZoning()
				|| parentArea.GetZoneWithSameFixture(switchLeg.AssignedFixture[0]) != null)
			{
				return 0;
			}

			// 464 not impacted by multizone
			return 1;
		}

		private int GetZoneCountForFixtureAssignmentPaste(FixtureAssignment fixtureAssignment, Area parentArea, IDictionary<object, object> pasteOptions)
		{
			//If you are pasting in the same area, then it cannot increase the number of zones past the max.
			// Only if you are pasting in a different area can it increase the number of zones past the max.
			if (IsCopyPastingAreaOrFloor(pasteOptions) || pasteOptions.ContainsKey(PasteTypes.Zone) || parentArea.GetZoneWithSameFixture(fixtureAssignment.AssignedFixture) != null)
			{
				return 0;
			}

			// 464 not impacted by multizone
			return 1;
		}

		private int GetZoneCountForControlStationPaste(ProjectDomainObjectBase objectToClone, Area parentArea, IDictionary<object, object> pasteOptions)
		{
			// 407 Project V1.5 Render Zones to Canvases
			if (!IsCopyPastingAreaOrFloor(pasteOptions))
			{
				// Outside area and floor pastes, a pasted station or device is counted like a move
				// into the target area.
				return NumberofZonesMoved(parentArea, objectToClone);
			}

			return 0;
		}

		/// <summary>
		/// Component is validating the Max no.of zones per area by move the graphical children in area
		/// </summary>
		/// <param name="area"> current Area</param>
		/// <param name="allGraphicalObjectsToMove">graphical objects</param>
		private bool ValidateRule(Area area, IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
		{
			// An empty set of moved objects always passes.
			if (allGraphicalObjectsToMove.Any())
			{
				// Collect all domain objects that need to be moved. Collecting into a list rather than calculating zone count inside
				// each case statement because we could be moving switchlegs and switchleg groups which need to be combined to get the
				// true zone count
				List<ProjectDomainObjectBase> zonablesToMove = allGraphicalObjectsToMove.OfType<GraphicalFixtureAssignment>()
					.Select(gSWL => gSWL.AssociatedDomainObject.BelridorParent as ProjectDomainObjectBase).ToList();
				zonablesToMove.AddRange(allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>().
					SelectMany(gSWLG => gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs()));
				// 407 Project V1.5 Render Zones to Canvases
				zonablesToMove.AddRange(allGraphicalObjectsToMove.OfType<GraphicalControlStation>().
					SelectMany(gcs => gcs.AssociatedDomainObject.GetReceptacleControlStationDevices().Select(rcsd => rcsd.AssociatedSwitchLeg)));
				zonablesToMove.AddRange(allGraphicalObjectsToMove.OfType<GraphicalSmartLamp>().Select(gsl => gsl.AssociatedDomainObject.Emitter));
				// Distinct removes duplicates, such as one switch leg reached through both its own
				// graphic and its group, so each is counted once.
				int zonesChanged = GetMovedZoneCount(area, zonablesToMove.Distinct());				
				if (zonesChanged > 0)
				{
					return VerifyZoneCountForParentArea(area, zonesChanged);
				}
			}

			return true;
		}

		/// <summary>
		/// Determine the number of zones that will be affected by moving the specified object from one area (or control station)
		/// to another.
		///
		/// If you are moving a switchleg/fixtureassignment/emitter the accurate number of zones to be affected is either 
		/// the associated zone count (if the zone has no other associated switchlegs/emitters) or 0.
		/// 
		/// If you are moving a switchlegGroup, this gets much more complex as you will need to move all associated switchlegs.  In
		/// this scenario, you need to count the number of switchlegs per associated zone that will all move together, so you are not
		/// counting switchlegs to move when they appear in the original area in a zone you are moving.
		///
		/// If you are moving all switchlegs from a switchlegGroup, syncing, then the zone count is relevant as you want to know if 
		/// the associated area, the target area of the move is going to exceed that limit.  This code will check the number of zones
		/// that would get created in the to area and the from area (as you are also moving switchlegs from there) and determine
		/// if the new count in the to area is that same as before or larger by comparing it to the number of zones in the to area.
		/// </summary>
		/// <param name="area">Area to analyze for number of zones with moves.</param>
		/// <param name="zonablesToMove">All zonables to move.</param>
		/// <returns>Count of zones that will be added to the area.</returns>
		private static int GetMovedZoneCount(Area area, IEnumerable<ProjectDomainObjectBase> zonablesToMove)
		{
			// Each zone is recorded here once it has been judged, so a zone contributes at most
			// one to the count however many of its members move.
			List<Zone> zonesWithUpdatedZonables = new();
			int zoneCount = 0;
			foreach (ProjectDomainObjectBase zonableProjectDomainObject in zonablesToMove)
			{
				Zone associatedZone = null;
				switch (zonableProjectDomainObject.ObjectType)
				{
					case ObjectType.SwitchLeg:
						associatedZone = ((SwitchLeg)(zonableProjectDomainObject)).AssociatedZone;
						break;
					case ObjectType.SwitchLegGroup:
						// For a group, the first associated switch leg decides the zone, so the
						// group must have at least one switch leg.
						associatedZone = ((SwitchLegGroup)(zonableProjectDomainObject)).GetAssociatedSwitchLegs().First().AssociatedZone;
						break;
					case ObjectType.Emitter:
						associatedZone = ((Emitter)(zonableProjectDomainObject)).AssociatedZone;
						break;
				}

				// Zonables with no zone, and object types not listed above, add nothing.
				if (associatedZone is not null && !zonesWithUpdatedZonables.Contains(associatedZone))
				{
					// If the zone contains only the list of zonables to be moved then zone can be moved entirely
					if (associatedZone.GetAssignedZonables().OfType<ProjectDomainObjectBase>().All(s => zonablesToMove.Contains(s)))
					{
						if (IsObjectMovementAddZoneInArea(area, associatedZone))
						{ 
							zoneCount++;
						}
						zonesWithUpdatedZonables.Add(associatedZone);
					}
					else
					{
						// When only the one of the zone members is moved, consider the switchleg count to calcualte the zone count
						if (IsObjectMovementAddZoneInArea(area, zonableProjectDomainObject))
						{
							zoneCount++;
						}
						zonesWithUpdatedZonables.Add(associatedZone);
					}
				}
			}

			return zoneCount;
		}

		private bool IsCopyPastingAreaOrFloor(IDictionary<object, object> pasteOptions)
		{
			// Presence of any of these keys counts, whether or not the option is selected.
			return pasteOptions.ContainsKey(PasteTypes.Area) || pasteOptions.ContainsKey(PasteTypes.Floor) || pasteOptions.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea);
		}

		private static bool IsAutoAssignmentSupported(InfoObjects.ModelInfo.ModelInfo modelInfo)
		{
			// Three conditions must all hold: the configured product type supports
			// auto-assignment, the model has switch leg controllers, and the model is not an
			// enclosure device of the excluded class.
			return GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported() 
				&& modelInfo.SwitchLegControllerInfoList.Any() 
				&& (modelInfo.EnclosureDeviceInfo == null
					|| (int)modelInfo.EnclosureDeviceInfo.DeviceClassType != EnclosureDeviceClassWithoutAutoAssignment);
		}

		private static bool IsAutoAssignmentSupportedForReplaceCommand(ReplaceCanvasChildItemCommand replaceCanvasChildItemCommand)
		{
			// Only apply the check to the ReplaceCanvasChildItemCommand cases where it makes sense which is the replacement of receptacle or load control devices. 
			// Do no perform check for control station switch leg controllers as it is supported for both zoned and auto assigned system

			return IsAutoAssignmentSupported(replaceCanvasChildItemCommand.Template.ModelInfo) &&
					(!replaceCanvasChildItemCommand.ModelInfoToBeReplaced.SwitchLegControllerInfoList.Any()
					|| (replaceCanvasChildItemCommand.Template.ModelInfo.ControlStationDeviceInfo !=null
						&& (int)replaceCanvasChildItemCommand.Template.ModelInfo.ControlStationDeviceInfo.DeviceClassType == ReplaceableControlStationDeviceClass));
		}
		private bool VerifyZoneCountForPastedArea(Area area)
		{
			// This fails only when the lighting count is strictly above the maximum, so an area
			// holding exactly the maximum passes. The add check in VerifyZoneCountForParentArea is
			// stricter.
			int lightingZonesInArea = 0;
			// For a non-leaf area, a count is taken for each non-warehouse child area, and the
			// method fails at the first count over the limit. If every child is a warehouse area,
			// the count stays 0 and the area passes.
			if (!area.IsLeaf)
			{
				foreach (Area childArea in area.GetAllChildAreas(false))
				{
					if (childArea.IsWarehouseArea)
					{
						continue;
					}

					lightingZonesInArea = GetLightingZonesCount(childArea);

					if (lightingZonesInArea > MaxZonesPerArea)
					{
						//skip the loop now 
						return false;
					}
				}
			}
			else
			{
				lightingZonesInArea = GetLightingZonesCount(area);
			}

			if (lightingZonesInArea > MaxZonesPerArea)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Get total Lighting zone count in area except Shade and HVAC zone
		/// Shade and HVAC Zone count is excluded in total lighting zone count
		/// as they work on different interface
		/// </summary>
		/// <param name="area">current Area</param>
		private int GetLightingZonesCount(Area area)
		{
			// Every zone that is neither a ShadeZone nor an HVACZone counts as a lighting zone.
			return area.GetZones().Count(targetZone => targetZone is not ShadeZone && targetZone is not HVACZone);
		}

		/// <summary>
		/// Component is validating the Max no.of zones per area
		/// </summary>
		/// <param name="parentArea">current Area</param>
		/// <param name="zonesToAdd">Added zone count</param>
		private bool VerifyZoneCountForParentArea(Area parentArea, int zonesToAdd = 1)
		{
			try
			{
				// Warehouse areas have no limit.
				if (!parentArea.IsWarehouseArea)
				{
					// Ignore the shade zone from lighting zone count
					// Ignore the HVAC zone from lighting zone count
					int lightingZoneInArea = GetLightingZonesCount(parentArea);

					// handling the case where an invalid project is open where there are invalid whole house fans directly under a floor
					if (lightingZoneInArea > MaxZonesPerArea)
					{
						// An area already over the maximum lets any change through, so an existing
						// over-limit project can still be edited.
						return true;
					}

					// This fails when the current count plus the requested zones would go past the
					// maximum. With 98 zones, adding 2 tests 98 + 1 >= 100, which passes and
					// reaches 100. With 99 zones, adding 2 fails. A request of 0 always passes.
					if (lightingZoneInArea + (zonesToAdd - 1) >= MaxZonesPerArea)
					{
						return false;
					}
				}
				return true;
			}
			catch (BelridorException)
			{
				//if project does not have warehouse, it will throw error when we are trying to get warehouse.
				return false;
			}
		}

		/// <summary>
		/// Verify Zone count For Parent Area with Fixture Group and Switchleg Group
		/// </summary>
		/// <param name="parentArea">The Parent Area.</param>
		/// <param name="fixtureGroup">The Fixture Group.</param>
		/// <param name="switchLegGroup">The switch Leg Group.</param>
		private bool VerifyZoneCountForParentArea(Area parentArea, FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroup)
		{
			// When a switch leg group is supplied, nothing is counted, and a request of 0 always
			// passes.
			int zonesToAdd = 0;
			if (switchLegGroup == null)
			{
				foreach (var controlTypeListPair in fixtureGroup.ControlTypeToFixtureListMap)
				{
					// Each control type whose first fixture has no matching zone in the area adds
					// one. The fixture list for each control type must be non-empty.
					if (parentArea.GetZoneWithSameFixture(controlTypeListPair.Value[0]) == null)
					{
						zonesToAdd++;
					}
				}
			}

			return VerifyZoneCountForParentArea(parentArea, zonesToAdd);
		}

		/// <summary>
		/// Get the object if new zone will be added if object is moved from one area to another area
		/// </summary>
		/// <param name="objectToMove"> Object to move .</param>
		private static bool IsObjectMovementAddZoneInArea(Area parentArea, ProjectDomainObjectBase objectToMove)
		{
			// Object types not listed are never treated as adding a zone.
			bool addZone = false;
			switch (objectToMove.ObjectType)
			{
				case ObjectType.SwitchLeg:
				case ObjectType.SwitchLegGroup:
					// A switch leg or group adds a zone only when the area has no zone matching
					// it.
					addZone = (parentArea.GetZoneWithSameFixture(objectToMove) == null);
					break;
				case ObjectType.Emitter: //member of smart lamp
					if(parentArea.GetZoneWithSameFixture(objectToMove) == null)
					{
						addZone = true;
					}
					break;
				case ObjectType.Zone:
				case ObjectType.ZonableZone:
					Zone targetZone = (Zone)objectToMove;
					// When the product supports auto-assignment, any moved zone counts as added.
					// Otherwise it counts only if it will survive auto-zoning in the area and
					// comes from a different parent.
					if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported() ||
						(targetZone.WillZoneRemainAfterAutoZone(parentArea) && targetZone.BelridorParent != parentArea ))
					{
						addZone = true;
					}

					break; 
			}

			return addZone;
		}

		/// <summary>
		/// 464: function to check if target area have enough space to accommodate clipboard zone
		/// </summary>
		/// <param name="pasteCommand">CloneCommand</param>
		/// <param name="target">Target Area</param>
		private bool ValidateForPasteCommand(PasteCommand pasteCommand, IDomainObject target)
		{
			// The paste options are read from the shared clipboard context, not from the command.
			IDictionary<object, object> pasteOptions = ClipboardContext.Instance.Options;

			if (pasteCommand.Source is ProjectDomainObjectBase copiedObject)
			{
				Area targetArea = null;
				// A ControlStation target is resolved to its parent area. Any other target leaves
				// the area null for the per-type counters.
				if (target is Area targetAreaObject)
				{
					targetArea = targetAreaObject;
				}
				else if (target is ControlStation controlStationObject)
				{
					targetArea = controlStationObject.BelridorParent as Area;
				}

				(bool isValid, int zoneNeedToClone) = GetZoneCountForPaste(copiedObject, targetArea, pasteOptions);
				if (!isValid)
				{
				    return false;
				}

				if (zoneNeedToClone > 0)
				{
					return VerifyZoneCountForParentArea(targetArea, zoneNeedToClone);
				}
			}

			return true;
		}

		/// <summary>
		/// Validates the paste operation when paste is in progress . if validation is true no further validation is done
		/// to avoid unwanted execution flows
		/// </summary>
		private bool ValidateWhenPasteIsInProgress()
		{
			// Returning true here ends validation for the whole command. Returning false lets the
			// normal per-command checks run.
			IDictionary<object, object> Options = ClipboardContext.Instance.Options;

			// always return True('Valid') for Floor Paste in Progress ( as no validations to carry out)
			if (PasteTypes.Floor.IsInProgress())
			{
				return true;
			}

			// 1. always Return True('Valid') for Area Pastes, When paste Loadschedule is FALSE so that
			//	  Copy paste from Area to Area or Floor to Floor works fine
			// 2. Area Paste with 'Paste Loadschedule' true and Target as Area Then,
			if (PasteTypes.Area.IsInProgress())
			{
				// An area paste whose LoadSchedule option is present but unselected carries no
				// zones, so it passes.
				if (Options.ContainsKey(PasteSpecialAreaOptionType.LoadSchedule) && !((PasteSpecialAreaOption)Options[PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected)
				{
					return true;
				}

				//if  'Paste' as Area /Floor , return 'Valid'
				KeyValuePair<object, object> keyValuePair = ClipboardContext.Instance.Cache.FirstOrDefault(c => c.Key is Area);
				// if clipboard cache has area object, check further otherwise return true
				if (!keyValuePair.Equals (new KeyValuePair<object, object> ())  && ((Area)keyValuePair.Key).IsSheet())
				{
					return true;
				}
			}

			// 407 Project V1.5 Render Zones to Canvases
			// 1.DeviceLocation Pastes of Devices which do not have hidden Zone ( Auto added Devices) will return True.
			// 2.DeviceLocation Pastes of Devices which have hidden Zone ( Auto added Devices) will go for further checks.
			if (PasteTypes.DeviceLocation.IsInProgress())
			{
				// A location paste is accepted only when the first cached ControlStation's first
				// device was auto-added with its load. Everything else goes on to full validation.
				KeyValuePair<object, object> keyValuePair = ClipboardContext.Instance.Cache.FirstOrDefault(c => c.Key is ControlStation);
				if (!keyValuePair.Equals (new KeyValuePair<object, object> ()))
				{
					ControlStationDevice controlStationDevice =
						((ControlStation)keyValuePair.Key).GetControlStationDevices().FirstOrDefault();
					if (controlStationDevice != null && controlStationDevice.IsAutoAddedWithLoad)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Calculates the Number of Zones moved for Pallete/ Move of object types <see cref="ControlStation"/> , <see cref="ControlStationDevice"/> and <see cref="Enclosure"/>
		/// </summary>
		/// <param name="parentArea">Target Area</param>
		/// <param name="objectToMove">Object to move, Can be <see cref="ControlStation"/> , <see cref="ControlStationDevice"/> and <see cref="Enclosure"/></param>
		/// <returns>Number of the Zones Moved count</returns>
		private static int NumberofZonesMoved(Area parentArea, ProjectDomainObjectBase objectToMove)
		{
			// Collect all the SwitchLegs, which QualifesForAutoZone from the ControlStation, ControlStationDevice and Enclosure objects
			// These are the SwitchLegs, which cause the hidden zone creations.
			List<ProjectDomainObjectBase> zonablesToMove = new();
			// Each case gathers the switch legs that bring auto-created zones with them.
			// GetMovedZoneCount then turns those switch legs into a zone count for the target
			// area.
			switch (objectToMove.ObjectType)
			{
				case ObjectType.ControlStation:
					// Only devices that support auto-assignment or were auto-added with their load
					// are considered. Receptacles contribute their single associated switch leg;
					// other devices contribute their distinct assigned switch legs.
					foreach (ControlStationDevice controlStationDevice in ((ControlStation)objectToMove).GetControlStationDevices().Where(csd =>
						IsAutoAssignmentSupported(csd.ModelInfo) || csd.IsAutoAddedWithLoad))
					{
						if (ControlStationDevice.IsReceptacleDevice(controlStationDevice.ModelInfo.Id))
						{
							zonablesToMove.Add(((ReceptacleControlStationDevice)controlStationDevice).AssociatedSwitchLeg);
						}
						else
						{
							zonablesToMove.AddRange(controlStationDevice.GetAssignedSwitchLegs().Distinct<SwitchLeg>());
						}
					}
					break;
				case ObjectType.ControlStationDevice:
					ControlStationDevice stairCSD = (ControlStationDevice)objectToMove;
					// A plain control station device contributes switch legs only when it is a
					// stairwell fixture device. Otherwise the move counts 0 zones.
					if (stairCSD.IsStairwellFixtureDevice)
					{
						{
							zonablesToMove.AddRange(stairCSD.GetAssignedSwitchLegs().Distinct<SwitchLeg>());
						}
					}
					break;
				case ObjectType.ReceptacleControlStationDevice:
					ReceptacleControlStationDevice recepcs = objectToMove as ReceptacleControlStationDevice;
					zonablesToMove.Add(recepcs.AssociatedSwitchLeg);
					break;
				case ObjectType.Enclosure:
					Enclosure enclosure = (Enclosure)objectToMove;

					// Only enclosure devices auto-added with their load bring zones.
					List<EnclosureDevice> autoEnclosureDevices = enclosure.GetEnclosureDevices().Where(end => end.IsAutoAddedWithLoad).ToList();
					foreach (EnclosureDevice enclosureDevice in autoEnclosureDevices)
					{
						zonablesToMove.AddRange(enclosureDevice.GetAssignedSwitchLegs().Distinct<SwitchLeg>());
					}
					break;
			}

			return GetMovedZoneCount(parentArea, zonablesToMove);
		}

		#endregion
	}
}
