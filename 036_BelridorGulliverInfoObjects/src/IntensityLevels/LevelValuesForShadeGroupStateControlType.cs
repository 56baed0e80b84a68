using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for ShadeGroupState controlType
    /// </summary>
    public enum LevelValuesForShadeGroupStateControlType : int
    {
        /// <summary>
        /// Stop state
        /// </summary>
        [I18NInformation(I18NLabels.AllShadeStateStop)]
        Stop = -2,

        /// <summary>
        /// Open state
        /// </summary>
        [I18NInformation(I18NLabels.AllShadeStateOpen)]
        Open = -3,

        /// <summary>
        /// Close state
        /// </summary>
        [I18NInformation(I18NLabels.AllShadeStateClose)]
        Close = -4,

        // The members that the catalogue (036) names.
        Unaffected = -1,
        // members named by 007, written here; numbers not in the first commit
        BTOM = 0,
        TOP = 1,
        TILT = 2,
        // named by 016's PresetAssignmentMockObject; numbers not in the first commit
        RaiseTo0 = 3,
        RaiseTo25 = 4,
        RaiseTo50 = 5,
        RaiseTo75 = 6,
        // members named by 047, written here; numbers not in the first commit
        AutoPosition = 7,
        AutoPositionWithModeOn = 8
    }
}
