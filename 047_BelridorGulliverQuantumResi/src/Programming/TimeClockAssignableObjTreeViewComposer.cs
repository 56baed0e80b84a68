/*
 * Builds the time clock assignable-object tree by handing the shared-scene base composer a fixed
 * view name and resource keys. It creates the view as a TimeClockAssignableObjectTreeView through
 * the service locator.
 */
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Class represents view composition for Time Clock Assignalble object treeview
    /// </summary>
    public class TimeClockAssignableObjTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
    {
        public TimeClockAssignableObjTreeViewComposer(TimeClockAssignableObjectTreeViewModel assignableObjectTreeViewModel)
            :base(assignableObjectTreeViewModel,
               "TimeClockAssignmentTreeAndGridView",
               "ShareSceneInTimeClockKey",
               "NoSharedSceneAlertInTimeClockKey",
               "UseSharedSceneViewInTimeClockKey") { }

        #region Protected Methods

        /// <summary>
        /// ViewName can change after construction, and TimeClockTreeAndGridViewComposer sets it to
        /// the same name passed to the base here.
        /// </summary>
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof (TimeClockAssignableObjectTreeView), this.ViewName);
        }

        #endregion
    }
}
