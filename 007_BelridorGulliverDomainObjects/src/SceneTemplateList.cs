/*
 * Keeps the scene templates of one scene controller, loading them from the database and creating
 * numbered templates. Fetch refetches the controller, reads its rows through the template fetch
 * path and then reinstates the refetched controller as owner. Loading never takes the whole list
 * from the cache. Every numbering path follows the shade-group rules regardless of the
 * controller's parent: open and close presets take fixed numbers, and other templates are numbered
 * one below the count.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Linq;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class SceneTemplateList : DomainObjectListBase<SceneTemplate, SceneController>
    {
        public SceneTemplateList(SceneController parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_SCENE);
        }

        public SceneTemplateList(SceneController parent, string listName, string defaultItemBaseName)
           : this(parent, listName)
        {
            DefaultItemBaseName = defaultItemBaseName;
        }

        public override void Fetch()
        {
            // The id is kept because FetchSceneTemplateList replaces OwnerOfTheList; the
            // controller fetched here becomes the owner again afterwards.
            var backUp  = OwnerOfTheList.Id;
            SceneController parent = SceneController.Fetch(backUp);
            FetchSceneTemplateList(backUp);

            OwnerOfTheList = parent;
        }

        private void FetchSceneTemplateList(uint parentSceneControllerId)
        {
            // A new owner has no stored templates, so the list is left as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_SceneTempInSceneController"))
                {
                    provider.Add("@SceneControllerID", parentSceneControllerId);

                    var reader = provider.ExecuteReader();

                    OwnerOfTheList = SceneController.Fetch(parentSceneControllerId);
                    // Suppression is set on the freshly fetched owner and switched off after the
                    // loop, whatever it was before.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Returns the cached template for the row's id when there is one; a
                        // template queued for deletion comes back as null and is still passed to
                        // Add.
                        SceneTemplate newDomainObject = SceneTemplate.CreateNewSceneTemplateIfNotInCacheElseReturnCachedVersion(reader);

                        Add(newDomainObject);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #region AddNew
        /// <summary>
        /// Example: with a device scene and two presets in the list, sceneNumber is 2, so the
        /// template gets number 1 and 0 is passed to GetNextObjectName.
        /// </summary>
        public override SceneTemplate AddNew()
        {
            // Subtracting 1 because device scene is part of this list -> not needed once DB knows that 
            // this is the case with that scene                
            uint sceneNumber = (uint)this.Count(p => p.IsDeviceScene == false);

            // Subtracting 2 because device scene is part of this list -> not needed once DB knows that this is the case with that scene 
            // and shade controllers only can have 2 scenes and 1 device scene
            SceneTemplate newDomainObject = SceneTemplate.Create(GetNextObjectName(3,(uint)(sceneNumber - 2)), OwnerOfTheList, sceneNumber - 1);
            Add(newDomainObject);
            return newDomainObject;
        }
        #endregion

        #region InsertNew
        public override SceneTemplate InsertNew(int index)
        {
            // No number is given, so Create assigns scene number 0; the index only sets the
            // position.
            SceneTemplate newDomainObject = SceneTemplate.Create(GetNextObjectName(3), OwnerOfTheList);

            Insert(index, newDomainObject);
            return newDomainObject;
        }
        #endregion

        #region AddNewWithSceneName
        public override SceneTemplate AddNew(string name)
        {
            SceneTemplate newDomainObject;

            // A name equal to the localized open or close preset name fixes the number at 0 or 30.
            // Any other name gets Count - 1, so with three templates already in the list the new
            // one gets 2.
            if (name == stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_OPEN_PRESET_NAME))
                newDomainObject = SceneTemplate.Create(name, OwnerOfTheList, 0);
            else if (name == stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_CLOSE_PRESET_NAME))
                newDomainObject = SceneTemplate.Create(name, OwnerOfTheList, 30);
            else
            // Subtracting 1 because device scene is part of this list -> not needed once DB knows that this is the case with that scene
                newDomainObject = SceneTemplate.Create(name, OwnerOfTheList, (uint)(Count - 1));
            Add(newDomainObject);
            return newDomainObject;
        }
        #endregion

        #region InsertNew with index and name
        public override SceneTemplate InsertNew(int index, string name)
        {
            // The index is also used as the scene number.
            SceneTemplate newDomainObject = SceneTemplate.Create(name, OwnerOfTheList, (uint)index);
            Insert(index, newDomainObject);

            return newDomainObject;
        }
        #endregion

        #region AddNewWithDefault_Scene
        /// <summary>
        /// Uses the same numbering as the parameterless AddNew; the given number is forwarded to
        /// Create.
        /// </summary>
        public SceneTemplate AddNew(uint defaultSceneNumberToCopy)
        {
            // Subtracting 1 because device scene is part of this list -> not needed once DB knows that 
            // this is the case with that scene              
            uint sceneNumber = (uint)this.Count(p => p.IsDeviceScene == false);

            // Subtracting 2 because device scene is part of this list -> not needed once DB knows that this is the case with that scene 
            // and shade controllers only can have 2 scenes and 1 device scene  
            SceneTemplate newDomainObject = SceneTemplate.Create(GetNextObjectName(3,(uint)(sceneNumber - 2)), OwnerOfTheList, sceneNumber - 1, defaultSceneNumberToCopy);
            Add(newDomainObject);
            return newDomainObject;
        }

        public SceneTemplate AddNew(SceneTemplate sceneToCopyFrom)
        {
            // Subtracting 1 because device scene is part of this list -> not needed once DB knows that 
            // this is the case with that scene               
            uint sceneNumber = (uint)this.Count(p => p.IsDeviceScene == false);

            // This copy uses one below the count: with two non-device templates it gets number 1 and
            // passes 0 to GetNextObjectName. Create names the copy after the source template.
            SceneTemplate newDomainObject = SceneTemplate.Create(GetNextObjectName(3,(uint)(sceneNumber - 2)), OwnerOfTheList, sceneNumber - 1, sceneToCopyFrom);
            Add(newDomainObject);
            return newDomainObject;
        }
        #endregion

        #region AddNewSceneTemplateWithSceneNumber
        internal SceneTemplate AddNewSceneTemplateWithSceneNumber(uint sceneNumber)
        {
            SceneTemplate newDomainObject;

            DefaultAssignableObjectValues defaultAssignableObjectValues = Singleton<DefaultAssignableObjectValues>.Instance;
            // Only the open and close numbers from the shared defaults are recognized. Any other
            // number is ignored, and the template gets a generated name and the number Count - 1.
            if (sceneNumber == defaultAssignableObjectValues.OpenPresetNumber)
                newDomainObject = SceneTemplate.Create(stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_OPEN_PRESET_NAME), OwnerOfTheList, defaultAssignableObjectValues.OpenPresetNumber);
            else if (sceneNumber == defaultAssignableObjectValues.ClosePresetNumber)
                newDomainObject = SceneTemplate.Create(stringManager.GetString(I18N.I18NStringKey.BelridorDomainObject_CLOSE_PRESET_NAME), OwnerOfTheList, defaultAssignableObjectValues.ClosePresetNumber);
            else
             // Subtracting 1 because device scene is part of this list -> not needed once DB knows that this is the case with that scene
                newDomainObject = SceneTemplate.Create(GetNextObjectName(3), OwnerOfTheList, (uint)(Count - 1));
            Add(newDomainObject);
            return newDomainObject;           
        }
        #endregion
    }
}
