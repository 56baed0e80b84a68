/*
 * Loads a scene controller record: its component number, its default scene number and a link to
 * its model. Fetch uses the shared model-info cache and keeps only records with a valid id. The
 * scenes are not loaded with the record. The first read of SceneInfoList or DefaultSceneInfo loads
 * every scene for this controller's Id and picks the default from them, so both properties depend
 * on InitializeFromDatabase having already set Id and defaultSceneNumber.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class SceneControllerInfo : ModelInfoComponentObjectBase
    {
        private uint componentNumber = 0;
        /// <summary>
        /// Stays null when no loaded scene has the default scene number.
        /// </summary>
        private SceneInfo defaultSceneInfo = null;
        private uint defaultSceneNumber;
        /// <summary>
        /// Null means the scenes have not been loaded yet. After the first load it is never null
        /// again, so the query runs only once per instance.
        /// </summary>
        private List<SceneInfo> sceneInfoList = null;

        private SceneControllerInfo() : base(ModelInfoObjectType.SceneControllerInfo) { }

        public uint ComponentNumber { get { return componentNumber; } }

        /// <summary>
        /// Triggers the scene load if needed. A missing default returns null without reloading on
        /// later reads.
        /// </summary>
        public SceneInfo DefaultSceneInfo
        {
            get
            {
                if (sceneInfoList == null)
                {
                    LoadSceneInfoList();
                }

                return defaultSceneInfo;
            }
        }

        public ReadOnlyCollection<SceneInfo> SceneInfoList
        {
            get
            {
                if (sceneInfoList == null)
                {
                    LoadSceneInfoList();
                }

                // Each read returns a new read-only wrapper over the same list.
                return sceneInfoList.AsReadOnly();
            }
        }

        public override ComponentType ComponentType
        {
            get
            {
                return ComponentType.SceneController;
            }
        }

        /// <summary>
        /// SceneInfo.CreateNew builds each scene from the current row. The first scene whose number
        /// equals defaultSceneNumber becomes the default, and the search stops there. For example,
        /// with a default of 3 and scenes numbered 1, 2 and 3, the third scene is chosen. With no
        /// match, defaultSceneInfo stays null.
        /// </summary>
        private void LoadSceneInfoList()
        {
            sceneInfoList = new List<SceneInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_SceneControllerSceneInfos"))
            {
                provider.Add("@SceneControllerInfoID", Id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                while (reader.Read())
                {
                    sceneInfoList.Add(SceneInfo.CreateNew(reader));
                }
            }
            foreach (SceneInfo sceneInfo in sceneInfoList)
            {
                if (sceneInfo.SceneNumber == defaultSceneNumber)
                {
                    defaultSceneInfo = sceneInfo;
                    return;
                }
            }
        }

        /// <summary>
        /// A cache hit returns the shared instance and its already loaded scenes. An unknown id
        /// returns null and is not cached.
        /// </summary>
        public static SceneControllerInfo Fetch(uint id)
        {
            SceneControllerInfo sceneControllerInfo = (SceneControllerInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SceneControllerInfo, id);
            if (sceneControllerInfo == null)
            {
                sceneControllerInfo = new SceneControllerInfo();
                sceneControllerInfo.DBFetch(id);

                if (!sceneControllerInfo.HasValidId)
                {
                    sceneControllerInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(sceneControllerInfo);
                }
            }

            return sceneControllerInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_SceneControllerInfo"))
            {
                provider.Add("@SceneControllerInfoID", id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Both values used by LoadSceneInfoList are read here: the query key (Id) and the number
        /// used to choose the default scene.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("SceneControllerInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            defaultSceneNumber = reader.GetNotNullUInt32("DefaultSceneNumber");
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
        }
        #endregion
    }
}
