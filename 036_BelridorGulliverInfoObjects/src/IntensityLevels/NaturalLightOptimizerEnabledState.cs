/*
 * Two byte-sized values for whether the Natural Light Optimizer is enabled, each tagged with a
 * localized label.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// The byte backing means any value other than 0x00 or 0x01 cast to this enum matches neither
    /// name.
    /// </summary>
    public enum NaturalLightOptimizerEnabledState : byte
    {
        /// <summary>
        /// Natural Light Optimizer Disabled
        /// </summary>
        [I18NInformation(I18NLabels.Disabled)]
        Disabled = 0x00,

        /// <summary>
        /// Natural Light Optimizer Enabled
        /// </summary>
        [I18NInformation(I18NLabels.Enabled)]
        Enabled = 0x01
    }
}
