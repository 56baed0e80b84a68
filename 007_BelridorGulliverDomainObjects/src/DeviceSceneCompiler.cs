/*
 * Creates keypad scenes for scene controllers that sit on control stations, and ties them to the
 * scenes of the areas those stations control. For each controller, the first button group's
 * programming type picks the areas. Button-by-button uses the station's ancestor area, and a
 * template uses the distinct areas a database query returns for the button group.
 * AddDeviceScenesForAreas then walks those areas and keeps the largest area scene count seen so
 * far. It appends device scenes when an area has more scenes than that maximum and adds preset
 * assignments for the lower indexes. The class is reached through a single, eagerly built
 * instance.
 */
#region using directives
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// This class works on all keypads that are bound to areas and are not linked.
	/// </summary>
	public class DeviceSceneCompiler : CompilerProcessorBase
	{
        /// <summary>
        /// Built once when the type is initialised; the private constructor leaves Instance as the
        /// only way to reach it.
        /// </summary>
        private static DeviceSceneCompiler instance = new DeviceSceneCompiler();

		private DeviceSceneCompiler()
		{
            
		}

        /// <summary>
        /// Singleton Instance.
        /// </summary>
        public static DeviceSceneCompiler Instance
        {
            get { return instance; }
        }


        /// <summary>
        /// No preparation is done before compiling.
        /// </summary>
        public override void OnBeforeCompile()
        {
        }

        /// <summary>
        /// Throws when a controller's parent is not a control station, passing the parent's object
        /// type, or when the first button group's programming type is neither of the two handled.
        /// The station is expected to have at least one button group, since only index 0 is read.
        /// </summary>
        private void CreateDeviceScenesForSceneControllers(List<SceneController> allSceneControllers)
        {
            foreach (SceneController controller in allSceneControllers)
            {
                if (!(controller.BelridorParent is ControlStationDevice))
                    throw new BelridorException(BelridorException.GULBSS0040, controller.BelridorParent.ObjectType.ToString());
                ControlStationDevice controlStation = (ControlStationDevice)controller.BelridorParent;
                AssignableObjectList associatedObjectList = new AssignableObjectList();
                switch (controlStation.GetChildButtonGroups()[0].ButtonGroupProgrammingType)
                {
                    case ButtonGroupProgrammingType.ButtonByButton:
                        // A button-by-button station is tied only to the single area that contains
                        // it.
                        Area ancestorArea = (Area)controlStation.GetAncestorObject(ObjectType.Area);
                        associatedObjectList.Add(ancestorArea);
                        AddDeviceScenesForAreas(associatedObjectList, controller);
                        break;
                    case ButtonGroupProgrammingType.Template:
                        {
                            // start -- Get AssociatedAreaList -------------
                            Dictionary<uint, uint> ctxLocalIDs = new();
                            uint btnGrpID = controlStation.GetChildButtonGroups()[0].Id;
                            using (IDBProvider processDataProvider = DataAccessManager.NewProjectProvider("sel_AsnbleObjByAssociatedBtnGrp"))
                            {
                                processDataProvider.Add("@ButtonGroupID", btnGrpID);
                                IBelridorDataReader dataReader = (IBelridorDataReader)(processDataProvider.ExecuteReader());
                                while (Convert.ToBoolean(dataReader.Read()))
                                {
                                    // Value throws if the column comes back null, so every
                                    // returned row is expected to carry an ID.
                                    uint ctxID = dataReader.GetUInt32("AssignableObjectID").Value;
                                    if (!ctxLocalIDs.ContainsKey(ctxID))
                                        ctxLocalIDs.Add(ctxID, ctxID);
                                }

                            }

                            foreach (var lid in ctxLocalIDs.Values)
                            {
                                var areaObj = Area.Fetch(lid);
                                associatedObjectList.Add(areaObj);

                            }
                            // end -- Get AssociatedAreaList -------------
                            if (associatedObjectList.Count > 0)
                            {
                                // Reached only when the query found areas, so a template group
                                // with none gets no device scenes.
                                AddDeviceScenesForAreas(associatedObjectList, controller);
                            }
                            break;
                        }
                    default:
                        throw new BelridorException(BelridorException.GULBI0116);
                }
                
            }
        }

        /// <summary>
        /// Areas without a scene controller are skipped. Example with areas of 3, 5 and 2 scenes:
        /// the first appends device scenes 0–2 and assigns no presets (limit 0, max becomes 3). The
        /// second appends scenes 3–4 and presets for 0–2 (limit 3, max 5). The third appends
        /// nothing and presets for 0–1 (limit 2). Each index below an area's count is thus covered
        /// either by a new scene created with that area or by a preset assignment.
        /// </summary>
        private void AddDeviceScenesForAreas(AssignableObjectList associatedAreaList, SceneController sceneControllerToAddTo)
        {
            if (!VerifyAssignableObjectsAreAreas(associatedAreaList))
            {
                throw new BelridorException(BelridorException.GULBL0139);
            }
            int maxAreaSceneCount = 0;
            for (int i = 0; i < associatedAreaList.Count; i++)
            {
                Area area = (Area)associatedAreaList[i];
                if (area.SceneController != null)
                {
                    // Must run before the maximum is raised below, because it appends only the
                    // scenes beyond the old maximum.
                    AddAdditionalDeviceScenesAsNecessary(sceneControllerToAddTo, area, maxAreaSceneCount);
                    int sceneLowerLimit;
                    int currentAreaSceneCount = area.SceneController.GetChildScenes().Count;
                    if (currentAreaSceneCount >= maxAreaSceneCount)
                    {
                        sceneLowerLimit = maxAreaSceneCount;
                        maxAreaSceneCount = currentAreaSceneCount;
                    }
                    else
                    {
                        // This area has fewer scenes than the maximum, so every one of its indexes
                        // already has a device scene and all of them get presets.
                        sceneLowerLimit = currentAreaSceneCount;
                    }
                    AddPresetAssignmentsToDeviceScenes(sceneControllerToAddTo, area, sceneLowerLimit);
                }
            }
        }

        /// <summary>
        /// Device scenes at indexes 0 up to, but not including, the limit must already exist on the
        /// controller.
        /// </summary>
        private void AddPresetAssignmentsToDeviceScenes(SceneController sceneControllerToAddTo, Area associatedArea, int sceneLowerLimit)
        {
            for (int i = 0; i < sceneLowerLimit; i++)
            {
                Scene deviceScene = sceneControllerToAddTo.GetChildScenes()[i];
                sceneControllerToAddTo.AddNewPresetAssignmentToDeviceScene(deviceScene, associatedArea, i);

            }
        }

        /// <summary>
        /// Appends one device scene per area scene beyond the maximum, each with the controller's
        /// current scene count as its index, so new scenes go at the end. The count is re-read on
        /// each pass because every call adds a scene; for example, 5 area scenes against a maximum
        /// of 3 append two.
        /// </summary>
        private void AddAdditionalDeviceScenesAsNecessary(SceneController sceneControllerToAddTo, Area associatedArea, int maxAreaSceneCount)
        {
            if (associatedArea.SceneController != null)
            {
                int currentAreaSceneCount = associatedArea.SceneController.GetChildScenes().Count;

                if (currentAreaSceneCount > maxAreaSceneCount)
                {
                    for (int i = 0; i < currentAreaSceneCount - maxAreaSceneCount; i++)
                    {
                        int currentControllerSceneCount = sceneControllerToAddTo.GetChildScenes().Count;
                        sceneControllerToAddTo.AddNewDeviceScene(associatedArea, currentControllerSceneCount);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for an empty list; each entry is cast to DomainObjectBase, so an entry of
        /// another type throws instead of returning false.
        /// </summary>
        private bool VerifyAssignableObjectsAreAreas(AssignableObjectList associatedAreaList)
        {
            foreach (object assignableObject in associatedAreaList)
            {
                if (((DomainObjectBase)assignableObject).ObjectType != ObjectType.Area) { return false; }
            }
            return true;
        }
        
        

        
		public override void OnAfterCompile()
		{
		}

        /// <summary>
        /// Text comes from the localized string table and is looked up again on every read.
        /// </summary>
        public override string Description
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GULBMSG0136);
            }
        }


	}
}
