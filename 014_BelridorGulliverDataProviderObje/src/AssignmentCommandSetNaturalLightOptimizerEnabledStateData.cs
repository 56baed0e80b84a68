/*
 * Reports the enabled state a set-natural-light-optimizer command assigns, read from the preset
 * assignment's NaturalLightOptimizerEnabledState parameter.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A wrapper around PresetAssignment that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AssignmentCommandSetNaturalLightOptimizerEnabledStateData : AssignmentCommandParameterDataBase
    {
        #region Constructors

        /// <summary>
        /// Construct a PresetAssignmentData around passed presetAssignment
        /// </summary>
        /// <param name="presetAssignment">the presetAssignment object to wrap</param>
        public AssignmentCommandSetNaturalLightOptimizerEnabledStateData(IDomainObject presetAssignment)
            : base(presetAssignment)
        {
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the enabled state.
        /// </summary>
        /// <value>
        /// The enabled state.
        /// </value>
        public long EnabledState
        {
            // The parameter value is cast to long? and passed through GetDefaultValue, so the
            // property returns a plain long. The value itself is not checked or mapped here.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.NaturalLightOptimizerEnabledState)); }
        }

        #endregion
    }
}
