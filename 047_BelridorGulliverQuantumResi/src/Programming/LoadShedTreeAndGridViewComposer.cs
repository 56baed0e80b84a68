/*
 * Passes the load-shed assignable-object tree composer and the load-shed preset assignment grid
 * composer to the generic preset-assignment tree-and-grid base, so that base combines the two into
 * one screen. The constructor adds one step of its own: it renames the grid composer's view. The
 * tree-and-grid view model, the tree composer and the grid composer are all received through the
 * constructor rather than created here.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming;

/// <summary>
/// Provides the ViewComposition services for the <see cref="LoadShedPresetAssignmentGridView"/> and
/// data workflow for the <see cref="LoadShedPresetAssignmentGridViewModel"/>.
/// </summary>
public class LoadShedTreeAndGridViewComposer
    : PresetAssignmentTreeAndGridViewComposer<LoadShedPresetAssignmentGridViewModel, LoadShedPresetAssignmentGridView>
{
    #region methods

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="presetAssignmentTreeAndGridViewModel"></param>
    /// <param name="assignableObjectTreeViewComposer"></param>
    /// <param name="presetAssignmentGridViewComposer"></param>
    public LoadShedTreeAndGridViewComposer(
        PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
        LoadShedAssignableObjTreeViewComposer assignableObjectTreeViewComposer,
        ViewComposer<LoadShedPresetAssignmentGridViewModel, LoadShedPresetAssignmentGridView>
            presetAssignmentGridViewComposer) : base(presetAssignmentTreeAndGridViewModel,
        assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
    {
        // The base constructor has already received this composer before this line runs, so
        // anything the base constructor itself reads from ViewName sees the earlier value. Only
        // later uses see this name.
        presetAssignmentGridViewComposer.ViewName = "LoadShedPresetAssignmentTreeAndGridView";
    }

    #endregion methods
}
