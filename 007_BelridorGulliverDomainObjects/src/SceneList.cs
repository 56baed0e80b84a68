/*
 * Keeps the ordered scenes of one scene controller and numbers and names new ones. Fetch refetches
 * the controller and fills the list, from the cache when its children are already loaded there and
 * otherwise from the database. It then puts the refetched controller back as owner. The AddNew
 * overloads count the non-device scenes to choose the scene number and the name argument, using
 * numbers one lower when the controller's parent is a shade group. The named and numbered variants
 * map the open, close and off presets to their fixed names and numbers instead.
 */
using System;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SceneList : DomainObjectListBase<Scene, SceneController>
    {
        public SceneList(SceneController parent, string listName)
            : base(parent, listName)
        {
            // The localized scene string is the default base name for new items; the
            // three-argument constructor runs this first and then overwrites it.
            DefaultItemBaseName = stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_SCENE);
        }

        public SceneList(SceneController parent, string listName, string defaultItemBaseName): this(parent, listName)
        {
            DefaultItemBaseName = defaultItemBaseName;
        }

        public override void Fetch()
        {
            // The id is captured first because FetchSceneList may replace OwnerOfTheList; the
            // controller fetched here is reinstated as owner once loading is done.
            var backUp = OwnerOfTheList.Id;
            SceneController parent = SceneController.Fetch(backUp);
            FetchSceneList(backUp);

            OwnerOfTheList = parent;
        }

        private void FetchSceneList(uint parentSceneControllerId)
        {
            // List-changed events stay off while items are added and are switched back on at the
            // end, whatever they were before the call.
            OwnerOfTheList.SuppressListChangedEvent = true;
            CacheGetAllChildrenResult childrenList = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.Scene);

            // Any status other than AllObjectsNotLoaded means the cache already holds this controller's
            // scenes, so the list is built from memory and the database is not queried.
            if (childrenList.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(childrenList, [ObjectType.Scene], true);
            }
            else if (!OwnerOfTheList.IsNew)
            {
                // Only an owner that already exists in storage is read from the database; for a
                // new owner whose scenes are not cached, the list is left unchanged.
                using (var provider = DataAccessManager.NewProjectProvider("sel_ScenesInSceneController"))
                {
                    provider.Add("@SceneControllerID", parentSceneControllerId);

                    var reader = provider.ExecuteReader();

                    // The owner is refreshed before the rows are read, so every scene is added
                    // under the freshly fetched controller.
                    OwnerOfTheList = SceneController.Fetch(parentSceneControllerId);

                    while (reader.Read())
                    {
                        // Returns the cached scene for the row when there is one, otherwise a new
                        // scene built from the row.
                        Scene newDomainObject = Scene.CreateNewSceneIfNotInCacheElseReturnCachedVersion(reader);

                        Add(newDomainObject);
                    }
                }
            }
            OwnerOfTheList.SuppressListChangedEvent = false;
        }

        public override Scene AddNew()
        {
            // Subtracting 1 because device scene is part of this list -> not needed once DB knows that 
            // this is the case with that scene                
            uint sceneNumber = (uint)this.Count(p => p.IsDeviceScene == false);
            Scene newSceneType;
            // Example: with one device scene and four other scenes, sceneNumber is 4. Under a
            // shade group the new scene gets number 3 and 2 is passed to GetNextObjectName. Under
            // any other parent it gets number 4 and 3 is passed.
            if (OwnerOfTheList.BelridorParent is ShadeGroup)
            {
                // Subtracting 2 because device scene is part of this list -> not needed once DB knows that this is the case with that scene 
                // and shade controllers only can have 2 scenes and 1 device scene
                newSceneType = Scene.Create(GetNextObjectName(3,(uint)(sceneNumber - 2)), OwnerOfTheList, sceneNumber - 1);
            }
            else
            {
                newSceneType = Scene.Create(GetNextObjectName(3,(uint)(sceneNumber - 1)), OwnerOfTheList, sceneNumber);
            }
            // The new scene is added only after it is created, so it is not part of the count used
            // for its own number.
            Add(newSceneType);
            return newSceneType;
        }

        /// <summary>
        /// Uses the same numbering as the parameterless AddNew; the given number is passed through
        /// to Scene.Create as its last argument.
        /// </summary>
        public Scene AddNew(uint defaultSceneNumberToCopy)
        {
            // Subtracting 1 because device scene is part of this list -> not needed once DB knows that 
            // this is the case with that scene                
            uint sceneNumber = (uint)this.Count(p => p.IsDeviceScene == false);
            Scene newSceneType;
            if (OwnerOfTheList.BelridorParent is ShadeGroup)
            {
                // Subtracting 2 because device scene is part of this list -> not needed once DB knows that this is the case with that scene 
                // and shade controllers only can have 2 scenes and 1 device scene
                newSceneType = Scene.Create(GetNextObjectName(3,(uint)(sceneNumber - 2)), OwnerOfTheList, sceneNumber - 1, defaultSceneNumberToCopy);
            }
            else
            {
                newSceneType = Scene.Create(GetNextObjectName(3,(uint)(sceneNumber - 1)), OwnerOfTheList, sceneNumber, defaultSceneNumberToCopy);
            }
            Add(newSceneType);
            return newSceneType;
        }

        #region AddNewWithDefault_Scene

        /// <summary>
        /// Uses the same numbering again; the given scene is passed to Scene.Create together with
        /// the computed number.
        /// </summary>
        public Scene AddNew(Scene sceneToCopyFrom)
        {
            // Subtracting 1 because device scene is part of this list -> not needed once DB knows that 
            // this is the case with that scene                
            uint sceneNumber = (uint)this.Count(p => p.IsDeviceScene == false);
            Scene newSceneType;
            if (OwnerOfTheList.BelridorParent is ShadeGroup)
            {
                // Subtracting 2 because device scene is part of this list -> not needed once DB knows that this is the case with that scene 
                // and shade controllers only can have 2 scenes and 1 device scene
                newSceneType = Scene.Create(GetNextObjectName(3,(uint)(sceneNumber - 2)), OwnerOfTheList, sceneNumber - 1, sceneToCopyFrom);
            }
            else
            {
                newSceneType = Scene.Create(GetNextObjectName(3,(uint)(sceneNumber - 1)), OwnerOfTheList, sceneNumber, sceneToCopyFrom);
            }
            Add(newSceneType);
            return newSceneType;
        }

        #endregion

        #region InsertNew
        public override Scene InsertNew(int index)
        {
            // Uses the two-argument Scene.Create, so no scene number is given from here; the index
            // only decides where the scene sits in the list.
            Scene newSceneType = Scene.Create(GetNextObjectName(3), OwnerOfTheList);

            Insert(index, newSceneType);
            return newSceneType;
        }
        #endregion

        #region AddNewWithSceneName
        public override Scene AddNew(string name)
        {
            Scene newSceneType;

            // Under a shade group, a name equal to the localized open or close preset name fixes
            // the number at 0 or 30, and any other name gets Count - 1. For example, a device
            // scene plus two presets gives Count 3, so the new scene gets number 2. Other parents
            // use Count directly.
            if (OwnerOfTheList.BelridorParent is ShadeGroup)
            {
                if (name == stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_OPEN_PRESET_NAME))
                    newSceneType = Scene.Create(name, OwnerOfTheList, 0);
                else if (name == stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_CLOSE_PRESET_NAME))
                    newSceneType = Scene.Create(name, OwnerOfTheList, 30);
                else
                    // Subtracting 1 because devicescene is part of this list -> not needed once DB knows that this is the case with that scene
                    newSceneType = Scene.Create(name, OwnerOfTheList, (uint)(Count - 1));
            }
            else
                newSceneType = Scene.Create(name, OwnerOfTheList, (uint)Count);
            Add(newSceneType);
            return newSceneType;
        }

        #endregion

        #region AddNewSceneWithSceneNumber
        internal Scene AddNewSceneWithSceneNumber(uint sceneNumber)
        {
            Scene newSceneType;

            // The shared defaults supply the open, close and off numbers that are compared and
            // assigned below.
            DefaultAssignableObjectValues defaultAssignableObjectValues = Singleton<DefaultAssignableObjectValues>.Instance;
            // A controller under an Area always gets the off scene with the default off number,
            // whatever number was asked for.
            if (OwnerOfTheList.BelridorParent is ShadeGroup)
            {
                ShadeGroup parentShadeGroup = (ShadeGroup)OwnerOfTheList.BelridorParent;
                // The argument only chooses the open or close branch, and encoder shades get the
                // encoder open-preset name. In every other branch the argument is not used, and
                // the number comes from the list count instead.
                if (sceneNumber == defaultAssignableObjectValues.OpenPresetNumber)
                    newSceneType = Scene.Create(parentShadeGroup.ShadeType == InfoObjects.ModelInfo.ShadeType.RenEncoder ? stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_ENCODER_OPEN_PRESET_NAME) : stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_OPEN_PRESET_NAME), OwnerOfTheList, defaultAssignableObjectValues.OpenPresetNumber);
                else if (sceneNumber == defaultAssignableObjectValues.ClosePresetNumber)
                    newSceneType = Scene.Create(stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_CLOSE_PRESET_NAME), OwnerOfTheList, defaultAssignableObjectValues.ClosePresetNumber);
                else
                    // Subtracting 1 because device scene is part of this list -> not needed once DB knows that this is the case with that scene
                    newSceneType = Scene.Create(GetNextObjectName(3), OwnerOfTheList, (uint)(Count - 1));
            }
            else if (OwnerOfTheList.BelridorParent is Area)
                newSceneType = Scene.Create(stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_OFF_SCENE_NAME), OwnerOfTheList, defaultAssignableObjectValues.OffSceneNumber);
            else
                newSceneType = Scene.Create(GetNextObjectName(3), OwnerOfTheList, (uint)Count);
            Add(newSceneType);
            return newSceneType;
        }
        #endregion

        #region InsertNew with index and name
        public override Scene InsertNew(int index, string name)
        {
            // The index doubles as the scene number, so inserting at position 2 gives scene number
            // 2 regardless of the numbers already in the list.
            Scene newSceneType = Scene.Create(name, OwnerOfTheList, (uint)index);
            Insert(index, newSceneType);

            return newSceneType;
        }
        #endregion
    }
}
