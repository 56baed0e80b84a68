/*
 * Runs the cross-system connection check for the processor-count rule and turns every validation
 * error it reports into one bulleted text block. That text is shown in a warning dialog, and it is
 * copied to the clipboard when the dialog returns Yes. Validate returns false whenever the
 * evaluator flags any domain object, whatever the user picks in the dialog.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// This class defines the UI services to handle evaluate system connection.
    /// </summary>
    public class SystemConnectionEvaluatorService : ISystemConnectionEvaluatorService
    {
        /// <summary>
        /// Represents the Message Dialog Service.
        /// </summary>
        private readonly IMessageDialogService messageDialogService;

        /// <summary>
        /// Represents the SystemConnectionEvaluatorService.
        /// </summary>
        private readonly ICrossConnectionEvaluator crossSystemConnectionEvaluator;

        /// <summary>
        /// Only stores the two dependencies and does no null checks, so a missing one fails only
        /// when Validate runs.
        /// </summary>
        public SystemConnectionEvaluatorService(ICrossConnectionEvaluator crossSystemConnectionEvaluator, IMessageDialogService messageDialogService)
        {
            this.messageDialogService = messageDialogService;
            this.crossSystemConnectionEvaluator = crossSystemConnectionEvaluator;
        }
 
        /// <summary>
        /// Validates the system connection.
        /// </summary>
        /// <returns>Returns the result of the validation.</returns>
        public bool Validate()
        {
            bool isValid = true;
            // Evaluate runs first so that DomainObjectsWithAuditErrors, read just below, holds the
            // objects flagged by this processor-count check.
            this.crossSystemConnectionEvaluator.Evaluate(CrossSystemEvaluationType.MoreThanMaxProcessors);

            if (this.crossSystemConnectionEvaluator.DomainObjectsWithAuditErrors.Any())
            {
                isValid = false;

                string errorMessages = string.Empty;

                this.crossSystemConnectionEvaluator.DomainObjectsWithAuditErrors.ForEach(domainObject =>
                {
                    domainObject.ValidationState.GetValidationErrors().ForEach(error =>
                    {
                        // With no processor names the line carries only the object's path; names
                        // ["A","B"] become "- <label> A <comma text> B".
                        string processorNames = string.Empty;

                        if (error.ProcessorSystemsName != null)
                        {
                            processorNames = "- " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NLanguageFileKeys.QR20014_0004_Cross_System_ConnectionErrorMessage) + " " + string.Join(" " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NLanguageFileKeys.M0109_Msg_Comma) + " ", error.ProcessorSystemsName);
                        }

                        // One bullet per error, so an object with two errors appears twice with
                        // the same path; each bullet ends with a newline.
                        errorMessages += $"• {DomainObjectUtilities.GetFullPathNameForCrossConnectionWarning(domainObject)} {processorNames} {Environment.NewLine}";
                    });
                });

                // Only a Yes result copies the text; any other result just closes the dialog, and
                // isValid stays false either way.
                if (this.messageDialogService.LogMessageDialogBox(BelridorI18NReader.GetReader().GetInstance().GetString(I18NLanguageFileKeys.QR20014_0002_Cross_System_ConnectionArror), errorMessages, BelridorI18NReader.GetReader().GetInstance().GetString(I18NLanguageFileKeys.QR20014_0007_Cross_System_ConnectionGroupText), BelridorI18NReader.GetReader().GetInstance().GetString(I18NLanguageFileKeys.PJP0016_OKButton), BelridorI18NReader.GetReader().GetInstance().GetString(I18NLanguageFileKeys.QR20014_0008_Cross_System_CopyToClipboard), CustomDialogIcons.Warning) == DualStateDialogResult.Button1)
                {
                    Clipboard.SetText(errorMessages);
                }
            }

            return isValid;
        }
    }
}
