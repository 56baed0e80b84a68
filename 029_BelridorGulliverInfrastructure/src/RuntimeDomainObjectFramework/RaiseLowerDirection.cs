/*
 * Raise/lower command directions with localized text ids. Unknown is -1, so the zero default of
 * this enum is Lower rather than Unknown.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum RaiseLowerDirection
    {
        [I18NInformation(16647)] //"Unknown")
        Unknown = -1,
        [I18NInformation(16649)] //"Lower")
        Lower = 0,
        [I18NInformation(16648)] //"Raise")
        Raise = 1,
        /// <summary>
        /// RaiseFromOff keeps the Raise text as its plain entry. A second attribute adds a separate
        /// text id under a TextFlavor cast from an integer.
        /// </summary>
        [I18NInformation(16648)]
        [I18NInformation((TextFlavor)78, 21308)] //"Raise From Off")
        RaiseFromOff = 2,
        [I18NInformation(16648)]
        [I18NInformation((TextFlavor)78, 20932)] //"Lower To Low End")
        Lower_To_Low_End = 4,
        [I18NInformation(16649)] //"JogToLatch")
        JogToLatch = 32,
        [I18NInformation(16647)] //"Jog")
        Jog = 64,
        // members named by 007, written here; numbers not in the first commit
        Up = 65,
        Down = 66,
        all = 67,
        includeLowDimmingAndHighEndTrimScene = 68,
        includeLowDimmingScene = 69,
        includeFullOnAndHighEndTrimScene = 70,
        includeFullOnScene = 71,
        // the jog kinds (set by 007 ProgrammingModelFactory, read by 014 through HasFlag): the OR of the members they name
        JogToLatchLower = JogToLatch | Lower,
        JogToLatchRaise = JogToLatch | Raise,
        JogLower = Jog | Lower,
        JogRaise = Jog | Raise,
        MotorZoneAOpen = 76,
        NA = 77,
        MotorZoneAClose = 78,
        MotorZoneBOpen = 79,
        MotorZoneBClose = 80,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Close = 82,
        CloverOpenCloseHold = 83,
        DaySceneCountdown = 84,
        GradualOnOffScheduling = 85,
        Invalid = 86,
        LowerDisabled = 87,
        Normal = 88,
        Open = 89,
        PushButtonGroup = 90,
        RaiseDisabled = 91,
        Reverse = 92,
        Stop = 93,
        SwitchedScheduling = 94,
        // members named by 047, written here; numbers not in the first commit
        Touch = 95
    }
}
