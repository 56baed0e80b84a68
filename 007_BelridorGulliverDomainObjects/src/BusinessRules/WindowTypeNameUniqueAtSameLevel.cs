/*
 * Keeps WindowType names unique among the window types of one HyperionInfo parent, ignoring case
 * under the invariant culture. The rule works in two modes, and the Create overload used decides
 * which: the property mode checks a rename of an existing window type, and the command mode checks
 * the name supplied to AddNewChildCommand. Only a match with a sibling's name fails.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	class WindowTypeNameUniqueAtSameLevel : PreValidationBusinessRuleBase
	{
		 
		private WindowTypeNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

		/// <summary>
		/// The base receives commandType before domainObjectType, which selects the command form of
		/// validation.
		/// </summary>
		private WindowTypeNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
			: base(commandType, domainObjectType, errorMessageStringKey)
		{
		}


		public static WindowTypeNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName,
															 I18NStringKey errorMessageStringKey)
		{
			return new WindowTypeNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
		}

		public static WindowTypeNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, 
															I18NStringKey errorMessageStringKey)
		{
			return new WindowTypeNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
		}




		/// <summary>
		/// The window's parent is cast to HyperionInfo, and the window itself is skipped, so
		/// keeping its own name passes. Renaming to "LAMP" fails when a sibling is named "Lamp".
		/// </summary>
		protected override bool ValidateRule(Infrastructure.DomainObjectFramework.IDomainObject target, object propertyValue)
		{
			WindowType window = (WindowType)target;
			
			
			
			foreach (WindowType siblingWindow in (window.BelridorParent as HyperionInfo).GetChildWindowTypes())
			{
				if (!siblingWindow.Equals(window))
				{// exclude the window itself
					if (String.Compare(propertyValue.ToString(), siblingWindow.Name, true, I18NManager.InvariantCulture) == 0)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// The target is the HyperionInfo that will receive the new child, and any command other
		/// than AddNewChildCommand passes.
		/// </summary>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			HyperionInfo hyperionInfo = (HyperionInfo)target;

			Commands.AddNewChildCommand cmd = command as Commands.AddNewChildCommand;

			if (cmd != null)
			{
				// The child name goes through TrimString before it is compared, and a null result
				// skips every comparison, so the add passes.
				string childName = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.TrimString(cmd.ChildName);
				foreach (WindowType siblingWindow in (hyperionInfo).GetChildWindowTypes())
				{
					if (childName != null && String.Compare(childName, siblingWindow.Name, true, I18NManager.InvariantCulture) == 0)
					{
						return false;
					}
				}
				return true;
			}
			else
				return true;
		}


	}
}
