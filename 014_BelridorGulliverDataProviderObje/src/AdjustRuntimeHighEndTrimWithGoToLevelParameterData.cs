/*
 * Reads three command parameters of a preset assignment by parameter type and passes each through
 * GetDefaultValue, so a missing value becomes 0. The presetAssignment field and the handling of
 * the passed object come from AssignmentCommandParameterDataBase.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AdjustRuntimeHighEndTrimWithGoToLevelParameterData : AssignmentCommandParameterDataBase
    {
        public AdjustRuntimeHighEndTrimWithGoToLevelParameterData(IDomainObject presetAssignmentObject)
            : base(presetAssignmentObject)
        {
        }

        #region Properties

        //38 - adjust runtime HET OMG by
        public long HexTrimPercent => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.OMGroupTuningShortValue));
        public long Level => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Level));
        /// <summary>
        /// Fade takes its value from the Delay parameter type.
        /// </summary>
        public long Fade => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
        #endregion
    }
}
