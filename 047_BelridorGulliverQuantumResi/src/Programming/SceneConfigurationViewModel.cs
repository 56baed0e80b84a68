/*
 * Tracks the scene selected in the area scenes context and exposes the root areas of the selected
 * processor system plus whether the scene's area is an instance area. Selections arrive through
 * OnObjectSelected and go through the SelectedSceneModelView setter. That setter moves a
 * property-change listener from the old scene's area to the new one, so changes to the area's
 * instance flag refresh IsInstanceArea. A new processor system selection refreshes the area list.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SceneConfigurationViewModel : ProcessorSystemAwareViewModelBase
    {
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Selections from other UI contexts, or data that is not a scene, leave the current
            // selection unchanged.
            if (eventArguments.UIContext == QuantumResiUIContext.AreaScenes)
            {
                if (eventArguments.Data is ModelViews.SceneModelView sceneModelView)
                {
                    SelectedSceneModelView = sceneModelView;
                }
            }
        }

        public IEnumerable AreasCollectionView
        {
            get
            {
                // Read fresh on each get, so a change notification makes bindings show the current
                // system's areas.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection;
            }
        }

        private ModelViews.SceneModelView selectedSceneModelView;

        public ModelViews.SceneModelView SelectedSceneModelView
        {
            get => selectedSceneModelView;

            private set
            {
                // Selecting the same scene again neither re-subscribes nor raises notifications.
                if (selectedSceneModelView != value)
                {
                    if (selectedSceneModelView != null)
                    {
                        var oldAreaModelView = (ModelViews.AreaModelView)selectedSceneModelView.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area);
                        RemoveEventListeners(oldAreaModelView);
                    }
                    selectedSceneModelView = value;
                    if (selectedSceneModelView != null)
                    {
                        var newAreaModelView = (ModelViews.AreaModelView)selectedSceneModelView.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area);
                        // Removing before adding keeps at most one listener on the new area.
                        RemoveEventListeners(newAreaModelView);
                        AddEventListeners(newAreaModelView);
                    }
                    RaisePropertyChangedEvent(nameof(SelectedSceneModelView));
                    // IsInstanceArea depends on the selected scene, so it is raised as well.
                    RaisePropertyChangedEvent(nameof(IsInstanceArea));
                }
            }
        }

        /// <summary>
        /// False when no scene is selected or its ancestor area is not an AreaModelView.
        /// </summary>
        public bool IsInstanceArea => SelectedSceneModelView?.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area) is ModelViews.AreaModelView areaModelView && areaModelView.IsInstanceArea;

        private void AddEventListeners(ModelViews.AreaModelView areaModelView)
        {
            AddPropertyChangeListener(areaModelView, AreaModelView_Propertychanged);
        }

        private void RemoveEventListeners(ModelViews.AreaModelView areaModelView)
        {
            RemovePropertyChangeListener(areaModelView, AreaModelView_Propertychanged);
        }

        private void AreaModelView_Propertychanged(PropertyChangeEventArgs eventArgs)
        {
            // Only instance-flag changes on the area are passed on.
            if (eventArgs.Value.PropertyName == nameof(ModelViews.AreaModelView.IsInstanceArea))
            {
                RaisePropertyChangedEvent(nameof(IsInstanceArea));
            }
        }

        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            RaisePropertyChangedEvent(nameof(AreasCollectionView));
        }

    }
}
