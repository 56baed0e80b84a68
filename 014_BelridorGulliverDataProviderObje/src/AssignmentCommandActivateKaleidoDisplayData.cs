/*
 * Reads the parameters of an activate-display command from the preset assignment held by
 * AssignmentCommandParameterDataBase. Each property asks the assignment for one
 * AssignmentCommandParameterType, casts the result to long? and passes it through GetDefaultValue.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A wrapper around PresetAssignment that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AssignmentCommandActivateKaleidoDisplayData : AssignmentCommandParameterDataBase
    {
        #region Constructors

        /// <summary>
        /// Construct a PresetAssignmentData around passed presetAssignment
        /// </summary>
        /// <param name="presetAssignment">the presetAssignment object to wrap</param>
        public AssignmentCommandActivateKaleidoDisplayData(IDomainObject presetAssignment)
            : base(presetAssignment)
        {
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the intensity.
        /// </summary>
        /// <value>
        /// The intensity.
        /// </value>
        public long? Intensity
        {
            // Every property here reads the stored value through
            // GetAssignmentCommandParameterValue. NaturalShowID in the natural show wrapper uses
            // the actual-value getter instead.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.IntensityValue)); }
        }

        /// <summary>
        /// Gets the fade.
        /// </summary>
        /// <value>
        /// The fade.
        /// </value>
        public long Fade
        {
            // The Fade parameter is passed through with no unit conversion.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Fade)); }
        }

        /// <summary>
        /// Gets the delay.
        /// </summary>
        /// <value>
        /// The delay.
        /// </value>
        public long Delay
        {
            // Handled the same way as Fade, but reads the Delay parameter.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); }
        }

        /// <summary>
        /// Gets the vibrancy.
        /// </summary>
        /// <value>
        /// The vibrancy.
        /// </value>
        public long Vibrancy
        {
            // This property reads the Vibrancy parameter type.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Vibrancy)); }
        }

        /// <summary>
        /// Gets the Kaleido Display ID
        /// </summary>
        /// <value>
        /// The Kaleido Display ID.
        /// </value>
        public long KaleidoDisplayID
        {
            // The selected display is stored as a parameter value and returned as that number. It
            // is not looked up as an object.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.KaleidoDisplayID)); }
        }
        #endregion
    }
}
