/*
 * Layouts for a touchscreen audio keypad row, each keyed to display text. None 0 is the default;
 * OneButton to ThreeButton are 1 to 3 and OneLabel to ThreeLabel are 4 to 6, so adding a button
 * layout in the middle would renumber the label members.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum TouchscreenAudioKeypadRowConfigurationType
    {
        [I18NInformationAttribute(ResourceConstants.LONG_BGN_NO_DEFAULT)]
        None,
        [I18NInformationAttribute(ResourceConstants.QS_TOUCHSCREEN_AUDIO_ROW_CONFIG_ONE_BUTTON)]
        OneButton,
        [I18NInformationAttribute(ResourceConstants.QS_TOUCHSCREEN_AUDIO_ROW_CONFIG_TWO_BUTTONS)]
        TwoButton,
        [I18NInformationAttribute(ResourceConstants.QS_TOUCHSCREEN_AUDIO_ROW_CONFIG_THREE_BUTTONS)]
        ThreeButton,
        [I18NInformationAttribute(ResourceConstants.QS_TOUCHSCREEN_AUDIO_ROW_CONFIG_ONE_LABEL)]
        OneLabel,
        [I18NInformationAttribute(ResourceConstants.QS_TOUCHSCREEN_AUDIO_ROW_CONFIG_TWO_LABELS)]
        TwoLabel,
        [I18NInformationAttribute(ResourceConstants.QS_TOUCHSCREEN_AUDIO_ROW_CONFIG_THREE_LABELS)]
        ThreeLabel,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        DynamicSection = 7,
        OnePlusDynamicLED = 8,
        ThreeButtonsPlusDynamicLED = 9,
        TwoButtonsPlusDynamicLED = 10
    }
}
