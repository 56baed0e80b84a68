/*
 * Validates an integration ID typed into a bound field and reports the first failing check as a
 * localized message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming.IntegrationIDs
{
	public class IntegrationIdValidationRule : NotEmptyValidationRule
	{
		#region ValidationRule

		/// <summary>
		/// Checks run in order: empty, used by another object, then zero. Text that is not a whole
		/// number, is negative or exceeds the uint range makes Convert.ToUInt32 throw. The catch
		/// reports that with the less-than-one message, for example for "-5" or "abc".
		/// </summary>
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			var result = false;
			string error = null;
			try
			{
				// Check whether the value is Empty?
				if (!base.Validate(value, cultureInfo).IsValid)
				{
					error = this.stringManager.GetString(I18NStringKey.Programming_IntegrationIDsView_Empty, null);
				}
					// Check whether this number is already that is in use?
				// It can still use the ID that has been assigned to this object.  Even if the old ID isn't fully saved.
				else if (this.BoundValue != value.ToString() && IntegrationIdManager.GetManager().IsIntegrationIdInUse(Convert.ToUInt32(value)))
				{
					error = this.stringManager.GetString(I18NStringKey.Programming_IntegrationIDsView_NumberInUse, null);
				}
					// Check whether this is a number greater than 0?
				else if (Convert.ToUInt32(value) == 0)
				{
					error = this.stringManager.GetString(I18NStringKey.Programming_IntegrationIDsView_LessThanOne, null);
                }
				else result = true;
			}
			catch
			{
				error = this.stringManager.GetString(I18NStringKey.Programming_IntegrationIDsView_LessThanOne, null);
			}

			// A passing value carries a null error.
			return new ValidationResult(result, error);
		}

		#endregion
	}
}
