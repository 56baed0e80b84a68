/*
 * Holds one shared set of default programming values for assignable objects. These are fixed fade,
 * level, delay and shade constants, scene and preset numbers, scene limits per area and per shade
 * group, and nested tables of default command parameter values keyed by control type and command
 * type. The private constructor fills every table once through a fixed sequence of load steps.
 * After that the state is mostly read through getters that return the stored objects themselves.
 * GetParameterValuesBasedOnPreference sits on top of those tables: it uses the control and command
 * type to decide which project or programming preferences may replace stored defaults, then
 * returns either the stored list or a copy with the preferred values written in. Some answers,
 * such as the shade group off scene, are worked out on every call from the global product
 * configuration rather than stored.
 */
namespace Belridor.Gulliver.DomainObjects;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using static Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods;

public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
{
  /// <summary>
  /// These are compile-time constants, so code in other assemblies that reads them keeps the value
  /// it was built with until it is rebuilt.
  /// </summary>
  public const int UnaffectedLevelParameterValue = -1;
  public const int DefaultDmxLevel = 0;
  public const int DefaultFadeParameterValue = 8;
  public const int DefaultFadeParameterValueForGreenMode = 12;
  public const int DefaultTrimParameterValueForGreenMode = 0;
  public const int DefaultDelayParameterValue = 0;
  public const int DefaultLevelParameterValue = 100;
  public const int DefaultNLOEnabledStateValue = 1;
  public const int TargetSetPointDefaultValue = 720;
  /// <summary>
  /// These are paired bounds for fade values on DALI loads, with the minimum below the maximum;
  /// this class stores them but applies neither.
  /// </summary>
  public const int MaxFadeValueForDaliLoads = 57600;
  public const int MinFadeValueForDaliLoads = 3;
  public const int DefaultFadeFighterParameterValue = 1;
  public const int DefaultFadeFighterParameterValueForRollerShade = 3;
  public const int DefaultViewParameterValue = 0;
  public const int DefaultPrivacyParameterValue = 30;
  public const int DefaultGoToLevelParameterValue = 10000;
  public const int DefaultFadeParameterValueForShades = 0;
  public const int DefaultUnaffectedParameterValueForBlindShades = 65280;

  /// <summary>
  /// These fields are exposed only through getters, and RepeatLastDefinedSceneForRemainingScenes
  /// has a private setter, so only code inside this class changes them.
  /// </summary>
  private int totalNumberOfScenesPerArea;
  private uint offSceneNumber;
  private uint openPresetNumber;
  private uint closePresetNumber;
  private bool repeatLastDefinedSceneForRemainingScenes;
  /// <summary>
  /// These hold scene defaults for the off scene and for normal scenes;
  /// NumberOfDefinedScenesPerArea takes its count from the normal-scene set.
  /// </summary>
  private DimmedParameters dimmedParametersOffSceneValues;
  private DimmedParameters dimmedParametersNormalSceneValues;

  /// <summary>
  /// These hold preset defaults split into open, close and normal, with separate sets for the
  /// SawDust and Venetian variants; no getter in this class exposes them.
  /// </summary>
  private DimmedParameters dimmedParametersOpenPresetValues;
  private DimmedParameters dimmedParametersClosePresetValues;
  private DimmedParameters dimmedParametersNormalPresetValues;
  private DimmedParameters dimmedParametersOpenSawDustPresetValues;
  private DimmedParameters dimmedParametersNormalSawDustPresetValues;
  private DimmedParameters dimmedParametersOpenVenetianPresetValues;
  private DimmedParameters dimmedParametersCloseVenetianPresetValues;
  private DimmedParameters dimmedParametersNormalVenetianPresetValues;

  /// <summary>
  /// These hold the per-area scene limits, a separate per-area maximum for QResi, and a minimum and
  /// maximum per shade group, each read through its own property below.
  /// </summary>
  private int maxNumberOfScenesPerArea;
  private int maxNumberOfScenesPerAreaForQResi;
  private int minNumberOfScenesPerArea;
  private int maxNumberOfScenesPerShadeGroup;
  private int minNumberOfScenesPerShadeGroup;

  /// <summary>
  /// This two-level table maps a control type, then a command type, to a list of default parameter
  /// values; it is built in two passes, created first and then populated.
  /// </summary>
  private Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>> defaultAssignableObjectParameterValues;

  private Dictionary<AssignmentCommandGroup, DefaultOffInformation> defaultOffValues;

  private bool defaultUseOverrideParameters;

  /// <summary>
  /// The count is kept in its own field, so NumberOfDefaultGPDSharedScenes does not follow the
  /// dictionary's size by itself; anything that adds entries has to keep both in step.
  /// </summary>
  private Dictionary<uint, string> defaultGPDSharedScenes;
  private int numberOfDefaultGPDSharedScenes;

  // The number of default QSGrafikEye Scene device counts
  private uint defaultQSGrafikEyeDeviceScenesCount;

  /// <summary>
  /// These three mapping tables link a control type to a command type, a control type to a command
  /// group, and a command group to a command type; the constructor loads them before anything else.
  /// </summary>
  private Dictionary<ControlType, AssignmentCommandType> defaultControlToCommandType;
  private Dictionary<ControlType, AssignmentCommandGroup> defaultControlToCommandGroupType;
  private Dictionary<AssignmentCommandGroup, AssignmentCommandType> defaultCommandGroupToCommandType;

  public bool DefaultUseOverrideParameters
  {
    get
    {
      return this.defaultUseOverrideParameters;
    }
  }

  /// <summary>
  /// This returns the stored dictionary itself, not a copy, so a change a caller makes is seen by
  /// every later reader of the single shared instance.
  /// </summary>
  public Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>> DefaultAssignableObjectParameterValues
  {
    get
    {
      return this.defaultAssignableObjectParameterValues;
    }
  }

  public Dictionary<uint, string> DefaultGPDSharedScenes
  {
    get
    {
      return this.defaultGPDSharedScenes;
    }
  }

  public Dictionary<AssignmentCommandGroup, DefaultOffInformation> DefaultOffValues
  {
    get
    {
      return this.defaultOffValues;
    }
  }

  public DimmedParameters DimmedParametersOffSceneValues
  {
    get
    {
      return this.dimmedParametersOffSceneValues;
    }
  }

  public DimmedParameters DimmedParametersNormalSceneValues
  {
    get
    {
      return this.dimmedParametersNormalSceneValues;
    }
  }

  public bool RepeatLastDefinedSceneForRemainingScenes
  {
    get
    {
      return this.repeatLastDefinedSceneForRemainingScenes;
    }

    private set
    {
      this.repeatLastDefinedSceneForRemainingScenes = value;
    }
  }

  public uint OffSceneNumber
  {
    get
    {
      return this.offSceneNumber;
    }
  }

  public uint ClosePresetNumber
  {
    get
    {
      return this.closePresetNumber;
    }
  }

  public uint OpenPresetNumber
  {
    get
    {
      return this.openPresetNumber;
    }
  }

  /// <summary>
  /// Get the correct offscene for the ShadeGroup.Quantum uses the ClosePresetNumber,
  /// while other control stations use the OpenPresetNumber.
  /// </summary>
  public uint ShadeGroupOffSceneNumber
  {
    get
    {
      // This is evaluated on every read from the global product type, so the result follows a
      // change of product type without reloading these defaults.
      return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() ? this.ClosePresetNumber : this.OpenPresetNumber;
    }
  }

  public int TotalNumberOfScenesPerArea
  {
    get
    {
      return this.totalNumberOfScenesPerArea;
    }
  }

  public int TotalNumberOfScenesPerAreaPlusOff
  {
    get
    {
      // For example, 16 scenes per area give 17; because the value is derived from the stored
      // total, it cannot drift from TotalNumberOfScenesPerArea.
      return this.TotalNumberOfScenesPerArea + 1; // +1 to account for the OFF scene
    }
  }

  public int MaxNumberOfScenesPerArea
  {
    get
    {
      return this.maxNumberOfScenesPerArea;
    }
  }

  public int MaxNumberOfScenesPerAreaForQResi
  {
    get
    {
      return this.maxNumberOfScenesPerAreaForQResi;
    }
  }

  public int MinNumberOfScenesPerArea
  {
    get
    {
      return this.minNumberOfScenesPerArea;
    }
  }

  public int NumberOfDefaultGPDSharedScenes
  {
    get
    {
      return this.numberOfDefaultGPDSharedScenes;
    }
  }

  public int MaxNumberOfScenesPerShadeGroup
  {
    get
    {
      return this.maxNumberOfScenesPerShadeGroup;
    }
  }

  public int MinNumberOfScenesPerShadeGroup
  {
    get
    {
      return this.minNumberOfScenesPerShadeGroup;
    }
  }

  // Named by 047's DefineShadePresetsViewModel (the fewest presets a PureDraw shade group takes), written here: no file
  // gives the PureDraw minimum, so it is the shade group minimum and the PureDraw branch changes nothing until it is known.
  public static int MinNumberOfScenesPerPuredraw => Instance.MinNumberOfScenesPerShadeGroup;

  public uint NumberOfDefinedScenesPerArea
  {
    get
    {
      // This reads through dimmedParametersNormalSceneValues, so that field must be non-null when
      // the property is read; the count comes from the normal-scene defaults, not from
      // TotalNumberOfScenesPerArea.
      return this.DimmedParametersNormalSceneValues.NumberOfDefaultScenesDefined;
    }
  }

  /// <summary>
  /// This private view returns the same dictionary instance as defaultSceneValues.
  /// </summary>
  private Dictionary<uint, Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>>> DefaultSceneValues
  {
    get
    {
      return this.defaultSceneValues;
    }
  }

  /// <summary>
  /// This three-level table goes from an unsigned key, then a control type, then a command type,
  /// down to a parameter list; being initialized at declaration, it exists as an empty dictionary
  /// before the constructor body runs.
  /// </summary>
  private Dictionary<uint, Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>>> defaultSceneValues = new Dictionary<uint, Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>>>();

  /// <summary>
  /// This has the same three-level shape as defaultSceneValues but holds preset defaults.
  /// </summary>
  private Dictionary<uint, Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>>> defaultPresetValues = new Dictionary<uint, Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>>>();

  /// <summary>
  /// This flat table maps an unsigned key straight to a parameter list, with no control-type or
  /// command-type level.
  /// </summary>
  private Dictionary<uint, List<ControlCommandParameterValue>> defaultPresetValuesForSoftSheer = new Dictionary<uint, List<ControlCommandParameterValue>>();

  /// <summary>
  /// The constructor is private, so no caller can make another instance with new. The load steps
  /// run in this fixed order, with the three type-mapping tables first and the shared scenes last;
  /// a new step that reads a table belongs after the step that loads it.
  /// </summary>
  private DefaultAssignableObjectValues()
  {
    this.LoadDefaultControlToCommandTypes();
    this.LoadDefaultCommandGroupToCommandTypes();
    this.LoadDefaultControlToCommandGroupTypes();
    this.LoadDefaultSceneNumbers();
    this.LoadDefaultPresetNumbersForShadeGroups();
    this.LoadDefaultPresetNumbersForVenetianBlinds();
    this.LoadSceneControlCommandsInformation();
    this.LoadPresetControlCommandsInformation();
    this.LoadDefaultAssignableObjectParameterValues();
    this.LoadDefaultOffValues();

    this.LoadDefaultGPDSharedScenes();
  }

  private void LoadDefaultGPDSharedScenes()
  {
    // This runs last in the constructor, so right after construction the shared-scene dictionary
    // is empty and its count is 0.
    this.defaultGPDSharedScenes = new Dictionary<uint, string>();
    this.numberOfDefaultGPDSharedScenes = 0;
  }

  private void LoadDefaultAssignableObjectParameterValues()
  {
    // Creation comes before population, so the populate pass always writes into a fresh
    // dictionary.
    this.CreateDefaultAssignableObjectParameterValuesDictionary();
    this.PopulateDefaultAssignableObjectParameterValuesDictionary();
  }

  /// <summary>
  /// This returns the default parameter values for a control and command pair, putting preference
  /// values in place of some entries when the pair is one of the listed cases. Four flags decide
  /// which parameter types may change, and each flag unlocks exactly one parameter type in the
  /// switch below.
  /// </summary>
  private ReadOnlyCollection<ControlCommandParameterValue> GetParameterValuesBasedOnPreference(ControlType controlType, AssignmentCommandType assignmentCommandType)
  {
    bool shouldOverrideAssignableObjectParameterValueForShadeGroupsByPreference = false;
    bool shouldOverrideAssignableObjectParameterValueForShadesByPreference = false;
    bool shouldOverrideAssignableObjectParameterValueForSceneFadePresetPhantomButtonByPreference = false;
    bool shouldOverrideAssignableObjectParameterValueForLoadShedAssignableObjectsByPreference = false;

    // Only the first matching branch applies, so branch order matters. QS shades sending
    // GoToShadeLevel raise three flags, so ShadeLevel, Fade and Delay may all change but
    // TrimLevelPercentage never does.
    if ((controlType == ControlType.QSShade || controlType == ControlType.Qed) && assignmentCommandType == AssignmentCommandType.GoToShadeLevel)
    {
      shouldOverrideAssignableObjectParameterValueForSceneFadePresetPhantomButtonByPreference = true;
      shouldOverrideAssignableObjectParameterValueForShadesByPreference = true;
      shouldOverrideAssignableObjectParameterValueForShadeGroupsByPreference = true;
    }
    else if ((controlType == ControlType.TiltOnlyShadeGroupState && assignmentCommandType == AssignmentCommandType.GoToShadeLevel) ||
          (controlType == ControlType.ShadeGroupState && assignmentCommandType == AssignmentCommandType.GoToShadeLevel) ||
          (controlType == ControlType.OccupancyGroup && assignmentCommandType == AssignmentCommandType.SetOccupiedLevel) ||
          (controlType == ControlType.OccupancyGroup && assignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel) ||
          (controlType == ControlType.TimeClockState && assignmentCommandType == AssignmentCommandType.SetTimeClockState) ||
          (controlType == ControlType.AutomaticSequence && assignmentCommandType == AssignmentCommandType.GoToSequenceStep) ||
          (controlType == ControlType.AutomaticSequence && assignmentCommandType == AssignmentCommandType.SequenceStartNext) ||
          (controlType == ControlType.AutomaticSequence && assignmentCommandType == AssignmentCommandType.SequenceStop) ||
          (controlType == ControlType.AutomaticSequence && assignmentCommandType == AssignmentCommandType.SequencePause) ||
          (controlType == ControlType.AutomaticSequence && assignmentCommandType == AssignmentCommandType.SequencePrevious) ||
          (controlType == ControlType.AutomaticSequence && assignmentCommandType == AssignmentCommandType.SequenceContinue) ||
          (controlType == ControlType.ManualSequence && assignmentCommandType == AssignmentCommandType.GoToSequenceStep) ||
          (controlType == ControlType.ManualSequence && assignmentCommandType == AssignmentCommandType.SequenceStartNext) ||
          (controlType == ControlType.ManualSequence && assignmentCommandType == AssignmentCommandType.SequencePrevious) ||
          (controlType == ControlType.OpenCloseStop && assignmentCommandType == AssignmentCommandType.OpenMotor) ||
          (controlType == ControlType.QSGrafikEye && assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions) ||
          (controlType == ControlType.Daliballast && assignmentCommandType == AssignmentCommandType.QsNodeLevelCommand) ||
          controlType == ControlType.SawDust ||
          (controlType == ControlType.DMX3ChannelLighting && assignmentCommandType == AssignmentCommandType.GoToDMXColorLevel) ||
          (controlType == ControlType.LinearTransformerPhantomButton && assignmentCommandType == AssignmentCommandType.LinearTransformerSetLevelCommand) ||
          (controlType == ControlType.HWIContactClosureInput && assignmentCommandType == AssignmentCommandType.GoToLockState) ||
          (controlType == ControlType.Dimmer && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          (controlType == ControlType.Switch && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          ((controlType == ControlType.KeyPad || controlType == ControlType.AlisseKeypad) && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          (controlType == ControlType.VCRX && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          (controlType == ControlType.DKP && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          (controlType == ControlType.QSSlider && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          (controlType == ControlType.GrafikTSlider && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          (controlType == ControlType.AreaState && assignmentCommandType == AssignmentCommandType.GotoScene) ||
          (controlType == ControlType.PhantomTriggeredZone && assignmentCommandType == AssignmentCommandType.LevelSelectSceneZoneCommandType) ||
          (controlType == ControlType.PhantomDaliBallast && assignmentCommandType == AssignmentCommandType.DaliBallastLevelCommand) ||
          (controlType == ControlType.ContactClosureInterface && (assignmentCommandType == AssignmentCommandType.GotoLevelWithOptions || assignmentCommandType == AssignmentCommandType.GoToLockState)) ||
          (controlType == ControlType.PhantomAsAsSequencer && assignmentCommandType == AssignmentCommandType.HoneywellTstatGroup7)
      )
    {
      // Every pair in the condition above unlocks only the Delay override. SawDust matches for
      // any command type, so for it the later branches, including the load shed one, are never
      // reached.
      shouldOverrideAssignableObjectParameterValueForShadeGroupsByPreference = true;
    }
    else if ((controlType == ControlType.Dimmed && assignmentCommandType == AssignmentCommandType.GotoLevel) ||
          (controlType.IsChromaZoneControlType() && assignmentCommandType == AssignmentCommandType.GoToLoadState))
    {
      // Pairs in this branch unlock both Delay and Fade.
      shouldOverrideAssignableObjectParameterValueForShadeGroupsByPreference = true;
      shouldOverrideAssignableObjectParameterValueForShadesByPreference = true;
    }
    else if (controlType == ControlType.WhiteTune && assignmentCommandType == AssignmentCommandType.GotoLevel)
    {
      shouldOverrideAssignableObjectParameterValueForShadeGroupsByPreference = true;
      // Only Delay is unlocked; setting the shades flag to false here restates its starting value.
      shouldOverrideAssignableObjectParameterValueForShadesByPreference = false;
    }
    else if (controlType.DoesSupportLoadShed() && assignmentCommandType == AssignmentCommandType.GoToGreenTrim)
    {
      // Load shed unlocks Fade and TrimLevelPercentage but not Delay or ShadeLevel, and a control type
      // gets this far only if no earlier branch matched.
      shouldOverrideAssignableObjectParameterValueForShadesByPreference = true;
      shouldOverrideAssignableObjectParameterValueForLoadShedAssignableObjectsByPreference = true;
    }

    // The base list is fetched for every pair, and when no flag is set it is returned unchanged.
    ReadOnlyCollection<ControlCommandParameterValue> controlCommandParameterValues = this.GetParameterValueList(controlType, assignmentCommandType);

    if (shouldOverrideAssignableObjectParameterValueForLoadShedAssignableObjectsByPreference || shouldOverrideAssignableObjectParameterValueForSceneFadePresetPhantomButtonByPreference || shouldOverrideAssignableObjectParameterValueForShadesByPreference || shouldOverrideAssignableObjectParameterValueForShadeGroupsByPreference)
    {
      // All four preferences are read whenever any flag is set, even ones no raised flag will use;
      // a null preference leaves the matching default in place.
      PreferenceDomainObjectBase assignableObjectLevelPreferenceForFadePresetPhantomButton = PreferenceManager.Instance.GetPreference(PreferenceInfoType.PresetLevel, PreferenceTypes.Project);
      PreferenceDomainObjectBase assignableObjectFadePreferenceForShades = PreferenceManager.Instance.GetPreference(PreferenceInfoType.DefaultFadeShadeOperationPresetTime, PreferenceTypes.Project);
      PreferenceDomainObjectBase assignableObjectFadePreferenceForShadeGroups = PreferenceManager.Instance.GetPreference(PreferenceInfoType.DefaultFadePresetTime, PreferenceTypes.Project);
      PreferenceDomainObjectBase assignableObjectLevelPreferenceForLoadShedAssignableObjects = PreferenceManager.Instance.GetPreference("ProgrammingPreferences", "TrimLevelPercentage", PreferenceTypes.Programming);
      Collection<ControlCommandParameterValue> overriddenControlCommandParameterValues = new Collection<ControlCommandParameterValue>();

      foreach (ControlCommandParameterValue controlCommandParameterValue in controlCommandParameterValues)
      {
        // Each entry is rebuilt as a new object and SetParameterValue runs on that copy, so the
        // stored defaults stay unchanged and every call starts from them again.
        ControlCommandParameterValue overriddenControlCommandParameterValue = new ControlCommandParameterValue(controlCommandParameterValue.ControlType, controlCommandParameterValue.CommandType, controlCommandParameterValue.ParameterType, controlCommandParameterValue.ParameterValue);

        // Every entry is added whether or not it is overridden, so the result keeps the base
        // list's length and order.
        overriddenControlCommandParameterValues.Add(overriddenControlCommandParameterValue);

        // Parameter types with no case below keep their copied value.
        switch (overriddenControlCommandParameterValue.ParameterType)
        {
          // ShadeLevel and DaliShadeGroupFadeParameter take the PresetLevel preference, but only under
          // the phantom-button flag.
          case AssignmentCommandParameterType.ShadeLevel:
          case AssignmentCommandParameterType.DaliShadeGroupFadeParameter:
            if (shouldOverrideAssignableObjectParameterValueForSceneFadePresetPhantomButtonByPreference && assignableObjectLevelPreferenceForFadePresetPhantomButton != null)
            {
              overriddenControlCommandParameterValue.SetParameterValue((int?)assignableObjectLevelPreferenceForFadePresetPhantomButton.PreferenceValue);
            }

            break;
          // Fade takes the DefaultFadeShadeOperationPresetTime preference under the shades
          // flag.
          case AssignmentCommandParameterType.Fade:
            if (shouldOverrideAssignableObjectParameterValueForShadesByPreference && assignableObjectFadePreferenceForShades != null)
            {
              overriddenControlCommandParameterValue.SetParameterValue(new int?((int)assignableObjectFadePreferenceForShades.PreferenceValue));
            }

            break;
          // Delay takes the DefaultFadePresetTime preference under the shade-group flag; for
          // example, a ShadeGroupState with GoToShadeLevel gets this override and no
          // other.
          case AssignmentCommandParameterType.Delay:
            if (shouldOverrideAssignableObjectParameterValueForShadeGroupsByPreference && assignableObjectFadePreferenceForShadeGroups != null)
            {
              overriddenControlCommandParameterValue.SetParameterValue(new int?((int)assignableObjectFadePreferenceForShadeGroups.PreferenceValue));
            }

            break;
          // TrimLevelPercentage takes the programming-level TrimLevelPercentage preference, and only
          // under the load shed flag.
          case AssignmentCommandParameterType.TrimLevelPercentage:
            if (shouldOverrideAssignableObjectParameterValueForLoadShedAssignableObjectsByPreference && assignableObjectLevelPreferenceForLoadShedAssignableObjects != null)
            {
              overriddenControlCommandParameterValue.SetParameterValue((int?)assignableObjectLevelPreferenceForLoadShedAssignableObjects.PreferenceValue);
            }

            break;
        }
      }

      // The copy is wrapped read-only, so callers cannot add or remove entries in the list they
      // get back.
      controlCommandParameterValues = new ReadOnlyCollection<ControlCommandParameterValue>(overriddenControlCommandParameterValues);
    }

    return controlCommandParameterValues;
  }
}
