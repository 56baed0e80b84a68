/*
 * Written here from its one caller, ShadeGroup.IsPresetUsedInProgramming, whose range check counts
 * every manual-scene-adjust value at or above a scene number except this one; inferred: the natural light
 * optimizer's preset number lies above every scene number (0-33), at the top of the byte range (0xFF).
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal partial class SceneControllerSingleChild
    {
        internal enum SceneControllerSpecialPresetNumber
        {
            NaturalLightOptimizer = 0xFF
        }
    }
}
