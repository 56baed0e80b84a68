/*
 * Audits an advanced conditional programming model after validation and returns a warning when its
 * programming reaches more than one system. It maps the model's transfer processors to system
 * addresses. With several systems, it names the first owning button, contact-closure input
 * connection or occupancy group it finds among the model's ancestors. With exactly one system, it
 * warns when any observable trigger maps to several systems or to a different system, naming both
 * the owner and the trigger. In all other cases it returns null.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class AdvancedConditionalProgrammingModelSpanningAcrossMultipleSystems : PostValidationBusinessRuleBase
	{
		/// <summary>
		/// I18N keys for the owner-kind labels and for two message templates: the two-argument
		/// template is used for the multi-system case and the other for trigger mismatches.
		/// </summary>
		private const int buttonErrorMessageId = 21937;
		private const int occupancyErrorMessageId = 21851;
		private const int cciSensorConnectionErrorMessageId = 21846;
		private const int auditRuleContainerMessageId = 21811;
		private const int auditRuleContainerMessageWithTwoParametersId = 21810;
		private IBelridorI18NReaderInstance i18nManager;

		#region Constructor

		/// <summary>
		/// Registers the rule for AdvancedConditionalProgrammingModel with warning severity.
		/// </summary>
		private AdvancedConditionalProgrammingModelSpanningAcrossMultipleSystems()
			: base(typeof(AdvancedConditionalProgrammingModel), true, (I18NStringKey)I18NStrings.AdvancedConditionalProgrammingModelSpanningAcrossMultipleSystemsMessage, (BusinessRuleSeverity)BusinessRuleSeverity.Warning)
		{
			i18nManager = BelridorI18NReader.GetReader().GetInstance();
		}
		public static AdvancedConditionalProgrammingModelSpanningAcrossMultipleSystems Create()
		{
			return new AdvancedConditionalProgrammingModelSpanningAcrossMultipleSystems();
		}

		#endregion Constructor

		protected override ValidationError ValidateRule(IDomainObject target)
		{
			AdvancedConditionalProgrammingModel acpModel = (AdvancedConditionalProgrammingModel)target;
			// The array length is the number of systems the model's processors map to; zero, one
			// or more picks the branch below.
			ushort[] associatedSystemsForTarget = ProcessorToSystemMap.Instance.GetSystemAddressesForProcessorIds(acpModel.ProcessorsToTransferToIds);

			if (associatedSystemsForTarget.Length > 1)
			{
				ProjectDomainObjectBase devUnit;
				// Ancestors are tried in a fixed order (button, then contact-closure input, then
				// occupancy group), and the first one found is the only one reported.
				devUnit = acpModel.GetAncestorObject(ObjectType.Button) as ProjectDomainObjectBase;
				if (devUnit != null)
				{
					// Fills the template with the owner-kind label, read in the current culture,
					// and the owner's readable path.
					return new ValidationError(string.Format(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageWithTwoParametersId), i18nManager.GetString((I18NStringKey)buttonErrorMessageId, I18NManager.CurrentCulture), devUnit.Path.UserUnderstandablePath), errorMessage, BusinessRuleSeverity.Warning);
				}

				devUnit = acpModel.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) as ProjectDomainObjectBase;
				if (devUnit != null)
				{
					return new ValidationError(string.Format(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageWithTwoParametersId), i18nManager.GetString((I18NStringKey)cciSensorConnectionErrorMessageId, I18NManager.CurrentCulture), devUnit.Path.UserUnderstandablePath), errorMessage, BusinessRuleSeverity.Warning);
				}

				devUnit = acpModel.GetAncestorObject(ObjectType.OccupancyGroup) as ProjectDomainObjectBase;
				if (devUnit != null)
				{
					// When none of the three ancestor types exists, control falls through to
					// return null even though the model spans several systems.
					return new ValidationError(string.Format(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageWithTwoParametersId), i18nManager.GetString((I18NStringKey)occupancyErrorMessageId, I18NManager.CurrentCulture), devUnit.Path.UserUnderstandablePath), errorMessage, BusinessRuleSeverity.Warning);
				}
			}
			else if (associatedSystemsForTarget.Length == 1)
			{
				if (acpModel.ObservableTriggers.Count > 0)
				{
					ContactClosureInputSensorConnection cci;
					KeypadButton button;
					OccupancyGroup occupGroup;
					ushort[] associatedSystemsForSourceObject;
					foreach (Trigger observableTrigger in acpModel.ObservableTriggers)
					{
						// These ancestor lookups do not depend on the trigger, so every pass of
						// the loop gets the same three results.
						cci = acpModel.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) as ContactClosureInputSensorConnection;
						button = acpModel.GetAncestorObject(ObjectType.Button) as KeypadButton;
						occupGroup = acpModel.GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroup;
						associatedSystemsForSourceObject = ProcessorToSystemMap.Instance.GetSystemAddressesForProcessorIds(observableTrigger.ProcessorsToTransferToIds);

						// Example with the model on system 1: a trigger on systems {1,2} or on {2}
						// warns, while a trigger on {1} or on no system does not.
						if (associatedSystemsForSourceObject.Length > 1 || (associatedSystemsForSourceObject.Length == 1 && associatedSystemsForSourceObject[0] != associatedSystemsForTarget[0]))
						{
							// Returns on the first mismatched trigger, so a model yields at most
							// one warning.
							if (button != null)
							{
								return new ValidationError(string.Format(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageId), i18nManager.GetString((I18NStringKey)buttonErrorMessageId, I18NManager.CurrentCulture), button.Path.UserUnderstandablePath, AdvancedConditionalProgrammingModel.GetNameForTrigger(observableTrigger, button)), errorMessage, BusinessRuleSeverity.Warning);
							}
							if (cci != null)
							{
								return new ValidationError(string.Format(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageId), i18nManager.GetString((I18NStringKey)cciSensorConnectionErrorMessageId, I18NManager.CurrentCulture), cci.Path.UserUnderstandablePath, AdvancedConditionalProgrammingModel.GetNameForTrigger(observableTrigger, cci)), errorMessage, BusinessRuleSeverity.Warning);

							}
							if (occupGroup != null)
							{
								// For an occupancy group, both the path and the trigger name come
								// from the group's first associated area.
								return new ValidationError(string.Format(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageId), i18nManager.GetString((I18NStringKey)occupancyErrorMessageId, I18NManager.CurrentCulture), occupGroup.FirstAssociatedArea.Path.UserUnderstandablePath, AdvancedConditionalProgrammingModel.GetNameForTrigger(observableTrigger, occupGroup.FirstAssociatedArea)), errorMessage, BusinessRuleSeverity.Warning);
							}
						}
					}
				}
			}
			return null;
		}
	}
}
