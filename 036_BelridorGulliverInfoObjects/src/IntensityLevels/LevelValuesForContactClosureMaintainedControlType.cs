using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This is the list of the LevelValues for the ContactClosureMaintained
    /// controlType.
    /// </summary>
    public enum LevelValuesForContactClosureMaintainedControlType : int
    {
        /// <summary>
        /// Open
        /// </summary>
        [I18NInformation(I18NLabels.Open)]
        Open = 0,

        /// <summary>
        /// Close
        /// </summary>
        [I18NInformation(I18NLabels.Close)]
        Close = 100,
        // members named by 007, written here; numbers not in the first commit
        Off = 101,
        On = 102
    }
}
