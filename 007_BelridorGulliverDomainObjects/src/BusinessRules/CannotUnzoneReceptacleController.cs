/*
 * Stops a zone control UI that sits under a receptacle control station device from leaving its
 * zone or moving to another one. Unassignment is blocked outright for such a controller.
 * Assignment is blocked only when the controller already has an assigned zone, so a receptacle
 * controller with no zone can still be zoned.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	/// <summary>
	/// Cannot UnAssign SLC from assigned zone, if ReceptacleController is in same zone
	/// </summary>
	class CannotUnzoneReceptacleController : PreValidationBusinessRuleBase
	{
		private CannotUnzoneReceptacleController(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
		{
			// Sets the specific error code reported when this rule fails.
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotUnzoneReceptacleController;
		}

		public static CannotUnzoneReceptacleController Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
		{
			return new CannotUnzoneReceptacleController(domainObjectType, commandType, errorMessageStringKey);
		}

		/// <summary>
		/// The target must be a Zone for both command kinds, because it is cast without a type
		/// test.
		/// </summary>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			bool ruleConditionResult = true;

			if (command is UnassignItemCommand unassignItem)
			{
                // Unassignments from a deleted zone, or of a deleted child, are let through, so
                // cascading deletes are not blocked.
                if (!((Zone)target).IsDeleted)
                {
                    if (unassignItem.Child is ZoneControlUI && !unassignItem.Child.IsDeleted)
                    {
                        ruleConditionResult = unassignItem.Child.GetAncestorObject(ObjectType.ReceptacleControlStationDevice) is null;
                    }
                }
			}
			else if (command is AssignItemCommand assignItem)
			{
				Zone destinationZone = (Zone)target;
				if (assignItem.Child is ZoneControlUI zoneControlUI)
				{
					// Fails only when both hold: the child is under a receptacle station and it is
					// already zoned. For example, a receptacle controller with AssignedZone null
					// passes, while one already in another zone fails.
					ruleConditionResult = !(assignItem.Child.GetAncestorObject(ObjectType.ReceptacleControlStationDevice) is not null && zoneControlUI.AssignedZone is not null);
				}
			}
			return ruleConditionResult;
		}
	}
}
