/*
 * Joins the time clock tree composer and grid composer under one tree-and-grid view model. It then
 * gives both child composers the same view name.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Composer class that creates Time clock Assignable Object treeview and grid view
    /// </summary>
    public class TimeClockTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<TimeClockPresetAssignmentGridViewModel, TimeClockPresetAssignmentGridView>
    {
        public TimeClockTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
                                                     TimeClockAssignableObjTreeViewComposer assignableObjectTreeViewComposer,
                                                     ViewComposer<TimeClockPresetAssignmentGridViewModel, TimeClockPresetAssignmentGridView>
                                                         presetAssignmentGridViewComposer)
            : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // These assignments run after the base constructor has received both composers. The
            // tree and grid then resolve their views under the one name that
            // TimeClockAssignableObjTreeViewComposer also passes to its base.
            assignableObjectTreeViewComposer.ViewName = "TimeClockAssignmentTreeAndGridView";
            presetAssignmentGridViewComposer.ViewName = "TimeClockAssignmentTreeAndGridView";
        }
    }
}
