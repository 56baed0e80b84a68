/*
 * Checks that a remote switch-leg controller being assigned to a switch-leg controller is one that
 * the target accepts, leaving that decision to CanAssignRemoteSwitchLegController. Other children
 * pass. An assignment with no child fails. A target that is not a switch-leg controller raises an
 * invalid-argument exception.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	using System;

	using Belridor.Gulliver.DomainObjects.Commands;
	using Belridor.Gulliver.Infrastructure;
	using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
	using Belridor.Gulliver.Infrastructure.CommandFramework;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using Belridor.Gulliver.Infrastructure.ExceptionFramework;
	using Belridor.Gulliver.Infrastructure.I18N;

	/// <summary>
	/// RemoteSwitchLegControllerCompatibleWithSwitchLegController class
	/// </summary>
	internal class RemoteSwitchLegControllerCompatibleWithSwitchLegController : PreValidationBusinessRuleBase
	{
		/// <summary>
		/// RemoteSwitchLegControllerCompatibleWithSwitchLegController
		/// </summary>
		/// <param name="domainObjectType">domainObjectType</param>
		/// <param name="commandType">commandType</param>
		/// <param name="errorMessageStringKey">errorMessageStringKey</param>
		private RemoteSwitchLegControllerCompatibleWithSwitchLegController(Type domainObjectType,
		   Type commandType,
		   I18NStringKey errorMessageStringKey)
		   : base(commandType, domainObjectType, errorMessageStringKey)
		{
		}

		/// <summary>
		/// Create
		/// </summary>
		/// <param name="domainObjectType">domainObjectType</param>
		/// <param name="commandType">commandType</param>
		/// <param name="errorMessageStringKey">errorMessageStringKey</param>
		/// <returns>RemoteSwitchLegControllerCompatibleWithSwitchLegController</returns>
		public static RemoteSwitchLegControllerCompatibleWithSwitchLegController Create(Type domainObjectType,
		   Type commandType,
		   I18NStringKey errorMessageStringKey)
		{
			return new RemoteSwitchLegControllerCompatibleWithSwitchLegController(domainObjectType,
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
			// The explicit cast means only AssignItemCommand is expected; any other command type
			// throws InvalidCastException here.
			AssignItemCommand assignItemCommand = (AssignItemCommand)command;
			if (assignItemCommand.Child == null)
			{
				// A missing child counts as a rule failure, not a pass.
				return false;
			}

			// The target is recognized by its ObjectType value rather than by its runtime type.
			if (target.ObjectType == ObjectType.SwitchLegController)
			{
				if (assignItemCommand.Child is RemoteSwitchLegController)
				{
					RemoteSwitchLegController child = (RemoteSwitchLegController)assignItemCommand.Child;
					// The result depends entirely on the target controller's own compatibility
					// test for this remote controller.
					return ((SwitchLegController)target).CanAssignRemoteSwitchLegController(child);
				}

				// Children other than remote switch-leg controllers are not restricted by this
				// rule.
				return true;
			}

			// The exception text includes the name of the target's object type.
			throw new BelridorInvalidArgumentException(
				(I18NStringKey)7763, target.ObjectType.ToString());
		}
	}
}
