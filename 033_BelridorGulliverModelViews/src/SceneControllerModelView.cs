/*
 * Wraps a scene controller domain object so views can bind to its scenes and scene templates.
 * Scene and template counts are changed by calls on the domain object, and the model-view
 * collections built over its observable lists follow those changes. The template list is built on
 * first access and wrapped in a filtered view ordered by template number. The area, slider and DMX
 * scene lists are rebuilt on every read, so they depend on change notices to tell bound pickers to
 * read them again.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Specialized;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents a scene controller
    /// </summary>
    public partial class SceneControllerModelView : DomainObjectModelViewBase, IParentModelViewType<AreaModelView, Area>,
        IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
        IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>, 
        IParentModelViewType<ShadeGroupModelView, ShadeGroup>,
        IParentModelViewType<WindowTypeModelView, WindowType>
    {
        /// <summary>
        /// Backing field read through the SceneModelViewCollection property, which every scene list
        /// and AddNewScene use.
        /// </summary>
        private SceneModelViewCollection sceneModelViewCollection;
        /// <summary>
        /// Built on first read of SceneTemplateModelViewCollection and kept for the life of this
        /// model view.
        /// </summary>
        private SceneTemplateModelViewCollection sceneTemplateModelViewCollection;
        /// <summary>
        /// Built on first read of SortedSceneTemplateModelViewCollection, and it wraps the template
        /// collection above.
        /// </summary>
        private FilteredCollection<SceneTemplateModelView> sortedSceneTemplateModelViewCollection;

        internal SceneController SceneController
        {
            get { return (SceneController)DomainObject; }
        }

        /// <summary>
        /// The scenes of the controller, built on first read over its observable scenes.
        /// </summary>
        public SceneModelViewCollection SceneModelViewCollection
        {
            get
            {
                if (this.sceneModelViewCollection == null)
                {
                    this.sceneModelViewCollection = new SceneModelViewCollection(this.SceneController.ObservableScenes, this);
                    this.sceneModelViewCollection.CollectionChanged += sceneModelViewCollection_CollectionChanged;
                }
                return this.sceneModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Scene Controller's component number.
        /// </summary>
        public uint ComponentNumber
        {
            get
            {
                // With no domain object attached the number reads as 0 instead of failing on the
                // cast result.
                if (SceneController != null)
                {
                    return SceneController.ComponentNumber.Value;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the scene template model view collection.
        /// </summary>
        public SceneTemplateModelViewCollection SceneTemplateModelViewCollection
        {
            get
            {
                // The collection is built over the controller's observable template list, so later
                // template adds and removals reach it without being rebuilt.
                if (sceneTemplateModelViewCollection == null)
                {
                    sceneTemplateModelViewCollection = new SceneTemplateModelViewCollection(SceneController.ObservableSceneTemplates, this);
                }

                return sceneTemplateModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the sorted scene template model view collection.
        /// </summary>
        public FilteredCollection<SceneTemplateModelView> SortedSceneTemplateModelViewCollection
        {
            get
            {
                if (sortedSceneTemplateModelViewCollection == null)
                {
                    // The filter accepts every template, so this wrapper only reorders the
                    // templates and hides none of them.
                    sortedSceneTemplateModelViewCollection = new FilteredCollection<SceneTemplateModelView>(
                        x => true,
                        SortSceneTemplates,
                        SceneTemplateModelViewCollection);
                }

                return sortedSceneTemplateModelViewCollection;
            }
        }

        /// <summary>
        /// Sorting the Scene templates based on its number
        /// </summary>
        /// <param name="sceneTemplatesToSort">The scene templates to sort.</param>
        private void SortSceneTemplates(System.Collections.Generic.List<SceneTemplateModelView> sceneTemplatesToSort)
        {
            // Orders the list in place by ascending Number, for example templates 3, 1, 2 become
            // 1, 2, 3.
            sceneTemplatesToSort.Sort((x, y) => x.Number.CompareTo(y.Number));
        }

        /// <summary>
        /// Scene collection's change event.
        /// Updates the properties in scene pickers.
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event arguments</param>
        private void sceneModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The three scene lists are computed on each read, so these notices are the only way
            // bindings see added or removed scenes.
            OnPropertyChanged("DMXScenes");
            OnPropertyChanged("SliderScenes");
            OnPropertyChanged("AreaScenes");
        }

        /// <summary>
        /// Gets the model views of areascenes
        /// </summary>
        public System.Collections.Generic.List<SceneModelView> AreaScenes
        {
            get
            {
                // A new list is built on every read, keeping the collection's order, so callers
                // get a snapshot that does not follow later changes.
                return SceneModelViewCollection.Where(p => p.IsAreaScene).ToList();
            }
        }

        /// <summary>
        /// Gets the model views of slider scenes
        /// </summary>
        public System.Collections.Generic.IEnumerable<SceneModelView> SliderScenes
        {
            get
            {
                var sliderScenes = new System.Collections.Generic.List<SceneModelView>();

                // Deactivate-device scenes are shown only when at least one slider scene exists.
                // For example, scenes 1 (deactivate), 2 (slider) and 3 (area) give [1, 2], while 1
                // (deactivate) and 3 (area) give an empty list.
                if(SceneModelViewCollection.Any(p => p.IsSliderScene))
                {
                    // The result is ordered by Number, which is why a scene's Number change makes
                    // the parent raise SliderScenes again.
                    sliderScenes = (SceneModelViewCollection.Where(p => p.IsDeactivateDeviceScene || p.IsSliderScene).OrderBy(p => p.Number)).ToList();
                }
                return sliderScenes;
            }
        }

        /// <summary>
        /// Gets the model views of DMX scenes
        /// </summary>
        public System.Collections.Generic.IEnumerable<SceneModelView> DMXScenes
        {
            get
            {
                var DMXScenes = new System.Collections.Generic.List<SceneModelView>();

                // Follows the same rule as SliderScenes: deactivate-device scenes join the list
                // only if a DMX scene is present, and the list is ordered by number.
                if (SceneModelViewCollection.Any(p => p.IsDMXScene))
                {
                    DMXScenes = (SceneModelViewCollection.Where(p => p.IsDeactivateDeviceScene || p.IsDMXScene).OrderBy(p => p.Number)).ToList();
                }
                return DMXScenes;
            }
        }

        /// <summary>
        /// Add number of Scenes to the collection.
        /// </summary>
        /// <param name="numberOfScenesToBeAdded">Number of Scenes to be added.</param>
        public void AddScenes(int numberOfScenesToBeAdded)
        {
            // The count is cast to uint, so callers pass a non-negative number.
            SceneController.AddScenes((uint)numberOfScenesToBeAdded);
        }

        /// <summary>
        /// Add a scene to the collection.
        /// </summary>
        /// <param name="sceneModelView">the scene model view to add</param>
        public SceneModelView AddNewScene(SceneModelView sceneModelView)
        {
            SceneController.AddNewScene(sceneModelView.Scene);
            // Returns the last model view, which relies on the domain add appending the scene and
            // the scene collection already mirroring that append.
            return SceneModelViewCollection[SceneModelViewCollection.Count - 1];
        }

        /// <summary>
        /// Remove number of scenes from the collection.
        /// </summary>
        /// <param name="numberOfScenesToBeRemoved">Number of Scenes to be removed.</param>
        public void RemoveScenes(int numberOfScenesToBeRemoved)
        {          
            // Scenes are always taken from the end of the list. No scene is picked by identity.
            SceneController.RemoveScenesFromEndOfList((uint)numberOfScenesToBeRemoved);
        }

        /// <summary>
        /// Add Scene templates to the collection.
        /// </summary>
        /// <param name="numberOfSceneTemplatesToBeAdded">Number of Scene Templates to be added.</param>
        public void AddSceneTemplates(int numberOfSceneTemplatesToBeAdded)
        {
            SceneController.AddSceneTemplates((uint)numberOfSceneTemplatesToBeAdded);
        }

        /// <summary>
        /// Remove Scene templates from the collection.
        /// </summary>
        /// <param name="numberOfSceneTemplatesToBeRemoved"> Number of scene templates to be removed.</param>
        public void RemoveSceneTemplates(int numberOfSceneTemplatesToBeRemoved)
        {
            // Like RemoveScenes, templates are removed from the end of the list.
            SceneController.RemoveSceneTemplatesFromEndOfList((uint)numberOfSceneTemplatesToBeRemoved);
        }

        /// <summary>
        /// Gets the scene template based on scene number.
        /// </summary>
        /// <param name="sceneNumber">The scene number.</param>
        /// <returns>Scene Template</returns>
        public SceneTemplateModelView GetChildSceneTemplateByNumber(int sceneNumber)
        {
            // Returns null when no template has that number. When two templates share a number,
            // the first one in collection order is returned.
            return SceneTemplateModelViewCollection.FirstOrDefault(sceneTemplate => sceneTemplate.Number == sceneNumber);
        }

        /// <summary>
        /// Derived classes of SceneControllerModelView will call this overriden method.
        /// </summary>        
        protected override bool IsSupportedInWhereProgrammedTree()
        {
            // Always false, so scene controllers are left out of the where-programmed tree.
            return false;
        }
    }
}
