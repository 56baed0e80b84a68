/*
 * Gives one grid row for an emitter fixture assignment: getters supply display text and value
 * lists, and HandlePropertyChange routes each edited column to a model-view setter or to an Edit
 * helper. Failed parses and business-rule rejections become error dialogs, and topology conflicts
 * become Yes/No prompts that can change the whole zone's lamp type. When an edit fails on a row
 * just created from the grid's empty row, the helpers delete the new emitter. AddFixtureType adds
 * a sibling emitter to the same zone, up to a limit.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

public class EmitterFixtureAssignmentViewModel : FixtureAssignmentViewModel
{
    /// <summary>
    /// Shared by all instances and filled once by the EmergencyValues getter.
    /// </summary>
    private static Dictionary<int, string> emergencyValues;

    public EmitterFixtureAssignmentViewModel(EmitterFixtureAssignmentModelView emitterFixtureAssignment)
        : base(emitterFixtureAssignment)
    {
    }

    /// <summary>
    /// The parent is cast with "as", so this is null when the parent is not an emitter, and members
    /// that use it would then throw.
    /// </summary>
    public EmitterModelView EmitterModelView
    {
        get
        {
            return this.FixtureAssignmentModelView.ParentModelView as EmitterModelView;
        }
    }

    public override string PowerOnLevelText
    {
        get
        {
            string powerOnLevelText = string.Empty;
            if (this.DeviceEmitterPropertiesModelView.PowerOnStateType == PowerOnStateLevel.LastLevel)
            {
                powerOnLevelText = languageManager.GetString(I18NStringKey.OUTPUT_LAST_STATE, (CultureInfo)null);
            }
            else
            {
                powerOnLevelText = ChromaZoneDisplayStringCalculator.GetDisplayString(this.DeviceEmitterPropertiesModelView.PowerOnLevel, this.EmitterModelView.ControlType.SupportsVibrancyProgramming());
            }

            return powerOnLevelText;
        }
    }

    public bool isDaliCCTOnly
    {
        get
        {
            return this.EmitterModelView.IsDaliCCTOnly;
        }
    }

    public bool IsCCTOnly
    {
        get
        {
            // Returns true for every instance, whatever the emitter's settings.
            return true;
        }
    }

    public static Dictionary<int, string> EmergencyValues
    {
        // Built lazily on first access and then cached, so the labels stay in the culture that was
        // current at that first call.
        get
        {
            if (emergencyValues == null)
            {
                // Maps five fixed keys, including -1 and 0xFF00, which lie outside 0-100, to
                // localized labels.
                emergencyValues = new Dictionary<int, string>();

                emergencyValues.Add(100, languageManager.GetString(I18NStringKey.FACTORY_TEST_PASS_IMPLEMENTATION, (CultureInfo)null));
                emergencyValues.Add(75, languageManager.GetString(I18NStringKey.OUTPUT_EMERGENCY_POWER_ON_LEVEL, (CultureInfo)null));
                emergencyValues.Add(0, languageManager.GetString(I18NStringKey.TRANSFER_MODE_OFF, (CultureInfo)null));
                emergencyValues.Add(-1, languageManager.GetString(I18NStringKey.OUTPUT_EMERGENCY_LAST_STATE, (CultureInfo)null));
                emergencyValues.Add(0xFF00, languageManager.GetString(I18NStringKey.DALI_RESPONSE_IGNORE_STRING, (CultureInfo)null));
            }

            return emergencyValues;
        }
    }

    /// <summary>
    /// Dispatches on the edited column's path, and paths with no case are ignored. Any exception
    /// from a branch, such as an invalid cast of newValue or a setter rejecting a value, ends in
    /// one error dialog with the exception message.
    /// </summary>
    public override void HandlePropertyChange(string propertyPath, object newValue, bool isLoadCreatedThroughEmptyRow)
    {
        try
        {
            switch (propertyPath)
            {
                case "OutputName":
                    this.EditName(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "FixtureType":
                    this.EditFixture(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "LoadType":
                    // The grid supplies this cell as a KeyValuePair whose Value is the LoadType,
                    // and any other shape throws InvalidCastException into the catch below.
                    this.EditLoadType(((KeyValuePair<string, LoadType>)newValue).Value);
                    break;
                case "LampQty":
                    this.EditLampQuantity(newValue, isLoadCreatedThroughEmptyRow);
                    break;
                case "ChicagoSetting":
                    byte chicagoSetting;
                    // Only text that parses as a byte (0-255) is accepted: "300" or "abc" shows
                    // the input error and leaves AbsoluteMinimumLevel unchanged.
                    if (byte.TryParse(newValue.ToString(), out chicagoSetting))
                    {
                        this.EmitterModelView.AbsoluteMinimumLevel = chicagoSetting;
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.DA25_USER_TEXT_DATABASE_TEXTBOX_INPUT_MESSAGE, (CultureInfo)null), false);
                    }

                    break;
                case "Voltage":
                    // The cell holds the voltage's display string, which is used as the key to
                    // look up the voltage value.
                    this.AssignedFixtureModelView.Voltage = ProjectModelView.GetInstance.AvailableVoltagesSortedList[(string)newValue];
                    break;
                case "PhaseControl":
                    PhaseControl phaseControl = ((KeyValuePair<string, PhaseControl>)newValue).Value;
                    // The setter is skipped when the value is unchanged.
                    if (this.AssignedFixtureModelView.PhaseControl == phaseControl)
                    {
                        break;
                    }

                    this.AssignedFixtureModelView.PhaseControl = phaseControl;
                    break;
                case "VoltageCompensation":
                    // The Key of the pair carries the on/off flag and the string Value is only its
                    // label.
                    bool isEnabled = ((KeyValuePair<bool, string>)newValue).Key;
                    if (isEnabled == this.AssignedFixtureModelView.VoltageCompensationAlgorithm)
                    {
                        break;
                    }

                    this.AssignedFixtureModelView.VoltageCompensationAlgorithm = isEnabled;
                    break;
                case "HighEnd":
                    // The extension method is called in static form, and unlike the other trim
                    // columns, its parsing and validation are not done here.
                    EmitterModelViewExtensionMethods.EditHighEnd(this.EmitterModelView, newValue);
                    break;
                case "HighEndCCT":
                    this.EditPhysicalHighEnd(this.EmitterModelView, newValue);
                    break;
                case "LowEnd":
                    this.EditLowEnd(this.EmitterModelView, newValue);
                    break;
                case "LowEndCCT":
                    this.EditPhysicalLowEnd(this.EmitterModelView, newValue);
                    break;
            }
        }
        catch (Exception e)
        {
            this.MessageDialogService.ShowError(e.Message, false);
        }
    }

    /// <summary>
    /// Builds a new list on each access from the default DALICCTOnly GoToLoadState parameters, so
    /// callers can change it without affecting others.
    /// </summary>
    public static System.Collections.ICollection IntensityLevelValueCollectionForDaliCCTOnly
    {
        get
        {
            List<ParameterValueDisplayObject> parameterValueCollection = new List<ParameterValueDisplayObject>();
            parameterValueCollection.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.DALICCTOnly, AssignmentCommandType.GoToLoadState));
            return parameterValueCollection;
        }
    }

    private void EditPhysicalHighEnd(EmitterModelView emitterModelView, object newValue)
    {
        ushort physicalHighEnd;
        // Accepts only values that parse as ushort (0-65535), so negative or non-numeric input
        // such as "-1" shows the input error instead.
        if (ushort.TryParse(newValue.ToString(), out physicalHighEnd))
        {
            emitterModelView.PhysicalHighEnd = physicalHighEnd;
        }
        else
        {
            this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.DA25_USER_TEXT_DATABASE_TEXTBOX_INPUT_MESSAGE, (CultureInfo)null), false);
        }
    }

    private void EditPhysicalLowEnd(EmitterModelView emitterModelView, object newValue)
    {
        ushort physicalLowEnd;
        // Same ushort rule as the physical high end, here written to PhysicalLowEnd.
        if (ushort.TryParse(newValue.ToString(), out physicalLowEnd))
        {
            emitterModelView.PhysicalLowEnd = physicalLowEnd;
        }
        else
        {
            this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.DA25_USER_TEXT_DATABASE_TEXTBOX_INPUT_MESSAGE, (CultureInfo)null), false);
        }
    }

    private void EditLowEnd(EmitterModelView emitterModelView, object newValue)
    {
        // Same ushort parsing as the physical trims, but written to LowEnd.
        ushort lowEnd;
        if (ushort.TryParse(newValue.ToString(), out lowEnd))
        {
            emitterModelView.LowEnd = lowEnd;
        }
        else
        {
            this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.DA25_USER_TEXT_DATABASE_TEXTBOX_INPUT_MESSAGE, (CultureInfo)null), false);
        }
    }

    private void EditLoadType(LoadType newLoadType)
    {
        // Selecting the current load type again does nothing.
        if (newLoadType != this.AssignedFixtureModelView.LoadType)
        {
            try
            {
                // Load types that support emitters are set on the assigned fixture. Other types
                // change the zone type, but only when the utility allows it for this assignment;
                // otherwise the edit is dropped without a message.
                if (newLoadType.SupportsEmitter())
                {
                    this.AssignedFixtureModelView.LoadType = newLoadType;
                }
                else if (QuantumResiUtilities.CanChangeLampTypeForNonFixtureControllerLoad(this.FixtureAssignmentModelView))
                {
                    this.AssignedFixtureModelView.ChangeZoneType(newLoadType);
                }
            }
            catch (PreValidationException preEx)
            {
                // Only a topology conflict is offered as a zone-wide change: on Yes the associated
                // zone's lamp type changes. Any other rule failure is shown as an error, and
                // non-rule exceptions reach the catch in HandlePropertyChange.
                if (preEx.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ZONE_TYPE_CONFLICTS_WITH_TOPOLOGY)
                {
                    string messageString = ModelInfoController.GetController().GetEnumValueDescription(newLoadType);
                    if (this.MessageDialogService.ShowYesNo(
                            languageManager.GetString(I18NStringKey.OUTPUT_LAMP_TYPE_CHANGE_WARNING, messageString),
                            CustomDialogIcons.Question,
                            null,
                            true) == CustomDialogResults.Yes)
                    {
                        this.ZonableModelView.AssociatedZone.ChangeLampType(newLoadType);
                    }
                }
                else
                {
                    this.MessageDialogService.ShowError(preEx.Message, false);
                }
            }
        }
    }

    private void EditName(object newValue, bool isLoadCreatedThroughEmptyRow)
    {
        string outputName = newValue as string;
        try
        {
            // A null, empty or non-string value leaves the name unchanged without any message.
            if (!string.IsNullOrEmpty(outputName))
            {
                this.EmitterModelView.Name = outputName;
            }
        }
        catch (Exception ex)
        {
            // A row created from the empty row is deleted when its name is rejected, so no emitter
            // is left behind.
            if (isLoadCreatedThroughEmptyRow)
            {
                this.EmitterModelView.Delete();
            }

            this.MessageDialogService.ShowError(ex.Message, false);
        }
    }

    private void EditFixture(object newValue, bool isLoadCreatedThroughEmptyRow)
    {
        // The cell may hold a single fixture or a fixture group, and anything else leaves both
        // null, which means unassigning the fixture.
        FixtureModelView newFixtureModelView = newValue as FixtureModelView;
        FixtureGroupModelView fixtureGroupModelView = newValue as FixtureGroupModelView;
        try
        {
            if (fixtureGroupModelView != null)
            {
                // A group is represented by its first fixture; an empty group makes First throw,
                // and that exception is handled by HandlePropertyChange, not here.
                newFixtureModelView = fixtureGroupModelView.AssociatedFixtureModelViewCollection.First();
            }

            // Nothing happens when the same fixture is chosen again or the associated-controller
            // confirmation is declined.
            if (this.AssignedFixtureModelView != newFixtureModelView && this.AskConfirmationForAssociatedController(newFixtureModelView))
            {
                if (newFixtureModelView == null || newFixtureModelView.LoadType.SupportsEmitter())
                {
                    // The daylighting confirmation is skipped for rows created from the empty row;
                    // otherwise any answer other than No lets the assignment go ahead.
                    if (isLoadCreatedThroughEmptyRow || DevicePropertiesChangeHandler.ShowConfirmationForDaylightingProgramming(this.FixtureAssignmentModelView.FixtureAssignment, newFixtureModelView?.Fixture) != CustomDialogResults.No)
                    {
                        this.FixtureAssignmentModelView.AssignedFixtureModelView = newFixtureModelView;
                    }
                }
                else if (!newFixtureModelView.IsWhiteTunableFixture)
                {
                    if (QuantumResiUtilities.CanChangeLampTypeForNonFixtureControllerLoad(this.FixtureAssignmentModelView))
                    {
                        this.FixtureAssignmentModelView.ChangeLampType(newFixtureModelView);
                    }
                }
                else
                {
                    this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ACTIVATE_EM_LIGHTING_WARNING_WHT, BelridorEnum.GetValueString(this.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType, (CultureInfo)null)), false);
                }
            }
        }
        catch (PreValidationException preEx)
        {
            // A dimming-method topology conflict with a real fixture is offered as a zone-wide
            // lamp type change. Other failures delete a row created from the empty row and show
            // the rule's message.
            if (newFixtureModelView != null && preEx.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ZONE_DIMMING_METHOD_CONFLICTS_WITH_TOPOLOGY)
            {
                CustomDialogResults dialogResult = this.MessageDialogService.ShowYesNo(
                    languageManager.GetString(I18NStringKey.OUTPUT_EQUIPMENT_CONFLICTS_WITH_TOP_OWNER, newFixtureModelView.Name),
                    CustomDialogIcons.Question,
                    null,
                    true);
                if (dialogResult == CustomDialogResults.Yes)
                {
                    this.ZonableModelView.AssociatedZone.ChangeLampType(newFixtureModelView);
                }
            }
            else
            {
                if (isLoadCreatedThroughEmptyRow)
                {
                    this.EmitterModelView.Delete();
                }

                this.MessageDialogService.ShowError(preEx.Message, false);
            }
        }
    }

    public override void AddFixtureType(string parameter)
    {
        // Refused once the zone already has 99 members: with 98, count + 1 = 99 passes; with 99,
        // 100 > 99 shows the maximum-quantity message.
        if (this.ZonableModelView.AssociatedZone.AssociatedZonableModelViewCollection.Count + 1 > 99)
        {
            this.MessageDialogService.ShowInformation(
                languageManager.GetString(I18NStringKey.LAB30_EMITTER_MAX_Quantity, I18NManager.CurrentCulture),
                null,
                false);
            return;
        }

        // The new emitter goes into the same ancestor area and the same zone as this one.
        AreaModelView parentAreaModelView = (AreaModelView)this.EmitterModelView.GetAncestorObject(ObjectType.Area);
        // A user-defined fixture is copied to the new emitter; otherwise the string overload is
        // called, and no fixture is passed.
        if (this.AssignedFixtureModelView.IsUserDefined)
        {
            parentAreaModelView.AddNewEmitterModelView(this.AssignedFixtureModelView, this.EmitterModelView.AssociatedZone);
        }
        else
        {
            parentAreaModelView.AddNewEmitterModelView(string.Empty, this.EmitterModelView.AssociatedZone);
        }
    }
}
