/*
 * Blocks device placements that would mix remote-area links with multi-level areas, meaning areas
 * whose MultiplierCount is above 1. One ValidateRule overload runs when an area's MultiplierCount
 * property is changed. The other runs for commands: adding a remote area, assigning a template,
 * moving a child or graphical shapes, and pasting an area. Each command case first resolves the
 * destination Area and then hands off to one of two private checks.
 * CanAssociateDeviceToAreaInternal checks a single moved object against its source area. The
 * private ValidateRule overload checks a set of objects against the destination area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	/// <summary>
	/// This rule validates whether we can associate device to the Area or not. This rule contains two overloaded Validate rule methods.
	/// The first use case for 1st overload is to validate during new/paste operation and the 2nd overload to validate during move operation.
	/// Although Move operation is implemented through command, However To validate, this rule is designed with specified parameters to support
	/// both new/paste and move scenario.
	/// </summary>
	internal class CanAssociateDeviceToArea : PreValidationBusinessRuleBase
	{
		/// <summary>
		/// Constructor for the command-triggered form; the one below serves the property-triggered
		/// form, and both report the same error code.
		/// </summary>
		CanAssociateDeviceToArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
		{
			this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssociateDeviceToArea;
		}

		CanAssociateDeviceToArea(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
		{
			this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssociateDeviceToArea;
		}

		public static CanAssociateDeviceToArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
		{
			return new CanAssociateDeviceToArea(commandType, domainObjectType, errorMessageStringKey);
		}

		public static CanAssociateDeviceToArea Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			return new CanAssociateDeviceToArea(domainObjectType, propertyName, errorMessageStringKey);
		}

		/// <summary>
		/// This method validates the rule in case user tries to enable multilevel for an area.
		/// </summary>
		/// <param name="target">Target Area object</param>
		/// <param name="propertyValue">PropertyValue of MultiplierCount field of Area</param>
		/// <returns>true if multi-level control can be enabled else false</returns>
		protected override bool ValidateRule(IDomainObject target, object propertyValue)
		{
			var canEnable = true;

			// Convert.ToInt32 turns a null value into 0, so clearing the count never fails; only
			// raising it above 1 is checked.
			if (target is Area area && Convert.ToInt32(propertyValue) > 1)
			{
				// Enabling fails if any remote-controllable object lies outside this area, or if a
				// device or sensor here links to any remote area other than this one.
				if (area.GetAllRemoteControllable().Any(rd =>
				{
					if (rd is ProjectDomainObjectBase ancestorObject)
					{
						return !area.Equals(ancestorObject.GetAncestorObject(ObjectType.Area));
					}
					return false;
				}) || area.GetAllDevices().Any(device => device.GetRemoteAreas().Any(ra => !ra.Equals(area))) ||
					area.GetAllSensors().Any(sensor => sensor.GetRemoteAreas().Any(ra => !ra.Equals(area))))
				{
					return false;
				}
			}

			return canEnable;
		}

		/// <summary>
		/// This method validates CanAssociateDeviceToArea rule based on command and target passed.
		/// </summary>
		/// <param name="command">command</param>
		/// <param name="target">target</param>
		/// <returns>true if device can be associated to an Area else false.</returns>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			var value = true;
			Area areaToValidate = null;

			// The command type decides the check; a command matching none of the branches returns
			// true.
			var addRemoteAreaCommand = command as AddNewRemoteAreaDomainObjectAssociationCommand;
			if (addRemoteAreaCommand != null)
			{
				if (target is DomainObjectBase domainObject)
				{
					areaToValidate = addRemoteAreaCommand.AssociatedArea as Area;
					// Since && binds tighter than ||, this passes when the target's own area is
					// the associated area, or when both areas are single-level and the associated
					// area is not an instance area. If the target has no Area ancestor, the check
					// fails.
					if (domainObject.GetAncestorObject(ObjectType.Area) is Area targetArea && (targetArea == areaToValidate || ((targetArea.MultiplierCount <= 1) && (areaToValidate.MultiplierCount <= 1)) && !areaToValidate.IsInstanceArea))
					{
						return value;
					}
					return false;
				}
			}
			else if (command is AssignAreaToTemplateCommand assignAreaToTemplateCommand)
			{
				// An area that already has remote-controllable objects cannot be given a template
				// area.
				if (target is Area targetArea && (targetArea.GetAllRemoteControllable().Any() && assignAreaToTemplateCommand.templateArea != null))
				{
					return false;
				}
			}
			else if (command is MoveChildCommand moveCommand)
			{
				// The destination is the target area itself or the parent area of a target control
				// station or sensor; any other target leaves it null, and the internal check then
				// passes.
				if (target is Area targetArea)
				{
					areaToValidate = targetArea;
				}
				else if (target is ControlStation controlStation && controlStation.BelridorParent is Area area)
				{
					areaToValidate = area;
				}
				else if (target is Sensor sensor && sensor.BelridorParent is Area belridorParent)
				{
					areaToValidate = belridorParent;
				}

				value = CanAssociateDeviceToAreaInternal(moveCommand.Child, areaToValidate);
			}
			else if (command is MoveGraphicalShapeCommand moveShapeCommand)
			{
				areaToValidate = target as Area;
				value = CanAssociateDeviceToAreaInternal(moveShapeCommand.Child, areaToValidate);
			}
			else if (command is MoveGraphicalShapesCommand moveShapesCommand)
			{
				var parameter = moveShapesCommand.MoveGraphicalShapesCommandParameter;

				// Each affected graphical area is mapped to its domain Area, and the objects
				// moving into it are checked. The first area that fails stops the loop.
				foreach (var obj in parameter.GetAllAffectedAreas().Select(graphicalAreaParamter => graphicalAreaParamter.GraphicalDomainObject))
				{
					areaToValidate = null;

					if (obj is GraphicalArea graphicalArea)
					{
						areaToValidate = graphicalArea.AssociatedDomainObject;
					}
					else if (obj is Area area)
					{
						areaToValidate = area;
					}

					if (areaToValidate != null)
					{
						var objectsToMove =
							parameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(areaToValidate).Select(
								graphicalDomainObject => ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedDomainObject());

						if (!ValidateRule(areaToValidate, objectsToMove))
						{
							return false;
						}
					}
				}
			}
			else if (command is PasteAreaCommand pasteAreaCommand)
			{
				// Only the first pasted graphical object is inspected; if it is not a
				// GraphicalArea, the paste passes.
				var area = pasteAreaCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as GraphicalArea;
				if (area != null)
				{
					return ValidateRule(area.AssociatedDomainObject as Area, pasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>().Select(
						graphicalDomainObject => ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedDomainObject()));
				}
			}
			return value;
		}

		/// <summary>
		/// Empty input passes. Unlike the internal check, staying in the same area is no exemption.
		/// Any control station, enclosure or sensor with remote-area links fails if either the
		/// destination area or its current parent area is multi-level.
		/// </summary>
		private bool ValidateRule(Area targetArea, IEnumerable<ProjectDomainObjectBase> objectsToMove)
		{
			if (objectsToMove.Any())
			{
				if (objectsToMove.OfType<ControlStation>().Any(cs =>  cs.ObservableControlStationDevices.Any(csd => csd.ObservableRemoteAreaDomainObjectAssociation.Any())
				   && (targetArea.MultiplierCount > 1 || ((Area)cs.BelridorParent).MultiplierCount > 1)))
				{
					return false;
				}
				if (objectsToMove.OfType<Enclosure>().Any(en => en.ObservableEnclosureDevices.Any(ed => ed.ObservableRemoteAreaDomainObjectAssociation.Any())
					&& (targetArea.MultiplierCount > 1 || ((Area)en.BelridorParent).MultiplierCount > 1)))
				{
					return false;
				}
				if (objectsToMove.OfType<Sensor>().Any(sensor => sensor.GetRemoteAreas().Any()
					&& (targetArea.MultiplierCount > 1 || ((Area)sensor.BelridorParent).MultiplierCount > 1)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A null target area, or an object type not handled below, passes unchanged.
		/// </summary>
		private bool CanAssociateDeviceToAreaInternal(DomainObjectBase domainObject, Area targetArea)
		{
			bool value = true;

			if(targetArea != null)
			{
				switch (domainObject.ObjectType)
				{
					case ObjectType.ControlStationDevice:
					{
						var controlStationDevice = domainObject as ControlStationDevice;
						var sourceArea = controlStationDevice.GetAncestorObject(ObjectType.Area) as Area;
						// The same test is used for every type: pass if there are no remote links,
						// the area is unchanged, or both areas are single-level. For example, a
						// device with a remote link moving from an area of count 1 to one of count
						// 2 fails; between two areas of count 1 it passes.
						value = !controlStationDevice.ObservableRemoteAreaDomainObjectAssociation.Any() ||
				(targetArea == sourceArea || (targetArea.MultiplierCount <= 1 && sourceArea.MultiplierCount <= 1)
				  ? true : false);
						break;
					}
					case ObjectType.ControlStation:
					{
						var controlStation = domainObject as ControlStation;
						var sourceArea = controlStation.BelridorParent as Area;
						value = !controlStation.ObservableControlStationDevices.Any(csd => csd.ObservableRemoteAreaDomainObjectAssociation.Any()) ||
				(targetArea == sourceArea || (targetArea.MultiplierCount <= 1 && sourceArea.MultiplierCount <= 1)
				  ? true : false);
						break;
					}
					case ObjectType.Enclosure:
					{
						var enclosure = domainObject as Enclosure;
						var sourceArea = enclosure.BelridorParent as Area;
						value = !enclosure.ObservableEnclosureDevices.Any(ed => ed.ObservableRemoteAreaDomainObjectAssociation.Any()) ||
				(targetArea == sourceArea || (targetArea.MultiplierCount <= 1 && sourceArea.MultiplierCount <= 1)
				  ? true : false);
						break;
					}
					case ObjectType.OccupancySensor:
					{
						var sensor = domainObject as Sensor;
						var sourceArea = sensor.BelridorParent as Area;
						value = !sensor.GetRemoteAreas().Any() ||
				(targetArea == sourceArea || (targetArea.MultiplierCount <= 1 && sourceArea.MultiplierCount <= 1)
				  ? true : false);
						break;
					}
				}
			}
			return value;
		}
	}
}
