using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for SwitchedControlType
    /// </summary>
    public enum LevelValuesForSwitchedControlType: int
    {
        /// <summary>
        /// Off
        /// </summary>
        [I18NInformation(I18NLabels.Off)]
        Off = 0,
        /// <summary>
        /// On
        /// </summary>
        [I18NInformation(I18NLabels.On)]
        On = 100,
    }
}
