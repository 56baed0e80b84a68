/*
 * Exposes a daylight show's six stage levels, its tilt flag and its sun-angle offsets to the UI.
 * It converts between the integer levels stored on the show and the 0–100 percentages the user
 * edits. Level setters validate, convert and write through to the show. The tilt setter then
 * pushes the show's stored levels into every preset assignment of each shade group the show is
 * assigned to. For each group, the fade-fighter, privacy and view stages are found through the
 * area's optimizer and the group's facade, and an assignment is matched to a stage by walking its
 * preset, programming and stage parents.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;



namespace Belridor.Gulliver.ModelViews
{
  /// <summary>
  /// ModelView class that encapsulates logic & properties related to a Natural Light Optimizer Show.
  /// Note that the class can be changed to expose and apply business rules associated with 
  /// NaturalLightOptimizerShow that are required by the GUI.
  /// </summary>
  public class NaturalLightOptimizerShowModelView: DomainObjectModelViewBase, IParentModelViewType<DomainModelView, Domain>
    {
    #region Members

    /// <summary>
    /// Minimum allowed level value.
    /// </summary>
    public const double MinLevelValue = 0d;

    /// <summary>
    /// Maximum allowed level value.
    /// </summary>
    public const double MaxLevelValue = 100d;

    /// <summary>
    /// Internal NaturalLightOptimizerShowModelView with its assigned DomainObject
    /// is meant to be treated as Read-Only by UI. 
    /// </summary>
    internal NaturalLightOptimizerShow NaturalLightOptimizerShow => (NaturalLightOptimizerShow)DomainObject;

    /// <summary>
    /// Fadefighter Lift percent level setting.
    /// </summary>    
    public double FadefighterLiftLevel
      {
      // Stored levels are the percentage times 100, so a stored 4550 reads as 45.5. The special
      // value 65280 is returned unscaled.
      get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerShow.FadefighterLiftLevel);
      set
        {
        // The equality check runs first, so entering the current value again skips validation. Any
        // other value outside 0–100, except 65280, makes IsLevelValid throw and leaves the show
        // untouched.
        if (FadefighterLiftLevel != value && IsLevelValid(value))
          {
          // The cast truncates, so 33.339 is stored as 3333 and reads back as 33.33.
          NaturalLightOptimizerShow.FadefighterLiftLevel = ConvertPresetLevelToNLOShowLevel(value);
          OnPropertyChanged(nameof(FadefighterLiftLevel));
          }
        }
      }

    /// <summary>
    /// Fadefighter Tilt percent level setting.
    /// </summary>
    public double FadefighterTiltLevel
      {
      // Uses the same conversion and validation as the lift level. The stored tilt value is what
      // UpdateCommandParameters copies to BlindsTilt for groups that take both lift and tilt.
      get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerShow.FadefighterTiltLevel);
      set
        {
        if (FadefighterTiltLevel != value && IsLevelValid(value))
          {
          NaturalLightOptimizerShow.FadefighterTiltLevel = ConvertPresetLevelToNLOShowLevel(value);
          OnPropertyChanged(nameof(FadefighterTiltLevel));
          }
        }
      }

    /// <summary>
    /// View Lift percent level setting.
    /// </summary>
    public double ViewLiftLevel
      {
      // Shares the lift conversion, the validation and the 65280 pass-through with the
      // fade-fighter lift level.
      get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerShow.ViewLiftLevel);
      set
        {
        if (ViewLiftLevel != value && IsLevelValid(value))
          {
          NaturalLightOptimizerShow.ViewLiftLevel = ConvertPresetLevelToNLOShowLevel(value);
          OnPropertyChanged(nameof(ViewLiftLevel));
          }
        }
      }

    /// <summary>
    /// View Tilt percent level setting.
    /// </summary>
    public double ViewTiltLevel
      {
      get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerShow.ViewTiltLevel);
      set
        {
        if (ViewTiltLevel != value && IsLevelValid(value))
          {
          NaturalLightOptimizerShow.ViewTiltLevel = ConvertPresetLevelToNLOShowLevel(value);
          OnPropertyChanged(nameof(ViewTiltLevel));
          }
        }
      }

    /// <summary>
    /// Privacy Lift percent level setting.
    /// </summary>
    public double PrivacyLiftLevel
      {
      // Shares the lift conversion, the validation and the 65280 pass-through with the
      // fade-fighter lift level.
      get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerShow.PrivacyLiftLevel);
      set
        {
        if (PrivacyLiftLevel != value && IsLevelValid(value))
          {
          NaturalLightOptimizerShow.PrivacyLiftLevel = ConvertPresetLevelToNLOShowLevel(value);
          OnPropertyChanged(nameof(PrivacyLiftLevel));
          }
        }
      }

    /// <summary>
    /// Privacy Tilt percent level setting.
    /// </summary>
    public double PrivacyTiltLevel
      {
      // Shares the tilt conversion and the validation with the fade-fighter tilt level.
      get => ConvertNLOShowLevelToPresetLevel(NaturalLightOptimizerShow.PrivacyTiltLevel);
      set
        {
        if (PrivacyTiltLevel != value && IsLevelValid(value))
          {
          NaturalLightOptimizerShow.PrivacyTiltLevel = ConvertPresetLevelToNLOShowLevel(value);
          OnPropertyChanged(nameof(PrivacyTiltLevel));
          }
        }
      }

    /// <summary>
    /// Flag to indicate if the NLO Show supports tilt
    /// </summary>
    public bool NLOShowSupportsTilt
      {
      get => GetNLOShowSupportsTilt();
      set
        {
        // Unlike the level setters, this one has no equality check. Every assignment, even of the
        // current value, rewrites the flag, refreshes all linked preset assignments and raises the
        // change.
        SetNLOShowSupportsTilt(value);
        UpdatePresetAssignmentsCommandParameterLevels();

        OnPropertyChanged(nameof(NLOShowSupportsTilt));
        }
      }

    /// <summary>
    /// Natural Light Optimizer Start Offset.
    /// </summary>    
    public NaturalLightOptimizerStartWedgeOffset NaturalLightOptimizerStartOffset
      {
      // Reads and writes the show's direct-sun adjustment with no change notification of its own.
      get { return NaturalLightOptimizerShow.DirectSunStartAdjustment; }
      set { NaturalLightOptimizerShow.DirectSunStartAdjustment = value; }
      }

    /// <summary>
    /// Natural Light Optimizer End Offset.
    /// </summary>    
    public NaturalLightOptimizerEndWedgeOffset NaturalLightOptimizerEndOffset
      {
      // Behaves like the start offset: it passes straight through to the show and raises no event.
      get { return NaturalLightOptimizerShow.DirectSunEndAdjustment; }
      set { NaturalLightOptimizerShow.DirectSunEndAdjustment = value; }
      }

    /// <summary>
    /// Contains informational data related to the Natural Light Optimizer Show.
    /// </summary>
    public NLOShowAdvancedSettingsAdditionalInfo ShowAdvancedSettingsInfo
      {
      get => showAdvancedSettingsInfo;
      set
        {
        // There is no equality check, so every assignment raises the change event.
        showAdvancedSettingsInfo = value;
        RaiseCallerPropertyChangedEvent(nameof(ShowAdvancedSettingsInfo));
        }
      }

    /// <summary>
    /// Built once per instance with the 0 and 100 bounds as message arguments. IsLevelValid throws
    /// this same instance for every rejected level.
    /// </summary>
    private readonly PreValidationException preValidationException = new PreValidationException(
      I18NStringKey.NATURAL_LIGHT_OPTIMIZER_SHOW_INVALID_LEVEL_SETTING,
      MinLevelValue.ToString(), MaxLevelValue.ToString());

    private NLOShowAdvancedSettingsAdditionalInfo showAdvancedSettingsInfo;

    /// <summary>
    /// Used to determine if Natural Light Optimizer Master Show is associated with programming.
    /// </summary>
    public bool IsInUse()
      {
      // True when at least one shade group is assigned. With none, the preset refresh does
      // nothing.
      return NaturalLightOptimizerShow.GetAssignedShadeGroups().Any();
      }

    /// <summary>
    /// Used to determine if Natural Light Optimizer Master Show is the last show to be deleted.
    /// </summary>
    public bool IsLastShow()
      {
      return NaturalLightOptimizerShow.IsLastShow();
      }

    /// <summary>
    /// Delete NLO Programming from all preset assignments.
    /// </summary>
    public void DeleteNLOProgramming()
      {
      // Each assigned shade group is handled on its own. Its cached model view supplies the facade
      // and area used to find that group's three stages.
      NaturalLightOptimizerShow.GetAssignedShadeGroups().ForEach(shadeGroup =>
        {
        ShadeGroupModelView shadeGroupModelView = ModelViewCache.GetModelView<ShadeGroupModelView>(shadeGroup);
        var (nloFadeFighterStage, nloPrivacyStage, nloViewStage) = GetNLOProgrammingStages(shadeGroupModelView);

        // An assignment is considered only when its parent chain is preset, then programming, then
        // an optimizer stage. All other assignments are left alone.
        foreach (var presetAssignment in shadeGroupModelView.AssociatedPresetAssignments)
          {
          if (presetAssignment.ParentModelView is PresetModelView preset &&
              preset.ParentModelView is ProgrammingModelView programming &&
              programming.ParentModelView is NaturalLightOptimizerStageModelView nlo)
            {
            // A match on any of the three stage Ids removes the group from that preset. A stage
            // that is null for this group's facade never matches.
            if (nloFadeFighterStage != null && nloFadeFighterStage.Id == nlo.Id)
              {
              preset.RemovePresetAssignment(shadeGroupModelView);
              }
            else if (nloPrivacyStage != null && nloPrivacyStage.Id == nlo.Id)
              {
              preset.RemovePresetAssignment(shadeGroupModelView);
              }
            else if (nloViewStage != null && nloViewStage.Id == nlo.Id)
              {
              preset.RemovePresetAssignment(shadeGroupModelView);
              }
            }
          }

        // Raised once per group after its removals so that bindings re-read HasNLOProgramming.
        shadeGroupModelView.OnPropertyChanged(nameof(shadeGroupModelView.HasNLOProgramming));
        });
      }

    /// <summary>
    /// Update the NLO shade group preset assignments when the show is updated
    /// </summary>
    public void UpdatePresetAssignmentsCommandParameterLevels()
      {
      // Nothing is touched when no group is assigned.
      if (IsInUse())
        {
        NaturalLightOptimizerShow.GetAssignedShadeGroups().ForEach(shadeGroup =>
          {
          ShadeGroupModelView shadeGroupModelView = ModelViewCache.GetModelView<ShadeGroupModelView>(shadeGroup);
          UpdatePresetAssignmentsCommandParameterLevels(shadeGroupModelView);
          });
        }
      }

    /// <summary>
    /// Update the NLO shade group preset assignments when the show is updated
    /// </summary>
    public void UpdatePresetAssignmentsCommandParameterLevels(ShadeGroupModelView shadeGroupModelView)
      {
      // The processor control type chosen here decides in UpdateCommandParameters whether lift,
      // tilt or both are written.
      ControlType shadeGroupControlType = shadeGroupModelView.ShadeType.GetControlTypeForProcessor(shadeGroupModelView.ControlType);
      var (nloFadeFighterStage, nloPrivacyStage, nloViewStage) = GetNLOProgrammingStages(shadeGroupModelView);

      foreach (var presetAssignment in shadeGroupModelView.AssociatedPresetAssignments)
        {
        if (presetAssignment.ParentModelView is PresetModelView preset &&
            preset.ParentModelView is ProgrammingModelView programming &&
            programming.ParentModelView is NaturalLightOptimizerStageModelView nlo)
          {
          if (nloFadeFighterStage != null && nloFadeFighterStage.Id == nlo.Id)
            {
            // The raw stored levels are passed, not percentages, so a fade-fighter lift of 45.5
            // arrives as 4550.
            UpdateCommandParameters(presetAssignment, shadeGroupControlType, NaturalLightOptimizerShow.FadefighterLiftLevel, NaturalLightOptimizerShow.FadefighterTiltLevel);
            }
          else if (nloPrivacyStage != null && nloPrivacyStage.Id == nlo.Id)
            {
            UpdateCommandParameters(presetAssignment, shadeGroupControlType, NaturalLightOptimizerShow.PrivacyLiftLevel, NaturalLightOptimizerShow.PrivacyTiltLevel);
            }
          else if (nloViewStage != null && nloViewStage.Id == nlo.Id)
            {
            UpdateCommandParameters(presetAssignment, shadeGroupControlType, NaturalLightOptimizerShow.ViewLiftLevel, NaturalLightOptimizerShow.ViewTiltLevel);
            }
          }
        }

      // Raised for the group even when no assignment matched a stage.
      shadeGroupModelView.OnPropertyChanged(nameof(shadeGroupModelView.HasNLOProgramming));
      }

    /// <summary>
    /// Return the list of shade groups associated with this Natural Light Optimizer Show.
    /// </summary>
    public ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
      {
      return NaturalLightOptimizerShow.GetAssignedShadeGroups();
      }

    /// <summary>
    /// Divides by 100 and rounds to two places. 65280 is returned as is, so it survives a round
    /// trip through the setter.
    /// </summary>
    private double ConvertNLOShowLevelToPresetLevel(int level)
      {
      return level == 65280 ? level : Math.Round(level / MaxLevelValue, 2);
      }

    /// <summary>
    /// Reverses the conversion above. It multiplies by 100 and rounds to the nearest integer, so
    /// 12.34 becomes 1234, while 65280 is kept as is.
    /// </summary>
    private int ConvertPresetLevelToNLOShowLevel(double value)
      {
      return (int)(value == 65280d ? value : Math.Round(value * MaxLevelValue));
      }

    private bool IsLevelValid(double value)
      {
      // Accepts 0 through 100 inclusive or exactly 65280. NaN fails every comparison and is
      // rejected.
      bool isValid = (value >= MinLevelValue && value <= MaxLevelValue) || value == 65280d;

      if(!isValid)
        {
        // Throws instead of returning false, so the true result is the only value callers ever
        // receive.
        throw preValidationException;
        }

      return isValid;
      }

    private bool GetNLOShowSupportsTilt()
      {
      return NaturalLightOptimizerShow.NLOShowSupportsTilt;
      }

    private void SetNLOShowSupportsTilt(bool value)
      {
      NaturalLightOptimizerShow.NLOShowSupportsTilt = value;
      }

    private (NaturalLightOptimizerStage?, NaturalLightOptimizerStage?, NaturalLightOptimizerStage?) GetNLOProgrammingStages(ShadeGroupModelView shadeGroupModelView)
      {
      NaturalLightOptimizerStage nloFadeFighterStage = null;
      NaturalLightOptimizerStage nloPrivacyStage = null;
      NaturalLightOptimizerStage nloViewStage = null;
      // When the group's area has no optimizer, all three stages stay null and callers match no
      // assignment.
      var nlo = Singleton<NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer(shadeGroupModelView.AreaModelView.Area, false);

      if (nlo != null)
        {
        var nloFF = nlo.ObservableNLOFadeFighterProgramming;
        // Each stage comes from the first fade-fighter programming entry whose facade Id equals
        // the group's facade Id. If no entry matches, that stage is null.
        nloFadeFighterStage = nloFF.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroupModelView.FacadeAssignedTo?.Id)?.FadeFighterStage;
        nloPrivacyStage = nloFF.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroupModelView.FacadeAssignedTo?.Id)?.PrivacyStage;
        nloViewStage = nloFF.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroupModelView.FacadeAssignedTo?.Id)?.ViewStage;
        }

      return (nloFadeFighterStage, nloPrivacyStage, nloViewStage);
      }

    private void UpdateCommandParameters(PresetAssignmentModelView presetAssignment, ControlType shadeGroupControlType, int showLiftLevel, int showTiltLevel)
      {
      // Handles groups that take a single level. 65280 turns the assignment into NO_CHANGE with
      // Level -1, and any other value becomes a LEVEL_TO command at that level.
      void UpdateCommandParameters(int level)
        {
        if (level == 65280)
          {
          presetAssignment.AssignmentCommandType = AssignmentCommandType.NO_CHANGE;
          presetAssignment.Level = -1;
          }
        else
          {
          // Each write is guarded, so values already in place are not reassigned.
          if (presetAssignment.AssignmentCommandType != AssignmentCommandType.LEVEL_TO)
            {
            presetAssignment.AssignmentCommandType = AssignmentCommandType.LEVEL_TO;
            }

          if (presetAssignment.Level != level)
            {
            presetAssignment.Level = level;
            }
          }
        }

      // Control types without a case here leave the assignment unchanged.
      switch (shadeGroupControlType)
        {
        case ControlType.Venetian:
        case ControlType.MOVABLE_MULLION:
          // The assignment becomes NO_CHANGE only when both levels are 65280. If just one is, that
          // value is copied into Level or BlindsTilt like any other value.
          if (showLiftLevel == 65280 && showTiltLevel == 65280)
            {
            presetAssignment.AssignmentCommandType = AssignmentCommandType.NO_CHANGE;
            presetAssignment.Level = -1;
            }
          else
            {
            // Both axes are written under one command, with lift going to Level and tilt going to
            // BlindsTilt.
            if (presetAssignment.AssignmentCommandType != AssignmentCommandType.LEVEL_LIFT_TO_TILT_TO)
              {
              presetAssignment.AssignmentCommandType = AssignmentCommandType.LEVEL_LIFT_TO_TILT_TO;
              }

            if (presetAssignment.Level != showLiftLevel)
              {
              presetAssignment.Level = showLiftLevel;
              }

            if (presetAssignment.BlindsTilt != showTiltLevel)
              {
              presetAssignment.BlindsTilt = showTiltLevel;
              }
            }
          break;
        // Lift-only groups take just the lift level.
        case ControlType.VENETIAN_LIFT_ONLY:
          UpdateCommandParameters(showLiftLevel);
          break;
        // Tilt-switch groups take just the tilt level, which is written into Level.
        case ControlType.VENETIAN_TILT_SWITCH:
          UpdateCommandParameters(showTiltLevel);
          break;
        }
      }
    #endregion
    }
}
