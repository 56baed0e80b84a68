/*
 * Adapts the shared preset assignment grid to the Load Shed screen by overriding the base class's
 * hooks. It always shows the load-shed columns and treats presets as available once a programming
 * model view is selected. The grid is active only for the DefineLoadShed action, and assignments
 * whose control type is LoadShed cannot be deleted. The class keeps no state of its own, so all
 * behaviour comes from the base class calling these overrides.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming;

/// <summary>
/// Represents the View Model for the processor system aware tabular grids for preset assignments in the Load Shed context.
/// </summary>
public class LoadShedPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
{
    public const int MAX_TRIM_VALUE = 90;

    /// <summary>
    /// This is a constant false, so the load-shed columns are never hidden in this grid.
    /// </summary>
    public override bool IsLoadShedColumnsHidden => false;

    /// <summary>
    /// Conditions that must be met to display programming preset assignments in the Load Shed context.
    /// </summary>
    protected override bool IsValidPresetAvailable()
    {
        // Any selected programming model view qualifies, whatever its kind; only a null selection
        // hides the assignments.
        return SelectedProgrammingModelView is not null;
    }

    /// <summary>
    /// Conditions that must be met to display Load Shed preset assignments in this context.
    /// </summary>
    protected override bool IsCurrentViewActive(ProgramAction programAction)
    {
        // Every program action other than DefineLoadShed leaves this grid inactive, even where the
        // base would otherwise show assignments.
        return programAction == ProgramAction.DefineLoadShed;
    }

    /// <summary>
    /// Checks if a preset assignment can be deleted in the Load Shed context.
    /// </summary>
    protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
    {
        // The argument is dereferenced without a null check, so callers must pass a real
        // assignment. LoadShed-typed rows are protected and every other control type stays
        // deletable.
        return presetAssignmentModelView.AssignmentControlType != ControlType.LoadShed;
    }

    #region constructor

    public LoadShedPresetAssignmentGridViewModel()
    {
    }

    #endregion
}
