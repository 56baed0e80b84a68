using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This is the list of the LevelValues for the PartitionWall
    /// controlType.
    /// </summary>
    public enum LevelValuesForPartitionWallControlType : int
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        [I18NInformation(I18NLabels.UnkownIntensity)]
        Unknown = 0,

        /// <summary>
        /// Close
        /// </summary>
        [I18NInformation(I18NLabels.Close)]
        Close = 1,

        /// <summary>
        /// Open
        /// </summary>
        [I18NInformation(I18NLabels.Open)]
        Open = 2,
        // members named by 007, written here; numbers not in the first commit
        Easy = 3,
        Closed = 4
    }
}
