/*
 * The attribute on the ring intensity levels of CCX keypads and dimmers: the level's string id and the
 * intensity the device is given for it (IntensityValue, which may differ from the member's own number).
 * Declared nowhere in the first commit; written from its callers (IntensityHelperMethods, 047).
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    [AttributeUsage(AttributeTargets.Field)]
    public class CCXDeviceRingIntensityLevelAttribute : I18NInformationAttributeBase
    {
        public CCXDeviceRingIntensityLevelAttribute(int stringId, int intensityValue)
            : base(stringId)
        {
            IntensityValue = intensityValue;
        }

        public int IntensityValue { get; }
    }
}
