/*
 * Turns a control type and one of its assignment commands into the ordered list of choices a user
 * can pick as that command's parameter, each pairing display text with the integer value stored
 * for it. A single method handles every case with an outer switch on the control type and an inner
 * switch or if on the command. Display text comes from the localized string reader, from enum
 * value strings, from percent formatting helpers, or as literal digits. Some branches depend on
 * the configured product type, and a few hand off to helper methods that append to the same list.
 * Combinations the code rejects throw BelridorInvalidArgumentException, and some accepted commands
 * deliberately return an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
  public partial class ControlTypeCommandTypeParameterTypeReference
  {
    /// <summary>
    /// Builds a new list on every call and returns it, so callers own the result and changes they
    /// make never reach later calls. An accepted command that needs no preset values returns an
    /// empty list, while a rejected pair throws. Callers therefore must treat an empty result as
    /// valid and must not use emptiness to detect an unsupported command. Within one parameter
    /// type, entries appear in the order they are added, mostly from highest to lowest. Some
    /// branches read the product type from GulliverConfiguration.Instance, so the same input can
    /// produce different lists under different configurations.
    /// </summary>
    private List<ParameterValueDisplayObject> AddPossibleDisplayParametersToControlTypeCommandType(ControlType controlType, AssignmentCommandType assignmentCommandType)
    {
      // Every branch adds to this one list. The occupancy and rentable-space helpers receive it as
      // well, so anything they append is part of the value returned at the end.
      var parameterValueDisplayObjectList = new List<ParameterValueDisplayObject>();

      // This check runs before the control-type switch, so an Unaffected command for any control
      // type that passes IsUnaffectedAssignmentCommandTypeSupported gets exactly one entry and
      // never reaches the per-type rules below. If the check fails, Unaffected goes into the
      // switch like any other command and is accepted only where a branch lists it, for example
      // the four chroma types.
      if (assignmentCommandType == AssignmentCommandType.Unaffected && controlType.IsUnaffectedAssignmentCommandTypeSupported())
      {
        // The Unaffected entry stores -1 as its value, which no other branch in this method uses.
        // Elsewhere the same Unaffected label is paired with 65280 when it appears inside a level
        // list.
        parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.Unaffected), -1, AssignmentCommandType.Unaffected));
        return parameterValueDisplayObjectList;
      }
      // The outer switch chooses the control type. Most branches throw when the command is not one
      // they list, but a few inner switches have no default case and return an empty list for
      // unlisted commands: DaylightingGroup, AutomaticSequence, ManualSequence, HeatingVentilationAirConditioning, and
      // DaliEmergencyTestGroup. A control type with no case reaches the final default and throws
      // with a different error key.
      switch (controlType)
      {
        case ControlType.DaylightingGroup:
          // This inner switch has no default. SetDaylightingTSP is the only command that adds
          // entries, and any other command for DaylightingGroup returns an empty list without
          // throwing.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.SetDaylightingTSP:
              // Five percent steps, from 100 down to 0 in steps of 25. The stored value equals the
              // number shown, so the 75 entry stores 75.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 100, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 75, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 50, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 25, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 0, assignmentCommandType));
              break;
          }
          break;

        // These two control types share one set of rules, so any change here applies to both.
        case ControlType.Dimmed:
        case ControlType.WhiteTune:
          switch (assignmentCommandType)
          {
            // Flash and GoToSecurityLevel are accepted but add nothing. They reach the return with
            // an empty list and do not fall through to the default throw.
            case AssignmentCommandType.Flash:
              break;
            case AssignmentCommandType.GoToSecurityLevel:
              break;
            case AssignmentCommandType.GotoLevel:

              // GotoLevel has the same five steps as the daylighting case above. The stored value
              // equals the displayed percent, and no parameter type is given.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 100, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 75, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 50, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 25, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 0, assignmentCommandType));

              break;
            case AssignmentCommandType.GotoLevelWithOptions:
              // GotoLevelWithOptions produces two groups in one list, told apart by the last
              // constructor argument. Level entries are tagged Level and LevelOptions entries are
              // tagged LevelOptions, so a consumer must filter by that tag to fill each selector.
              // The first Level entry reuses the Unaffected command label with the value 65280.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.Unaffected), 65280, assignmentCommandType, AssignmentCommandParameterType.Level));
              // The remaining Level entries are 100, 75, 50, 25 and 0 percent, each storing the
              // shown number unscaled, as in GotoLevel.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 100, assignmentCommandType, AssignmentCommandParameterType.Level));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 75, assignmentCommandType, AssignmentCommandParameterType.Level));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 50, assignmentCommandType, AssignmentCommandParameterType.Level));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 25, assignmentCommandType, AssignmentCommandParameterType.Level));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 0, assignmentCommandType, AssignmentCommandParameterType.Level));
              // The lock-option group begins here. Each value is the integer of the matching
              // GoToLevelOption member, and each label is that member's value string.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.UnLock), (int)GoToLevelOption.UnLock, assignmentCommandType, AssignmentCommandParameterType.LevelOptions));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Lock), (int)GoToLevelOption.Lock, assignmentCommandType, AssignmentCommandParameterType.LevelOptions));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.LocalLock), (int)GoToLevelOption.LocalLock, assignmentCommandType, AssignmentCommandParameterType.LevelOptions));
              // The Unaffected option stores the bitwise OR of two GoToLevelOption members,
              // Unaffected and LocalUnLock, instead of a single member. Code that reads this value
              // back must compare against the same combined value, not against Unaffected alone.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Unaffected), ((int)GoToLevelOption.Unaffected | (int)GoToLevelOption.LocalUnLock), assignmentCommandType, AssignmentCommandParameterType.LevelOptions));

              break;

            case AssignmentCommandType.GoToSecurityFlash:
              // The security flash command gets one entry, with sFlash text from the string reader
              // and value 100. The command passed in is the literal constant, which equals
              // assignmentCommandType in this case.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sFlash), 100, AssignmentCommandType.GoToSecurityFlash));
              break;
            case AssignmentCommandType.GoToGreenTrim:
              // Green trim offers five steps, 20, 15, 10, 5 and 0, formatted by
              // ConvertToTrimPercentString rather than the plain percent helper. Each stored value
              // equals the trim number, so the 15 entry stores 15.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(20), 20, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(15), 15, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(10), 10, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(5), 5, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(0), 0, assignmentCommandType));
              break;
            default:
              // Any other command for these two control types is rejected with the generic
              // eInvalid key.
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        // Switched loads and receptacle switches share these rules. Their level choices are On
        // and Off instead of percentages.
        case ControlType.Switched:
        case ControlType.ReceptacleSwitch:
          switch (assignmentCommandType)
          {
            // Flash and GoToSecuritySwitchedLevel are accepted with an empty list, like the
            // non-switched security commands above.
            case AssignmentCommandType.Flash:
              break;
            case AssignmentCommandType.GoToSecuritySwitchedLevel:
              break;
            case AssignmentCommandType.GotoSwitchedLevel:
              // On comes before Off, and each stores the integer of its
              // LevelValuesForSwitchedControlType member.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSwitchedControlType.On), (int)LevelValuesForSwitchedControlType.On, AssignmentCommandType.GotoSwitchedLevel));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSwitchedControlType.Off), (int)LevelValuesForSwitchedControlType.Off, AssignmentCommandType.GotoSwitchedLevel));
              break;
            case AssignmentCommandType.GotoLevelWithOptions:
              // This mirrors the dimmed GotoLevelWithOptions case, with level entries tagged
              // SwitchedLevel instead of Level. The list opens with the Unaffected label at 65280,
              // then On and Off.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.Unaffected), 65280, assignmentCommandType, AssignmentCommandParameterType.SwitchedLevel));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSwitchedControlType.On), (int)LevelValuesForSwitchedControlType.On, assignmentCommandType, AssignmentCommandParameterType.SwitchedLevel));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSwitchedControlType.Off), (int)LevelValuesForSwitchedControlType.Off, assignmentCommandType, AssignmentCommandParameterType.SwitchedLevel));
              // The lock options are the same four as in the dimmed case, including the combined
              // Unaffected | LocalUnLock value at the end.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.UnLock), (int)GoToLevelOption.UnLock, assignmentCommandType, AssignmentCommandParameterType.LevelOptions));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Lock), (int)GoToLevelOption.Lock, assignmentCommandType, AssignmentCommandParameterType.LevelOptions));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.LocalLock), (int)GoToLevelOption.LocalLock, assignmentCommandType, AssignmentCommandParameterType.LevelOptions));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Unaffected), ((int)GoToLevelOption.Unaffected | (int)GoToLevelOption.LocalUnLock), assignmentCommandType, AssignmentCommandParameterType.LevelOptions));
              break;
            case AssignmentCommandType.GoToSecuritySwitchedFlash:
              // The switched security flash has one entry with sFlash text and value 100, the same
              // pair used for the dimmed flash.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sFlash), 100, AssignmentCommandType.GoToSecuritySwitchedFlash));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        // Areas accept several unrelated commands. Some add entries, some depend on
        // the product type, and some are accepted with nothing to choose.
        case ControlType.AreaState:
          switch (assignmentCommandType)
          {
            // Both commands are accepted and add nothing, so the result is empty.
            case AssignmentCommandType.GotoScene:
            case AssignmentCommandType.SetActiveSlider:
              break;
            case AssignmentCommandType.SetDaylightingState:
              // Daylighting state has a single entry whose text comes from the
              // daylightingDisplayValue member and whose value is int.MaxValue.
              // Hyperion and ShadeGroupState also use this same pair for this command.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(daylightingDisplayValue, int.MaxValue, AssignmentCommandType.SetDaylightingState));
              break;
            case AssignmentCommandType.SetHyperionState:
              // Five Hyperion states, each storing the integer of its LevelValuesForHyperionState
              // member. The same five are listed under Hyperion, so the two lists must
              // be kept in step by hand.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.Enable), (int)LevelValuesForHyperionState.Enable, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.DisableUntilEndOfDay), (int)LevelValuesForHyperionState.DisableUntilEndOfDay, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.DisableIndefinitely), (int)LevelValuesForHyperionState.DisableIndefinitely, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.OverriddenUntilEndOfDay), (int)LevelValuesForHyperionState.OverriddenUntilEndOfDay, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.ClearOverride), (int)LevelValuesForHyperionState.ClearOverride, AssignmentCommandType.SetHyperionState));
              break;

            case AssignmentCommandType.SetHyperionMode:
              // Two Hyperion modes, duplicated under Hyperion below.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionMode.Signiant), (int)LevelValuesForHyperionMode.Signiant, AssignmentCommandType.SetHyperionMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionMode.Coelix), (int)LevelValuesForHyperionMode.Coelix, AssignmentCommandType.SetHyperionMode));
              break;

            case AssignmentCommandType.SetAfterHoursState:
              // The four after-hours labels are first read as localized words from the string
              // reader.
              var manager = BelridorI18NReader.GetReader().GetInstance();
              var activeText = manager.GetString(I18NStringKey.sActiveWord);
              var vacancyActiveText = manager.GetString(I18NStringKey.sVacancyActiveWord);
              var inActiveText = manager.GetString(I18NStringKey.sAfterHoursInactiveWord);
              var afterHoursActiveText = manager.GetString(I18NStringKey.sAfterHoursActiveWord);
              // Outside the Quantum-or-MyRoom product types, the localized words are replaced by
              // the value strings of AfterHoursStateValue. The stored values do not change, so
              // only the display text depends on the product type.
              if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
              {
                activeText = BelridorEnum.GetValueString(AfterHoursStateValue.Active);
                vacancyActiveText = BelridorEnum.GetValueString(AfterHoursStateValue.VacancyActive);
                inActiveText = BelridorEnum.GetValueString(AfterHoursStateValue.Inactive);
                afterHoursActiveText = BelridorEnum.GetValueString(AfterHoursStateValue.AfterHoursActive);
              }
              // The display text and the stored value come from different enums. The Active text
              // stores Enabled, VacancyActive stores VacancyActive, Inactive stores Disabled, and
              // AfterHoursActive stores Overridden. All four entries are added for every product
              // type.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(activeText, (int)LevelValuesForAfterHoursState.Enabled, AssignmentCommandType.SetAfterHoursState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(vacancyActiveText, (int)LevelValuesForAfterHoursState.VacancyActive, AssignmentCommandType.SetAfterHoursState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(inActiveText, (int)LevelValuesForAfterHoursState.Disabled, AssignmentCommandType.SetAfterHoursState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(afterHoursActiveText, (int)LevelValuesForAfterHoursState.Overridden, AssignmentCommandType.SetAfterHoursState));
              break;
            // Plain occupied and unoccupied levels get entries from AddParametersForOccupancy only
            // on products that are not Quantum or MyRoom. On Quantum or MyRoom the command is
            // still accepted but returns an empty list.
            case AssignmentCommandType.SetOccupiedLevel:
            case AssignmentCommandType.SetUnOccupiedLevel:
              if (!(GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()))
                AddParametersForOccupancy(assignmentCommandType, parameterValueDisplayObjectList);

              break;
            // The evaluate variants use the opposite condition: entries are added only on Quantum
            // or MyRoom, and the list is empty elsewhere. For any one product type, exactly one of
            // the two command pairs receives occupancy choices.
            case AssignmentCommandType.SetUnoccupiedLevelAndEvaluate:
            case AssignmentCommandType.SetOccupiedLevelAndEvaluate:
              if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                AddParametersForOccupancy(assignmentCommandType, parameterValueDisplayObjectList);
              break;
            case AssignmentCommandType.GoToDeviceLockState:
              // Device lock state offers Unlocked then Locked, each storing its
              // LevelValuesForLockState integer.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForLockState.Unlocked), (int)LevelValuesForLockState.Unlocked, AssignmentCommandType.GoToDeviceLockState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForLockState.Locked), (int)LevelValuesForLockState.Locked, AssignmentCommandType.GoToDeviceLockState));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        // A partition wall accepts only GoToWallState, with Open and Close choices. Every other
        // command throws.
        case ControlType.PartitionWall:
          if (assignmentCommandType == AssignmentCommandType.GoToWallState)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForPartitionWallControlType.Open), (int)LevelValuesForPartitionWallControlType.Open, AssignmentCommandType.GoToWallState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForPartitionWallControlType.Close), (int)LevelValuesForPartitionWallControlType.Close, AssignmentCommandType.GoToWallState));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.TimeClockState:
          // The time clock accepts only SetTimeClockState and offers five states, three enabled
          // variants and two disabled ones, each storing its enum integer.
          if (assignmentCommandType == AssignmentCommandType.SetTimeClockState)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForTimeClockStateControlType.Enabled), (int)LevelValuesForTimeClockStateControlType.Enabled, AssignmentCommandType.SetTimeClockState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForTimeClockStateControlType.EnabledAndRunMissedEvents), (int)LevelValuesForTimeClockStateControlType.EnabledAndRunMissedEvents, AssignmentCommandType.SetTimeClockState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForTimeClockStateControlType.EnabledAndRunLastEvent), (int)LevelValuesForTimeClockStateControlType.EnabledAndRunLastEvent, AssignmentCommandType.SetTimeClockState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForTimeClockStateControlType.Disabled), (int)LevelValuesForTimeClockStateControlType.Disabled, AssignmentCommandType.SetTimeClockState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForTimeClockStateControlType.DisabledUntilEndOfDay), (int)LevelValuesForTimeClockStateControlType.DisabledUntilEndOfDay, AssignmentCommandType.SetTimeClockState));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.TemperatureSensors:
          // The temperature sensor control accepts only the TemperatureSensors command, with
          // Emphasized and NotEmphasized choices.
          if (assignmentCommandType == AssignmentCommandType.TemperatureSensors)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(SensorEmphasisState.Emphasized), (int)SensorEmphasisState.Emphasized, AssignmentCommandType.TemperatureSensors));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(SensorEmphasisState.NotEmphasized), (int)SensorEmphasisState.NotEmphasized, AssignmentCommandType.TemperatureSensors));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.Door:
          // A door gets one entry per command. Open yields only the Open value and Close
          // yields only the Close value, so the single choice just confirms the command.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.Open:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Open), (int)LevelValuesForShadeGroupStateControlType.Open, AssignmentCommandType.Open));
              break;
            case AssignmentCommandType.Close:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Close), (int)LevelValuesForShadeGroupStateControlType.Close, AssignmentCommandType.Close));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.ShadeGroupState:
        // Shade and venetian shade group states share these rules. They accept scenes, open, close,
        // stop, daylighting, shade levels, venetian-blind actions and stop-after commands.
        case ControlType.VenetianShadeGroupState:
          switch (assignmentCommandType)
          {
            // GotoScene is accepted with no entries.
            case AssignmentCommandType.GotoScene:
              break;
            case AssignmentCommandType.Open:
              // Open, Close and Stop each add the single matching
              // LevelValuesForShadeGroupStateControlType value, as for doors.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Open), (int)LevelValuesForShadeGroupStateControlType.Open, AssignmentCommandType.Open));
              break;
            case AssignmentCommandType.Close:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Close), (int)LevelValuesForShadeGroupStateControlType.Close, AssignmentCommandType.Close));
              break;
            case AssignmentCommandType.Stop:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Stop), (int)LevelValuesForShadeGroupStateControlType.Stop, AssignmentCommandType.Stop));
              break;
            case AssignmentCommandType.SetDaylightingState:
              // This is the same single daylighting entry used for areas, with value
              // int.MaxValue.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(daylightingDisplayValue, int.MaxValue, AssignmentCommandType.SetDaylightingState));
              break;
            // Both shade-level commands are accepted here with an empty list. Roller and plain
            // shades instead get preset levels for GoToShadeLevel.
            case AssignmentCommandType.GoToShadeLevel:
            case AssignmentCommandType.GoToShadeLevelWithTilt:
              break;
            case AssignmentCommandType.OpenVenetianBlind:
              // Open venetian blind offers two button texts from the string reader, with values 1
              // and 2. These are hard-coded numbers, not enum casts.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sVenetianBlindLiftAndTiltOpenButtonText), 1, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sVenetianBlindLiftAndTiltCloseButtonText), 2, assignmentCommandType));
              break;
            case AssignmentCommandType.CloseVenetianBlind:
              // Close venetian blind reuses values 1 and 2, but with the tilt-only button texts,
              // so the same number means different text depending on the command.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sVenetianBlindTiltOpenButtonText), 1, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sVenetianBlindTiltCloseButtonText), 2, assignmentCommandType));
              break;
            // Both stop-after commands are accepted with nothing to choose.
            case AssignmentCommandType.StopAfterClose:
            case AssignmentCommandType.StopAfterOpen:
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.TiltOnlyShadeGroupState:
          // A tilt-only shade group accepts only GoToShadeLevel and never adds entries, so a valid call
          // always returns an empty list.
          if (assignmentCommandType != AssignmentCommandType.GoToShadeLevel)
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.SawDust:
        case ControlType.Qed:
        case ControlType.QSShade:
          // Roller blinds, ZigBee shades and plain shades share these rules. Only GoToShadeLevel
          // offers preset values, and the other listed commands are accepted empty.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.Open:
            case AssignmentCommandType.Close:
            case AssignmentCommandType.Stop:
              break;
            case AssignmentCommandType.GoToSecurityShadeLevel:
              break;
            case AssignmentCommandType.StopAfterClose:
            case AssignmentCommandType.StopAfterOpen:
              break;
            case AssignmentCommandType.GoToShadeLevel:
              // Shade levels are stored at 100 times the displayed percent. For example, the 75
              // percent entry stores 7500 and the 100 percent entry stores 10000. The formatting
              // call here passes 2 as its second argument instead of false as in the dimmed lists.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, 2), 10000, AssignmentCommandType.GoToShadeLevel));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, 2), 7500, AssignmentCommandType.GoToShadeLevel));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, 2), 5000, AssignmentCommandType.GoToShadeLevel));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, 2), 2500, AssignmentCommandType.GoToShadeLevel));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, 2), 0, AssignmentCommandType.GoToShadeLevel));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.OpenCloseStop:
          // Motorized windows accept open, close and stop, each with a single entry.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.OpenMotor:
              // Here the stored value is the integer of the AssignmentCommandType member itself.
              // The label and the value both come from the command, not from a separate level
              // enum.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.OpenMotor), (int)AssignmentCommandType.OpenMotor, AssignmentCommandType.OpenMotor));
              break;

            case AssignmentCommandType.CloseMotor:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.CloseMotor), (int)AssignmentCommandType.CloseMotor, AssignmentCommandType.CloseMotor));
              break;
            case AssignmentCommandType.Stop:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.Stop), (int)AssignmentCommandType.Stop, AssignmentCommandType.Stop));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.VenetianBlind:
          // Stop, security shade level with tilt, and both stop-after commands are accepted with
          // an empty list.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.Stop:
            case AssignmentCommandType.GoToSecurityShadeLevelWithTilt:
            case AssignmentCommandType.StopAfterOpen:
            case AssignmentCommandType.StopAfterClose:
              break;

            case AssignmentCommandType.OpenVenetianBlind:
              // For VenetianBlind, open venetian blind lets the user choose what moves: lift, tilt, or
              // both. Each value is the integer of its VenetianBlindAffectedProperties member.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(VenetianBlindAffectedProperties.AffectLift), (int)VenetianBlindAffectedProperties.AffectLift, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(VenetianBlindAffectedProperties.AffectTilt), (int)VenetianBlindAffectedProperties.AffectTilt, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(VenetianBlindAffectedProperties.AffectBothLiftAndTilt), (int)VenetianBlindAffectedProperties.AffectBothLiftAndTilt, assignmentCommandType));
              break;

            case AssignmentCommandType.CloseVenetianBlind:
              // Close venetian blind offers the same three choices with the same values as open.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(VenetianBlindAffectedProperties.AffectLift), (int)VenetianBlindAffectedProperties.AffectLift, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(VenetianBlindAffectedProperties.AffectTilt), (int)VenetianBlindAffectedProperties.AffectTilt, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(VenetianBlindAffectedProperties.AffectBothLiftAndTilt), (int)VenetianBlindAffectedProperties.AffectBothLiftAndTilt, assignmentCommandType));
              break;

            case AssignmentCommandType.GoToShadeLevelWithTilt:
              // The list opens with a tilt menu item at 65280, followed by five shade levels
              // stored at 100 times the percent. For example, 50 percent stores 5000.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sTiltShadeMenuItem), 65280, AssignmentCommandType.GoToShadeLevelWithTilt));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, 2), 10000, AssignmentCommandType.GoToShadeLevelWithTilt));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, 2), 7500, AssignmentCommandType.GoToShadeLevelWithTilt));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, 2), 5000, AssignmentCommandType.GoToShadeLevelWithTilt));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, 2), 2500, AssignmentCommandType.GoToShadeLevelWithTilt));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, 2), 0, AssignmentCommandType.GoToShadeLevelWithTilt));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.SoftSheerShadeGroupState:
          // SoftSheerShadeGroupState accepts scenes, open, close, stop, level with tilt, venetian-blind actions and
          // stop-after commands. Unlisted commands throw.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.GotoScene:
              break;
            case AssignmentCommandType.Open:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Open), (int)LevelValuesForShadeGroupStateControlType.Open, AssignmentCommandType.Open));
              break;
            case AssignmentCommandType.Close:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Close), (int)LevelValuesForShadeGroupStateControlType.Close, AssignmentCommandType.Close));
              break;
            case AssignmentCommandType.Stop:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Stop), (int)LevelValuesForShadeGroupStateControlType.Stop, AssignmentCommandType.Stop));
              break;
            case AssignmentCommandType.GoToShadeLevelWithTilt:
              break;
            case AssignmentCommandType.OpenVenetianBlind:
              // Open venetian blind has three entries with values 1, 2 and 3. The first two use
              // the Open and Close labels from LevelValuesForShadeGroupStateControlType, but their
              // stored values are the literals 1 and 2, not those enum members' integers.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Open), 1, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.Close), 2, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sVenetianBlindLiftAndTiltCloseButtonText), 3, assignmentCommandType));
              break;
            case AssignmentCommandType.CloseVenetianBlind:
              // Close venetian blind has a single entry that reuses value 3 and the same text as
              // the third entry of the open command.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.sVenetianBlindLiftAndTiltCloseButtonText), 3, assignmentCommandType));
              break;
            case AssignmentCommandType.StopAfterClose:
            case AssignmentCommandType.StopAfterOpen:
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.OccupancyGroup:
          // The occupancy group's after-hours list always has Active, VacancyActive and Inactive, read only
          // from the string reader with no enum fallback. The inactive word uses sInactiveWord
          // here, while the area uses sAfterHoursInactiveWord.
          if (assignmentCommandType == AssignmentCommandType.SetAfterHoursState)
          {
            var stringManagerInstance = BelridorI18NReader.GetReader().GetInstance();
            var activeText = stringManagerInstance.GetString(I18NStringKey.sActiveWord);
            var vacancyActiveText = stringManagerInstance.GetString(I18NStringKey.sVacancyActiveWord);
            var inActiveText = stringManagerInstance.GetString(I18NStringKey.sInactiveWord);

            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(activeText, (int)LevelValuesForAfterHoursState.Enabled, AssignmentCommandType.SetAfterHoursState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(vacancyActiveText, (int)LevelValuesForAfterHoursState.VacancyActive, AssignmentCommandType.SetAfterHoursState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(inActiveText, (int)LevelValuesForAfterHoursState.Disabled, AssignmentCommandType.SetAfterHoursState));
            // The fourth, Overridden, entry is added only on Quantum or MyRoom products. On other
            // products this control type offers three after-hours choices, while the area
            // offers four.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
              var afterHoursActiveText = stringManagerInstance.GetString(I18NStringKey.sAfterHoursActiveWord);
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(afterHoursActiveText, (int)LevelValuesForAfterHoursState.Overridden, AssignmentCommandType.SetAfterHoursState));
            }
          }
          else if (assignmentCommandType == AssignmentCommandType.SetOccupiedLevel ||
                   assignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel)
          {
            // Occupancy handling follows the area rule: plain occupied and unoccupied
            // levels are filled only when the product is not Quantum or MyRoom.
            if (!(GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()))
              AddParametersForOccupancy(assignmentCommandType, parameterValueDisplayObjectList);
          }
          else if (assignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate ||
                   assignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate)
          {
            // The evaluate variants are filled only on Quantum or MyRoom and are accepted empty
            // elsewhere.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
              AddParametersForOccupancy(assignmentCommandType, parameterValueDisplayObjectList);
          }
          else
          {
            // Any other command for an occupancy group throws, including the lock and Hyperion
            // commands that areas accept.
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.ContactClosurePulsed:
          // A pulsed contact closure accepts only Pulse and offers sixteen durations, from 80 down
          // to 1. Each label is read through the stringManager member with a key of its own, not
          // through BelridorI18NReader as elsewhere in this method.
          if (assignmentCommandType == AssignmentCommandType.Pulse)
          {
            // Each stored value is the number that appears in its string key name:
            // sPulseDuration80 stores 80 and sPulseDuration4 stores 4. Adding a duration means
            // adding both a key and a matching value.
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration80), 80, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration40), 40, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration24), 24, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration22), 22, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration20), 20, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration18), 18, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration16), 16, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration14), 14, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration12), 12, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration10), 10, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration8), 8, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration6), 6, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration4), 4, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration3), 3, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration2), 2, AssignmentCommandType.Pulse));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(stringManager.GetString(I18NStringKey.sPulseDuration1), 1, AssignmentCommandType.Pulse));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.ContactClosureMaintained:
          // A maintained contact closure accepts only GoToMaintainedClosureLevel, with Open and
          // Close values from its own level enum.
          if (assignmentCommandType == AssignmentCommandType.GoToMaintainedClosureLevel)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForContactClosureMaintainedControlType.Open), (int)LevelValuesForContactClosureMaintainedControlType.Open,
                                                                                AssignmentCommandType.GoToMaintainedClosureLevel));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForContactClosureMaintainedControlType.Close), (int)LevelValuesForContactClosureMaintainedControlType.Close,
                                                                                AssignmentCommandType.GoToMaintainedClosureLevel));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.QSGrafikEye:
          switch (assignmentCommandType)
          {
            // QSGrafikEye offers Unlocked and Locked for GoToLockState.
            case AssignmentCommandType.GoToLockState:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForLockState.Unlocked), (int)LevelValuesForLockState.Unlocked, AssignmentCommandType.GoToLockState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForLockState.Locked), (int)LevelValuesForLockState.Locked, AssignmentCommandType.GoToLockState));
              break;
            case AssignmentCommandType.GotoLevelWithOptions:
              // Unlike the dimmed and switched GotoLevelWithOptions lists, these three lock
              // options carry no parameter type and there is no LocalLock entry. The last entry
              // again stores Unaffected OR LocalUnLock.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.UnLock), (int)GoToLevelOption.UnLock, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Lock), (int)GoToLevelOption.Lock, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Unaffected), ((int)GoToLevelOption.Unaffected | (int)GoToLevelOption.LocalUnLock), assignmentCommandType));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.FanSpeed:
          // Fan speed accepts only GotoSpeed and lists five speeds from High down to Off, each
          // storing its LevelValuesForFanSpeedControlType integer.
          if (assignmentCommandType == AssignmentCommandType.GotoSpeed)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForFanSpeedControlType.High), (int)LevelValuesForFanSpeedControlType.High, AssignmentCommandType.GotoSpeed));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForFanSpeedControlType.MediumHigh), (int)LevelValuesForFanSpeedControlType.MediumHigh, AssignmentCommandType.GotoSpeed));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForFanSpeedControlType.Medium), (int)LevelValuesForFanSpeedControlType.Medium, AssignmentCommandType.GotoSpeed));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForFanSpeedControlType.Low), (int)LevelValuesForFanSpeedControlType.Low, AssignmentCommandType.GotoSpeed));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForFanSpeedControlType.Off), (int)LevelValuesForFanSpeedControlType.Off, AssignmentCommandType.GotoSpeed));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.FanExhaust:
          // Exhaust fans accept only GotoExhaust, with On and Off.
          if (assignmentCommandType == AssignmentCommandType.GotoExhaust)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForFanExhaustControlType.On), (int)LevelValuesForFanExhaustControlType.On, AssignmentCommandType.GotoExhaust));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForFanExhaustControlType.Off), (int)LevelValuesForFanExhaustControlType.Off, AssignmentCommandType.GotoExhaust));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.Hyperion:
          // The Hyperion control type accepts only state and mode commands. Its lists repeat those
          // under AreaState exactly.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.SetHyperionState:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.Enable), (int)LevelValuesForHyperionState.Enable, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.DisableUntilEndOfDay), (int)LevelValuesForHyperionState.DisableUntilEndOfDay, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.DisableIndefinitely), (int)LevelValuesForHyperionState.DisableIndefinitely, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.OverriddenUntilEndOfDay), (int)LevelValuesForHyperionState.OverriddenUntilEndOfDay, AssignmentCommandType.SetHyperionState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionState.ClearOverride), (int)LevelValuesForHyperionState.ClearOverride, AssignmentCommandType.SetHyperionState));
              break;

            case AssignmentCommandType.SetHyperionMode:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionMode.Signiant), (int)LevelValuesForHyperionMode.Signiant, AssignmentCommandType.SetHyperionMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForHyperionMode.Coelix), (int)LevelValuesForHyperionMode.Coelix, AssignmentCommandType.SetHyperionMode));
              break;

            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.AutomaticSequence:
          // This inner switch has no default. Each listed sequence command gets one entry naming
          // itself, and any other command returns an empty list without throwing.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.SequenceStartNext:
              // The stored value is the LevelValuesForSequenceControlType member with the same
              // name as the command.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSequenceControlType.SequenceStartNext), (int)LevelValuesForSequenceControlType.SequenceStartNext, AssignmentCommandType.SequenceStartNext));
              break;
            case AssignmentCommandType.SequenceStop:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSequenceControlType.SequenceStop), (int)LevelValuesForSequenceControlType.SequenceStop, AssignmentCommandType.SequenceStop));
              break;
            case AssignmentCommandType.SequencePause:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSequenceControlType.SequencePause), (int)LevelValuesForSequenceControlType.SequencePause, AssignmentCommandType.SequencePause));
              break;
            case AssignmentCommandType.SequencePrevious:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSequenceControlType.SequencePrevious), (int)LevelValuesForSequenceControlType.SequencePrevious, AssignmentCommandType.SequencePrevious));
              break;
            case AssignmentCommandType.SequenceContinue:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSequenceControlType.SequenceContinue), (int)LevelValuesForSequenceControlType.SequenceContinue, AssignmentCommandType.SequenceContinue));
              break;
          }
          break;
        case ControlType.ManualSequence:
          // A sequence step accepts GoToSequenceStep with no entries and gets single entries for
          // start-next and previous. Like AutomaticSequence, it has no default, so other commands return an
          // empty list.
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.GoToSequenceStep:
              break;
            case AssignmentCommandType.SequenceStartNext:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSequenceControlType.SequenceStartNext), (int)LevelValuesForSequenceControlType.SequenceStartNext, AssignmentCommandType.SequenceStartNext));
              break;
            case AssignmentCommandType.SequencePrevious:
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForSequenceControlType.SequencePrevious), (int)LevelValuesForSequenceControlType.SequencePrevious, AssignmentCommandType.SequencePrevious));
              break;
          }
          break;
        // These ten lock-capable device types share one set of rules. SetBacklightIntensity and
        // SetStatusIntensity still need a nested check, because AlisseKeypad draws from
        // different intensity enums than the rest.
        case ControlType.KeyPad:
        case ControlType.ContactClosureInterface:
        case ControlType.Dimmer:
        case ControlType.Switch:
        case ControlType.VCRX:
        case ControlType.DKP:
        case ControlType.QSSlider:
        case ControlType.HWIContactClosureInput:
        case ControlType.GrafikTSlider:
        case ControlType.AlisseKeypad:
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.GoToLockState:
              // Lock state offers Unlocked then Locked with LevelValuesForLockState integers, the
              // same as for QSGrafikEye.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForLockState.Unlocked), (int)LevelValuesForLockState.Unlocked, AssignmentCommandType.GoToLockState));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForLockState.Locked), (int)LevelValuesForLockState.Locked, AssignmentCommandType.GoToLockState));
              break;
            case AssignmentCommandType.GotoLevelWithOptions:
              // These are the same three untagged lock options as for QSGrafikEye,
              // ending with the combined Unaffected | LocalUnLock value.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.UnLock), (int)GoToLevelOption.UnLock, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Lock), (int)GoToLevelOption.Lock, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Unaffected), ((int)GoToLevelOption.Unaffected | (int)GoToLevelOption.LocalUnLock), assignmentCommandType));
              break;
            case AssignmentCommandType.SetBacklightIntensity:
              // Backlight intensity choices come from
              // IntensityHelperMethods.GetIntensityEnumValues, in the order that helper returns
              // them. Each value is cast to int to be stored and cast back to its enum to get the
              // label, so label and value always come from the same member.
              if (controlType == ControlType.AlisseKeypad)
              {
                // Light rings use RingInactiveIntensityLevel for backlight. All other types in
                // this group use PalladiomBacklightIntensity below.
                foreach (int intensity in IntensityHelperMethods.GetIntensityEnumValues<RingInactiveIntensityLevel>().Cast<int>())
                  parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString((RingInactiveIntensityLevel)intensity), intensity, assignmentCommandType));
              }
              else
              {
                foreach (int intensity in IntensityHelperMethods.GetIntensityEnumValues<PalladiomBacklightIntensity>().Cast<int>())
                  parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString((PalladiomBacklightIntensity)intensity), intensity, assignmentCommandType));
              }
              break;
            case AssignmentCommandType.SetStatusIntensity:
              // Status intensity follows the same pattern. Light rings use
              // RingActiveIntensityLevel, and the others use PalladiomStatusIntensity.
              if (controlType == ControlType.AlisseKeypad)
              {
                foreach (int intensity in IntensityHelperMethods.GetIntensityEnumValues<RingActiveIntensityLevel>().Cast<int>())
                  parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString((RingActiveIntensityLevel)intensity), intensity, assignmentCommandType));
              }
              else
              {
                foreach (int intensity in IntensityHelperMethods.GetIntensityEnumValues<PalladiomStatusIntensity>().Cast<int>())
                  parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString((PalladiomStatusIntensity)intensity), intensity, assignmentCommandType));
              }
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.DaliEmergencyTestGroup:
          // Only StartDaliEmergencyTest adds entries, Function and Duration. There is no else
          // branch, so every other command returns an empty list instead of throwing.
          if (assignmentCommandType == AssignmentCommandType.StartDaliEmergencyTest)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForDaliEmergencyTesting.Function), (int)LevelValuesForDaliEmergencyTesting.Function, AssignmentCommandType.StartDaliEmergencyTest));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForDaliEmergencyTesting.Duration), (int)LevelValuesForDaliEmergencyTesting.Duration, AssignmentCommandType.StartDaliEmergencyTest));
          }
          break;
        case ControlType.Variable:
          // A variable accepts only GoToVariableState and never adds entries.
          if (assignmentCommandType != AssignmentCommandType.GoToVariableState)
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.DMX3ChannelLighting:
          // The internal DMX control accepts only GoToDMXColorLevel, and always returns an empty
          // list for it.
          if (assignmentCommandType != AssignmentCommandType.GoToDMXColorLevel)
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.DMX1ChannelIntegration:
          // The external DMX control offers the two end points 0 and 255 for the same command.
          // Their labels are literal digit strings, not localized text.
          if (assignmentCommandType == AssignmentCommandType.GoToDMXColorLevel)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("0", 0, AssignmentCommandType.GoToDMXColorLevel));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("255", 255, AssignmentCommandType.GoToDMXColorLevel));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.HeatingVentilationAirConditioning:
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.HVACGoToSystemMode:
              // System modes are the integers 0 through 11, each labelled with its own digits as a
              // literal string, so the label for value 7 is "7". The switch has no default, and
              // unlisted commands return an empty list.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("0", 0, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("1", 1, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("2", 2, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("3", 3, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("4", 4, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("5", 5, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("6", 6, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("7", 7, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("8", 8, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("9", 9, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("10", 10, AssignmentCommandType.HVACGoToSystemMode));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject("11", 11, AssignmentCommandType.HVACGoToSystemMode));
              break;
            case AssignmentCommandType.UpdateHVACData:
            case AssignmentCommandType.AdjustHvacZoneDeltas:
              // Both commands share three schedule states, Unaffected, Hold and Run, each storing
              // its HvacScheduleState integer.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(HvacScheduleState.Unaffected), (int)HvacScheduleState.Unaffected, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(HvacScheduleState.Hold), (int)HvacScheduleState.Hold, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(HvacScheduleState.Run), (int)HvacScheduleState.Run, assignmentCommandType));
              break;
          }
          break;
        case ControlType.ThirdPartyDevice:
          // A third-party device accepts only GoToIntegrationCommand. The empty block
          // keeps the list empty for that command, and any other command throws.
          if (assignmentCommandType == AssignmentCommandType.GoToIntegrationCommand)
          {
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.Oblania:
          switch (assignmentCommandType)
          {
            // Unaffected reaches this case only when the early check at the top failed for this
            // control type. It is then accepted with an empty list instead of the single -1 entry.
            case AssignmentCommandType.Unaffected:
              break;
            case AssignmentCommandType.GoToLoadState:
            case AssignmentCommandType.GoToNaturalShow:
            case AssignmentCommandType.ActivateKaleidoDisplay:
              // Load state, natural show and Kaleido display share one list. Only the leading
              // Unaffected entry at 65280 is tagged Level; the five percent entries after it carry
              // no parameter type.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.Unaffected), 65280, assignmentCommandType, AssignmentCommandParameterType.Level));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 100, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 75, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 50, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 25, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 0, assignmentCommandType));
              break;
            case AssignmentCommandType.GoToGreenTrim:
              // Green trim for this control type matches the trim list of the dimmed
              // loads: five steps from 20 to 0, stored unscaled.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(20), 20, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(15), 15, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(10), 10, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(5), 5, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(0), 0, AssignmentCommandType.GoToGreenTrim));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.DALICCTOnly:
        // The three CCT-only chroma types share these rules. Unaffected is accepted empty when the early
        // check did not already handle it.
        case ControlType.WhiteTuneSmartLamp:
        case ControlType.ColorSmartLamp:
          switch (assignmentCommandType)
          {
            case AssignmentCommandType.Unaffected:
              break;
            case AssignmentCommandType.GoToGreenTrim:
              // These are the same five green-trim steps, 20 down to 0, as for dimmed
              // loads and Oblania.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(20), 20, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(15), 15, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(10), 10, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(5), 5, AssignmentCommandType.GoToGreenTrim));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(0), 0, AssignmentCommandType.GoToGreenTrim));
              break;
            case AssignmentCommandType.GoToLoadState:
            case AssignmentCommandType.GoToNaturalShow:
              // Light-level and colour-level commands get the Unaffected entry at 65280 tagged
              // Level, followed by five untagged percent steps. This matches the Oblania list.
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(AssignmentCommandType.Unaffected), 65280, assignmentCommandType, AssignmentCommandParameterType.Level));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 100, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 75, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 50, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 25, assignmentCommandType));
              parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 0, assignmentCommandType));
              break;
            default:
              throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;

        case ControlType.NaturalLightOptimizer:
          // The natural light optimizer accepts only SetNaturalLightOptimizerEnabledState. Both choices
          // are tagged with a parameter type of the same name.
          if (assignmentCommandType == AssignmentCommandType.SetNaturalLightOptimizerEnabledState)
          {
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(NaturalLightOptimizerEnabledState.Enabled), (int)NaturalLightOptimizerEnabledState.Enabled, assignmentCommandType, AssignmentCommandParameterType.NaturalLightOptimizerEnabledState));
            parameterValueDisplayObjectList.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(NaturalLightOptimizerEnabledState.Disabled), (int)NaturalLightOptimizerEnabledState.Disabled, assignmentCommandType, AssignmentCommandParameterType.NaturalLightOptimizerEnabledState));
          }
          else
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.eInvalid);
          }
          break;
        case ControlType.RentableSpace:
          // Rentable space controls delegate entirely to
          // AddParameterDisplayObjectsForRentableSpace. The list is passed by ref, so whatever the
          // variable refers to after the call is what is returned.
          AddParameterDisplayObjectsForRentableSpace(assignmentCommandType, ref parameterValueDisplayObjectList);
          break;
        default:
          // Control types with no case throw using eProgrammerErrorUnsupportedEnumerationValue and
          // the control type itself. This keeps the error apart from the eInvalid key used for
          // rejected commands on known types.
          throw new BelridorInvalidArgumentException(I18NStringKey.eProgrammerErrorUnsupportedEnumerationValue, controlType);
      }
      // Every branch that neither throws nor returns early reaches this point, including those
      // that added nothing, so the caller may receive an empty list.
      return parameterValueDisplayObjectList;
    }
  }
}
