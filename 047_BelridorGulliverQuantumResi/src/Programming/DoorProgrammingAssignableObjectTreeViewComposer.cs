/*
 * Composer for the door-programming assignable object tree. The constructor passes fixed names and
 * resource keys to SharedSceneAssignableObjectTreeViewComposer.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DoorProgrammingAssignableObjectTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
    {

        #region constructor
        public DoorProgrammingAssignableObjectTreeViewComposer(DoorProgrammingAssignableObjectTreeViewModel assignableObjectTreeViewModel)
            : base(assignableObjectTreeViewModel, "DoorProgrammingAssignmentTreeAndGridView", "ShareSceneInWeatherKey", "NoSharedSceneAlertInWeatherKey", "UseSharedSceneViewInWeatherKey")
        {
        }

        #endregion constructor

        #region protected methods
        /// <summary>
        /// Resolves the view by type and by ViewName, which DoorProgrammingTreeAndGridViewComposer
        /// sets to "DoorProgrammingAssignableObjectTreeView".
        /// </summary>
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DoorProgrammingAssignableObjectTreeView), ViewName);
        }
        #endregion protected methods
    }
}
