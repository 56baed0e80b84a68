/*
 * Acts as the base composer for assignable-object tree views whose items take part in shared
 * scenes. On construction it registers three pop-up composers, each under its own key, all against
 * one shared-scene view name.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public abstract class SharedSceneAssignableObjectTreeViewComposer : AssignableObjectTreeViewComposer
    {
        public SharedSceneAssignableObjectTreeViewComposer(AssignableObjectTreeViewModel assignableObjectTreeViewModel, string sharedSceneViewName, string shareScenePopupKey, string noShareScenePopupKey, string useSharedScenePopupKey) : base(assignableObjectTreeViewModel)
        {
            // The base constructor has already run when these calls execute, so every derived
            // composer gets all three pop-ups without further calls.
            RegisterViewAsPopUp<ShareSceneViewComposer>(shareScenePopupKey, sharedSceneViewName);
            RegisterViewAsPopUp<NoSharedSceneAlertViewComposer>(noShareScenePopupKey, sharedSceneViewName);
            RegisterViewAsPopUp<UseSharedSceneViewComposer>(useSharedScenePopupKey, sharedSceneViewName);
        }
    }
}
