/*
 * Builds the sequence assignment view, passing its view name and the same three shared-scene keys
 * that SequenceAssignableObjTreeViewModel returns, and resolves SequenceAssignableObjectTreeView
 * through ServiceLocator.
 */
#pragma warning disable 1591
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
	public class SquenceAssignableObjectTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
	{
		public SquenceAssignableObjectTreeViewComposer(SequenceAssignableObjTreeViewModel assignableObjectTreeViewModel) 
			: base(assignableObjectTreeViewModel, "SequenceAssignmentTreeAndGridView", "ShareSceneInSequenceKey", "NoSharedSceneAlertInSequenceKey", "UseSharedSceneViewInSequenceKey")
		{
		}

		protected override IView CreateView()
		{
			return ServiceLocator.GetView(typeof(SequenceAssignableObjectTreeView), ViewName);
		}
	}
}
#pragma warning restore 1591
