/*
 * Looks up the target scene controller paired with a source scene controller and does nothing when
 * there is no pair. For a newly created target controller, each source scene is copied onto the
 * target scene with the same sort order, adding a scene when none exists. The copy covers the
 * scene's name, daylighting flag and icon, records the scene pair and applies preset levels. For
 * an existing controller, only preset levels on scenes at matching sort orders are updated. In
 * both paths a preset changes only for zones the import created, and only where that zone already
 * has an assignment on the scene.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public class SceneResolver : IResolver
    {
        #region Private Fields

        private IQuantumDomainObjectProvider targetProvider;
        private AsBuilt.ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        private AsBuiltCache cache;

        #endregion

        #region Constructor

        public SceneResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
            this.ldPlusDomainObjectProvider = (AsBuilt.ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;

            cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }
        #endregion

        #region IResolver implementation

        public void Resolve(uint sourceID)
        {
            SceneControllerDTO matchedLDSceneController = ldPlusDomainObjectProvider.GetSceneController(sourceID);

            // A zero result means the controller was never paired, and the method ends without
            // changes.
            uint targetSceneControllerID = cache.GetTargetID(ObjectType.SceneController, matchedLDSceneController.Id);

            if (targetSceneControllerID > 0)
            {
                SceneController qSceneController  = (SceneController)targetProvider.FetchDomainObject(ObjectType.SceneController, targetSceneControllerID);

                // A newly created controller takes full scene data; an existing one keeps its
                // scene names, icons and flags.
                if (qSceneController.IsNew)
                {
                    PreserveScene(matchedLDSceneController, qSceneController);
                    return;
                }

                // This path records no scene pairs in the cache; only PreserveScene does.
                PreservePresetAssignmentsForMatchingScenes(matchedLDSceneController, qSceneController);
            }
        }

        private void PreservePresetAssignmentsForMatchingScenes(SceneControllerDTO sceneControllerDTO, SceneController qSceneController)
        {
            foreach (var sceneDTO in sceneControllerDTO.SceneDTOs)
            {
                Scene matchingScene = GetMatchingScene(sceneDTO, qSceneController);
                if (matchingScene != null)
                {
                    PreservePresetAssignment(sceneDTO, matchingScene);
                }
            }
        }

        private void PreserveScene(SceneControllerDTO sceneControllerDTO, SceneController qSceneController)
        {
            foreach (var ldScene in sceneControllerDTO.SceneDTOs)
            {
                Scene matchingScene = GetMatchingScene(ldScene, qSceneController);
                if (matchingScene == null)
                {
                    //This is to avoid scene getting stamped to the level defined
                    matchingScene = qSceneController.AddNewScene(qSceneController.GetChildScenes().Last());
                }
                SetSceneProperties(ldScene, matchingScene);
            }
        }

        /// <summary>
        /// Pairs by SortOrder alone, so a source scene at sort order 2 updates the target scene at
        /// sort order 2 whatever either is called; if several target scenes share that order, the
        /// first one wins.
        /// </summary>
        private Scene GetMatchingScene(SceneDTO ldScene, SceneController qSceneController)
        {
            // Scene names need not match between two models
            return qSceneController.GetChildScenes().FirstOrDefault(scene => scene.SortOrder == ldScene.SortOrder);
        }

        private void SetSceneProperties(SceneDTO ldScene, Scene qScene)
        {
            qScene.Name = ldScene.Name;
            qScene.IsDaylightingScene = ldScene.IsDaylightingScene;
            // this needs to set to preserve the Button Icon during merge. 
            qScene.SetPropertyInternal(nameof(qScene.Icon), ldScene.Icon);
            // The pair is recorded before presets are copied, and later lookups for this scene use
            // it.
            cache.Add(ObjectType.Scene, ldScene.Id, qScene.Id);
            PreservePresetAssignment(ldScene, qScene);
        }

        private void PreservePresetAssignment(SceneDTO ldScene, Scene qScene)
        {
            if (qScene != null)
            {
                foreach (PresetAssignmentDTO matchedLDPresetAssignment in ldScene.PresetAssignmentDTOs)
                {
                    // The zone is resolved through the cache pairing made by whichever resolver
                    // paired that zone.
                    var quantumZone = (Zone)targetProvider.FetchDomainObject(ObjectType.Zone, cache.GetTargetID(matchedLDPresetAssignment.Zone.ObjectType, matchedLDPresetAssignment.Zone.Id));

                    // Checking if new or not ensures that child presets are fetched only if matching zone
                    // has no presets assigned to it.
                    if (quantumZone != null && quantumZone.IsNew)
                    {
                        // Only an existing target assignment for that zone is updated; when there
                        // is none, no assignment is created.
                        var quantumPresetAssignment = qScene.ObservablePresetAssignments
                                            .FirstOrDefault(presetAssigment =>
                                                presetAssigment.AssignableObjectType == AssignObjectType.Zone
                                                && ((Zone)presetAssigment.AssignableObject).Id == quantumZone.Id);
                        if (quantumPresetAssignment != null)
                        {
                            SetPresetAssignmentProperties(matchedLDPresetAssignment, quantumPresetAssignment);
                        }
                    }
                }
            }
        }

        private void SetPresetAssignmentProperties(PresetAssignmentDTO presetAssignmentDTO, PresetAssignment qPresetAssignment)
        {
            // Each tuple holds a command parameter and its source value; the value passes through
            // the assignment's white-tunable-load adjustment before it is set.
            foreach (var tuple in presetAssignmentDTO.AssignmentCommandParameters)
            {
                int updatedCommandParameterValue
                    = qPresetAssignment.GetUpdatedAssignmentCommandParameterForWhiteTunableLoad(tuple.Item1, tuple.Item2);
                qPresetAssignment.SetAssignmentCommandParameter(tuple.Item1, updatedCommandParameterValue);
            }
        }

        #endregion
    }
}
