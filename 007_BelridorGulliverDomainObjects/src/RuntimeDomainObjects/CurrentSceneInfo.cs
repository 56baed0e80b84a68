/*
 * Serializable snapshot of a scene: its id, its name, three flags and one entry per zone holding
 * that zone's level, fade and delay. setCurrentSceneParameters fills the id, the name and the zone
 * list from a Scene. RequestType, UseSceneOverrideParameters and IsSceneValid are left for the
 * caller to set.
 */
using System;
using System.Collections.Generic;
using System.Resources;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    [Serializable]
    public class CurrentSceneInfo
    {
        private CurrentSceneRequestType requestType;
        private uint sceneId;
        private string sceneName;
        private bool useSceneOverrideParameters;
        private List<PresetAssignmentInfo> presetAssignmentInfoList;
        private bool isSceneValid;


       
        /// <summary>
        /// Null until it is assigned here or setCurrentSceneParameters builds a new list.
        /// </summary>
        public List<PresetAssignmentInfo> PresetAssignments
        {
            get { return presetAssignmentInfoList; }
            set { presetAssignmentInfoList = value; }
        }

        public CurrentSceneRequestType RequestType
        {
            get { return requestType; }
            set { requestType = value; }
        }

        public bool UseSceneOverrideParameters
        {
            get { return useSceneOverrideParameters; }
            set { useSceneOverrideParameters = value; }
        }

        public bool IsSceneValid 
        { 
            get { return isSceneValid; } 
            set { isSceneValid = value; } 
        }

        public uint SceneId
        {
            get { return sceneId; }
            set { sceneId = value; }
        }

        public string SceneName
        {
            get { return sceneName; }
            set { sceneName = value; }
        }

        /// <summary>
        /// Replaces the zone list on every call rather than appending to it; each preset
        /// assignment's target must be a Zone, or the cast throws InvalidCastException.
        /// </summary>
        public void setCurrentSceneParameters(Scene scene)
        {
            sceneId = scene.Id;
            sceneName = scene.Name;
            presetAssignmentInfoList = new List<PresetAssignmentInfo>();
            foreach (PresetAssignment presetAssignment in scene.GetChildPresetAssignments())
            {
                Zone zone = (Zone)presetAssignment.AssignableObject;
                PresetAssignmentInfo presetAssignInfo = new PresetAssignmentInfo();
                presetAssignInfo.zoneId = zone.Id;
                // Parameters of other types are ignored, and a zone without one of these
                // parameters keeps 0 in that field.
                foreach (AssignmentCommandParameter assignmentCommandParameter in presetAssignment.GetChildAssignmentCommandParameters())
                {
                    if (assignmentCommandParameter.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.LightLevel)
                    {
                        // The level is parsed from the value's text, so 75 becomes 75u; text that
                        // is not a whole number within uint range makes uint.Parse throw.
                        presetAssignInfo.lightLevel = uint.Parse(assignmentCommandParameter.ParameterValue.ToString());
                    }
                    // LightLevel and TimeFieldPresetLevel both write lightLevel, so when an
                    // assignment has both, the one met later in the loop wins.
                    if (assignmentCommandParameter.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.TimeFieldPresetLevel)
                    {
                        presetAssignInfo.lightLevel = uint.Parse(assignmentCommandParameter.ParameterValue.ToString());
                    }
                    if (assignmentCommandParameter.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.Fade)
                    {
                        // Fade and delay are copied as they are, with no parsing, unlike the
                        // level.
                        presetAssignInfo.fade = assignmentCommandParameter.ParameterValue;
                    }
                    if (assignmentCommandParameter.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.Delay)
                    {
                        presetAssignInfo.delay = assignmentCommandParameter.ParameterValue;
                    }
                }
                presetAssignmentInfoList.Add(presetAssignInfo);
            }
        }

        /// <summary>
        /// Stored through RequestType; setCurrentSceneParameters never changes it.
        /// </summary>
        public enum CurrentSceneRequestType
        {
            Apply,
            SaveWithApply,
            SaveWithoutApply
        }

        /// <summary>
        /// A value type, so an entry read from PresetAssignments is a copy, and changes to that
        /// copy do not reach the list.
        /// </summary>
        [Serializable]
        public struct PresetAssignmentInfo
        {
            public uint zoneId;
            public uint lightLevel;
            public int fade;
            public int delay;
        }
    }
}
