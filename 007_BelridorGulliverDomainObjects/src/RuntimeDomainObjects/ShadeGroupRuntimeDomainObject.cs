/*
 * Keeps the live state of one shade group for monitoring clients: the constructor creates one
 * monitorable property object per runtime or configuration property number, and read-only getters
 * expose their values. Server updates enter through Update, which reads the identifier's property
 * number, converts the payload and writes it into the matching property object. GetPropertyName
 * maps the same numbers back to the names given at construction. Six derived properties can also
 * be watched as composite monitors whose leaves are HyperionModeData and/or
 * HyperionEnableStateData, built on request by GetCompositeMonitorIdentifier. Outgoing actions go
 * only through the SelectedPreset setter, which stores a scene selection, and the Identify setter,
 * which sends an identify command at once.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

using System;
using System.Diagnostics;
using System.Globalization;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

/// <summary>
/// A shade group is a collection of shades. It typically represents a window with multiple shades or
/// all the windows in a room. It can be used to control the shades.
/// </summary>
public class ShadeGroupRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
{
    # region Constants

    /// <summary>
    /// These names are shared by the constructor and the composite-monitor code.
    /// GetCompositeMonitorIdentifier and the switch in PrepareCompositeMonitorIdentifier match on
    /// the six non-Data names with ordinal, case-sensitive string equality, so renaming one here
    /// changes which names those methods accept.
    /// </summary>
    private const string HyperionEnableStateProperty = "HyperionEnableState";
    /// <summary>
    /// Used only as the name of hyperionEnableStateData. The dependency paths
    /// "ShadeGroup.*.HyperionEnableStateData" in the composite getters' attributes spell the same
    /// text as a literal, so the two must be edited together.
    /// </summary>
    private const string HyperionEnableStateDataProperty = "HyperionEnableStateData";
    /// <summary>
    /// Used only as the name of hyperionModeData. The attribute paths
    /// "ShadeGroup.*.HyperionModeData" on the composite getters repeat this text as a literal.
    /// </summary>
    private const string HyperionModeDataProperty = "HyperionModeData";
    /// <summary>
    /// One of the six names GetCompositeMonitorIdentifier accepts. It also names
    /// currentHyperionMode, so GetPropertyName returns this text for
    /// RuntimePropertyNumberEnum.CurrentHyperionMode.
    /// </summary>
    private const string CurrentHyperionModeProperty = "CurrentHyperionMode";
    private const string FutureHyperionModeProperty = "FutureHyperionMode";
    private const string CountdownTimeoutProperty = "CountdownTimeout";
    private const string FutureShadeLevelProperty = "FutureShadeLevel";
    private const string FutureHyperionInformationProperty = "FutureHyperionInformation";

    #endregion Constants

    #region Private Members

    /// <summary>
    /// String Manager
    /// </summary>
    private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    /// <summary>
    /// Use this to control which selected preset should turn on in group.
    /// </summary>
    private ControllableMonitorableRuntimeProperty<SelectSceneInfo> selectedPreset;

    /// <summary>
    /// Gets the current hyperion mode
    /// </summary>
    private MonitorableRuntimeProperty<HyperionModeData> hyperionModeData;

    /// <summary>
    /// Gets the current hyperion enable state
    /// </summary>
    private MonitorableRuntimeProperty<HyperionEnableStateData> hyperionEnableStateData;

    /// <summary>
    /// Gets a value indicating what threshold  mode of the Hyperion system is in.
    /// </summary>
    private MonitorableRuntimeProperty<HyperionThresholdMode> hyperionThresholdMode;

    /// <summary>
    /// This property represents the light level at which shades start pre-adjusting to a modulated level
    /// (meaning it's not fully opened or closed)
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> darkModulatedThreshold;

    /// <summary>
    /// This property represents the lowest light level when shades are opened fully. Anything greater than this will
    /// cause the shade to start dimming // closing until it gets to the program.
    /// The threshold will then also be used for
    /// direct sun detection when
    /// the sun-on-facade switch is on.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> brightnessThreshold;

    /// <summary>
    /// This property is used for monitoring the feedback from the shadow sensor when
    /// it is grouped with the shades.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> shadowSensorReading;

    /// <summary>
    /// This property represents the bright override shade position used by Hyperion. When
    /// Hyperion is calculating a new shade position, this percentage value is used to represent.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionBrightOverridePosition;

    /// <summary>
    /// This property represents the dark override shade position used by Hyperion. When
    /// Hyperion is calculating a new shade position, this percentage value is used to represent.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionDarkOverridePosition;

    /// <summary>
    /// This property represents the visor position that is being used by the Hyperion system to
    /// calculate the proper position. The Hyperion calculation for the proper shade position to
    /// block the sun takes this into consideration.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionVisorPosition;

    /// <summary>
    /// This property represents the visor threshold that is being to used by the Hyperion system
    /// for calculating the proper position. The Hyperion calculation for the proper shade position
    /// to block the sun takes this into consideration.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionVisorThreshold;

    /// <summary>
    /// Configuration-numbered, not runtime-numbered: it is built with a
    /// ConfigurationPropertyNumberEnum value and read through HyperionVisorOverrideThreshold, whose
    /// attribute carries the same configuration number.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionVisorOverrideThreshold;

    /// <summary>
    /// Configuration-numbered like the visor override threshold, and read through
    /// HyperionDarkOverrideThreshold.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionDarkOverrideThreshold;

    /// <summary>
    /// Configuration-numbered, and read through HyperionBrightOverrideThreshold.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionBrightOverrideThreshold;

    /// <summary>
    /// Determines what limit thresholds the system uses for the enabled auto functions.
    /// </summary>
    private MonitorableRuntimeProperty<SunOnFacade> sunOnFacade;

    /// <summary>
    /// Configuration-numbered. The configuration branch of Update writes it through
    /// Convert.ToUInt16, so a null server payload is stored as 0, not null.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> darkOverrideDelay;

    /// <summary>
    /// Configuration-numbered hysteresis, written by Update's configuration branch in the same way
    /// as darkOverrideDelay.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> darkOverrideHysteresis;

    /// <summary>
    /// Configuration-numbered; Update converts its payload with Convert.ToUInt16 before storing it.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> directBrightOverrideHysteresis;

    /// <summary>
    /// Configuration-numbered threshold for the indirect bright case. It is written by Update's
    /// configuration branch, like the three Hyperion override thresholds above.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> inDirectBrightOverrideThreshold;

    /// <summary>
    /// Configuration-numbered hysteresis paired with inDirectBrightOverrideThreshold, and written
    /// the same way.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> inDirectBrightOverrideHysteresis;

    /// <summary>
    /// Configuration-numbered delay; a server payload outside 0 to 65535 makes Update throw
    /// OverflowException instead of storing it.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> hyperionReEnableDelay;

    /// <summary>
    /// Configuration-numbered delay, stored by Update through Convert.ToUInt16.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> visorOverrideDelay;

    /// <summary>
    /// Configuration-numbered hysteresis; it is the last case in both configuration switches.
    /// </summary>
    private MonitorableRuntimeProperty<Nullable<ushort>> visorOverrideHysteresis;

    /// <summary>
    /// This property represents the current state of hyperion enabled/disabled.
    /// </summary>
    private MonitorableRuntimeProperty<HyperionEnableStateEnum> hyperionEnableState;

    /// <summary>
    /// Property identifying the current hyperion mode.
    /// </summary>
    private MonitorableRuntimeProperty<LevelValuesForHyperionMode> currentHyperionMode;

    /// <summary>
    /// Property identifying the future hyperion mode.
    /// </summary>
    private MonitorableRuntimeProperty<LevelValuesForHyperionMode> futureHyperionMode;

    /// <summary>
    /// Property identifying the countdown timeout.
    /// </summary>
    private MonitorableRuntimeProperty<uint> countdownTimeout;

    /// <summary>
    /// Property identifying the future shade level.
    /// </summary>
    private MonitorableRuntimeProperty<ShadeLevel> futureShadeLevel;

    /// <summary>
    /// Property indicating future Hyperion Information.
    /// </summary>
    private MonitorableRuntimeProperty<HyperionInformationData> futureHyperionInformation;

    #endregion Private Members

    #region Constructors

    /// <summary>
    /// Instantiates a shade group runtime domain object based on the data from the shade group
    /// database domain object.
    /// </summary>
    /// <param name="domainObject">
    /// Shade group domain object as common data source for runtime.
    /// </param>
    internal ShadeGroupRuntimeDomainObject(ShadeGroup domainObject)
        : base(domainObject)
    {
        // Trace.Assert, unlike Debug.Assert, stays active in release builds. It runs only after
        // base(domainObject) has already received the argument, and the message key is filled in
        // with "ShadeGroup".
        System.Diagnostics.Trace.Assert(
            domainObject != null, stringManager.GetString(I18NStringKey.DomainObjectForRunTimeObjectIsNull, "ShadeGroup"));

        // This is the group's only controllable property: the SelectedPreset setter writes to it,
        // and it is created with ChangeSceneObjectActivity as its activity type. Its literal name
        // "SelectedPreset" is what GetPropertyName returns for this number.
        this.selectedPreset = new ControllableMonitorableRuntimeProperty<SelectSceneInfo>(
            true,
            "SelectedPreset",
            RuntimePropertyNumberEnum.SelectedPreset,
            this,
            ActivityType.SelectedPreset);

        // Leaf source for five composites. CurrentHyperionMode, FutureHyperionMode,
        // CountdownTimeout, FutureShadeLevel and FutureHyperionInformation all add
        // HyperionModeData as a child in PrepareCompositeMonitorIdentifier.
        this.hyperionModeData = new MonitorableRuntimeProperty<HyperionModeData>(
            true,
            ShadeGroupRuntimeDomainObject.HyperionModeDataProperty,
            RuntimePropertyNumberEnum.HyperionModeData,
            this);

        // Leaf source for HyperionEnableState and for the four future and countdown composites,
        // which add it before HyperionModeData.
        this.hyperionEnableStateData = new MonitorableRuntimeProperty<HyperionEnableStateData>(
            true,
            ShadeGroupRuntimeDomainObject.HyperionEnableStateDataProperty,
            RuntimePropertyNumberEnum.HyperionEnableStateData,
            this);

        // Update converts server values to ushort first and then casts them to
        // HyperionThresholdMode. Any numeric payload is therefore accepted, and nothing checks
        // that it is a defined member.
        this.hyperionThresholdMode = new MonitorableRuntimeProperty<HyperionThresholdMode>(
            true,
            "HyperionThresholdMode",
            RuntimePropertyNumberEnum.HyperionThresholdMode,
            this);

        // This and the following plain runtime thresholds and positions pass true first and use a
        // literal name equal to the name in their getter's attribute. Update writes all of them
        // through Convert.ToUInt16.
        this.darkModulatedThreshold = new MonitorableRuntimeProperty<Nullable<ushort>>(
            true,
            "DarkModulatedThreshold",
            RuntimePropertyNumberEnum.DarkModulatedThreshold,
            this);

        this.brightnessThreshold = new MonitorableRuntimeProperty<Nullable<ushort>>(
            true,
            "BrightnessThreshold",
            RuntimePropertyNumberEnum.BrightnessThreshold,
            this);

        this.shadowSensorReading = new MonitorableRuntimeProperty<Nullable<ushort>>(
            true,
            "ShadowSensorReading",
            RuntimePropertyNumberEnum.ShadowSensorReading,
            this);

        this.hyperionBrightOverridePosition = new MonitorableRuntimeProperty<Nullable<ushort>>(
            true,
            "HyperionBrightOverridePosition",
            RuntimePropertyNumberEnum.HyperionBrightOverridePosition,
            this);

        this.hyperionDarkOverridePosition = new MonitorableRuntimeProperty<Nullable<ushort>>(
            true,
            "HyperionDarkOverridePosition",
            RuntimePropertyNumberEnum.HyperionDarkOverridePosition,
            this);

        this.hyperionVisorPosition = new MonitorableRuntimeProperty<Nullable<ushort>>(
            true,
            "HyperionVisorPosition",
            RuntimePropertyNumberEnum.HyperionVisorPosition,
            this);

        this.hyperionVisorThreshold = new MonitorableRuntimeProperty<Nullable<ushort>>(
            true,
            "HyperionVisorThreshold",
            RuntimePropertyNumberEnum.HyperionVisorThreshold,
            this);

        // Built through the overload that takes a configuration property number and no leading
        // flag. The remaining override thresholds, delays and hysteresis values below use the same
        // form.
        this.hyperionVisorOverrideThreshold = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "HyperionVisorOverrideThreshold",
            ConfigurationPropertyNumberEnum.VisorOverrideThreshold,
            this);

        this.hyperionDarkOverrideThreshold = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "HyperionDarkOverrideThreshold",
            ConfigurationPropertyNumberEnum.DarkOverrideThreshold,
            this);

        this.hyperionBrightOverrideThreshold = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "HyperionBrightOverrideThreshold",
            ConfigurationPropertyNumberEnum.BrightOverrideThreshold,
            this);

        // Update casts SunOnFacade payloads directly instead of converting them, so a payload of
        // another type throws InvalidCastException instead of being stored.
        this.sunOnFacade = new MonitorableRuntimeProperty<SunOnFacade>(
            true,
            "SunOnFacade",
            RuntimePropertyNumberEnum.SunOnFacade,
            this);

        this.darkOverrideDelay = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "DarkOverrideDelay",
            ConfigurationPropertyNumberEnum.DarkOverrideDelay,
            this);

        this.darkOverrideHysteresis = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "DarkOverrideHysteresis",
            ConfigurationPropertyNumberEnum.DarkOverrideHysteresis,
            this);

        this.directBrightOverrideHysteresis = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "DirectBrightOverrideHysteresis",
            ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis,
            this);

        this.inDirectBrightOverrideThreshold = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "InDirectBrightOverrideThreshold",
            ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold,
            this);

        this.inDirectBrightOverrideHysteresis = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "InDirectBrightOverrideHysteresis",
            ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis,
            this);

        this.hyperionReEnableDelay = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "HyperionReEnableDelay",
            ConfigurationPropertyNumberEnum.HyperionReEnableDelay,
            this);

        this.visorOverrideDelay = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "VisorOverrideDelay",
            ConfigurationPropertyNumberEnum.VisorOverrideDelay,
            this);

        this.visorOverrideHysteresis = new MonitorableRuntimeProperty<Nullable<ushort>>(
            "VisorOverrideHysteresis",
            ConfigurationPropertyNumberEnum.VisorOverrideHysteresis,
            this);

        // The six composite-backed properties start here. They pass false as the first argument
        // and use the shared name constants, and their names are exactly the ones
        // GetCompositeMonitorIdentifier accepts.
        this.currentHyperionMode = new MonitorableRuntimeProperty<LevelValuesForHyperionMode>(
            false,
            ShadeGroupRuntimeDomainObject.CurrentHyperionModeProperty,
            RuntimePropertyNumberEnum.CurrentHyperionMode,
            this);

        // HyperionEnableState is the only composite that depends solely on
        // HyperionEnableStateData.
        this.hyperionEnableState = new MonitorableRuntimeProperty<HyperionEnableStateEnum>(
            false,
            ShadeGroupRuntimeDomainObject.HyperionEnableStateProperty,
            RuntimePropertyNumberEnum.HyperionEnableState,
            this);

        // FutureHyperionMode depends on both leaves: enable-state data and mode data.
        this.futureHyperionMode = new MonitorableRuntimeProperty<LevelValuesForHyperionMode>(
            false,
            ShadeGroupRuntimeDomainObject.FutureHyperionModeProperty,
            RuntimePropertyNumberEnum.FutureHyperionMode,
            this);

        // Stored as whole seconds in a uint; the CountdownTimeout getter turns it into a DateTime
        // by adding it to today's midnight.
        this.countdownTimeout = new MonitorableRuntimeProperty<uint>(
            false,
            ShadeGroupRuntimeDomainObject.CountdownTimeoutProperty,
            RuntimePropertyNumberEnum.CountdownTimeout,
            this);

        // FutureShadeLevel payloads are cast directly in Update, without the numeric conversion
        // the mode values get.
        this.futureShadeLevel = new MonitorableRuntimeProperty<ShadeLevel>(
            false,
            ShadeGroupRuntimeDomainObject.FutureShadeLevelProperty,
            RuntimePropertyNumberEnum.FutureShadeLevel,
            this);

        // FutureHyperionInformation is the one composite built with
        // FutureHyperionInformationCalculatorType instead of HyperionModeAndStatusCalculatorType.
        this.futureHyperionInformation = new MonitorableRuntimeProperty<HyperionInformationData>(
            false,
            ShadeGroupRuntimeDomainObject.FutureHyperionInformationProperty,
            RuntimePropertyNumberEnum.FutureHyperionInformation,
            this);
    }
    #endregion Constructors

    #region Properties

    /// <summary>
    /// Identify a device
    /// </summary>
    public DeviceComponentIdentifyEnum Identify
    {
        // Write-only: there is no getter, so the value is an action, not stored state, and each
        // assignment sends exactly one command immediately.
        set
        {
            // The enum value becomes the first command byte and the second byte is always 0. The
            // command is built against the group's domain object viewed as
            // ProjectDomainObjectBase.
            DataTransferCommand command = DataTransferCommand.CreateIdentifyCommand(
                this.DomainObject as ProjectDomainObjectBase,
                (byte)value,
                (byte)0);

            // Executed before any activity is raised, so the activity is only raised after Execute
            // has returned without throwing.
            command.Execute();

            // Only DeviceStart raises DeviceIdentifyActivity; every other identify value sends its
            // command without raising an activity.
            if (value == DeviceComponentIdentifyEnum.DeviceStart)
            {
                RaiseActivity(this.DomainObject, ActivityType.Identify, value);
            }
        }
    }

    /// <summary>
    /// This property represents the scene that the pipe will go to when selected.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
       "SelectedPreset",
       true,
       true,
       RuntimePropertyNumberEnum.SelectedPreset)]
    public Scene SelectedPreset
    {
        // Resolves the stored scene number to a Scene on every read by scanning the group's child
        // scenes, so the result reflects scenes added or removed since the selection was stored.
        get
        {
            SelectSceneInfo selectedSceneInfo = this.selectedPreset.PropertyValue;
            // The null-conditional compared with true treats both a missing SelectSceneInfo and a
            // null SceneNumber as no selection, and both end in the final return null.
            if (selectedSceneInfo?.SceneNumber.HasValue == true)
            {
                // Linear scan in the scene controller's enumeration order. The first scene with an
                // equal Number wins, so duplicate numbers resolve to the earliest one.
                // DomainObject is cast back to ShadeGroup, the type the constructor requires.
                foreach (Scene scene in ((ShadeGroup)this.DomainObject).SceneController.GetChildScenes())
                {
                    if (scene.Number == selectedSceneInfo?.SceneNumber)
                    {
                        return scene;
                    }
                }

                // A stored number that matches no child scene also yields null. For example,
                // number 4 after scene 4 was deleted returns null just like no selection;
                // SelectedPresetName tells the two apart by reading the stored number itself.
                return null;
            }

            return null;
        }

        // Stores only the scene's number, wrapped in a new SelectSceneInfo, not the Scene object,
        // so the getter must look the scene up again on each read.
        set
        {
            // Convert.ToUInt16 turns the scene number into a ushort; for example, 12 stays 12, and
            // a number outside 0 to 65535 throws OverflowException before anything is stored. The
            // selection is tagged with OriginatorFeature.SelectPresetTimer.
            SelectSceneInfo selectSceneData = new SelectSceneInfo(
                Convert.ToUInt16(value.Number), OriginatorFeature.SelectPresetTimer);

             // Assigns the controllable property's value directly; the getter will read back the
             // SelectSceneInfo built above.
             this.selectedPreset.PropertyValue = selectSceneData;
        }
    }

    /// <summary>
    /// Gets the name of the selected preset, or friendly string "None" if no preset is selected.
    /// </summary>
    public string SelectedPresetName
    {
        // Gives one of three strings. With no stored number it returns the Lux_SelectScene_None
        // text. With a stored number whose scene exists it returns the scene's Name. With a stored
        // number whose scene is gone it keeps the initial text from GetDescription417BND01.
        get
        {
            // This is our initial default value. If no scene number is set, "None" is the selected state.
            // If a scene number is set, a scene is selected, but that scene may have been deleted.
            // If the scene is deleted we want to use the default value, otherwise we want
            // to use the scene's name.
            string previewText = this.stringManager.GetString(I18NStringKey.GetDescription417BND01, (CultureInfo)null);

            // Reads the raw stored info rather than SelectedPreset, because only the raw info can
            // tell "no number" apart from "number whose scene is gone".
            SelectSceneInfo selectSceneInfo = this.selectedPreset.PropertyValue;
            if (selectSceneInfo?.SceneNumber != null)
            {
                // SelectedPreset is evaluated twice here, and each evaluation is a full scan of
                // the child scenes. When the number is stale, both scans return null and
                // previewText keeps its initial value.
                if (this.SelectedPreset != null)
                {
                    previewText = this.SelectedPreset.Name;
                }
            }
            else
            {
                // The no-number branch uses a different string key and takes it from a fresh
                // reader instance rather than the stringManager field.
                previewText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Lux_SelectScene_None, (CultureInfo)null);
            }

            return previewText;
        }
    }

    /// <summary>
    /// Gets the enable/disable state of the hyperion module (system).
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionEnableStateData",
        true,
        true,
        RuntimePropertyNumberEnum.HyperionEnableStateData)]
    public HyperionEnableStateData HyperionEnableStateData
    {
        get
        {
            // Raw data leaf from which HyperionEnableState and the four future and countdown
            // composites are built.
            return this.hyperionEnableStateData.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the enable/disable state of the hyperion module (system).
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionEnableState",
        true,
        RuntimePropertyNumberEnum.HyperionEnableState,
        "ShadeGroup.*.HyperionEnableStateData")]
    public HyperionEnableStateEnum HyperionEnableState
    {
        get
        {
            // Composite view over HyperionEnableStateData. Its attribute lists that single path,
            // and PrepareCompositeMonitorIdentifier adds that property as the only child.
            return this.hyperionEnableState.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the hyperion mode type and its values for the shades group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionModeData",
        true,
        true,
        RuntimePropertyNumberEnum.HyperionModeData)]
    public HyperionModeData HyperionModeData
    {
        get
        {
            // Raw mode data leaf shared by five of the six composites; it is written only by
            // Update's HyperionModeData case.
            return this.hyperionModeData.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the identifying the current hyperion mode.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "CurrentHyperionMode",
        true,
        RuntimePropertyNumberEnum.CurrentHyperionMode,
        "ShadeGroup.*.HyperionModeData")]
    public LevelValuesForHyperionMode CurrentHyperionMode
    {
        get
        {
            // Composite over HyperionModeData alone. Update stores the server's number converted
            // to ushort and cast to LevelValuesForHyperionMode, with no check against defined
            // members.
            return this.currentHyperionMode.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the identifying the future hyperion mode.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "FutureHyperionMode",
        true,
        RuntimePropertyNumberEnum.FutureHyperionMode,
        "ShadeGroup.*.HyperionModeData",
        "ShadeGroup.*.HyperionEnableStateData")]
    public LevelValuesForHyperionMode FutureHyperionMode
    {
        get
        {
            // Depends on both the mode data and the enable-state data; both paths appear in its
            // attribute, and both leaves are added to its composite identifier.
            return this.futureHyperionMode.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the identifying the countdown timeout.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "CountdownTimeout",
        true,
        RuntimePropertyNumberEnum.CountdownTimeout,
        "ShadeGroup.*.HyperionModeData",
        "ShadeGroup.*.HyperionEnableStateData")]
    public DateTime CountdownTimeout
    {
        get
        {
            // Adds the stored seconds to today's local midnight; for example, 5400 gives today at
            // 01:30:00, and 0 gives midnight. Values of 86400 or more fall on later days, so 90000
            // gives tomorrow at 01:00:00. The date part comes from DateTime.Today at the moment of
            // the read, not at the moment of the update.
            return DateTime.Today.AddSeconds(this.countdownTimeout.PropertyValue);
        }
    }

    /// <summary>
    /// Gets the identifying the future shade level.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "FutureShadeLevel",
        true,
        RuntimePropertyNumberEnum.FutureShadeLevel,
        "ShadeGroup.*.HyperionModeData")]
    public ShadeLevel FutureShadeLevel
    {
        get
        {
            // Returns the ShadeLevel last stored by Update's FutureShadeLevel case, which casts
            // the payload directly.
            return this.futureShadeLevel.PropertyValue;
        }
    }

    /// <summary>
    /// Future Hyperion Information
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "FutureHyperionInformation",
        true,
        RuntimePropertyNumberEnum.FutureHyperionInformation,
        "ShadeGroup.*.HyperionModeData",
        "ShadeGroup.*.HyperionEnableStateData")]
    public HyperionInformationData FutureHyperionInformation
    {
        get
        {
            // Composite whose identifier uses FutureHyperionInformationCalculatorType over both the
            // enable-state and mode data leaves.
            return this.futureHyperionInformation.PropertyValue;
        }
    }

    /// <summary>
    /// Gets a value indicating what threshold mode of the Hyperion system is in.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionThresholdMode",
        true,
        true,
        RuntimePropertyNumberEnum.HyperionThresholdMode)]
    public HyperionThresholdMode HyperionThresholdMode
    {
        get
        {
            // Returns the threshold mode stored by Update after its ushort conversion and cast.
            return this.hyperionThresholdMode.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the dark modulated threshold value for the shade group.
    /// This property represents the light level at which shades start pre-adjusting to a modulated level
    /// (meaning it's not fully opened or closed).
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "DarkModulatedThreshold",
        true,
        true,
        RuntimePropertyNumberEnum.DarkModulatedThreshold)]
    public Nullable<ushort> DarkModulatedThreshold
    {
        get
        {
            // Update stores this through Convert.ToUInt16, so a value written by the server is
            // never null. A null payload becomes 0, and a payload above 65535 throws instead of
            // being stored.
            return this.darkModulatedThreshold.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the brightness threshold for the shade group.
    /// This property represents the lowest light level when shades are opened fully.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "BrightnessThreshold",
        true,
        true,
        RuntimePropertyNumberEnum.BrightnessThreshold)]
    public Nullable<ushort> BrightnessThreshold
    {
        get
        {
            // Same storage rule as DarkModulatedThreshold: a server update never leaves it null.
            return this.brightnessThreshold.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the shadow sensor reading for the shade group.
    /// This property is used for monitoring the feedback from the shadow sensor when it is grouped with the shades.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "ShadowSensorReading",
        true,
        true,
        RuntimePropertyNumberEnum.ShadowSensorReading)]
    public Nullable<ushort> ShadowSensorReading
    {
        get
        {
            // Sensor feedback converted to ushort by Update; for example, a boxed int 350 is
            // stored as 350.
            return this.shadowSensorReading.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion bright override position for the shade group.
    /// This property represents the bright override shade position used by Hyperion.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionBrightOverridePosition",
        true,
        true,
        RuntimePropertyNumberEnum.HyperionBrightOverridePosition)]
    public Nullable<ushort> HyperionBrightOverridePosition
    {
        get
        {
            // Position written by Update through Convert.ToUInt16; a null payload is stored as 0.
            return this.hyperionBrightOverridePosition.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion dark override position for the shade group.
    /// This property represents the dark override shade position used by Hyperion.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionDarkOverridePosition",
        true,
        true,
        RuntimePropertyNumberEnum.HyperionDarkOverridePosition)]
    public Nullable<ushort> HyperionDarkOverridePosition
    {
        get
        {
            // Stored the same way as the bright override position.
            return this.hyperionDarkOverridePosition.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion visor position for the shade group.
    /// This property represents the visor position used by the Hyperion system.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionVisorPosition",
        true,
        true,
        RuntimePropertyNumberEnum.HyperionVisorPosition)]
    public Nullable<ushort> HyperionVisorPosition
    {
        get
        {
            // Written by Update's HyperionVisorPosition case through Convert.ToUInt16.
            return this.hyperionVisorPosition.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion visor threshold for the shade group.
    /// This property represents the visor threshold used by the Hyperion system.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionVisorThreshold",
        true,
        true,
        RuntimePropertyNumberEnum.HyperionVisorThreshold)]
    public Nullable<ushort> HyperionVisorThreshold
    {
        get
        {
            // Written by Update's HyperionVisorThreshold case; it is the last of the ushort
            // runtime values in that switch.
            return this.hyperionVisorThreshold.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion visor override threshold for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionVisorOverrideThreshold",
        false,
        true,
        ConfigurationPropertyNumberEnum.VisorOverrideThreshold)]
    public Nullable<ushort> HyperionVisorOverrideThreshold
    {
        get
        {
            // Backed by a configuration-numbered property. It passes false as its second attribute
            // argument and a ConfigurationPropertyNumberEnum value, unlike the runtime-numbered
            // getters above.
            return this.hyperionVisorOverrideThreshold.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion dark override threshold for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionDarkOverrideThreshold",
        false,
        true,
        ConfigurationPropertyNumberEnum.DarkOverrideThreshold)]
    public Nullable<ushort> HyperionDarkOverrideThreshold
    {
        get
        {
            // Configuration-numbered like HyperionVisorOverrideThreshold, with the same attribute
            // form.
            return this.hyperionDarkOverrideThreshold.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion bright override threshold for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionBrightOverrideThreshold",
        false,
        true,
        ConfigurationPropertyNumberEnum.BrightOverrideThreshold)]
    public Nullable<ushort> HyperionBrightOverrideThreshold
    {
        get
        {
            // Configuration-numbered; its attribute carries
            // ConfigurationPropertyNumberEnum.BrightOverrideThreshold.
            return this.hyperionBrightOverrideThreshold.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the sun-on-facade value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "SunOnFacade",
        true,
        true,
        RuntimePropertyNumberEnum.SunOnFacade)]
    public SunOnFacade SunOnFacade
    {
        get
        {
            // Runtime-numbered, unlike the configuration values that follow; it returns the
            // SunOnFacade value Update cast from the payload.
            return this.sunOnFacade.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the dark override delay value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "DarkOverrideDelay",
        false,
        true,
        ConfigurationPropertyNumberEnum.DarkOverrideDelay)]
    public Nullable<ushort> DarkOverrideDelay
    {
        get
        {
            // Configuration value written by Update's else-branch through Convert.ToUInt16.
            return this.darkOverrideDelay.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the dark override hysteresis value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "DarkOverrideHysteresis",
        false,
        true,
        ConfigurationPropertyNumberEnum.DarkOverrideHysteresis)]
    public Nullable<ushort> DarkOverrideHysteresis
    {
        get
        {
            // Configuration hysteresis, stored the same way as DarkOverrideDelay.
            return this.darkOverrideHysteresis.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the direct bright override hysteresis value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "DirectBrightOverrideHysteresis",
        false,
        true,
        ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis)]
    public Nullable<ushort> DirectBrightOverrideHysteresis
    {
        get
        {
            return this.directBrightOverrideHysteresis.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the in-direct bright override threshold value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "InDirectBrightOverrideThreshold",
        false,
        true,
        ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold)]
    public Nullable<ushort> InDirectBrightOverrideThreshold
    {
        get
        {
            // Configuration threshold; a null payload from the server reads back as 0.
            return this.inDirectBrightOverrideThreshold.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the in-direct bright override hysteresis value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "InDirectBrightOverrideHysteresis",
        false,
        true,
        ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis)]
    public Nullable<ushort> InDirectBrightOverrideHysteresis
    {
        get
        {
            return this.inDirectBrightOverrideHysteresis.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the Hyperion re-enable delay value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "HyperionReEnableDelay",
        false,
        true,
        ConfigurationPropertyNumberEnum.HyperionReEnableDelay)]
    public Nullable<ushort> HyperionReEnableDelay
    {
        get
        {
            // Configuration delay written by Update's HyperionReEnableDelay case.
            return this.hyperionReEnableDelay.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the visor override delay value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "VisorOverrideDelay",
        false,
        true,
        ConfigurationPropertyNumberEnum.VisorOverrideDelay)]
    public Nullable<ushort> VisorOverrideDelay
    {
        get
        {
            return this.visorOverrideDelay.PropertyValue;
        }
    }

    /// <summary>
    /// Gets the visor override hysteresis value for the shade group.
    /// </summary>
    [MonitorableRuntimePropertyAttribute(
        "VisorOverrideHysteresis",
        false,
        true,
        ConfigurationPropertyNumberEnum.VisorOverrideHysteresis)]
    public Nullable<ushort> VisorOverrideHysteresis
    {
        get
        {
            // Configuration hysteresis written by the last case of Update's configuration switch.
            return this.visorOverrideHysteresis.PropertyValue;
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Updates the feature parameters with the server's values.
    /// </summary>
    /// <param name="value">
    /// The updated value.
    /// </param>
    public override void Update(MonitorValue value)
    {
        // The flag decides whether PropertyNumber is read as a RuntimePropertyNumberEnum or as a
        // ConfigurationPropertyNumberEnum, so the same number can select different properties in
        // the two branches.
        if (value.MonitorIdentifier.IsRuntimeProperty)
        {
            // The identifier is cast to WildcardMonitorIdentifier to reach PropertyNumber; an
            // identifier of another type throws InvalidCastException before any field changes.
            switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
            {
                case RuntimePropertyNumberEnum.SelectedPreset:
                    // Direct cast: the payload must already be a SelectSceneInfo, otherwise
                    // InvalidCastException is thrown. The null-forgiving operator only silences
                    // the compiler warning.
                    this.selectedPreset.UpdateValueByServer((SelectSceneInfo)value.ParameterValue!);
                    break;

                case RuntimePropertyNumberEnum.HyperionModeData:
                    this.hyperionModeData.UpdateValueByServer((HyperionModeData)value.ParameterValue!);
                    break;

                case RuntimePropertyNumberEnum.CurrentHyperionMode:
                    // Converted to ushort and then cast, so any convertible numeric payload works;
                    // for example, boxed int 2 becomes mode value 2. A null payload becomes mode
                    // value 0.
                    this.currentHyperionMode.UpdateValueByServer((LevelValuesForHyperionMode)Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.FutureHyperionMode:
                    this.futureHyperionMode.UpdateValueByServer((LevelValuesForHyperionMode)Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.CountdownTimeout:
                    // Convert.ToUInt32 accepts any convertible payload. A negative value or one
                    // above uint.MaxValue throws OverflowException, and null becomes 0 seconds.
                    this.countdownTimeout.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.FutureShadeLevel:
                    this.futureShadeLevel.UpdateValueByServer((ShadeLevel)value.ParameterValue!);
                    break;

                case RuntimePropertyNumberEnum.HyperionEnableStateData:
                    // Stored as given by a direct cast, without conversion, so the payload's type
                    // must already match.
                    this.hyperionEnableStateData.UpdateValueByServer((HyperionEnableStateData)value.ParameterValue);
                    break;

                case RuntimePropertyNumberEnum.HyperionEnableState:
                    // Cast directly rather than converted like the mode and threshold-mode cases,
                    // so a payload of another boxed type throws InvalidCastException.
                    this.hyperionEnableState.UpdateValueByServer((HyperionEnableStateEnum)(value.ParameterValue!));
                    break;

                case RuntimePropertyNumberEnum.HyperionThresholdMode:
                    this.hyperionThresholdMode.UpdateValueByServer((HyperionThresholdMode)(Convert.ToUInt16(value.ParameterValue)));
                    break;

                case RuntimePropertyNumberEnum.DarkModulatedThreshold:
                    // Convert.ToUInt16 returns a ushort that is lifted to ushort?, so this path
                    // never stores null; null becomes 0.
                    this.darkModulatedThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.BrightnessThreshold:
                    this.brightnessThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.ShadowSensorReading:
                    this.shadowSensorReading.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.HyperionBrightOverridePosition:
                    this.hyperionBrightOverridePosition.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.HyperionDarkOverridePosition:
                    this.hyperionDarkOverridePosition.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.HyperionVisorPosition:
                    this.hyperionVisorPosition.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.HyperionVisorThreshold:
                    this.hyperionVisorThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case RuntimePropertyNumberEnum.SunOnFacade:
                    this.sunOnFacade.UpdateValueByServer((SunOnFacade)value.ParameterValue);
                    break;

                case RuntimePropertyNumberEnum.FutureHyperionInformation:
                    this.futureHyperionInformation.UpdateValueByServer((HyperionInformationData)value.ParameterValue!);
                    break;

                // Any runtime number not listed above throws InvalidOperationException, and
                // nothing is stored.
                default:
                    throw new InvalidOperationException();
            }
        }
        else
        {
            // Configuration branch: only the override threshold, delay and hysteresis numbers are
            // handled, each converted with Convert.ToUInt16.
            switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.VisorOverrideThreshold:
                    this.hyperionVisorOverrideThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.DarkOverrideThreshold:
                    this.hyperionDarkOverrideThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.BrightOverrideThreshold:
                    this.hyperionBrightOverrideThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.DarkOverrideDelay:
                    this.darkOverrideDelay.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.DarkOverrideHysteresis:
                    this.darkOverrideHysteresis.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis:
                    this.directBrightOverrideHysteresis.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold:
                    this.inDirectBrightOverrideThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis:
                    this.inDirectBrightOverrideHysteresis.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.HyperionReEnableDelay:
                    this.hyperionReEnableDelay.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.VisorOverrideDelay:
                    this.visorOverrideDelay.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                case ConfigurationPropertyNumberEnum.VisorOverrideHysteresis:
                    this.visorOverrideHysteresis.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    break;

                default:
                    // An unlisted configuration number throws InvalidOperationException and leaves
                    // every field unchanged.
                    throw new InvalidOperationException();
            }
        }
    }

    #endregion methods

    /// <summary>
    /// Gets the property name.
    /// </summary>
    /// <param name="propertyNumber">Property Number.</param>
    /// <param name="isRuntimeProperty">the parameter is runtime property.</param>
    /// <returns>Name of this property.</returns>
    protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
    {
        // Uses the same runtime/configuration split as Update, so a number is looked up only in
        // the enum its flag selects.
        if (isRuntimeProperty)
        {
            switch ((RuntimePropertyNumberEnum)propertyNumber)
            {
                case RuntimePropertyNumberEnum.SelectedPreset:
                    // Each case returns the name given to that field in the constructor; for the
                    // composite fields, that name is the shared constant.
                    return this.selectedPreset.PropertyName;

                case RuntimePropertyNumberEnum.HyperionModeData:
                    return this.hyperionModeData.PropertyName;

                case RuntimePropertyNumberEnum.CurrentHyperionMode:
                    return this.currentHyperionMode.PropertyName;

                case RuntimePropertyNumberEnum.FutureHyperionMode:
                    return this.futureHyperionMode.PropertyName;

                case RuntimePropertyNumberEnum.CountdownTimeout:
                    return this.countdownTimeout.PropertyName;

                case RuntimePropertyNumberEnum.FutureShadeLevel:
                    return this.futureShadeLevel.PropertyName;

                case RuntimePropertyNumberEnum.HyperionEnableStateData:
                    return this.hyperionEnableStateData.PropertyName;

                case RuntimePropertyNumberEnum.HyperionEnableState:
                    return this.hyperionEnableState.PropertyName;

                case RuntimePropertyNumberEnum.HyperionThresholdMode:
                    return this.hyperionThresholdMode.PropertyName;

                case RuntimePropertyNumberEnum.DarkModulatedThreshold:
                    return this.darkModulatedThreshold.PropertyName;

                case RuntimePropertyNumberEnum.BrightnessThreshold:
                    return this.brightnessThreshold.PropertyName;

                case RuntimePropertyNumberEnum.ShadowSensorReading:
                    return this.shadowSensorReading.PropertyName;

                case RuntimePropertyNumberEnum.HyperionBrightOverridePosition:
                    return this.hyperionBrightOverridePosition.PropertyName;

                case RuntimePropertyNumberEnum.HyperionDarkOverridePosition:
                    return this.hyperionDarkOverridePosition.PropertyName;

                case RuntimePropertyNumberEnum.HyperionVisorPosition:
                    return this.hyperionVisorPosition.PropertyName;

                case RuntimePropertyNumberEnum.HyperionVisorThreshold:
                    return this.hyperionVisorThreshold.PropertyName;

                case RuntimePropertyNumberEnum.SunOnFacade:
                    return this.sunOnFacade.PropertyName;

                case RuntimePropertyNumberEnum.FutureHyperionInformation:
                    return this.futureHyperionInformation.PropertyName;

                default:
                    // Unknown runtime numbers throw InvalidOperationException instead of returning
                    // a name.
                    throw new InvalidOperationException();
            }
        }
        else
        {
            // Configuration numbers map to the same fields the configuration branch of
            // Update writes.
            switch ((ConfigurationPropertyNumberEnum)propertyNumber)
            {
                case ConfigurationPropertyNumberEnum.VisorOverrideThreshold:
                    return this.hyperionVisorOverrideThreshold.PropertyName;

                case ConfigurationPropertyNumberEnum.DarkOverrideThreshold:
                    return this.hyperionDarkOverrideThreshold.PropertyName;

                case ConfigurationPropertyNumberEnum.BrightOverrideThreshold:
                    return this.hyperionBrightOverrideThreshold.PropertyName;

                case ConfigurationPropertyNumberEnum.DarkOverrideDelay:
                    return this.darkOverrideDelay.PropertyName;

                case ConfigurationPropertyNumberEnum.DarkOverrideHysteresis:
                    return this.darkOverrideHysteresis.PropertyName;

                case ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis:
                    return this.directBrightOverrideHysteresis.PropertyName;

                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold:
                    return this.inDirectBrightOverrideThreshold.PropertyName;

                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis:
                    return this.inDirectBrightOverrideHysteresis.PropertyName;

                case ConfigurationPropertyNumberEnum.HyperionReEnableDelay:
                    return this.hyperionReEnableDelay.PropertyName;

                case ConfigurationPropertyNumberEnum.VisorOverrideDelay:
                    return this.visorOverrideDelay.PropertyName;

                case ConfigurationPropertyNumberEnum.VisorOverrideHysteresis:
                    return this.visorOverrideHysteresis.PropertyName;

                default:
                    // Unknown configuration numbers throw InvalidOperationException.
                    throw new InvalidOperationException();
            }
        }
    }

    #region IHasCompositeMonitorableRuntimeProperty Members

    /// <summary>
    /// Method to get the monitor identifier of the composite property corresponding to the property name given.
    /// Concrete classes should implement this method.
    /// </summary>
    /// <param name="propertyName"> Name of the composite monitorable runtime property.</param>
    /// <returns>Composite monitor identifier corresponding to the property.</returns>
    public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
    {
        // Only these six composite names are accepted. The Data leaves and every plain property
        // are rejected, even though they are monitorable.
        if (propertyName == ShadeGroupRuntimeDomainObject.HyperionEnableStateProperty ||
            propertyName == ShadeGroupRuntimeDomainObject.CurrentHyperionModeProperty ||
            propertyName == ShadeGroupRuntimeDomainObject.FutureHyperionModeProperty ||
            propertyName == ShadeGroupRuntimeDomainObject.CountdownTimeoutProperty ||
            propertyName == ShadeGroupRuntimeDomainObject.FutureShadeLevelProperty ||
            propertyName == ShadeGroupRuntimeDomainObject.FutureHyperionInformationProperty)
        {
            // Because this guard admits only names that PrepareCompositeMonitorIdentifier handles,
            // the null from its default branch is never returned through this method.
            return this.PrepareCompositeMonitorIdentifier(propertyName);
        }
        else
        {
            // Any other name throws BelridorException with InvalidPropertyName, not
            // InvalidOperationException as in GetPropertyName.
            throw new BelridorException(I18NStringKey.InvalidPropertyName);
        }
    }

    #endregion

    /// <summary>
    /// Use to create monitor for composite property.
    /// </summary>
    /// <param name="propertyName">The name of the property.</param>
    /// <returns>Composite monitor identifier.</returns>
    private CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier(string propertyName)
    {
        // Stays null when no case matches; only the guard in GetCompositeMonitorIdentifier keeps
        // such names out.
        CompositeMonitorIdentifier compositeMonitorIdentifier = null;

        // The case labels are the same constants the constructor used as property names, so a
        // composite and its backing field always share a name.
        switch (propertyName)
        {
            case CurrentHyperionModeProperty:
                // Each composite is identified by this group's ObjectId, ObjectType.ShadeGroup and
                // its own runtime property number, with true as the fourth argument and a
                // calculator type.
                compositeMonitorIdentifier = new CompositeMonitorIdentifier(
                 this.ObjectId,
                 ObjectType.ShadeGroup,
                 (ushort)RuntimePropertyNumberEnum.CurrentHyperionMode,
                 true,
                 MonitorValueCalculatorType.HyperionModeAndStatusCalculatorType);

                // CurrentHyperionMode gets HyperionModeData as its only child leaf.
                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionModeData,
                    true));

                break;
            case HyperionEnableStateProperty:
                // HyperionEnableState uses HyperionModeAndStatusCalculatorType and has only the
                // enable-state data as its child.
                compositeMonitorIdentifier = new CompositeMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionEnableState,
                    true,
                    MonitorValueCalculatorType.HyperionModeAndStatusCalculatorType);

                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionEnableStateData,
                    true));

                break;

            case FutureHyperionModeProperty:
                // This and the next two composites share one shape: HyperionModeAndStatusCalculatorType
                // with two children.
                compositeMonitorIdentifier = new CompositeMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.FutureHyperionMode,
                    true,
                    MonitorValueCalculatorType.HyperionModeAndStatusCalculatorType);

                // Enable-state data is added first and mode data second, the same order used in
                // every two-child case here.
                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionEnableStateData,
                    true));

                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionModeData,
                    true));
                break;

            case CountdownTimeoutProperty:
                // The composite identifier carries the raw countdown property number; conversion
                // to a DateTime happens only in the CountdownTimeout getter.
                compositeMonitorIdentifier = new CompositeMonitorIdentifier(
                   this.ObjectId,
                   ObjectType.ShadeGroup,
                   (ushort)RuntimePropertyNumberEnum.CountdownTimeout,
                   true,
                   MonitorValueCalculatorType.HyperionModeAndStatusCalculatorType);

                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionEnableStateData,
                    true));

                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionModeData,
                    true));

                break;

            case FutureShadeLevelProperty:
                // FutureShadeLevel is built with the same calculator and the same two leaves as
                // CountdownTimeout.
                compositeMonitorIdentifier = new CompositeMonitorIdentifier(
                     this.ObjectId,
                     ObjectType.ShadeGroup,
                     (ushort)RuntimePropertyNumberEnum.FutureShadeLevel,
                     true,
                     MonitorValueCalculatorType.HyperionModeAndStatusCalculatorType);

                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionEnableStateData,
                    true));

                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionModeData,
                    true));

                break;

            case FutureHyperionInformationProperty:
                // The only case that uses FutureHyperionInformationCalculatorType; its leaves match the
                // other two-child cases.
                compositeMonitorIdentifier = new CompositeMonitorIdentifier(
                     this.ObjectId,
                     ObjectType.ShadeGroup,
                     (ushort)RuntimePropertyNumberEnum.FutureHyperionInformation,
                     true,
                     MonitorValueCalculatorType.FutureHyperionInformationCalculatorType);
                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                   this.ObjectId,
                   ObjectType.ShadeGroup,
                   (ushort)RuntimePropertyNumberEnum.HyperionEnableStateData,
                   true));

                compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(
                    this.ObjectId,
                    ObjectType.ShadeGroup,
                    (ushort)RuntimePropertyNumberEnum.HyperionModeData,
                    true));

                break;

            default:
                // Unmatched names fall through with compositeMonitorIdentifier still null.
                break;
        }

        // Returns a newly built identifier tree on every call; nothing is cached between calls.
        return compositeMonitorIdentifier;
    }
}
