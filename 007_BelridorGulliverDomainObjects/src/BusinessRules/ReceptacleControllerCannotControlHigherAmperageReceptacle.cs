/*
 * Blocks assignments and merges that would let an outlet-controlling device drive receptacles on a
 * bigger breaker than its own. ValidateRule branches on the command type. An AssignItemCommand
 * that puts a switch leg on a controller, or a zone control UI on a zone, compares breaker sizes
 * through CheckBreakerSizeTypesCompatibility. Merge and move commands ask the target switch leg's
 * CanMergeFixtureAssignmentWithReceptacleLoad instead. The first failing receptacle or fixture
 * assignment ends the loop and makes the command invalid. Any other command passes.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	using System;
	using System.Linq;

	using Belridor.Gulliver.DomainObjects.Commands;
	using Belridor.Gulliver.Infrastructure;
	using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
	using Belridor.Gulliver.Infrastructure.CommandFramework;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.InfoObjects.ModelInfo;

	/// <summary>
	/// ReceptacleControllerCannotControlHigherAmperageReceptacle class
	/// </summary>
	internal class ReceptacleControllerCannotControlHigherAmperageReceptacle : PreValidationBusinessRuleBase
	{
		/// <summary>
		/// ReceptacleControllerCannotControlHigherAmperageReceptacle
		/// </summary>
		/// <param name="domainObjectType">domainObjectType</param>
		/// <param name="commandType">commandType</param>
		/// <param name="errorMessageStringKey">errorMessageStringKey</param>
		private ReceptacleControllerCannotControlHigherAmperageReceptacle(Type domainObjectType,
			 Type commandType,
			 I18NStringKey errorMessageStringKey)
			 : base(commandType, domainObjectType, errorMessageStringKey)
		{
			// The code is set once in the constructor, so a failure from any branch below reports
			// this same error code.
			this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MCcgHasHigherAmperageReceptacles;
		}

		/// <summary>
		/// Create
		/// </summary>
		/// <param name="domainObjectType">domainObjectType</param>
		/// <param name="commandType">commandType</param>
		/// <param name="errorMessageStringKey">errorMessageStringKey</param>
		/// <returns>ReceptacleControllerCannotControlHigherAmperageReceptacle</returns>
		public static ReceptacleControllerCannotControlHigherAmperageReceptacle Create(Type domainObjectType,
			 Type commandType,
			 I18NStringKey errorMessageStringKey)
		{
			return new ReceptacleControllerCannotControlHigherAmperageReceptacle(domainObjectType,
				 commandType,
				 errorMessageStringKey);
		}

		/// <summary>
		/// ValidateRule
		/// </summary>
		/// <param name="command">command</param>
		/// <param name="target">target</param>
		/// <returns></returns>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			// The result starts as valid, so command types and target/child pairs that no branch
			// below handles pass unchanged.
			bool ruleIsValidRetVal = true;

			if (command is AssignItemCommand)
			{
				var assignItemCmd = (AssignItemCommand)command;
				if (target is SwitchLegController && assignItemCmd.Child is SwitchLeg)
				{
					SwitchLeg childSwitchLeg = (SwitchLeg)assignItemCmd.Child;
					// Only receptacle devices associated with the switch leg are checked, so a leg
					// with no receptacles passes.
					foreach (var receptacle in childSwitchLeg.GetAllAssociatedReceptacleDevices())
					{
						var switchLegController = (SwitchLegController)target;
						// The controlling device is the parent of the switch-leg controller. The
						// check passes when that device has no receptacle info, or when its
						// breaker size value is at least the receptacle's. For example, 20 against
						// 15 passes and 15 against 20 fails.
						if (!CheckBreakerSizeTypesCompatibility((DomainDeviceBase)switchLegController.BelridorParent, receptacle))
						{
							ruleIsValidRetVal = false;
							break;
						}
					}
				}
				else if (target is Zone && assignItemCmd.Child is ZoneControlUI)
				{
					Zone zone = (Zone)target;
					// A zone with no assigned switch legs has nothing to compare, so the
					// assignment passes.
					if (zone.GetAssignedSwitchLegs().Any())
					{
						// There is support for Keypad with zone having 4 switch legs contained in it.
						// It is assumed here that all switch legs are having same breaker to avoid processing all switch legs.
						SwitchLeg childSwitchLeg = zone.GetAssignedSwitchLegs().First();
						var zoneControlUI = (ZoneControlUI)assignItemCmd.Child;
						foreach (var receptacle in childSwitchLeg.GetAllAssociatedReceptacleDevices())
						{
							// In this branch the controlling device is the parent of the zone
							// control UI being assigned, not a switch-leg controller.
							if (!CheckBreakerSizeTypesCompatibility((DomainDeviceBase)zoneControlUI.BelridorParent, receptacle))
							{
								ruleIsValidRetVal = false;
								break;
							}
						}
					}
				}
			}
			else if (command is MergeLoadCommand)
			{
				var mergeCommand = (MergeLoadCommand)command;
				foreach (FixtureAssignment assignment in mergeCommand.Source.ChildFixtureAssignments)
				{
					// Every fixture assignment in the merge source must be accepted by the target
					// switch leg, and a single refusal rejects the whole merge.
					if (!(((SwitchLeg)target).CanMergeFixtureAssignmentWithReceptacleLoad(assignment)) )
					{
						ruleIsValidRetVal = false;
						break;
					}
				}
			}
			else if(command is MoveChildCommand)
			{
				var moveCommand = (MoveChildCommand)command;
				// A move carries one child, so the result is that single check. The casts require
				// the target to be a SwitchLeg and the moved child to be a FixtureAssignment.
				ruleIsValidRetVal = ((SwitchLeg)target).CanMergeFixtureAssignmentWithReceptacleLoad((FixtureAssignment)moveCommand.Child);
			}

			return ruleIsValidRetVal;
		}

		/// <summary>
		/// CheckBreakerSizeTypesCompatibility
		/// </summary>
		/// <param name="controllerDevice">controllerDevice</param>
		/// <param name="downstreamReceptacle">downstreamReceptacle</param>
		/// <returns></returns>
		private bool CheckBreakerSizeTypesCompatibility(DomainDeviceBase controllerDevice, ReceptacleControlStationDevice downstreamReceptacle)
		{
			// Let go if no receptacle packet is found for device type
			return controllerDevice.ModelInfo.ReceptacleInfo == null ||
				controllerDevice.ModelInfo.ReceptacleInfo.BreakerSizeType.GetValue() >= downstreamReceptacle.ModelInfo.ReceptacleInfo.BreakerSizeType.GetValue();
		}
	}
}
