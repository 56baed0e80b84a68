/*
 * Copies a staged engraving position's values onto an existing EngravingPosition domain object one
 * property at a time: name, engraving text or icon text, icon character, icon position and
 * engraving option. A short-lived instance holds the target, the staged source and the diagnostic
 * collector so each private setter can reach them, and SetAll is the only entry point. Each setter
 * catches the domain object's PreValidationException on its own, so a rejected value is reported
 * as a recoverable error with its own remedy while the remaining properties are still applied.
 * Null or empty staged values leave the matching property untouched.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.EngravingPositionSync;

internal sealed class EngravingPositionPropertySetter
{
    private readonly EngravingPosition engravingPosition;
    private readonly StagedDomainObjects.StagedEngravingPosition stagedEngravingPosition;
    private readonly IDiagnosticCollector diagnosticCollector;

    private EngravingPositionPropertySetter(EngravingPosition engravingPosition, StagedDomainObjects.StagedEngravingPosition stagedEngravingPosition, IDiagnosticCollector diagnosticCollector)
    {
        this.engravingPosition = engravingPosition;
        this.stagedEngravingPosition = stagedEngravingPosition;
        this.diagnosticCollector = diagnosticCollector;
    }

    /// <summary>
    /// Builds a throwaway setter for one object and applies every property; nothing is kept between
    /// calls.
    /// </summary>
    public static void SetAll(EngravingPosition engravingPosition, StagedDomainObjects.StagedEngravingPosition stagedEngravingPosition, IDiagnosticCollector diagnosticCollector)
    {
        var engravingPositionPropertySetter = new EngravingPositionPropertySetter(engravingPosition, stagedEngravingPosition, diagnosticCollector);
        engravingPositionPropertySetter.SetProperties();
    }

    /// <summary>
    /// Engraving text is handled before the icon character, and both follow the same rule: a null
    /// or zero IconCharacter means text, not an icon.
    /// </summary>
    private void SetProperties()
    {
        SetName();
        SetEngravingText();
        SetIconCharacter();
        SetIconPosition();
        SetEngravingOption();
    }

    private void SetName()
    {
        if (string.IsNullOrEmpty(stagedEngravingPosition.Name))
            return;

        try
        {
            engravingPosition.Name = stagedEngravingPosition.Name;
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
        {
            var error = new SetPropertyError<EngravingPosition, string>(engravingPosition,
                PropertyName: nameof(EngravingPosition.Name),
                NewPropertyValue: stagedEngravingPosition.Name,
                UserReportOptions.ShowAsNeedsUserAction,
                preValidationException.Message);

            // A rejected name gets the name auto-fix remedy and is reported with complete problem
            // details, while the other properties report as plain recoverable errors.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(error, new ObjectSyncCommon.Recovery.DomainObjectNameAutoFix<EngravingPosition>(error));
        }
    }
    private void SetEngravingText()
    {
        // Null or empty staged text leaves Text, Text2 and IconText as they are.
        if (string.IsNullOrEmpty(stagedEngravingPosition.EngravingText))
            return;
        string staged_engravingText = stagedEngravingPosition.EngravingText;
        // IconCharacter is a nullable number. For example, null or 0 selects text mode, while a
        // value such as 65 sends the whole staged string to IconText instead of Text.
        if (stagedEngravingPosition.IconCharacter is not null && stagedEngravingPosition.IconCharacter != 0)
        {
            // Setting the icon character requires setting the icon text too. In Legacy, if the Icon_Index is 0, it implies that the model should display text instead of an icon character
            SetIconText();
        }
        else if (staged_engravingText.Contains('\n'))
        {
            // Only the first two lines are used: "Up\nDown" sets Text to "Up" and Text2 to "Down",
            // and any third line is dropped. A string that contains a newline always splits into
            // at least two parts, so index 1 exists.
            string[] text_lines = staged_engravingText.Split('\n');
            SetEngravingText(nameof(EngravingPosition.Text), text_lines[0]);
            SetEngravingText(nameof(EngravingPosition.Text2), text_lines[1]);
        }

        else
        {
            // Text without a newline goes wholly to Text, and Text2 keeps its previous value.
            SetEngravingText(nameof(EngravingPosition.Text), staged_engravingText);
        }
    }
    /// <summary>
    /// Writes one of the two text properties, chosen by property name; any other name does nothing.
    /// </summary>
    private void SetEngravingText(string propertyName, string engravingText)
    {
        try
        {
            switch (propertyName)
            {
                case nameof(EngravingPosition.Text):
                    // Assigning only when the value differs means the property setter, and so its
                    // validation, runs only when something would actually change.
                    if (engravingPosition.Text != engravingText)
                        engravingPosition.Text = engravingText;
                    break;

                case nameof(EngravingPosition.Text2):
                    if (engravingPosition.Text2 != engravingText)
                        engravingPosition.Text2 = engravingText;
                    break;
            }
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
        {
            var error = new SetPropertyError<EngravingPosition, string>(engravingPosition, propertyName, engravingText, UserReportOptions.ShowAsNeedsUserAction, "Unable to set new EngravingText due to " + preValidationException.Message);

            // A rejected text goes to EngravingPositionTextAutoFix, which strips disallowed
            // characters and writes the result back to the same property named here.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(error, new Recovery.EngravingPositionTextAutoFix(error));
        }
    }

    private void SetIconText()
    {
        try
        {
            if (engravingPosition.IconText != stagedEngravingPosition.EngravingText)
            {
                engravingPosition.IconText = stagedEngravingPosition.EngravingText;
            }
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException bfe)
        {
            var error = new SetPropertyError<EngravingPosition, string>(engravingPosition,
                PropertyName: nameof(EngravingPosition.IconText),
                NewPropertyValue: stagedEngravingPosition.EngravingText,
                UserReportOptions.ShowAsNeedsUserAction,
                bfe.Message);

            // Icon text, icon character, icon position and engraving option have no auto-fix: a
            // rejected value is reported and the previous value is kept.
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
        }
    }

    private void SetIconCharacter()
    {
        if (stagedEngravingPosition.IconCharacter is null || stagedEngravingPosition.IconCharacter == 0)
            return;

        try
        {
            // The staged unsigned number is narrowed to a char by an explicit cast before
            // assignment.
            engravingPosition.IconCharacter = (char)stagedEngravingPosition.IconCharacter.Value;
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException bfe)
        {
            var error = new SetPropertyError<EngravingPosition, uint?>(engravingPosition,
                PropertyName: nameof(EngravingPosition.IconCharacter),
                NewPropertyValue: stagedEngravingPosition.IconCharacter,
                UserReportOptions.ShowAsNeedsUserAction,
                bfe.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
        }
    }

    private void SetIconPosition()
    {
        if (stagedEngravingPosition.IconPosition is null)
            return;

        try
        {
            // The staged enum value is mapped to the domain enum by ConvertStagedEnumToDOEnum.
            // Only a PreValidationException is caught here, so any other exception propagates to
            // the caller.
            engravingPosition.IconPosition = SyncUtilities.ConvertStagedEnumToDOEnum<EngravingIconPosition, StagedEnums.IconPosition>((StagedEnums.IconPosition)stagedEngravingPosition.IconPosition);
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException bfe)
        {
            var error = new SetPropertyError<EngravingPosition, StagedEnums.IconPosition>(engravingPosition,
                PropertyName: nameof(EngravingPosition.IconPosition),
                NewPropertyValue: (StagedEnums.IconPosition)stagedEngravingPosition.IconPosition,
                UserReportOptions.ShowAsNeedsUserAction,
                bfe.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
        }
    }

    private void SetEngravingOption()
    {
        if (stagedEngravingPosition.EngravingOption is null)
            return;

        try
        {
            // The staged EngravingOption maps onto the domain's ButtonEngravingOption in the same
            // way.
            engravingPosition.ButtonEngravingOption = SyncUtilities.ConvertStagedEnumToDOEnum<ButtonEngravingOption, StagedEnums.EngravingOption>((StagedEnums.EngravingOption)stagedEngravingPosition.EngravingOption);
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException bfe)
        {
            var error = new SetPropertyError<EngravingPosition, StagedEnums.EngravingOption>(engravingPosition,
                PropertyName: nameof(EngravingPosition.ButtonEngravingOption),
                NewPropertyValue: (StagedEnums.EngravingOption)stagedEngravingPosition.EngravingOption,
                UserReportOptions.ShowAsNeedsUserAction,
                bfe.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(error);
        }
    }
}
