/*
 * Tracks which preset or preset container is selected in this view's UI context, and when to
 * refresh the real-time edit state. Selection and deselection events update two fields, and
 * IsErrorMessageRequired then recomputes IsErrorMessageNeeded from them. Events for entering or
 * leaving real-time mode, and program action changes, only re-raise the IsRealTimeModeEnabled
 * notification; the value itself is read from the project. That notification is sent only when
 * this view matches the selected program action and something is selected.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common;

public class PresetAssignmentTreeAndGridViewModel : ViewModelBase
{
    private PresetModelView          presetModelView;
    private PresetContainerModelView presetContainerModelView;
    /// <summary>
    /// Starts true because nothing is selected until the first selection event arrives.
    /// </summary>
    private bool                isErrorMessageNeeded = true;
    /// <summary>
    /// Holds the last action from ActionSelectorChangedEvent and stays null until one arrives,
    /// which makes IsCurrentViewActive return false.
    /// </summary>
    private ProgramAction selectedProgramAction;

    public PresetAssignmentTreeAndGridViewModel()
    {
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    /// <inheritdoc />
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // The filters pass only events from this view's own UI context that carry preset or preset
        // container data, so the handlers see no other data types.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
            OnUpdatePresetModelViewOnSelected,
            args => args.UIContext == UIContext &&
            (args.Data is PresetModelView || args.Data is PresetContainerModelView));

        SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
        OnUpdatePresetModelViewOnDeSelected,
        args => args.UIContext == UIContext &&
        (args.Data is PresetModelView || args.Data is PresetContainerModelView));

        // Both real-time mode events share one handler and are accepted only from the Programming
        // context, whatever this view's own context is.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEnterExitRealTimeMode, QuantumResiUICommunicationType.EnteredRealTimeEditMode, args => args.UIContext == UIContext.Programming);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEnterExitRealTimeMode, QuantumResiUICommunicationType.ExitRealTimeEditMode, args => args.UIContext == UIContext.Programming);
        // There is no filter here, so the selected action is recorded from events in every
        // context.
        SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
    }

    private bool IsCurrentViewActive()
    {
        // Decides whether this view is the one showing the selected action. A few actions never
        // count, and most require a matching UI context; for example, DefineSharedScene counts in
        // either of two shared-scene contexts. A null action or an unlisted code gives false.
        return selectedProgramAction?.ProgramActionCode switch
                   {
                       ProgramAction.ActionCode.ProgramThermostat         => false,
                       ProgramAction.ActionCode.DefineShadePresets        => false,
                       ProgramAction.ActionCode.DefineAreaScenes          => false,
                       ProgramAction.ActionCode.NaturalShow               => false,
                       ProgramAction.ActionCode.ProgramDaylightingSensors => false,
                       ProgramAction.ActionCode.DefineSharedScene         => UIContext == QuantumResiUIContext.SharedScene
                                                               || UIContext == QuantumResiUIContext.DefineSharedScenes,
                       ProgramAction.ActionCode.ProgramDevice             => UIContext == UIContext.Programming,
                       ProgramAction.ActionCode.ProgramTimeclocks         => UIContext == QuantumResiUIContext.TimeClock,
                       ProgramAction.ActionCode.DefineSequences           => UIContext == QuantumResiUIContext.Sequence,
                       ProgramAction.ActionCode.ProgramOccupancy          => UIContext == QuantumResiUIContext.ProgrammingOccupancy,
                       ProgramAction.ActionCode.LoadShed                  => UIContext == QuantumResiUIContext.LoadShed,
                       ProgramAction.ActionCode.DefineSecurityMode        => UIContext == QuantumResiUIContext.SecurityMode,
                       ProgramAction.ActionCode.ProgramShadowSensors      => UIContext == QuantumResiUIContext.ShadowSensorAssignableObjectTree,
                       ProgramAction.ActionCode.DefineVacationMode        => UIContext == QuantumResiUIContext.VacationMode,
                       ProgramAction.ActionCode.ProgramWeather            => UIContext == QuantumResiUIContext.WeatherProgramming,
                       ProgramAction.ActionCode.ProgramDoor               => UIContext == QuantumResiUIContext.DoorProgramming,
                       _                                                  => false
                   };
    }

    private void RaiseRealTimeModeEnabledPropertyChanged()
    {
        // Because both conditions must hold, a hidden view or one with nothing selected never
        // raises the notification, so its bindings keep their last value.
        if (IsCurrentViewActive() && !IsErrorMessageNeeded)
        {
            RaisePropertyChangedEvent(nameof(IsRealTimeModeEnabled));
        }
    }

    private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
    {
        selectedProgramAction = eventArgs.Data;
        RaiseRealTimeModeEnabledPropertyChanged();
    }

    private void OnEnterExitRealTimeMode(UICommunicationEventArgs args)
    {
        RaiseRealTimeModeEnabledPropertyChanged();
    }

    public bool IsRealTimeModeEnabled
    {
        // Computed on every read with no backing field, and false when no project is loaded;
        // bindings refresh only when the notification above is raised.
        get => !ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.IsRealTimeModeEnabled;
    }

    /// <summary>
    /// True if neither a PresetModelView nor a PresetContainerModelView is selected.
    /// </summary>
    public bool IsErrorMessageNeeded
    {
        get => isErrorMessageNeeded;
        private set
        {
            // Notifies only on an actual change, so repeated selections do not raise redundant
            // events.
            if (isErrorMessageNeeded != value)
            {
                isErrorMessageNeeded = value;
                RaisePropertyChangedEvent(nameof(IsErrorMessageNeeded));
            }
        }
    }

    private void OnUpdatePresetModelViewOnSelected(UIEventArgs args)
    {
        // An IHA preset is ignored and leaves any earlier preset in place, but the error state
        // below is still recomputed.
        if (args.Data is PresetModelView presetSelected)
        {
            if (!presetSelected.IsIHAPreset) // Not allow IHA preset to be edited in tablewise.
            {
                presetModelView = presetSelected;
            }
        }
        else if (args.Data is PresetContainerModelView)
        {
            presetContainerModelView = args.Data as PresetContainerModelView;
        }

        IsErrorMessageRequired();
    }

    private void OnUpdatePresetModelViewOnDeSelected(UIEventArgs args)
    {
        // Deselection clears the field by type rather than by identity, so deselecting any preset
        // clears the stored one.
        if (args.Data is PresetModelView)
        {
            presetModelView = null;
        }
        else if (args.Data is PresetContainerModelView)
        {
            presetContainerModelView = null;
        }

        IsErrorMessageRequired();
    }

    private void IsErrorMessageRequired()
    {
        // Example: with a container selected and no preset, the result is false plus a real-time
        // refresh; deselecting that container then gives true with no refresh.
        if (presetModelView == null && presetContainerModelView == null)
        {
            IsErrorMessageNeeded = true;
        }
        else
        {
            IsErrorMessageNeeded = false;
            // Runs after IsErrorMessageNeeded has become false, because
            // RaiseRealTimeModeEnabledPropertyChanged checks that property.
            RaiseRealTimeModeEnabledPropertyChanged();
        }
    }
}
