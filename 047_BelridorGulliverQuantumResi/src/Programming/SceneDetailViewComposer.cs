/*
 * Pairs the scene detail view model with a SceneDetailView obtained from the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SceneDetailViewComposer : ViewComposer
    {
        public SceneDetailViewComposer(SceneDetailViewModel sceneDetailViewModel) : base(sceneDetailViewModel)
        {

        }

        protected override IView CreateView()
        {
            // The view is resolved by type through ServiceLocator.
            return ServiceLocator.GetView(typeof(SceneDetailView));
        }

    }
}
