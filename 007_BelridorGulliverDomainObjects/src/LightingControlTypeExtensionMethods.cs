/*
 * Extension methods that classify a LightingControlType: one tells whether the mode supports
 * saving a scene, the other whether it raises or lowers programmed devices.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public static class LightingControlTypeExtensionMethods
    {
        public static bool IsSceneSaveSupportedToLightingControlType(this LightingControlType lightingControlType)
        {
            bool isSceneSaveSupported = false;
            // Five modes qualify; every other value returns false.
            if (lightingControlType == LightingControlType.MaintainedScene ||
                lightingControlType == LightingControlType.MultiActionScene ||
                lightingControlType == LightingControlType.SceneRaiseLower ||
                lightingControlType == LightingControlType.RaiseProgrammedDevices ||
                lightingControlType == LightingControlType.LowerProgrammedDevices)
            {
                isSceneSaveSupported = true;
            }
            return isSceneSaveSupported;
        }
        public static bool IsRaiseLowerProgrammedDevices(this LightingControlType lightingControlType)
        {
            // Both values here are also in the scene-save set, so a true result here means
            // IsSceneSaveSupportedToLightingControlType is true as well.
            return lightingControlType == LightingControlType.LowerProgrammedDevices || lightingControlType == LightingControlType.RaiseProgrammedDevices;
        }

    }
}
