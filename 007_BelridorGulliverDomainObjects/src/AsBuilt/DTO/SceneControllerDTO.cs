/*
 * Exports a scene controller's scenes and, for each scene, its zone preset levels.
 * SceneControllerDTO walks GetChildScenes and SceneDTO keeps only zone preset assignments.
 * PresetAssignmentDTO stores the zone as a bare type, id and name reference, with its command
 * parameters as (type, value) pairs.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;

namespace AsBuilt.DTO
{
    public class SceneControllerDTO : AsBuiltDomainObjectsBaseDTO
    {
        public SceneControllerDTO() { }
        public SceneControllerDTO(SceneController sceneController) : base(sceneController.ObjectType, sceneController.Id, sceneController.Name)
        {
            SceneDTOs = new List<SceneDTO>();
            // List order follows GetChildScenes, while SortOrder is kept as its own value.
            foreach (Scene scene in sceneController.GetChildScenes())
            {
                SceneDTOs.Add(new SceneDTO(scene));
            }
        }
        public List<SceneDTO> SceneDTOs { get; set; }
    }

    public class SceneDTO : AsBuiltDomainObjectsBaseDTO
    {
        public SceneDTO() { }
        public SceneDTO(Scene scene) : base(scene.ObjectType, scene.Id, scene.Name)
        {
            SortOrder = scene.SortOrder;
            IsDaylightingScene = scene.IsDaylightingScene;
            Icon = scene.Icon;
            PresetAssignmentDTOs = new List<PresetAssignmentDTO>();
            foreach (PresetAssignment presetAssignment in scene.GetChildPresetAssignments())
            {
                // Assignments to anything but a zone are dropped here. This filter is what keeps
                // the Zone cast in PresetAssignmentDTO from throwing.
                if (presetAssignment.AssignableObjectType== AssignObjectType.Zone)
                {
                    PresetAssignmentDTOs.Add(new PresetAssignmentDTO(presetAssignment));
                }
            }
        }
        public bool IsDaylightingScene { get; set; }
        public string Icon { get; set; }
        public int SortOrder { get; set; }
        public List<PresetAssignmentDTO> PresetAssignmentDTOs { get; set; }
    }

    public class PresetAssignmentDTO : AsBuiltDomainObjectsBaseDTO
    {
        public PresetAssignmentDTO() { }
        public PresetAssignmentDTO(PresetAssignment presetAssignment) : base(presetAssignment.ObjectType, presetAssignment.Id, presetAssignment.Name)
        {
            Zone zone = (Zone)presetAssignment.AssignableObject;
            // Only the zone's type, id and name are kept, so no zone details are nested here.
            Zone = new AsBuiltDomainObjectsBaseDTO(zone.ObjectType, zone.Id, zone.Name);
            AssignmentCommandParameters = new List<Tuple<AssignmentCommandParameterType, int>>();
            foreach (AssignmentCommandParameter parameter in presetAssignment.ObservableAssignmentCommandParameters)
            {
                // Each parameter becomes a (ParameterType, ParameterValue) tuple in the order
                // ObservableAssignmentCommandParameters yields them. Repeated parameter types stay
                // as separate entries.
                AssignmentCommandParameters.Add(new Tuple<AssignmentCommandParameterType, int> (parameter.ParameterType, parameter.ParameterValue));
            }
        }
        public AsBuiltDomainObjectsBaseDTO Zone { get; set; }
        public List<Tuple<AssignmentCommandParameterType, int>> AssignmentCommandParameters { get; set; }

    }
}
