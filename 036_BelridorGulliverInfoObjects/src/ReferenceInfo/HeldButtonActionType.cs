/*
 * Lists held-button actions; value 3 has no member, and SceneSaver, at 2, is the only one without
 * an I18NInformation id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum HeldButtonActionType
    {
        [I18NInformation(13154)]
        Unknown = 0,
        [I18NInformation(31868)]
        CycleDim = 1,
        SceneSaver = 2,
        [I18NInformation(917)]
        Raise = 4,
        [I18NInformation(31852)]
        Lower = 5,
        // members named by 007, written here; numbers not in the first commit
        None = 6,
        Scene = 7,
        PreviousScene = 8,
        Hold = 9,
        SceneCapture = 10,
        NO_ACTION = 11,
        SAVE = 12,
        ButtonTap = 13,
        NoRepeatingAction = 14,
        AutomaticPress = 15,
        OnForHeldAndOffForDoubleTap = 16,
        // named by 033, written here; numbers not in the first commit
        Invalid = 17,
        StartNightModeIfOffASC3VoiceCommandOnLargeKeypad = 18,
        StartNightModeIfOffASC3VoiceCommandOnSmallKeypad = 19,
        // members named by 047, written here; numbers not in the first commit
        Undefined = 20
    }
}
