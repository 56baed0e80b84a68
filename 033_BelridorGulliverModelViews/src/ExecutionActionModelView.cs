/*
 * Presents an action that runs a preset. It exposes the execution type and the associated preset,
 * lets a preset be assigned, and finds the trigger that owns the action.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;
public class ExecutionActionModelView : ActionBaseModelView
{
    internal ExecutionAction ExecutionAction => (ExecutionAction)DomainObject;

    public ExecutionType ExecutionType
    {
        get { return ExecutionAction.ExecutionType; }
        set { ExecutionAction.ExecutionType = value; }
    }

    public PresetModelView AssociatedPreset
    {
        // Null when no preset is assigned.
        get { return ExecutionAction.AssociatedPreset != null ? ModelViewCache.GetModelView<PresetModelView>(ExecutionAction.AssociatedPreset) : null; }
    }

    public void AssignPreset(PresetModelView preset)
    {
        // Assignment goes through the preset's domain object, and the notification makes bindings
        // re-read AssociatedPreset.
        preset.Preset.AssignExecutionAction(ExecutionAction);
        RaisePropertyChangedEvent("AssociatedPreset");
    }

    internal TriggerModelView FindRootTriggerModelView()
    {
        DomainObjectModelViewBase obj = ParentModelView;
        // Climbs past ancestors that are not triggers and past Timeclock or KeypadButton triggers,
        // and returns the first trigger of any other type.
        while (!(obj is TriggerModelView trigger) || 
            trigger.TriggerType == TriggerType.TimeClock ||
            trigger.TriggerType == TriggerType.KeypadButton)
        {
            obj = obj.ParentModelView;
        }

        return obj as TriggerModelView;
    }
}
