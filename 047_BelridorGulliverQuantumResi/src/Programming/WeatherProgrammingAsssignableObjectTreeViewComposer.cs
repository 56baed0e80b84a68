/*
 * Builds the weather-programming assignable object tree. It passes the view name and the three
 * shared-scene popup keys to the base composer, and resolves the concrete view from the service
 * locator by name.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class WeatherProgrammingAsssignableObjectTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
    {
        public WeatherProgrammingAsssignableObjectTreeViewComposer(WeatherProgrammingAssignableObjectTreeViewModel assignableObjectTreeViewModel) :
            base(assignableObjectTreeViewModel, "WeatherProgrammingAssignmentTreeAndGridView", "ShareSceneInWeatherKey", "NoSharedSceneAlertInWeatherKey", "UseSharedSceneViewInWeatherKey")
        {
        }

        /// <summary> Overrides the CreateView method of base ViewComposer.Fetches AssignableObjectTreeView from ServiceLocator </summary>
        protected override IView CreateView()
        {
            // Uses ViewName as it stands when the view is created;
            // WeatherProgrammingTreeAndGridViewComposer overwrites it with its own name.
            return ServiceLocator.GetView(typeof(Common.AssignableObjectTreeView), ViewName);
        }
    }
}
