/*
 * Exposes one scene of a scene controller and keeps the area's derived data in step when the scene
 * changes. Property-change notices are intercepted before the base handling. A name change
 * refreshes the area's occupancy scene lists. A number change makes the parent controller raise
 * its scene lists again and moves this scene's entry in the area's occupancy-scene dictionary. A
 * change to whether an integration ID is present adjusts the area's integration-ID count by one.
 * Initialization adds this scene to that count when it already has an integration ID, so the count
 * matches from the start.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Icons;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents a scene within a Scene Controller device.
    /// </summary>
    public class SceneModelView : PresetModelView, IParentModelViewType<SceneControllerModelView, SceneController> 
    {
        internal Scene Scene
        {
            get { return (Scene)DomainObject; }
        }

        /// <summary>
        /// Gets the scene number in Scene Controller.
        /// </summary>
        public uint Number
        {
            get { return Scene.Number; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this scene is daylighting scene.
        /// </summary>
        public bool IsDaylightingScene
        {
            get
            {
                return Scene.IsDaylightingScene;
            }
            set
            {
                Scene.IsDaylightingScene = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this scene is an area scene.
        /// </summary>
        public bool IsAreaScene
        {
            get { return Scene.IsAreaScene; }
        }

        /// <summary>
        /// Gets a value indicating whether this scene is an area scene corruption.
        /// </summary>
        public bool IsAreaSceneCorrupted
        {
            get { return Scene.IsAreaSceneCorrupted; }
        }

        /// <summary>
        /// Gets a value indicating whether this scene is an deactivate device scene.
        /// </summary>
        public bool IsDeactivateDeviceScene
        {
            get { return Scene.IsDeactivateDeviceScene; }
        }

        /// <summary>
        /// Gets a value indicating whether this scene is an slider scene.
        /// </summary>
        public bool IsSliderScene
        {
            get { return Scene.IsSliderScene; }
        }

        /// <summary>
        /// Gets a value indicating whether this scene is an DMX scene.
        /// </summary>
        public bool IsDMXScene
        {
            get { return Scene.IsDMXScene; }
        }

        /// <summary>
        /// Provides an opportunity for the derived class to do something when a properties value has changed. (PropertyChanged event).
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        public override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                // Assumes the scene sits under an area, because the ancestor result is used
                // without a null check.
                case "Name":
                    (GetAncestorObject(ObjectType.Area) as AreaModelView).AreaOccupancySettings.UpdateAreaScenesCollections();
                    break;
                case "Number":
                    // The parent's slider and DMX lists are ordered by number, so a renumbered
                    // scene must make them read again.
                    ParentModelView.OnPropertyChanged("DMXScenes");
                    ParentModelView.OnPropertyChanged("SliderScenes");
                    ParentModelView.OnPropertyChanged("AreaScenes");
                    UpdateOccupancySceneOnSceneNumberChanged();
                    break;

		        case "HasIntegrationId":
                    var area = GetAncestorObject(ObjectType.Area) as AreaModelView;
                    // Counts up by one when the ID appears and down by one when it goes, and the
                    // scene's Id tells the area which scene changed.
                    var integrationIDChangeDirection = HasIntegrationId ? 1 : -1;
                    area.UpdateIntegrationIDAreaScenesCount(integrationIDChangeDirection, this.Id);
                    break;
            }

            // Runs for every property, including those handled above, so normal change
            // notification still happens.
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Updates the occupancy's scene dictionary when scene number changes.
        /// Updates the area scene collections.
        /// </summary>
        private void UpdateOccupancySceneOnSceneNumberChanged()
        {
            AreaModelView areaModelView = GetAncestorObject(ObjectType.Area) as AreaModelView;
            if (areaModelView != null)
            {
                // Finds this scene by position among the dictionary values. That position matches
                // the position in Keys, because a Dictionary lists keys and values in the same
                // order.
                var index = areaModelView.OccupancyScenesDictionary.Values.ToList().IndexOf(this);
                if (index == -1)
                {
                    // The key is the occupancy scene mapped from this scene's number.
                    // Dictionary.Add throws if another scene already holds that key.
                    areaModelView.OccupancyScenesDictionary.Add((int)InfoObjects.ReferenceInfo.OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)Number), this);
                    areaModelView.AreaOccupancySettings.UpdateAreaScenesCollections();
                }
                else
                {
                    // The stored key is compared with the occupancy scene mapped from this scene's
                    // number, and the entry is replaced only when they differ.
                    if (areaModelView.OccupancyScenesDictionary.Keys.ToList()[index] != (int)InfoObjects.ReferenceInfo.OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)Number))
                    {
                        // The old entry is removed before the new key is added, so this scene
                        // never appears under two keys.
                        areaModelView.OccupancyScenesDictionary.Remove(areaModelView.OccupancyScenesDictionary.Keys.ToList()[index]);
                        areaModelView.OccupancyScenesDictionary.Add((int)InfoObjects.ReferenceInfo.OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)Number), this);
                        areaModelView.AreaOccupancySettings.UpdateAreaScenesCollections();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the icon key of the scene.
        /// </summary>
        public string Icon
        {
            get { return Scene.Icon; }
        }
        public string IconPath
        {
            get
            {
                // The path is looked up again on every read from the icon key, so it follows
                // SetIconProperty once IconPath is raised.
                return IconManager.Instance.GetPath(Scene.Icon, "Scene");
            }
        }

        public void SetIconProperty(string key, bool isChangeSceneNameChecked)
        {
            Scene.SetIconProperty(key, isChangeSceneNameChecked);
            // The domain object is updated first, so the raised notice makes bindings read the new
            // icon path.
            RaisePropertyChangedEvent("IconPath");
            if (isChangeSceneNameChecked)
            {
                // The name is raised only when the caller asked for the icon to rename the scene,
                // since only then can the name have changed.
                RaisePropertyChangedEvent("Name");
            }
        }

        /// <summary>
        /// Initializes myself.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // Base initialization runs first so the ancestor lookup and HasIntegrationId work on
            // an attached domain object.
            base.InitializeMyself(domainObject);
            if (HasIntegrationId)
            {
                var area = GetAncestorObject(ObjectType.Area) as AreaModelView;
                // Scenes loaded with an integration ID are counted here, and later toggles adjust
                // this count through OnPropertyChanged.
                area.UpdateIntegrationIDAreaScenesCount(1, this.Id);
            }
        }

        /// <summary>
        /// Add new preset assignments with default values if load control are there in the project.
        /// </summary>
        public void AddNewPresetAssignmentsWithDefaultValues()
        {
            Scene.AddNewPresetAssignmentsWithDefaultValues();
        }

        public ControlCommandParameterValue GetDefaultControlCommandParameter(
            ControlType controlType, AssignmentCommandType assignmentCommandType, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Returns null when no default list exists for this control and command type, or when
            // no entry in it has the requested parameter type.
            ControlCommandParameterValue controlCommandParameterValue = null;
            var ccpValueList = Singleton<DefaultAssignableObjectValues>.Instance.GetParameterValueList(Scene, controlType, assignmentCommandType);
            if (ccpValueList != null)
            {
                controlCommandParameterValue = ccpValueList.FirstOrDefault(parameter => parameter.ParameterType == assignmentCommandParameterType);
            }

            return controlCommandParameterValue;
        }
    }
}
