using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Metadata about Hang-On wallbox capacity types
    /// </summary>
    public enum WallboxCapacityType : byte
    {
        /// <summary>
        /// For new Wiring configurations implemented later in the project, such as NFC based wiring configurations. Default value.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.Unknown)]
        Unknown = (int)TypeHelpers.SQLDBDefaultNumericValue,

        /// <summary>
        /// Hang-on Wiring Capacity : 
        /// The maximum output of the attached equipment on a wallbox supports when it is not attached with any third party device and every circuit on a wallbox is set within its allowable range.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ThreeAmp6ALighting3AFan120VOnlyText)]
        Capacity6ALighting3AFan120VOnly,

        /// <summary>
        /// Hang-on Wiring Capacity : 
        /// The maximum output of the attached equipment on a wallbox supports when it is not attached with any third party device and every circuit on a wallbox is set within its allowable range.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.FiveAmp5ALighting3AFanWCPText)]
        Capacity5ALighting3AFan,

        /// <summary>
        /// Hang-on Wiring Capacity : 
        /// The maximum output of the attached equipment on a wallbox supports when it is not attached with any third party device and every circuit on a wallbox is set within its allowable range.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.TwoAmp2A)]
        Capacity2A,

        /// <summary>
        /// Hang-on Wiring Capacity : 
        /// The maximum output of the attached equipment on a wallbox supports when it is not attached with any third party device and every circuit on a wallbox is set within its allowable range.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ThreeAmp6ALighting4Point4AFan120VOnlyText)]
        Capacity6ALighting4Point4AFan120VOnly,

        /// <summary>
        /// Hang-on Wiring Capacity : 
        /// The maximum output of the attached equipment on a wallbox supports when it is not attached with any third party device and every circuit on a wallbox is set within its allowable range.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.FourAmp600WIncandessecentHalongen150WLedmmableCflaandLedText)]
        Capacity600WIncandescentHalogen150WDimmableCFLAndLED,

        /// <summary>
        /// Hang-on Wiring Capacity : 
        /// The maximum output of the attached equipment on a wallbox supports when it is not attached with any third party device and every circuit on a wallbox is set within its allowable range.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SixAmp6ALighting4PoinntAFan120VOnlyText)]
        Capacity6ALighting4Ponit4AFan120VOnlyPerCircuit,
    }
}
