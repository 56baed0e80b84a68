/*
 * Builds the shared-scene assignment view for a SharedScenesAssignableObjectTreeViewModel,
 * resolving SharedSceneAssignableObjectTreeView through ServiceLocator under the composer's
 * ViewName.
 */
#pragma warning disable 1591
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
  	public class SharedSceneAssignableObjTreeViewComposer : AssignableObjectTreeViewComposer
	{
		public SharedSceneAssignableObjTreeViewComposer(SharedScenesAssignableObjectTreeViewModel assignableObjectTreeViewModel) : base(assignableObjectTreeViewModel)
		{ 	
		}

		protected override IView CreateView()
		{
		    return ServiceLocator.GetView(typeof(SharedSceneAssignableObjectTreeView), ViewName);
		}
	}
}
#pragma warning restore 1591
